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
        /// Property descriptors. Each id must match a case in GetValue.
        /// </summary>
        List<BasePropertyClass> p_props;
        LanguagePropClass lang3 = MainClass.lang.Props;

        /// <summary>
        /// Builds the property table for a slope key. All labels come from the shared property
        /// section.
        /// </summary>
        public DipKeyObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            p_props = new List<BasePropertyClass>() {                
                new BasePropertyClass(0,t,lang3.AngleType,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,lang3.Precision,PropertyUnitTypeEnum.Nimeric),
                new BasePropertyClass(2,t,lang3.OnPlan,PropertyUnitTypeEnum.String),
                new BasePropertyClass(3,t,lang3.Cone,PropertyUnitTypeEnum.String),
                new BasePropertyClass(4,t,lang3.ArrowSize,PropertyUnitTypeEnum.Nimeric),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }
        /// <summary>
        /// Returns the display text of property _propid, or an empty string for an unknown id.
        /// </summary>
        public string GetValue(DipKeyClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // An angle type with no case here shows as an empty cell.
                    switch (_ent.ValueType)
                    {
                        case AngleTypeEnum.Decimal:
                            return lang3.Decimal;
                        case AngleTypeEnum.Degree:
                            return lang3.Degree;
                        case AngleTypeEnum.Percent:
                            return lang3.Percent;
                        case AngleTypeEnum.Permille:
                            return lang3.Permille;
                        case AngleTypeEnum.Ratio:
                            return lang3.Ratio;
                        default:
                            return "";
                    }
                case 1:
                    // Precision is shown as the stored number itself, not applied to any value.
                    return _ent.Precision.ToString();
                case 2:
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
