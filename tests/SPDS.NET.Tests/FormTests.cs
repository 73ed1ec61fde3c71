using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class FormTests
    {
        /// <summary>
        /// The grip of a sheet's main stamp opens its stamp form; the value typed there reaches the stamp's attribute on OK,
        /// and the form shows it again and hands it back unchanged when it is accepted as is.
        /// </summary>
        [Fact]
        public void StampFormFromTheGripWritesTheTypedValueIntoTheStamp()
        {
            var stamp = Added("SPDSNET_FormatBase_Create", "100,0").Single(id => id.XDataRead(out BasicNotesClass b) && b.StampId == "SPDS_TB_00");
            var grip = "GRIPMOVE " + TestHost.Hex(stamp) + " 0 0,0";
            Assert.Contains("[dialog FormStampTB00 closed: OK]", TestHost.Run(grip, "@ОБОЗНАЧЕНИЕ_ДОКУМЕНТА=АБВ.123", "@button_ok"));
            TestHost.Run(grip, "@button_ok");
            var attr = Open<BlockReference>(stamp).AttributeCollection.Cast<ObjectId>().Select(Open<AttributeReference>).Single(a => a.Tag == "ОБОЗНАЧЕНИЕ_ДОКУМЕНТА");
            Assert.Equal("АБВ.123", attr.TextString);
        }
    }
}
