using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SPDS.NET.Properties;

namespace SPDS.NET.UI.Views
{
    partial class ViewLabelDialog
    {
        private Label _lb_pref;
        private Label _lb_name;
        private TextBox _txtPref;
        private TextBox _txtName;
        private Button _btnStyle;
        private Label label3;
        private Button _button_cancel;
        private Button _button_ok;
        private System.ComponentModel.IContainer components = null;
		private Label label1;
		private TextBox _txtSheet;
		private Label label2;
		private Label _lb_sheet;
		private Button _btnHelp;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._lb_pref = new System.Windows.Forms.Label();
            this._lb_name = new System.Windows.Forms.Label();
            this._txtPref = new System.Windows.Forms.TextBox();
            this._txtName = new System.Windows.Forms.TextBox();
            this._btnStyle = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._button_cancel = new System.Windows.Forms.Button();
            this._button_ok = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._txtSheet = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._lb_sheet = new System.Windows.Forms.Label();
            this._btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _lb_pref
            // 
            this._lb_pref.Location = new System.Drawing.Point(18, 19);
            this._lb_pref.Name = "_lb_pref";
            this._lb_pref.Size = new System.Drawing.Size(80, 13);
            this._lb_pref.TabIndex = 32;
            this._lb_pref.Text = "_lb_pref";
            // 
            // _lb_name
            // 
            this._lb_name.Location = new System.Drawing.Point(107, 19);
            this._lb_name.Name = "_lb_name";
            this._lb_name.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_name.Size = new System.Drawing.Size(80, 13);
            this._lb_name.TabIndex = 31;
            this._lb_name.Text = "_lb_name";
            // 
            // _txtPref
            // 
            this._txtPref.Location = new System.Drawing.Point(18, 35);
            this._txtPref.Name = "_txtPref";
            this._txtPref.Size = new System.Drawing.Size(80, 20);
            this._txtPref.TabIndex = 0;
            // 
            // _txtName
            // 
            this._txtName.Location = new System.Drawing.Point(105, 35);
            this._txtName.Name = "_txtName";
            this._txtName.Size = new System.Drawing.Size(80, 20);
            this._txtName.TabIndex = 1;
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(9, 86);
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
            this.label3.Location = new System.Drawing.Point(9, 74);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(287, 2);
            this.label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button_cancel.Location = new System.Drawing.Point(217, 86);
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
            this._button_ok.Location = new System.Drawing.Point(136, 86);
            this._button_ok.Name = "_button_ok";
            this._button_ok.Size = new System.Drawing.Size(75, 23);
            this._button_ok.TabIndex = 5;
            this._button_ok.Text = "ok";
            this._button_ok.UseVisualStyleBackColor = true;
            this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(187, 38);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 13);
            this.label1.TabIndex = 34;
            this.label1.Text = "(";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _txtSheet
            // 
            this._txtSheet.Location = new System.Drawing.Point(198, 35);
            this._txtSheet.Name = "_txtSheet";
            this._txtSheet.Size = new System.Drawing.Size(80, 20);
            this._txtSheet.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(282, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 13);
            this.label2.TabIndex = 35;
            this.label2.Text = ")";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _lb_sheet
            // 
            this._lb_sheet.Location = new System.Drawing.Point(198, 19);
            this._lb_sheet.Name = "_lb_sheet";
            this._lb_sheet.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_sheet.Size = new System.Drawing.Size(98, 13);
            this._lb_sheet.TabIndex = 36;
            this._lb_sheet.Text = "_lb_sheet";
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(39, 86);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 4;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // ViewLabelDialog
            // 
            this.AcceptButton = this._button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button_cancel;
            this.ClientSize = new System.Drawing.Size(304, 121);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._lb_sheet);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._txtSheet);
            this.Controls.Add(this._lb_pref);
            this.Controls.Add(this._lb_name);
            this.Controls.Add(this._txtPref);
            this.Controls.Add(this._txtName);
            this.Controls.Add(this._btnStyle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._button_ok);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "ViewLabelDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Обозначение вида";
            this.Load += new System.EventHandler(this.Form_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
