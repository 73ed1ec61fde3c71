/*
 * Grip objects for crested leaders: a base grip that carries the GripTypeEnum the grip overrule
 * switches on, and two drawable grips that run jigs when made hot. Each OnHotGrip opens the leader
 * polyline for write in an OpenCloseTransaction and drags a jig. On OK it copies the jig
 * polyline's vertices back, saves the leader data to XData and commits.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class CrestedLeaderGrip : GripData
    {
        public GripTypeEnum PointType { get; set; }
        public CrestedLeaderGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }
    }
    public class CrestedLeaderMoveGrip : CrestedLeaderGrip
    {
        private double angle;
        public CrestedLeaderMoveGrip(Point3d _point, double _angle,
            GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            angle = _angle;
        }
        /// <summary>
        /// The same outline is drawn twice: first filled in the current color, then as a border in
        /// ConstantClass.BorderColor. Setting FillNever before the second Polygon is what makes it
        /// an outline.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            using (Point3dCollection val = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle))
            {
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(val);
                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(val);
            }
            return true;
        }
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // A null id or missing leader data returns GetNewPosition without starting a jig.
            if (entid.IsNull)
            {
                return ReturnValue.GetNewPosition;
            }
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;
            if (!XDataClass.XDataRead(entid, out CrestedLeaderClass clc))
            {
                return ReturnValue.GetNewPosition;
            }
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // The polyline is opened for write with erased objects allowed, which is the last
                // argument. A non-polyline aborts the transaction.
                Polyline entity = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                if (entity == null)
                {
                    tr.Abort();
                    return ReturnValue.Cancel;
                }
                // The arrow jig receives clc and rewrites its arrow list while dragging. That
                // updated data is what XDataUpdate stores after Commit copies vertices 0 to 2.
                if (PointType == GripTypeEnum.MainStart)
                {
                    using (CrestedMoveArrowJig jig = new CrestedMoveArrowJig(entity, GripPoint, clc))
                    {
                        PromptResult res = editor.Drag(jig);
                        if (res.Status == PromptStatus.OK)
                        {
                            jig.Commit(entity);
                            XDataClass.XDataUpdate(entity, clc);
                        }
                    }
                }
                else if (PointType == GripTypeEnum.MainEnd)
                {
                    // The end jig edits its own clone. On OK only vertices 1 and 2 are copied
                    // back, and the clone is disposed whether or not the drag succeeded.
                    var jig = new CrestedMoveLeaderEndJig(entity, clc);
                    PromptResult res = editor.Drag(jig);
                    if (res.Status == PromptStatus.OK)
                    {
                        entity.SetPointAt(1, jig.pline.GetPoint2dAt(1));
                        entity.SetPointAt(2, jig.pline.GetPoint2dAt(2));
                        XDataClass.XDataUpdate(entity, clc);
                    }
                    jig.pline.Dispose();
                }
                // After a cancelled drag nothing has been changed, so this commit only closes the
                // opened polyline.
                tr.Commit();
            }
            return ReturnValue.Cancel;
        }
    }
    public class CrestedLeaderMoveMidGrip : CrestedLeaderGrip
    {
        private readonly double _angle;
        public CrestedLeaderMoveMidGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            using (Point3dCollection val = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, _angle))
            {
                _wd.SubEntityTraits.FillType = FillType.FillAlways;
                _wd.Geometry.Polygon(val);
                _wd.SubEntityTraits.FillType = FillType.FillNever;
                _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                _wd.Geometry.Polygon(val);
            }
            return true;
        }
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var editor = Application.DocumentManager.MdiActiveDocument.Editor;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Polyline entity = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                if (entity == null)
                {
                    tr.Abort();
                    return ReturnValue.Cancel;
                }
                // An early return here leaves the transaction to be disposed without Commit.
                if (!XDataClass.XDataRead(entity, out CrestedLeaderClass clc))
                {
                    return ReturnValue.GetNewPosition;
                }
                // The leader jig drags the whole line, so all three vertices are copied back on
                // OK.
                using (CrestedMoveLeaderJig jig = new CrestedMoveLeaderJig(entity, clc))
                {
                    PromptResult res = editor.Drag(jig);
                    if (res.Status == PromptStatus.OK)
                    {
                        entity.SetPointAt(0, jig.pline.GetPoint2dAt(0));
                        entity.SetPointAt(1, jig.pline.GetPoint2dAt(1));
                        entity.SetPointAt(2, jig.pline.GetPoint2dAt(2));
                        XDataClass.XDataUpdate(entity, clc);
                    }
                }
                tr.Commit();
            }
            return ReturnValue.Cancel;
        }
    }
}
