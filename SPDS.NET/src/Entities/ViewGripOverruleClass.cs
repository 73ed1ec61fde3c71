/*
 * Builds and handles the grips of a view-mark polyline that carries view XData. GetGripPoints
 * reads a ViewClass from the polyline and rebuilds its entities in a fixed order: line, hatch,
 * text, index text, and four more in the same order when SecondArrow is set. It puts grips on the
 * line ends and on the texts, plus either an add grip or the second line's start and remove grips.
 * MoveGripPointsAt switches on each grip's GripTypeEnum, edits the polyline vertices or the
 * ViewClass fields, and writes the data back to the XData so the next grip pass sees it.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Language;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class ViewGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// Single shared instance, so the same object can be registered and later unregistered.
        /// </summary>
        public static ViewGripOverruleClass Instance = new ViewGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline pl = (Polyline)entity;
            ViewClass vw = new ViewClass();
            // Both the XData key check and a successful read are required; a polyline without view
            // data gets the default polyline grips from the base call below.
            if (pl.NumberOfVertices > 1 && XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyView) && XDataClass.XDataRead(pl, out vw))
            {
                int Number_Of_Entity = 0;
                List<Entity> entities;
                // The indices used below depend on this order: 0 line, 1 hatch, 2 text, 3 index
                // text, then 4 to 7 for the second arrow.
                vw.GetEntities(pl, out entities);
                Line l1 = (Line)entities[Number_Of_Entity];
                ViewMoveGripClass mainStartGrip = new ViewMoveGripClass(l1.StartPoint, GripTypeEnum.MainStart);
                grips.Add(mainStartGrip);
                ViewMoveGripClass mainEndGrip = new ViewMoveGripClass(l1.EndPoint, GripTypeEnum.MainEnd);
                grips.Add(mainEndGrip);
                if (vw.SecondArrow == false)
                {
                    // The add grip sits 2 drawing units from the line start, perpendicular to the
                    // line: the point starts at +2 on X and is turned by the line angle plus 90°
                    // about the start. For a line at angle 0 it lands at start + (0, 2).
                    Point3d secPoint = new Point3d(l1.StartPoint.X + 2.0d, l1.StartPoint.Y, l1.StartPoint.Z);
                    secPoint = secPoint.TransformBy(Matrix3d.Rotation(l1.Angle + Math.PI / 2.0d, Vector3d.ZAxis, l1.StartPoint));
                    ViewAddGripClass secStartGrip = new ViewAddGripClass(secPoint, 0.0d, GripTypeEnum.Add);
                    grips.Add(secStartGrip);
                }
                Number_Of_Entity++;

                Hatch hatch1 = (Hatch)entities[Number_Of_Entity];
                Number_Of_Entity++;

                DBText text1 = (DBText)entities[Number_Of_Entity];
                ViewMoveGripClass text1Grip = new ViewMoveGripClass(text1.Position, GripTypeEnum.Text1);
                grips.Add(text1Grip);
                Number_Of_Entity++;

                DBText text1Index = (DBText)entities[Number_Of_Entity];
                Number_Of_Entity++;
                // When the second arrow is present, the add grip is not offered; its start and a
                // remove grip take its place.
                if (vw.SecondArrow == true)
                {
                    Line l2 = (Line)entities[Number_Of_Entity];
                    ViewMoveGripClass secStartGrip = new ViewMoveGripClass(l2.StartPoint, GripTypeEnum.OffsetStart);
                    grips.Add(secStartGrip);

                    // Same perpendicular 2-unit offset as the add grip, measured from the second
                    // line's start.
                    Point3d secPoint = new Point3d(l2.StartPoint.X + 2.0d, l2.StartPoint.Y, l2.StartPoint.Z);
                    secPoint = secPoint.TransformBy(Matrix3d.Rotation(l2.Angle + Math.PI / 2.0d, Vector3d.ZAxis, l2.StartPoint));
                    ViewRemoveGripClass secRemoveGrip = new ViewRemoveGripClass(secPoint, 0.0d, GripTypeEnum.Remove);
                    grips.Add(secRemoveGrip);
                    Number_Of_Entity++;

                    Hatch hatch2 = (Hatch)entities[Number_Of_Entity];
                    Number_Of_Entity++;

                    DBText text2 = (DBText)entities[Number_Of_Entity];
                    ViewMoveGripClass text2Grip = new ViewMoveGripClass(text2.Position, GripTypeEnum.Text2);
                    grips.Add(text2Grip);
                    Number_Of_Entity++;

                    DBText text2Index = (DBText)entities[Number_Of_Entity];
                    Number_Of_Entity++;
                }
                // Returning here keeps the base class from adding the ordinary polyline vertex
                // grips as well.
                return;
            }
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // An empty collection leaves the entity untouched.
            if (grips.Count == 0)
            {
                return;
            }

            Polyline pl = (Polyline)_ent;
            Line mline = new Line(pl.GetPoint3dAt(0), pl.GetPoint3dAt(1));
            ViewClass vw = new ViewClass();
            // Only the first grip decides the route: if it is a view grip, every grip is handled
            // here, otherwise all of them go to the base class. If the view data cannot be read,
            // nothing moves.
            ViewGripClass fGrip = grips[0] as ViewGripClass;
            if (fGrip != null)
            {
                if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyView) && XDataClass.XDataRead(pl, out vw) && pl.NumberOfVertices > 1)
                {
                    // For RightToLeft marks, π is subtracted from the rotation angle in the
                    // MainEnd case.
                    double Pie = 0.0d;
                    if (vw.Direction == LeftRightSideEnum.RightToLeft)
                    {
                        Pie = Math.PI;
                    }
                    foreach (ViewGripClass grip in grips)
                    {
                        ViewGripClass mGrip = (ViewGripClass)grip;
                        switch (mGrip.PointType)
                        {
                            // Moving the start translates the whole mark: both vertices and the
                            // stored second-arrow point shift by the same offset. SetPointAt takes
                            // 2D points, so Z is dropped.
                            case GripTypeEnum.MainStart:
                                pl.SetPointAt(0, SupportClass.Point3dTo2d(pl.GetPoint3dAt(0) + offset));
                                pl.SetPointAt(1, SupportClass.Point3dTo2d(pl.GetPoint3dAt(1) + offset));
                                vw.SecondArrowPoint = vw.SecondArrowPoint.TransformBy(Matrix3d.Displacement(offset));
                                XDataClass.XDataUpdate(ref pl, vw);
                                break;
                            // Rotates the mark about its start by the change in direction. With
                            // the line at angle 0 and the grip dragged straight up, Ang = π/2 − 0
                            // = π/2; for RightToLeft it becomes π/2 − π = −π/2.
                            case GripTypeEnum.MainEnd:
                                Line mline2 = new Line(pl.StartPoint, pl.EndPoint);
                                Line mline1 = new Line(pl.StartPoint, mGrip.GripPoint + offset);
                                double Ang = mline1.Angle - mline2.Angle - Pie;
                                pl.TransformBy(Matrix3d.Rotation(Ang, Vector3d.ZAxis, pl.StartPoint));
                                // The second-arrow point turns with the same angle about the same
                                // centre, so it keeps its position relative to the main line.
                                vw.SecondArrowPoint = vw.SecondArrowPoint.TransformBy(Matrix3d.Rotation(Ang, Vector3d.ZAxis, pl.StartPoint));
                                XDataClass.XDataUpdate(ref pl, vw);
                                break;
                            // Text offsets accumulate in deltaX1/deltaY1 instead of being stored
                            // as an absolute position.
                            case GripTypeEnum.Text1:
                                vw.deltaX1 = vw.deltaX1 + offset.X;
                                vw.deltaY1 = vw.deltaY1 + offset.Y;
                                XDataClass.XDataUpdate(ref pl, vw);
                                break;
                            case GripTypeEnum.Text2:
                                vw.deltaX2 = vw.deltaX2 + offset.X;
                                vw.deltaY2 = vw.deltaY2 + offset.Y;
                                XDataClass.XDataUpdate(ref pl, vw);
                                break;
                            // The second arrow's start is stored as an absolute point: the grip's
                            // original point plus the drag.
                            case GripTypeEnum.OffsetStart:
                                vw.SecondArrowPoint = mGrip.GripPoint + offset;
                                XDataClass.XDataUpdate(ref pl, vw);
                                break;
                            // Setting SecondArrow makes the next GetGripPoints build the
                            // second-arrow entities and grips in place of the add grip.
                            case GripTypeEnum.Add:
                                vw.SecondArrow = true;
                                vw.SecondArrowPoint = mGrip.GripPoint + offset;
                                XDataClass.XDataUpdate(ref pl, vw);
                                break;
                            // These types, and any type not listed, leave the mark unchanged.
                            case GripTypeEnum.MainMid:
                                break;
                            case GripTypeEnum.OffsetEnd:
                                break;
                            case GripTypeEnum.MarkerSelection:
                                break;
                        }
                    }
                }
            }
            else
            {
                // Grips not created by this overrule keep the default polyline behaviour.
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }
}
