/*
 * Implements the vertex grips of a boundary-form polyline. Each grip draws as a square at its
 * vertex. When made hot, it opens the polyline for write inside a locked document and open-close
 * transaction, then runs a BoundingFormMoveJig that drags that vertex. The transaction is
 * committed only if the drag completes. Otherwise it is aborted and the grip drops back to warm.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class BoundingFormMoveGrip : BoundingFormGrip
    {
        /// <summary>
        /// Rotation passed to GripSquare when the grip outline is built. The grip overrule always
        /// passes 0.
        /// </summary>
        private readonly double _angle;
        /// <summary>
        /// Index of the polyline vertex this grip moves, assigned by the grip overrule.
        /// </summary>
        public int VertexNum;

        public BoundingFormMoveGrip(Point3d point, int vertexNum, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
            VertexNum = vertexNum;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Returning false for a null id means nothing is drawn here.
            if (entid == ObjectId.Null) return false;
            using (var gpts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint,_angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(gpts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(gpts);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out BoundingFormClass bf))
            {
                var cf = Helpers.DatabaseHelper.GetConversionFactor();
                var ed = Application.DocumentManager.MdiActiveDocument;
                // The document is locked because the polyline is opened for write from a grip
                // callback.
                using (ed.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // The polyline is opened for write, skipping erased objects and forcing
                        // the open on locked layers. The jig moves the vertex directly on this
                        // object.
                        if (tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline)
                        {
                            using (var jig = new BoundingFormMoveJig(pline, VertexNum, bf, cf))
                            {
                                var dragre = jig.Editor.Drag(jig);
                                if (dragre.Status != PromptStatus.OK)
                                {
                                    // Aborting the transaction discards the vertex change the
                                    // jig's preview made on the open polyline.
                                    tr.Abort();
                                    return ReturnValue.GripHotToWarm;
                                }
                                Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                                tr.Commit();
                                // GetNewGripPoints makes the host request grip points again, so
                                // they reflect the moved vertex.
                                return ReturnValue.GetNewGripPoints;
                            }
                        }
                        tr.Abort();
                        // Failure is reported when the entity has form data but does not open as a
                        // Polyline.
                        return ReturnValue.Failure;
                    }
                }
            }
            return ReturnValue.GripHotToWarm;
        }
    }
}
