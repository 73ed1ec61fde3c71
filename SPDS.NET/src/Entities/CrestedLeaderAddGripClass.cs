using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;
using System;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс обработки добавления грипа точки для выносного элемента
    /// </summary>
    public class CrestedLeaderAddGripClass : CrestedLeaderGripClass
    {
        /// <summary>
        /// Stored but not used by ViewportDraw below, which draws the plus shape without a
        /// rotation.
        /// </summary>
        private Double angle;
        private Autodesk.AutoCAD.DatabaseServices.Polyline pline;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="_point">Позиция грипа</param>
        /// <param name="_angle">Угол поворота знака</param>
        /// <param name="_type">Тип грипа</param>
        public CrestedLeaderAddGripClass(Autodesk.AutoCAD.Geometry.Point3d _point,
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
            // Определяем язык пользователя
            SPDS.NET.Language.LanguageClass language = new SPDS.NET.Language.LanguageClass();
            // Получаем полилинию выносного элемента
            Autodesk.AutoCAD.DatabaseServices.Entity ent;
            var db = Application.DocumentManager.MdiActiveDocument.Database;
            using (var tr = new OpenCloseTransaction())
            {
                // Opened for write only to read XData after the transaction ends; the actual
                // update reopens the entity below.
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
                        // The entity is reopened for write in a fresh transaction so XDataUpdate
                        // changes a live object rather than the closed one above.
                        var pline_r = tr.GetObject(_entid, OpenMode.ForWrite) as Polyline;

                        PromptPointOptions pt_opt = new PromptPointOptions(language.CrestedLeader.AddArrow);
                        pt_opt.AllowNone = false;
                        // The rubber band runs from the polyline's end point to the cursor while
                        // the user picks the new arrow target.
                        pt_opt.BasePoint = pline.EndPoint;
                        pt_opt.UseBasePoint = true;
                        pt_opt.UseDashedLine = true;
                        var result = ed.GetPoint(pt_opt);
                        // On cancel or any non-OK status the transaction is disposed without
                        // Commit, so no point is added and the grip just turns warm.
                        if (result.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;
                        // The point is appended as 2D, so Z is dropped. There is no check for
                        // duplicates, so picking the same spot twice stores it twice.
                        cl.ArrowPoints.Add(pline.GetPoint2dAt(0).GetVectorTo(SupportClass.Point3dTo2d(result.Value)));
                        XDataClass.XDataUpdate(ref pline_r, cl);
                        tr.Commit();
                    }
                }
            }
            // Asks the host to rebuild the grips so a handle for the new arrow appears. This is
            // also returned when the entity is not a polyline or its XData cannot be read.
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
            Point3dCollection point_collection = new Point3dCollection();
            // Вершины двухстороннего объекта на позицию грипа
            point_collection = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, GripPoint);
            // Отрисовываем залитый двухсторонний объект
            _wd.SubEntityTraits.FillType = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
            _wd.Geometry.Polygon(point_collection);
            // Отрисовываем границу двухстороннего объекта
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(point_collection);
            return true;
        }
    }
}
