/*
 * Jig behind the level plan mark grips. It works on a copy of the mark and on the polyline the
 * caller opened for write. Each redraw applies the pointer offset for the grip type and then draws
 * the rebuilt mark. MainStart moves the polyline and keeps the nodes' absolute positions, and
 * MainMid moves one node. Add appends a node on the first redraw and moves that node afterwards.
 * The edited nodes are available through LevelPlanMarker once the drag ends.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class LevelPlanMarkerMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;

        private Polyline _pline;
        private Point3d _position;

        private readonly Editor _ed;
        private readonly double _cf;
        private readonly LevelPlanMarkerClass _spds;

        private readonly GripTypeEnum _gripType;
        private readonly Point3d _basePoint;
        private int _index;

        /// <summary>
        /// Polyline vertices as they were when the drag began. Each move offsets these, so offsets
        /// do not pile up across redraws.
        /// </summary>
        private readonly Point3d[] _points = new Point3d[2];
        public Editor Editor => _ed;

        public LevelPlanMarkerClass LevelPlanMarker => _spds;


        #region Constructors

        public LevelPlanMarkerMoveJig(Polyline pline, LevelPlanMarkerClass spds, double cf, GripTypeEnum gripType, Point3d basePoint, int index)
        {
            _pline = pline;
            _gripType = gripType;
            // A copy, so the stored mark is unchanged if the drag is cancelled.
            _spds = new LevelPlanMarkerClass(spds);

            _cf = cf;

            _basePoint = basePoint;
            _index = index;
            _points[0] = pline.GetPoint3dAt(0);
            _points[1] = pline.GetPoint3dAt(1);


            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }
        #endregion

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Ortho mode constrains the picked point.
            var jpo1 = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            var ppr1 = prompts.AcquirePoint(jpo1);
            if (ppr1.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(ppr1.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = ppr1.Value;

                Pnt1 = ppr1.Value;
            }

            return SamplerStatus.OK;
        }


        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Offset from the grip's base point to the pointer.
                var v = _basePoint.GetVectorTo(Pnt1);
                using (LevelPlanMarkerBuilder builder = new LevelPlanMarkerBuilder(_spds, _cf))
                {
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:

                            // Start point before this redraw's move. Nodes are re-expressed
                            // relative to the new start so their absolute points stay put. For
                            // example, start (0,0), node (5,0) and offset (2,1) give new start
                            // (2,1) and node vector (3,-1); the absolute point stays (5,0).
                            var p = _pline.StartPoint.Point3DTo2D();
                            _pline.SetPointAt(0, (_points[0] + v).Point3DTo2D());
                            _pline.SetPointAt(1, (_points[1] + v).Point3DTo2D());

                            for (var i = 0; i < _spds.Nodes.Count; i++)
                            {
                                var tempV = p + _spds.Nodes[i];
                                var v2 = _pline.StartPoint.GetVectorTo(tempV.Point2DTo3D());
                                _spds.Nodes[i] = new Vector2d(v2.X, v2.Y);
                            }

                            break;
                        case GripTypeEnum.MainMid:

                            // The node vector becomes the offset from vertex 0 to the pointer.
                            var v1 = _pline.StartPoint.GetVectorTo(Pnt1);
                            _spds.Nodes[_index] = new Vector2d(v1.X, v1.Y);
                            break;
                        case GripTypeEnum.Add:

                            var v4 = _pline.StartPoint.GetVectorTo(Pnt1);

                            // Index -1 means no node has been added yet. After the first append,
                            // _index points at the new node, so later redraws move it instead of
                            // adding more nodes.
                            if (_index == -1)
                            {
                                _spds.Nodes.Add(new Vector2d(v4.X, v4.Y));
                                _index = _spds.Nodes.Count - 1;
                            }
                            else
                            {
                                _spds.Nodes[_index] = new Vector2d(v4.X, v4.Y);
                            }
                            break;
                    }


                    var ents = builder.GetEntities(_pline);

                    foreach (var t in ents)
                        draw.Geometry.Draw(t);
                }
            }
            return true;
        }
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        #region Члены IDisposable

        /// <summary>
        /// Unhooks the point monitor handler added in the constructor.
        /// </summary>
        public new void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }

        #endregion
    }
}
