/*
 * Replaces the display of multi-text leader polylines. The overrule is limited to objects that
 * carry this application's xdata. For a polyline holding leader data, it rebuilds the component
 * entities through GetEntities and draws them in the polyline's colour. The components are read
 * with a single index that walks the list in a fixed order: leader line, then the arrow parts for
 * the chosen ArrowType, then one DBText per text entry, then one polyline per text entry. Any
 * other drawable falls through to the base drawing.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class MTextLeaderDrawOverruleClass : DrawableOverrule
    {
        public MTextLeaderDrawOverruleClass()
        {
            // The overrule only reaches objects carrying xdata registered under this application
            // name; other entities are never passed to WorldDraw.
            this.SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline pl = (Polyline)_d;
                if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyMTLeader))
                {
                    MultiTextLeaderClass mtl = new MultiTextLeaderClass();
                    if (XDataClass.XDataRead(pl, out mtl))
                    {
                        // icurrent is the cursor into ents. Every entity drawn advances it, so the
                        // counts taken below must match what GetEntities produces for this leader,
                        // or a cast fails.
                        int icurrent = 0;
                        List<Entity> ents;
                        mtl.GetEntities(pl, out ents);

                        // The previous colour is saved so it can be restored once the leader is
                        // drawn.
                        EntityColor prevcolor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = pl.EntityColor;
                        ents[0].WorldDraw(_wd);


                        Polyline p1 = (Polyline)ents[icurrent];
                        p1.WorldDraw(_wd);
                        icurrent++;

                        ArrowEnum a = mtl.ArrowType;
                        // HalfArrow, Point and Arrow each consume a polyline followed by a Hatch
                        // (two entries). Resection, Angle, OpenArrow and CloseArrow consume one
                        // polyline. None and unknown values consume nothing.
                        switch (a)
                        {
                            case ArrowEnum.HalfArrow:
                                Polyline pll = new Polyline();
                                pll = (Polyline)ents[icurrent];
                                pll.WorldDraw(_wd);
                                icurrent++;

                                Hatch hat = new Hatch();
                                hat = (Hatch)ents[icurrent];
                                hat.WorldDraw(_wd);
                                icurrent++;
                                break;
                            case ArrowEnum.Point:
                                Polyline pl2 = new Polyline();
                                pl2 = (Polyline)ents[icurrent];
                                pl2.WorldDraw(_wd);
                                icurrent++;

                                Hatch hat2 = new Hatch();
                                hat2 = (Hatch)ents[icurrent];
                                hat2.WorldDraw(_wd);
                                icurrent++;
                                break;
                            case ArrowEnum.Resection:
                                Polyline pl3 = new Polyline();
                                pl3 = (Polyline)ents[icurrent];
                                pl3.WorldDraw(_wd);
                                icurrent++;
                                break;
                            case ArrowEnum.Angle:
                                Polyline pl4 = new Polyline();
                                pl4 = (Polyline)ents[icurrent];
                                pl4.WorldDraw(_wd);
                                icurrent++;
                                break;
                            case ArrowEnum.Arrow:
                                Polyline pl5 = new Polyline();
                                pl5 = (Polyline)ents[icurrent];
                                pl5.WorldDraw(_wd);
                                icurrent++;

                                Hatch hat3 = new Hatch();
                                hat3 = (Hatch)ents[icurrent];
                                hat3.WorldDraw(_wd);
                                icurrent++;
                                break;
                            case ArrowEnum.OpenArrow:
                                Polyline pl6 = new Polyline();
                                pl6 = (Polyline)ents[icurrent];
                                pl6.WorldDraw(_wd);
                                icurrent++;
                                break;
                            case ArrowEnum.CloseArrow:
                                Polyline pl7 = new Polyline();
                                pl7 = (Polyline)ents[icurrent];
                                pl7.WorldDraw(_wd);
                                icurrent++;
                                break;
                            case ArrowEnum.None:
                                break;
                            default:
                                break;
                        }

                        for (int i = 0; i < mtl.Texts.Count; i++)
                        {
                            DBText dt = (DBText)ents[icurrent];
                            // A DBText whose text is "null" marks an empty slot. It still takes a
                            // place in ents and moves the cursor, but it is not drawn. For
                            // example, three texts with the middle one "null" advance the cursor
                            // by three and draw two.
                            if (dt.TextString != "null")
                            {
                                dt.WorldDraw(_wd);
                            }
                            icurrent++;
                        }

                        // The lines for the texts follow all the texts in ents, one per text
                        // entry. Closed is cleared before drawing so each line shows as an open
                        // shape.
                        for (int i = 0; i < mtl.Texts.Count; i++)
                        {
                            Polyline line = (Polyline)ents[icurrent];
                            line.Closed = false;
                            line.WorldDraw(_wd);
                            icurrent++;
                        }




                        // Restores the saved colour so later drawing with these traits is not
                        // tinted by this leader.
                        _wd.SubEntityTraits.TrueColor = prevcolor;
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }

        /// <summary>
        /// Shared instance created when the class is first used.
        /// </summary>
        public static MTextLeaderDrawOverruleClass Instance = new MTextLeaderDrawOverruleClass();
    }
}
