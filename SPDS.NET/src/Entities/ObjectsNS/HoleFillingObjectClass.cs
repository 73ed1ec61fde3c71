/*
 * Describes the seven properties of a hole-filling object and reads them from a HoleFillingClass
 * entity. Unlike the other object classes in this namespace, its GetValue takes a Circle rather
 * than a Polyline. Ids 0 to 3 are the four quadrant flags, id 4 is the thread flag, and ids 5 and
 * 6 are the diameter and the thread offset, formatted with _prec.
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
    /// Класс описывающий операции над заливкой отверстий
    /// </summary>
    class HoleFillingObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
       
        LanguageHoleFillingClass lang = MainClass.lang.HoleFilling;
        LanguagePropClass propsLang = MainClass.lang.Props;
        public HoleFillingObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            // The quadrant captions Q1 to Q4 come from the hole-filling section, and the thread
            // and size captions come from the shared propsLang.
            p_props = new List<BasePropertyClass>() {
                                   new BasePropertyClass(0,t,lang.Q1,PropertyUnitTypeEnum.String),
                                   new BasePropertyClass(1,t,lang.Q2,PropertyUnitTypeEnum.String),
                                   new BasePropertyClass(2,t,lang.Q3,PropertyUnitTypeEnum.String),
                                   new BasePropertyClass(3,t,lang.Q4,PropertyUnitTypeEnum.String),
                                   new BasePropertyClass(4,t,propsLang.Thread,PropertyUnitTypeEnum.String),
                                   new BasePropertyClass(5,t,propsLang.Diameter,PropertyUnitTypeEnum.Linear),
                                   new BasePropertyClass(6,t,propsLang.ThreadOffset,PropertyUnitTypeEnum.Linear),
                };
        }


        public override List<BasePropertyClass> Props { get { return p_props; } }

        public string GetValue(HoleFillingClass _ent, Circle _circle, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // The four quadrants are independent flags, each printed as its own property
                    // through SupportClass.BoolToString.
                    return SupportClass.BoolToString(_ent.Quardant1);
                case 1:
                    return SupportClass.BoolToString(_ent.Quardant2);
                case 2:
                    return SupportClass.BoolToString(_ent.Quardant3);
                case 3:
                    return SupportClass.BoolToString(_ent.Quardant4);
                case 4:
                    return SupportClass.BoolToString(_ent.Thread);
                case 5:
                    // Diameter and ThreadOffset are the two Linear properties, so both take the
                    // caller's _prec format.
                    return _ent.Diameter.ToString(_prec);
                case 6:
                    return _ent.ThreadOffset.ToString(_prec);
                default:
                    return "";
            }
        }

    }
}
