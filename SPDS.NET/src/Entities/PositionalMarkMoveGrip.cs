/*
 * Moves a positional mark, or one of its leader points, by dragging a grip. PositionalMarkMoveGrip
 * opens the circle for write inside a document lock and runs PositionalMarkMoveJig, which tracks
 * the cursor in Pnt1 and redraws a preview of the mark at each sample. After a successful drag,
 * the grip applies the same change as the preview to the real data. For MainStart it moves the
 * circle center and stores every point as an offset from the new center; for MainMid it shifts one
 * point. It then saves the extended data and commits, while a cancelled drag aborts the
 * transaction.
 */
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using SPDS.NET.Helpers;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Draw jig whose constructor subscribes to the editor's PointMonitor event and whose Dispose
    /// unsubscribes, so it has to be disposed once dragging ends.
    /// </summary>
    internal class PositionalMarkMoveJig : DrawJig, System.IDisposable
    {
        /// <summary>
        /// Remembers the last accepted sample, so Sampler can report NoChange when the same point
        /// comes in again.
        /// </summary>
        Point3d _pnt1;
        internal Point3d Pnt1;
        private Circle _circle;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly PositionalMarkClass _spds;
        /// <summary>
        /// Grip position at the start of the drag; the displacement and the old point positions are
        /// both measured from it.
        /// </summary>
        private Point3d _basePoint;
        private readonly GripTypeEnum _gripType;
        private readonly int _index;

        public PositionalMarkMoveJig(Circle circle, PositionalMarkClass spds, double cf, Point3d basePoint, GripTypeEnum gripType, int index)
        {
            _circle = circle;
            _basePoint = basePoint;
            _gripType = gripType;
            _index = index;
            _spds = spds;
            _cf = cf;
            _ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jppo = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint) { UserInputControls = UserInputControls.GovernedByOrthoMode };
            var dres = prompts.AcquirePoint(jppo);

            if (dres.Status == PromptStatus.OK)
            {
                // A point within the global equal-point tolerance of the previous sample returns
                // NoChange, which avoids a redraw when the cursor has not really moved.
                if (_pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }
                _pnt1 = dres.Value;
                // Pnt1 takes the acquired point dres.Value; the commit in OnHotGrip reads this
                // same field.
                Pnt1 = dres.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            Geometry geometry = draw.Geometry;

            if (geometry != null)
            {
                Vector3d dis;

                var spds = new PositionalMarkClass(_spds);

                using (var builder = new PositionalMarkBuilder(spds, _cf))
                {
                    // For MainMid, a grip at (5,5) dragged to (7,4) gives dis = (2,-1), which is
                    // added to the offset at _index.
                    dis = _basePoint.GetVectorTo(Pnt1);

                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            if (spds.Points.Count > 0)
                            {
                                // The points from GetMarkPoints for the start position are
                                // collected before the center changes. The loop then stores each
                                // one as an offset from the new center: a returned point at
                                // (10,0), with the center moved to (2,3), is stored as (8,-3).
                                var pointsGlobal = builder.GetMarkPoints(_basePoint).ToList();

                                // This sets the center on the circle passed in by OnHotGrip, which
                                // is open for write in that method's transaction; OnHotGrip aborts
                                // the transaction if the drag is cancelled.
                                _circle.Center = Pnt1;

                                for (int i = 0; i < pointsGlobal.Count; i++)
                                {
                                    spds.Points[i] = Pnt1.GetVectorTo(pointsGlobal[i]);
                                }
                            }
                            else
                            {
                                _circle.Center = Pnt1;
                            }
                            break;
                        case GripTypeEnum.MainMid:
                            spds.Points[_index] += dis;
                            break;
                    }

                    // Text entities whose string is exactly "null" are left out of the preview;
                    // every other entity from the builder is drawn.
                    foreach (var ent in builder.GetEntities(_circle).Where(i =>
                                 !(i is DBText) || !((DBText)i).TextString.Equals("null")))
                    {
                        geometry.Draw(ent);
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

    public class PositionalMarkMoveGrip : PositionalMarkGrip
    {
        private readonly double _angle;

        /// <summary>
        /// Index of the stored offset that a MainMid drag moves; it is passed to the jig and used
        /// again on commit.
        /// </summary>
        public int Index = 0;

        public PositionalMarkMoveGrip(Point3d point, double angle, GripTypeEnum type)
            : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var pc = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pc);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pc);
            }

            return true;
        }

        #region GripIsHot

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            //1. Рассчитать движение точки
            //2. Установить новую точку
            //3. Пересчитать второстепенные точки
            if (XDataClass.XDataRead<PositionalMarkClass>(entid, out var spds))
            {
                // Conversion factor from the database, handed to both the jig and the builder so
                // the preview and the final geometry use the same scale.
                double cf = DatabaseHelper.GetConversionFactor();

                // The handler changes the database, so the document stays locked for the whole
                // open, drag and write sequence.
                using (AcadApp.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Only a Circle can be moved here; anything else aborts the transaction
                        // and returns Failure.
                        if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Circle circle))
                        {
                            tr.Abort();
                            return ReturnValue.Failure;
                        }

                        using (var jigDraw = new PositionalMarkMoveJig(circle, spds, cf, GripPoint, PointType, Index))
                        {
                            var dr = jigDraw.Editor.Drag(jigDraw);

                            // A cancelled or failed drag aborts the transaction and leaves the
                            // stored data untouched.
                            if (dr.Status != PromptStatus.OK)
                            {
                                tr.Abort();
                                return ReturnValue.GripHotToWarm;
                            }

                            // Repeats the preview's edit on the real spds. Other grip types change
                            // nothing here, but their data is still saved and the transaction
                            // committed.
                            switch (PointType)
                            {
                                case GripTypeEnum.MainStart:
                                    if (spds.Points.Count > 0)
                                    {
                                        using (var builder = new PositionalMarkBuilder(spds, cf))
                                        {
                                            var pointsGlobal = builder.GetMarkPoints(GripPoint).ToList();

                                            circle.Center = jigDraw.Pnt1;

                                            for (int i = 0; i < pointsGlobal.Count; i++)
                                            {
                                                spds.Points[i] = jigDraw.Pnt1.GetVectorTo(pointsGlobal[i]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        circle.Center = jigDraw.Pnt1;                                      
                                    }
                                    break;
                                case GripTypeEnum.MainMid:
                                    spds.Points[Index] += GripPoint.GetVectorTo(jigDraw.Pnt1);
                                    break;
                            }


                            XDataClass.XDataUpdate(circle, spds);
                            Utils.RegenEntity(entid);

                            tr.Commit();

                            // GetNewGripPoints makes the host rebuild the grips at the moved
                            // positions.
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
        #endregion
    }
}
