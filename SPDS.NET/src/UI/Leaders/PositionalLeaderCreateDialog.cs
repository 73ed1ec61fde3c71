/*
 * Shows a modal dialog that edits the two text lines of a positional leader. It works like the
 * crested-leader dialog but uses positional types, strings and help topic. A leader passed to the
 * constructor is edited in place; without one, a new leader is created with a localized prompt as
 * its first line. OK copies both boxes into that object, which is exposed as Leader. The style
 * button opens the style manager under a document lock and a transaction. For a new leader only,
 * it then applies the document's default positional-leader style.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Styles;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.Leaders
{
    public class PositionalLeaderCreateDialog : Form
    {
        readonly PositionalLeaderClass _leader;
        /// <summary>
        /// Set once in the constructor, and true only if no leader was supplied; it gates applying
        /// the default style.
        /// </summary>
        readonly bool _new;
        private IContainer components;
        private Label _lb_text1;
        private Label _lb_text2;
        private TextBox _txtText1;
        private TextBox _txtText2;
        private Button _btnStyle;
        private Label label3;
        private Button _button_cancel;
        private Button _button_ok;
        private Button _btnHelp;

        public PositionalLeaderCreateDialog(PositionalLeaderClass leader = null)
        {
            InitializeComponent();

            // A fresh leader starts with the localized prompt in Text1, and Text2 keeps whatever
            // PositionalLeaderClass initializes it to.
            _leader = leader ?? new PositionalLeaderClass()
            {
                Text1 = MainClass.lang.PositionalLeader.EnterTextValue
            };
            _new = leader == null;

            Init();
        }

        void Init()
        {
            _txtText1.Text = _leader.Text1;
            _txtText2.Text = _leader.Text2;
        }

        public PositionalLeaderClass Leader => _leader;

        private void Form_Load(object sender, EventArgs e)
        {
            Text = MainClass.lang.Props.PositionalLeader;

            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;

            _lb_text1.Text = MainClass.lang.Common.Line1;
            _lb_text2.Text = MainClass.lang.Common.Line2;

            // The prompt is selected before focus is given, so typing overwrites it at once.
            _txtText1.SelectAll();
            _txtText1.Focus();
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // These are the only writes to the leader's texts, so cancelled edits never reach it.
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
            // The lock lets the style manager change the active document's database from a form
            // event. The using blocks dispose the transaction and then the lock, in reverse order.
            using (doc.LockDocument())
            {
                using (var t = doc.TransactionManager.StartTransaction())
                {
                    var form = new StyleManagerDialog(doc, t, _leader.Style);
                    // An existing leader keeps its style. A new one is reassigned after OK, and a
                    // new PositionalLeaderStyleClass is used when the cast fails or the lookup
                    // returns null.
                    if ((Application.ShowModalDialog(form) == DialogResult.OK) && _new)
                    {
                        var id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.PositionalLeader);

                        _leader.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.PositionalLeader, id) as
                                            PositionalLeaderStyleClass ?? new PositionalLeaderStyleClass());
                    }

                    // The commit runs even when the style manager was cancelled.
                    t.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\PositionalLeader.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // F1 is consumed here and opens the PositionalLeader help topic.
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Form_Load overwrites the captions assigned here. AcceptButton maps Enter to OK, and
        /// CancelButton maps Esc to the cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            _lb_text1 = new Label();
            _lb_text2 = new Label();
            _txtText1 = new TextBox();
            _txtText2 = new TextBox();
            _btnStyle = new Button();
            label3 = new Label();
            _button_cancel = new Button();
            _button_ok = new Button();
            _btnHelp = new Button();
            SuspendLayout();
            // 
            // _lb_text1
            // 
            _lb_text1.Location = new Point(15, 11);
            _lb_text1.Name = "_lb_text1";
            _lb_text1.Size = new Size(53, 13);
            _lb_text1.TabIndex = 32;
            _lb_text1.Text = "_lb_text1";
            _lb_text1.TextAlign = ContentAlignment.TopRight;
            // 
            // _lb_text2
            // 
            _lb_text2.Location = new Point(12, 37);
            _lb_text2.Name = "_lb_text2";
            _lb_text2.RightToLeft = RightToLeft.No;
            _lb_text2.Size = new Size(56, 13);
            _lb_text2.TabIndex = 31;
            _lb_text2.Text = "_lb_text2";
            _lb_text2.TextAlign = ContentAlignment.TopRight;
            // 
            // _txtText1
            // 
            _txtText1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                                                | AnchorStyles.Right)));
            _txtText1.Location = new Point(74, 8);
            _txtText1.Name = "_txtText1";
            _txtText1.Size = new Size(188, 20);
            _txtText1.TabIndex = 0;
            // 
            // _txtText2
            // 
            _txtText2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                                                | AnchorStyles.Right)));
            _txtText2.Location = new Point(74, 34);
            _txtText2.Name = "_txtText2";
            _txtText2.Size = new Size(188, 20);
            _txtText2.TabIndex = 1;
            // 
            // _btnStyle
            // 
            _btnStyle.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            _btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            _btnStyle.Location = new Point(5, 82);
            _btnStyle.Name = "_btnStyle";
            _btnStyle.Size = new Size(24, 24);
            _btnStyle.TabIndex = 2;
            _btnStyle.UseVisualStyleBackColor = true;
            _btnStyle.Click += _btnStyle_Click;
            // 
            // label3
            // 
            label3.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                                             | AnchorStyles.Right)));
            label3.BorderStyle = BorderStyle.Fixed3D;
            label3.Location = new Point(7, 70);
            label3.Margin = new Padding(3, 6, 3, 6);
            label3.Name = "label3";
            label3.Size = new Size(258, 2);
            label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            _button_cancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            _button_cancel.DialogResult = DialogResult.Cancel;
            _button_cancel.Location = new Point(185, 82);
            _button_cancel.Name = "_button_cancel";
            _button_cancel.Size = new Size(75, 23);
            _button_cancel.TabIndex = 5;
            _button_cancel.Text = "cancel";
            _button_cancel.UseVisualStyleBackColor = true;
            _button_cancel.Click += _button_cancel_Click;
            // 
            // _button_ok
            // 
            _button_ok.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            _button_ok.Location = new Point(104, 82);
            _button_ok.Name = "_button_ok";
            _button_ok.Size = new Size(75, 23);
            _button_ok.TabIndex = 4;
            _button_ok.Text = "ok";
            _button_ok.UseVisualStyleBackColor = true;
            _button_ok.Click += _button_ok_Click;
            // 
            // _btnHelp
            // 
            _btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            _btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            _btnHelp.Location = new Point(32, 82);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new Size(24, 24);
            _btnHelp.TabIndex = 3;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += _btnHelp_Click;
            // 
            // PositionalLeaderCreateDialog
            // 
            AcceptButton = _button_ok;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _button_cancel;
            ClientSize = new Size(274, 117);
            Controls.Add(_btnHelp);
            Controls.Add(_lb_text1);
            Controls.Add(_lb_text2);
            Controls.Add(_txtText1);
            Controls.Add(_txtText2);
            Controls.Add(_btnStyle);
            Controls.Add(label3);
            Controls.Add(_button_cancel);
            Controls.Add(_button_ok);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "PositionalLeaderCreateDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Создать позиционную выноску";
            Load += Form_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
