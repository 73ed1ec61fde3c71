/*
 * Drag preview for a level-mark grip, working on a copy of the mark and on the polyline itself.
 * Sampler records the cursor. WorldDraw applies the offset from the grip's base point to the
 * polyline or to the reference point, recomputes the value and draws the rebuilt pieces. The
 * caller reads LevelMark after a successful drag, and Dispose must run to unhook the point
 * monitor.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Linq;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    internal class LevelMarkMoveJig : DrawJig, IDisposable
    {
        /// <summary>
        /// Last sampled cursor point; WorldDraw measures the drag offset from the grip base to it.
        /// </summary>
        internal Point3d Pnt1;
        private Point3d _pnt1;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly LevelMarkClass _spds;
        /// <summary>
        /// Original vertex positions, so that each frame applies the full offset from the start
        /// instead of adding to the previous frame.
        /// </summary>
        private readonly Point3d[] _points = new Point3d[2];
        private readonly GripTypeEnum _gripType;
        private readonly Point3d _basePoint;
        private ObjectId _dashedId;

        public LevelMarkMoveJig(Polyline pline, LevelMarkClass spds, double cf, GripTypeEnum gripType,
            Point3d basePoint)
        {
            _pline = pline;
            _gripType = gripType;
            // A copy, so that a cancelled drag leaves the caller's mark untouched.
            _spds = new LevelMarkClass(spds);
            _cf = cf;
            _basePoint = basePoint;
            _points[0] = pline.GetPoint3dAt(0);
            _points[1] = pline.GetPoint3dAt(1);
            _dashedId = SupportClass.GetLineTypeId("DASHED");

            _ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        public LevelMarkClass LevelMark
        {
            get { return _spds; }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            var dres = prompts.AcquirePoint(jigOpts);

            if (dres.Status == PromptStatus.OK)
            {
                // Returns NoChange when the cursor has moved less than the global point tolerance,
                // which skips a redraw.
                if (_pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;

                _pnt1 = dres.Value;
                Pnt1 = dres.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                var delta = _basePoint.GetVectorTo(Pnt1);

                // The builder holds _spds, so the changes made below before GetEntities are seen
                // by it.
                using (var builder = new LevelMarkBuilder(_spds, _cf))
                {
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(_points[0] + delta));
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_points[1] + delta));
                            // The value is the start vertex's height above the reference point.
                            _spds.Value = _pline.StartPoint.Y - _spds.Point0.Y;
                            break;
                        case GripTypeEnum.MainEnd:
                            // Only the second vertex moves, and it is put back on the start
                            // vertex's level, which keeps the leader horizontal.
                            _pline.SetPointAt(1, new Point2d((_points[1] + delta).X, _pline.StartPoint.Y));
                            break;
                        case GripTypeEnum.MarkerSelection:
                            _spds.Point0 = Pnt1;
                            // E.g. a start at Y 10 and a cursor at Y 4 give a value of 6.
                            _spds.Value = _pline.StartPoint.Y - Pnt1.Y;
                            break;
                    }

                    var ents = builder.GetEntities(_pline)
                        .Where(i => !(i is DBText) || !"null".Equals(((DBText) i).TextString));
                    foreach (var entity in ents)
                        draw.Geometry.Draw(entity);

                    //true line while drag marker location 
                    if (_gripType == GripTypeEnum.MarkerSelection && !_dashedId.IsNull)
                    {
                        // Two opposite rays from the cursor form a dashed horizontal guide; it is
                        // drawn only when the DASHED line type was found.
                        draw.SubEntityTraits.Color = 2;
                        draw.SubEntityTraits.LineType = _dashedId;
                        draw.SubEntityTraits.LineTypeScale = 0.5;
                        draw.Geometry.Ray(Pnt1, SupportClass.Point3dIncrease(Pnt1, -100, 0, 0));
                        draw.Geometry.Ray(Pnt1, SupportClass.Point3dIncrease(Pnt1, 100, 0, 0));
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
