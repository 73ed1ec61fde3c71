/*
 * Grip that inserts a new vertex into the room marker's polyline and lets the user drag it into
 * place. ViewportDraw draws a plus-shaped glyph at GripPoint, first filled and then outlined. When
 * the grip goes hot, OnHotGrip reads the marker's extended data and locks the document. It then
 * opens the polyline for write in an open-close transaction and inserts a vertex at VertexNum
 * under the grip. AreaMarkerMoveJig then drags that vertex, and the transaction is committed only
 * if the drag ends with OK.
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
    /// Точка добавления вершины к маркеру помещения.
    /// </summary>
    public class AreaMarkerAddGrip : AreaMarkerGrip
    {
        /// <summary>
        /// Номер вершины.
        /// </summary>
        public readonly int VertexNum;

        /// <summary>
        /// Конструктор точки добавления вершины к маркеру помещения.
        /// </summary>
        /// <param name="vertexNum">Номер вершины.</param>
        /// <param name="point">Координаты точки.</param>
        /// <param name="type">Тип точки.</param>
        public AreaMarkerAddGrip(int vertexNum, Point3d point, GripTypeEnum type) : base(point, type)
        {
            // Index handed to AddVertexAt, so the new vertex takes this position and later ones
            // shift up. For example, 2 on a four-vertex outline makes the new point index 2, and
            // the old vertices 2 and 3 become 3 and 4.
            VertexNum = vertexNum;
        }

        /// <summary>
        /// Отрисовка точки добавления вершины маркера помещения.
        /// </summary>
        /// <param name="wd">ViewportDraw.</param>
        /// <param name="entid">ObjectId.</param>
        /// <param name="type">DrawType.</param>
        /// <param name="imageGripPoint">Точка изображения.</param>
        /// <param name="gripSizeInPixels">Размер точки.</param>
        /// <returns>True.</returns>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The plus polygon is disposed by the using block only after both drawing passes have
            // used it.
            using (var plus = GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint))
            {
                // The same polygon is drawn twice, filled and then unfilled in the border colour,
                // so the outline lands on top of the fill.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(plus);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(plus);
            }

            return true;
        }

        /// <summary>
        /// Реализации класса точки добавления вершины маркер помещения.
        /// </summary>
        /// <param name="entid">ObjectId.</param>
        /// <param name="contextFlags">Флаги контекста.</param>
        /// <returns>"ReturnValue".</returns>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // If the marker's extended data cannot be read, the drawing is left untouched and the
            // grip just drops back to warm.
            if (XDataClass.XDataRead(entid, out AreaMarkerClass xData))
            {
                // The grip callback writes to the database, so the active document is locked for
                // the whole edit.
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

                        // Bulge 0 and widths 0 make both segments next to the new vertex straight
                        // lines of no width.
                        polyline.AddVertexAt(VertexNum, SupportClass.Point3DTo2D(GripPoint), 0, 0, 0);

                        // The jig gets the same index that was just inserted, so it drags the new
                        // vertex rather than an existing one.
                        using (AreaMarkerMoveJig jig = new AreaMarkerMoveJig(polyline, VertexNum, xData, DatabaseHelper.GetConversionFactor(), PointType))
                        {
                            // On a cancelled or failed drag the transaction is aborted instead of
                            // committed, and the grip returns to warm.
                            if (jig.Editor.Drag(jig).Status != PromptStatus.OK)
                            {
                                transaction.Abort();
                                return ReturnValue.GripHotToWarm;
                            }

                            Utils.RegenEntity(entid);

                            transaction.Commit();
                            // The vertex count has changed, so the grip points must be rebuilt.
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }

            return ReturnValue.GripHotToWarm;
        }
    }
}
