using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс перезаписи отрисовки обозначения отверстия
    /// </summary>
    public class HoleFillingDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// Конструктор для правила - устанавливает фильтр для получения событий вокруг правила
        /// </summary>
        public HoleFillingDrawOverruleClass()
        {
            // The XData filter means WorldDraw only receives objects carrying this application's
            // registered data.
            SetXDataFilter(ConstantClass.RegAppName);
        }
        /// <summary>
        /// Констуктор для синглтона
        /// </summary>
        public static HoleFillingDrawOverruleClass Instance = new HoleFillingDrawOverruleClass();
        /// <summary>
        /// Переписывание метода рисовния для получения связанных объектов
        /// </summary>
        /// <param name="_d"></param>
        /// <param name="_wd"></param>
        /// <returns></returns>
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Circle)
            {
                Circle CLObj = (Circle)_d;          //получение ссылки на объект
                if (XDataClass.IsEntHasXData(CLObj, XDataClass.XDataKeyHoleFilling))
                {
                    HoleFillingClass Inst = new HoleFillingClass();     //получение метаданных объекта
                    if (XDataClass.XDataRead(CLObj, out Inst))
                    {
                        // Related entities are read by position, so the list order must be: outer
                        // circle, optional thread arc, four lines, then one hatch per enabled
                        // quadrant in order 1 to 4. Any other order causes an invalid cast or
                        // index error.
                        int LocalCounter = 0;                           //счетчик правильности получения
                        List<Entity> HoleEntityList;
                        Inst.GetEntities(CLObj, out HoleEntityList);    //получение списка связанных объектов с отверстием
                        var SaveColor = _wd.SubEntityTraits.TrueColor;  //save current color
                        _wd.SubEntityTraits.TrueColor = CLObj.EntityColor;  //очередной объект выводится цветом основной окружности   
                        // An empty list returns false before the saved colour is restored, so the
                        // changed colour remains on the traits.
                        if (HoleEntityList.Count == 0)
                        {
                            return false;
                        }
                        //отрисовка окружности вокруг отверстия
                        Circle outerCircle = (Circle)HoleEntityList[LocalCounter];
                        outerCircle.WorldDraw(_wd);
                        LocalCounter++;
                        //отрисовка окружности резьбы при ее наличии
                        if (Inst.Thread)
                        {
                            // The arc is only present in the list when Thread is set; skipping
                            // this step would shift every later index.
                            Arc threadArc = (Arc)HoleEntityList[LocalCounter];
                            threadArc.WorldDraw(_wd);
                            LocalCounter++;
                        }
                        //отрисовка перпендикулярных линий
                        Line line1 = (Line)HoleEntityList[LocalCounter];
                        line1.WorldDraw(_wd);
                        LocalCounter++;
                        Line line2 = (Line)HoleEntityList[LocalCounter];
                        line2.WorldDraw(_wd);
                        LocalCounter++;
                        Line line3 = (Line)HoleEntityList[LocalCounter];
                        line3.WorldDraw(_wd);
                        LocalCounter++;
                        Line line4 = (Line)HoleEntityList[LocalCounter];
                        line4.WorldDraw(_wd);
                        LocalCounter++;
                        if (Inst.Quardant1)
                        {
                            Hatch hatch = (Hatch)HoleEntityList[LocalCounter];
                            hatch.WorldDraw(_wd);
                            LocalCounter++;
                        }
                        if (Inst.Quardant2)
                        {
                            Hatch hatch = (Hatch)HoleEntityList[LocalCounter];
                            hatch.WorldDraw(_wd);
                            LocalCounter++;
                        }
                        if (Inst.Quardant3)
                        {
                            Hatch hatch = (Hatch)HoleEntityList[LocalCounter];
                            hatch.WorldDraw(_wd);
                            LocalCounter++;
                        }
                        if (Inst.Quardant4)
                        {
                            Hatch hatch = (Hatch)HoleEntityList[LocalCounter];
                            hatch.WorldDraw(_wd);
                            LocalCounter++;
                        }

                        // The colour is restored so that geometry drawn after this marking is not
                        // tinted by it.
                        _wd.SubEntityTraits.TrueColor = SaveColor;              //восстанавливаем цвет перед прорисовкой
                        // This is called only while the circle is open for write, to refresh the graphics after an edit.
                        if (CLObj.IsWriteEnabled) CLObj.RecordGraphicsModified(true);                     //обновление отрисовки
                        return true;
                    }
                }
            }
            // Circles without hole data, or whose data cannot be read, are drawn normally.
            return base.WorldDraw(_d, _wd);
        }
    }
}
