/*
 * Defines the text, note and angular step properties of the revision mark object type and returns
 * a revision mark's current values as strings by property id. The constructor's descriptor ids 0,
 * 1 and 2 line up with the cases in GetValue. The descriptor labels come from the revision mark
 * language section taken when the object is built.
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
    internal class RevisionMarkObjectClass : BaseObjectClass
    {
        private LanguageRevisionMarkClass lang = MainClass.lang.RevisionMark;
        public RevisionMarkObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            Int32 objid = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, objid, lang.TextValue, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, objid, lang.Note, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, objid, lang.AngularStep, PropertyUnitTypeEnum.Linear)
            };
        }
        /// <summary>
        /// Возвращает список всех доступных для данного типа объекта
        /// свойств (используется для создания перечня свойств в
        /// палитре свойств)
        /// </summary>
        public override List<BasePropertyClass> Props
        {
            // Returns the same list instance on each call, so any change a caller makes to it is
            // seen by all later callers.
            get { return p_props; }
        }
        private List<BasePropertyClass> p_props;
        /// <summary>
        /// Возвращает значение свойства для метода extended_data
        /// </summary>
        public string GetValue(RevisionMarkClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0: //property1.1
                    {
                        return _ent.TextValue;
                    }
                case 1: //property2.1
                    {
                        return _ent.Note;
                    }
                case 2: //property3.1
                    {
                        // The step is formatted with _prec as its format string, while text and
                        // note are returned exactly as stored.
                        return _ent.AngularStep.ToString(_prec);
                    }
                // Any id outside 0 to 2 yields an empty string rather than an error.
                default: { return ""; }
            }
        }
    }
}
