/*
 * Edits the prefix, name and sheet text of a ViewLabelClass that the caller supplies, along with a
 * flag saying whether the label is new. The text boxes are filled in the constructor and written
 * back only on OK. The label's View2 flag chooses both the window caption and the help page. The
 * style button runs the style manager inside a document lock and a transaction, and for a new
 * label it then applies the default ViewLabel style.
 */
using SPDS.NET.Entities;
using SPDS.NET.Styles;
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.UI.Views
{
    public partial class ViewLabelDialog : Form
    {
        private readonly ViewLabelClass _view;
		private readonly bool _new;

        /// <summary>
        /// newlabel only decides whether the style button applies the default ViewLabel style after
        /// the style manager returns OK.
        /// </summary>
        public ViewLabelDialog(ViewLabelClass view, bool newlabel)
        {
            InitializeComponent();
            _view = view;
	        _new = newlabel;
	        Init();
        }


	    private void Init()
	    {
		    _txtPref.Text = _view.NamePrefix;
		    _txtName.Text = _view.Name;
		    _txtSheet.Text = _view.Sheet;
	    }


	    public ViewLabelClass ViewLabel
	    {
		    get { return _view; }
	    }


		#region TextBoxRU
		private void Form_Load(object sender, EventArgs e)
	    {
		    // When View2 is true the caption reads as a section label, and otherwise as a view
		    // label.
		    Text = _view.View2 ? MainClass.lang.Props.SectionLabel : MainClass.lang.Props.ViewLabel;
		    _button_ok.Text = MainClass.lang.Common.OK;
		    _button_cancel.Text = MainClass.lang.Common.Cancel;
		    _lb_pref.Text = MainClass.lang.Props.Prefix;
		    _lb_name.Text = MainClass.lang.Props.Symbol;
		    _lb_sheet.Text = MainClass.lang.Props.SheetNumber;
			_txtPref.SelectAll();
			_txtPref.Focus();		   
	    }
		#endregion



		private void _button_ok_Click(object sender, EventArgs e)
	    {
		    // This is the only place the text boxes are written back to the label, so Cancel
		    // leaves these fields as they were.
		    _view.NamePrefix = _txtPref.Text;
		    _view.Name = _txtName.Text;
		    _view.Sheet = _txtSheet.Text;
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
		    var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		    using (doc.LockDocument())
		    {
				using (var tm = doc.TransactionManager.StartTransaction())
			    {
					var dlg = new StyleManagerDialog(doc, tm, _view.Style);
				    // If the lookup gives no ViewLabelStyleClass, a new one is used. The change is
				    // made at once, so it stays even if this form is cancelled.
				    if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK && _new)
				    {
					    var defid = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.ViewLabel);
					    _view.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.ViewLabel, defid) as ViewLabelStyleClass ?? new ViewLabelStyleClass());
				    }
					tm.Commit();
			    }
		    }
	    }

		private void ShowHelp()
		{
			// The page follows View2: Page_29.htm when it is true and Page_28.htm when it is
			// false.
			Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, _view.View2 ? "Page_29.htm" : "Page_28.htm");
		}

		protected override bool ProcessCmdKey(ref Message message, Keys keys)
		{
			if (keys == Keys.F1)
			{
				ShowHelp();
				return true;
			}
			else 
				return base.ProcessCmdKey(ref message, keys);
		}

		private void _btnHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();

		}

		
	}
}
