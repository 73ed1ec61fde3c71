using System.ComponentModel;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
  internal partial class FormStampTB15: global::System.Windows.Forms.Form
  {
    private IContainer components;
    private Button button_ok;
    private Button button_cancel;
    private PictureBox pictureBox1;
    private TextBox textBox4;
    private TextBox textBox13;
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
        textBox13 = new System.Windows.Forms.TextBox();
        _btnHelp = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
        SuspendLayout();
        // 
        // button_ok
        // 
        button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button_ok.Location = new System.Drawing.Point(510, 101);
        button_ok.Name = "button_ok";
        button_ok.Size = new System.Drawing.Size(75, 23);
        button_ok.TabIndex = 3;
        button_ok.Text = "ok";
        button_ok.UseVisualStyleBackColor = true;
        button_ok.Click += button_ok_Click;
        // 
        // button_cancel
        // 
        button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button_cancel.DialogResult = DialogResult.Cancel;
        button_cancel.Location = new System.Drawing.Point(591, 101);
        button_cancel.Name = "button_cancel";
        button_cancel.Size = new System.Drawing.Size(75, 23);
        button_cancel.TabIndex = 4;
        button_cancel.Text = "cancel";
        button_cancel.UseVisualStyleBackColor = true;
        // 
        // pictureBox1
        // 
        pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        pictureBox1.Image = global::SPDS.NET.Properties.Resources.TB_15;
        pictureBox1.Location = new System.Drawing.Point(12, 12);
        pictureBox1.Name = "pictureBox1";
        pictureBox1.Size = new System.Drawing.Size(656, 73);
        pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
        pictureBox1.TabIndex = 0;
        pictureBox1.TabStop = false;
        // 
        // textBox4
        // 
        textBox4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        textBox4.BorderStyle = BorderStyle.FixedSingle;
        textBox4.Location = new System.Drawing.Point(19, 52);
        textBox4.Name = "textBox4";
        textBox4.Size = new System.Drawing.Size(316, 20);
        textBox4.TabIndex = 0;
        textBox4.Tag = "СПРАВ_НОМЕР";
        textBox4.TextAlign = HorizontalAlignment.Center;
        // 
        // textBox13
        // 
        textBox13.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        textBox13.BorderStyle = BorderStyle.FixedSingle;
        textBox13.Location = new System.Drawing.Point(344, 52);
        textBox13.Name = "textBox13";
        textBox13.Size = new System.Drawing.Size(315, 20);
        textBox13.TabIndex = 1;
        textBox13.Tag = "ПЕРВ_ПРИМЕН";
        textBox13.TextAlign = HorizontalAlignment.Center;
        // 
        // _btnHelp
        // 
        _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        _btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
        _btnHelp.Location = new System.Drawing.Point(12, 101);
        _btnHelp.Name = "_btnHelp";
        _btnHelp.Size = new System.Drawing.Size(24, 24);
        _btnHelp.TabIndex = 2;
        _btnHelp.UseVisualStyleBackColor = true;
        _btnHelp.Click += _btnHelp_Click;
        // 
        // FormStampTB15
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = button_cancel;
        ClientSize = new System.Drawing.Size(678, 136);
        Controls.Add(_btnHelp);
        Controls.Add(textBox13);
        Controls.Add(textBox4);
        Controls.Add(button_ok);
        Controls.Add(button_cancel);
        Controls.Add(pictureBox1);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = "FormStampTB15";
        ShowInTaskbar = false;
        SizeGripStyle = SizeGripStyle.Hide;
        StartPosition = FormStartPosition.CenterParent;
        Text = "FormStampTB15";
        ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
  }
}
