/*
 * Lists six properties of an end marker and renders each one for an EndMarkerClass entity: the
 * symbol at the start of the line, the symbol at the end, and four linear sizes named A1, A2, B1
 * and B2. Ids 0 to 5 in the constructor's list match the cases of GetValue. Both symbol properties
 * translate an EndMarkerTypeEnum value into a caption using the same table, written out twice. The
 * four sizes are formatted with the caller's _prec format string.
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
    /// Holds no per-entity state, because GetValue receives the entity as an argument. The instance
    /// keeps only the property list and the caption section.
    /// </summary>
    class EndMarkerObjectClass : BaseObjectClass
    {
        /// <summary>
        /// Property list in id order, returned by Props.
        /// </summary>
        List<BasePropertyClass> p_props;

        /// <summary>
        /// Supplies both the marker symbol names and the captions of the six properties.
        /// </summary>
        LanguageEndMarkerClass lang = MainClass.lang.EndMark;

        public EndMarkerObjectClass(ObjectTypeEnum _type, string _name) : base(_type,_name)
        {
            int t = Convert.ToInt32(_type);

            // The two symbol choices are declared String and the four sizes Linear. GetValue
            // applies _prec to exactly the Linear ones.
            p_props = new List<BasePropertyClass>() {
                new BasePropertyClass(0,t,lang.StartType,PropertyUnitTypeEnum.String),
                new BasePropertyClass(1,t,lang.EndType,PropertyUnitTypeEnum.String),
                new BasePropertyClass(2,t,lang.A1,PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(3,t,lang.A2,PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(4,t,lang.B1,PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(5,t,lang.B2,PropertyUnitTypeEnum.Linear),
            };
        }
        public override List<BasePropertyClass> Props { get { return p_props; } }
        /// <summary>
        /// _prec is the format string passed to ToString for each size. With a numeric format such
        /// as "0.00", a size of 12.5 prints as 12.50 in the current culture.
        /// </summary>
        public string GetValue(EndMarkerClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // Each EndMarkerTypeEnum member maps to a caption from lang, and any value not
                    // listed gives "".
                    switch (_ent.StartType)
                    {
                        case EndMarkerTypeEnum.AnchorSealed:
                            return lang.AnchorSealed;
                        case EndMarkerTypeEnum.AnchorStrain:
                            return lang.AnchorSealed;
                        case EndMarkerTypeEnum.Arrow10:
                            return lang.Arrow10;
                        case EndMarkerTypeEnum.Arrow45:
                            return lang.Arrow45;
                        case EndMarkerTypeEnum.ArrowFilled:
                            return lang.ArrowFilled;
                        case EndMarkerTypeEnum.ArrowFilledNotch:
                            return lang.ArrowFilledNotch;
                        case EndMarkerTypeEnum.ArrowSkewLeft:
                            return lang.ArrowSkewLeft;
                        case EndMarkerTypeEnum.ArrowSkewRight:
                            return lang.ArrowSkewRight;
                        case EndMarkerTypeEnum.Break:
                            return lang.Break;
                        case EndMarkerTypeEnum.Circle:
                            return lang.Circle;
                        case EndMarkerTypeEnum.CircleFilled:
                            return lang.CircleFilled;
                        case EndMarkerTypeEnum.Fold45Left:
                            return lang.Fold45Left;
                        case EndMarkerTypeEnum.Fold45Right:
                            return lang.Fold45Right;
                        case EndMarkerTypeEnum.FoldLeft:
                            return lang.FoldLeft;
                        case EndMarkerTypeEnum.FoldOfType1:
                            return lang.FoldOfType1;
                        case EndMarkerTypeEnum.FoldOfType2:
                            return lang.FoldOfType2;
                        case EndMarkerTypeEnum.FoldRight:
                            return lang.FoldRight;
                        case EndMarkerTypeEnum.FoldTo:
                            return lang.FoldTo;
                        case EndMarkerTypeEnum.HookLeft:
                            return lang.HookLeft;
                        case EndMarkerTypeEnum.HookRight:
                            return lang.HookRight;
                        case EndMarkerTypeEnum.Hoop:
                            return lang.Hoop;
                        case EndMarkerTypeEnum.Plate:
                            return lang.Plate;
                        case EndMarkerTypeEnum.Simple:
                            // A Simple marker is shown with the NoDraw caption rather than one of
                            // its own.
                            return lang.NoDraw;
                        case EndMarkerTypeEnum.Square:
                            return lang.Square;
                        case EndMarkerTypeEnum.SquareFilled:
                            return lang.SquareFilled;
                        case EndMarkerTypeEnum.TriangleIn:
                            return lang.TriangleIn;
                        case EndMarkerTypeEnum.TriangleInFilled:
                            return lang.TriangleInFilled;
                        case EndMarkerTypeEnum.TriangleOut:
                            return lang.TriangleOut;
                        case EndMarkerTypeEnum.TriangleOutFilled:
                            return lang.TriangleOutFilled;
                        default:
                            return "";
                    }
                case 1:
                    // The end symbol uses the same table as the start symbol. A marker type added
                    // to one switch must be added to the other, or it shows as blank on that end
                    // only.
                    switch (_ent.EndType)
                    {
                        case EndMarkerTypeEnum.AnchorSealed:
                            return lang.AnchorSealed;
                        case EndMarkerTypeEnum.AnchorStrain:
                            return lang.AnchorSealed;
                        case EndMarkerTypeEnum.Arrow10:
                            return lang.Arrow10;
                        case EndMarkerTypeEnum.Arrow45:
                            return lang.Arrow45;
                        case EndMarkerTypeEnum.ArrowFilled:
                            return lang.ArrowFilled;
                        case EndMarkerTypeEnum.ArrowFilledNotch:
                            return lang.ArrowFilledNotch;
                        case EndMarkerTypeEnum.ArrowSkewLeft:
                            return lang.ArrowSkewLeft;
                        case EndMarkerTypeEnum.ArrowSkewRight:
                            return lang.ArrowSkewRight;
                        case EndMarkerTypeEnum.Break:
                            return lang.Break;
                        case EndMarkerTypeEnum.Circle:
                            return lang.Circle;
                        case EndMarkerTypeEnum.CircleFilled:
                            return lang.CircleFilled;
                        case EndMarkerTypeEnum.Fold45Left:
                            return lang.Fold45Left;
                        case EndMarkerTypeEnum.Fold45Right:
                            return lang.Fold45Right;
                        case EndMarkerTypeEnum.FoldLeft:
                            return lang.FoldLeft;
                        case EndMarkerTypeEnum.FoldOfType1:
                            return lang.FoldOfType1;
                        case EndMarkerTypeEnum.FoldOfType2:
                            return lang.FoldOfType2;
                        case EndMarkerTypeEnum.FoldRight:
                            return lang.FoldRight;
                        case EndMarkerTypeEnum.FoldTo:
                            return lang.FoldTo;
                        case EndMarkerTypeEnum.HookLeft:
                            return lang.HookLeft;
                        case EndMarkerTypeEnum.HookRight:
                            return lang.HookRight;
                        case EndMarkerTypeEnum.Hoop:
                            return lang.Hoop;
                        case EndMarkerTypeEnum.Plate:
                            return lang.Plate;
                        case EndMarkerTypeEnum.Simple:
                            return lang.NoDraw;
                        case EndMarkerTypeEnum.Square:
                            return lang.Square;
                        case EndMarkerTypeEnum.SquareFilled:
                            return lang.SquareFilled;
                        case EndMarkerTypeEnum.TriangleIn:
                            return lang.TriangleIn;
                        case EndMarkerTypeEnum.TriangleInFilled:
                            return lang.TriangleInFilled;
                        case EndMarkerTypeEnum.TriangleOut:
                            return lang.TriangleOut;
                        case EndMarkerTypeEnum.TriangleOutFilled:
                            return lang.TriangleOutFilled;
                        default:
                            return "";
                    }
                case 2:
                    // All four sizes take _prec, unlike the plain ToString used for numeric
                    // properties elsewhere in this namespace.
                    return _ent.A1.ToString(_prec);
                case 3:
                    return _ent.A2.ToString(_prec);
                case 4:
                    return _ent.B1.ToString(_prec);
                case 5:
                    return _ent.B2.ToString(_prec);
                // Any id above 5 or below 0 returns "".
                default:
                    return "";
            }
        }
    }
}
