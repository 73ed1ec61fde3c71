/*
 * Supplies three pieces for the plugin: an AutoCAD command that opens the fields manager dialog,
 * an attribute that turns a short lowercase key into a localized property label, and a small
 * holder for three node-reference strings. The command takes the active document, opens an
 * OpenCloseTransaction, shows the dialog modally and commits once the dialog closes. The attribute
 * does its lookup through a chain of nested switches, each tied to one section of the language
 * data, and falls through to the next section when a key is not found. Keys that match nothing
 * come back unchanged as their own label.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using System.ComponentModel;
using SPDS.NET.Language;







namespace SPDS.NET
{
    /// <summary>
    /// Holds the entry command for the fields manager. The class has no state; the command method
    /// is static, so it runs without an instance of this class.
    /// </summary>
    public class MainFieldsClass
    {
         /// <summary>
         /// The string in CommandMethod is the command name typed at the AutoCAD command line.
         /// Renaming it changes what users and scripts must type, while renaming the C# method does
         /// not.
         /// </summary>
         [CommandMethod("SPDSNET_Fields_Start")]
        public static void SPDSNET_Fields_Start()
        {
            // Takes the document that has focus when the command runs. The database and editor are
            // read from that same document, so they always belong to the drawing the user launched
            // the command from.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // The using block ensures the transaction is disposed. If anything before Commit
            // throws, disposal happens without a commit, and AutoCAD then aborts the transaction's
            // changes instead of keeping them.
            using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
            {
                UI.FieldsManagerDialog form1 = new UI.FieldsManagerDialog();
                // ShowModalDialog blocks until the user closes the form, so the next line runs
                // only after the dialog session has ended.
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(form1);
                // Commit runs after the dialog returns, whichever way the user closed it, so any
                // work done through this transaction during the session is kept. Moving this line
                // above the dialog call would commit before the user has acted.
                acTrans.Commit();
                }
        }
            
    }

    /// <summary>
    /// A DisplayNameAttribute whose text comes from the plugin's language data, not from a literal
    /// string. It goes on properties with a short key such as "uscale", and anything that reads
    /// DisplayName (for example a property grid) sees the localized label. The lookup happens once,
    /// in the constructor, when reflection creates the attribute instance. After that the label
    /// stays fixed for that instance.
    /// </summary>
    public class PropNameAttribute : DisplayNameAttribute
    {
        
        /// <summary>
        /// The base constructor must receive the final text, so the key is resolved inside the
        /// base(...) call, before the constructor body. For that reason the helper it calls has to
        /// be static.
        /// </summary>
        public PropNameAttribute(string resourceId)
            : base(GetMessageFromResource(resourceId))
        { }

        /// <summary>
        /// Maps a key to a label by trying groups in a fixed order: general properties, bounding
        /// form, weld assembly, weld joint, weld leg, break, format, fragment, area marker,
        /// positional mark, allocation range, revision mark, end mark and dead joint. Each group's
        /// default branch hands the key to the next group. Matching is an ordinal, case-sensitive
        /// string compare, so "Style" matches nothing and is returned as "Style". A null key
        /// matches no case in any group, reaches the last default and returns null.
        /// </summary>
        private static string GetMessageFromResource(string resourceId)
        {
            // Only the first group reads from this freshly constructed LanguageClass. Every nested
            // group reads from the shared MainClass.lang instance, so the two sources are separate
            // objects.
            LanguageClass lang = new LanguageClass();
            // The first group that lists a key decides its label. "style", "textstyle" and
            // "textheight" appear here, so they always resolve to the Props entries, and the
            // identically named cases in later groups are only compared for keys that got past
            // this switch. A new key added to a later group must therefore not already exist in an
            // earlier one.
            switch (resourceId)
            {
                case "uscale":
                    return lang.Props.UserScale;
                case "basepointx":
                    return lang.LevelMark.BasePointX;
                case "basepointy":
                    return lang.LevelMark.BasePointY;
                case "dimstyle":
                    return lang.Axis.DimStyle;
                case "originx":
                    return lang.Props.OriginX;
                case "originy":
                    return lang.Props.OriginY;
                case "originz":
                    return lang.Props.OriginZ;
                case "anno":
                    return lang.Props.Anno;
                case "style":
                    return lang.Props.Style;
                case "axisstyle":
                    return lang.Props.AxisStyle;
                case "markercount":
                    return lang.Props.MarkerCount;
                case "text0":
                    return lang.Props.Text0;
                case "text1":
                    return lang.Props.Text1;
                case "text2":
                    return lang.Props.Text2;
                case "text3":
                    return lang.Props.Text3;
                case "prefix0":
                    return lang.Props.Prefix0;
                case "prefix1":
                    return lang.Props.Prefix1;
                case "prefix2":
                    return lang.Props.Prefix2;
                case "prefix3":
                    return lang.Props.Prefix3;
                case "name0":
                    return lang.Props.Name0;
                case "name1":
                    return lang.Props.Name1;
                case "name2":
                    return lang.Props.Name2;
                case "name3":
                    return lang.Props.Name3;
                // The suffix keys map onto the Props Index entries, not onto properties named
                // Suffix. For example, "suffix2" returns lang.Props.Index2.
                case "suffix0":
                    return lang.Props.Index0;
                case "suffix1":
                    return lang.Props.Index1;
                case "suffix2":
                    return lang.Props.Index2;
                case "suffix3":
                    return lang.Props.Index3;
                case "textprop":
                    return lang.Props.TextProp;
                case "textheight":
                    return lang.Props.TextHeight;
                case "stextheight":
                    return lang.Props.SmallTextHeight;
                case "textstyle":
                    return lang.Props.TextStyle;
                case "textrot":
                    return lang.Props.TextRot;
                case "marker0":
                    return lang.Props.Marker0;
                case "marker1":
                    return lang.Props.Marker1;
                case "marker2":
                    return lang.Props.Marker2;
                case "marker3":
                    return lang.Props.Marker3;
                case "type0":
                    return lang.Props.MarkerType0;
                case "type1":
                    return lang.Props.MarkerType1;
                case "type2":
                    return lang.Props.MarkerType2;
                case "type3":
                    return lang.Props.MarkerType3;
                case "startoffset":
                    return lang.Props.StartOffset;
                // "orient" returns the Marker0Side text, not a general orientation label. The
                // format group uses the separate key "orientf" for its orientation.
                case "orient":
                    return lang.Props.Marker0Side;
                case "textalign":
                    return lang.Props.TextAlignment;
                case "arrowstyle":
                    return lang.Props.ArrowStyle;
                case "arrowsize":
                    return lang.Props.ArrowSize;
                case "textstring1":
                    return lang.Props.TextString1;
                case "textstring2":
                    return lang.Props.TextString2;
                case "string1":
                    return lang.Props.String1;
                case "string2":
                    return lang.Props.String2;
                case "string3":
                    return lang.Props.String3;
                case "string4":
                    return lang.Props.String4;
                case "string5":
                    return lang.Props.String5;
                case "string6":
                    return lang.Props.String6;
                case "string7":
                    return lang.Props.String7;
                case "string8":
                    return lang.Props.String8;
                case "string9":
                    return lang.Props.String9;
                case "string10":
                    return lang.Props.String10;
                case "strings":
                    return lang.Props.Strings;
                case "nodenumber":
                    return lang.Props.NodeNumber;
                case "sheetnumber":
                    return lang.Props.SheetNumber;
                case "nodeaddress":
                    return lang.Props.NodeAddress;
                case "radiusv":
                    return lang.Props.RadiusV;
                case "radiush":
                    return lang.Props.RadiusH;
                case "lineorient":
                    return lang.Props.LineOrientation;
                case "value":
                    return lang.Props.Value;
                case "newvalue":
                    return lang.Props.NewValue;
                case "prec":
                    return lang.Props.Precision;
                case "showplus":
                    return lang.Props.ShowPlus;
                case "comments":
                    return lang.Props.Comments;
                case "bordertype":
                    return lang.Props.BorderType;
                case "diameter":
                    return lang.Props.Diameter;
                case "onplan":
                    return lang.Props.OnPlan;
                case "cone":
                    return lang.Props.Cone;
                case "q1":
                    return lang.Props.Q1;
                case "q2":
                    return lang.Props.Q2;
                case "q3":
                    return lang.Props.Q3;
                case "q4":
                    return lang.Props.Q4;
                case "thread":
                    return lang.Props.Thread;
                case "threadoffset":
                    return lang.Props.ThreadOffset;
                case "axisoffset":
                    return lang.Props.AxisOffset;
                case "prefix":
                    return lang.Props.Prefix;
                case "symbol":
                    return lang.Props.Symbol;
                case "sectiondir":
                    return lang.Props.SectionDirection;
                case "viewdir":
                    return lang.Props.ViewDirection;
                case "view2":
                    return lang.Props.View2;
                case "mask":
                    return lang.Props.Mask;
                case "angletype":
                    return lang.Props.AngleType;


                // Reached only when the key matched none of the general property cases above. From
                // here on, each group is nested inside the previous group's default branch.
                default:
                    // Bounding form labels. The "style" case below is never matched for a bare
                    // "style" key, because the outer switch has already returned for it.
                    LanguageBoundingFormClass lbf = MainClass.lang.BoundingForm;
                    switch (resourceId)
                    {
                        case "style":
                            return lbf.Style;
                        case "formtype":
                            return lbf.FormType;
                        case "side":
                            return lbf.Side;
                        case "pattern":
                            return lbf.HatchPattern;
                        case "stripheight":
                            return lbf.HatchStripeHeight;
                        case "stripstep":
                            return lbf.HatchStripeStep;
                        case "stripangle":
                            return lbf.HatchStripeAngle;
                        case "striplen":
                            return lbf.HatchStripeLength;
                        case "spacelen":
                            return lbf.HatchSpaceLength;
                        case "linewidth":
                            return lbf.LineWidth;
                        case "elemheight":
                            return lbf.ElementHeight;
                        case "elemstep":
                            return lbf.ElementStep;
                        case "elemradius":
                            return lbf.ElementRounding;

                        // Weld assembly labels. Short keys such as "left", "right" and "opposite"
                        // are resolved here only because no earlier group uses them.
                        default:
                            LanguageWeldAssemblyClass lwa = MainClass.lang.WeldAssembly;
                            switch (resourceId)
                            {
                                // Like every later "style" case, this one comes after the outer
                                // switch has already handled "style". A bare "style" key therefore
                                // always yields lang.Props.Style, whichever object the property
                                // belongs to.
                                case "style":
                                    return lwa.Style;
                                case "weldtype":
                                    return lwa.WeldType;
                                case "left":
                                    return lwa.SideLeft;
                                case "right":
                                    return lwa.SideRight;
                                case "opposite":
                                    return lwa.OppositeSide;
                                case "bevel":
                                    return lwa.Bevel;
                                case "pptype":
                                    return lwa.WeldForm;

                                default:
                                    LanguageWeldJointClass wj = MainClass.lang.WeldJoint;
                                    switch (resourceId)
                                    {
                                        case "style":
                                            return wj.Style;
                                        case "jointtype":
                                            return wj.JointType;
                                        case "smallstripheight":
                                            return wj.SmallStripHeight;
                                        case "smallstripstep":
                                            return wj.SmallStripStep;
                                        case "spacelength":
                                            return wj.SpaceLength;
                                        case "serieslenght":
                                            return wj.SeriesLength;
                                        case "seriesinterval":
                                            return wj.SeriesInterval;
                                        case "smallcrossheight":
                                            return wj.SmallCrossHeight;
                                        case "smallcrossstep":
                                            return wj.SmallCrossStep;
                                        case "bigstripheight":
                                            return wj.BigStripHeight;
                                        case "bigstripstep":
                                            return wj.BigStripStep;
                                        case "bigcrossheight":
                                            return wj.BigCrossHeight;
                                        case "bigcrossstep":
                                            return wj.BigCrossStep;

                                        // Weld leg group. "catlen" is its only key that is not
                                        // shadowed by an earlier group.
                                        default:
                                            LanguageWeldLegClass wl = MainClass.lang.WeldLeg;
                                            switch (resourceId)
                                            {
                                                case "style":
                                                    return wl.Style;
                                                case "catlen":
                                                    return wl.CatLen;

                                                default:
                                                    LanguageBreakClass bc = MainClass.lang.Break;
                                                    switch (resourceId)
                                                    {
                                                        case "style":
                                                            return bc.Style;
                                                        case "breakform":
                                                            return bc.BreakType;
                                                        case "breakline":
                                                            return bc.BreakLine;

                                                        default:
                                                            LanguageFormatClass lfc = MainClass.lang.Format;
                                                            switch (resourceId)
                                                            {
                                                                case "style":
                                                                    return lfc.Style;
                                                                case "format":
                                                                    return lfc.Format;
                                                                case "orientf":
                                                                    return lfc.Orientation;
                                                                case "multi":
                                                                    return lfc.Multiply;
                                                                case "byshort":
                                                                    return lfc.ByShortSide;

                                                                default:
                                                                    LanguageFragmentMarkClass fmc = MainClass.lang.Fragment;
                                                                    switch (resourceId)
                                                                    {
                                                                        case "style":
                                                                            return fmc.Style;
                                                                        case "fragmentvalue":
                                                                            return fmc.FragmentValue;



                                                                        // Area marker group. Its "textstyle" and
                                                                        // "textheight" cases come after the outer switch has
                                                                        // already returned for those same keys.
                                                                        default:
                                                                            LanguageAreaMarkerClass mc = MainClass.lang.AreaMarker;
                                                                            switch (resourceId)
                                                                            {
                                                                                case "style":
                                                                                    return mc.Style;
                                                                                case "totalarea":
                                                                                    return mc.TotalArea;
                                                                                case "objectnumber":
                                                                                    return mc.ObjectNumber;
                                                                                case "roommarkertype":
                                                                                    return mc.MarkerType;
                                                                                case "objectname":
                                                                                    return mc.ObjectName;
                                                                                case "textstyle":
                                                                                    return mc.TextStyle;
                                                                                case "textheight":
                                                                                    return mc.TextHeight;
                                                                                case "roomtype":
                                                                                    return mc.RoomType;
                                                                                case "explosivetype":
                                                                                    return mc.ExplosiveType;
                                                                                case "floortype":
                                                                                    return mc.FloorType;
                                                                                // Unlike the other cases in this group, this one
                                                                                // reads from the shared Props section, not from the
                                                                                // area marker section.
                                                                                case "measurementscale":
                                                                                    return MainClass.lang.Props.MeasurementScale;
                                                                                case "showborder":
                                                                                    return mc.ShowBorder;



                                                                                // Positional mark group. This is the first group
                                                                                // that lists "textvalue", so that key always
                                                                                // resolves here.
                                                                                default:
                                                                                    LanguagePositionalMarkClass pmc = MainClass.lang.PositionalMark;
                                                                                    switch (resourceId)
                                                                                    {
                                                                                        case "textvalue":
                                                                                            return pmc.TextValue;
                                                                                        case "shape":
                                                                                            return pmc.Shape;
                                                                                        case "size":
                                                                                            return pmc.Size;

                                                                                        // Allocation range group, holding the edge labels
                                                                                        // "firstedge" and "secondedge".
                                                                                        default:
                                                                                            LanguageAllocationRangeClass arc = MainClass.lang.AllocationRange;
                                                                                            switch (resourceId)
                                                                                            {
                                                                                                case "style":
                                                                                                    return arc.Style;
                                                                                                case "firstedge":
                                                                                                    return arc.FirstEdge;
                                                                                                case "secondedge":
                                                                                                    return arc.SecondEdge;

                                                                                                // Revision mark group. Its "textvalue" case is only
                                                                                                // compared for keys that the positional mark group
                                                                                                // did not take.
                                                                                                default:
                                                                                                    LanguageRevisionMarkClass ema = MainClass.lang.RevisionMark;
                                                                                                    switch (resourceId)
                                                                                                    {
                                                                                                        // A bare "textvalue" key has already been returned
                                                                                                        // by the positional mark group, so it yields
                                                                                                        // pmc.TextValue, not this group's text.
                                                                                                        case "textvalue":
                                                                                                            return ema.TextValue;
                                                                                                        case "note":
                                                                                                            return ema.Note;
                                                                                                        case "astep":
                                                                                                            return ema.AngularStep;

                                                                                                        default:
                                                                                                            // End marker group, covering the start and end type
                                                                                                            // keys.
                                                                                                            LanguageEndMarkerClass emarker = MainClass.lang.EndMark;
                                                                                                            switch (resourceId)
                                                                                                            {
                                                                                                                case "starttype":
                                                                                                                    return emarker.StartType;
                                                                                                                case "endtype":
                                                                                                                    return emarker.EndType;

                                                                                                                default:
                                                                                                                    // Dead joint group, the last one in the chain. Any
                                                                                                                    // key that also fails here falls to the final
                                                                                                                    // default below.
                                                                                                                    LanguageDeadJointClass dj = MainClass.lang.DeadJoint;
                                                                                                                    switch (resourceId)
                                                                                                                    {
                                                                                                                        case "jointcount":
                                                                                                                            return dj.Count;
                                                                                                                        case "jointnumber":
                                                                                                                            return dj.Number;
                                                                                                                        case "contrcat":
                                                                                                                            return dj.Category;
                                                                                                                        case "closed":
                                                                                                                            return dj.Closed;
                                                                                                                        case "mounting":
                                                                                                                            return dj.Mounting;
                                                                                                                        case "gost":
                                                                                                                            return dj.GOST;
                                                                                                                        case "designation":
                                                                                                                            return dj.Designation;
                                                                                                                        case "weldmet":
                                                                                                                            return dj.Method;
                                                                                                                        // The key "legsize" returns the property named
                                                                                                                        // Catetsize. As elsewhere in this lookup, keys and
                                                                                                                        // property names do not have to match.
                                                                                                                        case "legsize":
                                                                                                                            return dj.Catetsize;
                                                                                                                        case "jointsize":
                                                                                                                            return dj.JointSize;
                                                                                                                        case "jointkind":
                                                                                                                            return dj.JointKind;
                                                                                                                        case "jointstep":
                                                                                                                            return dj.Step;
                                                                                                                        case "subsignext":
                                                                                                                            return dj.SubSignExternal;
                                                                                                                        case "subsignint":
                                                                                                                            return dj.SubSignInternal;
                                                                                                                        case "noteheight":
                                                                                                                            return dj.NoteHeight;
                                                                                                                        case "externalside":
                                                                                                                            return dj.ExternalSide;
                                                                                                                        // Returning the key itself means a property with an
                                                                                                                        // unmapped key still gets a label, namely its raw
                                                                                                                        // key. For example, an attribute built with "foo"
                                                                                                                        // displays "foo" instead of causing an error.
                                                                                                                        default:
                                                                                                                            return resourceId;
                                                                                                                    }




                                                                                                            }
                                                                                                    }

                                                                                            }
                                                                                    }

                                                                            }




                                                                    }



                                                            }
                                                    }
                                            }

                                    }
                            }
                    }
            }
        }
    }

    /// <summary>
    /// Carries the three text parts that identify a node reference: node number, sheet number and
    /// node address.
    /// </summary>
    public class NodalLeaderNameClass
    {
        /// <summary>
        /// All three strings start empty instead of null, so a new instance can be concatenated or
        /// measured without null checks. The setters still accept null afterwards.
        /// </summary>
        public NodalLeaderNameClass() { NodeNumber = ""; SheetNumber = ""; NodeAddress = ""; }
        public string NodeNumber { get; set; }
        public string SheetNumber { get; set; }
        public string NodeAddress { get; set; }
    }
}
