using System;
using SPDS.NET.Language;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Tables;

namespace SPDS.NET.Entities.ObjectsNS
{
    using ObjectTypeEnum = SPDS.NET.Tables.ObjectTypeEnum;
    using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
    /// <summary>
    /// Property list for an axis line: four markers with full text, prefix, name and suffix each,
    /// then the start and end coordinates.
    /// </summary>
    internal class AxisObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;
        private LanguageTableCreatorClass lang = MainClass.lang.TableCreator;

        public AxisObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            // The enum value becomes the numeric type id stored in every property entry of this
            // object.
            int type = Convert.ToInt32(_type);
            // The first argument of each entry is the property id that GetValue switches on; ids
            // and case labels must stay in step.
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, type, lang.Marker1NameFull, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, type, lang.Marker1Name1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, type, lang.Marker1Name2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(3, type, lang.Marker1Name3, PropertyUnitTypeEnum.String),
                new BasePropertyClass(4, type, lang.Marker2NameFull, PropertyUnitTypeEnum.String),
                new BasePropertyClass(5, type, lang.Marker2Name1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(6, type, lang.Marker2Name2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(7, type, lang.Marker2Name3, PropertyUnitTypeEnum.String),
                new BasePropertyClass(8, type, lang.Marker3NameFull, PropertyUnitTypeEnum.String),
                new BasePropertyClass(9, type, lang.Marker3Name1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(10, type, lang.Marker3Name2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(11, type, lang.Marker3Name3, PropertyUnitTypeEnum.String),
                new BasePropertyClass(12, type, lang.Marker0NameFull, PropertyUnitTypeEnum.String),
                new BasePropertyClass(13, type, lang.Marker0Name1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(14, type, lang.Marker0Name2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(15, type, lang.Marker0Name3, PropertyUnitTypeEnum.String),
                new BasePropertyClass(16, type, lang.StartX, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(17, type, lang.StartY, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(18, type, lang.EndX, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(19, type, lang.EndY, PropertyUnitTypeEnum.Linear)
            };
        }

        public override List<BasePropertyClass> Props => p_props;

        /// <summary>
        /// Returns the display text for one property id; an unknown id gives an empty string.
        /// </summary>
        public string GetValue(AxisLineClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                // Id 0 yields the whole caption from ToString, ids 1 to 3 its separate parts; the
                // same pattern repeats for each marker.
                case 0:
                    return _ent.Text1.ToString();
                case 1:
                    return _ent.Text1.Prefix;
                case 2:
                    return _ent.Text1.Name;
                case 3:
                    return _ent.Text1.Suffix;
                case 4:
                    return _ent.Text2.ToString();
                case 5:
                    return _ent.Text2.Prefix;
                case 6:
                    return _ent.Text2.Name;
                case 7:
                    return _ent.Text2.Suffix;
                case 8:
                    return _ent.Text3.ToString();
                case 9:
                    return _ent.Text3.Prefix;
                case 10:
                    return _ent.Text3.Name;
                case 11:
                    return _ent.Text3.Suffix;
                case 12:
                    return _ent.Text0.ToString();
                case 13:
                    return _ent.Text0.Prefix;
                case 14:
                    return _ent.Text0.Name;
                case 15:
                    return _ent.Text0.Suffix;
                // Coordinates come from the polyline, not from the stored record, formatted with
                // the caller's precision string.
                case 16:
                    return _pline.StartPoint.X.ToString(_prec);
                case 17:
                    return _pline.StartPoint.Y.ToString(_prec);
                case 18:
                    return _pline.EndPoint.X.ToString(_prec);
                case 19:
                    return _pline.EndPoint.Y.ToString(_prec);
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Property list for an allocation range: the two edge values, both shown as linear quantities.
    /// </summary>
    internal class AllocationRangeObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;
        private LanguageAllocationRangeClass lang = MainClass.lang.AllocationRange;

        public AllocationRangeObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            int type = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, type, lang.FirstEdge, PropertyUnitTypeEnum.Linear),
                new BasePropertyClass(1, type, lang.SecondEdge, PropertyUnitTypeEnum.Linear)
            };
        }

        public override List<BasePropertyClass> Props => p_props;

        /// <summary>
        /// Edge values are formatted with the precision string; ids other than 0 and 1 give an
        /// empty string.
        /// </summary>
        public string GetValue(AllocationRangeClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    return _ent.FirstEdge.ToString(_prec);
                case 1:
                    return _ent.SecondEdge.ToString(_prec);
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Property list for a room area mark; the measurement scale label comes from the shared
    /// property texts, the others from the area marker texts.
    /// </summary>
    internal class AreaMarkObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;

        public AreaMarkObjectClass(ObjectTypeEnum type, string name) : base(type, name)
        {
            int typeId = Convert.ToInt32(type);
            LanguageAreaMarkerClass langRoomMarker = MainClass.lang.AreaMarker;
            p_props = new List<BasePropertyClass>(new BasePropertyClass[]
            {
                new BasePropertyClass(0, typeId, langRoomMarker.TotalArea, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, typeId, langRoomMarker.ObjectNumber, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, typeId, langRoomMarker.MarkerType, PropertyUnitTypeEnum.String),
                new BasePropertyClass(3, typeId, langRoomMarker.ObjectName, PropertyUnitTypeEnum.String),
                new BasePropertyClass(4, typeId, langRoomMarker.RoomType, PropertyUnitTypeEnum.String),
                new BasePropertyClass(5, typeId, langRoomMarker.RoomCategory, PropertyUnitTypeEnum.String),
                new BasePropertyClass(6, typeId, langRoomMarker.FloorType, PropertyUnitTypeEnum.String),
                new BasePropertyClass(7, typeId, MainClass.lang.Props.MeasurementScale, PropertyUnitTypeEnum.Linear)
            });
        }

        public override List<BasePropertyClass> Props => p_props;

        public string GetValue(AreaMarkerClass _ent, Polyline _pline, int _propid, string _prec)
        {
            LanguageAreaMarkerClass langRoomMarker = MainClass.lang.AreaMarker;
            switch (_propid)
            {
                // Area is computed from the polyline each time rather than stored, and uses the
                // mark's own precision instead of the precision argument.
                case 0:
                    string precision = SupportClass.GetPrecision(_ent.Precision);
                    double areaConversion = SupportClass.GetAreaConversionFactor();
                    // The conversion factor is squared because it converts lengths and the value
                    // is an area; for example a factor of 0.001 and area 5,000,000 give 5 at scale
                    // 1.
                    return (_pline.Area * areaConversion * areaConversion * _ent.MeasurementScale).ToString(precision);
                case 1:
                    return _ent.ObjectNumber;
                case 2:
                    // Enum values without a matching case fall through to the break and return an
                    // empty string.
                    switch (_ent.RoomMarkerType)
                    {
                        case RoomMarkerTypeEnum.Type1:
                            return langRoomMarker.Type1;
                        case RoomMarkerTypeEnum.Type2:
                            return langRoomMarker.Type2;
                        case RoomMarkerTypeEnum.Type3:
                            return langRoomMarker.Type3;
                        case RoomMarkerTypeEnum.Type4:
                            return langRoomMarker.Type4;
                        case RoomMarkerTypeEnum.Type5:
                            return langRoomMarker.Type5;
                    }
                    break;
                case 3:
                    return _ent.ObjectName;
                case 4:
                    switch (_ent.RoomType)
                    {
                        case RoomTypeEnum.Domestic:
                            return langRoomMarker.RoomDomestic;
                        case RoomTypeEnum.Living:
                            return langRoomMarker.RoomLiving;
                        case RoomTypeEnum.Office:
                            return langRoomMarker.RoomOffice;
                        case RoomTypeEnum.Service:
                            return langRoomMarker.RoomService;
                    }
                    break;
                case 5:
                    switch (_ent.RoomCategory)
                    {
                        case RoomCategoryEnum.A:
                            return langRoomMarker.RoomCategoryA;
                        case RoomCategoryEnum.B:
                            return langRoomMarker.RoomCategoryB;
                        case RoomCategoryEnum.D:
                            return langRoomMarker.RoomCategoryD;
                        case RoomCategoryEnum.G:
                            return langRoomMarker.RoomCategoryG;
                        case RoomCategoryEnum.V1:
                            return langRoomMarker.RoomCategoryV1;
                        case RoomCategoryEnum.V2:
                            return langRoomMarker.RoomCategoryV2;
                        case RoomCategoryEnum.V3:
                            return langRoomMarker.RoomCategoryV3;
                        case RoomCategoryEnum.V4:
                            return langRoomMarker.RoomCategoryV4;
                    }
                    break;
                case 6:
                    return _ent.FloorType;
                case 7:
                    return _ent.MeasurementScale.ToString(_prec);
            }
            return "";
        }
    }

    /// <summary>
    /// Property list for a bounding form: form type, side and length.
    /// </summary>
    internal class BoundingFormObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;
        private LanguageBoundingFormClass lang = MainClass.lang.BoundingForm;
        private LanguageTableCreatorClass tableCreatorLang = MainClass.lang.TableCreator;
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public BoundingFormObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            int type = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, type, lang.FormType, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, type, lang.Side, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, type, tableCreatorLang.Len, PropertyUnitTypeEnum.String)
            };
        }

        public override List<BasePropertyClass> Props => p_props;

        public string GetValue(BoundingFormClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    // Any form type not listed here falls through and shows as empty text.
                    switch (_ent.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm:
                            return propsLang.BoundingFormEnum;
                        case BoundingFormTypeEnum.GroundBorder:
                            return propsLang.GroundBorderEnum;
                        case BoundingFormTypeEnum.HatchStrip:
                            return propsLang.HatchStripEnum;
                        case BoundingFormTypeEnum.ThermoInsulation:
                            return propsLang.ThermoInsulationEnum;
                        case BoundingFormTypeEnum.WaterProofing:
                            return propsLang.WaterpProofingEnum;
                    }
                    break;
                case 1:
                    switch (_ent.Side)
                    {
                        case OrientationSideEnum.Rigth:
                            return propsLang.Right2;
                        case OrientationSideEnum.Left:
                            return propsLang.Left2;
                    }
                    break;
                case 2:
                    // Length comes from the polyline, so it follows the drawn geometry, not a
                    // stored value.
                    return _pline.Length.ToString(_prec);
                default:
                    return "";
            }
            return "";
        }
    }

    /// <summary>
    /// Property list for a break: break type and which break line is drawn.
    /// </summary>
    internal class BreakObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;
        private LanguageBreakClass lang = MainClass.lang.Break;
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public BreakObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            int type = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, type, lang.BreakType, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, type, lang.BreakLine, PropertyUnitTypeEnum.String)
            };
        }

        public override List<BasePropertyClass> Props => p_props;

        public string GetValue(BreakClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    switch (_ent.FormType)
                    {
                        case BreakTypeEnum.Linear:
                            return propsLang.Linear;
                        case BreakTypeEnum.Curvilinear:
                            return propsLang.Curvilinear;
                        case BreakTypeEnum.Cylindrical:
                            return propsLang.Cylindrical;
                    }
                    break;
                case 1:
                    // The line choice is first, second or both; an unlisted value shows as empty
                    // text.
                    switch (_ent.FormLine)
                    {
                        case BreakLinesEnum.First:
                            return propsLang.First;
                        case BreakLinesEnum.Second:
                            return propsLang.Second;
                        case BreakLinesEnum.Both:
                            return propsLang.Both;
                    }
                    break;
                default:
                    return "";
            }
            return "";
        }
    }

    /// <summary>
    /// Property list for a chain leader: two texts, alignment, orientation, arrow style and arrow
    /// size.
    /// </summary>
    internal class ChainLeaderObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public ChainLeaderObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            int type = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, type, propsLang.TextString1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, type, propsLang.TextString2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, type, propsLang.TextAlignment, PropertyUnitTypeEnum.String),
                new BasePropertyClass(3, type, propsLang.LineOrientation, PropertyUnitTypeEnum.String),
                new BasePropertyClass(4, type, propsLang.ArrowStyle, PropertyUnitTypeEnum.String),
                new BasePropertyClass(5, type, propsLang.ArrowSize, PropertyUnitTypeEnum.Nimeric)
            };
        }

        public override List<BasePropertyClass> Props => p_props;

        public string GetValue(ChainLeaderClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    return _ent.Text1;
                case 1:
                    return _ent.Text2;
                case 2:
                    switch (_ent.TextAlignment)
                    {
                        case AlignmentSideEnum.Rigth:
                            return propsLang.Right;
                        case AlignmentSideEnum.Left:
                            return propsLang.Left;
                        case AlignmentSideEnum.Center:
                            return propsLang.Center;
                    }
                    break;
                case 3:
                    switch (_ent.Orientation)
                    {
                        case OrientationSideEnum.Rigth:
                            return propsLang.Right2;
                        case OrientationSideEnum.Left:
                            return propsLang.Left2;
                    }
                    break;
                case 4:
                    // Arrow names are mapped here case by case; the crested leader uses a shared
                    // helper for the same mapping.
                    switch (_ent.ArrowType)
                    {
                        case ArrowEnum.Angle:
                            return propsLang.Angle;
                        case ArrowEnum.Arrow:
                            return propsLang.Arrow;
                        case ArrowEnum.CloseArrow:
                            return propsLang.ClosedArrow;
                        case ArrowEnum.HalfArrow:
                            return propsLang.HalfArrow;
                        case ArrowEnum.None:
                            return propsLang.No;
                        case ArrowEnum.OpenArrow:
                            return propsLang.OpenArrow;
                        case ArrowEnum.Point:
                            return propsLang.Point;
                        case ArrowEnum.Resection:
                            return propsLang.Resection;
                    }
                    break;
                case 5:
                    // Arrow size uses plain ToString with no precision string, unlike the linear
                    // values.
                    return _ent.ArrowSize.ToString();
                default:
                    return "";
            }
            return "";
        }
    }

    /// <summary>
    /// Property list for a construction mark line: two texts and their alignment.
    /// </summary>
    internal class ConstructionMarkLineObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;
        private LanguagePropClass propsLang = MainClass.lang.Props;

        public ConstructionMarkLineObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            int type = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, type, propsLang.TextString1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, type, propsLang.TextString2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, type, propsLang.TextAlignment, PropertyUnitTypeEnum.String)
            };
        }

        public override List<BasePropertyClass> Props => p_props;

        public string GetValue(ConstructionMarkLineClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    return _ent.Text1;
                case 1:
                    return _ent.Text2;
                case 2:
                    // An alignment outside right, left and center shows as empty text.
                    switch (_ent.TextAlignment)
                    {
                        case AlignmentSideEnum.Rigth:
                            return propsLang.Right;
                        case AlignmentSideEnum.Left:
                            return propsLang.Left;
                        case AlignmentSideEnum.Center:
                            return propsLang.Center;
                    }
                    break;
                default:
                    return "";
            }
            return "";
        }
    }

    // Выноска с полкой
    internal class CrestedLeaderObjectClass : BaseObjectClass
    {
        private List<BasePropertyClass> p_props;
        private LanguagePropClass propsLang = MainClass.lang.Props;

        /// <summary>
        /// Same six properties and ids as the chain leader, so both lists must be kept in step if
        /// either changes.
        /// </summary>
        public CrestedLeaderObjectClass(ObjectTypeEnum _type, string _name) : base(_type, _name)
        {
            int type = Convert.ToInt32(_type);
            p_props = new List<BasePropertyClass>
            {
                new BasePropertyClass(0, type, propsLang.TextString1, PropertyUnitTypeEnum.String),
                new BasePropertyClass(1, type, propsLang.TextString2, PropertyUnitTypeEnum.String),
                new BasePropertyClass(2, type, propsLang.TextAlignment, PropertyUnitTypeEnum.String),
                new BasePropertyClass(3, type, propsLang.LineOrientation, PropertyUnitTypeEnum.String),
                new BasePropertyClass(4, type, propsLang.ArrowStyle, PropertyUnitTypeEnum.String),
                new BasePropertyClass(5, type, propsLang.ArrowSize, PropertyUnitTypeEnum.Nimeric)
            };
        }

        public override List<BasePropertyClass> Props => p_props;

        public string GetValue(CrestedLeaderClass _ent, Polyline _pline, int _propid, string _prec)
        {
            switch (_propid)
            {
                case 0:
                    return _ent.Text1;
                case 1:
                    return _ent.Text2;
                case 2:
                    switch (_ent.TextAlignment)
                    {
                        case AlignmentSideEnum.Rigth:
                            return propsLang.Right;
                        case AlignmentSideEnum.Left:
                            return propsLang.Left;
                        case AlignmentSideEnum.Center:
                            return propsLang.Center;
                    }
                    break;
                case 3:
                    switch (_ent.Orientation)
                    {
                        case OrientationSideEnum.Rigth:
                            return propsLang.Right2;
                        case OrientationSideEnum.Left:
                            return propsLang.Left2;
                    }
                    break;
                case 4:
                    // Arrow name comes from the shared helper rather than a local switch.
                    return SupportClass.ArrowTypeToString(_ent.ArrowType);
                case 5:
                    return _ent.ArrowSize.ToString();
                default:
                    return "";
            }
            return "";
        }
    }
}
