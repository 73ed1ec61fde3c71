namespace SPDS.NET.Entities
{
    #region Using directives

    using System.Collections.Generic;

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.ApplicationServices.Core;

    #endregion


    /// <summary>
    /// Класс перегрузки трансформации для полилинии - зоны прокладки
    /// </summary>
    public class AllocationRangeTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// Функция перегрузки взрыва-расчленения 
        /// </summary>
        /// <param name="_ent">Объект-контейнер</param>
        /// <param name="_ents">Объкты внутри объекта-контейнера</param>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            // Only a real EXPLODE command replaces the polyline with its parts; other explode
            // requests, and polylines without readable zone xdata, get the base explode.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc.CommandInProgress == "EXPLODE")
            {
                if ((_ent as Polyline) != null)
                {
                    Polyline polyline = _ent as Polyline;

                    AllocationRangeClass ar = new AllocationRangeClass();

                    if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyAllocationRange))
                    {
                        if (XDataClass.XDataRead(polyline, out ar))
                        {
                            List<Entity> entlist;

                            ar.GetEntities(polyline, out entlist);

                            foreach (Entity ent in entlist)
                            {
                                // The exploded parts take the container's color and layer, so they
                                // look the same once they stand alone.
                                ent.Color = _ent.Color;

                                ent.Layer = _ent.Layer;

                                if (ent is DBText)//Текст не выводим, если не задан - null
                                {
                                    DBText text = ent as DBText;

                                    // A text whose string is "null" marks a label that was never
                                    // set, so it is left out.
                                    if(text.TextString != "null")
                                        _ents.Add(ent);
                                }
                                else
                                {
                                    _ents.Add(ent);
                                }
                            }
                            return;
                        }
                    }
                }
            }
            base.Explode(_ent, _ents);
        }

        /// <summary>
        /// Эксземпляр класса
        /// </summary>
        public static AllocationRangeTransformOverruleClass Instance = new AllocationRangeTransformOverruleClass();
    }

}
