/*
 * Supplies the five properties of a slope key and returns their text values for a DipKeyClass
 * entity. The constructor fixes ids 0 to 4 in list order, with every caption taken from the shared
 * property language section. GetValue reads the matching entity field for each id, and any other
 * id yields an empty string.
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
    /// <summary>
    /// Класс описывающий операции над ключом уклонов
    /// </summary>
    class DipKeyObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Created in the constructor and returned by Props; the list index of each entry equals
        /// the id that GetValue switches on.
        /// </summary>
        List<BasePropertyClass> p_props;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public DipKeyObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            // The numeric value of the object type, passed to each property as its owner type.
            int t = Convert.ToInt32(_type);

            p_props = new List<BasePropertyClass>() {                
                new BasePropertyClass(0,t,propsLang.AngleType,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,propsLang.Precision,PropertyUnitTypeEnum.Nimeric),
                new BasePropertyClass(2,t,propsLang.OnPlan,PropertyUnitTypeEnum.String),
                new BasePropertyClass(3,t,propsLang.Cone,PropertyUnitTypeEnum.String),
                new BasePropertyClass(4,t,propsLang.ArrowSize,PropertyUnitTypeEnum.Nimeric),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }
        public string GetValue(DipKeyClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // ValueType chooses one of five unit captions: decimal, degree, percent,
                    // permille or ratio. Any AngleTypeEnum value not listed here falls to "".
                    switch (_ent.ValueType)
                    {
                        case AngleTypeEnum.Decimal:
                            return propsLang.Decimal;
                        case AngleTypeEnum.Degree:
                            return propsLang.Degree;
                        case AngleTypeEnum.Percent:
                            return propsLang.Percent;
                        case AngleTypeEnum.Permille:
                            return propsLang.Permille;
                        case AngleTypeEnum.Ratio:
                            return propsLang.Ratio;
                        default:
                            return "";
                    }
                case 1:
                    // Precision and ArrowSize (id 4) are both printed with plain ToString, so
                    // _prec has no effect on this object.
                    return _ent.Precision.ToString();
                case 2:
                    // OnPlan and ConeView are flags rendered by SupportClass.BoolToString.
                    return SupportClass.BoolToString(_ent.OnPlan);
                case 3:
                    return SupportClass.BoolToString(_ent.ConeView);
                case 4:
                    return _ent.ArrowSize.ToString();
                default:
                    return "";
            }
        }
    }
}
