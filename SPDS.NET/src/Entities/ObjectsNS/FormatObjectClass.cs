/*
 * Describes a drawing-sheet format object through three properties (sheet size, orientation and
 * multiplier) and renders them for a FormatClass entity. Ids 0 to 2 in the constructor's list are
 * the cases that GetValue switches on.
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
    class FormatObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
        LanguageFormatClass lang = MainClass.lang.Format;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public FormatObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);
            // Only the multiplier is declared Nimeric; size and orientation are shown as text
            // choices.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,lang.Format,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,lang.Orientation,PropertyUnitTypeEnum.String),
                new BasePropertyClass(2,t,lang.Multiply,PropertyUnitTypeEnum.Nimeric),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }
        public string GetValue(FormatClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // Sheet sizes A0 to A5 are returned as literal names rather than through the
                    // language section, so they read the same in every language. Any other
                    // FormatTypeEnum value gives "".
                    switch (_ent.FormatValue)
                    {
                        case FormatTypeEnum.A0:
                            return "A0";
                        case FormatTypeEnum.A1:
                            return "A1";
                        case FormatTypeEnum.A2:
                            return "A2";
                        case FormatTypeEnum.A3:
                            return "A3";
                        case FormatTypeEnum.A4:
                            return "A4";
                        case FormatTypeEnum.A5:
                            return "A5";
                        default:
                            return "";
                    }
                case 1:
                    // The orientation captions come from propsLang. Values other than portrait and
                    // landscape give "".
                    switch (_ent.Orientation)
                    {
                        case FormatOrientationTypeEnum.portrait:
                            return propsLang.Portrait;
                        case FormatOrientationTypeEnum.landscape:
                            return propsLang.Landscape;
                        default:
                            return "";
                    }
                case 2:
                    // Multi is printed with plain ToString, without _prec.
                    return _ent.Multi.ToString();
                default:
                    return "";
            }
        }
    }
}
