/*
 * Gives a multi-line text leader four properties (its text, text alignment, arrow style and arrow
 * size) and renders them for a MultiTextLeaderClass entity. For display, the separate text lines
 * are joined into one string.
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
    class MultiTextLeaderObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;

        LanguagePropClass propsLang = MainClass.lang.Props;

        public MultiTextLeaderObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,propsLang.TextString,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,propsLang.TextAlignment,PropertyUnitTypeEnum.String),
                new BasePropertyClass(2,t,propsLang.ArrowStyle,PropertyUnitTypeEnum.String),
                new BasePropertyClass(3,t,propsLang.ArrowSize,PropertyUnitTypeEnum.Nimeric),
            };
        }

        public override List<BasePropertyClass> Props { get { return p_props; } }

        public string GetValue(MultiTextLeaderClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // Joins the lines of Texts with "\n", so {"A","B"} gives "A\nB". Empty lines
                    // at the start are dropped because s is still "" when they arrive: {"", "B"}
                    // gives "B". An empty Texts gives "".
                    string s = "";
                    foreach (string ss in _ent.Texts)
                    {
                        if (s == "")
                        {
                            s = ss;
                        }
                        else
                        {
                            s += "\n" + ss;
                        }
                    }
                    return s;
                case 1:
                    // Alignment and arrow style use SupportClass helpers that the nodal leader
                    // classes share.
                    return SupportClass.TextAlignmentToString(_ent.TextAlignment);
                case 2:
                    return SupportClass.ArrowTypeToString(_ent.ArrowType);
                case 3:
                    // ArrowSize is Nimeric and printed with plain ToString.
                    return _ent.ArrowSize.ToString();
                default:
                    return "";
            }
        }
    }
}
