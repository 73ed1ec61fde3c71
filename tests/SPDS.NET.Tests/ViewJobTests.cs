using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Xunit;
using static SPDS.NET.Tests.TestHost;

namespace SPDS.NET.Tests
{
    public class ViewJobTests
    {
        /// <summary>Runs the lines and returns the one polyline of model space that they added, with its data of type T.</summary>
        static Polyline Added<T>(out T data, params string[] lines) where T : BaseEntityClass, new()
        {
            var id = Assert.Single(TestHost.Added(lines));
            data = Read<T>(id);
            return Open<Polyline>(id);
        }

        // Enter ends the vertex loop; the section keeps every picked vertex (not the cursor's) and the dialog's name.
        [Fact]
        public void SectionCreate()
        {
            var pl = Added(out SectionClass s, "SPDSNET_Section_Create", "@_txtName=Б", "@_button_ok", "0,-1000", "100,-1000", "100,-950", "", "110,-960");
            Assert.Equal(3, pl.NumberOfVertices);
            Assert.Equal(new Point3d(100, -950, 0), pl.GetPoint3dAt(2));
            Assert.Equal("Б", s.Name);
        }

        // The simple section is one segment from the start point to the one drag.
        [Fact]
        public void SectionSimpleCreate()
        {
            var pl = Added(out SectionClass s, "SPDSNET_SectionSimple_Create", "@_txtName=В", "@_button_ok", "0,-1100", "100,-1100");
            Assert.Equal(new Point3d(100, -1100, 0), pl.EndPoint);
            Assert.Equal(2, pl.NumberOfVertices);
            Assert.Equal("В", s.Name);
        }

        // The view arrow starts at the base point and points towards the dragged point.
        [Fact]
        public void ViewCreate()
        {
            var pl = Added(out ViewClass v, "SPDSNET_View_Create", "@_txtName=Г", "@_button_ok", "200,-1000", "200,-950");
            Assert.Equal(new Point3d(200, -1000, 0), pl.StartPoint);
            Assert.Equal(new Vector3d(0, 1, 0), pl.StartPoint.GetVectorTo(pl.EndPoint).GetNormal());
            Assert.Equal("Г", v.Name);
        }

        // Both label commands place the label at the picked point; the second one labels a cut (А-А).
        [Theory]
        [InlineData("SPDSNET_ViewSymbol_Create", false)]
        [InlineData("SPDSNET_ViewSymbol2_Create", true)]
        public void ViewSymbolCreate(string command, bool view2)
        {
            var pl = Added(out ViewLabelClass l, command, "@_button_ok", "300,-1000");
            Assert.Equal(new Point3d(300, -1000, 0), pl.StartPoint);
            Assert.Equal("А", l.Name);
            Assert.Equal(view2, l.View2);
        }
    }
}
