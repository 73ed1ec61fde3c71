/*
 * Interactive jig for placing a section. While CurrentInput is 0 it rubber-bands the next vertex
 * from the last appended point. While it is 1 it reads which side of the path the cursor is on and
 * sets the section's Direction. WorldDraw rebuilds the preview polyline from the appended points
 * plus the cursor in phase 0, keeps it in phase 1, and draws SectionBuilder's output for it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class SectionJigClass : DrawJig
    {
        /// <summary>
        /// Last cursor point accepted in phase 0, which becomes the preview's final vertex.
        /// </summary>
        internal Point3d pnt_cur;
        int p_curinput;
        List<Point3d> pnts;
        internal Polyline pline;

        public int CurrentInput
        {
            get
            {
                return p_curinput;
            }
            set
            {
                p_curinput = value;
            }
        }
        public SectionClass Section
        {
            get
            {
                return _sc;
            }
        }
        internal void AppendPoint(Point3d pnt)
        {
            pnts.Add(pnt);
        }

        internal SectionClass _sc;
        private readonly double _cf;
        public SectionJigClass(SectionClass sc)
        {
            pnts = new List<Point3d>();
            pline = new Polyline();
            _sc = sc;
            _cf = DatabaseHelper.GetConversionFactor();
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts;
            PromptPointResult pr;
            switch (p_curinput)
            {
                case 0:
                    // pnts.Last() throws on an empty list, so a point must be appended before this
                    // phase is dragged. NullResponseAccepted lets Enter end input, and any status
                    // other than OK leaves the switch and returns OK.
                    jigOpts = new JigPromptPointOptions(MainClass.lang.Section.PickNextPoint)
                    {
                        BasePoint = pnts.Last(),
                        UseBasePoint = true,
                        UserInputControls = (UserInputControls.GovernedByUCSDetect | UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted)
                    };
                    pr = prompts.AcquirePoint(jigOpts);
                    if (pr.Status == PromptStatus.OK)
                    {
                        // Moves smaller than the global point tolerance report NoChange, so the
                        // preview is not rebuilt.
                        if (pr.Value.DistanceTo(pnt_cur) < Tolerance.Global.EqualPoint)
                        {
                            return SamplerStatus.NoChange;
                        }
                        else
                        {
                            pnt_cur = pr.Value;
                        }
                        return SamplerStatus.OK;
                    }
                    break;
                case 1:
                    jigOpts = new JigPromptPointOptions(MainClass.lang.BoundingForm.PickSide);
                    pr = prompts.AcquirePoint(jigOpts);
                    if (pr.Status == PromptStatus.OK)
                    {
                        // Left of the path maps to LeftToRight and anything else to RightToLeft,
                        // which the builder uses to flip the arrows. An unchanged side gives
                        // NoChange, and a prompt that is not OK cancels.
                        var dir = (LeftRightSideEnum)(SupportClass.GetSide(pr.Value, pline) == OrientationSideEnum.Left ? (int)LeftRightSideEnum.LeftToRight : (int)LeftRightSideEnum.RightToLeft);
                        if (_sc.Direction == dir)
                        {
                            return SamplerStatus.NoChange;
                        }
                        else
                        {
                            _sc.Direction = dir;
                        }
                        return SamplerStatus.OK;

                    }
                    return SamplerStatus.Cancel;
                default:
                    return SamplerStatus.OK;
            }
            return SamplerStatus.OK;
        }
        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                if (p_curinput == 0)
                {
                    // The old preview is disposed before a new one is built. In phase 1 the
                    // polyline from the last phase 0 draw, including its cursor vertex, is kept,
                    // so the side test and the preview both use that path.
                    pline?.Dispose();
                    pline = new Polyline(2) { Color = _sc.Style.Color };
                    SupportClass.SetLayer(pline, _sc.Style.LayerName);
                    foreach (var pnt in pnts)
                    {
                        pline.AddVertexAt(pline.NumberOfVertices, SupportClass.Point3DTo2D(pnt), 0, 0, 0);
                    }
                    pline.AddVertexAt(pline.NumberOfVertices, SupportClass.Point3DTo2D(pnt_cur), 0, 0, 0);

                }
                using (var sb = new SectionBuilder(_sc, _cf))
                {
                    var ents = sb.GetEntities(pline);
                    for (int i = 0; !draw.RegenAbort && i < ents.Count; i++)
                    {
                        // Same "null" text filter as the draw overrule.
                        if (ents[i] is DBText && ((DBText)ents[i]).TextString.Equals("null"))
                        {
                            continue;
                        }
                        draw.Geometry.Draw(ents[i]);
                    }
                }

            }
            return !draw.RegenAbort;
        }
    }
}
