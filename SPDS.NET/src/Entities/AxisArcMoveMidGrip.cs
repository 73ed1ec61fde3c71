/*
 * Rectangle grip on the arc's midpoint that reshapes the arc by dragging its middle. On a hot
 * click it clones the polyline stored in the grip and lets AxisArcMidJig drag the clone around the
 * arc's current centre. Only after the drag is accepted are the clone's start and end points
 * copied into the real entity, inside a locked transaction. A cancelled drag changes nothing in
 * the database, because only the clone was handed to the jig.
 */
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using Exception = System.Exception;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisArcMoveMidGrip : AxisArcGrip
    {
        /// <summary>
        /// Rotation of the rectangle. The overrule passes the radius angle plus 90°, which aligns
        /// it with the tangent.
        /// </summary>
        private readonly double _angle;
        public AxisArcMoveMidGrip(Polyline pline, Point3d point, double angle)
            : base(pline, point)
        {
            _angle = angle;
        }
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // Filled pass, then an outline pass in BorderColor, as in the square move grip.
            using (var ptrect = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(ptrect);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(ptrect);
            }
            return true;
        }
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            AxisArcClass axis;
            // Missing XData reports Failure here, whereas the move grip only returns the grip to
            // warm.
            if (!XDataClass.XDataRead(entid, out axis)) return ReturnValue.Failure;

            double factor = DatabaseHelper.GetConversionFactor();

            // The jig edits this clone of the polyline captured when the grips were built, and the
            // clone is disposed when the method ends.
            using (var opline = (Polyline)Polyline.Clone())
            {
                Point3d centerPoint;
                // Centre of the circle through the start, the midpoint by length and the end; the
                // jig uses it as its pivot.
                using (var arc = new CircularArc3d(opline.StartPoint, opline.GetPointAtDist(Polyline.Length / 2), opline.EndPoint))
                {
                    centerPoint = arc.Center;
                }

                var jig = new AxisArcMidJig(opline, centerPoint, axis, factor);
                var res = Editor.Drag(jig);
                if (res.Status != PromptStatus.OK)
                {
                    return ReturnValue.GripHotToWarm;
                }

                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                {
                    var pline = (Polyline) tr.GetObject(entid, OpenMode.ForWrite, false, true);
                    // Only vertices 0 and 1 are written, converted to 2D as SetPointAt requires;
                    // other vertex data of the real entity is not changed here.
                    pline.SetPointAt(0, SupportClass.Point3DTo2D(opline.StartPoint));
                    pline.SetPointAt(1, SupportClass.Point3DTo2D(opline.EndPoint));
                    tr.Commit();
                }

                // Regenerated after the commit so the new vertices show, and GetNewGripPoints then
                // rebuilds all grips.
                Utils.RegenEntity(entid);
                return ReturnValue.GetNewGripPoints;
            }
        }
    }
}
