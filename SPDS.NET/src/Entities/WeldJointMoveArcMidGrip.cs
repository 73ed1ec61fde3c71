/*
 * A grip placed halfway along one arc segment of a weld joint polyline, measured by length along
 * the curve. It draws as a rectangle turned to follow the arc at that point. When clicked, it
 * locks the document, opens the polyline for write and runs WeldJointMoveJig on the segment's
 * vertex. The change is committed only if the drag ends with OK.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Helpers;
using static SPDS.NET.Entities.WeldJointGripOverrule;

namespace SPDS.NET.Entities
{
    public class WeldJointMoveArcMidGrip : WeldJointGrip
    {
        public int VertexNumber = 0;
        public Point3d StartPoint;
        public Point3d EndPoint;
        public Point3d Center;
        private readonly double _angle;

        /// <summary>
        /// The base gets the arc start as a placeholder point, and the real grip point is set
        /// below.
        /// </summary>
        public WeldJointMoveArcMidGrip(Polyline pline, PolylineSegment segment) : base(segment.ArcSegment.StartPoint, GripTypeEnum.SecondMid)
        {
            VertexNumber = segment.VertexNumber;
            StartPoint = segment.ArcSegment.StartPoint;
            EndPoint = segment.ArcSegment.EndPoint;
            Center = segment.ArcSegment.Center;
            // The arc length comes from the polyline's own distances at the two ends, so the
            // midpoint lies on the curve rather than on the chord. For example, ends at distances
            // 10 and 16 put the grip at distance 13.
            double length = Math.Abs(pline.GetDistAtPoint(segment.ArcSegment.EndPoint) - pline.GetDistAtPoint(segment.ArcSegment.StartPoint));
            GripPoint = pline.GetPointAtDist(pline.GetDistAtPoint(segment.ArcSegment.StartPoint) + length / 2);
            // The direction from the centre to the grip point plus a quarter turn is the arc's
            // tangent there, and it sets the rectangle's rotation.
            using (var line = new Line(segment.ArcSegment.Center, GripPoint))
                _angle = line.Angle + Math.PI / 2;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (Point3dCollection rect = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(rect);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(rect);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (XDataClass.XDataRead(entid, out WeldJointClass joint))
            {
                // The conversion factor is read before the lock is taken and is handed to the jig.
                double factor = DatabaseHelper.GetConversionFactor();
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                {
                    using (OpenCloseTransaction tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // The object is opened even on a locked layer; if it is not a polyline,
                        // the grip returns Unused.
                        if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
                        {
                            tr.Abort();
                            return ReturnValue.Unused;
                        }

                        // The jig gets the vertex number, the joint data, the grip type and the
                        // arc's saved end points.
                        using (WeldJointMoveJig jig = new WeldJointMoveJig(pline, VertexNumber, joint, factor, GripPoint, PointType)
                        {
                            StartPoint = StartPoint,
                            EndPoint = EndPoint
                        })
                        {
                            PromptResult res = jig.Editor.Drag(jig);
                            // A drag that does not end with OK aborts the transaction, which
                            // discards edits made to the opened polyline.
                            if (res.Status != PromptStatus.OK)
                            {
                                tr.Abort();
                                return ReturnValue.Cancel;
                            }
                            Utils.RegenEntity(entid);
                            tr.Commit();
                            return ReturnValue.GripHotOK;
                        }
                    }
                }
            }
            // If the joint data cannot be read, the click is treated as cancelled.
            return ReturnValue.Cancel;
        }
    }
}
