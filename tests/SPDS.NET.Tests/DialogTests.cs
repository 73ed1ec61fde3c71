using System.Linq;
using SPDS.NET;
using SPDS.NET.Entities;
using Xunit;

namespace SPDS.NET.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// SPDSNET_NodalLeader_Create: the values typed into its dialog reach the new leader.
        /// </summary>
        [Fact]
        public void NodalLeaderDialogValuesReachTheLeader()
        {
            var before = TestHost.ModelSpace();
            TestHost.Run("SPDSNET_NodalLeader_Create", "@_txtNode=7", "@_txtSheet=12", "@_txtAddress=A-3", "@_button_ok", "0,0", "10,10", "20,10");
            var leader = TestHost.ModelSpace().Except(before).Select(id => XDataClass.XDataRead(id, out NodalLeaderClass l) ? l : null).Single(l => l != null);
            Assert.Equal(("7", "12", "A-3"), (leader.NodeNumber, leader.SheetNumber, leader.NodeAddress));
        }
    }
}
