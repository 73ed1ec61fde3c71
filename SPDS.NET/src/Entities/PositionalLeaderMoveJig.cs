/*
 * Drags one grip of an existing leader. The constructor builds a working PositionalLeaderClass
 * from the given one, and Sampler records the cursor point in Pnt1. WorldDraw applies that point
 * to the polyline or to the working leader according to the grip type, then draws the builder's
 * entities. Main and arrow points move only while the new point stays farther than ArrowSize times
 * the builder scale from the fixed point. The polyline is edited in place, while the changed
 * leader data is read back through PositionalLeader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class PositionalLeaderMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        /// <summary>
        /// Filled only for a MainEnd drag: the absolute ends of the arrow offsets, captured before
        /// the end moves so they stay where they were.
        /// </summary>
        internal readonly List<Point2d> _arrowPoints = new List<Point2d>();
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly PositionalLeaderClass _spds;
        private readonly GripTypeEnum _gripType;
        /// <summary>
        /// Index into ArrowPoints for Point1 and Add drags; for Add, -1 means the new point has not
        /// been appended yet.
        /// </summary>
        private int _index;
        //Конструктор джига для перемещения ручек выноски
        //pline - линия выноски
        //spds - выноска, из которой берутся текст и настройки стиля.
        public PositionalLeaderMoveJig(Polyline pline, PositionalLeaderClass spds, double cf, GripTypeEnum gripType, int index)
        {
            // All later edits go to the leader object built here from spds, which PositionalLeader
            // exposes.
            _spds = new PositionalLeaderClass(spds);
            _pline = pline; _gripType = gripType; _index = index;
            // ArrowPoints are offsets from vertex 1, so adding them to vertex 1 gives absolute
            // ends, e.g. vertex (10,0) plus offset (-3,4) gives (7,4).
            if (gripType == GripTypeEnum.MainEnd)
            {
                for (int i = 0; i < _spds.ArrowPoints.Count; i++)
                    _arrowPoints.Add(_pline.GetPoint2dAt(1) + _spds.ArrowPoints[i]);
            }
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }
        public Editor Editor { get { return _ed; } }
        public PositionalLeaderClass PositionalLeader { get { return _spds; } }
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var o = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls =
                    UserInputControls.GovernedByOrthoMode
            };
            PromptPointResult res = prompts.AcquirePoint(o);
            // A result other than OK keeps the previous point and still returns OK.
            if (res.Status == PromptStatus.OK)
            {
                // Compared with the last accepted point.
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                _pnt1 = res.Value;
                Pnt1 = res.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null) return true;
            using (var b = new PositionalLeaderBuilder(_spds,_cf))
            {
                Vector3d vec;
                switch (_gripType)
                {
                    case GripTypeEnum.MainStart:
                        // The start vertex moves only while it stays farther than ArrowSize×Scale
                        // from vertex 1.
                        if (Pnt1.DistanceTo(_pline.GetPoint3dAt(1)) > _spds.ArrowSize * b.Scale)
                            _pline.SetPointAt(0, Pnt1.Point3DTo2D());
                        break;
                    case GripTypeEnum.MainEnd:
                        // The end moves only when it is farther than ArrowSize×Scale from the
                        // start. Each offset is then recomputed from the new end to its stored
                        // absolute point, so the extra lines keep their far ends. For example,
                        // moving the end from (10,0) to (12,0) turns offset (-3,4) into (-5,4).
                        if (Pnt1.DistanceTo(_pline.GetPoint3dAt(0)) <= _spds.ArrowSize * b.Scale) break;
                        _pline.SetPointAt(1, Pnt1.Point3DTo2D());
                        for (int i = 0; i < _spds.ArrowPoints.Count; i++)
                            _spds.ArrowPoints[i] = _pline.GetPoint2dAt(1).GetVectorTo(_arrowPoints[i]);
                        break;
                    case GripTypeEnum.Point1:
                        // Replaces the offset at _index with the vector from vertex 1 to the
                        // cursor, but only when that vector is longer than ArrowSize×Scale.
                        vec = _pline.GetPoint3dAt(1).GetVectorTo(Pnt1);
                        if (vec.Length > _spds.ArrowSize * b.Scale)
                            _spds.ArrowPoints[_index] = new Vector2d(vec.X, vec.Y);
                        break;
                    case GripTypeEnum.Add:
                        // The first sample far enough from vertex 1 appends a new offset and
                        // records its index. Later samples then overwrite that same entry instead
                        // of appending again.
                        vec = _pline.GetPoint3dAt(1).GetVectorTo(Pnt1);
                        if (vec.Length > _spds.ArrowSize * b.Scale)
                        {
                            if (_index == -1)//Если добавление новой точки
                            {
                                _spds.ArrowPoints.Add(new Vector2d(vec.X, vec.Y));
                                _index = _spds.ArrowPoints.Count - 1;
                            }
                            else
                                _spds.ArrowPoints[_index] = new Vector2d(vec.X, vec.Y);
                        }
                        break;
                    case GripTypeEnum.Rotating://Чтобы всегда монтон читался
                        using (var l = new Line(_pline.GetPoint3dAt(1), Pnt1))
                        {
                            // TextRotation becomes the angle from vertex 1 to the cursor in whole
                            // degrees, taken as π minus that angle for Left orientation. For
                            // example, a cursor straight above vertex 1 gives 90 for either side.
                            _spds.TextRotation = _spds.Orientation == OrientationSideEnum.Rigth ? Math.Round(SupportClass.ToDegree(l.Angle)) : Math.Round(SupportClass.ToDegree(Math.PI - l.Angle));
                        }
                        break;
                }
                // Texts equal to "null" are filtered out before drawing.
                foreach (Entity i in b.GetEntities(_pline)
                        .Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
                    draw.Geometry.Draw(i);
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
    }//class PositionalLeaderMoveJIG
}
