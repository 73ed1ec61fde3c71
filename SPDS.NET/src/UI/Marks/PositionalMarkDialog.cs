/*
 * A WinForms dialog that edits a positional mark's shape, text value and size, either on a mark
 * passed in or on a new one. The constructor builds the controls, then Init copies the mark's
 * values into them. The OK handler writes accepted input back into the same object, which callers
 * read through Mark. The style button opens the style manager inside a document lock and
 * transaction; for a new mark it reapplies the default positional-mark style and refreshes the
 * controls. F1 and the help button open the same help topic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.Marks
{
    public class PositionalMarkDialog : Form
    {
        private readonly PositionalMarkClass _pm;
        /// <summary>
        /// True only when no mark was passed to the constructor; it gates the style reset in
        /// _btnStyle_Click.
        /// </summary>
        private readonly bool _new;

        private System.ComponentModel.IContainer components;
        private Label _lb_shape;
        private Button _btnStyle;
        private Label label3;
        private Button _button_cancel;
        private Button _button_ok;
        private Label _lb_value;
        private TextBox _txtValue;
        private ComboBox _cb_shape;
        private Label _lb_size;
        private TextBox _txtSize;
        private Button _btnHelp;

        public PositionalMarkDialog(PositionalMarkClass pm = null)
        {
            InitializeComponent();
            // A new mark starts with text "1"; Init runs after InitializeComponent because it
            // fills controls that must already exist.
            _pm = pm ?? new PositionalMarkClass { TextValue = "1" };
            _new = pm == null;
            Init();
        }

        private void Init()
        {
            _cb_shape.DataSource = new List<KeyValuePair<PositionalMarkShapeEnum, string>>
            {
                new KeyValuePair<PositionalMarkShapeEnum, string>(PositionalMarkShapeEnum.Circle, MainClass.lang.PositionalMark.Circle),
                new KeyValuePair<PositionalMarkShapeEnum, string>(PositionalMarkShapeEnum.Square, MainClass.lang.PositionalMark.Square),
                new KeyValuePair<PositionalMarkShapeEnum, string>(PositionalMarkShapeEnum.Rhomb, MainClass.lang.PositionalMark.Rhomb),
            };
            _cb_shape.ValueMember = "Key";
            _cb_shape.DisplayMember = "Value";
            // ValueMember is set first so that SelectedValue finds the pair whose Key equals the
            // mark's shape.
            _cb_shape.SelectedValue = _pm.Shape;
            _txtValue.Text = _pm.TextValue;
            // Formatted with the current culture, as double.TryParse in the OK handler parses with
            // it, so the text round-trips (for example "2,5" under a comma-decimal culture).
            _txtSize.Text = _pm.Size.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Returns the edited object itself; the OK handler is where dialog input is written back
        /// to it.
        /// </summary>
        public PositionalMarkClass Mark => _pm;

        private void Form_Load(object sender, EventArgs e)
        {
            Text = MainClass.lang.Props.PositionalMark;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_shape.Text = MainClass.lang.PositionalMark.Shape;
            _lb_value.Text = MainClass.lang.Props.Value;
            _lb_size.Text = MainClass.lang.PositionalMark.Size;
            _cb_shape.Focus();
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // An empty value field leaves the previous text unchanged.
            if (!string.IsNullOrEmpty(_txtValue.Text))
            {
                _pm.TextValue = _txtValue.Text;
            }
            // The size is applied only if it parses and is greater than 1: "3" is stored, while
            // "0.5", "1" or "abc" keep the old size.
            if (double.TryParse(_txtSize.Text, out double doubleSize) && doubleSize > 1)
            {
                _pm.Size = doubleSize;
            }
            _pm.Shape = (PositionalMarkShapeEnum)_cb_shape.SelectedValue;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _btnStyle_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction trans = doc.TransactionManager.StartTransaction())
                {
                    StyleManagerDialog form = new StyleManagerDialog(doc, trans, _pm.Style);
                    // After a successful style edit, only a new mark takes the document's default
                    // positional-mark style; an existing mark keeps its current style.
                    if (Application.ShowModalDialog(form) == DialogResult.OK && _new)
                    {
                        long styleid = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.PositionalMark);
                        // If the default style lookup does not yield a PositionalMarkStyleClass, a
                        // freshly constructed style is applied instead.
                        _pm.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.PositionalMark, styleid) as SPDS.NET.Styles.PositionalMarkStyleClass ?? new SPDS.NET.Styles.PositionalMarkStyleClass());
                        // Both controls are reloaded so that they show the mark's shape and size
                        // after the style change.
                        _cb_shape.SelectedValue = _pm.Shape;
                        _txtSize.Text = _pm.Size.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                    // The transaction is committed whatever the style dialog returned.
                    trans.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\PositionalKey.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // Returning true marks F1 as handled, so the key does not go on to other handlers.
            if (keys == Keys.F1)
            {
                ShowHelp();
                return (true);
            }
            return (base.ProcessCmdKey(ref message, keys));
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
        ///  A required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._lb_shape = new System.Windows.Forms.Label();
            this._btnStyle = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._button_cancel = new System.Windows.Forms.Button();
            this._button_ok = new System.Windows.Forms.Button();
            this._lb_value = new System.Windows.Forms.Label();
            this._txtValue = new System.Windows.Forms.TextBox();
            this._cb_shape = new System.Windows.Forms.ComboBox();
            this._lb_size = new System.Windows.Forms.Label();
            this._txtSize = new System.Windows.Forms.TextBox();
            this._btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _lb_shape
            // 
            this._lb_shape.Location = new System.Drawing.Point(16, 15);
            this._lb_shape.Name = "_lb_shape";
            this._lb_shape.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_shape.Size = new System.Drawing.Size(113, 13);
            this._lb_shape.TabIndex = 31;
            this._lb_shape.Text = "_lb_shape";
            this._lb_shape.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(9, 109);
            this._btnStyle.Name = "_btnStyle";
            this._btnStyle.Size = new System.Drawing.Size(24, 24);
            this._btnStyle.TabIndex = 3;
            this._btnStyle.UseVisualStyleBackColor = true;
            this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(9, 97);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(273, 2);
            this.label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button_cancel.Location = new System.Drawing.Point(203, 109);
            this._button_cancel.Name = "_button_cancel";
            this._button_cancel.Size = new System.Drawing.Size(75, 23);
            this._button_cancel.TabIndex = 6;
            this._button_cancel.Text = "cancel";
            this._button_cancel.UseVisualStyleBackColor = true;
            this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
            // 
            // _button_ok
            // 
            this._button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_ok.Location = new System.Drawing.Point(122, 109);
            this._button_ok.Name = "_button_ok";
            this._button_ok.Size = new System.Drawing.Size(75, 23);
            this._button_ok.TabIndex = 5;
            this._button_ok.Text = "ok";
            this._button_ok.UseVisualStyleBackColor = true;
            this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
            // 
            // _lb_value
            // 
            this._lb_value.Location = new System.Drawing.Point(13, 42);
            this._lb_value.Name = "_lb_value";
            this._lb_value.Size = new System.Drawing.Size(116, 13);
            this._lb_value.TabIndex = 34;
            this._lb_value.Text = "_lb_value";
            this._lb_value.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _txtValue
            // 
            this._txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtValue.Location = new System.Drawing.Point(135, 39);
            this._txtValue.Name = "_txtValue";
            this._txtValue.Size = new System.Drawing.Size(147, 20);
            this._txtValue.TabIndex = 1;
            // 
            // _cb_shape
            // 
            this._cb_shape.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cb_shape.FormattingEnabled = true;
            this._cb_shape.Location = new System.Drawing.Point(135, 12);
            this._cb_shape.Name = "_cb_shape";
            this._cb_shape.Size = new System.Drawing.Size(147, 21);
            this._cb_shape.TabIndex = 0;
            // 
            // _lb_size
            // 
            this._lb_size.Location = new System.Drawing.Point(13, 68);
            this._lb_size.Name = "_lb_size";
            this._lb_size.Size = new System.Drawing.Size(116, 13);
            this._lb_size.TabIndex = 37;
            this._lb_size.Text = "_lb_size";
            this._lb_size.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _txtSize
            // 
            this._txtSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtSize.Location = new System.Drawing.Point(135, 65);
            this._txtSize.Name = "_txtSize";
            this._txtSize.Size = new System.Drawing.Size(147, 20);
            this._txtSize.TabIndex = 2;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(39, 109);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 4;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // PositionalMarkDialog
            // 
            this.AcceptButton = this._button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button_cancel;
            this.ClientSize = new System.Drawing.Size(290, 144);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._lb_size);
            this.Controls.Add(this._txtSize);
            this.Controls.Add(this._cb_shape);
            this.Controls.Add(this._lb_value);
            this.Controls.Add(this._txtValue);
            this.Controls.Add(this._lb_shape);
            this.Controls.Add(this._btnStyle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "PositionalMarkDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Позиционный маркер";
            this.Load += new System.EventHandler(this.Form_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
