/*
 * Tests for the Telrarex WinForms controls: DataTreeView builds nodes from a list of Item objects
 * through the property named by ItemsSourcePath, DataComboBox shows such a tree as its drop-down,
 * TextListBox moves an action button over the hovered item, and DimPickerControl paints a grid of
 * dots. Item raises PropertyChanged when renamed, which lets the tree tests check that a rename
 * reaches the node. Some tests show a form and pump messages with Application.DoEvents so that
 * layout and painting take place; the others work on controls with no window.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telrarex;
using Telrarex.Controls;
using Xunit;

namespace Telrarex.Controls.Tests
{
    /// <summary>
    /// Data for one tree node. The Name setter raises PropertyChanged with "Name" on every
    /// assignment, even of the same value, and the tree tests rely on that event to see renames.
    /// </summary>
    public class Item : INotifyPropertyChanged
    {
        string _name;
        public string Name { get { return _name; } set { _name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name")); } }
        public List<Item> Children { get; set; } = new List<Item>();
        public event PropertyChangedEventHandler PropertyChanged;
        public override string ToString() => Name;
    }

    public class ControlsTests
    {
        /// <summary>
        /// Builds a fresh list on each call so no test sees items renamed by another: root A with
        /// children A1 and A2, and root B with an empty child list.
        /// </summary>
        static List<Item> Data() => new List<Item>
        {
            new Item { Name = "A", Children = { new Item { Name = "A1" }, new Item { Name = "A2" } } },
            new Item { Name = "B" }
        };

        [Fact]
        public void DataTreeView_BuildsNodesFromDataSource_FiltersAndSelectsObjects()
        {
            var data = Data();
            // The filter rejects A2, so A's node should get only A1: a filtered-out item gets no
            // node.
            using (var tree = new DataTreeView { ItemsSourcePath = "Children", ItemFilter = o => ((Item)o).Name != "A2" })
            {
                tree.DataSource = data;
                Assert.Equal(new[] { "A", "B" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal(new[] { "A1" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                // The selection is set by the data object and must come back as that same
                // instance.
                tree.SelectedObject = data[0].Children[0];
                Assert.Same(data[0].Children[0], tree.SelectedObject);

                // A renamed item renames its node.
                data[1].Name = "B!";
                Assert.Equal("B!", tree.Nodes[1].Text);
            }
        }

        [Fact]
        public void DataTreeView_ListensOnlyToTheItemsOfItsCurrentTree()
        {
            var data = Data();
            int named = 0;
            // ItemName counts its calls, so the count shows how many nodes react to a rename.
            // DataSource is set twice so that nodes built the first time must stop listening once
            // the tree is rebuilt.
            var tree = new DataTreeView { ItemsSourcePath = "Children", ItemName = o => { named++; return ((Item)o).Name; } };
            tree.DataSource = data;
            tree.DataSource = data;

            // Built twice from the same items, the tree renames B's one node once; disposed, not at all.
            named = 0;
            data[1].Name = "B!";
            Assert.Equal(1, named);
            // Once disposed, the tree must leave no handler on the items, so a later rename calls
            // ItemName zero times.
            tree.Dispose();
            named = 0;
            data[1].Name = "B?";
            Assert.Equal(0, named);
        }

        [Fact]
        public void DataComboBox_PickedNodeBecomesItsItemAndReportsTheNodeTag()
        {
            var data = Data();
            using (var combo = new DataComboBox())
            {
                combo.TreeView.ItemsSourcePath = "Children";
                combo.TreeView.DataSource = data;
                object picked = null;
                combo.SelectedNodeChanged += (s, tag) => picked = tag;

                // No filter is set here, so A2 is found under A; picking it raises
                // SelectedNodeChanged with the node's tag, which is the data object itself.
                combo.TreeView.SelectObject(o => ((Item)o).Name == "A2");

                Assert.Same(data[0].Children[1], picked);
                // The combo's own item list holds only the picked node's text, and that text is
                // also its selection.
                Assert.Equal(new object[] { "A2" }, combo.Items.Cast<object>());
                Assert.Equal("A2", combo.SelectedItem);
            }
        }

        [Fact]
        public void DataComboBox_OpensTheTreeOnDropDown_AndAClickedNodeIsPicked()
        {
            var data = Data();
            using (var form = new Form { ClientSize = new Size(300, 200) })
            {
                var combo = new DataComboBox { Dock = DockStyle.Top };
                combo.TreeView.ItemsSourcePath = "Children";
                combo.TreeView.DataSource = data;
                form.Controls.Add(combo);
                form.Show();
                object picked = null;
                combo.SelectedNodeChanged += (s, tag) => picked = tag;

                // DoEvents lets the combo handle the drop-down request before the checks below
                // run.
                combo.DroppedDown = true;
                Application.DoEvents();

                // The tree stands in for the combo's own list, and opening it picks nothing.
                Assert.True(combo.TreeView.Visible, "the tree drop-down is open");
                Assert.False(combo.DroppedDown);
                Assert.Null(picked);

                DataTreeView tree = combo.TreeView;
                // A must be expanded, or A2's node has no usable bounds to click in.
                tree.Nodes[0].Expand();
                Rectangle a2 = tree.Nodes[0].Nodes[1].Bounds;
                // OnMouseDown is protected, so it is called through reflection to simulate a left
                // click 2 pixels inside A2's left edge, halfway down its row.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, a2.X + 2, a2.Y + a2.Height / 2, 0) });

                Assert.Same(data[0].Children[1], picked);
                Assert.Equal("A2", combo.Text);
                Assert.False(tree.Visible, "the pick closes the drop-down");
            }
        }

        /// <summary>
        /// Exposes the protected OnMouseMove as Hover, and finds the list's action button as its
        /// only Button child.
        /// </summary>
        class HoverList : TextListBox
        {
            public void Hover(Point p) => OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            public Button ActionButton => Controls.OfType<Button>().Single();
        }

        [Fact]
        public void TextListBox_MovesItsButtonOverTheHoveredItem_AndClickReportsThatItem()
        {
            using (var form = new Form { ClientSize = new Size(300, 200) })
            {
                var list = new HoverList { Dock = DockStyle.Fill, ShowActionButton = true, ActionButtonText = "Go" };
                list.Items.AddRange(new object[] { "one", "two", "three" });
                form.Controls.Add(list);
                form.Show();
                object clicked = null;
                list.ActionClick += (s, item) => clicked = item;

                // The hover point lies inside the second item, 5 pixels from its left edge and
                // halfway down.
                Rectangle second = list.GetItemRectangle(1);
                list.Hover(new Point(second.X + 5, second.Y + second.Height / 2));

                Button b = list.ActionButton;
                Assert.True(b.Visible);
                Assert.Equal("Go", b.Text);
                Assert.True(second.Contains(b.Location), "button sits on the hovered item");
                b.PerformClick();
                Assert.Equal("two", clicked);

                // With the button turned off, hovering the same item must hide it.
                list.ShowActionButton = false;
                list.Hover(new Point(second.X + 5, second.Y + 2));
                Assert.False(b.Visible);
            }
        }

        [Fact]
        public void DimPickerControl_PaintsOneDotPerCellOfTheGrid()
        {
            // A 110 by 110 picker with a 4 by 2 grid; the constants below rest on these sizes.
            using (var picker = new DimPickerControl { Size = new Size(110, 110), DefaultDimSize = new Size(4, 2) })
            using (var bmp = new Bitmap(110, 110))
            {
                picker.DrawToBitmap(bmp, new Rectangle(0, 0, 110, 110));
                // Padding 5 leaves 100 x 100: cells of 25 x 50, dots at their centres.
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 2; j++)
                        Assert.Equal(Color.Gray.ToArgb(), bmp.GetPixel(5 + 25 * i + 12, 5 + 50 * j + 25).ToArgb());
                // Point (30, 55) is the shared corner of cells, away from every dot centre, so it
                // must show the background colour.
                Assert.Equal(SystemColors.ButtonFace.ToArgb(), bmp.GetPixel(5 + 25, 5 + 50).ToArgb());
            }
        }

        /// <summary>
        /// Adds each paint's clip rectangle to Painted, so the test can see which area was
        /// repainted in total.
        /// </summary>
        class PaintedPicker : DimPickerControl
        {
            public Region Painted = new Region(Rectangle.Empty);
            protected override void OnPaint(PaintEventArgs pe) { Painted.Union(pe.ClipRectangle); base.OnPaint(pe); }
        }

        [Fact]
        public void DimPickerControl_RepaintsAllOfItselfWhenResized()
        {
            using (var form = new Form { ClientSize = new Size(300, 200) })
            {
                var picker = new PaintedPicker { Size = new Size(110, 110), DefaultDimSize = new Size(4, 2) };
                form.Controls.Add(picker);
                form.Show();
                Application.DoEvents();

                // The dots are laid out over the whole control, so all of it is painted again.
                picker.Painted = new Region(Rectangle.Empty);
                // Widening from 110 to 210 moves every dot, so a repaint of only the new strip
                // would leave the old dots in place.
                picker.Size = new Size(210, 110);
                // Pumps messages several times with short pauses so the pending paint messages are
                // all handled.
                for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
                // Region.GetBounds needs a Graphics; the union of the clips must cover the whole
                // new 210 by 110 area.
                using (var g = picker.CreateGraphics())
                    Assert.Equal(new RectangleF(0, 0, 210, 110), picker.Painted.GetBounds(g));
            }
        }
    }
}
