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
    /// Класс перезаписи ручек для полилиний фрагментов
    /// </summary>
    public class FragmentGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// Констуртор
        /// </summary>
        public static FragmentGripOverruleClass Instance = new FragmentGripOverruleClass();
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
            // The cast throws if this overrule is ever applied to anything other than a Polyline,
            // so registration must restrict it to that class.
            Polyline PL = (Polyline)entity; //получение ссылки на получленную полилинию
            FragmentMarkClass Inst = new FragmentMarkClass(); //переменная для хранения типовых метаданных
            //проверка является ли полилиния именно полилинией фрагмента
            if (PL.NumberOfVertices > 0 && XDataClass.IsEntHasXData(PL, XDataClass.XDataKeyFragment) && XDataClass.XDataRead(PL, out Inst))
            {
                List<Entity> GripEntityList;
                Inst.GetEntities(PL, out GripEntityList); //получение коллекции связанных объектов
                //создание ручек для основной полилинии
                FragmentMoveGripClass Grip0 = new FragmentMoveGripClass(PL.StartPoint, GripTypeEnum.MainStart);
                // Grip order matters: MoveGripPointsAt maps MainStart to vertex 0 and MainEnd to
                // vertex 1, so only the first two vertices are editable.
                grips.Add(Grip0);
                FragmentMoveGripClass Grip1 = new FragmentMoveGripClass(PL.EndPoint, GripTypeEnum.MainEnd);
                grips.Add(Grip1);
                foreach (Entity Ment in GripEntityList)
                {
                    //создание ручки для номера фрагмента
                    if (Ment is DBText)
                    {
                        // A clone is measured so that zeroing the rotation does not modify the
                        // label stored in the drawing.
                        DBText TextObj = (DBText)Ment.Clone();
                        double Angle = TextObj.Rotation;
                        // Extents are taken with rotation zero so the box centre is the centre of
                        // the unrotated text. For example, a box from (0,0) to (10,2) gives (5,1),
                        // which is then rotated about Position back to the real angle.
                        TextObj.Rotation = 0;
                        Point3d MinPoint = TextObj.GeometricExtents.MinPoint;
                        Point3d MaxPoint = TextObj.GeometricExtents.MaxPoint;
                        Point3d Point = new Point3d((MaxPoint.X + MinPoint.X) / 2, (MaxPoint.Y + MinPoint.Y) / 2, (MaxPoint.Z + MinPoint.Z) / 2);
                        // Rotating the centre around the insertion point places the grip on the
                        // visible middle of the rotated label.
                        Point = Point.TransformBy(Matrix3d.Rotation(Angle, Vector3d.ZAxis, TextObj.Position));
                        FragmentMoveGripClass Grip2 = new FragmentMoveGripClass(Point, GripTypeEnum.Text1);
                        grips.Add(Grip2);
                        TextObj.Rotation = Angle;
                    }
                }
            }
            else
            {   //если полилиния не является полилинией фрагмента - то обрабатывается она как обычно
                // Polylines without fragment data keep the standard grips.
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
            // With no grips there is nothing to move, and First() below would throw on an empty
            // collection.
            if (grips.Count == 0)
                return;
            Polyline PL = (Polyline)_ent;
            FragmentMarkClass Inst = new FragmentMarkClass(); //создание экземпляра типового интерфейса 
            // Only the first grip is type-checked. The foreach cast below assumes every grip in
            // the set is a FragmentGripClass, so mixing with standard grips would throw.
            FragmentGripClass GripEnt = grips.First() as FragmentGripClass;
            if (GripEnt != null)
            {
                if (PL.NumberOfVertices > 0 && XDataClass.IsEntHasXData(PL, XDataClass.XDataKeyFragment) && XDataClass.XDataRead(PL, out Inst))
                {
                    foreach (FragmentGripClass GripNode in grips)
                    {
                        //заполнение соответствующего свойства в методанных полилинии значением смещения
                        switch (GripNode.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                // Only the X and Y of the offset survive the conversion to a 2D
                                // vertex, so a Z drag is dropped.
                                PL.SetPointAt(0, SupportClass.Point3dTo2d(PL.GetPoint3dAt(0) + offset));
                                break;
                            case GripTypeEnum.MainEnd:
                                PL.SetPointAt(1, SupportClass.Point3dTo2d(PL.GetPoint3dAt(1) + offset));
                                break;
                            case GripTypeEnum.Text1:
                                // The label position lives in the metadata, not in an entity, so
                                // it must be written back with XDataUpdate for the move to
                                // persist.
                                Inst.Point4 = new Vector2d(Inst.Point4.X + offset.X, Inst.Point4.Y + offset.Y);
                                XDataClass.XDataUpdate(ref PL, Inst);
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
    }
    /// <summary>
    /// Класс ручки для фрагментов
    /// </summary>
    public class FragmentGripClass : GripData
    {
        /// <summary>
        /// Конструктор ручки для фрагмента
        /// </summary>
        /// <param name="_point">координаты отрисовки</param>
        /// <param name="_type">тип точки ручки</param>
        public FragmentGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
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
                            // Rebuilding the plane from point and normal alone drops the entity's
                            // own in-plane axes, leaving axes derived from the normal only.
                            Plane GripPlaneClear = new Plane(GripPlane.PointOnPlane, GripPlane.Normal);
                            result = GripPlaneClear.GetCoordinateSystem();
                        }
                        // A Wipeout overrides the planar result with its own orientation.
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
    public class FragmentMoveGripClass : FragmentGripClass
    {
        /// <summary>
        /// Констуртор 
        /// </summary>
        /// <param name="_point">координаты отрисовки</param>
        /// <param name="_type">тип точки ручки</param>
        public FragmentMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            // The base constructor already sets these, so these assignments repeat the same
            // values.
            this.GripPoint = _point;
            PointType = _type;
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
            // Zero angle is kept when the owner is not exactly a Polyline, so the grip square is
            // drawn unrotated.
            double ImpostAngle = 0;
            //получение размера квадрата ручки в текущих единицах чертежа
            Database dwg = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction Tr = new OpenCloseTransaction())
            {
                Entity Ent = (Entity)Tr.GetObject(_entid, OpenMode.ForRead);
                // An exact type match is used here, so classes derived from Polyline are not
                // treated as fragments.
                if (Object.Equals(typeof(Polyline), Ent.GetType()))
                {
                    Polyline PL = (Polyline)Ent;        //поиск длины грани полилинии
                    // The temporary Line only provides the angle of the first segment, and the
                    // grip square is turned to match it.
                    Line Lin = new Line(PL.GetPoint3dAt(0), PL.GetPoint3dAt(1));
                    ImpostAngle = Lin.Angle;           //для прямоугольника считаем только угол, так как
                    //он рисуется самостоятельно согласно его размерам

                }
                Tr.Commit();
            }
            Point3dCollection PtColl = new Point3dCollection();     //колекция точек для рисоания грани ручки
            PtColl = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, this.GripPoint, ImpostAngle);
            // The square is drawn twice: first filled, then as an outline in the border colour.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;     //цвет заливки
            _wd.Geometry.Polygon(PtColl);                   //отрисока полигона для грани ручки
            _wd.SubEntityTraits.FillType = FillType.FillNever;      //цвет линии грани ручки
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(PtColl);
            return true;
        }
    }
}
