/*
 * Gives a fragment mark a single property, its fragment value, and returns that value exactly as
 * stored for a FragmentMarkClass entity.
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
    class FragmentMarkObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
        LanguageFragmentMarkClass lang = MainClass.lang.Fragment;

        public FragmentMarkObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            // The one entry has id 0, the only id GetValue answers.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,lang.FragmentValue,PropertyUnitTypeEnum.String),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }
        public string GetValue(FragmentMarkClass _ent, Polyline _pline, int _propid, string _prec)
        {
            // Any id other than 0 returns "" without reading the entity.
            if (_propid == 0)
            {
                return _ent.FragmentValue;
            }
            return "";
        }
    }
}
