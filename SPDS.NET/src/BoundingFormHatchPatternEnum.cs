/*
 * Pairs fifteen hatch choices, numbered 0 to 14, with uppercase pattern names through the standard
 * DescriptionAttribute. The descriptions keep hyphens and underscores that the member names drop,
 * for example ArConc against "AR-CONC" and GOSTGround against "GOST_GROUND". As a result,
 * ToString() on a member gives a different string from its description.
 */
namespace SPDS.NET
{
    using System.ComponentModel;

    public enum BoundingFormHatchPatternEnum
    {
        [Description("ANSI31")]
        Ansi31 = 0,

        [Description("ANSI32")]
        Ansi32 = 1,

        [Description("ANSI34")]
        Ansi34 = 2,

        [Description("ANSI37")]
        Ansi37 = 3,

        [Description("DOTS")]
        Dots = 4,

        [Description("NET")]
        Net = 5,

        [Description("SOLID")]
        Solid = 6,

        [Description("ANGLE")]
        Angle = 7,

        [Description("AR-CONC")]
        ArConc = 8,

        [Description("AR-SAND")]
        ArSand = 9,

        [Description("AR-HBONE")]
        ArHbone = 10,

        [Description("EARTH")]
        Earth = 11,

        [Description("GOST_GROUND")]
        GOSTGround = 12,

        [Description("GRAVEL")]
        Gravel = 13,

        [Description("AR-B816")]
        ArB816 = 14,
    }
}
