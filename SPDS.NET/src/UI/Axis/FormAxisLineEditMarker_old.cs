/*
 * Two dialogs for editing an axis marker. FormAxisLineEditMarker1 edits the marker name, the "c"
 * suffix, and the offset and bend of one end of an AxisLineClass, with the end chosen by
 * markerSide. FormAxisLineEditMarker edits only the name and suffix of an IMarkerName. In both,
 * the constructor builds the controls, then Init copies the current values into them, and Load
 * replaces the placeholder captions with text from MainClass.lang. Values are written back to the
 * edited object only in the OK handler, and callers read the result from that same object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Interfaces;
using SPDS.NET.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.UI.Axis
{
    /// <summary>
    /// По старому. Диалог для настройки осевой линии согласно ГОСТ. У маркера есть смещение.
    /// </summary>
    internal class FormAxisLineEditMarker1 : Form
    {
        /// <summary>
        /// Осевая линия
        /// </summary>
        readonly AxisLineClass _axis;

        /// <summary>
        /// Сторона маркера
        /// </summary>
        readonly AxisMarkerSideEnum _markerSide;

        private IContainer components;
        private Panel panel2;
        private Label _lb_izlom;
        private TextBox _txtBend;
        private Label _lb_marker;
        private Label _lb_offset;
        private TextBox _txtMarkerName;
        private TextBox _txtOffset;
        private Button _button_cancel;
        private Button _button_ok;
        private Label label3;
        private Button _btnStyle;
        private CheckBox _chMarkerSuf;
        private Button _btnHelp;

        /// <summary>Конструктор</summary>
        /// <param name="markerSide">Сторона маркера</param>
        /// <param name="axis">Осевая линия</param>
        public FormAxisLineEditMarker1(AxisMarkerSideEnum markerSide, AxisLineClass axis)
        {
            // The controls must exist before Init writes to them, so this call has to come first.
            InitializeComponent();
            // A null axis is replaced by a fresh AxisLineClass, so Init and OK always have an
            // object to read and write, and AxisLine returns it.
            _axis = axis ?? new AxisLineClass();
            _markerSide = markerSide;
            Init();
        }

        /// <summary>Инициализация окна</summary>
        void Init()
        {
            _txtMarkerName.Text = _axis.Text1.Name;
            // Only Begin selects the begin fields; any other side value loads the end fields. The
            // OK handler makes the same split, so a dialog always reads and writes one end.
            if (_markerSide == AxisMarkerSideEnum.Begin)
            {
                // The value is shown in full, so 12.6 shows as "12.6". On OK,
                // whatever the box holds is stored back.
                _txtOffset.Text = _axis.BeginOffset.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
                _txtBend.Text = _axis.BegIzlom.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                _txtOffset.Text = _axis.EndOffset.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
                _txtBend.Text = _axis.EndIzlom.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
            }
            // The toggle shows whether the suffix currently ends in "c", for example "ac" gives
            // checked and "a" gives unchecked.
            _chMarkerSuf.Checked = _axis.Text1.Suffix.EndsWith("c");
            _txtMarkerName.Focus();
        }

        /// <summary>
        /// This returns the very instance the OK handler changed, so after DialogResult.OK the
        /// caller can read the edited name, offset, bend and suffix here.
        /// </summary>
        public AxisLineClass AxisLine
        {
            get { return _axis; }
        }

        private void OnForm_Load(object sender, EventArgs e)
        {
            var lbAxis = MainClass.lang.Axis;
            Text = lbAxis.FormMarkerEditText;
            _lb_marker.Text = lbAxis.Marker;
            // The caption follows the same side test as Init, so the label always names the field
            // that was loaded into the box.
            _lb_offset.Text = _markerSide == AxisMarkerSideEnum.Begin ? lbAxis.BeginOffset : lbAxis.EndOffset;
            _lb_izlom.Text = _markerSide == AxisMarkerSideEnum.Begin ? lbAxis.BegIzlom : lbAxis.EndIzlom;

            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _txtMarkerName.Focus();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Nothing has been copied back at this point, so cancelling leaves the name, offsets,
            // bends and suffix of the axis as they were.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // The name is stored as typed, including an empty string.
            _axis.Text1.Name = _txtMarkerName.Text;
            double a;
            // Both the parse here and the formatting in Init use the current culture, so the shown
            // text reads back in. Text that does not parse, such as "abc", keeps the stored value.
            if (double.TryParse(_txtOffset.Text, out a))
            {
                if (_markerSide == AxisMarkerSideEnum.Begin)
                {
                    _axis.BeginOffset = a;
                }
                else
                {
                    _axis.EndOffset = a;
                }
            }
            if (double.TryParse(_txtBend.Text, out a))
            {
                if (_markerSide == AxisMarkerSideEnum.Begin)
                {
                    _axis.BegIzlom = a;
                }
                else
                {
                    _axis.EndIzlom = a;
                }
            }
            // At most one "c" is added or removed. A suffix "1" with the toggle checked becomes
            // "1c", and "1c" unchecked becomes "1". A suffix "cc" unchecked becomes "c".
            if (_chMarkerSuf.Checked)
            {
                if (!_axis.Text1.Suffix.EndsWith("c")) _axis.Text1.Suffix += "c";
            }
            else
            {
                if (_axis.Text1.Suffix.EndsWith("c")) _axis.Text1.Suffix = _axis.Text1.Suffix.Substring(0, _axis.Text1.Suffix.Length - 1);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void _btnStyle_Click(object sender, EventArgs e)
        {
            // The style manager edits the active drawing from a form rather than a command, so the
            // document is locked and a transaction is opened for it.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    var dlg = new StyleManagerDialog(doc, tr, _axis.Style);
                    Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg);
                    // The commit runs whatever way the style dialog was closed, so any change made
                    // through tr is kept.
                    tr.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\SeparateAxis.htm");
        }

        /// <summary>
        /// F1 is caught here, before the focused control handles it, so help opens from any field.
        /// Returning true stops further handling of the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            if (keys == Keys.F1)
            {
                ShowHelp();
                return true;
            }
            return base.ProcessCmdKey(ref message, keys);
        }

        private void _btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button is the AcceptButton, so Enter runs button_ok_Click. The Cancel button is
        /// the CancelButton and also has DialogResult.Cancel, so Esc or a click closes the dialog
        /// with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            panel2 = new Panel();
            _chMarkerSuf = new CheckBox();
            _lb_izlom = new Label();
            _txtBend = new TextBox();
            _lb_marker = new Label();
            _lb_offset = new Label();
            _txtMarkerName = new TextBox();
            _txtOffset = new TextBox();
            _button_cancel = new Button();
            _button_ok = new Button();
            label3 = new Label();
            _btnStyle = new Button();
            _btnHelp = new Button();
            panel2.SuspendLayout();
            SuspendLayout();

            // panel2
            panel2.Controls.Add(_chMarkerSuf);
            panel2.Controls.Add(_lb_izlom);
            panel2.Controls.Add(_txtBend);
            panel2.Controls.Add(_lb_marker);
            panel2.Controls.Add(_lb_offset);
            panel2.Controls.Add(_txtMarkerName);
            panel2.Controls.Add(_txtOffset);
            panel2.Location = new Point(12, 12);
            panel2.Name = "panel2";
            panel2.Size = new Size(234, 86);
            panel2.TabIndex = 0;

            // _chMarkerSuf
            _chMarkerSuf.Appearance = Appearance.Button;
            _chMarkerSuf.Location = new Point(194, 1);
            _chMarkerSuf.Name = "_chMarkerSuf";
            _chMarkerSuf.Size = new Size(25, 23);
            _chMarkerSuf.TabIndex = 1;
            _chMarkerSuf.Text = "'c'";
            _chMarkerSuf.UseVisualStyleBackColor = true;

            // _lb_izlom
            _lb_izlom.Location = new Point(7, 58);
            _lb_izlom.Name = "_lb_izlom";
            _lb_izlom.RightToLeft = RightToLeft.No;
            _lb_izlom.Size = new Size(131, 13);
            _lb_izlom.TabIndex = 14;
            _lb_izlom.Text = "lb_izlom";
            _lb_izlom.TextAlign = ContentAlignment.TopRight;

            // _txtBend
            _txtBend.Location = new Point(145, 55);
            _txtBend.Name = "_txtBend";
            _txtBend.Size = new Size(44, 20);
            _txtBend.TabIndex = 3;
            _txtBend.TextAlign = HorizontalAlignment.Center;

            // _lb_marker
            _lb_marker.Location = new Point(7, 6);
            _lb_marker.Name = "_lb_marker";
            _lb_marker.Size = new Size(131, 13);
            _lb_marker.TabIndex = 24;
            _lb_marker.Text = "lb_marker";
            _lb_marker.TextAlign = ContentAlignment.TopRight;

            // _lb_offset
            _lb_offset.Location = new Point(4, 32);
            _lb_offset.Name = "_lb_offset";
            _lb_offset.RightToLeft = RightToLeft.No;
            _lb_offset.Size = new Size(134, 13);
            _lb_offset.TabIndex = 11;
            _lb_offset.Text = "lb_offset";
            _lb_offset.TextAlign = ContentAlignment.TopRight;

            // _txtMarkerName
            _txtMarkerName.Location = new Point(145, 3);
            _txtMarkerName.Name = "_txtMarkerName";
            _txtMarkerName.Size = new Size(44, 20);
            _txtMarkerName.TabIndex = 0;
            _txtMarkerName.TextAlign = HorizontalAlignment.Center;

            // _txtOffset
            _txtOffset.Location = new Point(145, 29);
            _txtOffset.Name = "_txtOffset";
            _txtOffset.Size = new Size(44, 20);
            _txtOffset.TabIndex = 2;
            _txtOffset.TextAlign = HorizontalAlignment.Center;

            // _button_cancel
            _button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_cancel.DialogResult = DialogResult.Cancel;
            _button_cancel.Location = new Point(171, 112);
            _button_cancel.Name = "_button_cancel";
            _button_cancel.Size = new Size(75, 23);
            _button_cancel.TabIndex = 4;
            _button_cancel.Text = "cancel";
            _button_cancel.UseVisualStyleBackColor = true;
            _button_cancel.Click += button_cancel_Click;

            // _button_ok
            _button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_ok.Location = new Point(91, 112);
            _button_ok.Name = "_button_ok";
            _button_ok.Size = new Size(75, 23);
            _button_ok.TabIndex = 3;
            _button_ok.Text = "ok";
            _button_ok.UseVisualStyleBackColor = true;
            _button_ok.Click += button_ok_Click;

            // label3
            label3.BorderStyle = BorderStyle.Fixed3D;
            label3.Location = new Point(11, 102);
            label3.Margin = new Padding(3, 6, 3, 6);
            label3.Name = "label3";
            label3.Size = new Size(235, 2);
            label3.TabIndex = 111;

            // _btnStyle
            _btnStyle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnStyle.Image = Resources.Style_16l;
            _btnStyle.Location = new Point(8, 112);
            _btnStyle.Name = "_btnStyle";
            _btnStyle.Size = new Size(24, 24);
            _btnStyle.TabIndex = 1;
            _btnStyle.UseVisualStyleBackColor = true;
            _btnStyle.Click += _btnStyle_Click;

            // _btnHelp
            _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnHelp.Image = Resources.help_16;
            _btnHelp.Location = new Point(36, 112);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new Size(24, 24);
            _btnHelp.TabIndex = 2;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += _btnHelp_Click;

            // FormAxisLineEditMarker1
            AcceptButton = _button_ok;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _button_cancel;
            ClientSize = new Size(262, 147);
            Controls.Add(_btnHelp);
            Controls.Add(_btnStyle);
            Controls.Add(panel2);
            Controls.Add(_button_cancel);
            Controls.Add(_button_ok);
            Controls.Add(label3);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "FormAxisLineEditMarker1";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Изменить маркер";
            Load += OnForm_Load;
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Диалог для редактирования маркера линии.
    /// </summary>
    public class FormAxisLineEditMarker : Form
    {
        /// <summary>
        /// Маркер
        /// </summary>
        private readonly IMarkerName _name;
        /// <summary>
        /// Добавление маркера?
        /// </summary>
        private readonly bool _addMarker;

        private IContainer components;
        private Panel panel2;
        private Label _lb_marker;
        private TextBox _txtMarkerName;
        private Button _button_cancel;
        private Button _button_ok;
        private Label label3;
        private CheckBox _chMarkerSuf;
        private Button _btnHelp;

        /// <summary>Конструктор</summary>
        public FormAxisLineEditMarker(IMarkerName name, bool addMarker)
        {
            InitializeComponent();
            _name = name;
            // This flag only decides whether Load shows the add title or the edit title. The
            // editing itself is the same in both cases.
            _addMarker = addMarker;
            Init();
        }

        /// <summary>Инициализация окна</summary>
        void Init()
        {
            _txtMarkerName.Text = _name.Name;
            // As in the axis dialog, the toggle reflects only a trailing "c" on the current
            // suffix.
            _chMarkerSuf.Checked = _name.Suffix.EndsWith("c");
            _txtMarkerName.Focus();
        }

        void OnForm_Load(object sender, EventArgs e)
        {
            var lbAxis = MainClass.lang.Axis;
            // Titles are chosen at Load, which replaces the designer text "Изменить маркер".
            Text = _addMarker ? lbAxis.FormMarkerAddText : lbAxis.FormMarkerEditText;
            _lb_marker.Text = lbAxis.Marker;

            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _txtMarkerName.Focus();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // The name is written straight into the IMarkerName passed by the caller, so the
            // caller sees the change with no copy step.
            _name.Name = _txtMarkerName.Text;

            if (_chMarkerSuf.Checked)
            {
                if (!_name.Suffix.EndsWith("c")) _name.Suffix += "c";
            }
            else
            {
                // Unchecking removes only one trailing "c", for example "2c" becomes "2".
                if (_name.Suffix.EndsWith("c")) _name.Suffix = _name.Suffix.Substring(0, _name.Suffix.Length - 1);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void ShowHelp()
        {
            // F1 and the help button open the same topic that the axis dialog uses.
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\SeparateAxis.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            if (keys == Keys.F1)
            {
                ShowHelp();
                return true;
            }
            return base.ProcessCmdKey(ref message, keys);
        }

        private void _btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This layout has only the name box and the suffix toggle, with OK as the AcceptButton and
        /// Cancel as the CancelButton, as in the axis dialog.
        /// </summary>
        private void InitializeComponent()
        {
            panel2 = new Panel();
            _chMarkerSuf = new CheckBox();
            _lb_marker = new Label();
            _txtMarkerName = new TextBox();
            _button_cancel = new Button();
            _button_ok = new Button();
            label3 = new Label();
            _btnHelp = new Button();
            panel2.SuspendLayout();
            SuspendLayout();

            // panel2
            panel2.Controls.Add(_chMarkerSuf);
            panel2.Controls.Add(_lb_marker);
            panel2.Controls.Add(_txtMarkerName);
            panel2.Location = new Point(12, 12);
            panel2.Name = "panel2";
            panel2.Size = new Size(209, 28);
            panel2.TabIndex = 0;

            // _chMarkerSuf
            _chMarkerSuf.Appearance = Appearance.Button;
            _chMarkerSuf.Location = new Point(174, 0);
            _chMarkerSuf.Name = "_chMarkerSuf";
            _chMarkerSuf.Size = new Size(25, 23);
            _chMarkerSuf.TabIndex = 1;
            _chMarkerSuf.Text = "'c'";
            _chMarkerSuf.UseVisualStyleBackColor = true;

            // _lb_marker
            _lb_marker.Location = new Point(3, 6);
            _lb_marker.Name = "_lb_marker";
            _lb_marker.Size = new Size(115, 13);
            _lb_marker.TabIndex = 24;
            _lb_marker.Text = "lb_marker";
            _lb_marker.TextAlign = ContentAlignment.TopRight;

            // _txtMarkerName
            _txtMarkerName.Location = new Point(125, 2);
            _txtMarkerName.Name = "_txtMarkerName";
            _txtMarkerName.Size = new Size(44, 20);
            _txtMarkerName.TabIndex = 0;
            _txtMarkerName.TextAlign = HorizontalAlignment.Center;

            // _button_cancel
            _button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_cancel.DialogResult = DialogResult.Cancel;
            _button_cancel.Location = new Point(147, 58);
            _button_cancel.Name = "_button_cancel";
            _button_cancel.Size = new Size(75, 23);
            _button_cancel.TabIndex = 3;
            _button_cancel.Text = "cancel";
            _button_cancel.UseVisualStyleBackColor = true;
            _button_cancel.Click += button_cancel_Click;

            // _button_ok
            _button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_ok.Location = new Point(66, 58);
            _button_ok.Name = "_button_ok";
            _button_ok.Size = new Size(75, 23);
            _button_ok.TabIndex = 2;
            _button_ok.Text = "ok";
            _button_ok.UseVisualStyleBackColor = true;
            _button_ok.Click += button_ok_Click;

            // label3
            label3.BorderStyle = BorderStyle.Fixed3D;
            label3.Location = new Point(13, 46);
            label3.Margin = new Padding(3, 6, 3, 6);
            label3.Name = "label3";
            label3.Size = new Size(208, 2);
            label3.TabIndex = 111;

            // _btnHelp
            _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnHelp.Image = Resources.help_16;
            _btnHelp.Location = new Point(12, 57);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new Size(24, 24);
            _btnHelp.TabIndex = 1;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += _btnHelp_Click;

            // FormAxisLineEditMarker
            AcceptButton = _button_ok;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _button_cancel;
            ClientSize = new Size(234, 93);
            Controls.Add(_btnHelp);
            Controls.Add(panel2);
            Controls.Add(_button_cancel);
            Controls.Add(_button_ok);
            Controls.Add(label3);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "FormAxisLineEditMarker";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Изменить маркер";
            Load += OnForm_Load;
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
