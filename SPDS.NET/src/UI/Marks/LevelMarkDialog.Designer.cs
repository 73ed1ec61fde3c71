namespace SPDS.NET.UI.Marks
{
    partial class LevelMarkDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._lb_text1 = new System.Windows.Forms.Label();
            this._lb_text2 = new System.Windows.Forms.Label();
            this._txtText1 = new System.Windows.Forms.TextBox();
            this._txtText2 = new System.Windows.Forms.TextBox();
            this._btnStyle = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._button_cancel = new System.Windows.Forms.Button();
            this._button_ok = new System.Windows.Forms.Button();
            this._ch_plus = new System.Windows.Forms.CheckBox();
            this._lb_value = new System.Windows.Forms.Label();
            this._txtValue = new System.Windows.Forms.TextBox();
            this._btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _lb_text1
            // 
            this._lb_text1.Location = new System.Drawing.Point(9, 39);
            this._lb_text1.Name = "_lb_text1";
            this._lb_text1.Size = new System.Drawing.Size(143, 13);
            this._lb_text1.TabIndex = 32;
            this._lb_text1.Text = "_lb_text1";
            this._lb_text1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _lb_text2
            // 
            this._lb_text2.Location = new System.Drawing.Point(12, 65);
            this._lb_text2.Name = "_lb_text2";
            this._lb_text2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_text2.Size = new System.Drawing.Size(140, 13);
            this._lb_text2.TabIndex = 31;
            this._lb_text2.Text = "_lb_text2";
            this._lb_text2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _txtText1
            // 
            this._txtText1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtText1.Location = new System.Drawing.Point(158, 36);
            this._txtText1.Name = "_txtText1";
            this._txtText1.Size = new System.Drawing.Size(156, 20);
            this._txtText1.TabIndex = 0;
            // 
            // _txtText2
            // 
            this._txtText2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtText2.Location = new System.Drawing.Point(158, 62);
            this._txtText2.Name = "_txtText2";
            this._txtText2.Size = new System.Drawing.Size(156, 20);
            this._txtText2.TabIndex = 1;
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(9, 128);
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
            this.label3.Location = new System.Drawing.Point(9, 116);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(306, 2);
            this.label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button_cancel.Location = new System.Drawing.Point(236, 128);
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
            this._button_ok.Location = new System.Drawing.Point(155, 128);
            this._button_ok.Name = "_button_ok";
            this._button_ok.Size = new System.Drawing.Size(75, 23);
            this._button_ok.TabIndex = 5;
            this._button_ok.Text = "ok";
            this._button_ok.UseVisualStyleBackColor = true;
            this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
            // 
            // _ch_plus
            // 
            this._ch_plus.AutoSize = true;
            this._ch_plus.Location = new System.Drawing.Point(158, 88);
            this._ch_plus.Name = "_ch_plus";
            this._ch_plus.Size = new System.Drawing.Size(69, 17);
            this._ch_plus.TabIndex = 2;
            this._ch_plus.Text = "_ch_plus";
            this._ch_plus.UseVisualStyleBackColor = true;
            // 
            // _lb_value
            // 
            this._lb_value.Location = new System.Drawing.Point(9, 13);
            this._lb_value.Name = "_lb_value";
            this._lb_value.Size = new System.Drawing.Size(143, 13);
            this._lb_value.TabIndex = 34;
            this._lb_value.Text = "_lb_value";
            this._lb_value.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _txtValue
            // 
            this._txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtValue.Location = new System.Drawing.Point(158, 10);
            this._txtValue.Name = "_txtValue";
            this._txtValue.ReadOnly = true;
            this._txtValue.Size = new System.Drawing.Size(157, 20);
            this._txtValue.TabIndex = 33;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(39, 128);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 4;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // LevelMarkDialog
            // 
            this.AcceptButton = this._button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button_cancel;
            this.ClientSize = new System.Drawing.Size(323, 163);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._lb_value);
            this.Controls.Add(this._txtValue);
            this.Controls.Add(this._ch_plus);
            this.Controls.Add(this._lb_text1);
            this.Controls.Add(this._lb_text2);
            this.Controls.Add(this._txtText1);
            this.Controls.Add(this._txtText2);
            this.Controls.Add(this._btnStyle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.Name = "LevelMarkDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Отметка уровня";
            this.Load += new System.EventHandler(this.Form_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _lb_text1;
        private System.Windows.Forms.Label _lb_text2;
        private System.Windows.Forms.TextBox _txtText1;
        private System.Windows.Forms.TextBox _txtText2;
        private System.Windows.Forms.Button _btnStyle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _button_cancel;
        private System.Windows.Forms.Button _button_ok;
        private System.Windows.Forms.CheckBox _ch_plus;
        private System.Windows.Forms.Label _lb_value;
        private System.Windows.Forms.TextBox _txtValue;
        private System.Windows.Forms.Button _btnHelp;
    }
}
