/*
 * Sixteen weld kinds, numbered 0 to 15, whose values encode four two-way choices as bits: 8 for
 * Butt over Angular, 4 for Mounting over Factory, 2 for Discrete over Solid and 1 for Invisible
 * over Visible. Each description is the value written as a decimal string.
 */
namespace SPDS.NET
{
    public enum WeldTypeEnum
    {
        [WeldJointEnumDescription("0")]
        AngularFactorySolidVisible = 0,

        [WeldJointEnumDescription("1")]
        AngularFactorySolidInvisible = 1,

        [WeldJointEnumDescription("2")]
        AngularFactoryDiscreteVisible = 2,

        [WeldJointEnumDescription("3")]
        AngularFactoryDiscreteInvisible = 3,

        [WeldJointEnumDescription("4")]
        AngularMountingSolidVisible = 4,

        [WeldJointEnumDescription("5")]
        AngularMountingSolidInvisible = 5,

        [WeldJointEnumDescription("6")]
        AngularMountingDiscreteVisible = 6,

        [WeldJointEnumDescription("7")]
        AngularMountingDiscreteInvisible = 7,

        /// <summary>
        /// This is the first value with the 8 bit set; the eight members from here repeat the
        /// Angular pattern with 8 added.
        /// </summary>
        [WeldJointEnumDescription("8")]
        ButtFactorySolidVisible = 8,

        [WeldJointEnumDescription("9")]
        ButtFactorySolidInvisible = 9,

        [WeldJointEnumDescription("10")]
        ButtFactoryDiscreteVisible = 10,

        [WeldJointEnumDescription("11")]
        ButtFactoryDiscreteInvisible = 11,

        [WeldJointEnumDescription("12")]
        ButtMountingSolidVisible = 12,

        [WeldJointEnumDescription("13")]
        ButtMountingSolidInvisible = 13,

        /// <summary>
        /// 14 = 8 (Butt) + 4 (Mounting) + 2 (Discrete) + 0 (Visible).
        /// </summary>
        [WeldJointEnumDescription("14")]
        ButtMountingDiscreteVisible = 14,

        [WeldJointEnumDescription("15")]
        ButtMountingDiscreteInvisible = 15,
    }
}
