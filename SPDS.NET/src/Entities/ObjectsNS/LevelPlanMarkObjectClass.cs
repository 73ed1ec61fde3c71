/*
 * Describes the five properties of a plan level marker and renders them for a LevelPlanMarkerClass
 * entity. GetValue matches ids 0 to 4 in the constructor's list one to one. The value is linear
 * and formatted with _prec, while the precision is printed as a plain number.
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
    class LevelPlanMarkObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public LevelPlanMarkObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            // Value is declared Linear here, unlike the Nimeric value of LevelMarkObjectClass.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,propsLang.Value,PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(1,t,propsLang.ShowPlus,PropertyUnitTypeEnum.String),
                new BasePropertyClass(2,t,propsLang.Mask,PropertyUnitTypeEnum.String),
                new BasePropertyClass(3,t,propsLang.Precision,PropertyUnitTypeEnum.Nimeric),
                new BasePropertyClass(4,t,propsLang.BorderType,PropertyUnitTypeEnum.String),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }

        public string GetValue(LevelPlanMarkerClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // Value uses the caller's _prec, not the entity's own Precision shown as id 3.
                    return _ent.Value.ToString(_prec);
                case 1:
                    return SupportClass.BoolToString(_ent.ShowPlus);
                case 2:
                    return SupportClass.BoolToString(_ent.Mask);
                case 3:
                    return _ent.Precision.ToString();
                case 4:
                    // Bottom is shown with the Underline caption, while Frame and None use their
                    // own captions. Any other BorderTypeEnum value gives "".
                    switch (_ent.BorderType)
                    {
                        case BorderTypeEnum.Bottom:
                            return propsLang.Underline; 
                        case BorderTypeEnum.Frame:
                            return propsLang.Frame;
                        case BorderTypeEnum.None:
                            return propsLang.None;
                        default:
                            return "";
                    }
                default:
                    return "";
            }
        }
    }
}
