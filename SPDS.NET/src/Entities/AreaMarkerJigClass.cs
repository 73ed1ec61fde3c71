/*
 * Runs an interactive drag preview for placing an area marker in two stages. The caller fills
 * Points with boundary vertices and sets CurrentInput. In stage 0, Sampler asks for the next
 * boundary point and WorldDraw shows the outline so far plus a segment to the cursor. In stage 1,
 * Sampler asks for the insertion point, and WorldDraw closes the contour, sets the marker's offset
 * and measurement scale, and draws the full marker through AreaMarkerBuilder. Those settings
 * remain on the object returned by Marker.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Helpers;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities
{
    public class AreaMarkerJigClass : DrawJig
    {
        /// <summary>
        /// Boundary vertices, filled by the caller. WorldDraw needs at least one, since
        /// Points.Last() throws on an empty list.
        /// </summary>
        readonly public List<Point3d> Points = new List<Point3d>();
        /// <summary>
        /// Last point read by Sampler. Both stages share it, so stage 1 starts from the last cursor
        /// position of stage 0.
        /// </summary>
        internal Point3d pnt_cur;
        int p_curinput;
        private readonly AreaMarkerClass _am;

        public int CurrentInput { get { return p_curinput; } set { p_curinput = value; } }

        public AreaMarkerJigClass(AreaMarkerClass am = null)
        {
            // Without a marker argument, a default AreaMarkerClass is created.
            _am = am != null ? am : new AreaMarkerClass();
            p_curinput = 0;
        }

        public AreaMarkerClass Marker { get => _am; }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jpo;
            PromptPointResult ppr;
            switch (p_curinput)
            {
                case 0:
                    jpo = new JigPromptPointOptions(MainClass.lang.AreaMarker.PickNextPoint)
                    {
                        UserInputControls = UserInputControls.Accept3dCoordinates
                    };
                    ppr = prompts.AcquirePoint(jpo);
                    // A keyword is treated like cancel and ends the drag.
                    if (ppr.Status == PromptStatus.Cancel || ppr.Status == PromptStatus.Keyword) return SamplerStatus.Cancel;
                    // A point within tolerance of the previous one returns NoChange, so the
                    // preview is not rebuilt.
                    if (ppr.Value.DistanceTo(pnt_cur) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                    if (ppr.Status == PromptStatus.OK)
                        pnt_cur = ppr.Value;
                    break;
                case 1:
                    jpo = new JigPromptPointOptions(MainClass.lang.AreaMarker.PickInsertionPoint)
                    {
                        UserInputControls = UserInputControls.Accept3dCoordinates
                    };
                    ppr = prompts.AcquirePoint(jpo);
                    if (ppr.Status == PromptStatus.Cancel || ppr.Status == PromptStatus.Keyword) return SamplerStatus.Cancel;
                    if (ppr.Value.DistanceTo(pnt_cur) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                    if (ppr.Status == PromptStatus.OK)
                        pnt_cur = ppr.Value;
                    break;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (Polyline pl = new Polyline() { ColorIndex = 151 })
                {
                    foreach (var pt in Points)
                    {
                        pl.AddVertexAt(pl.NumberOfVertices, pt.Point3DTo2D(), 0, 0, 0);
                    }
                    // Stage 0 returns after drawing the open outline and the segment to the
                    // cursor; everything below runs for any other stage.
                    if (p_curinput == 0)
                    {
                        draw.Geometry.Draw(pl);
                        using (Line pl1 = new Line(Points.Last(), pnt_cur) { ColorIndex = 151 })
                        {
                            draw.Geometry.Draw(pl1);
                            return true;
                        }
                    }
                    // check bad closed contour
                    if (pl.GetPoint3dAt(0).DistanceTo(pl.GetPoint3dAt(pl.NumberOfVertices-1)) <= ConstantClass.Approx)
                    {
                        // привести контур к замкнутому
                        // удалить последнуюю точку
                        pl.RemoveVertexAt(pl.NumberOfVertices-1);
                    }
                    // A last vertex within ConstantClass.Approx of the first is dropped above, so
                    // closing does not add a zero-length edge.
                    pl.Closed = true;
                    double toMeter = SupportClass.GetAreaConversionFactor();
                    double mArea = pl.Area * toMeter * toMeter;
                    // The offset runs from the first vertex to the cursor, and the builder adds it
                    // back to that vertex, so the marker appears at the cursor.
                    _am.MarkOffset = pl.GetPoint3dAt(0).GetVectorTo(pnt_cur);
                    // The scale is raised by powers of ten until the scaled area reaches at least
                    // 1, so 0.05 m² gives a scale of 100. A zero area leaves the scale as it is.
                    while (mArea > 0 && mArea * _am.MeasurementScale < 1)
                    {
                        _am.MeasurementScale *= 10;
                    }
                    // Each redraw builds a fresh builder from the updated _am, so the offset and
                    // scale just set take effect in this frame.
                    using (var builder = new AreaMarkerBuilder(_am, SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor()))
                    {
                        var ents = builder.GetEntities(pl);

                        foreach (var e in ents)
                        {
                            // The whole preview is drawn in color index 151, overriding the
                            // builder's colors.
                            e.ColorIndex = 151;
                            draw.Geometry.Draw(e);
                        }
                        return true;
                    }
                }
            }
            return true;
        }
    }
}
