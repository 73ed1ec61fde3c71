using System.Linq;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class PluginStartTests
    {
        // Once started, the plug-in draws an axis made by its command (BaseDrawOverrule) and shows its palette
        // properties; Terminate takes both away without error, and a new Initialize brings them back.
        [Fact]
        public void AxisLineIsDrawnAndShownUntilTerminate()
        {
            var h = TestHost.Hex(Added("SPDSNET_AxisLine_Create", "0,0", "0,100", "ESC").Single());
            Assert.Contains("| Circle (0,125,0) r=5", TestHost.Run("LIST " + h));
            Assert.Contains(MainClass.lang.Props.TextHeight + " = 3.5", TestHost.Run("PROPERTIES " + h));
            var plugin = TestHost.Host.Plugin;
            plugin.Terminate();
            try
            {
                Assert.DoesNotContain("Circle", TestHost.Run("LIST " + h));
                Assert.DoesNotContain(MainClass.lang.Props.TextHeight, TestHost.Run("PROPERTIES " + h));
            }
            finally { plugin.Initialize(); }
            Assert.Contains("| Circle (0,125,0) r=5", TestHost.Run("LIST " + h));
        }
    }
}
