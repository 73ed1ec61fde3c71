using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс позволяет при явном расчлененении примитива (не гриппом в ручном режиме) получать 
    /// из метаданных связанные с примитивами объекты
    /// </summary>
    public class HoleFillingTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// Конструктор для синглтона
        /// </summary>
        public static HoleFillingTransformOverruleClass Instance = new HoleFillingTransformOverruleClass();
        /// <summary>
        /// функция расчленения примитива
        /// </summary>
        /// <param name="_ent">расчленяемый объект</param>
        /// <param name="_ents">объекты, получаемые в результате выполнение (передаются по ссылке)</param>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            Document Doc = Application.DocumentManager.MdiActiveDocument;       //ссылка на активный документ
            // The related objects are only produced during the EXPLODE command; in any other
            // context the base explode is used.
            if (Doc.CommandInProgress == "EXPLODE" && _ent is Circle)           //проверка типа команды и типа расчлененного примитива
            {
                Circle CL = (Circle)_ent;                                       //получение ссылки на рисуемый объект
                HoleFillingClass Inst = new HoleFillingClass();                 //получение экземпляра метаданных
                //проверка объекта на наличие обозначения отверстия
                if (XDataClass.IsEntHasXData(CL, XDataClass.XDataKeyHoleFilling) && XDataClass.XDataRead(CL, out Inst))
                {
                    List<Entity> HoleEntityList;
                    Inst.GetEntities(CL, out HoleEntityList);               //получение списка связанных объектов
                    foreach (Entity ent in HoleEntityList)
                    {
                        // The parts take the colour and layer of the source circle so the exploded
                        // result looks the same as the marking.
                        ent.Color = _ent.Color;
                        ent.Layer = _ent.Layer;
                        //for hole lable - check is not null
                        if (ent is DBText)
                        {
                            DBText DBT = (DBText)ent;
                            // Labels whose text is the literal word "null" mark an absent label
                            // and are not emitted.
                            if (DBT.TextString != "null")
                            {
                                _ents.Add(ent);
                            }
                        }
                        else
                        {
                            _ents.Add(ent);
                        }
                    }
                    return;
                }
            }

            base.Explode(_ent, _ents);
        }
    }
}
