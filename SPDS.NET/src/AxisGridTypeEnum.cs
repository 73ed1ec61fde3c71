/*
 * Two axis grid kinds; Digital is the default value 0.
 */
namespace SPDS.NET
{
    public enum AxisGridTypeEnum
    {
        Digital,
        Alphabetical,
    }
}
