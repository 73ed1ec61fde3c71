/*
 * Lists six properties of a level mark and turns them into text for a LevelMarkClass entity. The
 * mark's value is not printed straight from a field: it goes through LevelMarkBuilder.FormatValue,
 * so it appears the way that builder writes it. The other ids read entity fields directly.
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
    /// Класс описывает операции над маркером отметки уровня
    /// </summary>
    class LevelMarkObjectClass : BaseObjectClass
    {
        List<BasePropertyClass> p_props;
        LanguagePropClass propsLang = MainClass.lang.Props;

        public LevelMarkObjectClass(ObjectTypeEnum type, string name) : base(type,name)
        {
            int t = Convert.ToInt32(type);
            // Value is declared Nimeric, although GetValue returns the builder's formatted text
            // for it. ArrowSize is declared Linear.
            p_props = new List<BasePropertyClass>() {
                                                           new BasePropertyClass(0,t,propsLang.Value,PropertyUnitTypeEnum.Nimeric),
                                                           new BasePropertyClass(1,t,propsLang.NewValue,PropertyUnitTypeEnum.String),
                                                           new BasePropertyClass(2,t,propsLang.ShowPlus,PropertyUnitTypeEnum.String),
                                                           new BasePropertyClass(3,t,propsLang.Precision,PropertyUnitTypeEnum.Nimeric),
                                                           new BasePropertyClass(4,t,propsLang.Comments,PropertyUnitTypeEnum.String),
                                                           new BasePropertyClass(5,t,propsLang.ArrowSize,PropertyUnitTypeEnum.Linear),
                };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }

        public string GetValue(LevelMarkClass ent, Polyline pline, int propid, string prec)
        {

            switch (propid)
            {
                case 0:
                    // The whole entity is passed to the builder, so any of its fields can affect
                    // the displayed value.
                    return LevelMarkBuilder.FormatValue(ent);
                case 1:
                    return ent.NewTextValue;
                case 2:
                    return SupportClass.BoolToString(ent.ShowPlus);
                case 3:
                    // Precision is printed as a plain integer string.
                    return ent.Precision.ToString();
                case 4:
                    return ent.Comments;
                case 5:
                    // The ArrowSize property reads the entity's ArrowHeight field and formats it
                    // with prec as a linear value.
                    return ent.ArrowHeight.ToString(prec);
                default:
                    return "";
            }
        }
    }
}
