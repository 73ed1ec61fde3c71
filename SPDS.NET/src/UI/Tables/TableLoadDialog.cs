/*
 * Shows a dialog where the user picks one table template from a category tree. On load it builds
 * one folder node per category, tagged with the category's Guid, and under it one node per table
 * with that CategoryId, tagged with the table's Guid. SelectedTemplate maps the selected node's
 * tag back to a table. While the form is open, an Application.Idle handler enables OK only when
 * that lookup finds a table, and the handler is removed when the form closes. The search box walks
 * the tree from just after the current selection and wraps back to the start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SPDS.NET;
using SPDS.NET.Language;
using SPDS.NET.Properties;
using SPDS.NET.Tables;

namespace SPDS.NET.UI.Tables
{
    public class TableLoadDialog : Form
    {
        #region Fields

        /// <summary>
        /// Source of categories and tables, read in Form_Load and again on every SelectedTemplate
        /// lookup.
        /// </summary>
        private readonly TablesCollectionClass _tables;

        /// <summary>
        /// Indexes into il_tv, matching the order of the image keys set in InitializeComponent.
        /// </summary>
        private const int IMAGE_CLOSE_FOLDER = 0;
        private const int IMAGE_OPEN_FOLDER = 1;
        private const int IMAGE_TABLE = 2;

        private IContainer components;
        private Button button_cancel;
        private Button button_ok;
        private TreeView tv_tables;
        private ImageList il_tv;
        private Button button_find;
        private TextBox tx_find;
        private Button _btnHelp;

        #endregion

        #region Ctor

        /// <summary>
        /// The collection must be non-null by the time the form loads, because Form_Load enumerates
        /// it.
        /// </summary>
        public TableLoadDialog(TablesCollectionClass tables)
        {
            InitializeComponent();

            _tables = tables;
        }

        #endregion

        #region Form events

        private void Form_Load(object sender, EventArgs e)
        {
            LanguageClass language = MainClass.lang;
            Text = language.Forms.TableLoadDlgTitle;

            button_ok.Text = language.Common.OK;
            button_cancel.Text = language.Common.Cancel;

            TreeNode[] nodes = _tables.Categories.Select(i => new TreeNode(i.Name) {ImageIndex = IMAGE_CLOSE_FOLDER, Tag = i.Id}).ToArray();
            foreach (TreeNode root in nodes)
            {
                // Children show TemplateName, or Name when it is empty, and each Tag holds a Guid,
                // which SelectedTemplate and the category filter cast back.
                TreeNode[] childs = _tables.Tables.Where(i => i.CategoryId == (Guid)root.Tag)
                    .Select(i => new TreeNode(string.IsNullOrEmpty(i.TemplateName) ? i.Name: i.TemplateName) { SelectedImageIndex = IMAGE_TABLE, ImageIndex = IMAGE_TABLE, Tag = i.TableId })
                    .OrderBy(i => i.Text).ToArray();

                root.Nodes.AddRange(childs);

                tv_tables.Nodes.Add(root);
            }

            // Re-sorts every level by text, so the category folders also end up alphabetical.
            tv_tables.Sort();
            tv_tables.ExpandAll();

            // Application.Idle is a static event, so the form must unsubscribe in FormClosed or it
            // would keep receiving callbacks after closing.
            Application.Idle += ApplicationOnIdle;
        }
        private void ApplicationOnIdle(object sender, EventArgs e)
        {
            button_ok.Enabled = SelectedTemplate != null;
        }

        #endregion

        #region Properties

        public TableClass SelectedTemplate
        {
            // Looks for a table whose TableId equals the node's tag, so a category folder gives
            // null unless its id also matches a table.
            get { return tv_tables.SelectedNode == null ? null : _tables.Tables.FirstOrDefault(i => i.TableId == (Guid)tv_tables.SelectedNode.Tag); }
        } 

        #endregion

        #region Buttons events

        private void button_ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Case-insensitive substring search over category and table names, with an empty query
        /// doing nothing.
        /// </summary>
        private void FindTemplate()
        {
            string searchText = tx_find.Text.ToLower();
            if (string.IsNullOrEmpty(searchText))
                return;

            // Flattens the two tree levels in display order, for example [CatA, T1, T2, CatB, T3].
            List<TreeNode> nodes = new List<TreeNode>();
            foreach (TreeNode node in tv_tables.Nodes.Cast<TreeNode>())
            {
                nodes.Add(node);
                nodes.AddRange(node.Nodes.Cast<TreeNode>());
            }

            int startIndex = 0;
            // With T2 selected, startIndex is 3, so positions 3–4 are searched first and then 0–2.
            // A selection not in the list gives -1 + 1 = 0.
            if (tv_tables.SelectedNode != null)
                startIndex = nodes.FindIndex(i => i == tv_tables.SelectedNode) + 1;

            int foundIndex = -1;
            for (int j = startIndex; j < nodes.Count; j++)
            {
                if (nodes[j].Text.ToLower().Contains(searchText))
                {
                    foundIndex = j;
                    break;
                }
            }

            if (foundIndex == -1)
            {
                // The wrap-around range includes the selected node itself, so a single match stays
                // selected.
                for (int j = 0; j < startIndex; j++)
                {
                    if (nodes[j].Text.ToLower().Contains(searchText))
                    {
                        foundIndex = j;
                        break;
                    }
                }
            }

            if (foundIndex != -1)
            {
                TreeNode foundNode = nodes[foundIndex];
                tv_tables.SelectedNode = foundNode;
                if (foundNode.Parent != null)
                    foundNode.Parent.Expand();
                foundNode.EnsureVisible();
                tv_tables.Focus();
            }
        }

        private void button_find_Click(object sender, EventArgs e)
        {
            FindTemplate();
        }

        private void tx_find_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                FindTemplate();
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Page_.htm");
        }
        /// <summary>
        /// Handles F1 at form level whatever control has focus, and returning true stops further
        /// processing of the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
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
        #endregion

        #region Form events

        private void TableImportDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Idle -= ApplicationOnIdle;
        }

        /// <summary>
        /// Swaps the folder icon for both the normal and selected states as a node opens or closes.
        /// </summary>
        private void tv_tables_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            e.Node.ImageIndex = IMAGE_OPEN_FOLDER;
            e.Node.SelectedImageIndex = IMAGE_OPEN_FOLDER;
        }
        private void tv_tables_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            e.Node.ImageIndex = IMAGE_CLOSE_FOLDER;
            e.Node.SelectedImageIndex = IMAGE_CLOSE_FOLDER;
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The help button is created hidden, so help is reached only through F1.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TableLoadDialog));
            button_cancel = new Button();
            button_ok = new Button();
            tv_tables = new TreeView();
            il_tv = new ImageList(components);
            button_find = new Button();
            tx_find = new TextBox();
            _btnHelp = new Button();
            SuspendLayout();
            // 
            // button_cancel
            // 
            button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_cancel.DialogResult = DialogResult.Cancel;
            button_cancel.Location = new Point(396, 638);
            button_cancel.Name = "button_cancel";
            button_cancel.Size = new Size(75, 23);
            button_cancel.TabIndex = 5;
            button_cancel.Text = "cancel";
            button_cancel.UseVisualStyleBackColor = true;
            button_cancel.Click += button_cancel_Click;
            // 
            // button_ok
            // 
            button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_ok.Location = new Point(315, 638);
            button_ok.Name = "button_ok";
            button_ok.Size = new Size(75, 23);
            button_ok.TabIndex = 4;
            button_ok.Text = "ok";
            button_ok.UseVisualStyleBackColor = true;
            button_ok.Click += button_ok_Click;
            // 
            // tv_tables
            // 
            tv_tables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tv_tables.FullRowSelect = true;
            tv_tables.HideSelection = false;
            tv_tables.ImageIndex = 0;
            tv_tables.ImageList = il_tv;
            tv_tables.LabelEdit = true;
            tv_tables.Location = new Point(12, 40);
            tv_tables.Name = "tv_tables";
            tv_tables.SelectedImageIndex = 0;
            tv_tables.Size = new Size(459, 581);
            tv_tables.TabIndex = 2;
            tv_tables.BeforeCollapse += tv_tables_BeforeCollapse;
            tv_tables.BeforeExpand += tv_tables_BeforeExpand;
            // 
            // il_tv
            // 
            il_tv.ImageStream = (ImageListStreamer)resources.GetObject("il_tv.ImageStream");
            il_tv.TransparentColor = Color.Transparent;
            il_tv.Images.SetKeyName(0, "folder_0.png");
            il_tv.Images.SetKeyName(1, "folder_1.png");
            il_tv.Images.SetKeyName(2, "text_columns.png");
            // 
            // button_find
            // 
            button_find.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_find.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
            button_find.Image = Resources.search_16;
            button_find.Location = new Point(446, 9);
            button_find.Name = "button_find";
            button_find.Size = new Size(25, 25);
            button_find.TabIndex = 1;
            button_find.UseVisualStyleBackColor = true;
            button_find.Click += button_find_Click;
            // 
            // tx_find
            // 
            tx_find.AcceptsReturn = true;
            tx_find.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tx_find.Location = new Point(12, 12);
            tx_find.Name = "tx_find";
            tx_find.ShortcutsEnabled = false;
            tx_find.Size = new Size(429, 20);
            tx_find.TabIndex = 0;
            tx_find.KeyDown += tx_find_KeyDown;
            // 
            // _btnHelp
            // 
            _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnHelp.Image = Resources.help_16;
            _btnHelp.Location = new Point(12, 638);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new Size(24, 24);
            _btnHelp.TabIndex = 3;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Visible = false;
            _btnHelp.Click += _btnHelp_Click;
            // 
            // TableLoadDialog
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(484, 673);
            Controls.Add(_btnHelp);
            Controls.Add(button_find);
            Controls.Add(tx_find);
            Controls.Add(tv_tables);
            Controls.Add(button_ok);
            Controls.Add(button_cancel);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MaximumSize = new Size(500, 800);
            MinimumSize = new Size(300, 300);
            Name = "TableLoadDialog";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterParent;
            Text = "TableLoadDialog";
            FormClosed += TableImportDialog_FormClosed;
            Load += Form_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
