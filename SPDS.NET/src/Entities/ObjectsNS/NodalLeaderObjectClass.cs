/*
 * Describes a nodal leader through seven properties and renders them for a NodalLeaderClass
 * entity: node number, sheet number, node address, text alignment, the side the line goes to, and
 * horizontal and vertical radii. Ids 0 to 6 in the list match the cases of GetValue, and only the
 * two radii are Linear and take the _prec format. Ids 0 to 4 are the same as in
 * NodalSecantLeaderObjectClass.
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
    class NodalLeaderObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public NodalLeaderObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            // The radii at ids 5 and 6 are the only entries not shared with the secant leader.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,propsLang.NodeNumber,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,propsLang.SheetNumber,PropertyUnitTypeEnum.String),
                new BasePropertyClass(2,t,propsLang.NodeAddress,PropertyUnitTypeEnum.String),
                new BasePropertyClass(3,t,propsLang.TextAlignment,PropertyUnitTypeEnum.String),
                new BasePropertyClass(4,t,propsLang.LineOrientation,PropertyUnitTypeEnum.String),
                new BasePropertyClass(5,t,propsLang.RadiusH,PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(6,t,propsLang.RadiusV,PropertyUnitTypeEnum.Linear),



            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }

        public string GetValue(NodalLeaderClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // Node number, sheet number and address are returned as stored on the entity.
                    return _ent.NodeNumber;
                case 1:
                    return _ent.SheetNumber;
                case 2:
                    return _ent.NodeAddress;                 
                case 3:
                    return SupportClass.TextAlignmentToString(_ent.TextAlignment);
                case 4:
                    // OrientationSideEnum.Rigth maps to the Right2 caption and Left maps to Left2.
                    // Any other value gives "".
                    switch (_ent.Orientation)
                    {
                        case OrientationSideEnum.Rigth:
                            return propsLang.Right2;
                        case OrientationSideEnum.Left:
                            return propsLang.Left2;
                        default:
                            return "";
                    }
                case 5:
                    // Both radii take the caller's _prec format string.
                    return _ent.RadiusH.ToString(_prec);
                case 6:
                    return _ent.RadiusV.ToString(_prec);
                default:
                    return "";
            }
        }
    }
}
