/*
 * Dialog that edits a single folder name. The caller sets name, and Load copies it into the text
 * box and fills the labels from the language pack. While the dialog is open, an Application.Idle
 * handler keeps OK enabled only when the box is non-empty, and FormClosed removes that handler. OK
 * rejects names containing any of four punctuation characters; otherwise it writes the text back
 * to name and sets DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SPDS.NET;
namespace SPDS.NET.UI
{
    public class FolderEditorDialog : Form
    {
        public long id;
        public string name;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btn_ok;
        private System.Windows.Forms.Button btn_cancel;
        private System.Windows.Forms.Label _labelFolder;
        private System.Windows.Forms.TextBox tb_name;
        public FolderEditorDialog()
        {
            InitializeComponent();
            this.Text = MainClass.lang.TechnicalSpec.EditFolderDlg;
        }

        private void FolderEditorDialog_Load(object sender, EventArgs e)
        {
            //
            //Выводим текст на кнопки и надписи на диалоге из языкового пакета
            //
            var lng_common = MainClass.lang.Common;
            btn_ok.Text = lng_common.OK;
            btn_cancel.Text = lng_common.Cancel;
            
            _labelFolder.Text = MainClass.lang.TechnicalSpec.LblFolderName;
            tb_name.Text = name;
            // Application.Idle is static, so the handler stays attached, and keeps the form
            // referenced, until FolderEditorDialog_FormClosed removes it.
            Application.Idle += ApplicationOnIdle;
        }

        private void FolderEditorDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Idle -= ApplicationOnIdle;
        }

        private void ApplicationOnIdle(object sender, EventArgs e)
        {
            // Only empty text disables OK, so a name made only of spaces still enables it.
            btn_ok.Enabled = (!string.IsNullOrEmpty(tb_name.Text));
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            List<char> invalidChars = new List<char>
            {
                '@', '.', ',', '!'
            };
            // For "A.B", IndexOfAny returns 1, so the error listing '@', '.', ',', '!' is shown
            // and focus goes back to the box with the dialog still open.
            if (tb_name.Text.IndexOfAny(invalidChars.ToArray()) > -1)
            {
                MessageBox.Show(
                    string.Format(MainClass.lang.TechnicalSpec.InvalidFolderName,
                    string.Join(", ", invalidChars.Select(i => string.Format("'{0}'", i)))), Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                tb_name.Focus();
            }
            else
            {
                // name changes only on a valid OK, so after Cancel the caller still holds its
                // original value.
                name = tb_name.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btn_ok = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this._labelFolder = new System.Windows.Forms.Label();
            this.tb_name = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            this.btn_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_ok.Enabled = false;
            this.btn_ok.Location = new System.Drawing.Point(216, 59);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(75, 23);
            this.btn_ok.TabIndex = 1;
            this.btn_ok.Text = "ok";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            this.btn_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_cancel.Location = new System.Drawing.Point(297, 59);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 23);
            this.btn_cancel.TabIndex = 2;
            this.btn_cancel.Text = "cancel";
            this.btn_cancel.UseVisualStyleBackColor = true;
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
            this._labelFolder.AutoSize = true;
            this._labelFolder.Location = new System.Drawing.Point(12, 9);
            this._labelFolder.Name = "_labelFolder";
            this._labelFolder.Size = new System.Drawing.Size(64, 13);
            this._labelFolder.TabIndex = 2;
            this._labelFolder.Text = "_labelFolder";
            this.tb_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tb_name.Location = new System.Drawing.Point(12, 25);
            this.tb_name.Name = "tb_name";
            this.tb_name.Size = new System.Drawing.Size(360, 20);
            this.tb_name.TabIndex = 0;
            this.AcceptButton = this.btn_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_cancel;
            this.ClientSize = new System.Drawing.Size(384, 94);
            this.Controls.Add(this.tb_name);
            this.Controls.Add(this._labelFolder);
            this.Controls.Add(this.btn_cancel);
            this.Controls.Add(this.btn_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FolderEditorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FolderEditorDialog";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FolderEditorDialog_FormClosed);
            this.Load += new System.EventHandler(this.FolderEditorDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
