using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;

using SPDS.NET.Entities;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс для подключения к событию Трансформации, которое тригерится при использоании EXPLODE
    /// </summary>
    public class LevelMarkTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// Экземпляр класса
        /// </summary>
        public static LevelMarkTransformOverruleClass Instance = new LevelMarkTransformOverruleClass();

        /// <summary>
        /// Переопределение метода Explode, выставляем при вызове команды EXPLODE
        /// </summary>
        /// <param name="_ent">Объект</param>
        /// <param name="_ents">Колекция объектов</param>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            // This overrule is used only for the EXPLODE command.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            //Проверяем текущую команду
            if (doc.CommandInProgress == "EXPLODE" && _ent is Polyline)
            {
                // For other commands, other entity types or polylines without mark data,
                // base.Explode is called.
                Polyline pl = (Polyline)_ent;
                LevelMarkClass mkData = new LevelMarkClass();

                //Проверка и чтение
                if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyLevelMark) && XDataClass.XDataRead(pl, out mkData))
                {
                    //Инициализ
                    List<Entity> ents;

                    //Получение сущностей
                    mkData.GetEntities(pl, out ents);

                    //Перебор
                    foreach (Entity ent in ents)
                    {
                        //Установка свойств
                        ent.Color = _ent.Color;

                        // Each part takes the marker's color and layer, so the exploded objects
                        // keep how the marker looked.
                        ent.Layer = _ent.Layer;

                        if (ent is DBText) 
                        { 
                            DBText t = (DBText)ent; 
                            // Texts holding "null" are left out, matching what WorldDraw draws.
                            if(t.TextString!="null") _ents.Add(ent);
                        }

                        else _ents.Add(ent);
                    }
                    return;
                }
            }
            base.Explode(_ent, _ents);
        }
    }
}
