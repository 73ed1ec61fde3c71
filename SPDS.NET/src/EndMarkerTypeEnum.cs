/*
 * Lists 29 end marker styles, numbered 0 to 28 without gaps. Every description equals its member
 * name except for Simple at 0, whose description is "NoDraw", so a default value reads as "NoDraw"
 * through its description but as "Simple" through ToString(). Related styles sit in runs: hooks
 * and folds at 1–9, plate through break at 10–14, paired shapes at 15–22 and arrows at 23–28.
 */
namespace SPDS.NET
{
    public enum EndMarkerTypeEnum
    {
        /// <summary>
        /// As value 0, this is what an uninitialised field or default(EndMarkerTypeEnum) holds.
        /// </summary>
        [EndMarkerEnumDescription("NoDraw")]
        Simple = 0,

        [EndMarkerEnumDescription("HookLeft")]
        HookLeft = 1,

        [EndMarkerEnumDescription("HookRight")]
        HookRight = 2,

        [EndMarkerEnumDescription("FoldLeft")]
        FoldLeft = 3,

        [EndMarkerEnumDescription("FoldRight")]
        FoldRight = 4,

        [EndMarkerEnumDescription("Fold45Left")]
        Fold45Left = 5,

        [EndMarkerEnumDescription("Fold45Right")]
        Fold45Right = 6,

        [EndMarkerEnumDescription("FoldTo")]
        FoldTo = 7,

        [EndMarkerEnumDescription("FoldOfType1")]
        FoldOfType1 = 8,

        [EndMarkerEnumDescription("FoldOfType2")]
        FoldOfType2 = 9,

        [EndMarkerEnumDescription("Plate")]
        Plate = 10,

        [EndMarkerEnumDescription("Hoop")]
        Hoop = 11,

        [EndMarkerEnumDescription("AnchorStrain")]
        AnchorStrain = 12,

        [EndMarkerEnumDescription("AnchorSealed")]
        AnchorSealed = 13,

        [EndMarkerEnumDescription("Break")]
        Break = 14,

        /// <summary>
        /// From here to 22, each unfilled shape is followed directly by its filled variant, so
        /// filled = unfilled + 1; for example, Circle 15 gives CircleFilled 16.
        /// </summary>
        [EndMarkerEnumDescription("Circle")]
        Circle = 15,

        [EndMarkerEnumDescription("CircleFilled")]
        CircleFilled = 16,

        [EndMarkerEnumDescription("Square")]
        Square = 17,

        [EndMarkerEnumDescription("SquareFilled")]
        SquareFilled = 18,

        [EndMarkerEnumDescription("TriangleIn")]
        TriangleIn = 19,

        [EndMarkerEnumDescription("TriangleInFilled")]
        TriangleInFilled = 20,

        [EndMarkerEnumDescription("TriangleOut")]
        TriangleOut = 21,

        [EndMarkerEnumDescription("TriangleOutFilled")]
        TriangleOutFilled = 22,

        /// <summary>
        /// The last six members, 23 to 28, are all arrow variants.
        /// </summary>
        [EndMarkerEnumDescription("Arrow45")]
        Arrow45 = 23,

        [EndMarkerEnumDescription("Arrow10")]
        Arrow10 = 24,

        [EndMarkerEnumDescription("ArrowSkewLeft")]
        ArrowSkewLeft = 25,

        [EndMarkerEnumDescription("ArrowSkewRight")]
        ArrowSkewRight = 26,

        [EndMarkerEnumDescription("ArrowFilledNotch")]
        ArrowFilledNotch = 27,

        [EndMarkerEnumDescription("ArrowFilled")]
        ArrowFilled = 28
    }
}
