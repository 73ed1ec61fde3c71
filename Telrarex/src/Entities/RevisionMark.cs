using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Revision mark of the older product (an MLeader; its leader lines point at the revised places).
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1000 TextStyleName   [5] 1000 MainText   [6] 1000 CommentText   [7] 1070 AngularStep (RevisionMarkAngularStep)
    /// </summary>
    public class RevisionMark : MLeaderWrapper
    {
        public RevisionMark(MLeader ent) : base(ent) { }

        public string TextStyleName => S(4);
        public string MainText => S(5);
        public string CommentText => S(6);
        public RevisionMarkAngularStep AngularStep => E<RevisionMarkAngularStep>(7);
    }
}
