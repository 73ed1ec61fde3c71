/*
 * Draws a rotated square grip for a weld assembly polyline. When the grip is clicked hot, it reads
 * the assembly data stored in the entity's XData, opens the polyline for write and runs a move jig
 * on it. A completed drag commits the transaction and asks the host to rebuild grip points. A
 * cancelled drag or a failed XData read turns the grip back to warm without changes.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;

using SPDS.NET.Helpers;


using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class WeldAssemblyMoveGrip : WeldAssemblyGrip
    {
        /// <summary>
        /// Rotation handed to GripSquare so the drawn square lines up with the entity; it is fixed
        /// at construction.
        /// </summary>
        private double angle;

        public WeldAssemblyMoveGrip(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // The corner collection is disposed only after both polygons have been drawn from it.
            using (Point3dCollection pts = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle))
            {
                // The first pass paints the filled square in whatever trait color is current; the
                // same outline is then redrawn unfilled in the border color on top.
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(pts);

                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(pts);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out WeldAssemblyClass ent))
            {
                // The drawing's conversion factor is read once and handed to the jig for the whole
                // drag.
                double scale = DatabaseHelper.GetConversionFactor();
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (OpenCloseTransaction T = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // Opened with openErased false and forceOpenOnLockedLayer true, so a
                        // polyline on a locked layer can still be edited; any other entity type
                        // aborts with Failure.
                        var polyline = T.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                        if (polyline == null)
                        {
                            T.Abort();
                            return ReturnValue.Failure;
                        }

                        using (WeldAssemblyMoveJig Jig = new WeldAssemblyMoveJig(polyline, ent, scale, GripPoint))
                        {
                            // Drag blocks until the user picks or cancels; any status other than
                            // OK aborts the transaction, discarding the jig's changes.
                            PromptResult prompt_result = Jig.Editor.Drag(Jig);
                            if (prompt_result.Status != PromptStatus.OK)
                            {
                                T.Abort();
                                return ReturnValue.GripHotToWarm;
                            }
                            // Redraws the edited polyline before committing; GetNewGripPoints
                            // makes the host query the grips again for the changed geometry.
                            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                            T.Commit();
                            return ReturnValue.GetNewGripPoints;
                        }
                    }
                }
            }

            // Reached when the entity carries no readable weld assembly XData.
            return ReturnValue.GripHotToWarm;
        }
    }
}
