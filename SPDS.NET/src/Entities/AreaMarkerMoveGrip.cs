/*
 * Grip that drags a room marker's vertex or its label and then updates where the label sits
 * relative to the outline. ViewportDraw draws a square glyph at GripPoint, first filled and then
 * outlined. OnHotGrip reads the extended data, locks the document and opens the polyline for
 * write. AreaMarkerMoveJig then drags the vertex given by VertexNum. After an OK drag, the grip
 * type decides how MarkOffset, the label offset from vertex 0, and MarkLeader are recomputed. The
 * data is then written back and the transaction committed.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Точка перемещения маркера помещения.
    /// </summary>
    public class AreaMarkerMoveGrip : AreaMarkerGrip
    {
        /// <summary>
        /// Номер вершины.
        /// </summary>
        public readonly int VertexNum;

        /// <summary>
        /// Конструктор точки перемещения маркера помещения.
        /// </summary>
        /// <param name="vertexNum">Номер вершины.</param>
        /// <param name="point">Координаты точки.</param>
        /// <param name="type">Тип точки.</param>
        public AreaMarkerMoveGrip(int vertexNum, Point3d point, GripTypeEnum type) : base(point, type)
        {
            VertexNum = vertexNum;
        }

        /// <summary>
        /// Отрисовка точки перемещения маркера помещения.
        /// </summary>
        /// <param name="wd">ViewportDraw.</param>
        /// <param name="entid">ObjectId.</param>
        /// <param name="type">DrawType.</param>
        /// <param name="imageGripPoint">Точка изображения.</param>
        /// <param name="gripSizeInPixels">Размер точки.</param>
        /// <returns>True.</returns>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var square = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(square);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(square);
            }

            return true;
        }

        /// <summary>
        /// Реализация класса точки перемещения маркера помещения.
        /// </summary>
        /// <param name="entid">ObjectId.</param>
        /// <param name="contextFlags">Флаги контекста.</param>
        /// <returns>"ReturnValue".</returns>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out AreaMarkerClass xData))
            {
                // The conversion factor is read once and shared by the jig and by the
                // AreaMarkerBuilder used for Type2 and Type3 placement.
                double conversionFactor = DatabaseHelper.GetConversionFactor();
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (OpenCloseTransaction transaction = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // The entity is opened for write even on a locked layer, but erased
                        // objects are not opened. Anything that is not a Polyline aborts with
                        // Failure.
                        if (!(transaction.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline polyline))
                        {
                            transaction.Abort();
                            return ReturnValue.Failure;
                        }

                        using (AreaMarkerMoveJig jig = new AreaMarkerMoveJig(polyline, VertexNum, xData, conversionFactor, PointType))
                        {
                            // A cancelled drag aborts the open-close transaction and writes no
                            // extended data.
                            if (jig.Editor.Drag(jig).Status != PromptStatus.OK)
                            {
                                transaction.Abort();
                                return ReturnValue.GripHotToWarm;
                            }

                            GripTypeEnum gripType = PointType;
                            // point2 stays at its default value and acts as the "no leader" marker
                            // that point is compared against.
                            Point3d point2 = default;
                            Point3d point;
                            switch (gripType)
                            {
                                case GripTypeEnum.MainStart:
                                    // With a leader, point is its absolute end: vertex 0, plus the
                                    // old offset, plus the leader. For example, vertex 0 at (0,0),
                                    // offset (10,10) and leader (5,0) give an end at (15,10). With
                                    // no leader, point equals point2.
                                    point = xData.MarkLeader != default
                                        ? polyline.GetPoint3dAt(0) + xData.MarkOffset + new Vector3d(xData.MarkLeader.X, xData.MarkLeader.Y, 0)
                                        : point2;

                                    // For designs Type2 and Type3, the stored offset points to a
                                    // spot below the dragged point instead of to the point itself.
                                    if (xData.RoomMarkerType == RoomMarkerTypeEnum.Type2
                                        || xData.RoomMarkerType == RoomMarkerTypeEnum.Type3)
                                    {
                                        using (AreaMarkerBuilder areaMarkerBuilder = new AreaMarkerBuilder(xData, conversionFactor))
                                        {
                                            // The Y value is lowered by (OffsetHorizontal + text
                                            // height + 1.6) × Scale. For example, Pnt1.Y = 50,
                                            // OffsetHorizontal 2, height 2.5 and Scale 1 give 50 −
                                            // 6.1 = 43.9.
                                            Point3d pnt = new Point3d(
                                                jig.Pnt1.X,
                                                jig.Pnt1.Y - (xData.Style.OffsetHorizontal + xData.TextProp1.Height + 1.6) * areaMarkerBuilder.Scale,
                                                jig.Pnt1.Z
                                            );
                                            xData.MarkOffset = polyline.GetPoint3dAt(0).GetVectorTo(pnt);
                                            // The leader is recomputed from the new anchor to the
                                            // same absolute end, so that end stays fixed. With the
                                            // end at (15,10) and the anchor moved to (20,10), the
                                            // leader becomes (−5,0).
                                            if (point != point2)
                                            {
                                                Vector3d vectorTo = pnt.GetVectorTo(point);
                                                xData.MarkLeader = new Vector2d(vectorTo.X, vectorTo.Y);
                                            }

                                            // Leaves the switch from inside the using block, so
                                            // the general placement below is skipped for these two
                                            // designs.
                                            break;
                                        }
                                    }

                                    // For every other design, the offset is taken straight from
                                    // vertex 0 to the point the jig reports in Pnt1.
                                    xData.MarkOffset = polyline.GetPoint3dAt(0).GetVectorTo(jig.Pnt1);
                                    if (point != point2)
                                    {
                                        var vectorTo = jig.Pnt1.GetVectorTo(point);
                                        xData.MarkLeader = new Vector2d(vectorTo.X, vectorTo.Y);
                                    }

                                    break;
                                case GripTypeEnum.Point1:
                                    // Only moving vertex 0 changes the offset. Other vertices are
                                    // not the reference point, so their moves leave MarkOffset as
                                    // it was.
                                    if (VertexNum == 0)
                                    {
                                        // Re-expresses the position jig.BasePoint + old MarkOffset
                                        // as an offset from the current vertex 0.
                                        xData.MarkOffset = polyline.GetPoint3dAt(0).GetVectorTo(jig.BasePoint + xData.MarkOffset);
                                    }

                                    break;
                            }

                            // Clears the cached extended data for this polyline before the new
                            // values are written.
                            XDataClass.RemoveCache(polyline.ObjectId);
                            // Writes through the polyline object that is already open, inside the
                            // transaction that is committed below.
                            XDataClass.XDataUpdate(polyline, xData);
                            Utils.RegenEntity(entid);

                            transaction.Commit();
                            // Asks for new grip points so the grips follow the moved vertex or
                            // label.
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }
}
