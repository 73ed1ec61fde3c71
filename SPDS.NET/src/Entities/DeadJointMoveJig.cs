/*
 * Drags one vertex of an existing joint polyline and previews the joint rebuilt around it. Sampler
 * stores each new point. WorldDraw writes that point into vertex 0 for a MainStart grip or vertex
 * 1 for a MainEnd grip, directly on the polyline passed in, then draws the entities
 * DeadJointBuilder makes. DeadJointMoveGrip opens the polyline for write and decides by commit or
 * abort whether the move is kept. Dispose removes the point-monitor handler the constructor adds.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using System.Linq;

namespace SPDS.NET.Entities
{
    internal class DeadJointMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly DeadJointClass _spds;
        private readonly GripTypeEnum _gripType;
        public DeadJointMoveJig(Polyline pline, DeadJointClass spds, double cf, GripTypeEnum gripType)
        {
            _pline = pline;
            _gripType = gripType;
            _spds = spds;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        /// <summary>
        /// Exposes the editor so the grip can start Drag on this jig.
        /// </summary>
        public Editor Editor => _ed;

        /// <summary>
        /// _pnt1 is used to detect movement. Pnt1 holds the sampled point, which is used for the
        /// vertex.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            var rez = prompts.AcquirePoint(opts);
            if (rez.Status == PromptStatus.OK)
            {
                // A point within the equal-point tolerance of the last one returns NoChange and
                // skips a redraw. Before any pick, the last point is the origin.
                if(_pnt1.DistanceTo(rez.Value)< Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }
                _pnt1 = rez.Value;
                Pnt1 = rez.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (var builder = new DeadJointBuilder(_spds, _cf))
                {
                    // Any other grip type leaves the polyline unchanged, and the preview shows it
                    // as it is.
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            _pline.SetPointAt(0, Pnt1.Point3DTo2D());
                            break;
                        case GripTypeEnum.MainEnd:
                            _pline.SetPointAt(1, Pnt1.Point3DTo2D());
                            break;
                    }

                    var entities = builder.GetEntities(_pline);
                    // Text whose string is exactly "null" is left out, the same filter the other
                    // drawing paths apply.
                    foreach (var entity in entities.Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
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

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;

        }
    }
}
