using SPDS.NET.Entities;
using SPDS.NET.Styles;

namespace SPDS.NET.UI.Leaders
{
    /// <summary>
    /// Node number, sheet number and node address of a nodal secant leader; with no leader passed, a new one
    /// is created with the document's default style.
    /// </summary>
    public class NodalSecantLeaderCreateDialog : NodeLeaderDialog
    {
        public NodalSecantLeaderCreateDialog(NodalSecantLeaderClass leader = null) : this(leader ?? new NodalSecantLeaderClass(), leader == null) { }

        private NodalSecantLeaderCreateDialog(NodalSecantLeaderClass leader, bool isNew)
            : base("NodalSecantLeaderCreateDialog", MainClass.lang.Props.NodalSecantLeader, "NodalSecantLeader", isNew, leader.NodeNumber, leader.SheetNumber, leader.NodeAddress) => Leader = leader;

        public NodalSecantLeaderClass Leader { get; }

        protected override BaseStyleClass LeaderStyle => Leader.Style;

        protected override void Save(string node, string sheet, string address)
        {
            Leader.NodeNumber = node;
            Leader.SheetNumber = sheet;
            Leader.NodeAddress = address;
        }

        protected override void ApplyDefaultStyle()
        {
            var id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.NodalSecantLeader);
            Leader.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.NodalSecantLeader, id) as NodalSecantLeaderStyleClass ?? new NodalSecantLeaderStyleClass());
        }
    }
}
