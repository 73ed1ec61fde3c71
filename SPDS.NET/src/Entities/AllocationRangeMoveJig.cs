/*
 * Drag preview for one allocation range grip, working on the polyline the grip handler opened for
 * write. Sampler records the cursor point. Each frame, WorldDraw writes the matching vertex
 * positions into that polyline, then draws the builder's entities from it. When the drag ends, the
 * polyline already holds the final geometry. End grips slide along their own edge line and change
 * one edge length; the middle grip translates the whole shape.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System;

namespace SPDS.NET.Entities
{
    class AllocationRangeMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;

        private readonly Editor _ed;
        private readonly double _cf;
        private readonly AllocationRangeClass _spds;
        private Point3d _basePoint;
        /// <summary>
        /// Vertex positions captured before the drag. A middle-grip move offsets these rather than
        /// the current vertices, so offsets from successive frames do not accumulate.
        /// </summary>
        private readonly Point3d _p0;
        private readonly Point3d _p1;
        private readonly Point3d _p2;
        private readonly GripTypeEnum _gripType;

        public AllocationRangeMoveJig(Polyline pline, AllocationRangeClass spds, double cf, Point3d basePoint, GripTypeEnum gripType)
        {
            _pline = pline;
            _p0 = _pline.GetPoint3dAt(0);
            _p1 = _pline.GetPoint3dAt(1);
            _p2 = _pline.GetPoint3dAt(2);
            _basePoint = basePoint;
            _gripType = gripType;
            _spds = spds;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
	        var opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
	        {
		        UserInputControls = UserInputControls.GovernedByOrthoMode
	        };

	        PromptPointResult dres = prompts.AcquirePoint(opts);
            if (dres.Status == PromptStatus.OK)
            {
                // Returning NoChange for an unchanged cursor avoids redrawing an identical
                // preview.
                if (_pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }
                _pnt1 = dres.Value;
                Pnt1 = dres.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Preview edge lengths are set on this new instance rather than on _spds.
                var spds = new AllocationRangeClass(_spds);

                using (var builder = new AllocationRangeBuilder(spds, _cf))
                {
	                var p0 = _pline.GetPoint3dAt(0);
	                var p1 = _pline.GetPoint3dAt(1);
	                var p2 = _pline.GetPoint3dAt(2);
                    // Offset from the grip's original position to the cursor. Example: base (1,1)
                    // and cursor (3,4) give (2,3), which is added to each captured vertex for a
                    // middle-grip move.
                    var v0To1 = _basePoint.GetVectorTo(Pnt1);

                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            using (var line = new Line(p0, p1))
                            {
                                // Projecting onto the extended line through vertices 0 and 1 keeps
                                // the start on its edge direction. Example: vertex 1 at (0,0),
                                // vertex 0 at (4,0) and cursor (7,2) give (7,0) and FirstEdge 7.
                                var pnt = line.GetClosestPointTo(Pnt1, true);
                                _pline.SetPointAt(0, SupportClass.Point3DTo2D(pnt));
                                spds.FirstEdge = pnt.DistanceTo(p1);
                            }
                            break;
                        case GripTypeEnum.MainMid:
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(_p0 + v0To1));
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_p1 + v0To1));
                            _pline.SetPointAt(2, SupportClass.Point3DTo2D(_p2 + v0To1));
                            break;
                        case GripTypeEnum.MainEnd:
                            using (var line = new Line(p1, p2))
                            {
                                // Same projection for the end, along the line through vertices 1
                                // and 2; the resulting distance becomes SecondEdge.
                                var pnt = line.GetClosestPointTo(Pnt1, true);
                                _pline.SetPointAt(2, SupportClass.Point3DTo2D(pnt));
                                spds.SecondEdge = pnt.DistanceTo(p1);
                            }
                            break;
                    }

                    foreach (var entity in builder.GetEntities(_pline))
                    {
                        draw.Geometry.Draw(entity);
                    }
                }
            }
            
            return true;
        }


        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        /// <summary>
        /// Unhooks the point monitor added in the constructor; the grip handler's using block runs
        /// this when the drag ends.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
