/*
 * Grip that removes one vertex from a room marker's polyline while keeping the label where it was.
 * ViewportDraw draws a minus glyph at GripPoint, first filled and then outlined. OnHotGrip checks
 * the id, the extended data, the entity type, the index range and the vertex count. It then
 * remembers the label's absolute position and removes the vertex. Finally it measures MarkOffset
 * again from the new vertex 0, saves the data, commits and regenerates the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Точка удаления вершины маркера помещения.
    /// </summary>
    public class AreaMarkerRemoveGrip : AreaMarkerGrip
    {
        /// <summary>
        /// Номер вершины.
        /// </summary>
        private readonly int _vertexNum;

        /// <summary>
        /// Конструктор тоички удаления вершины маркер помещения.
        /// </summary>
        /// <param name="vertexNum">Номер вершины.</param>
        /// <param name="point">Координаты точки.</param>
        /// <param name="type">Тип точки.</param>
        public AreaMarkerRemoveGrip(int vertexNum, Point3d point, GripTypeEnum type) : base(point, type)
        {
            _vertexNum = vertexNum;
        }

        /// <summary>
        /// Удаление вершины маркера помещения.
        /// </summary>
        /// <param name="entid">ObjectId.</param>
        /// <param name="contextFlags">Флаги контекста.</param>
        /// <returns>"ReturnValue".</returns>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull && XDataClass.XDataRead(entid, out AreaMarkerClass xData))
            {
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    // This uses a regular transaction. The early return below leaves it
                    // uncommitted, so disposing it aborts the changes.
                    using (Transaction transaction = entid.Database.TransactionManager.StartTransaction())
                    {
                        // Removal is refused when the index is past the last vertex or when only
                        // three vertices remain. Four vertices can therefore drop to three, but
                        // never fewer.
                        if (!(transaction.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline polyline)
                            || _vertexNum >= polyline.NumberOfVertices
                            || polyline.NumberOfVertices <= 3)
                        {
                            return ReturnValue.GripHotToWarm;
                        }

                        // The label position is captured first because removing vertex 0 changes
                        // what GetPoint3dAt(0) returns.
                        Point3d markerLocationPoint = polyline.GetPoint3dAt(0) + xData.MarkOffset;

                        polyline.RemoveVertexAt(_vertexNum);

                        // For example, vertex 0 at (0,0) with offset (5,5) puts the label at
                        // (5,5). If vertex 0 is removed and the new vertex 0 is (10,0), the offset
                        // becomes (−5,5), and the label does not move.
                        xData.MarkOffset = polyline.GetPoint3dAt(0).GetVectorTo(markerLocationPoint);
                        XDataClass.XDataUpdate(polyline, xData);

                        transaction.Commit();
                    }
                }

                // Regeneration happens after the transaction and lock are released. It runs only
                // on the path that committed.
                Utils.RegenEntity(entid);

                return ReturnValue.GetNewGripPoints;
            }

            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Отрисовка точки удаления вершины маркера помещения.
        /// </summary>
        /// <param name="wd">ViewportDraw.</param>
        /// <param name="entid">ObjectId.</param>
        /// <param name="type">DrawType.</param>
        /// <param name="imageGripPoint">Точка изображения.</param>
        /// <param name="gripSizeInPixels">Размер точки.</param>
        /// <returns>True.</returns>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The minus polygon is drawn filled, then outlined in the border colour, and disposed
            // after both passes.
            using (var square = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(square);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(square);
            }

            return true;
        }
    }
}
