/*
 * Gives a node mark three properties (node number, sheet number and diameter) and renders them for
 * a NodeMarkClass entity. Only the diameter is Linear and takes the _prec format.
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
    class NodeMarkObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public NodeMarkObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            // Ids 0 and 1 share captions with the nodal leaders, and id 2 uses the shared Diameter
            // caption.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,propsLang.NodeNumber,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,propsLang.SheetNumber,PropertyUnitTypeEnum.String),
                new BasePropertyClass(2,t,propsLang.Diameter,PropertyUnitTypeEnum.Linear),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }

        public string GetValue(NodeMarkClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    return _ent.NodeNumber;
                case 1:
                    return _ent.SheetNumber;
                case 2:
                    // The diameter is formatted with the caller's _prec string, and any id other
                    // than 0 to 2 returns "".
                    return _ent.Diameter.ToString(_prec);
                default:
                    return "";
            }
        }
    }
}
