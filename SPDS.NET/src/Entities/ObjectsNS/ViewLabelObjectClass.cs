/*
 * Describes the four properties of the view label object type and returns a view label's values as
 * strings keyed by property id. Prefix, name and sheet are handled as in the section and view
 * classes. A fourth, boolean property is turned into text by SupportClass.BoolToString. Descriptor
 * ids set in the constructor must match the switch cases in GetValue.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class ViewLabelObjectClass : BaseObjectClass
    {
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public ViewLabelObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            Int32 objid = Convert.ToInt32(_type);
            p_props = new System.Collections.Generic.List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, propsLang.Prefix, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, propsLang.Name, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, objid, propsLang.SheetNumber, PropertyUnitTypeEnum.String),
                new BasePropertyClass(3, objid, propsLang.View2, PropertyUnitTypeEnum.String)
            };
        }
        /// <summary>
        /// Возвращает список всех доступных для данного типа объекта
        /// свойств (используется для создания перечня свойств в
        /// палитре свойств)
        /// </summary>
        public override System.Collections.Generic.List<BasePropertyClass> Props
        {
            // The list built in the constructor is returned itself, not a copy.
            get { return p_props; }
        }
        private System.Collections.Generic.List<BasePropertyClass> p_props;
        /// <summary>
        /// Возвращает значение свойства для метода extended_data
        /// </summary>
        public string GetValue(ViewLabelClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0: //property1.1
                    {
                        return _ent.NamePrefix;
                    }
                case 1: //property2.1
                    {
                        return _ent.Name;
                    }
                case 2: //property3.1
                    {
                        return _ent.Sheet;
                    }
                case 3: //property4.1
                    {
                        // The flag is converted by SupportClass.BoolToString rather than by a
                        // language label, so its wording depends on that helper.
                        return SupportClass.BoolToString(_ent.View2);
                    }
                // Ids other than 0 to 3 return an empty string.
                default: { return ""; }
            }
        }
    }
}
