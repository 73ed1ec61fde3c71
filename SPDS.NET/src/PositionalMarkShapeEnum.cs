/*
 * Three mark shapes numbered from 1, so a zero value matches none of circle, square or rhomb.
 */
namespace SPDS.NET
{
    public enum PositionalMarkShapeEnum
    {
        [PositionalMarkShapeEnumDescription("circle")]
        Circle = 1,

        [PositionalMarkShapeEnumDescription("square")]
        Square = 2,

        [PositionalMarkShapeEnumDescription("rhomb")]
        Rhomb = 3
    }
}
