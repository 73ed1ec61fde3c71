using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class BreakJobTests
    {
        static BreakClass Run(params string[] lines)
        {
            return Read<BreakClass>(Added(lines).Single());
        }

        [Fact]
        public void BreakLCreateMakesTheRectangularBreak()
        {
            var b = Run("SPDSNET_BreakL_Create", "0,-500", "100,-450");
            Assert.True(b.IsRec);
            // The four sides run along the rectangle that the two points span.
            var list = TestHost.Run("LIST");
            Assert.Contains("(100,-500,0) (103,-500,0)", list);
            // The hatch is drawn filled first; the sides after it are drawn unfilled.
            Assert.Matches(@"FillType Never\s+\| Polyline \(-3,-500,0\)", list);
        }

        // The width point lies 10 above the break line; a form with both lines draws the second line there.
        [Theory]
        [InlineData("SPDSNET_BreakLF_Create", BreakTypeEnum.Linear, BreakLinesEnum.First, -600)]
        [InlineData("SPDSNET_BreakLB_Create", BreakTypeEnum.Linear, BreakLinesEnum.Both, -700)]
        [InlineData("SPDSNET_BreakCF_Create", BreakTypeEnum.Curvilinear, BreakLinesEnum.First, -800)]
        [InlineData("SPDSNET_BreakCB_Create", BreakTypeEnum.Curvilinear, BreakLinesEnum.Both, -900)]
        [InlineData("SPDSNET_BreakC_Create", BreakTypeEnum.Cylindrical, BreakLinesEnum.First, -1000)]
        public void BreakCreateTakesItsFormAndWidth(string command, BreakTypeEnum type, BreakLinesEnum lines, int y)
        {
            var b = Run(command, $"0,{y}", $"100,{y}", $"100,{y + 10}");
            Assert.Equal((type, lines, 10.0), (b.FormType, b.FormLine, b.HatchHeight));
            if (lines == BreakLinesEnum.Both) Assert.Contains($"(0,{y + 10},0)", TestHost.Run("LIST"));
        }
    }
}
