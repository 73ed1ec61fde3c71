using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SPDS.NET.Properties;

namespace SPDS.NET.UI
{
    /// <summary>
    /// Stamp form shared by FormStampTB00-TB13 and TB17-TB19: the stamp's picture, a text box per
    /// field of the stamp (the field's attribute tag in Tag and as the box's Name), OK, Cancel and
    /// Help, as in FormStampTB15. A field that the block carries but the form does not list gets
    /// its own box when its value is set, so no attribute of the block is cleared on OK.
    /// </summary>
    internal class FormStampTB : Form, IStampValue
    {
        /// <summary>Side stamp (inventory numbers, signatures), as in FormStampTB14.</summary>
        internal static readonly string[] SideFields = { "ИНВ_НОМ_ПОДЛ", "ПОДП_ДАТА_1", "ВЗАМ_ИНВ_Н", "ИНВ_Н_ДУБЛ", "ПОДП_ДАТА_2" };
        /// <summary>Additional stamp (reference number, first use), as in FormStampTB15.</summary>
        internal static readonly string[] AdditionalFields = { "СПРАВ_НОМЕР", "ПЕРВ_ПРИМЕН" };
        /// <summary>Document designation, as in FormStampTB16; the main stamps carry it too.</summary>
        internal static readonly string[] DesignationFields = { "ОБОЗНАЧЕНИЕ_ДОКУМЕНТА" };

        private const int FieldsTop = 95;
        private readonly PictureBox pictureBox1;
        private readonly Button button_ok;
        private readonly Button button_cancel;
        private readonly Button _btnHelp;
        private int _rows;

        protected FormStampTB(string name, Image picture, params string[] fields)
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(678, FieldsTop + 45);
            pictureBox1 = new PictureBox { Name = "pictureBox1", Image = picture, Location = new Point(12, 12), Size = new Size(656, 73), SizeMode = PictureBoxSizeMode.Zoom, TabStop = false };
            _btnHelp = new Button { Name = "_btnHelp", Image = Resources.help_16, Size = new Size(24, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Location = new Point(12, ClientSize.Height - 35), UseVisualStyleBackColor = true };
            button_ok = new Button { Name = "button_ok", Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(510, ClientSize.Height - 35), UseVisualStyleBackColor = true };
            button_cancel = new Button { Name = "button_cancel", Size = new Size(75, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(591, ClientSize.Height - 35), DialogResult = DialogResult.Cancel, UseVisualStyleBackColor = true };
            _btnHelp.Click += (s, e) => ShowHelp();
            button_ok.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };
            Controls.AddRange(new Control[] { pictureBox1, _btnHelp, button_ok, button_cancel });
            AcceptButton = button_ok;
            CancelButton = button_cancel;
            foreach (var field in fields)
                AddField(field);
            ResumeLayout(false);
            PerformLayout();

            Name = GetType().Name;
            Text = name;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;
        }

        /// <summary>Adds a row with the tag as its caption and grows the form by one row.</summary>
        private TextBox AddField(string tag)
        {
            int top = FieldsTop + _rows * DialogLayout.RowHeight;
            var label = new Label { Text = tag, Location = new Point(12, top + 3), Size = new Size(200, 13), TextAlign = ContentAlignment.TopRight };
            var textBox = new TextBox { Name = tag, Tag = tag, Location = new Point(218, top), Size = new Size(450, 20), BorderStyle = BorderStyle.FixedSingle, TabIndex = _rows, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            _rows++;
            // The buttons are anchored to the bottom, so they move down with the form.
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + DialogLayout.RowHeight);
            Controls.Add(label);
            Controls.Add(textBox);
            return textBox;
        }

        private TextBox FindField(string name) =>
            Controls.OfType<TextBox>().FirstOrDefault(i => string.Equals(name, i.Tag as string));

        public string GetFieldValue(string name) => FindField(name)?.Text.Replace("\r\n", @"\P");

        public void SetFieldValue(string name, string value, bool readOnly)
        {
            if (string.IsNullOrEmpty(name)) return;
            var textBox = FindField(name) ?? AddField(name);
            // Each \P paragraph code becomes a real line break for editing; GetFieldValue converts
            // it back. A disabled box still keeps its value for GetFieldValue.
            textBox.Text = value?.Replace(@"\P", "\r\n");
            textBox.Enabled = !readOnly;
        }

        private void ShowHelp() => Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\Format.htm");

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            if (keys == Keys.F1)
            {
                ShowHelp();
                return true;
            }
            return base.ProcessCmdKey(ref message, keys);
        }
    }

    // The stamps SPDS_TB_00..13 are main stamps; TB_17, TB_18 and TB_19 are the side, additional
    // and designation stamps like TB_14, TB_15 and TB_16.
    internal class FormStampTB00 : FormStampTB { public FormStampTB00(string name) : base(name, Resources.TB_00, DesignationFields) { } }
    internal class FormStampTB01 : FormStampTB { public FormStampTB01(string name) : base(name, Resources.TB_01, DesignationFields) { } }
    internal class FormStampTB02 : FormStampTB { public FormStampTB02(string name) : base(name, Resources.TB_02, DesignationFields) { } }
    internal class FormStampTB03 : FormStampTB { public FormStampTB03(string name) : base(name, Resources.TB_03, DesignationFields) { } }
    internal class FormStampTB04 : FormStampTB { public FormStampTB04(string name) : base(name, Resources.TB_04, DesignationFields) { } }
    internal class FormStampTB05 : FormStampTB { public FormStampTB05(string name) : base(name, Resources.TB_05, DesignationFields) { } }
    internal class FormStampTB06 : FormStampTB { public FormStampTB06(string name) : base(name, Resources.TB_06, DesignationFields) { } }
    internal class FormStampTB07 : FormStampTB { public FormStampTB07(string name) : base(name, Resources.TB_07, DesignationFields) { } }
    internal class FormStampTB08 : FormStampTB { public FormStampTB08(string name) : base(name, Resources.TB_08, DesignationFields) { } }
    internal class FormStampTB09 : FormStampTB { public FormStampTB09(string name) : base(name, Resources.TB_09, DesignationFields) { } }
    internal class FormStampTB10 : FormStampTB { public FormStampTB10(string name) : base(name, Resources.TB_10, DesignationFields) { } }
    internal class FormStampTB11 : FormStampTB { public FormStampTB11(string name) : base(name, Resources.TB_11, DesignationFields) { } }
    internal class FormStampTB12 : FormStampTB { public FormStampTB12(string name) : base(name, Resources.TB_12, DesignationFields) { } }
    internal class FormStampTB13 : FormStampTB { public FormStampTB13(string name) : base(name, Resources.TB_13, DesignationFields) { } }
    internal class FormStampTB17 : FormStampTB { public FormStampTB17(string name) : base(name, Resources.TB_17, SideFields) { } }
    internal class FormStampTB18 : FormStampTB { public FormStampTB18(string name) : base(name, Resources.TB_18, AdditionalFields) { } }
    internal class FormStampTB19 : FormStampTB { public FormStampTB19(string name) : base(name, Resources.TB_19, DesignationFields) { } }
}
