/*
 * Square grip for the arc's centre and its two ends. It draws a rotated filled square with a
 * border, and on a hot click hands the polyline to AxisArcEndMoveJig with the grip point, its
 * GripTypeEnum and the XData settings. The drag runs inside a document lock and an open-close
 * transaction that holds the polyline for write. Cancelling aborts the transaction. Success
 * regenerates the entity, commits, and requests new grips.
 */
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisArcMoveGrip : AxisArcGrip
    {
        /// <summary>
        /// Rotation of the square. The overrule passes the arc's start or end angle, or 0 for the
        /// centre.
        /// </summary>
        private readonly double _angle;
        public AxisArcMoveGrip(Polyline pline, Point3d gripPoint, double angle, GripTypeEnum type)
            : base(pline, gripPoint, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // The square is drawn twice: first filled with the traits already set, then as an
            // outline in BorderColor. FillType is reset before the outline, or the outline would
            // be filled too.
            using (var ptsquare = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, _angle))
            {
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(ptsquare);
                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(ptsquare);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            AxisArcClass axis;
            // Without axis XData there is nothing to edit, so the grip just returns to warm.
            if (!XDataClass.XDataRead(entid, out axis)) return ReturnValue.GripHotToWarm;

            using (var doc = Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Opened for write even on a locked layer. An object that is not a polyline
                    // gives Failure.
                    var pline = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null) return ReturnValue.Failure;

                    using (var jig = new AxisArcEndMoveJig(pline, GripPoint, PointType, axis, DatabaseHelper.GetConversionFactor()))
                    {
                        var res = jig.Editor.Drag(jig);
                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        Utils.RegenEntity(entid);
                        tr.Commit();

                        // GetNewGripPoints makes GetGripPoints run again, since every grip
                        // position depends on the edited geometry.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
        }
    }
}
