using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс для перемещения точек полилинии - Маркера уровня
    /// </summary>
    public class LevelMarkMoveGripClass : LevelMarkGripClass
    {
        /// <summary>
        /// Угол
        /// </summary>
        private double angle = 0;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="_point">Точка для вставки</param>
        /// <param name="_angle">Угол для ротации грипа</param>
        /// <param name="_type">Тип грипа</param>
        public LevelMarkMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            //Запоминаем точку
            base.GripPoint = _point;

            // The type is stored both here and in the base constructor.
            this.PointType = _type;

            // The angle is passed to GripSquare so the square can be drawn rotated. All current
            // callers pass 0.
            angle = _angle;
        }

        /// <summary>
        /// Переопределении метода Viewport
        /// </summary>
        /// <param name="_wd">Окно записи</param>
        /// <param name="_entid">Id объекта грипа</param>
        /// <param name="_type">Тип отрисовки</param>
        /// <param name="_imageGripPoint">Точка вставки</param>
        /// <param name="_gripSizeInPixels">Размер грипа</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            //Создаем колекцию точек
            Point3dCollection p3dcol = new Point3dCollection();

            //Получаем точки грипа
            p3dcol = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, base.GripPoint, angle);

            // The square is filled in the current color first.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;

            _wd.Geometry.Polygon(p3dcol);

            // The second pass outlines the square in BorderColor, and that color stays set
            // afterwards.
            _wd.SubEntityTraits.FillType = FillType.FillNever;

            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;

            _wd.Geometry.Polygon(p3dcol);

            return true;
        }
    }
}
