using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.UI;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// GripData class, handling the grip points on the entity
    /// </summary>
    public class AxisLineGridGripClass : GripData
    {
        /// <summary>
        /// Constructor of base grip class
        /// </summary>
        /// <param name="_point">end point for grip data</param>
        /// <param name="_type">grip type value</param>
        public AxisLineGridGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            // The base constructor already sets the grip point and type, and each subclass
            // constructor sets them again with the same values.
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// grip point type
        /// </summary>
        public GripTypeEnum PointType { get; set; }
        /// <summary>
        /// Method, returning coordinate system for inner objects containg
        /// </summary>
        /// <param name="entityId">object for transformation matrix</param>
        /// <returns></returns>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // The default is the world system (origin, X, Y), which is returned when the id is
            // null or the entity is neither planar nor a Wipeout.
            CoordinateSystem3d ecs = new CoordinateSystem3d(
                                        Point3d.Origin,                    
                                        Vector3d.XAxis,
                                        Vector3d.YAxis);
            if (!entityId.IsNull)
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            // The plane is rebuilt from its point and normal alone, so the
                            // returned axes come from the Plane constructor and not from the
                            // entity's own in-plane direction.
                            Plane plane = ent.GetPlane();
                            Plane plane1 = new Plane(plane.PointOnPlane, plane.Normal);
                            ecs = plane1.GetCoordinateSystem();
                        }
                        // This check runs after the planar one, so for a Wipeout its raster
                        // orientation replaces any plane found above.
                        if (ent as Wipeout != null)
                        {
                            // The origin and normal are taken from the image orientation; the
                            // in-plane axes again come from the new Plane.
                            CoordinateSystem3d wcs = (ent as Wipeout).Orientation;
                            Plane plane2 = new Plane(wcs.Origin, wcs.Zaxis.GetNormal());
                            ecs = plane2.GetCoordinateSystem();
                        }

                    }
                    // The transaction is committed even though it only reads, which ends it
                    // normally instead of aborting it.
                    tr.Commit();
                }
            return ecs;
        }

    }

    /// <summary>
    /// Class, handling Move Grip for AxisLineGrid entity 
    /// </summary>
    public class AxisLineGridMoveGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            double _ang = 0.0;
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity) tr.GetObject(_entid, OpenMode.ForRead);
                // The exact-type test means only a plain Polyline sets the angle; any other
                // entity, including a subclass of Polyline, leaves the grip square unrotated at 0
                // radians.
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pln = (Polyline) ent;
                    // The grip turns with the first polyline segment, so the polyline needs at
                    // least two vertices here; for vertices (0,0) and (10,10) the angle is π/4.
                    Line ln = new Line(pln.GetPoint3dAt(0), pln.GetPoint3dAt(1));
                    _ang = ln.Angle;
                }
                tr.Commit();
            }
            Point3dCollection _ptc = new Point3dCollection();
            // The square is built from the grip size in pixels, the grip point and the angle, so
            // it keeps its screen size and follows the grid's direction.
            _ptc = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, _ang);
            // The filled polygon is drawn first in the current color; the outline is drawn next in
            // the border color so it lies on top of the fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            // The border color is set after the fill so that it applies only to the outline pass.
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }

    }

    /// <summary>
    /// Class, handling MoveMid Grip for AxisLineGrid entity
    /// </summary>
    public class AxisLineGridMoveMidGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            double _ang = 0.0;
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pln = (Polyline)ent;
                    Line ln = new Line(pln.GetPoint3dAt(0), pln.GetPoint3dAt(1));
                    _ang = ln.Angle;
                }
                tr.Commit();
            }
            Point3dCollection _ptc = new Point3dCollection();
            // The mid grip uses a rectangle aligned with the first segment, unlike the square used
            // for the move grip.
            _ptc = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }
    }

    /// <summary>
    /// Class, handling Vertical MoveMid Grip for AxisLineGrid entity
    /// </summary>
    public class AxisLineGridVertMoveMidGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridVertMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            double _ang = 0.0;
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pln = (Polyline)ent;
                    Line ln = new Line(pln.GetPoint3dAt(0), pln.GetPoint3dAt(1));
                    // The rectangle is turned a quarter turn from the first segment; for a segment
                    // at 0 radians it is drawn at π/2, crosswise to the horizontal mid grip.
                    _ang = ln.Angle + Math.PI / 2;

                }
                tr.Commit();
            }
            Point3dCollection _ptc = new Point3dCollection();
            _ptc = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }
    }

    /// <summary>
    /// Class, handling StretchStart grip for AxisLineGrid entity
    /// </summary>
    public class AxisLineGridStretchStartGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridStretchStartGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            double _ang = 0.0;
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pln = (Polyline)ent;
                    Line ln = new Line(pln.GetPoint3dAt(0), pln.GetPoint3dAt(1));
                    _ang = ln.Angle;
                }
                tr.Commit();
            }
            Point3dCollection _ptc = new Point3dCollection();
            // The start triangle is turned +90° from the first segment; for a segment at 0 radians
            // it is drawn at π/2, the opposite of the end grip's -π/2.
            _ptc = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang + Math.PI * 0.5);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }
    }


    /// <summary>
    /// Class, handling StretchEnd Grip for AxisLineGrid entity
    /// </summary>
    public class AxisLineGridStretchEndGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridStretchEndGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            double _ang = 0.0;
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pln = (Polyline)ent;
                    Line ln = new Line(pln.GetPoint3dAt(0), pln.GetPoint3dAt(1));
                    _ang = ln.Angle;
                }
                tr.Commit();
            }
            Point3dCollection _ptc = new Point3dCollection();
            // The end triangle is turned -90° from the first segment, mirroring the start grip's
            // +90°.
            _ptc = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang - Math.PI * 0.5);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }
    }

    /// <summary>
    /// Class, handling Vertical Grip for AxisLineGrid entity
    /// </summary>
    public class AxisLineGridVertStretchStartGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridVertStretchStartGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            double _ang = 0.0;
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pln = (Polyline)ent;
                    Line ln = new Line(pln.GetPoint3dAt(0), pln.GetPoint3dAt(1));
                    _ang = ln.Angle;
                }
                tr.Commit();
            }
            Point3dCollection _ptc = new Point3dCollection();
            // The vertical start triangle is turned a half turn from the first segment; for a
            // segment at π/4 it is drawn at -3π/4, opposite to the vertical end grip.
            _ptc = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang - Math.PI);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }
    }

    /// <summary>
    /// Class, handling Vertical StretchEnd Grip for AxisLineGrid entity
    /// </summary>
    public class AxisLineGridVertStretchEndGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridVertStretchEndGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            double _ang = 0.0;
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline) == ent.GetType())
                {
                    Polyline pln = (Polyline)ent;
                    Line ln = new Line(pln.GetPoint3dAt(0), pln.GetPoint3dAt(1));
                    _ang = ln.Angle;
                }
                tr.Commit();
            }
            Point3dCollection _ptc = new Point3dCollection();
            // The vertical end triangle keeps the first segment's angle unchanged, half a turn
            // from the vertical start grip.
            _ptc = GripGeometryClass.GripTriangle(_wd, _entid, _gripSizeInPixels, GripPoint, _ang);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }
    }
}
