using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс точки грипа Марки уровня
    /// </summary>
    public class LevelMarkGripClass : GripData
    {
        /// <summary>
        /// Свойство - тип точки
        /// </summary>
        public GripTypeEnum PointType { get; set;}

        /// <summary>
        /// Конструктоор
        /// </summary>
        /// <param name="_point">Точка</param>
        /// <param name="_type">Тип точки</param>
        public LevelMarkGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base()
        {
            //Запоминаем точку
            this.GripPoint = _point;

            // Subclasses set PointType again after this constructor runs.
            this.PointType = _type;
        }

        /// <summary>
        /// Метод получения МСК для объекта
        /// </summary>
        /// <param name="entityId">Id сущности</param>
        /// <returns>Возвращает МСК объекта</returns>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            //Инициализ
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            // A null id gives the world XY system at the origin.
            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    // The entity is opened read-only, inside its own transaction, so this works
                    // whether or not another transaction is active.
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);

                    if (ent != null)
                    {

                        //Проверка на совместимость
                        if (ent.IsPlanar)
                        {
                            //Создание плоскости
                            Plane plane = ent.GetPlane();

                            // The plane is rebuilt from a point and the normal, so the X and Y
                            // axes of the returned system are the ones Plane derives from that
                            // normal.
                            Plane newPlane = new Plane(plane.PointOnPlane, plane.Normal);

                            //Получаем координатную систему для получения элемента
                            ecs = newPlane.GetCoordinateSystem();
                        }

                        //Если объект вайпут
                        if (ent is Wipeout)
                        {
                            //Получение решетки
                            Wipeout wp = ent as Wipeout;

                            // For a wipeout, its orientation is used instead of the planar result.
                            // This branch runs after the planar check and overrides it.
                            CoordinateSystem3d csn = wp.Orientation;

                            //Создаем плаие
                            Plane plane = new Plane(csn.Origin, csn.Zaxis.GetNormal());

                            //Получаем МСК
                            ecs = plane.GetCoordinateSystem();
                        }
                    }

                    // Commit closes the entity. Only the values are returned.
                    tr.Commit();
                }
            }

            // If the entity is neither planar nor a wipeout, the world XY system is returned.
            return ecs;
        }

    }
}
