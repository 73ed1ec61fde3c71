/*
 * Grip at the midpoint of a straight segment of a weld-joint polyline, drawn as a rectangle turned
 * to the segment's angle. When it becomes hot, it runs WeldJointMoveJig with grip type MainMid
 * inside a locked, write-opened transaction, so both ends of the segment move together. It commits
 * on OK and aborts otherwise.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class WeldJointMoveLineMidGrip : WeldJointGrip
    {
        /// <summary>
        /// Index of the segment's start vertex. The jig moves this vertex and the one after it.
        /// </summary>
        public int VertexNumber;

        private readonly double _angle;
        
        /// <summary>
        /// Copies the midpoint and angle here because the overrule disposes the segment right after
        /// this constructor.
        /// </summary>
        public WeldJointMoveLineMidGrip(WeldJointGripOverrule.PolylineSegment segment) : base(segment.LineSegment.MidPoint, GripTypeEnum.MainMid)
        {
            VertexNumber = segment.VertexNumber;
            // A Line's angle is measured from start to end in the XY plane.
            using (var line = new Line(segment.LineSegment.StartPoint, segment.LineSegment.EndPoint))
            {
                this._angle = line.Angle;
            }
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, System.Nullable<Autodesk.AutoCAD.Geometry.Point3d> imageGripPoint, int gripSizeInPixels)
        {
            using (var points = GripGeometryClass.GripRectangle(wd,entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(points);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(points);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            bool success = XDataClass.XDataRead(entid, out WeldJointClass ent);
            if (success)
            {
                var cf = DatabaseHelper.GetConversionFactor();

                using (var documentLock = Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Opened for write because the jig edits this polyline in place while
                    // dragging.
                    if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pl))
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }
                    
                    using (var jig = new WeldJointMoveJig(pl,VertexNumber,ent, cf,GripPoint,PointType))
                    {
                        var res = jig.Editor.Drag(jig);
                        if (res.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        // After the regen, GetNewGripPoints makes AutoCAD rebuild the grips at the
                        // moved vertices.
                        Utils.RegenEntity(entid);
                        tr.Commit();
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            // Without weld data, the grip just returns to the warm state.
            return ReturnValue.GripHotToWarm;
        }
    }
}
