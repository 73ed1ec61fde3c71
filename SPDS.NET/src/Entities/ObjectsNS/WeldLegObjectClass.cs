/*
 * Gives the weld leg object type a single linear property and returns a weld leg's leg length as
 * text for property id 0. The descriptor id 0 set in the constructor is the only case GetValue
 * answers, and any other id yields an empty string.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class WeldLegObjectClass : BaseObjectClass
    {
        private LanguageWeldLegClass lang = MainClass.lang.WeldLeg;
        
        public WeldLegObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            Int32 objid = Convert.ToInt32(_type);
            p_props = new System.Collections.Generic.List<BasePropertyClass>();
            // Built with Add rather than a collection initializer; the result is the same
            // one-element list.
            p_props.Add(new BasePropertyClass(0, objid, lang.CatLen, PropertyUnitTypeEnum.Linear));
        }
        /// <summary>
        /// Возвращает список всех доступных для данного типа объекта
        /// свойств (используется для создания перечня свойств в
        /// палитре свойств)
        /// </summary>
        public override System.Collections.Generic.List<BasePropertyClass> Props
        {
            get { return p_props; }
        }
        private System.Collections.Generic.List<BasePropertyClass> p_props;
        /// <summary>
        /// Возвращает значение свойства для метода extended_data
        /// </summary>
        public string GetValue(WeldLegClass ent, Polyline pline, int propid, string prec)
        {
            switch (propid)
            {
                case 0: //property1.1
                    {
                        // prec is passed as the format string for the length value.
                        return ent.CathLen.ToString(prec);
                    }
                // Every id except 0 lands here and gets an empty string.
                default: { return ""; }
            }
        }
    }
}
