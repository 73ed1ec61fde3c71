/*
 * Declares the three properties a positional mark exposes and renders a mark's value for a given
 * property id as a string. Ids 0 to 2 given in the constructor are the case labels GetValue
 * switches on, so adding a property needs both a descriptor and a case with the same id. Shape
 * names and property labels come from the positional mark language section captured when the
 * instance is constructed.
 */
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
using System;
using System.Collections.Generic;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class PositionalMarkObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Set before the base constructor runs, and read both for descriptor labels and for the
        /// shape names in GetValue.
        /// </summary>
        private LanguagePositionalMarkClass lang = MainClass.lang.PositionalMark;
        public PositionalMarkObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            Int32 objid = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, lang.TextValue, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, lang.Shape, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, objid, lang.Size, PropertyUnitTypeEnum.Linear)
            };
        }
        /// <summary>
        /// Возвращает список всех доступных для данного типа объекта
        /// свойств (используется для создания перечня свойств в
        /// палитре свойств)
        /// </summary>
        public override List<BasePropertyClass> Props
        {
            get { return p_props; }
        }
        private List<BasePropertyClass> p_props;
        /// <summary>
        /// Возвращает значение свойства для метода extended_data
        /// </summary>
        public string GetValue(PositionalMarkClass _ent, Circle _circle, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0: //property1.1
                    {
                        return _ent.TextValue;
                    }
                case 1: //property2.1
                    {
                        // Maps each of the three known shapes to its localized name. Any other
                        // shape value falls to default and gives an empty string, and every branch
                        // returns, so the outer case cannot fall through.
                        switch (_ent.Shape)
                        {
                            default: { return ""; }
                            case PositionalMarkShapeEnum.Circle: { return lang.Circle; }
                            case PositionalMarkShapeEnum.Rhomb: { return lang.Rhomb; }
                            case PositionalMarkShapeEnum.Square: { return lang.Square; }
                        }
                    }
                case 2: //property3.1
                    {
                        // Size is formatted with _prec as the format string, the same way the
                        // numeric properties are in the other object classes.
                        return _ent.Size.ToString(_prec);
                    }
                default: { return ""; }
            }
        }
    }
}
