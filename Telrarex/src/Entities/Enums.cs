namespace Telrarex.Entities
{
    // Enums of the older objects; the readers store each as its number (xdata code 1070).

    /// <summary>
    /// Arrowheads. One set for all kinds, each kind naming its own members. 0 to 9 are also the arrow
    /// codes that a leader record holds at position [4] (crested and chain leaders read them so).
    /// </summary>
    public enum ArrowHeadType
    {
        None = 0, Arrow = 1, OpenArrow = 2, HalfArrow = 3, Point = 4, Resection = 5, Angle = 6, ClosedArrow = 7, Open = 8, CloseArrow = 9,
        Default, DefaultArrow, Blank, Closed, ClosedBlank, ClosedFilled, ClosedTriangular, OpenedTriangular, Datum, Origin,
        Angular, Reflection, Reinforce, WitoutArrowHead
    }

    public enum EndMarkerType
    {
        Simple, AnchorSealed, AnchorStrain, Arrow10, Arrow45, ArrowFilled, ArrowFilledNotch, ArrowSkewLeft, ArrowSkewRight, Break,
        Circle, CircleFilled, Fold45Left, Fold45Right, FoldLeft, FoldOfType1, FoldOfType2, FoldRight, FoldTo, HookLeft, HookRight,
        Hoop, Plate, Square, SquareFilled, TriangleIn, TriangleInFilled, TriangleOut, TriangleOutFilled
    }

    public enum WeldJointType
    {
        AngularFactorySolidVisible, AngularFactorySolidInvisible, AngularFactoryDiscreteVisible, AngularFactoryDiscreteInvisible,
        AngularMountingSolidVisible, AngularMountingSolidInvisible, AngularMountingDiscreteVisible, AngularMountingDiscreteInvisible,
        ButtFactorySolidVisible, ButtFactorySolidInvisible, ButtFactoryDiscreteVisible, ButtFactoryDiscreteInvisible,
        ButtMountingSolidVisible, ButtMountingSolidInvisible, ButtMountingDiscreteVisible, ButtMountingDiscreteInvisible
    }

    public enum WeldAssemblyType
    {
        LapBoltBolt, LapPlateBoltOne, LapPlateBoltTwo, LapPlateBoltThree, LapPlatePlate,
        AngularPlatePlateBevel, AngularPlatePlateNoBevel,
        ButtPlatePlateZero, ButtPlatePlateOne, ButtPlatePlateTwo, ButtPlatePlateThree,
        TavrPlatePlateZero, TavrPlatePlateOne, TavrPlatePlateTwo, TavrPlatePlateThree
    }

    public enum AreaMarkType { Type1, Type2, Type3, Type4, Type5 }

    public enum DipKeyUnits { Ratio, Decimal, Percents, Permille, Degrees }

    public enum SubsidiarySign { None, SmoothTransition, NoClosedContour, CutEnforcement }

    public enum FormatDesignation { A0, A1, A2, A3, A4, A5 }

    public enum FormatOrientation { Landscape, Portrait }

    public enum BoundingFormType { BoundingForm, WaterProofing, GroundBorder, ThermoInsulation, HatchStrip }

    public enum SectionLookDirection { Left, Right, LeftToRight }

    public enum BreakingType { Linear, Curvilinear, Cylindrical }

    public enum BreakingLines { First, Second, Both }

    /// <summary>None: the break masks nothing; Fixed: it masks a fixed rectangle.</summary>
    public enum BreakingMaskingType { None, Fixed }

    public enum KindJointSymbol { NoSymbol, ChainSymbol, ToboggansSymbol }

    public enum PositionalMarkForm { Circle, Square, Rhomb }

    public enum RevisionMarkAngularStep { Arbitrary, RevisionMarkAngle15, RevisionMarkAngle30, RevisionMarkAngle45, RevisionMarkAngle90 }
}
