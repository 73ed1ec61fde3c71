/*
 * Describes the property set of the positional leader object type and turns a leader entity's
 * values into display strings. The constructor builds six property descriptors, each tagged with a
 * numeric id and the integer of the object type. GetValue takes the same id and returns the
 * matching entity value as text, so each descriptor id must equal a case label in GetValue. Labels
 * for the descriptors and the orientation words both come from the one language object captured
 * when the instance is created.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Language;
using SPDS.NET.Tables;
namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    internal class PositionalLeaderObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Field initializers run before the base constructor, so this reference is already set
        /// when the descriptor list is built. It keeps pointing at the Props object that was
        /// current at construction, so a later replacement of MainClass.lang is not seen here.
        /// </summary>
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public PositionalLeaderObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            // The enum is converted to its integer once, and every descriptor stores that integer
            // so it knows which object type it belongs to.
            Int32 objid = Convert.ToInt32(_type);
            p_props = new System.Collections.Generic.List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, propsLang.TextString1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, propsLang.TextString2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, objid, propsLang.TextAlignment, PropertyUnitTypeEnum.String),
                new BasePropertyClass(3, objid, propsLang.ArrowStyle, PropertyUnitTypeEnum.String),
                new BasePropertyClass(4, objid, propsLang.ArrowSize, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(5, objid, propsLang.LineOrientation, PropertyUnitTypeEnum.String)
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
        public string GetValue(PositionalLeaderClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0: //property1.1
                    {
                        return _ent.Text1;
                    }
                case 1: //property2.1
                    {
                        return _ent.Text2;
                    }
                case 2: //property3.1
                    {
                        return SupportClass.TextAlignmentToString(_ent.TextAlignment);
                    }
                case 3: //property4.1
                    {
                        return SupportClass.ArrowTypeToString(_ent.ArrowType);
                    }
                case 4: //property5.1
                    {
                        // _prec is passed as the .NET format string. For example, if ArrowSize is
                        // a double 2.5 and _prec is "0.00", the result is "2.50".
                        return _ent.ArrowSize.ToString(_prec);
                    }
                case 5: //property6.1
                    {
                        // Every branch of this inner switch returns, so the outer case never
                        // reaches its end. The default sits first but is taken only for
                        // orientations other than the two listed, giving an empty string.
                        switch (_ent.Orientation)
                        {
                            default: { return ""; }
                            case OrientationSideEnum.Rigth: { return propsLang.Right2; }
                            case OrientationSideEnum.Left: { return propsLang.Left2; }
                        }
                    }
                // Ids with no case, such as 6 or -1, give an empty string, the same result as an
                // empty text value, so callers cannot tell the two apart.
                default: { return ""; }
            }
        }
    }
}
