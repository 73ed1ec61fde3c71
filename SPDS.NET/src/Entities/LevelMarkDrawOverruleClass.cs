using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Entities;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс переопределения отрисовки для "Марки уровня"
    /// </summary>
    public class LevelMarkDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// Конструктор переопределения
        /// </summary>
        public LevelMarkDrawOverruleClass()
        {
            //Подключаем переопределение
            this.SetXDataFilter(ConstantClass.RegAppName);
        }

        /// <summary>
        /// Экземпляр класса
        /// </summary>
        public static LevelMarkDrawOverruleClass Instance = new LevelMarkDrawOverruleClass();

        /// <summary>
        /// Переопределение рисовательного метода - WorldDraw
        /// </summary>
        /// <param name="_d">Объект</param>
        /// <param name="_wd">Окно отрисовки</param>
        /// <returns>Истина</returns>
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            //Проверка
            if (_d is Polyline)
            {
                // Only polylines that carry level-mark xdata get custom drawing. Everything else
                // falls through to the base WorldDraw.
                Polyline marker = (Polyline)_d;

                //Проверка наличия расширенных данных
                if (XDataClass.IsEntHasXData(marker, XDataClass.XDataKeyLevelMark))
                {
                    LevelMarkClass mkData = new LevelMarkClass();

                    //Чтение
                    if (XDataClass.XDataRead(marker, out mkData))
                    {
                        //Инициализ
                        List<Entity> ents;

                        //Получение сущностей
                        mkData.GetEntities(marker, out ents);

                        // The current color is saved so the marker's own color can be used for its
                        // parts and then put back.
                        EntityColor ec = _wd.SubEntityTraits.TrueColor;

                        // The parts are built in memory and are not database-resident, so they are
                        // drawn in the marker's color.
                        _wd.SubEntityTraits.TrueColor = marker.EntityColor;

                        foreach (Entity en in ents)
                        {
                            if (en is DBText)
                            {
                                DBText t = (DBText)en;

                                // A text whose string is exactly "null" is skipped. The literal
                                // "null" marks a label that should not be drawn.
                                if (t.TextString != "null") t.WorldDraw(_wd);
                            }
                            else en.WorldDraw(_wd);

                        }

                        // The saved color is restored so later drawing in this context is not
                        // tinted.
                        _wd.SubEntityTraits.TrueColor = ec;

                        // The polyline's graphics are flagged as modified only when it is open for write.
                        if (marker.IsWriteEnabled) marker.RecordGraphicsModified(true);

                        // Returning true without calling base means the polyline's own segments
                        // are not drawn; only the built parts are shown.
                        return true;
                    }
                }
            }

            // Polylines without readable level-mark xdata are drawn as usual.
            return base.WorldDraw(_d, _wd);
        }
    }
}
