/*
 * A drag preview for editing a break-line polyline by one of its grips. The constructor records
 * the polyline's original endpoints and a reference point taken from the helper lines that
 * BreakBuilder makes, then hooks the editor's PointMonitor. Sampler stores each new cursor point
 * in Pnt1. WorldDraw builds a new BreakClass from _spds on every frame, reshapes the shared _pline
 * or sets that BreakClass's hatch and mask sizes according to the grip type, and draws what
 * BreakBuilder produces. Callers set Direction and MidPoint before dragging a mask grip, and call
 * Dispose to unhook the event.
 */
#region

using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using WorldGeometry = Autodesk.AutoCAD.GraphicsInterface.WorldGeometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

#endregion

namespace SPDS.NET.Entities
{
    internal class BreakMoveJig : DrawJig, IDisposable
    {
        #region Fields

        /// <summary>
        /// Written by the PointMonitor handler with each computed cursor point.
        /// </summary>
        private Point3d _position;

        /// <summary>
        /// Last accepted sample, used only to detect that the cursor has not moved; it starts at
        /// the origin, so a first pick exactly at the origin reports NoChange.
        /// </summary>
        private Point3d _pnt1;

        /// <summary>
        /// Current cursor point read by WorldDraw and visible to the caller once dragging ends.
        /// </summary>
        internal Point3d Pnt1;

        /// <summary>
        /// Point where the drag began; WorldDraw offsets by the vector from here to Pnt1.
        /// </summary>
        private Point3d _gripPoint;

        /// <summary>
        /// Axis along which the mask grips are measured; only the Mask cases read it.
        /// </summary>
        public Vector3d Direction;

        /// <summary>
        /// Reference point that mask distances are measured from.
        /// </summary>
        public Point3d MidPoint;

        /// <summary>
        /// Polyline edited in place, so changes made in one WorldDraw frame are still there in the
        /// next.
        /// </summary>
        private Polyline _pline;

        private readonly Editor _ed;

        private readonly double _cf;

        private readonly BreakClass _spds;

        /// <summary>
        /// Original start point; MainMid offsets from it so repeated frames do not add up.
        /// </summary>
        private Point3d _startPoint;

        private Point3d _endPoint;

        /// <summary>
        /// Start of Pl1 when FormLine is Second, otherwise start of Pl2; the SecondStart and
        /// SecondMid branches measure hatch height and angle against it.
        /// </summary>
        public readonly Point3d _startPoint1;

        /// <summary>
        /// Helper lines built once in the constructor and disposed in Dispose.
        /// </summary>
        private readonly BreakBuilder.Lines _lines;

        private readonly GripTypeEnum _gripType;

        #endregion

        #region Override methods

        /// <summary>
        /// Uses a fixed white colour for the builder because only the geometry of its helper lines
        /// is needed here, not their display.
        /// </summary>
        public BreakMoveJig(Polyline pline, BreakClass spds, double cf, Point3d gripPoint, GripTypeEnum gripType)
        {
            _pline = pline;
            _gripPoint = gripPoint;
            _gripType = gripType;
            _spds = spds;
            _cf = cf;
            _startPoint = pline.StartPoint;
            _endPoint = pline.EndPoint;
            using (BreakBuilder breakBuilder = new BreakBuilder(spds, _cf, new EntityColor(255, 255, 255)))
            {
                _lines = breakBuilder.GetLines(_pline);
                if (spds.FormLine == BreakLinesEnum.Second)
                {
                    _startPoint1 = _lines.Pl1.StartPoint;
                }
                else
                {
                    _startPoint1 = _lines.Pl2.StartPoint;
                }
            }
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Dispose must run to detach this handler from the editor.
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        /// <summary>
        /// Ortho mode constrains the picked point. A status other than OK returns OK without
        /// changing Pnt1.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions options = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint);
            options.UserInputControls = UserInputControls.GovernedByOrthoMode;
            PromptPointResult dres = prompts.AcquirePoint(options);
            if (dres.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = dres.Value;
                Pnt1 = dres.Value;
            }
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Rotates a copy of the segment 90° about its start point around Z, then projects pt onto
        /// that extended perpendicular, giving the part of (pt − start) that is normal to the
        /// segment in XY. For example, segment (0,0)-(10,0) and pt (3,4) give (0,4).
        /// </summary>
        private Vector3d GetPerpendicularVectorTo(Polyline p1, Point3d pt)
        {
            using (Line line = new Line(p1.StartPoint, p1.EndPoint))
            {
                line.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, p1.StartPoint));
                return p1.StartPoint.GetVectorTo(line.GetClosestPointTo(pt, true));
            }
        }

        /// <summary>
        /// Same as the Polyline overload, but for a Line.
        /// </summary>
        private Vector3d GetPerpendicularVectorTo(Line p1, Point3d pt)
        {
            using (Line line = new Line(p1.StartPoint, p1.EndPoint))
            {
                line.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, p1.StartPoint));
                return p1.StartPoint.GetVectorTo(line.GetClosestPointTo(pt, true));
            }
        }

        /// <summary>
        /// Returns false and draws nothing when the builder cannot produce helper lines. Returns
        /// true otherwise, including when there is no geometry to draw into.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Hatch and mask values are assigned to this new object, not to _spds.
                BreakClass breakClass = new BreakClass(_spds);
                using (BreakBuilder pb = new BreakBuilder(breakClass, _cf, SupportClass.GetBackgroundColor(draw)))
                {
                    // Drag offset. For example, grip (5,0) and cursor (5,3) give (0,3).
                    Vector3d v = _gripPoint.GetVectorTo(Pnt1);
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            // In First and Both forms the start vertex simply follows the cursor.
                            if (breakClass.FormLine == BreakLinesEnum.First ||
                                breakClass.FormLine == BreakLinesEnum.Both)
                            {
                                using (var lines = pb.GetLines(_pline))
                                {
                                    if (lines == null) 
                                        return false;
                                    // The helper lines were taken before this move, so they still
                                    // show the old geometry.
                                    _pline.SetPointAt(0, SupportClass.Point3DTo2D(Pnt1));
                                    using (Line line1 = new Line(lines.Pl1.EndPoint, lines.Pl1.StartPoint))
                                    using (Line line3 = new Line(lines.Pl1.EndPoint, Pnt1))
                                    using (Line line2 = new Line(lines.Pl2.EndPoint, lines.Pl2.StartPoint))
                                    {
                                        // Line.Angle is the XY angle of each line, so this
                                        // difference is the turn that takes the reversed Pl1 onto
                                        // the direction toward the cursor. Applying it to Pl2
                                        // about the same pivot gives the new hatch corner.
                                        var ang = line3.Angle - line1.Angle;
                                        line2.TransformBy(Matrix3d.Rotation(ang, Vector3d.ZAxis, lines.Pl1.EndPoint));
                                        breakClass.HatchHeight = _pline.StartPoint.DistanceTo(line2.EndPoint);
                                        breakClass.HatchAngle = _pline.StartPoint.GetVectorTo(_pline.EndPoint)
                                            .GetAngleTo(_pline.StartPoint.GetVectorTo(line2.EndPoint));
                                    }
                                }
                                break;
                            }
                            // In Second-only form the whole polyline is turned about Pl1's end
                            // point so that Pl1 points at the cursor. The hatch height and length
                            // are then measured to the cursor.
                            using (var ln = pb.GetLines(_pline))
                            {
                                if (ln == null) 
                                    return false;
                                using (Line line1 = new Line(ln.Pl1.EndPoint, ln.Pl1.StartPoint))
                                using (Line line3 = new Line(ln.Pl1.EndPoint, Pnt1))
                                    _pline.TransformBy(Matrix3d.Rotation(line3.Angle - line1.Angle, Vector3d.ZAxis,
                                        ln.Pl1.EndPoint));
                                breakClass.HatchHeight = _pline.StartPoint.DistanceTo(Pnt1);
                                breakClass.HatchLen = Pnt1.DistanceTo(ln.Pl1.EndPoint);
                                breakClass.HatchAngle =
                                    _pline.StartPoint.GetVectorTo(_pline.EndPoint).GetAngleTo(_pline.StartPoint.GetVectorTo(Pnt1));
                            }
                            break;
                        case GripTypeEnum.MainEnd:
                            // In First and Both forms only the end vertex follows the cursor.
                            if (breakClass.FormLine == BreakLinesEnum.First ||
                                breakClass.FormLine == BreakLinesEnum.Both)
                            {
                                _pline.SetPointAt(1, SupportClass.Point3DTo2D(Pnt1));
                                break;
                            }
                            // Mirror of the MainStart rotation, pivoting about Pl1's start point
                            // instead of its end point.
                            using (var lines1 = pb.GetLines(_pline))
                            {
                                if (lines1 == null) 
                                    return false;
                                using (Line line1 = new Line(lines1.Pl1.StartPoint, lines1.Pl1.EndPoint))
                                using (Line line3 = new Line(lines1.Pl1.StartPoint, Pnt1))
                                    _pline.TransformBy(Matrix3d.Rotation(line3.Angle - line1.Angle, Vector3d.ZAxis,
                                        lines1.Pl1.StartPoint));
                                breakClass.HatchHeight = _pline.StartPoint.DistanceTo(lines1.Pl1.StartPoint);
                                breakClass.HatchLen = lines1.Pl1.StartPoint.DistanceTo(Pnt1);
                                breakClass.HatchAngle = _pline.StartPoint.GetVectorTo(_pline.EndPoint)
                                    .GetAngleTo(_pline.StartPoint.GetVectorTo(lines1.Pl1.StartPoint));
                            }
                            break;
                        // Translates from the endpoints recorded in the constructor, so each frame
                        // places the polyline at the original position plus the offset. For
                        // example, start (0,0) and v (0,3) give (0,3).
                        case GripTypeEnum.MainMid:
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(_startPoint + v));
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(_endPoint + v));
                            break;
                        case GripTypeEnum.SecondStart:
                            using (var lines2 = pb.GetLines(_pline))
                            {
                                if (lines2 == null) 
                                    return false;
                                // Pl2 may be absent here, and then nothing changes.
                                if (lines2.Pl2 != null)
                                    using (Line line = new Line(lines2.Pl2.StartPoint, lines2.Pl2.EndPoint))
                                    {
                                        if (breakClass.FormLine == BreakLinesEnum.First ||
                                            breakClass.FormLine == BreakLinesEnum.Both)
                                        {
                                            // Projecting the shifted Pl2 start onto Pl2's own
                                            // extended line keeps only the part of the drag that
                                            // runs along Pl2.
                                            Point3d p1 =
                                                line.GetClosestPointTo(lines2.Pl2.StartPoint + v, true);
                                            // Hatch angle, height and length are recomputed from
                                            // Pl1's start point to the projected corner.
                                            Vector3d u1 = lines2.Pl1.StartPoint.GetVectorTo(lines2.Pl1.EndPoint),
                                                u2 = lines2.Pl1.StartPoint.GetVectorTo(p1);
                                            breakClass.HatchAngle = u2.GetAngleTo(u1);
                                            breakClass.HatchHeight = lines2.Pl1.StartPoint.DistanceTo(p1);
                                            breakClass.HatchLen = p1.DistanceTo(lines2.Pl2.EndPoint);
                                            // This break leaves the switch, not the using block;
                                            // the using block still disposes its line.
                                            break;
                                        }
                                        // The new start vertex is the cursor projected onto Pl2's
                                        // extended line.
                                        _pline.SetPointAt(0,
                                            SupportClass.Point3DTo2D(line.GetClosestPointTo(Pnt1, true)));
                                        Vector3d u1e = _pline.StartPoint.GetVectorTo(_pline.EndPoint),
                                            u2e = _pline.StartPoint.GetVectorTo(_startPoint1);
                                        breakClass.HatchAngle = u2e.GetAngleTo(u1e);
                                        breakClass.HatchHeight = _pline.StartPoint.DistanceTo(_startPoint1);
                                    }
                            }
                            break;
                        case GripTypeEnum.SecondEnd:
                            using (var lines3 = pb.GetLines(_pline))
                            {
                                if (lines3 == null) 
                                    return false;
                                // In First and Both forms only HatchLen changes, taken from Pl2's
                                // start to the projected, shifted end point. In other forms the
                                // end vertex is moved onto Pl2's line under the cursor.
                                using (Line line = new Line(lines3.Pl2.StartPoint, lines3.Pl2.EndPoint))
                                {
                                    if (breakClass.FormLine == BreakLinesEnum.First ||
                                        breakClass.FormLine == BreakLinesEnum.Both)
                                    {
                                        Point3d p1 = line.GetClosestPointTo(lines3.Pl2.EndPoint + v, true);
                                        breakClass.HatchLen = lines3.Pl2.StartPoint.DistanceTo(p1);
                                        break;
                                    }
                                    _pline.SetPointAt(1,
                                        SupportClass.Point3DTo2D(line.GetClosestPointTo(Pnt1, true)));
                                }
                            }
                            break;
                        case GripTypeEnum.SecondMid:
                            using (var lines4 = pb.GetLines(_pline))
                            {
                                if (lines4 == null) 
                                    return false;
                                if (breakClass.FormLine == BreakLinesEnum.First ||
                                    breakClass.FormLine == BreakLinesEnum.Both)
                                {
                                    // This point is not projected, so the height follows the full
                                    // drag offset.
                                    var p = lines4.Pl2.StartPoint + v;
                                    breakClass.HatchHeight = _pline.StartPoint.DistanceTo(p);
                                    break;
                                }
                                // v is replaced by the cursor's perpendicular offset from Pl2, so
                                // the polyline can only slide sideways.
                                v = GetPerpendicularVectorTo(lines4.Pl2, Pnt1);
                                using (Line line = new Line(_pline.StartPoint + v, _pline.EndPoint + v))
                                {
                                    var pr = GetPerpendicularVectorTo(line, _startPoint1);
                                    var le = pr.Length;
                                    // A candidate offset is accepted only if it stays more than
                                    // half the scaled Height away from the reference point and on
                                    // the same side as Pl2. For example, with Height 10 and Scale
                                    // 1, a gap of 4 is rejected.
                                    if (le > breakClass.Height / 2 * pb.Scale &&
                                        pr.IsCodirectionalTo(GetPerpendicularVectorTo(lines4.Pl2, _startPoint1)))
                                    {
                                        _pline.SetPointAt(0, SupportClass.Point3DTo2D(line.StartPoint));
                                        _pline.SetPointAt(1, SupportClass.Point3DTo2D(line.EndPoint));
                                        breakClass.HatchHeight = _pline.StartPoint.DistanceTo(_startPoint1);
                                        breakClass.HatchAngle =
                                            _pline.StartPoint.GetVectorTo(_pline.EndPoint)
                                                .GetAngleTo(_pline.StartPoint.GetVectorTo(_startPoint1));
                                        break;
                                    }
                                    // When the candidate is rejected, the polyline stays where it
                                    // is and the height is the perpendicular distance from its
                                    // extended line to the reference point.
                                    breakClass.HatchHeight =
                                        _pline.GetClosestPointTo(_startPoint1, true)
                                            .DistanceTo(_startPoint1);
                                }
                            }
                            break;
                        // Keeps the segment tied to the axes: the start takes the cursor's Y and
                        // the end takes its X. For example, start (0,0), end (10,10) and cursor
                        // (3,7) give (0,7) and (3,10).
                        case GripTypeEnum.Point1:
                            var ptl1 = _pline.StartPoint;
                            var ptl2 = _pline.EndPoint;
                            ptl1 = new Point3d(ptl1.X, Pnt1.Y, ptl1.Z);
                            ptl2 = new Point3d(Pnt1.X, ptl2.Y, ptl2.Z);
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(ptl1));
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(ptl2));
                            break;
                        // The reverse of Point1: the start takes the cursor's X and the end takes
                        // its Y.
                        case GripTypeEnum.Point2:
                            ptl1 = _pline.StartPoint;
                            ptl2 = _pline.EndPoint;
                            ptl1 = new Point3d(Pnt1.X, ptl1.Y, ptl1.Z);
                            ptl2 = new Point3d(ptl2.X, Pnt1.Y, ptl2.Z);
                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(ptl1));
                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(ptl2));
                            break;
                        case GripTypeEnum.Mask1:
                        case GripTypeEnum.Mask2:
                            // The length of 1000 only fixes the line's direction, because the
                            // projection below extends the line.
                            using (Line line = new Line(_gripPoint, _gripPoint + Direction * 1000))
                            {
                                var p = line.GetClosestPointTo(Pnt1, true);
                                Vector3d vd = MidPoint.GetVectorTo(p);
                                // The distance is updated only while the projected point lies on
                                // Direction's side of MidPoint; otherwise the last value stays.
                                if (vd.IsCodirectionalTo(Direction))
                                    breakClass.D_Hor = vd.Length;
                            }
                            break;
                        // Same as the Mask1/Mask2 case, but it sets the vertical distance.
                        case GripTypeEnum.Mask3:
                        case GripTypeEnum.Mask4:
                            using (Line line = new Line(_gripPoint, _gripPoint + Direction * 1000))
                            {
                                var p = line.GetClosestPointTo(Pnt1, true);
                                Vector3d vd = MidPoint.GetVectorTo(p);
                                if (vd.IsCodirectionalTo(Direction))
                                    breakClass.D_Ver = vd.Length;
                            }
                            break;
                    }

                    // The preview is rebuilt from the polyline and the parameters as they now
                    // stand.
                    var ents = pb.GetEntities(_pline);
                    var col = draw.SubEntityTraits.TrueColor;
                    var fl = draw.SubEntityTraits.FillType;
                    // Reversing the list means the entities are drawn from the last to the first.
                    ents.Reverse();
                    for (int i = 0; i < ents.Count; i++)
                    {
                        var en = ents[i];
                        draw.SubEntityTraits.TrueColor = en.Color.EntityColor;
                        // Polylines are drawn unfilled, and only when visible. Every other entity
                        // is drawn filled.
                        if (en is Polyline)
                        {
                            if (en.Visible)
                            {
                                draw.SubEntityTraits.Fill = null;
                                draw.Geometry.Draw(en);
                            }
                        }
                        else
                        {
                            draw.SubEntityTraits.FillType = FillType.FillAlways;
                            draw.Geometry.Draw(en);
                        }
                    }
                    // The saved traits are put back so that later drawing is not affected by this
                    // preview's colour and fill.
                    draw.SubEntityTraits.TrueColor = col;
                    draw.SubEntityTraits.FillType = fl;
                }
            }
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // Stores the point the editor computed for the cursor.
            _position = e.Context.ComputedPoint;
        }

        /// <summary>
        /// Disposes the helper lines and detaches the PointMonitor handler.
        /// </summary>
        public void Dispose()
        {
            _lines.Dispose();
            _ed.PointMonitor -= ed_PointMonitor;
        }
        #endregion
    }
}
