/*
 * Edits the two text lines of a construction mark line object in a small modal form. The
 * constructor either adopts the caller's object or creates one seeded with a localized prompt,
 * then copies its texts into the boxes. Form_Load then replaces the designer captions with
 * localized ones. OK writes both boxes back into the same object that the Mark property returns,
 * so the caller reads the results from it after a DialogResult of OK. The style button opens the
 * style manager inside a document lock and transaction, and F1 or the help button opens a help
 * topic.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Entities;
using SPDS.NET.UI;
using SPDS.NET.UI.Leaders;
using SPDS.NET.UI.Views;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.Leaders
{
    /// <summary>
    /// Dialog for construction mark line
    /// </summary>
// ReSharper disable once InconsistentNaming
    public class ConstructionMarkLineCreateDialog : Form
    {
        /// <summary>
        /// The object being edited: the caller's instance, or a freshly created one. It is changed
        /// in place.
        /// </summary>
        private readonly ConstructionMarkLineClass _mark;
        /// <summary>
        /// True only when no object was passed in; only then is a style chosen in the style manager
        /// applied to the mark.
        /// </summary>
        private readonly bool _new;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="mark">Экземляр класса</param>
        public ConstructionMarkLineCreateDialog(ConstructionMarkLineClass mark = null)
        {
            // The controls must exist before Init writes into the text boxes.
            InitializeComponent();
            // A new mark starts with the localized prompt as its first line and whatever Text2 the
            // class defaults to.
            _mark = mark ?? new ConstructionMarkLineClass
                                {
                                    Text1 = MainClass.lang.CLine.EnterText
                                };
            _new = mark == null;
            Init();
        }
        /// <summary>
        /// Configurate controls with object variables
        /// </summary>
        private void Init()
        {
            _txtText1.Text = _mark.Text1;
            _txtText2.Text = _mark.Text2;
        }
        /// <summary>
        /// Return ConstructionMarkLineClass
        /// </summary>
        public ConstructionMarkLineClass Mark { get { return _mark; } }


        /// <summary>
        /// Form_Load
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
// ReSharper disable LocalizableElement

            Text = MainClass.lang.Props.ConstructionLineMark;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;

            _lb_text1.Text = MainClass.lang.Common.Line1;
            _lb_text2.Text = MainClass.lang.Common.Line2;

            // Selecting the whole first line lets the user overwrite the prompt just by typing.
            _txtText1.SelectAll();
            _txtText1.Focus();
        }
        /// <summary>
        /// On AcceptButton Click - set values
        /// </summary>
        private void _button_ok_Click(object sender, EventArgs e)
        {
            // The texts are copied only here, so closing with Cancel leaves Text1 and Text2 as
            // they were passed in.
            _mark.Text1 = _txtText1.Text;
            _mark.Text2 = _txtText2.Text;

            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// On _button_cancel Click - dialog should be canceled
        /// </summary>
        private void _button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// On _btnStyle Click - open editor for styles
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private void _btnStyle_Click(object sender, EventArgs e)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            // The lock is taken because the style manager is handed the active document and the
            // transaction opened below.
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {

                    var form = new StyleManagerDialog(doc, tr, _mark.Style);
                    // For a new mark, the default ConstructionMarkLine style is read again after
                    // the manager closes with OK and applied to the mark; an existing mark's style
                    // is not touched here.
                    if (Application.ShowModalDialog(form) == DialogResult.OK && _new)
                    {

                        var styleId = MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.ConstructionMarkLine);
                        // If the lookup yields null or a style of another type, the as-cast gives
                        // null and a new ConstructionLineMarkStyleClass is used.
                        var style =
                            MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.ConstructionMarkLine, styleId) as Styles.ConstructionLineMarkStyleClass ??
                            new Styles.ConstructionLineMarkStyleClass();
                        _mark.ChangeStyle(style);
                    }

                    // The transaction is committed whether the manager returned OK or not.
                    tr.Commit();
                }
            }

        }



        #region Справка
        /// <summary>
        /// Open Help file
        /// </summary>
        private void ShowHelp()
        {
           Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\LineConstructionMarking.htm");
        }
        /// <summary>
        /// On HelpButton press - show help
        /// </summary>
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // F1 is caught at form level so help opens whichever control has focus. Other keys
            // keep normal processing, including Enter and Escape for the accept and cancel
            // buttons.
            if (keys != Keys.F1) return base.ProcessCmdKey(ref message, keys);
            ShowHelp();
            return true;
        }

        // ReSharper disable once InconsistentNaming
        private void _btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The sheet-free layout puts both text boxes first in tab order (0 and 1), then style,
        /// help, OK and Cancel (2 to 5).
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

            _lb_text1.Location = new System.Drawing.Point(15, 11);
            _lb_text1.Name = "_lb_text1";
            _lb_text1.Size = new System.Drawing.Size(53, 13);
            _lb_text1.TabIndex = 32;
            _lb_text1.Text = "_lb_text1";
            _lb_text1.TextAlign = System.Drawing.ContentAlignment.TopRight;

            _lb_text2.Location = new System.Drawing.Point(12, 37);
            _lb_text2.Name = "_lb_text2";
            _lb_text2.RightToLeft = RightToLeft.No;
            _lb_text2.Size = new System.Drawing.Size(56, 13);
            _lb_text2.TabIndex = 31;
            _lb_text2.Text = "_lb_text2";
            _lb_text2.TextAlign = System.Drawing.ContentAlignment.TopRight;

            _txtText1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _txtText1.Location = new System.Drawing.Point(74, 8);
            _txtText1.Name = "_txtText1";
            _txtText1.Size = new System.Drawing.Size(214, 20);
            _txtText1.TabIndex = 0;

            _txtText2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _txtText2.Location = new System.Drawing.Point(74, 34);
            _txtText2.Name = "_txtText2";
            _txtText2.Size = new System.Drawing.Size(214, 20);
            _txtText2.TabIndex = 1;

            _btnStyle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnStyle.Image = Properties.Resources.Style_16l;
            _btnStyle.Location = new System.Drawing.Point(9, 81);
            _btnStyle.Name = "_btnStyle";
            _btnStyle.Size = new System.Drawing.Size(24, 24);
            _btnStyle.TabIndex = 2;
            _btnStyle.UseVisualStyleBackColor = true;
            _btnStyle.Click += _btnStyle_Click;

            label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            label3.BorderStyle = BorderStyle.Fixed3D;
            label3.Location = new System.Drawing.Point(9, 69);
            label3.Margin = new Padding(3, 6, 3, 6);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(280, 2);
            label3.TabIndex = 29;

            _button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_cancel.DialogResult = DialogResult.Cancel;
            _button_cancel.Location = new System.Drawing.Point(210, 81);
            _button_cancel.Name = "_button_cancel";
            _button_cancel.Size = new System.Drawing.Size(75, 23);
            _button_cancel.TabIndex = 5;
            _button_cancel.Text = "cancel";
            _button_cancel.UseVisualStyleBackColor = true;
            _button_cancel.Click += _button_cancel_Click;

            _button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_ok.Location = new System.Drawing.Point(129, 81);
            _button_ok.Name = "_button_ok";
            _button_ok.Size = new System.Drawing.Size(75, 23);
            _button_ok.TabIndex = 4;
            _button_ok.Text = "ok";
            _button_ok.UseVisualStyleBackColor = true;
            _button_ok.Click += _button_ok_Click;

            _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnHelp.Image = Properties.Resources.help_16;
            _btnHelp.Location = new System.Drawing.Point(39, 81);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new System.Drawing.Size(24, 24);
            _btnHelp.TabIndex = 3;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += _btnHelp_Click;

            AcceptButton = _button_ok;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _button_cancel;
            ClientSize = new System.Drawing.Size(297, 116);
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
            Name = "ConstructionMarkLineCreateDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Цепная выноска";
            Load += Form_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private Label _lb_text1;
        private Label _lb_text2;
        private TextBox _txtText1;
        private TextBox _txtText2;
        private Button _btnStyle;
        private Label label3;
        private Button _button_cancel;
        private Button _button_ok;
        private Button _btnHelp;
    }
}
