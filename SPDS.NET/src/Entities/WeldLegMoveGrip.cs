/*
 * A square grip at the weld leg apex. When clicked, it locks the document, opens the polyline for
 * write and runs WeldLegMoveJig on it. The moved vertices are committed only if the drag ends with
 * OK; otherwise the transaction is aborted.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Entities
{
    public class WeldLegMoveGrip : WelLegGrip
    {
        private double angle;
        public WeldLegMoveGrip(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            // This repeats what the base constructor sets, then keeps the rotation used for the
            // drawn square.
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // GripSquare returns the corners, sized from the grip size in pixels; the collection
            // is disposed after both passes.
            using (Point3dCollection point = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle))
            {
                // The square is drawn filled first, then outlined in the border colour.
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(point);
                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(point);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out WeldLegClass leg))
            {
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (OpenCloseTransaction tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Opening for write, even on a locked layer, lets the jig move vertices in
                        // place; a non-polyline object returns Unused.
                        if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
                        {
                            tr.Abort();
                            return ReturnValue.Unused;
                        }

                        // The jig works on the open polyline and the leg data read above, and it
                        // unhooks its point monitor when disposed.
                        using (WeldLegMoveJig jig = new WeldLegMoveJig(pline, leg, GripPoint, PointType))
                        {
                            PromptResult res = jig.Editor.Drag(jig);
                            // Aborting on a drag that does not end with OK discards the vertex
                            // moves the jig made.
                            if (res.Status != PromptStatus.OK)
                            {
                                tr.Abort();
                                return ReturnValue.Cancel;
                            }
                            // The entity is regenerated before the commit.
                            Utils.RegenEntity(entid);
                            tr.Commit();
                            return ReturnValue.GripHotOK;
                        }
                    }
                }
            }
            // Without weld leg data, the click is treated as cancelled.
            return ReturnValue.Cancel;
        }
    }
}
