/*
 * Edits the prefix, name and sheet of a section object in a modal form, and the caller reads the
 * result back through the Section property. The constructor adopts the caller's section or creates
 * a new one, remembers whether it was new and whether the simple variant was requested, and fills
 * the three text boxes from it. Form_Load sets localized captions. OK refuses a blank name and
 * otherwise writes the boxes back into the same object. The style button opens the style manager
 * under a document lock and transaction, and F1 or the help button opens one of two help pages
 * chosen by the simple flag.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;


namespace SPDS.NET.UI.Views
{
    /// <summary>
    /// Dialog for section
    /// </summary>
    public class SectionDialog : Form
    {
        /// <summary>
        /// Edited in place: the caller's instance when one is passed, otherwise a new SectionClass.
        /// </summary>
        private readonly SectionClass _section;
        /// <summary>
        /// True when no section was passed; only then is the default section style applied after
        /// the style manager.
        /// </summary>
        private readonly bool _new;
        /// <summary>
        /// Only ShowHelp reads this, to pick the help page.
        /// </summary>
        private bool _simple;


// ReSharper disable once SuggestBaseTypeForParameter
        /// <summary>
        /// Конструктор
        /// </summary>
        public SectionDialog(bool simple = false, SectionClass section = null)
        {
            InitializeComponent();

            _section = section ?? new SectionClass();
            _new = section == null;
            _simple = simple;

            Init();
        }
// ReSharper restore SuggestBaseTypeForParameter
        /// <summary>
        /// Configurate controls with object variables
        /// </summary>
        private void Init()
        {
            // Copied straight from the object, so an existing section opens with its current
            // values.
            _txtPref.Text = _section.NamePrefix;
            _txtName.Text = _section.Name;
            _txtSheet.Text = _section.Sheet;
        }



        /// <summary>
        /// Return SectionClass
        /// </summary>
        public SectionClass Section { get { return _section; } }


        /// <summary>
        /// Form_Load
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            
// ReSharper disable LocalizableElement
            Text = MainClass.lang.Props.Section;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_pref.Text = MainClass.lang.Props.Prefix;
            _lb_name.Text = MainClass.lang.Props.Symbol;
            _lb_sheet.Text = MainClass.lang.Props.SheetNumber;
           

            // Focus starts in the prefix box, even though the name box has the first tab stop
            // (name is 0, prefix is 6).
            _txtPref.SelectAll();
            _txtPref.Focus();

        }

        /// <summary>
        /// On AcceptButton Click - set values
        /// </summary>
        private void _button_ok_Click(object sender, EventArgs e)
        {
            
            // Trim is used only for the check. "  " is rejected, but " A " passes and is stored
            // with its spaces, since the untrimmed text is written below. Prefix and sheet may be
            // empty.
            if (string.IsNullOrEmpty(_txtName.Text.Trim()))
            {
                // The message is formatted with the localized name-label caption. Returning here
                // keeps the dialog open with focus on the name box.
                MessageBox.Show(this, string.Format(MainClass.lang.Section.EnterName, _lb_name.Text),Text,MessageBoxButtons.OK,MessageBoxIcon.Hand);
                _txtName.Focus();
                return;
            }


            _section.NamePrefix = _txtPref.Text;
            _section.Name = _txtName.Text;
            _section.Sheet = _txtSheet.Text;

            // Reached only with a non-blank name.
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
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    // The style dialog is disposed when this block ends. The section is restyled
                    // only when it is new and the manager returned OK.
                    using (var form = new StyleManagerDialog(doc, tr, _section.Style))
                    {
                        if (Application.ShowModalDialog(form) == DialogResult.OK && _new)
                        {
                            var styleId = MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.Section);
                            // A lookup result that is null or not a SectionStyleClass falls back
                            // to a new SectionStyleClass.
                            _section.ChangeStyle(MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.Section, styleId) as Styles.SectionStyleClass ?? new Styles.SectionStyleClass());
                        }
                    }

                    // Committed whether the style manager returned OK or not.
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
            // The simple variant opens Page_25.htm; the other variant opens Page_24.htm.
            var page = _simple ? "Page_25.htm" : "Page_24.htm";

            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, page);
        }
        /// <summary>
        /// On HelpButton press - show help
        /// </summary>
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // F1 is caught at form level so it opens help wherever the focus is. Other keys keep
            // normal processing, including Enter and Escape for the accept and cancel buttons.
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
        /// The sheet box sits between the "(" and ")" labels, so the sheet number appears in
        /// parentheses after the name.
        /// </summary>
        private void InitializeComponent()
        {
            _lb_pref = new Label();
            _lb_name = new Label();
            _txtPref = new TextBox();
            _txtName = new TextBox();
            _btnStyle = new Button();
            label3 = new Label();
            _button_cancel = new Button();
            _button_ok = new Button();
            label1 = new Label();
            _txtSheet = new TextBox();
            label2 = new Label();
            _lb_sheet = new Label();
            _btnHelp = new Button();
            SuspendLayout();

            _lb_pref.Location = new System.Drawing.Point(22, 19);
            _lb_pref.Name = "_lb_pref";
            _lb_pref.Size = new System.Drawing.Size(80, 13);
            _lb_pref.TabIndex = 32;
            _lb_pref.Text = "_lb_pref";

            _lb_name.Location = new System.Drawing.Point(110, 19);
            _lb_name.Name = "_lb_name";
            _lb_name.RightToLeft = RightToLeft.No;
            _lb_name.Size = new System.Drawing.Size(80, 13);
            _lb_name.TabIndex = 31;
            _lb_name.Text = "_lb_name";

            _txtPref.Location = new System.Drawing.Point(19, 38);
            _txtPref.Name = "_txtPref";
            _txtPref.Size = new System.Drawing.Size(80, 20);
            _txtPref.TabIndex = 6;

            _txtName.Location = new System.Drawing.Point(106, 38);
            _txtName.Name = "_txtName";
            _txtName.Size = new System.Drawing.Size(80, 20);
            _txtName.TabIndex = 0;

            _btnStyle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnStyle.Image = Properties.Resources.Style_16l;
            _btnStyle.Location = new System.Drawing.Point(9, 85);
            _btnStyle.Name = "_btnStyle";
            _btnStyle.Size = new System.Drawing.Size(24, 24);
            _btnStyle.TabIndex = 2;
            _btnStyle.UseVisualStyleBackColor = true;
            _btnStyle.Click += _btnStyle_Click;

            label3.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            label3.BorderStyle = BorderStyle.Fixed3D;
            label3.Location = new System.Drawing.Point(9, 73);
            label3.Margin = new Padding(3, 6, 3, 6);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(287, 2);
            label3.TabIndex = 29;

            _button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_cancel.DialogResult = DialogResult.Cancel;
            _button_cancel.Location = new System.Drawing.Point(217, 85);
            _button_cancel.Name = "_button_cancel";
            _button_cancel.Size = new System.Drawing.Size(75, 23);
            _button_cancel.TabIndex = 5;
            _button_cancel.Text = "cancel";
            _button_cancel.UseVisualStyleBackColor = true;
            _button_cancel.Click += _button_cancel_Click;

            _button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _button_ok.Location = new System.Drawing.Point(136, 85);
            _button_ok.Name = "_button_ok";
            _button_ok.Size = new System.Drawing.Size(75, 23);
            _button_ok.TabIndex = 4;
            _button_ok.Text = "ok";
            _button_ok.UseVisualStyleBackColor = true;
            _button_ok.Click += _button_ok_Click;

            label1.Location = new System.Drawing.Point(188, 41);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(10, 13);
            label1.TabIndex = 34;
            label1.Text = "(";
            label1.TextAlign = System.Drawing.ContentAlignment.TopRight;

            _txtSheet.Location = new System.Drawing.Point(199, 38);
            _txtSheet.Name = "_txtSheet";
            _txtSheet.Size = new System.Drawing.Size(80, 20);
            _txtSheet.TabIndex = 1;

            label2.Location = new System.Drawing.Point(283, 41);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(10, 13);
            label2.TabIndex = 35;
            label2.Text = ")";
            label2.TextAlign = System.Drawing.ContentAlignment.TopRight;

            _lb_sheet.Location = new System.Drawing.Point(201, 19);
            _lb_sheet.Name = "_lb_sheet";
            _lb_sheet.RightToLeft = RightToLeft.No;
            _lb_sheet.Size = new System.Drawing.Size(98, 13);
            _lb_sheet.TabIndex = 36;
            _lb_sheet.Text = "_lb_sheet";

            _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnHelp.Image = Properties.Resources.help_16;
            _btnHelp.Location = new System.Drawing.Point(39, 85);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new System.Drawing.Size(24, 24);
            _btnHelp.TabIndex = 3;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += _btnHelp_Click;

            AcceptButton = _button_ok;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _button_cancel;
            ClientSize = new System.Drawing.Size(304, 120);
            Controls.Add(_btnHelp);
            Controls.Add(_lb_sheet);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(_txtSheet);
            Controls.Add(_lb_pref);
            Controls.Add(_lb_name);
            Controls.Add(_txtPref);
            Controls.Add(_txtName);
            Controls.Add(_btnStyle);
            Controls.Add(label3);
            Controls.Add(_button_cancel);
            Controls.Add(_button_ok);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "SectionDialog";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Разрез";
            Load += Form_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private Label _lb_pref;
        private Label _lb_name;
        private TextBox _txtPref;
        private TextBox _txtName;
        private Button _btnStyle;
        private Label label3;
        private Button _button_cancel;
        private Button _button_ok;
        private Label label1;
        private TextBox _txtSheet;
        private Label label2;
        private Label _lb_sheet;
        private Button _btnHelp;
    }
}
