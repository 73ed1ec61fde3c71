/*
 * Replaces AutoCAD's grips for a polyline that carries axis-arc XData and applies grip drags to
 * its first two vertices. GetGripPoints reads the stored AxisArcClass settings and the entities
 * they build. It then walks that entity list with a running index in a fixed order, adding move
 * grips at the axis ends and the arc centre plus selection grips at the computed marker centres.
 * MoveGripPointsAt later receives those grip objects and uses each one's PointType to shift vertex
 * 0, vertex 1 or both. Polylines without readable axis-arc data get the default GripOverrule
 * behaviour.
 */
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class AxisArcGripOverruleClass : GripOverrule
    {
        public static AxisArcGripOverruleClass Instance = new AxisArcGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize,
            int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline arc = (Polyline)entity;
            AxisArcClass dat = new AxisArcClass();
            // All three checks must pass, and XDataRead fills dat. A polyline with no vertices, no
            // axis-arc key or unreadable data falls through to the base call at the end.
            if (arc.NumberOfVertices > 0 && XDataClass.IsEntHasXData(arc, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(arc, out dat))
            {
                int i = 0;
                // side sets the sign of marker 0's local Y offset: +1 by default, −1 when marker 0
                // is on the left.
                int side = 1;

                if (dat.Marker0Side == OrientationSideEnum.Left)
                {
                    side = -1;
                }

                // The index i must advance in step with this list's order: the axis polyline, two
                // lines, marker 1, then entries for each enabled marker. With Type1 = 1 and only
                // Marker0 enabled, marker 1 is at 3, i reaches 6 after marker 1's block, and
                // marker 0's circle is read at 9.
                dat.GetEntities(arc, out List<Entity> XDataEntities);

                CircularArc3d ca = new CircularArc3d(arc.StartPoint, arc.GetPointAtDist(arc.Length / 2), arc.EndPoint);
                // dev shifts angles measured from the arc's reference vector so they are measured
                // from the X axis of a plane built at the centre. The resulting start and end
                // angles become the square rotations of the end grips and the base of every marker
                // rotation below.
                double dev = ca.ReferenceVector.AngleOnPlane(new Plane(ca.Center, ca.Normal));
                double stAn = ca.StartAngle + dev;
                double enAn = ca.EndAngle + dev;
                Polyline eAxis = (Polyline)XDataEntities[i];
                // End grips sit on the axis entity's own endpoints, not on the host polyline's
                // vertices.
                AxisArcMoveGripClass gripStart = new AxisArcMoveGripClass(eAxis.StartPoint, stAn, GripTypeEnum.MainStart);
                grips.Add(gripStart);
                AxisArcMoveGripClass gripEnd = new AxisArcMoveGripClass(eAxis.EndPoint, enAn, GripTypeEnum.MainEnd);
                grips.Add(gripEnd);
                Point3d MidPoint = eAxis.GetPointAtDist(eAxis.Length / 2);
                // The centre grip sits at the arc centre with no rotation; dragging it moves both
                // vertices.
                AxisArcMoveGripClass gripMid = new AxisArcMoveGripClass(ca.Center, 0, GripTypeEnum.MainMid);
                grips.Add(gripMid);
                i++;

                Line hOff = (Line)XDataEntities[i];
                AxisArcStretchStartGripClass gripHideOffsetStart = new AxisArcStretchStartGripClass(hOff.EndPoint, GripTypeEnum.OffsetStart);
                i++;

                Line sline = (Line)XDataEntities[i];
                AxisArcStretchEndGripClass gripHideOffsetEnd = new AxisArcStretchEndGripClass(sline.EndPoint, GripTypeEnum.OffsetEnd);
                i++;

                Circle marker1 = (Circle)XDataEntities[i];
                // Marker 1 centre: along local X it sits past the end by EndOffset plus one
                // radius, and it is raised by one radius, all times UserScale. The point is then
                // rotated about the arc end so local X follows the end tangent direction (enAn +
                // 90°).
                DBPoint dbPointMarker1 = new DBPoint(
                    new Point3d(arc.EndPoint.X + (dat.EndOffset + (dat.Radius)) * dat.UserScale, arc.EndPoint.Y + dat.Radius * dat.UserScale, arc.EndPoint.Z));
                dbPointMarker1.TransformBy(Matrix3d.Rotation(enAn + Math.PI / 2, Vector3d.ZAxis, arc.EndPoint));
                AxisArcMarker1SelectGripClass gripSelectionMarker1 = new AxisArcMarker1SelectGripClass(dbPointMarker1.Position, GripTypeEnum.MarkerSelection);
                grips.Add(gripSelectionMarker1);
                i++;

                if (dat.Type1 == 1) //if marker had type multicircle
                    i++; //skip drawable marker2
                // Steps over one more list entry after marker 1's circles.
                i++;

                if (dat.Marker2)
                {
                    Circle marker2 = (Circle)XDataEntities[i];
                    // Marker 2 lies after marker 1's full diameter. With EndOffset 2, Radius 4
                    // and UserScale 1, X = end + 2 + 8 + 4 = 14.
                    DBPoint dbPoint2 = new DBPoint(
                        new Point3d(arc.EndPoint.X + (dat.EndOffset + dat.Radius * 2 + dat.Radius) * dat.UserScale, arc.EndPoint.Y + dat.Radius * dat.UserScale, arc.EndPoint.Z));
                    dbPoint2.TransformBy(Matrix3d.Rotation(enAn + Math.PI / 2, Vector3d.ZAxis, arc.EndPoint));
                    AxisArcMarker2SelectGripClass gripSelectionMarker2 = new AxisArcMarker2SelectGripClass(dbPoint2.Position, GripTypeEnum.MarkerSelection);
                    grips.Add(gripSelectionMarker2);
                    i++;

                    if (dat.Type2 == 1) //if marker had type multicircle
                        i++; //skip drawable marker3
                    i++;
                }

                if (dat.Marker3)
                {
                    Circle marker3 = (Circle)XDataEntities[i];
                    // Marker 3 follows both previous diameters: EndOffset + 2·Radius + 2·Radius
                    // + Radius.
                    DBPoint dbPoint3 = new DBPoint(
                        new Point3d(arc.EndPoint.X + (dat.EndOffset + dat.Radius * 2 + dat.Radius * 2 + dat.Radius) * dat.UserScale, arc.EndPoint.Y + dat.Radius * dat.UserScale, arc.EndPoint.Z));
                    dbPoint3.TransformBy(Matrix3d.Rotation(enAn + Math.PI / 2, Vector3d.ZAxis, arc.EndPoint));
                    AxisArcMarker3SelectGripClass gripSelectionMarker3 = new AxisArcMarker3SelectGripClass(dbPoint3.Position, GripTypeEnum.MarkerSelection);
                    grips.Add(gripSelectionMarker3);
                    i++;
                    if (dat.Type3 == 1) //if marker had type multicircle
                        i++; //skip drawable marker4
                    i++;
                }

                if (dat.Marker0)
                {
                    i++; //hide offset 1
                    i++; //line 0
                    i++; //hide offset 2

                    Circle marker0 = (Circle)XDataEntities[i];
                    // Marker 0 is measured from the axis entity's end. Along local X it is offset
                    // by EndOffset plus marker 1's drawn radius. Sideways it is offset by marker
                    // 1's radius, Marker0Offset and marker 0's diameter, signed by side, and Z is
                    // forced to 0. With EndOffset 2, radii 4 and 3, Marker0Offset 1, UserScale 1
                    // and side −1, the offset is (+6, −11) before the rotation about the arc end.
                    DBPoint dbPointMarker0 = new DBPoint(
                        new Point3d(eAxis.EndPoint.X + (dat.EndOffset + marker1.Radius) * dat.UserScale, eAxis.EndPoint.Y + (marker1.Radius + dat.Marker0Offset + marker0.Radius * 2) * side * dat.UserScale, 0.0));
                    dbPointMarker0.TransformBy(Matrix3d.Rotation(enAn + Math.PI / 2, Vector3d.ZAxis, arc.EndPoint));
                    AxisArcMarker0SelectGripClass gripSelectionMarker0 = new AxisArcMarker0SelectGripClass(dbPointMarker0.Position, GripTypeEnum.MarkerSelection);
                    grips.Add(gripSelectionMarker0);
                    i++;

                    if (dat.Type0 == 1) //if marker had type multicircle
                        i++;

                    i++;
                }
                // Returning here means the base implementation adds no default grips to this
                // polyline.
                return;
            }
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset,
            MoveGripPointsFlags bitFlags)
        {
            // Guards the grips[0] lookup below against an empty collection.
            if (grips.Count == 0)
                return;
            Polyline arc = (Polyline)_ent;
            AxisArcClass dat = new AxisArcClass();
            // The type of the first grip decides the path for the whole set; the loop then casts
            // every grip to AxisArcGripClass.
            if (grips[0] is AxisArcGripClass gripFirst)
            {
                if (arc.NumberOfVertices > 0 && XDataClass.IsEntHasXData(arc, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(arc, out dat))
                {
                    foreach (AxisArcGripClass grip in grips)
                    {
                        {
                            // Each selected grip adds its own offset, so if MainStart and MainMid
                            // are both in the set, vertex 0 moves twice. Only vertices 0 and 1 are
                            // touched and bulges are kept, so moving both shifts the arc without
                            // changing its shape.
                            switch (grip.PointType)
                            {
                                case GripTypeEnum.MainStart:
                                    arc.SetPointAt(0, (SupportClass.Point3dTo2d(arc.GetPoint3dAt(0) + offset)));
                                    break;
                                case GripTypeEnum.MainEnd:
                                    arc.SetPointAt(1, (SupportClass.Point3dTo2d(arc.GetPoint3dAt(1) + offset)));
                                    break;
                                case GripTypeEnum.MainMid:
                                    arc.SetPointAt(0, (SupportClass.Point3dTo2d(arc.GetPoint3dAt(0) + offset)));
                                    arc.SetPointAt(1, (SupportClass.Point3dTo2d(arc.GetPoint3dAt(1) + offset)));
                                    break;
                                // Offset grips, and marker selection grips through the default
                                // case, leave the polyline unchanged.
                                case GripTypeEnum.OffsetStart:
                                    break;
                                case GripTypeEnum.OffsetEnd:
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                // Returns even when the XData read fails, so base handling runs only when the
                // first grip is not one of these grip classes.
                return;
            }
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }
    }
}
