/*
 * Shows a fixed-size modal form for the two text lines of a chain leader, filling in a leader
 * passed by the caller or a new one whose first line starts as a localized prompt. The text boxes
 * are loaded in the constructor and written back only on OK, so Cancel leaves the leader's texts
 * unchanged. The caller reads the result through Leader. The style button runs the style manager
 * under a document lock and transaction, and F1 and the help button open the same help topic.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Properties;
using SPDS.NET.Styles;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.Leaders
{
    public class ChainLeaderCreateDialog : System.Windows.Forms.Form
    {
        private readonly ChainLeaderClass _leader;
        /// <summary>
        /// True when the constructor got no leader; only then does the style button reassign the
        /// leader's style.
        /// </summary>
        private readonly bool _new;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _lb_text1;
        private System.Windows.Forms.Label _lb_text2;
        private System.Windows.Forms.TextBox _txtText1;
        private System.Windows.Forms.TextBox _txtText2;
        private System.Windows.Forms.Button _btnStyle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _button_cancel;
        private System.Windows.Forms.Button _button_ok;
        private System.Windows.Forms.Button _btnHelp;
        public ChainLeaderCreateDialog(ChainLeaderClass leader = null)
        {
            InitializeComponent();
            // A null argument yields a fresh leader with the localized prompt in the first line
            // and the class default in the second.
            _leader = leader ?? new ChainLeaderClass
            {
                Text1 = MainClass.lang.Common.EnterTextValue
            };
            _new = leader == null;
            Init();
        }

        private void Init()
        {
            _txtText1.Text = _leader.Text1;
            _txtText2.Text = _leader.Text2;
        }

        public ChainLeaderClass Leader
        {
            get
            {
                return _leader;
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            this.Text = MainClass.lang.Props.ChainLeader;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_text1.Text = MainClass.lang.Common.Line1;
            _lb_text2.Text = MainClass.lang.Common.Line2;
            // Selecting the whole first line lets typing replace the prompt at once.
            _txtText1.SelectAll();
            _txtText1.Focus();
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // The leader is changed only here, so closing any other way keeps its old texts.
            _leader.Text1 = _txtText1.Text;
            _leader.Text2 = _txtText2.Text;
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
            var doc = Application.DocumentManager.MdiActiveDocument;
            // The document stays locked for the life of the transaction handed to the style
            // manager, and the transaction is committed whatever that dialog returns.
            using (doc.LockDocument())
            using (var ts = doc.TransactionManager.StartTransaction())
            {
                var dialog = new StyleManagerDialog(doc, ts, _leader.Style);
                var dialogResult = Application.ShowModalDialog(dialog);
                // An existing leader keeps its style even after OK. A new one takes the document's
                // default chain leader style, or a default-constructed ChainLeaderStyleClass when
                // the stored style is not of that type.
                if (dialogResult == DialogResult.OK && _new)
                {
                    var id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.ChainLeader);
                    _leader.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.ChainLeader, id) as ChainLeaderStyleClass ?? new ChainLeaderStyleClass());
                }
                ts.Commit();
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\ChainLeader.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // Returning true stops further processing of F1 once help is shown.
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

        private void InitializeComponent()
        {
            _lb_text1 = new System.Windows.Forms.Label();
            _lb_text2 = new System.Windows.Forms.Label();
            _txtText1 = new System.Windows.Forms.TextBox();
            _txtText2 = new System.Windows.Forms.TextBox();
            _btnStyle = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            _button_cancel = new System.Windows.Forms.Button();
            _button_ok = new System.Windows.Forms.Button();
            _btnHelp = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // _lb_text1
            // 
            _lb_text1.Location = new System.Drawing.Point(15, 11);
            _lb_text1.Name = "_lb_text1";
            _lb_text1.Size = new System.Drawing.Size(53, 13);
            _lb_text1.TabIndex = 32;
            _lb_text1.Text = "_lb_text1";
            _lb_text1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _lb_text2
            // 
            _lb_text2.Location = new System.Drawing.Point(12, 37);
            _lb_text2.Name = "_lb_text2";
            _lb_text2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            _lb_text2.Size = new System.Drawing.Size(56, 13);
            _lb_text2.TabIndex = 31;
            _lb_text2.Text = "_lb_text2";
            _lb_text2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _txtText1
            // 
            _txtText1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _txtText1.Location = new System.Drawing.Point(74, 8);
            _txtText1.Name = "_txtText1";
            _txtText1.Size = new System.Drawing.Size(210, 20);
            _txtText1.TabIndex = 0;
            // 
            // _txtText2
            // 
            _txtText2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _txtText2.Location = new System.Drawing.Point(74, 34);
            _txtText2.Name = "_txtText2";
            _txtText2.Size = new System.Drawing.Size(210, 20);
            _txtText2.TabIndex = 1;
            // 
            // _btnStyle
            // 
            _btnStyle.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            _btnStyle.Image = Resources.Style_16l;
            _btnStyle.Location = new System.Drawing.Point(9, 78);
            _btnStyle.Name = "_btnStyle";
            _btnStyle.Size = new System.Drawing.Size(24, 24);
            _btnStyle.TabIndex = 2;
            _btnStyle.UseVisualStyleBackColor = true;
            _btnStyle.Click += new System.EventHandler(_btnStyle_Click);
            // 
            // label3
            // 
            label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            label3.Location = new System.Drawing.Point(9, 66);
            label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(276, 2);
            label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            _button_cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            _button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _button_cancel.Location = new System.Drawing.Point(206, 78);
            _button_cancel.Name = "_button_cancel";
            _button_cancel.Size = new System.Drawing.Size(75, 23);
            _button_cancel.TabIndex = 5;
            _button_cancel.Text = "cancel";
            _button_cancel.UseVisualStyleBackColor = true;
            _button_cancel.Click += new System.EventHandler(_button_cancel_Click);
            // 
            // _button_ok
            // 
            _button_ok.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            _button_ok.Location = new System.Drawing.Point(125, 78);
            _button_ok.Name = "_button_ok";
            _button_ok.Size = new System.Drawing.Size(75, 23);
            _button_ok.TabIndex = 4;
            _button_ok.Text = "ok";
            _button_ok.UseVisualStyleBackColor = true;
            _button_ok.Click += new System.EventHandler(_button_ok_Click);
            // 
            // _btnHelp
            // 
            _btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            _btnHelp.Image = Resources.help_16;
            _btnHelp.Location = new System.Drawing.Point(39, 78);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new System.Drawing.Size(24, 24);
            _btnHelp.TabIndex = 3;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += new System.EventHandler(_btnHelp_Click);
            // 
            // ChainLeaderCreateDialog
            // 
            AcceptButton = _button_ok;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = _button_cancel;
            ClientSize = new System.Drawing.Size(293, 113);
            Controls.Add(_btnHelp);
            Controls.Add(_lb_text1);
            Controls.Add(_lb_text2);
            Controls.Add(_txtText1);
            Controls.Add(_txtText2);
            Controls.Add(_btnStyle);
            Controls.Add(label3);
            Controls.Add(_button_cancel);
            Controls.Add(_button_ok);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "ChainLeaderCreateDialog";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Цепная выноска";
            Load += new System.EventHandler(Form_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
