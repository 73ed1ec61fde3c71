/*
 * Grip handling for polylines that carry format data. GetGripPoints offers such a polyline a
 * single grip at its start point in place of the default vertex grips. MoveGripPointsAt moves the
 * whole frame by shifting its first five vertices. FormatGripClass carries the PointType that
 * selects the action. FormatMoveGripClass draws the grip as a square.
 */
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities {
    public class FormatGripOverruleClass : GripOverrule {
        public static FormatGripOverruleClass Instance = new FormatGripOverruleClass();

        /// <summary>
        /// Other polylines, and format polylines with no vertices or unreadable data, get the
        /// default grips from the base class.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags) {

            Polyline pline = (Polyline)entity;
            FormatClass fr = new FormatClass();

            if (pline.NumberOfVertices > 0 && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyFormat) && XDataClass.XDataRead(pline, out fr)) {

                Point3d PointBlockStart = pline.StartPoint;
                // An angle of 0 draws the square unrotated.
                FormatMoveGripClass gripMoveStart = new FormatMoveGripClass(PointBlockStart,0, GripTypeEnum.MainStart);

                grips.Add(gripMoveStart);

            } else {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        /// <summary>
        /// Handles the grips created in GetGripPoints and passes other grips to the base class.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags) {

            if (grips.Count == 0) {
                return;
            }

            Polyline pline = (Polyline)_ent;
            FormatClass fr = new FormatClass();
            // Only the first grip's type decides which branch runs.
            FormatGripClass pointBlockGrip = (grips[0]) as FormatGripClass;
            if (pointBlockGrip != null) {
                if (pline.NumberOfVertices > 0 && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyFormat) && XDataClass.XDataRead(pline, out fr)) {

                    Point3d PointBlockStart = pline.StartPoint;
                    Point3d PointBlockEnd = pline.EndPoint;

                    // The foreach casts each grip to FormatGripClass, so every grip in the
                    // collection must be of that type on this branch.
                    foreach (FormatGripClass grip in grips) {
                        GripTypeEnum pt = grip.PointType;

                        switch (pt) {
                            // Shifts vertices 0 to 4 by the same offset, so the frame moves
                            // without changing its shape; an offset of (10,5,0) takes a vertex at
                            // (0,0) to (10,5). This needs at least five vertices, as the frame
                            // built by FormatJigClass has.
                            case GripTypeEnum.MainStart:
                                // Point3dTo2d converts the moved 3D point into the 2D form that
                                // SetPointAt takes.
                                pline.SetPointAt(0, SupportClass.Point3dTo2d(pline.GetPoint3dAt(0) + offset));
                                pline.SetPointAt(1, SupportClass.Point3dTo2d(pline.GetPoint3dAt(1) + offset));
                                pline.SetPointAt(2, SupportClass.Point3dTo2d(pline.GetPoint3dAt(2) + offset));
                                pline.SetPointAt(3, SupportClass.Point3dTo2d(pline.GetPoint3dAt(3) + offset));
                                pline.SetPointAt(4, SupportClass.Point3dTo2d(pline.GetPoint3dAt(4) + offset));
                                break;
                            case GripTypeEnum.MainEnd:
                                break;
                        }
                    }
                }
            } else {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }

    /// <summary>
    /// Base grip for format polylines that adds the PointType read by MoveGripPointsAt.
    /// </summary>
    public class FormatGripClass : GripData {
        public FormatGripClass(Autodesk.AutoCAD.Geometry.Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base() {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Returns the world XY system for a null id or an entity that is neither planar nor a
        /// Wipeout. For a planar entity it uses the system of a plane built from the entity plane's
        /// point and normal. For a Wipeout it then uses the plane from the wipeout's origin and Z
        /// axis.
        /// </summary>
        protected Autodesk.AutoCAD.Geometry.CoordinateSystem3d GetECS(Autodesk.AutoCAD.DatabaseServices.ObjectId entityId) {
            Autodesk.AutoCAD.Geometry.CoordinateSystem3d ecs = new Autodesk.AutoCAD.Geometry.CoordinateSystem3d(Autodesk.AutoCAD.Geometry.Point3d.Origin, Autodesk.AutoCAD.Geometry.Vector3d.XAxis, Autodesk.AutoCAD.Geometry.Vector3d.YAxis);
            if (!entityId.IsNull) {
                using (OpenCloseTransaction tr = new OpenCloseTransaction()) {
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null) {
                        if (ent.IsPlanar) {
                            Autodesk.AutoCAD.Geometry.Plane plane = ent.GetPlane();
                            Autodesk.AutoCAD.Geometry.Plane checkPlane = new Autodesk.AutoCAD.Geometry.Plane(plane.PointOnPlane, plane.Normal);
                            ecs = checkPlane.GetCoordinateSystem();
                        }
                        if (ent is Wipeout) {
                            Autodesk.AutoCAD.Geometry.CoordinateSystem3d rasterOrientation = (ent as Wipeout).Orientation;
                            Autodesk.AutoCAD.Geometry.Plane plane = new Autodesk.AutoCAD.Geometry.Plane(rasterOrientation.Origin, rasterOrientation.Zaxis.GetNormal());
                            ecs = plane.GetCoordinateSystem();
                        }

                    }

                    tr.Commit();
                }
            }
            return ecs;
        }

        public GripTypeEnum PointType { get; set; }
    }

    /// <summary>
    /// Move grip drawn as a square turned by angle, filled and then outlined in the border color.
    /// </summary>
    public class FormatMoveGripClass : FormatGripClass {
        double angle;
        public FormatMoveGripClass(Autodesk.AutoCAD.Geometry.Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type) {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels) {
            Point3dCollection PtsCol = new Point3dCollection();
            PtsCol = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(PtsCol);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(PtsCol);
            return true;

        }
    }




}
