/*
 * Properties a filter can compare, numbered in order from Color at 0 to NumOfVertices at 9.
 */
namespace SPDS.NET.Entities
{
    public enum FilterPropertyEnum
    {
        Color,
        
        Layer,
        
        LineType,
        
        LineWeight,
        
        GlobalWidth,
        
        Elevation,
        
        Length,
        
        Area,
        
        Closed,
        
        NumOfVertices,
    }
}
