/*
 * Drag preview for moving one grip of a view polyline. Sampler records each new cursor point in
 * Pnt1. WorldDraw applies the offset from the grip base point either to a new ViewClass built from
 * the stored data or to the polyline's vertices, depending on the grip type, then draws what
 * ViewBuilder returns. The polyline is changed in place, so the caller keeps or discards the
 * vertex edits by committing or aborting its transaction. The constructor subscribes to the
 * editor's PointMonitor and Dispose unsubscribes, so the jig has to be disposed after use.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    using System;
    using System.Linq;

    #endregion Using Directives

    internal class ViewMoveJig : DrawJig, IDisposable
    {
        #region Fields

        /// <summary>
        /// Last accepted point, compared against each new sample to return NoChange for the same
        /// position.
        /// </summary>
        private Point3d _pnt1;

        /// <summary>
        /// Last sampled point, read by the grip after the drag to compute
        /// the move.
        /// </summary>
        internal Point3d Pnt1;

        private Polyline _pline;
        /// <summary>
        /// Updated by the point monitor with the editor's computed cursor point.
        /// </summary>
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly ViewClass _spds;

        /// <summary>
        /// Start and end are captured at construction, so each redraw offsets the original vertices
        /// and the moves do not add up across frames.
        /// </summary>
        private Point3d _basePoint;
        private Point3d _startPoint;
        private Point3d _endPoint;
        private readonly GripTypeEnum _gripType;

        #endregion Fields

        #region Constructors

        public ViewMoveJig(Polyline pline, ViewClass spds, double cf, Point3d basePoint, GripTypeEnum gripType)
        {
            _pline = pline;
            _basePoint = basePoint;
            _gripType = gripType;
            _spds = spds;
            _cf = cf;
            _startPoint = pline.StartPoint;
            _endPoint = pline.EndPoint;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        #endregion Constructors

        #region Properties

        public Editor Editor => _ed;

        #endregion Properties

        #region Methods

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            PromptPointResult res = prompts.AcquirePoint(opts);

            if (res.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;

                _pnt1 = res.Value;
                Pnt1 = res.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Text offsets go to this new object, so _spds keeps its original values from one
                // redraw to the next.
                var view = new ViewClass(_spds);

                using (var builder = new ViewBuilder(view, _cf))
                {
                    // Offset from the grip to the cursor, e.g. base (0,0) and Pnt1 (4,3) give
                    // (4,3).
                    Vector3d v = _basePoint.GetVectorTo(Pnt1);

                    switch (_gripType)
                    {
                        // Dragging the start grip shifts both vertices by the same offset.
                        case GripTypeEnum.MainStart:
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(_startPoint + v));
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_endPoint + v));
                            break;
                        case GripTypeEnum.MainEnd:
                            // Dragging the end grip keeps the start and turns the second vertex to
                            // one unit toward the cursor, e.g. start (0,0) and cursor (0,-8) give
                            // (0,-1).
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_startPoint + _startPoint.GetVectorTo(Pnt1).GetNormal()));
                            break;
                        case GripTypeEnum.Text1:
                            view.X1 += v.X;
                            view.Y1 += v.Y;
                            break;
                    }

                    // Texts whose string is literally "null" are filtered out before drawing.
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
            _ed.PointMonitor -= ed_PointMonitor;
        }

        #endregion Methods
    }
}
