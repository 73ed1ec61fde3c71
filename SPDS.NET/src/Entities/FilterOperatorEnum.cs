/*
 * Filter comparison operators: None is the default 0, followed by equality, ordering and
 * containment tests.
 */
namespace SPDS.NET.Entities
{
    public enum FilterOperatorEnum
    {
        None,
        
        Equal,
        
        NotEqual,
        
        More,
        
        Less,
        
        MoreEqual,
        
        LessEqual,
        
        Contain,
        
        NotContain,
    }
}
