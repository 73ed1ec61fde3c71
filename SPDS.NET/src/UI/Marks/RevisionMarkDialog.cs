/*
 * Edits a revision marker's text and note in a modal form, on a caller's RevisionMarkClass or on a
 * new one created with the text "1.1". Init copies both fields in, and only OK writes them back
 * into the same object that Mark returns. The style button opens the style manager inside a
 * document lock and transaction. For a new marker, it then applies the drawing's default
 * revision-mark style.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

using SPDS.NET.Entities;
using SPDS.NET.Styles;

namespace SPDS.NET.UI.Marks
{
    public partial class RevisionMarkDialog : Form
    {
        private readonly RevisionMarkClass _mark;
        private readonly bool _new;

        public RevisionMarkDialog(RevisionMarkClass mark = null)
        {
            InitializeComponent();
            // Null means a new marker: its text starts as "1.1" and its note is not set here.
            _mark = mark ?? new RevisionMarkClass { TextValue = "1.1" };
            // _btnStyle_Click reapplies the default style only when this is true.
            _new = mark == null;
            Init();
        }

        private void Init()
        {
            _txtText1.Text = _mark.TextValue;
            _txtNote.Text = _mark.Note;
        }

        public RevisionMarkClass Mark
        {
            get { return _mark; }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            Text = MainClass.lang.Props.RevisionMark;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_text1.Text = MainClass.lang.Props.Text;
            _lb_note.Text = MainClass.lang.Props.Comments;
            // Selecting the preset text lets the first keystroke replace it.
            _txtText1.SelectAll();
            _txtText1.Focus();
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // This changes the marker in place, so a caller that passed its own marker sees the
            // edits without reading Mark.
            _mark.TextValue = _txtText1.Text;
            _mark.Note = _txtNote.Text;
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
                    DialogResult res = Application.ShowModalDialog(dlg);
                    // An existing marker keeps its style object. Only one created here picks up
                    // the default style, and only after the style manager returns OK.
                    if (res == DialogResult.OK && _new)
                    {
                        long id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.RevisionMark);
                        // If the lookup yields no RevisionMarkStyleClass, the as-cast gives null
                        // and a fresh style object is used.
                        _mark.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.RevisionMark, id)
                            as RevisionMarkStyleClass ?? new RevisionMarkStyleClass());
                    }
                    tr.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\RevisionMarker.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // Only plain F1 matches. Returning true consumes it so it goes no further.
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
