/*
 * Internal contract that requires a single read-write bool property, Anno.
 */
namespace SPDS.NET.Interfaces
{
    internal interface IAnnotative
    {
        bool Anno { get; set; }
    }
}
