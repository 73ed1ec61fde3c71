/*
 * Shows a fixed-size dialog with five stamp text fields, each found by the string in its TextBox
 * Tag rather than by its control name. Callers fill the fields with SetFieldValue, show the form,
 * and after an OK result read them back with GetFieldValue. Both lookups search only the form's
 * direct child controls. Line breaks appear as \P outside the form and as CRLF inside the boxes.
 */
using System;


using System.ComponentModel;

using System.Data;

using System.Drawing;

using System.Linq;


using System.Windows.Forms;



namespace SPDS.NET.UI

{
    internal class FormStampTB14 : Form, IStampValue


    {

        private IContainer components;

        private Button button_ok;

        private Button button_cancel;

        private PictureBox pictureBox1;

        private TextBox textBox5;

        private TextBox textBox4;

        private TextBox textBox13;

        private TextBox textBox14;

        private TextBox textBox15;

        private Button _btnHelp;



        public FormStampTB14(string name)

        {

            InitializeComponent();



            this.Text = name;



            this.button_ok.Text = MainClass.lang.Common.OK;

            this.button_cancel.Text = MainClass.lang.Common.Cancel;

        }



        public string GetFieldValue(string name)

        {

            // Only direct children are searched. An unknown name, or a matching Tag on a control
            // that is not a TextBox, returns null.
            TextBox tb = this.Controls.Cast<Control>().FirstOrDefault(i => string.Equals(name, i.Tag as string)) as TextBox;



            // Turns each CRLF back into \P, the reverse of what SetFieldValue does.
            return tb == null ? null : tb.Text?.Replace("\r\n", "\\P");

        }



        public void SetFieldValue(string name, string value, bool readOnly)

        {

            TextBox tb = this.Controls.Cast<Control>().FirstOrDefault(i => string.Equals(name, i.Tag as string)) as TextBox;



            // An unknown field name is ignored without error.
            if (tb != null)

            {

                tb.Text = value?.Replace("\\P", "\r\n");

                // A read-only field is disabled rather than just locked, so it also cannot take
                // focus.
                tb.Enabled = !readOnly;

            }

        }



        private void button_ok_Click(object sender, EventArgs e)

        {

            this.DialogResult = DialogResult.OK;

            this.Close();

        }



        private void ShowHelp()

        {

            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\Format.htm");

        }



        /// <summary>
        /// F1 is caught here so help opens no matter which child has focus. Returning true stops
        /// further handling of the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message message, Keys keys)

        {

            if (keys == Keys.F1)

            {

                this.ShowHelp();

                return true;

            }

            return base.ProcessCmdKey(ref message, keys);

        }



        private void _btnHelp_Click(object sender, EventArgs e)

        {

            this.ShowHelp();

        }



        protected override void Dispose(bool disposing)

        {

            if (disposing && components != null)

            {

                components.Dispose();

            }

            base.Dispose(disposing);

        }



        private void InitializeComponent()

        {

            this.button_ok = new Button();

            this.button_cancel = new Button();

            this.textBox5 = new TextBox();

            this.textBox4 = new TextBox();

            this.textBox13 = new TextBox();

            this.textBox14 = new TextBox();

            this.textBox15 = new TextBox();

            this.pictureBox1 = new PictureBox();

            this._btnHelp = new Button();

            ((ISupportInitialize)this.pictureBox1).BeginInit();

            this.SuspendLayout();

            //

            // button_ok

            //

            this.button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.button_ok.Location = new Point(645, 101);

            this.button_ok.Name = "button_ok";

            this.button_ok.Size = new Size(75, 23);

            this.button_ok.TabIndex = 6;

            this.button_ok.Text = "ok";

            this.button_ok.UseVisualStyleBackColor = true;

            this.button_ok.Click += new EventHandler(this.button_ok_Click);

            //

            // button_cancel

            //

            this.button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.button_cancel.DialogResult = DialogResult.Cancel;

            this.button_cancel.Location = new Point(726, 101);

            this.button_cancel.Name = "button_cancel";

            this.button_cancel.Size = new Size(75, 23);

            this.button_cancel.TabIndex = 7;

            this.button_cancel.Text = "cancel";

            this.button_cancel.UseVisualStyleBackColor = true;

            //

            // textBox5

            //

            this.textBox5.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.textBox5.BorderStyle = BorderStyle.FixedSingle;

            this.textBox5.Location = new Point(153, 52);

            this.textBox5.Name = "textBox5";

            this.textBox5.Size = new Size(182, 20);

            this.textBox5.TabIndex = 1;

            this.textBox5.Tag = "ПОДП_ДАТА_1";

            this.textBox5.TextAlign = HorizontalAlignment.Center;

            //

            // textBox4

            //

            this.textBox4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.textBox4.BorderStyle = BorderStyle.FixedSingle;

            this.textBox4.Location = new Point(19, 52);

            this.textBox4.Name = "textBox4";

            this.textBox4.Size = new Size(127, 20);

            this.textBox4.TabIndex = 0;

            this.textBox4.Tag = "ИНВ_НОМ_ПОДЛ";

            this.textBox4.TextAlign = HorizontalAlignment.Center;

            //

            // textBox13

            //

            this.textBox13.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.textBox13.BorderStyle = BorderStyle.FixedSingle;

            this.textBox13.Location = new Point(344, 52);

            this.textBox13.Name = "textBox13";

            this.textBox13.Size = new Size(127, 20);

            this.textBox13.TabIndex = 2;

            this.textBox13.Tag = "ВЗАМ_ИНВ_Н";

            this.textBox13.TextAlign = HorizontalAlignment.Center;

            //

            // textBox14

            //

            this.textBox14.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.textBox14.BorderStyle = BorderStyle.FixedSingle;

            this.textBox14.Location = new Point(616, 52);

            this.textBox14.Name = "textBox14";

            this.textBox14.Size = new Size(180, 20);

            this.textBox14.TabIndex = 4;

            this.textBox14.Tag = "ПОДП_ДАТА_2";

            this.textBox14.TextAlign = HorizontalAlignment.Center;

            //

            // textBox15

            //

            this.textBox15.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.textBox15.BorderStyle = BorderStyle.FixedSingle;

            this.textBox15.Location = new Point(479, 52);

            this.textBox15.Name = "textBox15";

            this.textBox15.Size = new Size(127, 20);

            this.textBox15.TabIndex = 3;

            this.textBox15.Tag = "ИНВ_Н_ДУБЛ";

            this.textBox15.TextAlign = HorizontalAlignment.Center;

            //

            // pictureBox1

            //

            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.pictureBox1.Image = SPDS.NET.Properties.Resources.TB_14;

            this.pictureBox1.Location = new Point(12, 12);

            this.pictureBox1.Name = "pictureBox1";

            this.pictureBox1.Size = new Size(791, 73);

            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;

            this.pictureBox1.TabIndex = 0;

            this.pictureBox1.TabStop = false;

            //

            // _btnHelp

            //

            this._btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            this._btnHelp.Image = SPDS.NET.Properties.Resources.help_16;

            this._btnHelp.Location = new Point(12, 101);

            this._btnHelp.Name = "_btnHelp";

            this._btnHelp.Size = new Size(24, 24);

            this._btnHelp.TabIndex = 5;

            this._btnHelp.UseVisualStyleBackColor = true;

            this._btnHelp.Click += new EventHandler(this._btnHelp_Click);

            //

            // FormStampTB14

            //

            this.AutoScaleDimensions = new SizeF(6F, 13F);

            this.AutoScaleMode = AutoScaleMode.Font;

            this.CancelButton = this.button_cancel;

            this.ClientSize = new Size(813, 136);

            this.Controls.Add(this._btnHelp);

            this.Controls.Add(this.textBox13);

            this.Controls.Add(this.textBox14);

            this.Controls.Add(this.textBox15);

            this.Controls.Add(this.textBox4);

            this.Controls.Add(this.textBox5);

            this.Controls.Add(this.button_ok);

            this.Controls.Add(this.button_cancel);

            this.Controls.Add(this.pictureBox1);

            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;

            this.Name = "FormStampTB14";

            this.ShowInTaskbar = false;

            this.SizeGripStyle = SizeGripStyle.Hide;

            this.StartPosition = FormStartPosition.CenterParent;

            this.Text = "FormStampTB14";

            ((ISupportInitialize)this.pictureBox1).EndInit();

            this.ResumeLayout(false);

            this.PerformLayout();

        }



    }

}
