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
    public class SectionGripOverruleClass : GripOverrule
    {
        public static SectionGripOverruleClass Instance = new SectionGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline polyline = (Polyline)entity;
            SectionClass section = new SectionClass();
            if (polyline.NumberOfVertices > 1)
            {
                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeySection))
                {
                    if (XDataClass.XDataRead(polyline, out section))
                    {
                        int cntrGP = 0;
                        for (int i = 0; i < polyline.NumberOfVertices; i++)
                        {
                            SectionMoveGripClass grip = new SectionMoveGripClass(polyline.GetPoint3dAt(i), GripTypeEnum.MainStart);
                            grips.Add(grip);
                        }
                        if (polyline.NumberOfVertices > 2)
                        {
                            for (int i = 0; i < polyline.NumberOfVertices; i++)
                            {
                                Point3d rgPoint = new Point3d(polyline.GetPoint3dAt(i).X - 2, polyline.GetPoint3dAt(i).Y + 2, polyline.GetPoint3dAt(i).Z);
                                SectionRemoveGripClass removeGrip = new SectionRemoveGripClass(rgPoint, 0, GripTypeEnum.Remove);
                                grips.Add(removeGrip);
                            }
                        }
                        for (int i = 0; i < polyline.NumberOfVertices - 1; i++)
                        {
                            Point3d p1 = polyline.GetPoint3dAt(i);
                            Point3d p2 = polyline.GetPoint3dAt(i + 1);
                            Point3d addGripPoint = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
                            SectionAddGripClass addGrip = new SectionAddGripClass(addGripPoint, 0, GripTypeEnum.Add);
                            grips.Add(addGrip);
                        }

                        List<Entity> objects;
                        section.GetEntities(polyline, out objects);

                        Polyline arrow1 = (Polyline)objects[cntrGP]; cntrGP++;
                        Line line1 = (Line)objects[cntrGP]; cntrGP++;
                        Hatch hatch1 = (Hatch)objects[cntrGP]; cntrGP++;
                        DBText text1 = (DBText)objects[cntrGP];
                        if (text1.TextString != "null")
                        {
                            SectionMoveGripClass grip = new SectionMoveGripClass(text1.Position, GripTypeEnum.Point1);
                            grips.Add(grip);

                            SectionMirrorGripClass mirrorGrip = new SectionMirrorGripClass(line1.EndPoint, 0, GripTypeEnum.Mirror);
                            grips.Add(mirrorGrip);
                        }
                        cntrGP++;
                        DBText text11 = (DBText)objects[cntrGP];
                        cntrGP++;

                        Polyline arrow2 = (Polyline)objects[cntrGP]; cntrGP++;
                        Line line2 = (Line)objects[cntrGP]; cntrGP++;
                        Hatch hatch2 = (Hatch)objects[cntrGP]; cntrGP++;
                        DBText text2 = (DBText)objects[cntrGP];
                        if (text2.TextString != "null")
                        {
                            SectionMoveGripClass grip = new SectionMoveGripClass(text2.Position, GripTypeEnum.Point2);
                            grips.Add(grip);

                            SectionMirrorGripClass mirrorGrip = new SectionMirrorGripClass(line2.EndPoint, 0, GripTypeEnum.Mirror);
                            grips.Add(mirrorGrip);
                        }
                        cntrGP++;
                        DBText text21 = (DBText)objects[cntrGP];
                        cntrGP++;

                        if (polyline.NumberOfVertices > 2)
                        {
                            for (int i = 1; i < polyline.NumberOfVertices - 1; i++)
                            {
                                Polyline polyline1 = (Polyline)objects[cntrGP]; cntrGP++;
                            }
                        }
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
            Line line2 = new Line(polyline.GetPoint3dAt(0), polyline.GetPoint3dAt(1));
            SectionClass section = new SectionClass();
            SectionGripClass grip = grips[0] as SectionGripClass;
            if (grip != null)
            {
                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeySection))
                {
                    if (XDataClass.XDataRead(polyline, out section))
                    {
                        #region Общий цикл
                        if (polyline.NumberOfVertices > 1)
                        {
                            foreach (SectionGripClass sectionGrip in grips)
                            {
                                switch (sectionGrip.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        for (int i = 0; i < polyline.NumberOfVertices; i++)
                                        {
                                            if (polyline.GetPoint3dAt(i).X == sectionGrip.GripPoint.X)
                                            {
                                                if (polyline.GetPoint3dAt(i).Y == sectionGrip.GripPoint.Y)
                                                {
                                                    polyline.SetPointAt(i, SupportClass.Point3dTo2d(sectionGrip.GripPoint + offset));
                                                    break;
                                                }
                                            }
                                        }
                                        break;

                                    case GripTypeEnum.Point1:
                                        section.X1 += offset.X;
                                        section.Y1 += offset.Y;
                                        XDataClass.XDataUpdate(ref polyline, section);
                                        break;

                                    case GripTypeEnum.Point2:
                                        section.X2 += offset.X;
                                        section.Y2 += offset.Y;
                                        XDataClass.XDataUpdate(ref polyline, section);
                                        break;

                                    case GripTypeEnum.Add:
                                        for (int i = 0; i < polyline.NumberOfVertices - 1; i++)
                                        {
                                            Point3d p1 = polyline.GetPoint3dAt(i);
                                            Point3d p2 = polyline.GetPoint3dAt(i + 1);
                                            Point3d addGripPoint = new Point3d((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
                                            if (addGripPoint.X == sectionGrip.GripPoint.X)
                                            {
                                                if (addGripPoint.Y == sectionGrip.GripPoint.Y)
                                                {
                                                    polyline.AddVertexAt(i + 1, SupportClass.Point3dTo2d(sectionGrip.GripPoint + offset), 0, 0, 0);
                                                    break;
                                                }
                                            }
                                        }
                                        break;

                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }

    }

    public class SectionGripClass : GripData
    {
        public GripTypeEnum PointType { get; set; }

        public SectionGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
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

    public class SectionMoveGripClass : SectionGripClass
    {
        public SectionMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double angle = 0;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (Equals(typeof(Polyline), ent.GetType()))
                {
                    Polyline pl = (Polyline)ent;
                    Line line2 = new Line(pl.GetPoint3dAt(0), pl.GetPoint3dAt(1));
                    angle = line2.Angle;
                }
                tr.Commit();
            }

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

    public class SectionAddGripClass : SectionGripClass
    {
        public SectionAddGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection plCol = new Point3dCollection();
            plCol = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, this.GripPoint);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(plCol);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(plCol);

            return true;
        }
    }

}
