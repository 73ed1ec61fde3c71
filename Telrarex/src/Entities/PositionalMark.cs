using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Positional mark of the older product (an MLeader; its leader lines point at the marked items).
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1000 NodeName (the mark's text)   [5] 1070 MarkForm (PositionalMarkForm)
    /// </summary>
    public class PositionalMark : MLeaderWrapper
    {
        public PositionalMark(MLeader ent) : base(ent) { }

        public string NodeName => S(4);
        public PositionalMarkForm MarkForm => E<PositionalMarkForm>(5);
    }
}
