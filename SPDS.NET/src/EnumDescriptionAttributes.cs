/*
 * Maps short string keys, given on enum members, to display text taken from the groups of a
 * LanguageClass, so each member can be shown in the current language. Each attribute class pairs a
 * constructor, which passes its key through Describe with the global language, with a static
 * Describe that is, in all but the last class, a single switch from key to one property of one
 * language group. The classes share no state; they differ only in their key set and in the group
 * they read, and several reuse the same key spelling with different targets.
 */
using System.ComponentModel;
using SPDS.NET.Language;

namespace SPDS.NET
{
    // Descriptions of enum members, looked up by a resource key in the language tables. The text
    // is fixed when the attribute is instantiated, from MainClass.lang; Describe gives the text of
    // a key in any language. A key that no table knows is shown as it is.

    internal class EndMarkerEnumDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// An attribute argument must be a compile-time constant, so the enum member can only give
        /// the key; the lookup runs here in the constructor chain, before DescriptionAttribute
        /// stores the result.
        /// </summary>
        public EndMarkerEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        /// <summary>
        /// Keys are compared exactly and case-sensitively by the string switch, so "noDraw" falls
        /// to the default and is shown as typed. A null key also reaches the default and comes back
        /// as null. The language object is read only when a key matches, so an unknown key needs no
        /// language at all.
        /// </summary>
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                // Key and EndMark property share a spelling in every case here, e.g. "Fold45Left"
                // gives lang.EndMark.Fold45Left.
                case "NoDraw": return lang.EndMark.NoDraw;
                case "HookLeft": return lang.EndMark.HookLeft;
                case "HookRight": return lang.EndMark.HookRight;
                case "FoldLeft": return lang.EndMark.FoldLeft;
                case "FoldRight": return lang.EndMark.FoldRight;
                case "Fold45Left": return lang.EndMark.Fold45Left;
                case "Fold45Right": return lang.EndMark.Fold45Right;
                case "FoldTo": return lang.EndMark.FoldTo;
                case "FoldOfType1": return lang.EndMark.FoldOfType1;
                case "FoldOfType2": return lang.EndMark.FoldOfType2;
                case "Plate": return lang.EndMark.Plate;
                case "Hoop": return lang.EndMark.Hoop;
                case "AnchorStrain": return lang.EndMark.AnchorStrain;
                case "AnchorSealed": return lang.EndMark.AnchorSealed;
                case "Break": return lang.EndMark.Break;
                case "Circle": return lang.EndMark.Circle;
                case "CircleFilled": return lang.EndMark.CircleFilled;
                case "Square": return lang.EndMark.Square;
                case "SquareFilled": return lang.EndMark.SquareFilled;
                case "TriangleIn": return lang.EndMark.TriangleIn;
                case "TriangleInFilled": return lang.EndMark.TriangleInFilled;
                case "TriangleOut": return lang.EndMark.TriangleOut;
                case "TriangleOutFilled": return lang.EndMark.TriangleOutFilled;
                case "Arrow45": return lang.EndMark.Arrow45;
                case "Arrow10": return lang.EndMark.Arrow10;
                case "ArrowSkewLeft": return lang.EndMark.ArrowSkewLeft;
                case "ArrowSkewRight": return lang.EndMark.ArrowSkewRight;
                case "ArrowFilledNotch": return lang.EndMark.ArrowFilledNotch;
                case "ArrowFilled": return lang.EndMark.ArrowFilled;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Keys are the numbers 0 to 15 written as strings, each selecting the WeldJoint item with the
    /// same number; "16" or "07" falls to the default and shows the digits themselves.
    /// </summary>
    internal class WeldJointEnumDescriptionAttribute : DescriptionAttribute
    {
        public WeldJointEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "0": return lang.WeldJoint.Item0;
                case "1": return lang.WeldJoint.Item1;
                case "2": return lang.WeldJoint.Item2;
                case "3": return lang.WeldJoint.Item3;
                case "4": return lang.WeldJoint.Item4;
                case "5": return lang.WeldJoint.Item5;
                case "6": return lang.WeldJoint.Item6;
                case "7": return lang.WeldJoint.Item7;
                case "8": return lang.WeldJoint.Item8;
                case "9": return lang.WeldJoint.Item9;
                case "10": return lang.WeldJoint.Item10;
                case "11": return lang.WeldJoint.Item11;
                case "12": return lang.WeldJoint.Item12;
                case "13": return lang.WeldJoint.Item13;
                case "14": return lang.WeldJoint.Item14;
                case "15": return lang.WeldJoint.Item15;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Arrowhead names, all read from the Props group.
    /// </summary>
    internal class ArrowEnumDescriptionAttribute : DescriptionAttribute
    {
        public ArrowEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                // "none" shares lang.Props.None with the border "none" key below, whereas the
                // subsidiary sign "none" reads NoSign.
                case "none": return lang.Props.None;
                case "HalfArrow": return lang.Props.HalfArrow;
                case "Point": return lang.Props.Point;
                case "Resection": return lang.Props.Resection;
                case "Angle": return lang.Props.Angle;
                case "Arrow": return lang.Props.Arrow;
                case "OpenArrow": return lang.Props.OpenArrow;
                // The key "CloseArrow" reads the property ClosedArrow; the two are spelled
                // differently, so the key must match what the enum member passes, not the property
                // name.
                case "CloseArrow": return lang.Props.ClosedArrow;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Uses the same eight keys as the room category attribute below, but maps them to
    /// ExplosiveType1 to ExplosiveType8 in key order, so "v1" gives ExplosiveType3 and "d" gives
    /// ExplosiveType8.
    /// </summary>
    internal class ExplosiveCoefficientEnumDescriptionAttribute : DescriptionAttribute
    {
        public ExplosiveCoefficientEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "a": return lang.AreaMarker.ExplosiveType1;
                case "b": return lang.AreaMarker.ExplosiveType2;
                case "v1": return lang.AreaMarker.ExplosiveType3;
                case "v2": return lang.AreaMarker.ExplosiveType4;
                case "v3": return lang.AreaMarker.ExplosiveType5;
                case "v4": return lang.AreaMarker.ExplosiveType6;
                case "g": return lang.AreaMarker.ExplosiveType7;
                case "d": return lang.AreaMarker.ExplosiveType8;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Same keys as above, read from the RoomCategory texts, e.g. "v3" gives RoomCategoryV3. Which
    /// table a key reaches depends only on the attribute class placed on the member.
    /// </summary>
    internal class RoomCategoryEnumDescriptionAttribute : DescriptionAttribute
    {
        public RoomCategoryEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "a": return lang.AreaMarker.RoomCategoryA;
                case "b": return lang.AreaMarker.RoomCategoryB;
                case "v1": return lang.AreaMarker.RoomCategoryV1;
                case "v2": return lang.AreaMarker.RoomCategoryV2;
                case "v3": return lang.AreaMarker.RoomCategoryV3;
                case "v4": return lang.AreaMarker.RoomCategoryV4;
                case "g": return lang.AreaMarker.RoomCategoryG;
                case "d": return lang.AreaMarker.RoomCategoryD;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Placement words from Props; "lr" and "rl" are the two direction keys, giving LeftToRight and
    /// RightToLeft.
    /// </summary>
    internal class SideEnumDescriptionAttribute : DescriptionAttribute
    {
        public SideEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "right": return lang.Props.Right;
                case "left": return lang.Props.Left;
                case "center": return lang.Props.Center;
                case "up": return lang.Props.Up;
                case "down": return lang.Props.Down;
                case "lr": return lang.Props.LeftToRight;
                case "rl": return lang.Props.RightToLeft;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Each key names its Props property exactly, e.g. "TavrPlatePlate" gives
    /// lang.Props.TavrPlatePlate.
    /// </summary>
    internal class WeldTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public WeldTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "LapBoltBolt": return lang.Props.LapBoltBolt;
                case "LapBoltPlate": return lang.Props.LapBoltPlate;
                case "LapPlatePlate": return lang.Props.LapPlatePlate;
                case "ButtPlatePlate": return lang.Props.ButtPlatePlate;
                case "TavrPlatePlate": return lang.Props.TavrPlatePlate;
                case "AngularPlatePlateNoBevel": return lang.Props.AngularPlatePlateNoBevel;
                case "AngularPlatePlateBevel": return lang.Props.AngularPlatePlateBevel;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Angle steps are mostly numbers shown with a degree sign; only "arbitrary" is translated.
    /// </summary>
    internal class AngleStepEnumDescriptionAttribute : DescriptionAttribute
    {
        public AngleStepEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "arbitrary": return lang.Props.Arbitrary;
                // Every other key gets the sign, not only numeric ones: "15" becomes "15°", and an
                // unknown word such as "fine" becomes "fine°". A null key gives "°", since
                // concatenating null with a string yields that string.
                default: return resourceId + "°";
            }
        }
    }

    /// <summary>
    /// Ways of writing a slope or angle value, all read from Props.
    /// </summary>
    internal class AngleTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public AngleTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "ratio": return lang.Props.Ratio;
                case "decimal": return lang.Props.Decimal;
                case "percent": return lang.Props.Percent;
                case "permille": return lang.Props.Permille;
                case "degree": return lang.Props.Degree;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Two-letter keys, each reading a Props property whose name ends in Enum, e.g. "ti" gives
    /// ThermoInsulationEnum.
    /// </summary>
    internal class BoundingFormEnumDescriptionAttribute : DescriptionAttribute
    {
        public BoundingFormEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "bf": return lang.Props.BoundingFormEnum;
                case "wp": return lang.Props.WaterpProofingEnum;
                case "gb": return lang.Props.GroundBorderEnum;
                case "ti": return lang.Props.ThermoInsulationEnum;
                case "hs": return lang.Props.HatchStripEnum;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Five layouts from the AreaMarker group; "type1" and "type2" reappear in the marker type
    /// attribute below, but there they read lang.Props.Type1 and Type2.
    /// </summary>
    internal class RoomMarkerTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public RoomMarkerTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "type1": return lang.AreaMarker.Type1;
                case "type2": return lang.AreaMarker.Type2;
                case "type3": return lang.AreaMarker.Type3;
                case "type4": return lang.AreaMarker.Type4;
                case "type5": return lang.AreaMarker.Type5;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Room uses from AreaMarker, one text per key.
    /// </summary>
    internal class RoomTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public RoomTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "living": return lang.AreaMarker.RoomLiving;
                case "domestic": return lang.AreaMarker.RoomDomestic;
                case "office": return lang.AreaMarker.RoomOffice;
                case "service": return lang.AreaMarker.RoomService;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// "none" here reads NoSign, while the roughness key "nosign" reads a separate NoSign2.
    /// </summary>
    internal class SubsidiarySignEnumDescriptionAttribute : DescriptionAttribute
    {
        public SubsidiarySignEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "none": return lang.Props.NoSign;
                case "cutenforcement": return lang.Props.CutEnforcement;
                case "noclosedcontour": return lang.Props.NoClosedContour;
                case "smoothtransition": return lang.Props.SmoothTransition;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Shapes from the WeldAssembly group; keys combine side count and bevel, e.g. "twonobevel"
    /// gives TwoSideNoBevel.
    /// </summary>
    internal class WeldFormEnumDescriptionAttribute : DescriptionAttribute
    {
        public WeldFormEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "onebevel": return lang.WeldAssembly.OneSideBevel;
                case "twobevel": return lang.WeldAssembly.TwoSideBevel;
                case "onenobevel": return lang.WeldAssembly.OneSideNoBevel;
                case "twonobevel": return lang.WeldAssembly.TwoSideNoBevel;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Border styles; "none" gives the same Props.None text as the arrow "none".
    /// </summary>
    internal class BorderTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public BorderTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "none": return lang.Props.None;
                case "underline": return lang.Props.Underline;
                case "frame": return lang.Props.Frame;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Three keys reading Props.First, Second and Both.
    /// </summary>
    internal class BreakLineEnumDescriptionAttribute : DescriptionAttribute
    {
        public BreakLineEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "first": return lang.Props.First;
                case "second": return lang.Props.Second;
                case "both": return lang.Props.Both;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Unlike most keys in this file, these begin with a capital letter; matching is
    /// case-sensitive, so "linear" would be shown as it stands.
    /// </summary>
    internal class BreakTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public BreakTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "Linear": return lang.Props.Linear;
                case "Curvilinear": return lang.Props.Curvilinear;
                case "Cylindrical": return lang.Props.Cylindrical;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Outline shapes, read from the PositionalMark group.
    /// </summary>
    internal class PositionalMarkShapeEnumDescriptionAttribute : DescriptionAttribute
    {
        public PositionalMarkShapeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "circle": return lang.PositionalMark.Circle;
                case "square": return lang.PositionalMark.Square;
                case "rhomb": return lang.PositionalMark.Rhomb;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Roughness sign options; "nosign" reads NoSign2, kept apart from the NoSign text used by the
    /// subsidiary sign.
    /// </summary>
    internal class RoughnessSignEnumDescriptionAttribute : DescriptionAttribute
    {
        public RoughnessSignEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "nosign": return lang.Props.NoSign2;
                case "chainsign": return lang.Props.ChainSign;
                case "chesssign": return lang.Props.ChessSign;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Sheet orientation, two keys from Props.
    /// </summary>
    internal class FormatOrientationEnumDescriptionAttribute : DescriptionAttribute
    {
        public FormatOrientationEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "portrait": return lang.Props.Portrait;
                case "landscape": return lang.Props.Landscape;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Hatch continuity, two keys from Props.
    /// </summary>
    internal class HatchTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public HatchTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "intermittent": return lang.Props.Intermittent;
                case "continuous": return lang.Props.Continuous;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Two marker types read from Props, not from AreaMarker, although the room marker attribute
    /// uses the same "type1" and "type2" keys.
    /// </summary>
    internal class MarkerTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        public MarkerTypeEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "type1": return lang.Props.Type1;
                case "type2": return lang.Props.Type2;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// "right" and "left" read Right2 and Left2, texts separate from the Right and Left used by the
    /// side attribute, so the same key can read differently in the two lists.
    /// </summary>
    internal class OrientationEnumDescriptionAttribute : DescriptionAttribute
    {
        public OrientationEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        internal static string Describe(string resourceId, LanguageClass lang)
        {
            switch (resourceId)
            {
                case "right": return lang.Props.Right2;
                case "left": return lang.Props.Left2;
                default: return resourceId;
            }
        }
    }

    /// <summary>
    /// Has no table: Describe ignores the language and returns the key, so a member marked "3" is
    /// described as "3" in every language, and a null key as null.
    /// </summary>
    internal class FormatMultipleEnumDescriptionAttribute : DescriptionAttribute
    {
        public FormatMultipleEnumDescriptionAttribute(string resourceId) : base(Describe(resourceId, MainClass.lang)) { }
        // The multiple is shown as its number.
        internal static string Describe(string resourceId, LanguageClass lang) => resourceId;
    }
}
