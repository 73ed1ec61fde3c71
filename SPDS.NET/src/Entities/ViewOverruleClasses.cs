/*
 * Makes polylines that carry view data draw and explode as the set of entities that data
 * describes, and supplies the grips used to edit them. The draw overrule only sees objects with
 * extended data under the plugin's registered application name. For a polyline with readable view
 * data, it draws each entity from ViewClass.GetEntities in the polyline's color and skips texts
 * whose string is "null". During the EXPLODE command, the transform overrule hands the same
 * entities to the caller, each given the polyline's color and layer. ViewGripClass holds the point
 * and type shared by the move and add grips, which draw a rotated square and a plus sign.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Language;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class ViewDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// One shared instance; creating it applies the extended data filter.
        /// </summary>
        public static ViewDrawOverruleClass Instance = new ViewDrawOverruleClass();

        public ViewDrawOverruleClass()
        {
            // Limits the overrule to objects carrying extended data under this registered
            // application name.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline)
            {
                Polyline pl = (Polyline)_d;
                if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyView))
                {
                    ViewClass vw = new ViewClass();
                    if (XDataClass.XDataRead(pl, out vw))
                    {
                        List<Entity> entities;
                        vw.GetEntities(pl, out entities);

                        // Saves the current color so it can be restored once the view entities
                        // have been drawn in the polyline's color.
                        EntityColor clr = _wd.SubEntityTraits.TrueColor;

                        _wd.SubEntityTraits.TrueColor = pl.EntityColor;

                        foreach (Entity ent in entities)
                        {
                            if (ent is DBText)
                            {
                                DBText txt = (DBText)ent;
                                // A text whose string is the literal "null" is not drawn.
                                if (txt.TextString != "null")
                                {
                                    txt.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                ent.WorldDraw(_wd);
                            }
                        }
                        _wd.SubEntityTraits.TrueColor = clr;

                        // The base drawing is not called here, so only the view entities appear in
                        // place of the polyline. Polylines without readable view data fall through
                        // to the base drawing below.
                        return true;
                    }
                }
            }
            return base.WorldDraw(_d, _wd);
        }
    }

    public class ViewTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// One shared instance of the transform overrule.
        /// </summary>
        public static ViewTransformOverruleClass Instance = new ViewTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Other explode requests, non-polylines and polylines without readable view data are
            // passed to the base explode.
            if (doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                Polyline pl = (Polyline)_ent;
                ViewClass vw = new ViewClass();
                if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyView))
                {
                    if (XDataClass.XDataRead(pl, out vw))
                    {
                        List<Entity> entities;
                        vw.GetEntities(pl, out entities);
                        foreach (Entity ent in entities)
                        {
                            // Each entity takes the polyline's color and layer; a text reading
                            // "null" is left out, as in drawing.
                            ent.Color = _ent.Color;
                            ent.Layer = _ent.Layer;
                            if (ent is DBText)
                            {
                                DBText txt = (DBText)ent;
                                if (txt.TextString != "null")
                                {
                                    _ents.Add(ent);
                                }
                            }
                            else
                            {
                                _ents.Add(ent);
                            }
                        }
                        // Returning here skips the base explode, so the result holds only the view
                        // entities.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }

    public class ViewGripClass : GripData
    {
        public ViewGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Returns the world coordinate system when the id is null or the entity is neither planar
        /// nor a wipeout. A planar entity gets the coordinate system of a plane through its plane
        /// point with its normal. A wipeout then replaces that with a plane built from its own
        /// orientation's origin and Z axis.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d csWCS = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction trans = new OpenCloseTransaction())
                {
                    Entity entity = (Entity)trans.GetObject(entityId, OpenMode.ForRead);
                    if (entity != null)
                    {
                        if (entity.IsPlanar)
                        {
                            Plane pl = entity.GetPlane();

                            Plane pl2 = new Plane(pl.PointOnPlane, pl.Normal);

                            csWCS = pl2.GetCoordinateSystem();
                        }

                        if (entity is Wipeout)
                        {
                            CoordinateSystem3d planeCS = (entity as Wipeout).Orientation;

                            Plane pl = new Plane(planeCS.Origin, planeCS.Zaxis.GetNormal());

                            csWCS = pl.GetCoordinateSystem();
                        }

                    }
                    trans.Commit();
                }
            }
            return csWCS;
        }
        /// <summary>
        /// Grip role, set by the constructors of this class and its subclasses.
        /// </summary>
        public GripTypeEnum PointType { get; set; }
    }

    public class ViewMoveGripClass : ViewGripClass
    {
        public ViewMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double Ang = 0.0d;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                Entity _ent = (Entity)trans.GetObject(_entid, OpenMode.ForRead);

                // Only an object whose type is exactly Polyline gives an angle; any other type
                // leaves the square unrotated at 0.
                if (object.Equals(typeof(Polyline), _ent.GetType()))
                {
                    Polyline pl = (Polyline)_ent;
                    // The square follows the direction of the first segment: vertices (0,0) and
                    // (0,5) give an angle of π/2. This reads vertices 0 and 1.
                    Line l1 = new Line(pl.GetPoint3dAt(0), pl.GetPoint3dAt(1));
                    Ang = l1.Angle;
                }
                trans.Commit();
            }

            Point3dCollection res = new Point3dCollection();

            // GripSquare returns the square outline at GripPoint, sized from the grip's pixel size
            // and rotated by Ang.
            res = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, Ang);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(res);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(res);
            return true;
        }
    }

    public class ViewAddGripClass : ViewGripClass
    {
        /// <summary>
        /// Sets GripPoint and PointType again after the base constructor.
        /// </summary>
        public ViewAddGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection res = new Point3dCollection();

            // GripPlus returns the outline of the plus sign around GripPoint, which is drawn
            // filled and then outlined in the border color.
            res = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, GripPoint);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(res);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(res);
            return true;
        }
    }
}
