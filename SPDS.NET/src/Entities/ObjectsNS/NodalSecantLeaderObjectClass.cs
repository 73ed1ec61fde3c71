/*
 * Gives a nodal secant leader five properties and renders them for a NodalSecantLeaderClass
 * entity. Its ids and switch cases are the first five of NodalLeaderObjectClass, without the two
 * radii. A change to a shared property has to be made in both classes to keep them matching.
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
    class NodalSecantLeaderObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public NodalSecantLeaderObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            // Same captions and ids as ids 0 to 4 of the nodal leader, so property lists of the
            // two types line up by id.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,propsLang.NodeNumber,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,propsLang.SheetNumber,PropertyUnitTypeEnum.String),
                new BasePropertyClass(2,t,propsLang.NodeAddress,PropertyUnitTypeEnum.String),
                new BasePropertyClass(3,t,propsLang.TextAlignment,PropertyUnitTypeEnum.String),
                new BasePropertyClass(4,t,propsLang.LineOrientation,PropertyUnitTypeEnum.String),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }

        public string GetValue(NodalSecantLeaderClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // The text fields are returned as stored, with no formatting.
                    return _ent.NodeNumber;
                case 1:
                    return _ent.SheetNumber;
                case 2:
                    return _ent.NodeAddress;
                case 3:
                    return SupportClass.TextAlignmentToString(_ent.TextAlignment);
                case 4:
                    // Orientation uses the same Rigth-to-Right2 and Left-to-Left2 mapping as the
                    // nodal leader. Any other value gives "".
                    switch (_ent.Orientation)
                    {
                        case OrientationSideEnum.Rigth:
                            return propsLang.Right2;
                        case OrientationSideEnum.Left:
                            return propsLang.Left2;
                        default:
                            return "";
                    }
                default:
                    return "";
            }
        }
    }
}
