/*
 * Interactive drag that moves a whole weld leg polyline. It copies the starting vertices once, and
 * each sample takes the picked point. On each redraw it shifts every copied vertex by the vector
 * from the grip point to that point, writes the results into the live polyline and draws the
 * builder's shapes. Since the polyline changes in place, the caller's transaction decides whether
 * the move stays. Dispose detaches the point monitor handler.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using System;
using System.Linq;

namespace SPDS.NET.Entities
{
    internal class WeldLegMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly WeldLegClass _spds;
        private readonly GripTypeEnum _gripType;
        /// <summary>
        /// The original vertices are kept so that each frame offsets from the start rather than
        /// from the previous frame.
        /// </summary>
        private readonly Point3d[] _points;
        private readonly Point3d _gripPoint;
        public WeldLegMoveJig(Polyline pline, WeldLegClass spds, Point3d gripPoint, GripTypeEnum gripType)
        {
            _pline = pline;
            _gripType = gripType;
            _gripPoint = gripPoint;
            _spds = spds;
            _points = new Point3d[_pline.NumberOfVertices];
            for (int i = 0; i < _pline.NumberOfVertices; i++)
                _points[i] = _pline.GetPoint3dAt(i);
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // This handler stays attached until Dispose removes it.
            _ed.PointMonitor += new PointMonitorEventHandler(ed_PointMonitor);
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.Accept3dCoordinates
            };
            PromptPointResult res = prompts.AcquirePoint(opts);
            if (res.Status == PromptStatus.OK)
            {
                // A move within the point tolerance returns NoChange, so the preview is not
                // redrawn.
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = res.Value;
                // The acquired value is used as the target.
                Pnt1 = _pnt1;
            }
            // A non-OK input still returns OK and leaves the target unchanged.
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (WeldLegBuilder builder = new WeldLegBuilder(_spds))
                {
                    // For example, with the grip at (0,0) and the cursor at (3,4), every vertex
                    // moves by (3,4).
                    var v = _gripPoint.GetVectorTo(Pnt1);
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            // Only MainStart moves vertices; other grip types redraw the current
                            // shape.
                            for (int i = 0; i < _pline.NumberOfVertices; i++)
                                _pline.SetPointAt(i, (_points[i] + v).Point3DTo2D());
                            break;
                        default:
                            break;
                    }
                    // Texts whose string is "null" are left out of the preview.
                    foreach (Entity ent in builder.GetEntities(_pline).Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
                        draw.Geometry.Draw(ent);
                }
            }
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            // A new delegate to the same method and target compares equal, so it removes the
            // handler added in the constructor.
            _ed.PointMonitor -= new PointMonitorEventHandler(ed_PointMonitor);
        }
    }
}
