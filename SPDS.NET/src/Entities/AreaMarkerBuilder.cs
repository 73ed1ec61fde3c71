/*
 * Builds the drawing entities of a room area marker from a boundary polyline and the marker
 * settings object. The constructor fixes the scale factor once, and GetArea turns the polyline
 * area into formatted text. GetEntities creates six text objects and lays out the subset that the
 * chosen marker type uses around a point offset from the polyline's first vertex. It then adds an
 * optional leader and an optional copy of the boundary. The marker line's end points stay readable
 * through LineStart and LineEnd after GetEntities returns, and the leader's through LeaderStart
 * and LeaderEnd.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using System.Windows;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// GetEntities appends every entity it keeps to the inherited _ents list and hands back that
    /// same list.
    /// </summary>
    public class AreaMarkerBuilder: BaseEntityBuilder<AreaMarkerClass>
    {
        /// <summary>
        /// Start and end of the marker's horizontal line. They are set only when the chosen marker
        /// type creates that line; otherwise they keep their earlier values, which on a fresh
        /// builder is the origin.
        /// </summary>
        public Point3d LineStart { get; private set; }

        public Point3d LineEnd { get; private set; }

        /// <summary>
        /// Leader end points, set only when a leader is drawn. LeaderEnd is the marker point plus
        /// MarkLeader, and LeaderStart is whichever end of the marker line is nearer to it.
        /// </summary>
        public Point3d LeaderStart { get; private set; }

        public Point3d LeaderEnd { get; private set; }

        public AreaMarkerBuilder(AreaMarkerClass ent, double cf) : base(ent, cf)
        {
            // _cf becomes cf times UserScale, and is also multiplied by the overall drawing scale
            // for annotative markers: cf 1, UserScale 2 and an overall scale of 50 give 100.
            _cf = cf * ent.UserScale;
            if (ent.Anno)
            {
                _cf *= SupportClass.GetOverallScale();
            }
        }

        public static string GetArea(Polyline pline, AreaMarkerClass ent)
        {
            var precision = SupportClass.GetPrecision(ent.Precision);
            // Version 1 markers use the raw polyline area. Later versions apply the conversion
            // factor twice because it scales lengths and an area has two of them, so an area of 4
            // with a factor of 0.5 becomes 1.
            var toMeter = ent.Version > 1 ? SupportClass.GetAreaConversionFactor() : 1;
            // Invariant culture always writes a point as the decimal separator, which GetEntities
            // later swaps for the style's separator.
            return (pline.Area*toMeter*toMeter*ent.MeasurementScale).ToString(precision, CultureInfo.InvariantCulture);
        }

        public List<Entity> GetEntities(Polyline pline)
        {
            // A nonempty TextValue replaces the measured area outright, so a manual value is
            // neither rescaled nor rounded by the precision setting.
            string text = !string.IsNullOrEmpty(_ent.TextValue) ? _ent.TextValue : GetArea(pline, _ent);
            // The replacement applies to every point in the string, including any inside a manual
            // TextValue.
            text = text.Replace(".", _ent.Style.DecimalSeparator);
            // Appends the square-metre unit after a space.
            text = $"{text} м²";
            var objectNumber = _ent.ObjectNumber;
            var objectName = _ent.ObjectName;
            // Starts as the category A label, which stays in place for any enum value the switch
            // does not list.
            var RoomCategory = MainClass.lang.AreaMarker.RoomCategoryA;
            switch (_ent.RoomCategory)
            {
                case RoomCategoryEnum.A:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryA;
                    break;
                case RoomCategoryEnum.B:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryB;
                    break;
                case RoomCategoryEnum.V1:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryV1;
                    break;
                case RoomCategoryEnum.V2:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryV2;
                    break;
                case RoomCategoryEnum.V3:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryV3;
                    break;
                case RoomCategoryEnum.V4:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryV4;
                    break;
                case RoomCategoryEnum.G:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryG;
                    break;
                case RoomCategoryEnum.D:
                    RoomCategory = MainClass.lang.AreaMarker.RoomCategoryD;
                    break;
            }
            var FloorType = _ent.FloorType;

            // All six texts are built up front with heights multiplied by Scale. Each marker type
            // positions and keeps only the ones it needs, and the rest are disposed after the
            // switch.
            DBText dbTextArea = new DBText
            {
                TextString = text,
                Height = _ent.TextProp1.Height * Scale,
                Rotation = _ent.TextProp1.Rotation
            };
            // Applies the text style referenced by TextProp1 to the text.
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp1, dbTextArea);
            DBText dbTextObjectNumber = new DBText
            {
                TextString = objectNumber,
                Height = _ent.TextProp1.Height * Scale,
                Rotation = _ent.TextProp1.Rotation
            };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp1, dbTextObjectNumber);
            DBText dbTextObjectName = new DBText
            {
                TextString = objectName,
                Height = _ent.TextProp1.Height * Scale,
                Rotation = _ent.TextProp1.Rotation
            };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp1, dbTextObjectName);
            DBText dbTextCategoryName = new DBText
            {
                TextString = RoomCategory,
                Height = _ent.TextProp1.Height * Scale,
                Rotation = _ent.TextProp1.Rotation
            };
            // The category name takes its height and rotation from TextProp1 but its text style
            // from TextProp2.
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp2, dbTextCategoryName);
            // The category number repeats objectNumber with TextProp2 sizing; only type 5 uses it,
            // inside the split circle.
            DBText dbTextCategoryNumber = new DBText
            {
                TextString = objectNumber,
                Height = _ent.TextProp2.Height * Scale,
                Rotation = _ent.TextProp2.Rotation
            };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp2, dbTextCategoryNumber);
            DBText dbTextFloorType = new DBText
            {
                TextString = FloorType,
                Height = _ent.TextProp2.Height * Scale,
                Rotation = _ent.TextProp2.Rotation
            };
            SupportClass.GetTextStyleIDFromHandle(_ent.TextProp2, dbTextFloorType);

            // The width comes from the unpositioned text's extents, and moving the text later does
            // not change it.
            Point3d dbTextAreaMinPoint = dbTextArea.GeometricExtents.MinPoint;
            Point3d dbTextAreaMaxPoint = dbTextArea.GeometricExtents.MaxPoint;
            double dbTextAreaWidth = Math.Abs(dbTextAreaMaxPoint.X - dbTextAreaMinPoint.X);
            // Stays null for a marker type outside the five cases, which also skips the LineStart,
            // LineEnd and leader steps after the switch.
            Line markLineArea = null;
            // insertion point of the marker
            Point3d p1 = pline.GetPoint3dAt(0) + _ent.MarkOffset;
            // radius of the circle around the room number
            double r = _ent.Style.MarkerRadius * Scale;

            // Every type places the area text OffsetHorizontal to the right of p1 and
            // OffsetVertical above it, both times Scale. The types differ in what they stack
            // around that text.
            switch (_ent.RoomMarkerType)
            {
                case RoomMarkerTypeEnum.Type1:
                    // 1 - тип
                    // line
                    markLineArea = new Line
                    {
                        StartPoint = p1,
                        EndPoint = new Point3d(p1.X + dbTextAreaWidth + _ent.Style.OffsetHorizontal * 2 * Scale, p1.Y, p1.Z)
                    };
                    // The line spans the text width plus one OffsetHorizontal margin per side.
                    // With OffsetHorizontal 1, Scale 100 and a text width of 500, it is 700 long
                    // and the text starts 100 in.
                    _ents.Add(markLineArea);
                    // area text
                    Size dbTextAreaSize = SupportClass.GetTextSize(dbTextArea);
                    dbTextArea.Position = new Point3d(p1.X + _ent.Style.OffsetHorizontal * Scale,
                                                          p1.Y + _ent.Style.OffsetVertical * Scale, p1.Z);
                    _ents.Add(dbTextArea);
                    // circle
                    Point3d circleCenter = SupportClass.GetMidPoint3D(markLineArea);
                    // The circle centre is the line midpoint raised by the text height, two
                    // vertical offsets and the radius, so the circle's lowest point is one
                    // OffsetVertical above the text top.
                    Point3d circleCenter2 = new Point3d(circleCenter.X, circleCenter.Y + dbTextAreaSize.Height + 2 * _ent.Style.OffsetVertical * Scale + r, circleCenter.Z);
                    Circle circle = new Circle(circleCenter2, Vector3d.ZAxis, r);
                    _ents.Add(circle);
                    // room number
                    Size dbTextRoomNumberSize = SupportClass.GetTextSize(dbTextObjectNumber);
                    // Text Position is the lower-left insertion point, so half the measured size
                    // is subtracted to centre the number in the circle.
                    dbTextObjectNumber.Position = new Point3d(circleCenter2.X - dbTextRoomNumberSize.Width / 2,
                                                              circleCenter2.Y - dbTextRoomNumberSize.Height / 2, circleCenter2.Z);
                    _ents.Add(dbTextObjectNumber);
                    break;
                case RoomMarkerTypeEnum.Type2:
                    // 2 - тип
                    // aria
                    dbTextArea.Position = new Point3d(p1.X + _ent.Style.OffsetHorizontal * Scale,
                                                          p1.Y + _ent.Style.OffsetVertical * Scale, p1.Z);
                    _ents.Add(dbTextArea);
                    // The line is lifted by (OffsetHorizontal + TextProp1 height + 1.6) times
                    // Scale. Its length is the wider of the area text and the room number plus
                    // both margins.
                    Point3d dbTextRoomNumberMinPoint = dbTextObjectNumber.GeometricExtents.MinPoint;
                    Point3d dbTextRoomNumberMaxPoint = dbTextObjectNumber.GeometricExtents.MaxPoint;
                    var dbTextRoomNumberWidth = Math.Abs(dbTextRoomNumberMaxPoint.X - dbTextRoomNumberMinPoint.X);
                    // mark line above room number
                    markLineArea = new Line
                    {
                        StartPoint = new Point3d(p1.X, p1.Y + (_ent.Style.OffsetHorizontal + _ent.TextProp1.Height + 1.6) * Scale, p1.Z),
                        EndPoint = new Point3d(p1.X + Math.Max(dbTextAreaWidth, dbTextRoomNumberWidth) + _ent.Style.OffsetHorizontal * 2 * Scale, p1.Y + (_ent.Style.OffsetHorizontal + _ent.TextProp1.Height + 1.6) * Scale, p1.Z)
                    };
                    _ents.Add(markLineArea);
                    // room number
                    dbTextObjectNumber.Position = p1.Point3dIncrease(_ent.Style.OffsetHorizontal * Scale,
                                                  (_ent.Style.OffsetVertical + _ent.TextProp1.Height + 1.6) * Scale + _ent.Style.OffsetVertical * Scale,
                                                  0);
                    // The number's height repeats the line's lift with OffsetVertical in place of
                    // OffsetHorizontal, then adds one more OffsetVertical times Scale.
                    _ents.Add(dbTextObjectNumber);
                    break;
                case RoomMarkerTypeEnum.Type3:
                    // 3 - тип
                    // aria
                    dbTextArea.Position = new Point3d(p1.X + _ent.Style.OffsetHorizontal * Scale,
                                                          p1.Y + _ent.Style.OffsetVertical * Scale, p1.Z);
                    _ents.Add(dbTextArea);
                    // Same layout as type 2 with the room name in place of the number; here the
                    // line is added to the list after the name text.
                    Point3d dbTextObjectNameMinPoint = dbTextObjectName.GeometricExtents.MinPoint;
                    Point3d dbTextObjectNameMaxPoint = dbTextObjectName.GeometricExtents.MaxPoint;
                    var dbTextObjectNameWidth = Math.Abs(dbTextObjectNameMaxPoint.X - dbTextObjectNameMinPoint.X);
                    // mark line above room name
                    markLineArea = new Line
                    {
                        StartPoint = new Point3d(p1.X, p1.Y + (_ent.Style.OffsetHorizontal + _ent.TextProp1.Height + 1.6) * Scale, p1.Z),
                        EndPoint = new Point3d(p1.X + Math.Max(dbTextAreaWidth, dbTextObjectNameWidth) + _ent.Style.OffsetHorizontal * 2 * Scale, p1.Y + (_ent.Style.OffsetHorizontal + _ent.TextProp1.Height + 1.6) * Scale, p1.Z)
                    };
                    // room name
                    dbTextObjectName.Position = p1.Point3dIncrease(_ent.Style.OffsetHorizontal * Scale,
                                                  (_ent.Style.OffsetVertical + _ent.TextProp1.Height + 1.6 + _ent.Style.OffsetVertical) * Scale,
                                                  0);
                    _ents.Add(dbTextObjectName);
                    _ents.Add(markLineArea);
                    break;
                case RoomMarkerTypeEnum.Type4:
                    // 4 - тип
                    // mark line
                    markLineArea = new Line
                    {
                        StartPoint = p1,
                        EndPoint = new Point3d(p1.X + dbTextAreaWidth + _ent.Style.OffsetHorizontal * 2 * Scale, p1.Y, p1.Z)
                    };
                    // aria
                    dbTextArea.Position = new Point3d(p1.X + _ent.Style.OffsetHorizontal * Scale,
                                                          p1.Y + _ent.Style.OffsetVertical * Scale, p1.Z);
                    _ents.Add(dbTextArea);
                    // объект
                    double h3 = _ent.Style.OffsetVertical + (_ent.TextProp1.Height + 1.6 + _ent.Style.OffsetVertical + _ent.TextProp1.Height + _ent.Style.OffsetVertical + 1.6) * Scale;
                    dbTextObjectName.Position = p1.Point3dIncrease(_ent.Style.OffsetHorizontal * Scale, h3, 0);
                    _ents.Add(dbTextObjectName);
                    dbTextObjectNameMinPoint = dbTextObjectName.GeometricExtents.MinPoint;
                    dbTextObjectNameMaxPoint = dbTextObjectName.GeometricExtents.MaxPoint;
                    dbTextObjectNameWidth = Math.Abs(dbTextObjectNameMaxPoint.X - dbTextObjectNameMinPoint.X);
                    // The line end is recomputed from the name's width alone, replacing the
                    // area-based length set above. A name narrower than the area text therefore
                    // gives a line shorter than that text.
                    markLineArea.EndPoint = p1.Point3dIncrease(dbTextObjectNameWidth + _ent.Style.OffsetHorizontal * 2 * Scale, 0, 0);
                    _ents.Add(markLineArea);
                    // категория
                    Point3d dbTextCategoryNameMinPoint = dbTextCategoryName.GeometricExtents.MinPoint;
                    Point3d dbTextCategoryNameMaxPoint = dbTextCategoryName.GeometricExtents.MaxPoint;
                    var dbTextCategoryNameWidth = Math.Abs(dbTextCategoryNameMaxPoint.X - dbTextCategoryNameMinPoint.X);
                    // The category name is centred on the line by starting it half the leftover
                    // length in, and raised (OffsetVertical + height + 1.6 + 0.9) times Scale
                    // above the line.
                    dbTextCategoryName.Position = 
                        markLineArea.StartPoint.Point3dIncrease((markLineArea.Length - dbTextCategoryNameWidth) / 2,
                         (_ent.Style.OffsetVertical + _ent.TextProp1.Height + 1.6 + 0.9) * Scale,
                                                  0);
                    _ents.Add(dbTextCategoryName);
                    // rectangle
                    dbTextCategoryNameMinPoint = dbTextCategoryName.GeometricExtents.MinPoint;
                    dbTextCategoryNameMaxPoint = dbTextCategoryName.GeometricExtents.MaxPoint;
                    // add offsets
                    Point3d dbText2MaxPoint = dbTextCategoryNameMaxPoint.Point3dIncrease(_ent.Style.OffsetHorizontal * Scale,
                                                     _ent.Style.OffsetHorizontal * Scale, 0);
                    Point3d dbText2MinPoint = dbTextCategoryNameMinPoint.Point3dIncrease(-_ent.Style.OffsetHorizontal * Scale,
                                                     -_ent.Style.OffsetHorizontal * Scale, 0);
                    Polyline rectangle = new Polyline();
                    // Five vertices, with the last repeating the first, draw a closed outline
                    // without setting Closed.
                    rectangle.AddVertexAt(0, new Point2d(dbText2MinPoint.X, dbText2MinPoint.Y), 0, 0, 0);
                    rectangle.AddVertexAt(1, new Point2d(dbText2MaxPoint.X, dbText2MinPoint.Y), 0, 0, 0);
                    rectangle.AddVertexAt(2, new Point2d(dbText2MaxPoint.X, dbText2MaxPoint.Y), 0, 0, 0);
                    rectangle.AddVertexAt(3, new Point2d(dbText2MinPoint.X, dbText2MaxPoint.Y), 0, 0, 0);
                    rectangle.AddVertexAt(4, new Point2d(dbText2MinPoint.X, dbText2MinPoint.Y), 0, 0, 0);
                    _ents.Add(rectangle);
                    break;
                case RoomMarkerTypeEnum.Type5:
                    // 5 - тип
                    // mark line
                    markLineArea = new Line
                    {
                        StartPoint = p1,
                        EndPoint = new Point3d(p1.X + dbTextAreaWidth + _ent.Style.OffsetHorizontal * 2 * Scale, p1.Y, p1.Z)
                    };
                    // Type 5 starts like type 1: a line, the area text above it, and a circle over
                    // the line midpoint.
                    _ents.Add(markLineArea);
                    // area text
                    dbTextAreaSize = SupportClass.GetTextSize(dbTextArea);
                    dbTextArea.Position = new Point3d(p1.X + _ent.Style.OffsetHorizontal * Scale,
                                                          p1.Y + _ent.Style.OffsetVertical * Scale, p1.Z);
                    _ents.Add(dbTextArea);
                    // circle
                    circleCenter = SupportClass.GetMidPoint3D(markLineArea);
                    circleCenter2 = new Point3d(circleCenter.X, circleCenter.Y + dbTextAreaSize.Height + 2 * _ent.Style.OffsetVertical * Scale + r, circleCenter.Z);
                    Circle circle2 = new Circle(circleCenter2, Vector3d.ZAxis, r);
                    _ents.Add(circle2);
                    // circle divider line
                    Line circleLine = new Line(circle2.Center.Point3dIncrease(-circle2.Radius, 0, 0),
                                                    circle2.Center.Point3dIncrease(circle2.Radius, 0, 0));
                    // The divider is the circle's horizontal diameter, so its length is 2r and
                    // centring a text on it centres the text in the circle.
                    _ents.Add(circleLine);
                    // room category number
                    Size dbTextCategoryNumberSize = SupportClass.GetTextSize(dbTextCategoryNumber);
                    // The category number sits OffsetVertical times Scale above the divider,
                    // horizontally centred.
                    dbTextCategoryNumber.Position = circleLine.StartPoint.Point3dIncrease((circleLine.Length - dbTextCategoryNumberSize.Width) / 2,
                                                              _ent.Style.OffsetVertical * Scale, 0);
                    _ents.Add(dbTextCategoryNumber);
                    // room category
                    Size dbTextCategoryNameSize = SupportClass.GetTextSize(dbTextFloorType);
                    // The floor type is lowered by its own height plus the offset, so its top sits
                    // that gap below the divider.
                    dbTextFloorType.Position = circleLine.StartPoint.Point3dIncrease((circleLine.Length - dbTextCategoryNameSize.Width) / 2,
                                                              -_ent.Style.OffsetVertical * Scale - dbTextCategoryNameSize.Height, 0);
                    _ents.Add(dbTextFloorType);
                    break;
            }

            // Stored before the leader check because the distance test there reads LineStart and
            // LineEnd.
            if (markLineArea != null)
            {
                LineStart = markLineArea.StartPoint;
                LineEnd = markLineArea.EndPoint;
            }

            // default(Vector2d) is the zero vector, so a zero MarkLeader means no leader is drawn.
            if (_ent.MarkLeader != default(Vector2d) && markLineArea != null)
            {
                // leader
                LeaderEnd = p1 + new Vector3d(_ent.MarkLeader.X, _ent.MarkLeader.Y, 0);
                // The leader starts at the line end nearer the leader end, and at EndPoint on a
                // tie. For a line from (0,0) to (10,0) and a leader end at (12,5), it starts at
                // (10,0).
                LeaderStart = (LineStart.GetVectorTo(LeaderEnd).Length < LineEnd.GetVectorTo(LeaderEnd).Length)
                    ? markLineArea.StartPoint
                    : markLineArea.EndPoint;
                Polyline leader = new Polyline(2);
                leader.AddVertexAt(0, LeaderStart.Point3DTo2D(), 0, 0, 0);
                leader.AddVertexAt(1, LeaderEnd.Point3DTo2D(), 0, 0, 0);
                _ents.Add(leader);
            }
            // dispose of unused DBText
            foreach (DBText ent in new DBText[] { dbTextArea, dbTextObjectNumber, dbTextObjectName, dbTextCategoryName, dbTextCategoryNumber, dbTextFloorType }.Where(c => !_ents.Contains(c)))
            {
                // Texts the chosen type never added to the list are disposed here, since nothing
                // else holds them; those in the list go back to the caller.
                ent.Dispose();
            }
            // Runs once all marker entities are in the list, but before the border copy is
            // appended.
            SetEntitiesProps(pline, _ent.Style);
            if (_ent.ShowBorder)
            {
                // The border is a vertex-by-vertex copy that keeps bulges, widths and the Closed
                // flag, so arcs in the boundary survive. Its color and layer come from
                // BorderLayer.
                var nc = pline.NumberOfVertices;
                var newPl = new Polyline(nc);
                for (int i = 0; i < nc; i++)
                {
                    newPl.AddVertexAt(i, pline.GetPoint2dAt(i), pline.GetBulgeAt(i), pline.GetStartWidthAt(i), pline.GetEndWidthAt(i));
                }
                newPl.Closed = pline.Closed;
                newPl.Color = SupportClass.GetLayerColor(_ent.BorderLayer.Handle);
                newPl.LayerId = SupportClass.GetLayerIdByName(_ent.BorderLayer.Name);
                _ents.Add(newPl);
            }

            // Returns the builder's own list, not a copy.
            return _ents;
        }
    }
}
