/*
 * Edits the prefix, name and sheet text of a ViewClass in a small AutoCAD form. The constructor
 * fills the text boxes from the object, and Form_Load sets the localized captions. Only the OK
 * handler writes the boxes back, so Cancel leaves those three values as they were. The style
 * button opens the style manager inside a document lock and a transaction. F1 and the help button
 * both open the help topic passed to the constructor.
 */
using SPDS.NET.Entities;
using SPDS.NET.Styles;
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.UI.Views
{
    public partial class ViewDialog : Form
    {
        private readonly ViewClass _view;
		private readonly bool _new;
	    private readonly string _help;

        /// <summary>
        /// A null view makes a new ViewClass named "A" and sets _new, so the caller reads the
        /// result from View after OK.
        /// </summary>
        public ViewDialog(string help, ViewClass view = null)
        {
            InitializeComponent();
			_view = view ?? new ViewClass { Name = "A" };
	        _new = view == null;
		    _help = help;
			// Init must run after InitializeComponent, because the text boxes it fills are created
			// there.
			Init();
        }


	    private void Init()
	    {
		    _txtPref.Text = _view.NamePrefix;
		    _txtName.Text = _view.Name;
		    _txtSheet.Text = _view.Sheet;
	    }


	    public ViewClass View
	    {
		    get { return _view; }
	    }


		#region TextBoxRU
		private void Form_Load(object sender, EventArgs e)
	    {
		    Text = MainClass.lang.Props.View;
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
		    _view.NamePrefix = _txtPref.Text;
		    _view.Name = _txtName.Text;
		    _view.Sheet = _txtSheet.Text;
			// The DialogResult set here is the result the caller gets back from showing the form.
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
		    // The lock and the transaction cover the whole style dialog and are committed whether
		    // or not OK was pressed.
		    using (doc.LockDocument())
		    {
				using (var tm = doc.TransactionManager.StartTransaction())
			    {
					var dlg = new StyleManagerDialog(doc, tm, _view.Style);
				    // For a new view only, OK applies the document's default View style; a lookup
				    // that gives no ViewStyleClass falls back to a new one. This happens at once,
				    // so it stays even if this form is cancelled afterwards.
				    if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlg) == DialogResult.OK && _new)
				    {
					    var defid = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.View);
						_view.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.View, defid) as ViewStyleClass ?? new ViewStyleClass());
				    }
					tm.Commit();
			    }
		    }
	    }

		private void ShowHelp()
		{
			Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, _help);
		}

		/// <summary>
		/// Returning true for F1 marks the key as handled, and any other key goes to the base
		/// handling.
		/// </summary>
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
