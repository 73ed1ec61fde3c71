using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

using SPDS.NET;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс грипа вращения
    /// </summary>
    public class HoleFillingRotatingGripClass : HoleFillingGripClass
    {
        /// <summary>
        /// Угол
        /// </summary>
        private double angle = 0;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="_point">Точка расположения грипа</param>
        /// <param name="_angle">Угол для перерзета точек</param>
        /// <param name="_type">Тип грипа</param>
        public HoleFillingRotatingGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            //Запоминаем точку
            base.GripPoint = _point;

            // The type is stored both here and in the base constructor.
            this.PointType = _type;

            // The angle is stored but ViewportDraw does not use it. GripRotate receives only the
            // point.
            angle = _angle;
        }

        /// <summary>
        /// Переопределение метода Viewport
        /// </summary>
        /// <param name="_wd">Объект записи параметров отрисовки</param>
        /// <param name="_entid">Id объекта на котором расположен грип</param>
        /// <param name="_type">Тип отрисовки</param>
        /// <param name="_imageGripPoint">Точка для перемещения</param>
        /// <param name="_gripSizeInPixels">Размер грипа</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            //Инициализ
            Point3dCollection col = new Point3dCollection();
            // GripRotate fills both collections through out: col is the small polygon and col2 is
            // the large one.
            Point3dCollection col2 = new Point3dCollection();

            //Компановка грипа
            GripGeometryClass.GripRotate(_wd, _entid, _gripSizeInPixels, base.GripPoint, out col, out col2);

            //Заливаем маломый треугольник
            _wd.SubEntityTraits.FillType = FillType.FillAlways;

            //Создание полигона
            _wd.Geometry.Polygon(col);

            //Заливаем большой
            _wd.SubEntityTraits.FillType = FillType.FillAlways;

            //Создание полигона
            _wd.Geometry.Polygon(col2);

            //Цвета аутлайна
            _wd.SubEntityTraits.FillType = FillType.FillNever;

            // Both polygons are filled first, then both are outlined in BorderColor. That color
            // stays set afterwards.
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;

            //Обрисовка аутлайном
            _wd.Geometry.Polygon(col);

            // Outlining the second polygon repeats the same traits.
            _wd.SubEntityTraits.FillType = FillType.FillNever;

            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;

            _wd.Geometry.Polygon(col2);

            return true;
        }
    }
}
