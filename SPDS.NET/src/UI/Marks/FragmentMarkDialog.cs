/*
 * Edits a fragment mark's text in a modal form. The object passed in, or a new one preset with a
 * localized prompt, fills the text box. Only OK writes the text back into that same object, which
 * Fragment returns, so Cancel leaves it untouched. The style button opens the style manager inside
 * a document lock and transaction.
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
    public partial class FragmentMarkDialog : Form
    {
        private readonly FragmentMarkClass _fragment;
        private readonly bool _new;

        public FragmentMarkDialog(FragmentMarkClass fragment = null)
        {
            InitializeComponent();
            // A null argument means a new fragment, preset with localized prompt text.
            _fragment = fragment ?? new FragmentMarkClass { FragmentValue = MainClass.lang.Common.EnterTextValue };
            _new = fragment == null;
            Init();
        }

        private void Init()
        {
            _txtText1.Text = _fragment.FragmentValue;
        }

        public FragmentMarkClass Fragment
        {
            get { return _fragment; }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            Text = MainClass.lang.Props.Fragment;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_text1.Text = MainClass.lang.Fragment.FragmentValue;
            // With the whole value selected and focused, the first keystroke replaces it.
            _txtText1.SelectAll();
            _txtText1.Focus();
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // This changes the object in place, so a caller that passed its own fragment sees the
            // new text directly.
            _fragment.FragmentValue = _txtText1.Text;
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
                    StyleManagerDialog dlg = new StyleManagerDialog(doc, tr, _fragment.Style);
                    DialogResult res = Application.ShowModalDialog(dlg);
                    // After the style manager returns OK, only a fragment created by this dialog
                    // gets the drawing's current default fragment style; an existing fragment
                    // keeps its style object.
                    if (res == DialogResult.OK && _new)
                    {
                        long id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.FragmentMark);
                        // If the lookup yields no FragmentMarkStyleClass, the as-cast gives null
                        // and a fresh style object is used instead.
                        _fragment.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.FragmentMark, id)
                            as FragmentMarkStyleClass ?? new FragmentMarkStyleClass());
                    }
                    // Commit runs whatever the style manager returned.
                    tr.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\FragmentKey.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // The comparison is exact, so only plain F1 matches; Shift+F1 carries modifier bits.
            // Returning true stops the key from further processing.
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
