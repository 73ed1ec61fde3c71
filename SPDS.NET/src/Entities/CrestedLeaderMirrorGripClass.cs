using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс обработки грипа зеркального разворота выносного элемента
    /// </summary>
    public class CrestedLeaderMirrorGripClass : CrestedLeaderGripClass
    {
        private Double angle;
        private Autodesk.AutoCAD.DatabaseServices.Polyline pline;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_point">Позиция</param>
        /// <param name="_angle">Угол поворота грипа в радианах</param>
        /// <param name="_type">Тип</param>
        public CrestedLeaderMirrorGripClass(Autodesk.AutoCAD.Geometry.Point3d _point,
            Double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Переопределить клик для грипа
        /// </summary>
        /// <param name="_entid">Id примитива</param>
        /// <param name="contextFlags">Флаг контекста</param>
        /// <returns></returns>
        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip
            (Autodesk.AutoCAD.DatabaseServices.ObjectId _entid,
            Autodesk.AutoCAD.DatabaseServices.GripData.Context contextFlags)
        {
            // Получаем полилинию выносного элемента
            Autodesk.AutoCAD.DatabaseServices.Entity ent;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = new OpenCloseTransaction())
            {
                // Opened for write but only read; the flip is written through the reopened object
                // below.
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                tr.Commit();
            }
            if (ent is Polyline)
            {
                pline = ent as Polyline;
                CrestedLeaderClass cl = new CrestedLeaderClass();
                // Если возможно прочитать XData примитива
                if (XDataClass.XDataRead(pline, out cl))
                {
                    var ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (var tr = new OpenCloseTransaction())
                    {
                        var pline_r = tr.GetObject(_entid, OpenMode.ForWrite) as Polyline;

                        // Any value other than Left becomes Left, so repeated clicks alternate
                        // between the two sides.
                        if (cl.Orientation == OrientationSideEnum.Left)
                            cl.Orientation = OrientationSideEnum.Rigth;
                        else cl.Orientation = OrientationSideEnum.Left;

                        // Only Orientation changes; the other stored fields are written back
                        // unchanged.
                        XDataClass.XDataUpdate(ref pline_r, cl);

                        tr.Commit();
                    }
                }
            }
            // New grip points are requested because flipping the side moves the grips.
            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// Переопределить отрисовку для грипа
        /// </summary>
        /// <param name="_wd">Контекст окружения</param>
        /// <param name="_entid">Id примитива</param>
        /// <param name="_type">Тип отрисовки</param>
        /// <param name="_imageGripPoint">Дополнительные опции</param>
        /// <param name="_gripSizeInPixels">Размер грипа в пикселях</param>
        /// <returns>Выполненная пометка для перерисовки</returns>
        public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw _wd,
            Autodesk.AutoCAD.DatabaseServices.ObjectId _entid,
            Autodesk.AutoCAD.DatabaseServices.GripData.DrawType _type,
            Nullable<Autodesk.AutoCAD.Geometry.Point3d> _imageGripPoint, int _gripSizeInPixels)
        {
            // Создаем коллекцию точек, которые нам нужны
            Point3dCollection point_collection1 = new Point3dCollection();
            // GripMirror fills both collections through ref; the mirror sign is drawn as two
            // separate polygons.
            Point3dCollection point_collection2 = new Point3dCollection();
            // Вершины двухстороннего объекта на позицию грипа
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out point_collection1, out point_collection2);
            // Отрисовываем залитый двухсторонний объект
            _wd.SubEntityTraits.FillType = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
            // Both polygons are filled before either is outlined, so neither outline is covered by
            // the other shape's fill.
            _wd.Geometry.Polygon(point_collection1);
            _wd.Geometry.Polygon(point_collection2);
            // Отрисовываем границу двухстороннего объекта
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(point_collection1);
            _wd.Geometry.Polygon(point_collection2);
            return true;
        }
    }
}
