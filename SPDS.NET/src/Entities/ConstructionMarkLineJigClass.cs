/*
 * Creates and displays a construction line with two text labels, stored as XData on a polyline.
 * The jig previews the line while it is being created and, in its second stage, the labels at the
 * picked position, writing the resulting StartOffset into the ConstructionMarkLineClass instance
 * it was given. The draw overrule renders such polylines as a straight line plus labels, and the
 * transform overrule turns them into separate line and text entities during EXPLODE. Both
 * overrules rebuild these pieces through ConstructionMarkLineClass.GetEntities on every call.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Two-stage jig: input 0 picks the second point of the line, input 1 picks the text position;
    /// the caller advances CurrentInput between drags.
    /// </summary>
    public class ConstructionMarkLineJigClass : DrawJig
    {
        Point3d pnt1;
        internal Point3d pnt2;
        internal Point3d pnt3;
        private int p_curinput;
        public int CurrentInput { get { return p_curinput; } set { p_curinput = value; } }
        /// <summary>
        /// Belongs to the caller; the jig writes its Text1, Text2 and StartOffset, so those changes
        /// land on the caller's object.
        /// </summary>
        ConstructionMarkLineClass cl;
        public ConstructionMarkLineJigClass(ConstructionMarkLineClass _cl, Point3d _p1)
        {
            pnt1 = _p1;
            cl = _cl;
            // Both labels get the placeholder prompt text, so the preview has text to show while
            // the position is being picked.
            cl.Text1 = MainClass.lang.CLine.EnterText;
            cl.Text2 = MainClass.lang.CLine.EnterText;
        }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            switch (p_curinput)
            {
                case 0:
                    JigPromptPointOptions jppo01 = new JigPromptPointOptions(MainClass.lang.CLine.PickPoint2);
                    jppo01.BasePoint = pnt1;
                    jppo01.UseBasePoint = true;
                    jppo01.UserInputControls = UserInputControls.Accept3dCoordinates;
                    PromptPointResult pr01 = prompts.AcquirePoint(jppo01);
                    // On a failed or cancelled pick, pnt2 keeps its last value and OK is still
                    // returned.
                    if (pr01.Status == PromptStatus.OK)
                    {
                        pnt2 = pr01.Value;
                    }
                    return SamplerStatus.OK;
                case 1:
                    JigPromptPointOptions jppo02 = new JigPromptPointOptions(MainClass.lang.CLine.PickTextPosition);
                    PromptPointResult pr02 = prompts.AcquirePoint(jppo02);
                    if (pr02.Status == PromptStatus.OK)
                    {
                        Line ln = new Line(pnt1, pnt2);
                        // The picked point is projected onto the infinite line through pnt1 and
                        // pnt2 (extend is true), so pnt3 can lie before pnt1 or past pnt2.
                        pnt3 = ln.GetClosestPointTo(pr02.Value, true);
                    }
                    return SamplerStatus.OK;
                default:
                    return SamplerStatus.OK;
            }
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                
                switch (p_curinput)
                {
                    case 0:
                        Line ln = new Line(pnt1, pnt2);
                        draw.Geometry.Draw(ln);
                        break;
                    case 1:
                        // A temporary two-vertex polyline, with Z dropped, stands in for the final
                        // entity so GetEntities can lay out the labels; it is not drawn itself.
                        Polyline pl = new Polyline();
                        pl.AddVertexAt(0, SupportClass.Point3dTo2d(pnt1), 0, 0, 0);
                        pl.AddVertexAt(1, SupportClass.Point3dTo2d(pnt2), 0, 0, 0);
                        Line ln01 = new Line(pnt1, pnt2);
                        draw.Geometry.Draw(ln01);
                        // StartOffset is where pnt3 lies along the line, as a percentage of its
                        // length. With pnt1 (0,0), pnt2 (10,0) and pnt3 (4,0), the projection is
                        // 4, and 4 / 10 * 100 = 40. A point before pnt1 gives a negative value,
                        // and one past pnt2 gives more than 100.
                        cl.StartOffset = pnt1.GetVectorTo(pnt3).DotProduct(pnt1.GetVectorTo(pnt2).GetNormal()) / ln01.Length * 100;
                        List<Entity> coll = new List<Entity>();
                        cl.GetEntities(pl, out coll);
                        foreach (Entity curent in coll)
                        {
                            draw.Geometry.Draw(curent);
                        }
                        break;
                }
            }
            return true;
        }
    }


    /// <summary>
    /// Draws the line and labels of polylines that carry construction-line XData; the XData
    /// filter limits which entities are passed to this overrule.
    /// </summary>
    public class ConstructionMarkLineDrawOverruleClass : DrawableOverrule
    {
        public static ConstructionMarkLineDrawOverruleClass Instance = new ConstructionMarkLineDrawOverruleClass();
        public ConstructionMarkLineDrawOverruleClass()
        {
            // Within this filter, WorldDraw also requires the construction-line key, so polylines
            // with other XData kinds fall through to the base drawing.
            SetXDataFilter(ConstantClass.RegAppName);
        }
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline pline = (Polyline)_d;
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyConstrLine))
                {
                    ConstructionMarkLineClass constrline = new ConstructionMarkLineClass();
                    if (XDataClass.XDataRead(pline, out constrline))
                    {
                        Int32 j = 0;
                        List<Entity> coll = new List<Entity>();
                        constrline.GetEntities(pline, out coll);
                        // The current trait color is saved, the polyline's own color is used for
                        // the pieces, and the saved color is restored before returning.
                        EntityColor entcolor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = pline.EntityColor;
                        // The first two entities from GetEntities are cast to DBText as the two
                        // labels; a label whose text is the literal string "null" is not drawn.
                        DBText text1 = (DBText)coll[j];
                        if (text1.TextString != "null") 
                        {
                            text1.WorldDraw(_wd);
                        }
                        j += 1;
                        DBText text2 = (DBText)coll[j];
                        if (text2.TextString != "null")
                        {
                            text2.WorldDraw(_wd);
                        }
                        j += 1;
                        // The polyline is drawn as one straight line from its start point to its
                        // end point, so any vertices in between are not shown.
                        Line ln = new Line(pline.StartPoint, pline.EndPoint);
                        ln.WorldDraw(_wd);
                        _wd.SubEntityTraits.TrueColor = entcolor;
                        // Returning here skips base.WorldDraw, so the polyline is not also drawn
                        // in its normal form.
                        return true;
                    }
                }

            }
            return base.WorldDraw(_d, _wd);
        }

    }


    public class ConstructionMarkLineTransformOverruleClass : TransformOverrule
    {
        public static ConstructionMarkLineTransformOverruleClass Instance = new ConstructionMarkLineTransformOverruleClass();

        /// <summary>
        /// Replaces the polyline with plain line and text objects, but only during EXPLODE; in
        /// every other case the base explode is used.
        /// </summary>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Because of this check on the running command name, Explode calls made under any
            // other command get the base behavior.
            if (doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline pline = (Polyline)_ent;
                    ConstructionMarkLineClass constrline = new ConstructionMarkLineClass();
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyConstrLine))
                    {
                        if (XDataClass.XDataRead(pline, out constrline))
                        {
                            List<Entity> coll = new List<Entity>();
                            constrline.GetEntities(pline, out coll);
                            foreach (Entity curent in coll)
                            {
                                // Each piece takes the source entity's color and layer, and labels
                                // that hold "null" are left out of the result.
                                curent.Color = _ent.Color;
                                curent.Layer = _ent.Layer;
                                if (curent is DBText)
                                {
                                    DBText text = (DBText)curent;
                                    if (text.TextString != "null")
                                    {
                                        _ents.Add(curent);
                                    }
                                }
                                else
                                {
                                    _ents.Add(curent);
                                }
                            }
                            // Returning without calling the base stops the normal polyline explode
                            // from adding its own segments as well.
                            return;
                        }
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
