/*
 * Defines the grips shown on area-marker polylines and how each one draws itself.
 * AreaMarkerGripClass stores a grip point and a type tag, which the grip overrule switches on. The
 * move grip draws a rotated filled square, and the remove grip draws a minus sign. The remove grip
 * also acts on its own: when it turns hot, it deletes the matching point from the marker's XData,
 * recalculates the stored area, and drops straight back to warm, so no drag follows.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Base grip for area markers. PointType decides which branch of the overrule's move logic
    /// handles it.
    /// </summary>
    public class AreaMarkerGripClass : GripData
    {
        public AreaMarkerGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        // Import grip type of the grip
        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// Adjust 2d UCS relative to the passed in entity.
        /// </summary>
        /// <param name="entityId">the objectId of the entity whose plane will be transformed into UCS</param>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // World XY at the origin is returned for a null id, or for an entity that is neither
            // planar nor a wipeout.
            CoordinateSystem3d csdECS = new CoordinateSystem3d(Point3d.Origin,
                                                               Vector3d.XAxis,
                                                               Vector3d.YAxis
                                        );

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction octr = new OpenCloseTransaction())
                {
                    Entity entity = (Entity)octr.GetObject(entityId, OpenMode.ForRead);
                    if (entity != null)
                    {
                        if (entity.IsPlanar)
                        {
                            Plane plane = entity.GetPlane();
                            Plane newPlane = new Plane(plane.PointOnPlane, plane.Normal);
                            csdECS = newPlane.GetCoordinateSystem();
                        }

                        // A wipeout's own orientation overrides the plane result from above.
                        if (entity is Wipeout)
                        {
                            CoordinateSystem3d imgCsd = ((Wipeout)entity).Orientation;
                            Plane wipeOutPlane = new Plane(imgCsd.Origin, imgCsd.Zaxis.GetNormal());
                            csdECS = wipeOutPlane.GetCoordinateSystem();
                        }
                    }

                    octr.Commit();
                }
            }

            return csdECS;
        }
    }

    /// <summary>
    /// Square grip for the marker's start point and for its border vertices; angle rotates the
    /// square.
    /// </summary>
    public class AreaMarkerMoveGripClass : AreaMarkerGripClass
    {
        private double angle;

        public AreaMarkerMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        // Override the viewport draw of the grip point
        public override bool ViewportDraw(
            Autodesk.AutoCAD.GraphicsInterface.ViewportDraw _wd,
            ObjectId _entid,
            DrawType _type,
            Point3d? _imageGripPoint,
            int _gripSizeInPixels
        )
        {
            Point3dCollection pts = new Point3dCollection();

            // new GripGeometryClass
            pts = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            // A filled pass in the current trait color, then an outline pass in BorderColor over
            // the same points.
            _wd.SubEntityTraits.FillType
                = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType
                = Autodesk.AutoCAD.GraphicsInterface.FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);

            return true;
        }
    }

    public class AreaMarkerRemoveGripClass : AreaMarkerGripClass
    {
        private double angle;
        /// <summary>
        /// Set in OnHotGrip to the polyline whose grip was clicked.
        /// </summary>
        private Polyline pline;

        public AreaMarkerRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Trigger on hot grip event
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            // The first transaction only fetches the entity so its type can be tested. The
            // document is locked around each transaction because the objects are opened for write.
            Entity ent;
            ApplicationServices.Document doc
                = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (doc.LockDocument())
            using (OpenCloseTransaction octr = new OpenCloseTransaction())
            {
                ent = (Entity)octr.GetObject(_entid, OpenMode.ForWrite);
                octr.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                AreaMarkerClass item = new AreaMarkerClass();
                using (doc.LockDocument())
                using (OpenCloseTransaction octr = new OpenCloseTransaction())
                {
                    // The polyline is opened again in a second transaction so its XData can be
                    // changed and committed.
                    Polyline _pline = (Polyline)octr.GetObject(_entid, OpenMode.ForWrite);
                    if (XDataClass.XDataRead(_pline, out item))
                    {
                        for (int i = 0; i < item.Points.Count; i++)
                        {
                            Point3d p = item.Points[i];
                            // Remove grips are placed 2 units right and 2 units up from their
                            // point, so the point to delete is the one exactly (2,2) below and to
                            // the left of this grip. Example: the point (10,5) has its remove grip
                            // at (12,7).
                            if (p.X + 2 == GripPoint.X)
                            {
                                if (p.Y + 2 == GripPoint.Y)
                                {
                                    // Only the first match is removed. Remove grips exist only
                                    // when there are more than three points, so at least three
                                    // points remain.
                                    item.Points.RemoveAt(i);
                                    // The area is taken from a temporary polyline through the
                                    // remaining points. It is stored as an invariant-culture
                                    // string, so the decimal separator does not depend on the
                                    // locale.
                                    Polyline test = new Polyline();
                                    foreach (Point3d testPoint in item.Points)
                                    {
                                        test.AddVertexAt(test.NumberOfVertices, SupportClass.Point3dTo2d(testPoint), 0, 0, 0);
                                    }
                                    item.TotalArea = test.Area.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    XDataClass.XDataUpdate(ref _pline, item);
                                    octr.Commit();
                                    // GripHotToWarm ends the grip action at once, so no drag
                                    // follows the click.
                                    return ReturnValue.GripHotToWarm;
                                }
                            }
                        }
                    }
                    // When no point matches, the transaction commits with no change.
                    octr.Commit();
                }
            }
            return ReturnValue.GripHotToWarm;
        }

        // Override the viewport draw of the grip point
        public override bool ViewportDraw(
            Autodesk.AutoCAD.GraphicsInterface.ViewportDraw _wd,
            ObjectId _entid,
            DrawType _type,
            Point3d? _imageGripPoint,
            int _gripSizeInPixels
        )
        {
            // GripMinus returns a minus-shaped outline at the grip point with no rotation. It is
            // drawn filled and then bordered, like the square grips.
            Point3dCollection pts = new Point3dCollection();

            // new GripGeometryClass
            pts = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);

            _wd.SubEntityTraits.FillType
                = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            _wd.SubEntityTraits.FillType
                = Autodesk.AutoCAD.GraphicsInterface.FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);

            return true;
        }
    }
}
