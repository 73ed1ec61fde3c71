#if (nanoCAD)
	using HostMgd.ApplicationServices;
#else
using Autodesk.AutoCAD.ApplicationServices;
#endif
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class RevisionMarkTransformOverruleClass : TransformOverrule
    {
        public static RevisionMarkTransformOverruleClass Instance = new RevisionMarkTransformOverruleClass();

        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline)
                {
                    Polyline polyline = (Polyline)_ent;
                    RevisionMarkClass ms = new RevisionMarkClass();
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyRevisionMark))
                    {
                        if (XDataClass.XDataRead(polyline, out ms))
                        {
                            List<Entity> obj;
                            ms.GetEntities(polyline, out obj);
                            foreach (Entity ent in obj)
                            {
                                ent.Color = _ent.Color;
                                ent.Layer = _ent.Layer;
                                if (ent is DBText)
                                {
                                    DBText text = (DBText)ent;
                                    if (text.TextString != "null")
                                    {
                                        _ents.Add(ent);
                                    }
                                }
                                else
                                {
                                    _ents.Add(ent);
                                }
                            }
                            return;
                        }
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }

    public class RevisionMarkGripOverruleClass : GripOverrule
    {
        public static RevisionMarkGripOverruleClass Instance = new RevisionMarkGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline polyline = (Polyline)entity;
            RevisionMarkClass ms = new RevisionMarkClass();
            if (polyline.NumberOfVertices > 0)
            {
                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyRevisionMark))
                {
                    if (XDataClass.XDataRead(polyline, out ms))
                    {
                        RevisionMarkMoveGripClass grip = new RevisionMarkMoveGripClass(polyline.StartPoint, 0, GripTypeEnum.MainStart);
                        grips.Add(grip);
                        RevisionMarkMoveGripClass grip1 = new RevisionMarkMoveGripClass(polyline.EndPoint, 0, GripTypeEnum.MainEnd);
                        grips.Add(grip1);
                        return;
                    }
                }
            }
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
            {
                return;
            }
            Polyline polyline = (Polyline)_ent;
            RevisionMarkClass ms = new RevisionMarkClass();
            RevisionMarkGripClass grip = grips[0] as RevisionMarkGripClass;
            if (grip != null)
            {
                if (polyline.NumberOfVertices > 0)
                {
                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyRevisionMark))
                    {
                        if (XDataClass.XDataRead(polyline, out ms))
                        {
                            foreach (RevisionMarkGripClass markGrip in grips)
                            {
                                switch (markGrip.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        polyline.SetPointAt(0, SupportClass.Point3dTo2d(polyline.GetPoint3dAt(0) + offset));
                                        break;
                                    case GripTypeEnum.MainEnd:
                                        polyline.SetPointAt(1, SupportClass.Point3dTo2d(polyline.GetPoint3dAt(1) + offset));
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }

    public class RevisionMarkGripClass : GripData
    {
        public GripTypeEnum PointType { get; set; }

        public RevisionMarkGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d result = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        // If the entity is planar, use it
                        if (ent.IsPlanar)
                        {
                            Plane plane = ent.GetPlane();
                            Plane afplane = new Plane(plane.PointOnPlane, plane.Normal);
                            result = afplane.GetCoordinateSystem();
                        }

                        // Use the wipeout orientation
                        if (ent is Wipeout)
                        {
                            CoordinateSystem3d cs = (ent as Wipeout).Orientation;
                            Plane plane = new Plane(cs.Origin, cs.Zaxis.GetNormal());
                            result = plane.GetCoordinateSystem();
                        }
                    }
                    tr.Commit();
                }
            }

            return result;
        }
    }

    public class RevisionMarkMoveGripClass : RevisionMarkGripClass
    {
        double angle;

        public RevisionMarkMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection plCol = new Point3dCollection();
            plCol = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, this.GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(plCol);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(plCol);

            return true;
        }
    }
}
