namespace SPDS.NET.UI.Marks
{
    partial class FragmentMarkDialog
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
            this._txtText1 = new System.Windows.Forms.TextBox();
            this._btnStyle = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._button_cancel = new System.Windows.Forms.Button();
            this._button_ok = new System.Windows.Forms.Button();
            this._btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _lb_text1
            // 
            this._lb_text1.Location = new System.Drawing.Point(15, 11);
            this._lb_text1.Name = "_lb_text1";
            this._lb_text1.Size = new System.Drawing.Size(69, 13);
            this._lb_text1.TabIndex = 32;
            this._lb_text1.Text = "_lb_text1";
            this._lb_text1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _txtText1
            // 
            this._txtText1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._txtText1.Location = new System.Drawing.Point(90, 8);
            this._txtText1.Name = "_txtText1";
            this._txtText1.Size = new System.Drawing.Size(162, 20);
            this._txtText1.TabIndex = 0;
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(9, 59);
            this._btnStyle.Name = "_btnStyle";
            this._btnStyle.Size = new System.Drawing.Size(24, 24);
            this._btnStyle.TabIndex = 1;
            this._btnStyle.UseVisualStyleBackColor = true;
            this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(9, 47);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(247, 2);
            this.label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button_cancel.Location = new System.Drawing.Point(177, 59);
            this._button_cancel.Name = "_button_cancel";
            this._button_cancel.Size = new System.Drawing.Size(75, 23);
            this._button_cancel.TabIndex = 4;
            this._button_cancel.Text = "cancel";
            this._button_cancel.UseVisualStyleBackColor = true;
            this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
            // 
            // _button_ok
            // 
            this._button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_ok.Location = new System.Drawing.Point(96, 59);
            this._button_ok.Name = "_button_ok";
            this._button_ok.Size = new System.Drawing.Size(75, 23);
            this._button_ok.TabIndex = 3;
            this._button_ok.Text = "ok";
            this._button_ok.UseVisualStyleBackColor = true;
            this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(39, 59);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 2;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // FragmentMarkDialog
            // 
            this.AcceptButton = this._button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button_cancel;
            this.ClientSize = new System.Drawing.Size(264, 94);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._lb_text1);
            this.Controls.Add(this._txtText1);
            this.Controls.Add(this._btnStyle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FragmentMarkDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Обозначение фрагмента";
            this.Load += new System.EventHandler(this.Form_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _lb_text1;
        private System.Windows.Forms.TextBox _txtText1;
        private System.Windows.Forms.Button _btnStyle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _button_cancel;
        private System.Windows.Forms.Button _button_ok;
        private System.Windows.Forms.Button _btnHelp;
    }
}
