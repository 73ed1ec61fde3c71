/*
 * Replaces the grips of a leader polyline with typed grips placed on the entities the builder
 * returns. The grips are found by walking that entity list by index. The first entry is the main
 * line. It is followed by that line's arrow entities, whose count depends on ArrowType, and then
 * two more skipped entries. Next comes a polyline whose end anchors the alignment, mirror and
 * rotation grips. Each extra leader line follows with its own arrow entities. A polyline with no
 * vertices or no leader xdata gets the default grips instead.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class PositionalLeaderGripOverrule : GripOverrule
    {
        #region Public method
        /// <summary>
        /// Shared static instance; nothing in this class reads it.
        /// </summary>
        public static PositionalLeaderGripOverrule Instance = new PositionalLeaderGripOverrule();

        #endregion

        #region Implementation of GripOverrule
        /// <summary>
        /// Переопределение отображения ручек выноски.
        /// Выноска без вершин или без данных выноски не обрабатывается
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, Double curViewUnitSize, int gripSize,
            Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // Direct cast, so any entity that is not a Polyline throws InvalidCastException here.
            var pline = (Polyline)entity;
            if (pline.NumberOfVertices <= 0) { base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags); return; }
            PositionalLeaderClass pl;
            if (!pline.XDataRead(out pl)) { base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags); return; }
            int index = 0;
            // TextRotation is kept in degrees; here it is turned into radians for rotating the
            // mirror grip, e.g. 90 becomes π/2.
            double rot = pl.TextRotation * Math.PI / 180;
            // gripSize is in pixels and curViewUnitSize is drawing units per pixel, so delt is one
            // grip size in drawing units. The 3*delt offsets below therefore keep the extra grips
            // the same screen distance from the leader at any zoom.
            double delt = gripSize * curViewUnitSize;

            using (var b = new PositionalLeaderBuilder(pl, DatabaseHelper.GetConversionFactor()))
            {
                List<Entity> res = b.GetEntities(pline);
                // Line from the polyline's first to last vertex, used only for its Angle, which
                // the two main move grips carry.
                using (var line = new Line(pline.StartPoint, pline.EndPoint))
                {
                    #region Точки начала и конца выноски
                    // res[0] is taken as the main line. Its start and end become the MainStart and
                    // MainEnd move grips, and the marker-selection grip sits 3*delt left of its
                    // start with Z forced to 0.
                    var pl0 = (Polyline)res[index];
                    grips.Add(new PositionalLeaderMoveGrip(pl0.StartPoint, line.Angle,
                        GripTypeEnum.MainStart));
                    grips.Add(new PositionalLeaderMoveGrip(pl0.EndPoint, line.Angle,
                        GripTypeEnum.MainEnd));
                    #endregion//Ручки основной линии выноски
                    #region Точки для поиска выбранного маркера и добавления нового
                    //Ручка. Используется для поиска выбранного маркера выноски
                    grips.Add(new PositionalLeaderEditGrip(new Point3d(pl0.StartPoint.X - 3 * delt,
                        pl0.StartPoint.Y, 0), Math.PI, GripTypeEnum.MarkerSelection));
                    //Ручка. Используется для добавления нового маркера, т.к. пялить курсор на линию
                    //выноски кочень хлеопотно
                    PositionalLeaderAddGrip addGrip = pl.Orientation == OrientationSideEnum.Rigth
                        ? new PositionalLeaderAddGrip(new Point3d(pl0.EndPoint.X - 3 * delt, pl0.EndPoint.Y, 0),
                            GripTypeEnum.Add)
                        : new PositionalLeaderAddGrip(new Point3d(pl0.EndPoint.X + 3 * delt, pl0.EndPoint.Y, 0),
                            GripTypeEnum.Add);
                    // The Add grip sits 3*delt from the main line's end: to the left for Rigth
                    // orientation, to the right otherwise. For example, an end at X=100 with
                    // delt=2 gives X=94 for Rigth and X=106 for Left.
                    grips.Add(addGrip);
                    // Steps past the main line entry.
                    index++;
                    #endregion
                    #region Вычисление смещения в массиве entities до контрольки и номера позиции
                    // Skips the main line's arrow entities: two for HalfArrow, Point and Arrow,
                    // one for Resection, Angle, OpenArrow and CloseArrow, and none for any other
                    // value. Every later index depends on these counts.
                    switch (pl.ArrowType)
                    {
                        case ArrowEnum.HalfArrow:
                            index += 2;
                            break;
                        case ArrowEnum.Point:
                            index += 2;
                            break;
                        case ArrowEnum.Resection:
                            index += 1;
                            break;
                        case ArrowEnum.Angle:
                            index += 1;
                            break;
                        case ArrowEnum.Arrow:
                            index += 2;
                            break;
                        case ArrowEnum.OpenArrow:
                            index += 1;
                            break;
                        case ArrowEnum.CloseArrow:
                            index += 1;
                            break;
                    }

                    #region Text1

                    // Skips one more entry, under the Text1 region.
                    index++;
                    #endregion

                    //Получение
                    double textHeight;
                    // Measures the first text's real height with a temporary DBText at the
                    // builder-scaled height, styled from TextProps. The literal "null" is used
                    // when Text1 is empty. The height is the Y span of its geometric extents and
                    // sets the alignment grip's offset.
                    using (
                        var t = new DBText
                        {
                            TextString = pl.Text1.Length == 0 ? "null" : pl.Text1,
                            Height = pl.TextProps.Height*b.Scale
                        })
                    {
                        SupportClass.GetTextStyleIDFromHandle(pl.TextProps, t);
                        textHeight = t.GeometricExtents.MaxPoint.Y - t.GeometricExtents.MinPoint.Y;
                    }

                    //Ручки поворота контрольки и номера поиции
                    index++;
                    // If the skips above ran past the end of the list, or the entry is not a
                    // polyline, no alignment, mirror or rotation grip is added.
                    if (index < res.Count)
                    {
                        var pl1 = res[index] as Polyline;
                        if (pl1 != null)
                        {
                            // The first segment of this polyline gives the angle carried by its
                            // alignment, mirror and rotating grips.
                            using (var line2 = new Line(pl1.GetPoint3dAt(0), pl1.GetPoint3dAt(1)))
                            {
                                double angle = line2.Angle;
                                Point3d align;
                                // The alignment grip is added only when both texts are non-empty.
                                // The segment is rotated 90° counterclockwise about its start, and
                                // its unit direction scaled by textHeight offsets the polyline's
                                // end. For example, a segment along +X with a text height of 2.5
                                // puts the grip 2.5 units above the end.
                                if (!string.IsNullOrEmpty(pl.Text1) && !string.IsNullOrEmpty(pl.Text2))
                                {
                                    line2.TransformBy(Matrix3d.Rotation(Math.PI/2, Vector3d.ZAxis,
                                        line2.StartPoint));
                                    Vector3d dir =
                                        line2.StartPoint.GetVectorTo(line2.EndPoint).GetNormal();
                                    align = pl1.EndPoint + dir*textHeight;
                                    grips.Add(new PositionalLeaderAlignmentGrip(align, angle, GripTypeEnum.Alignment));
                                }
                                // For Rigth, the mirror grip is 3*delt right of the end and
                                // rotated by rot; otherwise it is 3*delt left of the end and
                                // rotated by 2π−rot. It therefore follows the text rotation on
                                // both sides. For example, rot=π/2 places it 3*delt straight above
                                // the end for either orientation.
                                Point3d mirror = pl.Orientation == OrientationSideEnum.Rigth
                                    ? pl1.EndPoint.Point3dIncrease(3 * delt, 0, 0).TransformBy(
                                        Matrix3d.Rotation(rot, Vector3d.ZAxis, pl1.EndPoint))
                                    : pl1.EndPoint.Point3dIncrease(-3 * delt, 0, 0).TransformBy(
                                        Matrix3d.Rotation((2 * Math.PI) - rot, Vector3d.ZAxis, pl1.EndPoint));
                                grips.Add(new PositionalLeaderMirrorGrip(mirror, angle, GripTypeEnum.Mirror));
                                grips.Add(new PositionalLeaderMoveGrip(pl1.EndPoint, angle, GripTypeEnum.Rotating));
                                // Moves past this polyline to the first extra leader line.
                                index++;
                            }
                        }
                    }
                    #endregion
                    #region Ручки дополнительных линий выноски
                    // Counts the extra leader lines from 0; each line's Remove and Point1 grips
                    // carry its number.
                    int i = 0;
                    // Extra lines are looked for only when the list has more than six entries. The
                    // loop runs while index is below Count−1, so the last entry is never read as a
                    // line.
                    if (res.Count > 6)
                        do
                        {
                            var pl1 = (Polyline)res[index];
                            // Each extra line gets a Remove grip 3*delt left of its start and a
                            // Point1 move grip at its start, both with Z forced to 0.
                            grips.Add(new PositionalLeaderRemoveGrip(new Point3d(pl1.StartPoint.X - 3 * delt, pl1.StartPoint.Y, 0), i));
                            grips.Add(new PositionalLeaderMoveGrip(new Point3d(pl1.StartPoint.X, pl1.StartPoint.Y, 0),
                                Math.PI, GripTypeEnum.Point1, i++));
                            index++;
                            // Uses the same per-arrow entity counts as for the main line, to step
                            // over this line's arrow entities.
                            switch (pl.ArrowType)
                            {
                                case ArrowEnum.HalfArrow:
                                    index += 2;
                                    break;
                                case ArrowEnum.Point:
                                    index += 2;
                                    break;
                                case ArrowEnum.Resection:
                                    index += 1;
                                    break;
                                case ArrowEnum.Angle:
                                    index += 1;
                                    break;
                                case ArrowEnum.Arrow:
                                    index += 2;
                                    break;
                                case ArrowEnum.OpenArrow:
                                    index++;
                                    break;
                                case ArrowEnum.CloseArrow:
                                    index++;
                                    break;
                            }
                        } while (index < res.Count - 1);

                    #endregion
                }
            }
        }
        #endregion
    }
}
