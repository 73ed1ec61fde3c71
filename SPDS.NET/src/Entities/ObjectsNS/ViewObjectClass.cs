/*
 * Holds the three text properties of the view object type (prefix, name and sheet number) and
 * returns a view entity's matching value by property id. Each descriptor records its id and the
 * integer of the object type. GetValue uses the same ids 0, 1 and 2 as case labels and returns the
 * entity's stored strings unchanged.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class ViewObjectClass : BaseObjectClass
    {
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public ViewObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            // Enum to integer; for example, if the type's underlying value were 7, all three
            // descriptors would carry 7.
            Int32 objid = Convert.ToInt32(_type);
            p_props = new System.Collections.Generic.List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, propsLang.Prefix, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, propsLang.Name, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, objid, propsLang.SheetNumber, PropertyUnitTypeEnum.String)
            };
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
        public string GetValue(ViewClass _ent, Polyline _pline, int _propid, string _prec)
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
                // Any other id, including a negative one, yields an empty string.
                default: { return ""; }
            }
        }
    }
}
