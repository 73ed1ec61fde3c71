using SPDS.NET.Entities;
using SPDS.NET.Styles;

namespace SPDS.NET.UI.Leaders
{
    /// <summary>
    /// Node number, sheet number and node address of a nodal leader; with no leader passed, a new one
    /// is created with the document's default style.
    /// </summary>
    public class NodalLeaderCreateDialog : NodeLeaderDialog
    {
        public NodalLeaderCreateDialog(NodalLeaderClass leader = null) : this(leader ?? new NodalLeaderClass(), leader == null) { }

        private NodalLeaderCreateDialog(NodalLeaderClass leader, bool isNew)
            : base("NodalLeaderCreateDialog", MainClass.lang.Props.NodalLeader, "NodalLeader", isNew, leader.NodeNumber, leader.SheetNumber, leader.NodeAddress) => Leader = leader;

        public NodalLeaderClass Leader { get; }

        protected override BaseStyleClass LeaderStyle => Leader.Style;

        protected override void Save(string node, string sheet, string address)
        {
            Leader.NodeNumber = node;
            Leader.SheetNumber = sheet;
            Leader.NodeAddress = address;
        }

        protected override void ApplyDefaultStyle()
        {
            var id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.NodalLeader);
            Leader.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.NodalLeader, id) as NodalLeaderStyleClass ?? new NodalLeaderStyleClass());
        }
    }
}
