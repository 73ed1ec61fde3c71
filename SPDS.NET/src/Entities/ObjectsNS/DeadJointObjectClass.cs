/*
 * Lists the seventeen properties of a permanent-joint object and turns each one of a
 * DeadJointClass entity into display text. The constructor builds the property list once, with ids
 * 0 to 16 in list order, and GetValue maps the same ids back to entity fields. The list and the
 * switch must stay in step: a property added to the list needs a matching case, or it shows as an
 * empty string. Captions come from two language sections, lang for joint-specific names and
 * propsLang for names shared with other objects, and both are read when the instance is created.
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
    /// Класс описывает свойства неразъемного соединения
    /// </summary>
    class DeadJointObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Built once in the constructor and returned as is by Props, so every caller gets this
        /// same list instance.
        /// </summary>
        List<BasePropertyClass> p_props;

        /// <summary>
        /// Taken from MainClass.lang when the instance is created, before the constructor body
        /// runs. Assigning a new object to MainClass.lang later does not change the section held
        /// here.
        /// </summary>
        LanguageDeadJointClass lang = MainClass.lang.DeadJoint;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public DeadJointObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            // The object type as an integer, passed as the second argument of every property so
            // each one is tagged with the type it belongs to.
            int t = Convert.ToInt32(_type);
            // Ids 0 to 14 use joint captions from lang, and ids 15 and 16 use the shared arrow
            // captions from propsLang. Count and ArrowSize are the only properties declared
            // Nimeric; all the others are String.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,lang.ExternalSide,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,lang.Count,PropertyUnitTypeEnum.Nimeric),
                new BasePropertyClass(2,t,lang.Number,PropertyUnitTypeEnum.String),
                new BasePropertyClass(3,t,lang.Category,PropertyUnitTypeEnum.String),
                new BasePropertyClass(4,t,lang.Closed,PropertyUnitTypeEnum.String),
                new BasePropertyClass(5,t,lang.Mounting,PropertyUnitTypeEnum.String),
                new BasePropertyClass(6,t,lang.GOST,PropertyUnitTypeEnum.String),
                new BasePropertyClass(7,t,lang.Designation,PropertyUnitTypeEnum.String),
                new BasePropertyClass(8,t,lang.Method,PropertyUnitTypeEnum.String),
                new BasePropertyClass(9,t,lang.Catetsize,PropertyUnitTypeEnum.String),
                new BasePropertyClass(10,t,lang.JointSize,PropertyUnitTypeEnum.String),
                new BasePropertyClass(11,t,lang.JointKind,PropertyUnitTypeEnum.String),
                new BasePropertyClass(12,t,lang.Step,PropertyUnitTypeEnum.String),
                new BasePropertyClass(13,t,lang.SubSignExternal,PropertyUnitTypeEnum.String),
                new BasePropertyClass(14,t,lang.SubSignInternal,PropertyUnitTypeEnum.String),

                new BasePropertyClass(15,t,propsLang.ArrowStyle,PropertyUnitTypeEnum.String),
                new BasePropertyClass(16,t,propsLang.ArrowSize,PropertyUnitTypeEnum.Nimeric),
            };
        }
        /// <summary>
        /// Hands out the list built in the constructor rather than building a new one on each call.
        /// </summary>
        public override List<BasePropertyClass> Props { get { return p_props; } }

        /// <summary>
        /// Ids outside 0..16 return an empty string instead of raising an error, so a caller
        /// holding a property list from another object type gets blanks.
        /// </summary>
        public string GetValue(DeadJointClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // Flags 0, 4 and 5 go through SupportClass.BoolToString, the same helper the
                    // other object classes here use for their yes/no properties.
                    return SupportClass.BoolToString(_ent.ExternalSide);
                case 1:
                    // Count is printed with plain ToString. It does not use the _prec format that
                    // linear values in other classes use.
                    return _ent.Count.ToString();
                case 2:
                    // Text fields such as Number, Category, GOST, Designation and the weld sizes
                    // are returned exactly as stored on the entity, with no formatting.
                    return _ent.Number;
                case 3:
                    return _ent.Category;
                case 4:
                    return SupportClass.BoolToString(_ent.Closed);
                case 5:
                    return SupportClass.BoolToString(_ent.Mounting);
                case 6:
                    return _ent.GOST;
                case 7:
                    return _ent.Designation;
                case 8:
                    return _ent.WeldMethod;
                case 9:
                    return _ent.LegSize;
                case 10:
                    return _ent.JointSize;
                case 11:
                    // JointKind is held as a RoughnessSignEnum. Chain and Chess map to their own
                    // captions, None maps to the shared "no" caption, and any other value gives
                    // "".
                    switch (_ent.JointKind)
                    {
                        case RoughnessSignEnum.Chain:
                            return propsLang.ChainSign;
                        case RoughnessSignEnum.Chess:
                            return propsLang.ChessSign;
                        case RoughnessSignEnum.None:
                            return propsLang.No;
                        default:
                            return "";
                    }
                case 12:
                    return _ent.Step;
                case 13:
                    // The external sign and the internal sign (id 14) use the same mapping. A new
                    // SubsidiarySignEnum member needs a case in both switches, or it shows as
                    // empty.
                    switch (_ent.SubSignExternal)
                    {
                        case SubsidiarySignEnum.CutEnforcement:
                            return propsLang.CutEnforcement;
                        case SubsidiarySignEnum.NoClosedContour:
                            return propsLang.NoClosedContour;
                        case SubsidiarySignEnum.SmoothTransition:
                            return propsLang.SmoothTransition;
                        case SubsidiarySignEnum.None:
                            return propsLang.No;
                        default:
                            return "";
                    }
                case 14:
                    switch (_ent.SubSignInternal)
                    {
                        case SubsidiarySignEnum.CutEnforcement:
                            return propsLang.CutEnforcement;
                        case SubsidiarySignEnum.NoClosedContour:
                            return propsLang.NoClosedContour;
                        case SubsidiarySignEnum.SmoothTransition:
                            return propsLang.SmoothTransition;
                        case SubsidiarySignEnum.None:
                            return propsLang.No;
                        default:
                            return "";
                    }
                case 15:
                    // The arrow style goes through SupportClass.ArrowTypeToString, the helper
                    // MultiTextLeaderObjectClass also uses.
                    return SupportClass.ArrowTypeToString(_ent.ArrowType);
                case 16:
                    // ArrowSize is listed as Nimeric and printed with plain ToString, without
                    // _prec.
                    return _ent.ArrowSize.ToString();
                default:
                    return "";
            }
        }
    }
}
