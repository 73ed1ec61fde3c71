using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SPDS.NET.Entities;

namespace SPDS.NET.UI
{
    /// <summary>
    /// Chooses the sheet for a new frame: a template of the user's sheet catalogue fills the fields,
    /// which stay editable (format, orientation, multiplicity, copy-by and the stamp of each side).
    /// OK hands the sheet back in selectedformat.
    /// </summary>
    public class SheetFormatsDialog : Form
    {
        /// <summary>A stamp of the catalogue in a side's list; Id -1 is no stamp.</summary>
        private sealed class StampItem
        {
            public int Id;
            public string Text;
            public override string ToString() => Text;
        }

        private readonly List<FormatClass> _templates;
        private Label lbl_template, lbl_format, lbl_orientation, lbl_multi, lbl_copyby, lbl_bottom, lbl_top, lbl_left, lbl_right;
        private ComboBox cb_template, cb_format, cb_orientation, cb_multi, cb_bottom, cb_top, cb_left, cb_right;
        private TextBox tb_copyby;
        private Button button_ok, button_cancel;

        public SheetFormatsDialog()
        {
            InitializeComponent();
            var lang = MainClass.lang.Format;
            Text = lang.DialogName;
            lbl_template.Text = lang.Name;
            lbl_format.Text = lang.Format;
            lbl_orientation.Text = lang.Orientation;
            lbl_multi.Text = lang.Multiply;
            lbl_copyby.Text = lang.CopyBy;
            lbl_bottom.Text = lang.NoteBottom;
            lbl_top.Text = lang.NoteTop;
            lbl_left.Text = lang.NoteLeft;
            lbl_right.Text = lang.NoteRight;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;

            cb_format.Items.AddRange(Enum.GetNames(typeof(FormatTypeEnum)));
            // Item index = FormatOrientationTypeEnum value (portrait 0, landscape 1).
            cb_orientation.Items.AddRange(new object[] { lang.Portrait, lang.Landscape });
            var stamps = new[] { new StampItem { Id = -1, Text = lang.None } }
                .Concat(SupportClass.GetStamps().Select(s => new StampItem { Id = s.ID, Text = s.Category + " - " + s.Name })).ToArray();
            foreach (var cb in new[] { cb_bottom, cb_top, cb_left, cb_right })
                cb.Items.AddRange(stamps);

            _templates = FormatXmlDataClass.Read()?.Formats ?? new List<FormatClass>();
            cb_template.Items.AddRange(_templates.Select(f => (object)(f.Category + " - " + f.Name)).ToArray());
            // Starts from a blank sheet whose four sides have no stamp. With no templates in the
            // catalogue, this is what the dialog shows.
            ShowFormat(new FormatClass { Stamp_Bottom = -1, Stamp_Top = -1, Stamp_Left = -1, Stamp_Right = -1 });
            // Setting the index raises SelectedIndexChanged, which overwrites every field with the
            // first template.
            if (_templates.Count > 0)
                cb_template.SelectedIndex = 0;
        }

        public FormatClass selectedformat { get; private set; }

        private void ShowFormat(FormatClass f)
        {
            // Changing the format already raises FillMultiplies through its event, possibly
            // against the old orientation.
            cb_format.SelectedItem = f.FormatValue.ToString();
            cb_orientation.SelectedIndex = (int)f.Orientation;
            // Called directly because neither event fires when format and orientation keep their
            // values, yet the list must match both before Multi is chosen.
            FillMultiplies();
            cb_multi.SelectedItem = f.Multi;
            tb_copyby.Text = f.CopyBy;
            SelectStamp(cb_bottom, f.Stamp_Bottom);
            SelectStamp(cb_top, f.Stamp_Top);
            SelectStamp(cb_left, f.Stamp_Left);
            SelectStamp(cb_right, f.Stamp_Right);
        }

        /// <summary>
        /// An id missing from the catalogue falls back to the first item, which is the no-stamp
        /// entry.
        /// </summary>
        private static void SelectStamp(ComboBox cb, int id) =>
            cb.SelectedItem = cb.Items.Cast<StampItem>().FirstOrDefault(i => i.Id == id) ?? cb.Items[0];

        private static int SelectedStamp(ComboBox cb) => (cb.SelectedItem as StampItem)?.Id ?? -1;

        /// <summary>The multiplicities allowed for the chosen format and orientation.</summary>
        private void FillMultiplies()
        {
            // On the first ShowFormat the format is chosen before any orientation, and that format
            // event lands here.
            if (cb_format.SelectedIndex < 0 || cb_orientation.SelectedIndex < 0) return;
            var old = cb_multi.SelectedItem;
            cb_multi.Items.Clear();
            cb_multi.Items.AddRange(FormatClass.GetMultiplies((FormatOrientationTypeEnum)cb_orientation.SelectedIndex,
                (FormatTypeEnum)Enum.Parse(typeof(FormatTypeEnum), (string)cb_format.SelectedItem)).Cast<object>().ToArray());
            // Keeps the chosen multiplicity when the new list still allows it, else takes the
            // first. This needs at least one allowed value.
            cb_multi.SelectedItem = old != null && cb_multi.Items.Contains(old) ? old : cb_multi.Items[0];
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Only name and category come from the template. Everything else is read back from the
            // controls, so the user's edits win.
            var template = cb_template.SelectedIndex >= 0 ? _templates[cb_template.SelectedIndex] : null;
            selectedformat = new FormatClass
            {
                Name = template?.Name,
                Category = template?.Category,
                FormatValue = (FormatTypeEnum)Enum.Parse(typeof(FormatTypeEnum), (string)cb_format.SelectedItem),
                Orientation = (FormatOrientationTypeEnum)cb_orientation.SelectedIndex,
                Multi = (int)cb_multi.SelectedItem,
                CopyBy = tb_copyby.Text,
                Stamp_Bottom = SelectedStamp(cb_bottom),
                Stamp_Top = SelectedStamp(cb_top),
                Stamp_Left = SelectedStamp(cb_left),
                Stamp_Right = SelectedStamp(cb_right)
            };
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            var controls = new List<Control>();
            ComboBox Row(string name, int row, ref Label label)
            {
                label = DialogLayout.Label("lbl_" + name, row, 160);
                var cb = new ComboBox { Name = "cb_" + name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(175, 8 + row * DialogLayout.RowHeight), Size = new System.Drawing.Size(220, 21), TabIndex = row };
                controls.Add(label);
                controls.Add(cb);
                return cb;
            }
            cb_template = Row("template", 0, ref lbl_template);
            cb_format = Row("format", 1, ref lbl_format);
            cb_orientation = Row("orientation", 2, ref lbl_orientation);
            cb_multi = Row("multi", 3, ref lbl_multi);
            lbl_copyby = DialogLayout.Label("lbl_copyby", 4, 160);
            tb_copyby = DialogLayout.TextBox("tb_copyby", 4, 175, 220);
            controls.Add(lbl_copyby);
            controls.Add(tb_copyby);
            cb_bottom = Row("bottom", 5, ref lbl_bottom);
            cb_top = Row("top", 6, ref lbl_top);
            cb_left = Row("left", 7, ref lbl_left);
            cb_right = Row("right", 8, ref lbl_right);
            cb_template.SelectedIndexChanged += (s, e) => { if (cb_template.SelectedIndex >= 0) ShowFormat(_templates[cb_template.SelectedIndex]); };
            cb_format.SelectedIndexChanged += (s, e) => FillMultiplies();
            cb_orientation.SelectedIndexChanged += (s, e) => FillMultiplies();
            button_ok = DialogLayout.Button("button_ok", 239, 250, 75, null, button_ok_Click);
            button_cancel = DialogLayout.Button("button_cancel", 320, 250, 75, null, null);
            button_cancel.DialogResult = DialogResult.Cancel;
            controls.Add(button_ok);
            controls.Add(button_cancel);
            AcceptButton = button_ok;
            CancelButton = button_cancel;
            DialogLayout.Form(this, "SheetFormatsDialog", controls.ToArray());
        }
    }
}
