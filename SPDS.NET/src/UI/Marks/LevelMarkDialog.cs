/*
 * Edits an existing level mark. A read-only box shows the value formatted by LevelMarkBuilder, and
 * editable fields hold the new text, the comment and the plus flag. The fields are copied from the
 * mark on construction and written back into the same object only on OK. The style button opens
 * the style manager but reapplies no style afterwards.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

using SPDS.NET.Entities;

namespace SPDS.NET.UI.Marks
{
    internal partial class LevelMarkDialog : Form
    {
        private readonly LevelMarkClass _mark;

        /// <summary>
        /// The mark is required: Init reads its members straight away, so it must not be null.
        /// </summary>
        public LevelMarkDialog(LevelMarkClass mark)
        {
            InitializeComponent();
            _mark = mark;
            Init();
        }

        private void Init()
        {
            // This box is display only; the OK handler never writes it back.
            _txtValue.Text = LevelMarkBuilder.FormatValue(_mark);
            _txtText1.Text = _mark.NewTextValue;
            _txtText2.Text = _mark.Comments;
            _ch_plus.Checked = _mark.ShowPlus;
        }

        public LevelMarkClass Mark
        {
            get { return _mark; }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            Text = MainClass.lang.Props.LevelMark;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_value.Text = MainClass.lang.Props.Value;
            _lb_text1.Text = MainClass.lang.Props.NewValue;
            _lb_text2.Text = MainClass.lang.LevelMark.Comment;
            _ch_plus.Text = MainClass.lang.LevelMark.Plus;
            _txtText1.SelectAll();
            _txtText1.Focus();
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // All three fields are written together only here. Closing by Cancel or Esc leaves the
            // mark as it was.
            _mark.NewTextValue = _txtText1.Text;
            _mark.Comments = _txtText2.Text;
            _mark.ShowPlus = _ch_plus.Checked;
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
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    StyleManagerDialog dlg = new StyleManagerDialog(doc, tr, _mark.Style);
                    // The result is ignored and the transaction is committed either way. Unlike
                    // the fragment and revision dialogs, nothing is reapplied to the mark.
                    Application.ShowModalDialog(dlg);
                    tr.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\LevelMark.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // Only plain F1 matches. Returning true keeps the key from further processing.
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
    }
}
