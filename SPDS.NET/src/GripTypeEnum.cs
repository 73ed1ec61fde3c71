namespace SPDS.NET
{
    public enum GripTypeEnum
    {
        /// <summary>
        /// Implicit sequential values; inserting a member renumbers all later grips.
        /// </summary>
        None,

        MainStart,

        MainEnd,

        MainMid,

        OffsetStart,  // для рёбер жесткости

        OffsetEnd,    // для рёбер жесткости

        MarkerSelection, // для маркеров

        Add, // для маркеров

        Remove, // для маркеров

        Alignment,

        Mirror,

        Point1,

        Point2,

        Selector,

        Rotating,

        Text1,

        Text2,

        MainMidVert,

        // Для ВРХ

        Mask1,

        Mask2,

        Mask3,

        Mask4,

        MarkerMove,

        // Для осей

        AxisDigitMid,

        AxisAlphMid,

        SecondStart,

        SecondEnd,

        SecondMid,

        // Маркер фрагмента

        Center
    }
}
