using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using SPDS.NET.Entities;
using SPDS.NET.Properties;
using SPDS.NET.Styles;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.Leaders
{
    /// <summary>
    /// Edits the node number, sheet number and node address of a nodal or nodal secant leader. The
    /// values are written back to the leader only on OK. A style chosen in the style manager is
    /// applied at once, even if the dialog is later cancelled.
    /// </summary>
    public abstract class NodeLeaderDialog : Form
    {
        private readonly bool _new;
        private readonly string _title;
        private readonly string _helpTopic;
        private Label _lb_node;
        private Label _lb_sheet;
        private Label _lb_address;
        private TextBox _txtNode;
        private TextBox _txtSheet;
        private TextBox _txtAddress;
        private Button _btnStyle;
        private Button _button_cancel;
        private Button _button_ok;
        private Button _btnHelp;

        /// <summary>
        /// name becomes the form's Name, and title its caption, set on Load. helpTopic is a bare
        /// file name: "NodalLeader" opens "Html\NodalLeader.htm".
        /// </summary>
        protected NodeLeaderDialog(string name, string title, string helpTopic, bool isNew, string node, string sheet, string address)
        {
            InitializeComponent(name);
            _title = title;
            _helpTopic = helpTopic;
            _new = isNew;
            _txtNode.Text = node;
            _txtSheet.Text = sheet;
            _txtAddress.Text = address;
        }

        /// <summary>
        /// The style handed to the style manager when the style button is pressed.
        /// </summary>
        protected abstract BaseStyleClass LeaderStyle { get; }
        /// <summary>
        /// Called only on OK, with the three boxes' current text in the order node, sheet, address.
        /// </summary>
        protected abstract void Save(string node, string sheet, string address);
        /// <summary>
        /// Gives the leader the document's default style.
        /// </summary>
        protected abstract void ApplyDefaultStyle();

        private void Form_Load(object sender, EventArgs e)
        {
            Text = _title;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_node.Text = MainClass.lang.Props.NodeNumber;
            _lb_sheet.Text = MainClass.lang.Props.SheetNumber;
            _lb_address.Text = MainClass.lang.Props.NodeAddress;
            _txtNode.SelectAll();
            _txtNode.Focus();
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // Written back before DialogResult is set, so the caller sees the new values once the
            // dialog returns OK.
            Save(_txtNode.Text, _txtSheet.Text, _txtAddress.Text);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _btnStyle_Click(object sender, EventArgs e)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (var ts = doc.TransactionManager.StartTransaction())
            {
                // An existing leader keeps its style; a new one takes the default style again,
                // since the style manager may have changed it.
                if (Application.ShowModalDialog(new StyleManagerDialog(doc, ts, LeaderStyle)) == DialogResult.OK && _new)
                    ApplyDefaultStyle();
                ts.Commit();
            }
        }

        private void ShowHelp() => Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\" + _helpTopic + ".htm");

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            if (keys == Keys.F1)
            {
                ShowHelp();
                return true;
            }
            return base.ProcessCmdKey(ref message, keys);
        }

        private void InitializeComponent(string name)
        {
            _lb_node = DialogLayout.Label("_lb_node", 0);
            _lb_sheet = DialogLayout.Label("_lb_sheet", 1);
            _lb_address = DialogLayout.Label("_lb_address", 2);
            _txtNode = DialogLayout.TextBox("_txtNode", 0);
            _txtSheet = DialogLayout.TextBox("_txtSheet", 1);
            _txtAddress = DialogLayout.TextBox("_txtAddress", 2);
            _btnStyle = DialogLayout.Button("_btnStyle", 9, 90, 24, Resources.Style_16l, (s, e) => _btnStyle_Click(s, e));
            _btnHelp = DialogLayout.Button("_btnHelp", 39, 90, 24, Resources.help_16, (s, e) => ShowHelp());
            _button_ok = DialogLayout.Button("_button_ok", 125, 90, 75, null, _button_ok_Click);
            _button_cancel = DialogLayout.Button("_button_cancel", 206, 90, 75, null, null);
            _button_cancel.DialogResult = DialogResult.Cancel;
            AcceptButton = _button_ok;
            CancelButton = _button_cancel;
            DialogLayout.Form(this, name, _lb_node, _lb_sheet, _lb_address, _txtNode, _txtSheet, _txtAddress, _btnStyle, _btnHelp, _button_ok, _button_cancel);
            Load += Form_Load;
        }
    }
}
