/*
 * Lists the four properties of the section object type and converts a section entity's values into
 * strings for each property id. Prefix, name and sheet are returned as stored text, while the
 * direction enum is turned into one of two localized phrases. The numeric ids passed to the
 * descriptors in the constructor are the ones GetValue switches on, so both places must change
 * together.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class SectionObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Captured before the base constructor runs. Both the descriptor labels and the direction
        /// phrases in GetValue are read from this one object.
        /// </summary>
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public SectionObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            Int32 objid = Convert.ToInt32(_type);
            p_props = new System.Collections.Generic.List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, propsLang.Prefix, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, propsLang.Name, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, objid, propsLang.SheetNumber, PropertyUnitTypeEnum.String),
                new BasePropertyClass(3, objid, propsLang.SectionDirection, PropertyUnitTypeEnum.String)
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
        public string GetValue(SectionClass _ent, Polyline _pline, int _propid, string _prec)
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
                        // Only LeftToRight and RightToLeft have labels, and any other direction
                        // value reaches default and yields an empty string. Every branch returns,
                        // so control never leaves the outer case.
                        switch (_ent.Direction)
                        {
                            default: { return ""; }
                            case LeftRightSideEnum.LeftToRight: { return propsLang.LeftToRight; }
                            case LeftRightSideEnum.RightToLeft: { return propsLang.RightToLeft; }
                        }
                    }
                // An id outside 0 to 3 gives an empty string rather than an error.
                default: { return ""; }
            }
        }
    }
}
