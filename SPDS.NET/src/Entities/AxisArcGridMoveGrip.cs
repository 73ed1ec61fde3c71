/*
 * Provides the grip that moves a whole arc axis grid. It is drawn as a filled, outlined square
 * turned to the direction of the polyline's first segment. When the grip becomes hot, it opens the
 * polyline for write inside an open-close transaction and runs AxisArcGridMoveJig on it. The jig
 * shifts the polyline's vertices while the user drags; committing the transaction keeps the move,
 * and aborting it discards the move.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using static Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Utils = Autodesk.AutoCAD.Internal.Utils;

using AcIntCr = Autodesk.AutoCAD.Internal.Core;
using AcRtEx = Autodesk.AutoCAD.Runtime.Exception;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcDbEx = Autodesk.AutoCAD.Runtime.Exception;
namespace SPDS.NET.Entities
{
    internal class AxisArcGridMoveGrip : AxisGridGrip
    {
        /// <summary>
        /// Angle of the segment from vertex 0 to vertex 1, fixed when the grip is constructed.
        /// </summary>
        private readonly double _angle;

        public AxisArcGridMoveGrip(Polyline pline, Point3d point) : base(pline, point, GripTypeEnum.None)
        {
            // A temporary Line is used only to read that segment's angle and is disposed right
            // after.
            using (var line = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1)))
                _angle = line.Angle;
        }

        public override bool ViewportDraw(AcGi.ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            using (var vertex = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                // The square is drawn twice: first filled in the current color, then as an outline
                // in BorderColor over the fill.
                wd.SubEntityTraits.FillType = AcGi.FillType.FillAlways;
                wd.Geometry.Polygon(vertex);
                wd.SubEntityTraits.FillType = AcGi.FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(vertex);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead<AxisArcGridClass>(entid, out var axis))
            {
                // The document lock allows the polyline to be opened for write from inside the
                // grip event.
                using (DocumentManager.MdiActiveDocument.LockDocument())
                using (var trans = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var pline = trans.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null) return ReturnValue.Failure;

                    using (var jig = new AxisArcGridMoveJig(pline, axis, DatabaseHelper.GetConversionFactor()))
                    {
                        var res = jig.Editor.Drag(jig);
                        // Cancelling the drag aborts the transaction, which discards the vertex
                        // shifts the jig made to the open polyline.
                        if (res.Status != PromptStatus.OK)
                        {
                            trans.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        Utils.RegenEntity(entid);
                        trans.Commit();
                        // GetNewGripPoints asks for the grips to be worked out again at the moved
                        // position.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            return ReturnValue.GripHotToWarm;
        }
    }
}
