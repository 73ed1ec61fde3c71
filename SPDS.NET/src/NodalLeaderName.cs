/*
 * Holds the three text values of a nodal leader callout (node number, sheet number and node
 * address), each starting as an empty string.
 */
namespace SPDS.NET
{
    // class for nodal leader callout
    public class NodalLeaderName
    {
        public NodalLeaderName()
        {
            NodeNumber = string.Empty;
            SheetNumber = string.Empty;
            NodeAddress = string.Empty;
        }

        public string NodeNumber { get; set; }

        public string SheetNumber { get; set; }

        public string NodeAddress { get; set; }
    }
}
