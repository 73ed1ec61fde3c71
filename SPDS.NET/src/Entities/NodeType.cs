namespace SPDS.NET.Entities
{
    /// <summary>
    /// Перечисление типов инекса от 0 до n, где n наибольший тид
    /// </summary>
    public enum NodeType
    {
        /// <summary>
        /// Values run from 0 in declaration order; insert only at the end.
        /// </summary>
        MainRoot,

        GenericNode,

        TextNode,

        TechnicalNotesRoot,

        TechnicalSpecificationsRoot,

        TechnicalConditionsRoot,

        DeadJointGOSTRoot,

        AreaMarkDefinitions
    }
}
