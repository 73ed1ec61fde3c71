using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsInterface;

using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Autodesk.AutoCAD.EditorInput;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс перезаписи ручек для обозначений отверстий
    /// </summary>
    public class HoleFillingGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// Создание ручек
        /// </summary>
        /// <param name="entity">рисуемый примитив</param>
        /// <param name="grips">коллеция ручек</param>
        /// <param name="curViewUnitSize">размер единицы текущего вида</param>
        /// <param name="gripSize">размер ручек в экранных пикселах</param>
        /// <param name="curViewDir">текущее направление взгляда камеры</param>
        /// <param name="bitFlags">флаги, являющиеся комбинацией битовых флагов GetGripPointsFlags</param>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The cast throws for non-Circle entities, so registration must restrict this overrule
            // to circles.
            Circle CL = (Circle)entity; //получение ссылки на полученную окружность
            HoleFillingClass Inst = new HoleFillingClass(); //переменная для хранения типовых метаданных
            //проверка является ли окружность обозначением отверстия
            if (XDataClass.IsEntHasXData(CL, XDataClass.XDataKeyHoleFilling) && XDataClass.XDataRead(CL, out Inst))
            { 
                double UserAnnoScale = 1;
                if (Inst.Anno)
                    UserAnnoScale = SupportClass.GetOverallScale();
                // The grip distance combines the annotation scale, used only when Anno is set,
                // with the user scale. For example, radius 5, overall scale 2 and user scale 1.5
                // put the right grip 15 units from the centre.
                UserAnnoScale *= Inst.UserScale;
                List<Entity> GripEntityList;
                Inst.GetEntities(CL, out GripEntityList);
                //создание ручек для центра отверстия
                Point3d Pt1 = CL.Center;
                HoleFillingMoveGripClass Grip0 = new HoleFillingMoveGripClass(Pt1,
                    Inst.Rotation,
                    GripTypeEnum.MainStart);
                grips.Add(Grip0);
                //создание ручек к правой точке отверстия
                Point3d Pt2 = new Point3d(Pt1.X + CL.Radius * UserAnnoScale, Pt1.Y, Pt1.Z);
                HoleFillingMoveGripClass Grip1 = new HoleFillingMoveGripClass(Pt2,
                    Inst.Rotation,
                    GripTypeEnum.MainEnd);
                grips.Add(Grip1);
                //создание ручек контура отверстия для обозначений
                Point3d Pt3 = new Point3d(Pt1.X + CL.Radius * UserAnnoScale, Pt1.Y + CL.Radius * UserAnnoScale, Pt1.Z);
                // The selection grip and the rotation grip sit at opposite diagonal corners of the
                // scaled bounding square.
                HoleFillingSelectionGripClass Grip2 = new HoleFillingSelectionGripClass(Pt3,
                    Math.PI,
                    GripTypeEnum.Selector);
                grips.Add(Grip2);
                Point3d Pt4 = new Point3d(Pt1.X - CL.Radius * UserAnnoScale, Pt1.Y - CL.Radius * UserAnnoScale, Pt1.Z);
                HoleFillingRotatingGripClass Grip3 = new HoleFillingRotatingGripClass(Pt4,
                    Math.PI,
                    GripTypeEnum.Rotating);
                grips.Add(Grip3);
            }
            else
            {   //если окружность не является обозначением отверстия - то обрабатывается она как обычно
                base.GetGripPoints(entity, grips,
                curViewUnitSize, gripSize,curViewDir, bitFlags);
            }
        }
        /// <summary>
        /// Перемещение ручек
        /// </summary>
        /// <param name="_ent">рисуемый объект</param>
        /// <param name="grips">коллекция ручек</param>
        /// <param name="offset">вектор смещения относительно начальной точки обработки (точка захвата ручки)</param>
        /// <param name="bitFlags"></param>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
                return;
            Circle CL = (Circle)_ent;
            HoleFillingClass Inst = new HoleFillingClass();         //создание экземпляра типового интерфейса 
            // Only the first grip is checked. The cast in the foreach assumes every grip is a
            // HoleFillingGripClass.
            HoleFillingGripClass GripEnt = grips.First() as HoleFillingGripClass;
            if (GripEnt != null)
            {
                if (XDataClass.IsEntHasXData(CL, XDataClass.XDataKeyHoleFilling) && XDataClass.XDataRead(CL, out Inst))
                {
                    foreach (HoleFillingGripClass GripNode in grips)
                    {
                        double UserAnnoScale = 1;
                        if (Inst.Anno)
                            UserAnnoScale = SupportClass.GetOverallScale();
                        UserAnnoScale *= Inst.UserScale;
                        HoleFillingGripClass Grip = GripNode;
                        //перемещение всех объектов ручек в соответствии с действием перетаскивания
                        switch (Grip.PointType)
                        {
                            case GripTypeEnum.MainStart: 
                                // Moving the centre changes only the circle itself; the metadata
                                // is not rewritten in this branch.
                                CL.Center += offset;
                                break;
                            case GripTypeEnum.MainEnd: 
                                // The radius is divided by the scale so that the stored radius
                                // stays unscaled. For example, dragging to 15 units away with a
                                // scale of 3 stores a radius of 5.
                                CL.Radius = CL.Center.DistanceTo(Grip.GripPoint + offset) / UserAnnoScale;
                                XDataClass.XDataUpdate(ref CL,Inst);
                                break;
                            //в случае наличия ручки вращения изменяем касательно поворота для стрелок
                            case GripTypeEnum.Rotating:
                                // The reference line points from the origin toward the lower-left
                                // rotation grip direction, (-R,-R), and is then turned by the
                                // current rotation.
                                Line LeftArrLine = new Line(new Point3d(0, 0, 0),
                                    new Point3d(-1 * CL.Radius * UserAnnoScale, -1 * CL.Radius * UserAnnoScale, 0));
                                LeftArrLine.TransformBy(Matrix3d.Rotation(Inst.Rotation,
                                    Vector3d.ZAxis, LeftArrLine.StartPoint));
                                double Ro1 = LeftArrLine.Angle;
                                LeftArrLine.EndPoint = new Point3d(LeftArrLine.EndPoint.X + offset.X,
                                    LeftArrLine.EndPoint.Y + offset.Y,LeftArrLine.EndPoint.Z + offset.Z);
                                // The angle change produced by moving the line end by the offset
                                // is added to the previous rotation value.
                                Inst.Rotation += LeftArrLine.Angle - Ro1;
                                XDataClass.XDataUpdate(ref CL, Inst);
                                break;
                        }
                    }
                }
            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
        /// <summary>
        /// Констуртор для синглтона
        /// </summary>
        public static HoleFillingGripOverruleClass Instance = new HoleFillingGripOverruleClass();
    }
    /// <summary>
    /// Класс ручки для отверстий
    /// </summary>
    public class HoleFillingGripClass : GripData
    {
        /// <summary>
        /// Конструктор ручки для отверстия
        /// </summary>
        /// <param name="_point">координаты отрисовки</param>
        /// <param name="_type">тип точки ручки</param>
        public HoleFillingGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            this.GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Тип ручки
        /// </summary>
        public GripTypeEnum PointType { get; set; }
        /// <summary>
        /// Получение системы координат объекта
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {

            // World XY is the fallback when the id is null or the object is not an Entity.
            CoordinateSystem3d result = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction T = new OpenCloseTransaction())
                {
                    Entity ent = T.GetObject(entityId, OpenMode.ForRead) as Entity; //получение объекта
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            //для плоских объектов получение его мировой плоскости 
                            Plane GripPlane = ent.GetPlane();
                            // Only the point and normal are kept, so the in-plane axes come from
                            // the normal rather than from the entity.
                            Plane GripPlaneClear = new Plane(GripPlane.PointOnPlane, GripPlane.Normal);
                            result = GripPlaneClear.GetCoordinateSystem();
                        }
                        if (ent is Wipeout)
                        {

                            CoordinateSystem3d csg = (ent as Wipeout).Orientation;
                            Plane GripPlane = new Plane(csg.Origin, csg.Zaxis.GetNormal());
                            result = GripPlane.GetCoordinateSystem();
                        }
                    }
                    T.Commit();
                }
            }

            return result;
        }
    }
    /// <summary>
    /// Ручка для перемещения
    /// </summary>
    public class HoleFillingMoveGripClass : HoleFillingGripClass
    {
        private double angle;
        /// <summary>
        /// Констуртор 
        /// </summary>
        /// <param name="_point">координаты отрисовки</param>
        /// <param name="_angle">угол поворота ручки</param>
        /// <param name="_type">тип точки ручки</param>
        public HoleFillingMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            this.GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        /// <summary>
        /// Рисование ручки
        /// </summary>
        /// <param name="_wd">контекст отрисовки</param>
        /// <param name="_entid">id объекта - владельца ручки</param>
        /// <param name="_type">как отрисовывается ручка</param>
        /// <param name="_imageGripPoint">точка изображения ручки</param>
        /// <param name="_gripSizeInPixels">размер в пикселах</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection PtColl = new Point3dCollection();     //колекция точек для рисоания грани ручки
            // The square is rotated by the angle supplied at construction, which for move grips is
            // the marking's Rotation.
            PtColl = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, this.GripPoint, angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;     //цвет заливки
            _wd.Geometry.Polygon(PtColl);                   //отрисока полигона для грани ручки
            _wd.SubEntityTraits.FillType = FillType.FillNever;      //цвет линии грани ручки
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(PtColl);
            return true;
        }
    }
}
