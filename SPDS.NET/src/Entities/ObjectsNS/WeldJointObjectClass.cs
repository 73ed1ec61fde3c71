/*
 * Defines the property set of the weld joint object type and renders a weld joint's values as
 * strings by property id. The joint type is translated to a localized phrase from the general
 * property language section, and every other property is a length formatted with the caller's
 * format string. The constructor's descriptors carry the ids GetValue switches on, with labels
 * from the weld joint language section. Ids and case labels must therefore be kept in step when
 * properties are added or renumbered.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class WeldJointObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Provides the labels for the twelve descriptors built in the constructor.
        /// </summary>
        private LanguageWeldJointClass lang = MainClass.lang.WeldJoint;
        /// <summary>
        /// Read only by GetValue, for the sixteen weld type phrases.
        /// </summary>
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public WeldJointObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            // The type enum is converted to its integer once and shared by all twelve descriptors.
            Int32 objid = Convert.ToInt32(_type);
            // The first argument of each descriptor is the id GetValue later receives as _propid.
            // For example, the descriptor with id 9, labelled BigStripHeight, is answered by case
            // 9.
            p_props = new System.Collections.Generic.List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, lang.JointType, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, lang.SmallStripHeight, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(2, objid, lang.SmallStripStep, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(3, objid, lang.SpaceLength, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(4, objid, lang.SeriesLength, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(6, objid, lang.SeriesInterval, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(7, objid, lang.SmallCrossHeight, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(8, objid, lang.SmallCrossStep, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(9, objid, lang.BigStripHeight, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(10, objid, lang.BigStripStep, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(11, objid, lang.BigCrossHeight, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(12, objid, lang.BigCrossStep, PropertyUnitTypeEnum.Linear)
            };
        }
        /// <summary>
        /// Возвращает список всех доступных для данного типа объекта
        /// свойств (используется для создания перечня свойств в
        /// палитре свойств)
        /// </summary>
        public override System.Collections.Generic.List<BasePropertyClass> Props
        {
            // Returns the list built in the constructor itself, not a copy, so adding or removing
            // entries changes what every later caller sees.
            get { return p_props; }
        }
        private System.Collections.Generic.List<BasePropertyClass> p_props;
        /// <summary>
        /// Возвращает значение свойства для метода extended_data
        /// </summary>
        public string GetValue(WeldJointClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0: //property1.1
                    {
                        // The sixteen weld types combine angular or butt, factory or mounting,
                        // discrete or solid, and visible or invisible, and each has its own
                        // phrase. A value outside these reaches default and returns an empty
                        // string. Every branch returns, so the outer case never falls through.
                        switch (_ent.JointType)
                        {
                            default: { return ""; }
                            case WeldTypeEnum.AngularFactoryDiscreteInvisible: { return propsLang.AngularFactoryDiscreteInvisible; }
                            case WeldTypeEnum.AngularFactoryDiscreteVisible: { return propsLang.AngularFactoryDiscreteVisible; }
                            case WeldTypeEnum.AngularFactorySolidInvisible: { return propsLang.AngularFactorySolidInvisible; }
                            case WeldTypeEnum.AngularFactorySolidVisible: { return propsLang.AngularFactorySolidVisible; }
                            case WeldTypeEnum.AngularMountingDiscreteInvisible: { return propsLang.AngularMountingDiscreteInvisible; }
                            case WeldTypeEnum.AngularMountingDiscreteVisible: { return propsLang.AngularMountingDiscreteVisible; }
                            case WeldTypeEnum.AngularMountingSolidInvisible: { return propsLang.AngularMountingSolidInvisible; }
                            case WeldTypeEnum.AngularMountingSolidVisible: { return propsLang.AngularMountingSolidVisible; }
                            case WeldTypeEnum.ButtFactoryDiscreteInvisible: { return propsLang.ButtFactoryDiscreteInvisible; }
                            case WeldTypeEnum.ButtFactoryDiscreteVisible: { return propsLang.ButtFactoryDiscreteVisible; }
                            case WeldTypeEnum.ButtFactorySolidInvisible: { return propsLang.ButtFactorySolidInvisible; }
                            case WeldTypeEnum.ButtFactorySolidVisible: { return propsLang.ButtFactorySolidVisible; }
                            case WeldTypeEnum.ButtMountingDiscreteInvisible: { return propsLang.ButtMountingDiscreteInvisible; }
                            case WeldTypeEnum.ButtMountingDiscreteVisible: { return propsLang.ButtMountingDiscreteVisible; }
                            case WeldTypeEnum.ButtMountingSolidInvisible: { return propsLang.ButtMountingSolidInvisible; }
                            case WeldTypeEnum.ButtMountingSolidVisible: { return propsLang.ButtMountingSolidVisible; }
                        }
                    }
                case 1: //property2.1
                    {
                        // From here on, each case formats a numeric length with _prec as the
                        // format string. For example, if the value is a double 6 and _prec is
                        // "0.0", the result is "6.0".
                        return _ent.SmallStripHeight.ToString(_prec);
                    }
                case 2: //property3.1
                    {
                        return _ent.SmallStripStep.ToString(_prec);
                    }
                case 3: //property4.1
                    {
                        return _ent.SpaceLength.ToString(_prec);
                    }
                case 4: //property5.1
                    {
                        // Case 4 reads SeriesLengthA and case 5 reads SeriesLengthB, two separate
                        // entity values.
                        return _ent.SeriesLengthA.ToString(_prec);
                    }
                case 5: //property6.1
                    {
                        return _ent.SeriesLengthB.ToString(_prec);
                    }
                case 6: //property7.1
                    {
                        // Cases 6 through 12 follow descriptor ids 6 through 12 one to one.
                        return _ent.SeriesInterval.ToString(_prec);
                    }
                case 7: //property8.1
                    {
                        return _ent.SmallCrossHeight.ToString(_prec);
                    }
                case 8: //property9.1
                    {
                        return _ent.SmallCrossStep.ToString(_prec);
                    }
                case 9: //property10.1
                    {
                        return _ent.BigStripHeight.ToString(_prec);
                    }
                case 10: //property11.1
                    {
                        return _ent.BigStripStep.ToString(_prec);
                    }
                case 11: //property12.1
                    {
                        return _ent.BigCrossHeight.ToString(_prec);
                    }
                case 12: //property13.1
                    {
                        return _ent.BigCrossStep.ToString(_prec);
                    }
                // Ids above 12 or below 0 return an empty string.
                default: { return ""; }
            }
        }
    }
}
