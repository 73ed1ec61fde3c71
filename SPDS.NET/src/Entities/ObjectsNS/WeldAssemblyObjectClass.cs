/*
 * Sets up the three properties of the weld assembly object type and renders a weld assembly's
 * values as text by property id. The weld type is mapped to a localized phrase from the general
 * property language section, while the descriptor labels come from the weld assembly section, so
 * two language objects are held. The two side flags go through SupportClass.BoolToString. Ids
 * given to descriptors in the constructor are the case labels GetValue switches on.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class WeldAssemblyObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Supplies the descriptor labels only; GetValue takes its weld type names from propsLang
        /// instead.
        /// </summary>
        private LanguageWeldAssemblyClass lang = MainClass.lang.WeldAssembly;
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public WeldAssemblyObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            Int32 objid = Convert.ToInt32(_type);
            p_props = new System.Collections.Generic.List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, lang.WeldType, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, lang.SideLeft, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, objid, lang.SideRight, PropertyUnitTypeEnum.String)
            };
        }
        /// <summary>
        /// Возвращает список всех доступных для данного типа объекта
        /// свойств (используется для создания перечня свойств в
        /// палитре свойств)
        /// </summary>
        public override System.Collections.Generic.List<BasePropertyClass> Props
        {
            get { return p_props; }
        }
        private System.Collections.Generic.List<BasePropertyClass> p_props;
        /// <summary>
        /// Возвращает значение свойства для метода extended_data
        /// </summary>
        public string GetValue(WeldAssemblyClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0: //property1.1
                    {
                        // Seven weld types have a phrase, and an enum value not listed here falls
                        // to default and gives an empty string. Each branch returns, so the outer
                        // case cannot fall through.
                        switch (_ent.WeldType)
                        {
                            default: { return ""; }
                            case WeldAssemblyTypeEnum.AngularPlatePlateBevel: { return propsLang.AngularPlatePlateBevel; }
                            case WeldAssemblyTypeEnum.AngularPlatePlateNoBevel: { return propsLang.AngularPlatePlateNoBevel; }
                            case WeldAssemblyTypeEnum.ButtPlatePlate: { return propsLang.ButtPlatePlate; }
                            case WeldAssemblyTypeEnum.LapBoltBolt: { return propsLang.LapBoltBolt; }
                            case WeldAssemblyTypeEnum.LapBoltPlate: { return propsLang.LapBoltPlate; }
                            case WeldAssemblyTypeEnum.LapPlatePlate: { return propsLang.LapPlatePlate; }
                            case WeldAssemblyTypeEnum.TavrPlatePlate: { return propsLang.TavrPlatePlate; }
                        }
                    }
                case 1: //property2.1
                    {
                        // Case 1 reads LeftSide and case 2 reads RightSide, matching the SideLeft
                        // and SideRight descriptors.
                        return SupportClass.BoolToString(_ent.LeftSide);
                    }
                case 2: //property3.1
                    {
                        return SupportClass.BoolToString(_ent.RightSide);
                    }
                // Unknown ids return an empty string.
                default: { return ""; }
            }
        }
    }
}
