using System.ComponentModel;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
  internal partial class FormStampTB16: global::System.Windows.Forms.Form
  {
    private IContainer components;
    private Button button_ok;
    private Button button_cancel;
    private PictureBox pictureBox1;
    private TextBox textBox4;
    private Button _btnHelp;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        button_ok = new System.Windows.Forms.Button();
        button_cancel = new System.Windows.Forms.Button();
        pictureBox1 = new System.Windows.Forms.PictureBox();
        textBox4 = new System.Windows.Forms.TextBox();
        _btnHelp = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
        SuspendLayout();
        // 
        // button_ok
        // 
        button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button_ok.Location = new System.Drawing.Point(239, 122);
        button_ok.Name = "button_ok";
        button_ok.Size = new System.Drawing.Size(75, 23);
        button_ok.TabIndex = 3;
        button_ok.Tag = "";
        button_ok.Text = "ok";
        button_ok.UseVisualStyleBackColor = true;
        button_ok.Click += button_ok_Click;
        // 
        // button_cancel
        // 
        button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button_cancel.DialogResult = DialogResult.Cancel;
        button_cancel.Location = new System.Drawing.Point(320, 122);
        button_cancel.Name = "button_cancel";
        button_cancel.Size = new System.Drawing.Size(75, 23);
        button_cancel.TabIndex = 4;
        button_cancel.Tag = "";
        button_cancel.Text = "cancel";
        button_cancel.UseVisualStyleBackColor = true;
        // 
        // pictureBox1
        // 
        pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        pictureBox1.Image = global::SPDS.NET.Properties.Resources.TB_16;
        pictureBox1.Location = new System.Drawing.Point(12, 12);
        pictureBox1.Name = "pictureBox1";
        pictureBox1.Size = new System.Drawing.Size(386, 88);
        pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
        pictureBox1.TabIndex = 0;
        pictureBox1.TabStop = false;
        pictureBox1.Tag = "";
        // 
        // textBox4
        // 
        textBox4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        textBox4.BorderStyle = BorderStyle.FixedSingle;
        textBox4.Location = new System.Drawing.Point(21, 46);
        textBox4.Name = "textBox4";
        textBox4.Size = new System.Drawing.Size(368, 20);
        textBox4.TabIndex = 0;
        textBox4.Tag = "ОБОЗНАЧЕНИЕ_ДОКУМЕНТА";
        textBox4.TextAlign = HorizontalAlignment.Center;
        // 
        // _btnHelp
        // 
        _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        _btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
        _btnHelp.Location = new System.Drawing.Point(12, 122);
        _btnHelp.Name = "_btnHelp";
        _btnHelp.Size = new System.Drawing.Size(24, 24);
        _btnHelp.TabIndex = 1;
        _btnHelp.UseVisualStyleBackColor = true;
        _btnHelp.Click += _btnHelp_Click;
        // 
        // FormStampTB16
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = button_cancel;
        ClientSize = new System.Drawing.Size(407, 157);
        Controls.Add(_btnHelp);
        Controls.Add(textBox4);
        Controls.Add(button_ok);
        Controls.Add(button_cancel);
        Controls.Add(pictureBox1);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = "FormStampTB16";
        ShowInTaskbar = false;
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterParent;
        Text = "FormStampTB16";
        ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
  }
}
