/*
 * Shows a dialog for choosing a category and a name under which a table is saved as a template. On
 * load it builds a two-level tree from the shared tables collection, with categories at the root
 * and their tables beneath, and fills the name box from the table being saved. Selecting a table
 * copies its name into the box. The caller reads SelectedCategory and TemplateName after the
 * dialog returns OK. A context menu adds and deletes categories and deletes tables, and it changes
 * the collection at once, so Cancel does not undo those changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SPDS.NET.Language;
using SPDS.NET.Properties;
using SPDS.NET.Tables;

namespace SPDS.NET.UI.Tables
{
    public class TableSaveDialog : Form
    {
        /// <summary>
        /// Shared collection that the context-menu actions change directly. The table being saved
        /// is kept only to supply the starting name.
        /// </summary>
        private readonly TablesCollectionClass _tables;
        private readonly TableClass _table;

        /// <summary>
        /// Indices into il_tv, which InitializeComponent loads in this same order: closed folder,
        /// open folder, table.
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
        private TextBox tx_templatename;
        private Label lb_templatename;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _menu_add_section;
        private ToolStripMenuItem _menu_del_section;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem _menu_del_table;

        public TableSaveDialog(TablesCollectionClass tables, TableClass table)
        {
            InitializeComponent();
            _tables = tables;
            _table = table;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            var lang = MainClass.lang;
            this.Text = lang.TableSave.TableSaveDlgTitle;

            lb_templatename.Text = lang.TableSave.LabelTmplName;

            button_ok.Text = lang.Common.OK;
            button_cancel.Text = lang.Common.Cancel;

            _menu_add_section.Text = lang.TableSave.MenuAddSection;
            _menu_del_section.Text = lang.TableSave.MenuDelSection;
            _menu_del_table.Text = lang.TableSave.MenuDelTable;

            // Each category node's Tag holds the category Id, and SelectedCategory and the delete
            // actions cast it back to Guid.
            var categories = _tables.Categories
                .Select(i => new TreeNode(i.Name)
                {
                    ImageIndex = IMAGE_CLOSE_FOLDER,
                    Tag = i.Id,
                }).ToArray();

            foreach (var root in categories)
            {
                // Tables are attached by matching CategoryId, so a table whose CategoryId matches
                // no category is not shown. The label falls back from TemplateName to Name, and
                // the Tag holds TableId.
                var nodes = _tables.Tables
                    .Where(i => i.CategoryId == (Guid)root.Tag)
                    .Select(i => new TreeNode(!string.IsNullOrEmpty(i.TemplateName) ? i.TemplateName : i.Name)
                    {
                        SelectedImageIndex = IMAGE_TABLE,
                        ImageIndex = IMAGE_TABLE,
                        Tag = i.TableId
                    }).OrderBy(i => i.Text).ToArray();
                root.Nodes.AddRange(nodes);
                tv_tables.Nodes.Add(root);
            }

            tv_tables.Sort();
            tv_tables.ExpandAll();

            // Uses the same fallback as the tree labels, so an unchanged name matches the label of
            // the existing node.
            tx_templatename.Text = !string.IsNullOrEmpty(_table.TemplateName) ? _table.TemplateName : _table.Name;

            // The handler is removed again in FormClosed. Without that, the static Idle event
            // would keep referencing this form and would keep updating its button after the form
            // closes.
            Application.Idle += ApplicationOnIdle;
        }

        private void TableExportDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Idle -= ApplicationOnIdle;
        }

        /// <summary>
        /// Searches category and table labels case-insensitively. The search starts after the
        /// current selection and wraps around, so repeated searches step through the matches.
        /// </summary>
        private void FindTemplate()
        {
            var search = tx_find.Text.ToLower();
            if (string.IsNullOrEmpty(search))
            {
                return;
            }

            var nodes = new List<TreeNode>();

            // Flattens the tree in display order, each category followed by its tables. Only two
            // levels exist, so no deeper recursion is needed.
            foreach (TreeNode node in tv_tables.Nodes)
            {
                nodes.Add(node);
                nodes.AddRange(node.Nodes.Cast<TreeNode>());
            }

            var start = 0;
            if (tv_tables.SelectedNode != null)
            {
                // Example: with nodes [A, a1, a2, B, b1] and a2 selected, FindIndex returns 2, so
                // start is 3. The search checks B and b1, then wraps to A, a1 and a2. If the
                // selection is not found, -1 + 1 gives 0 and the whole list is searched once.
                start = nodes.FindIndex(i => i == tv_tables.SelectedNode) + 1;
            }
            var selected = -1;
            for (int i = start; i < nodes.Count; i++)
            {
                if (nodes[i].Text.ToLower().Contains(search))
                {
                    selected = i;
                    break;
                }
            }

            if (selected == -1)
            {
                // The wrap pass includes start - 1, the current selection, so a single match is
                // found again rather than lost.
                for (int i = 0; i < start; i++)
                {
                    if (nodes[i].Text.ToLower().Contains(search))
                    {
                        selected = i;
                        break;
                    }
                }
            }

            if (selected != -1)
            {
                var node = nodes[selected];
                tv_tables.SelectedNode = node;
                // Expands the parent in case it was collapsed, so the found table can be seen.
                node.Parent?.Expand();
                node.EnsureVisible();
                tv_tables.Focus();
            }
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Precondition: a node must be selected. OK is enabled only then, as ApplicationOnIdle
        /// ensures. For a table this returns its parent's category Id, and for a category it
        /// returns its own Id.
        /// </summary>
        public Guid SelectedCategory
        {
            get
            {
                if (tv_tables.SelectedNode.Level != 0)
                    return (Guid)tv_tables.SelectedNode.Parent.Tag;
                else
                    return (Guid)tv_tables.SelectedNode.Tag;
            }
        }

        public string TemplateName
        {
            get
            {
                return tx_templatename.Text;
            }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void button_find_Click(object sender, EventArgs e)
        {
            FindTemplate();
        }

        private void tx_find_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                FindTemplate();
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Page_.htm");
        }

        /// <summary>
        /// F1 is handled at form level whatever control has focus, because the help button is
        /// hidden. Returning true stops further processing of the key.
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

        private void ApplicationOnIdle(object sender, EventArgs e)
        {
            // Recomputed each time the message queue goes idle, so OK follows the name text and
            // the tree selection without change handlers on each control.
            button_ok.Enabled = !string.IsNullOrEmpty(tx_templatename.Text) && tv_tables.SelectedNode != null;
        }

        private void tv_tables_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var node = tv_tables.SelectedNode;
            // Only table nodes (level 1) overwrite the name. Selecting a category keeps the typed
            // name and changes only the target category.
            if (node.Level > 0)
            {
                tx_templatename.Text = node.Text;
            }
        }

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

        private void menu_add_section_click(object sender, EventArgs e)
        {
            using (var form = new NewSectionForm())
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                // The section joins the collection immediately. Its Id becomes the node Tag, so
                // later lookups by Guid find it.
                var section = new TableCategoryClass()
                {
                    Name = form.SectionName
                };
                _tables.Categories.Add(section);
                var node = new TreeNode(section.Name)
                {
                    ImageIndex = IMAGE_CLOSE_FOLDER,
                    Tag = section.Id,
                };
                tv_tables.Nodes.Add(node);
                // Re-sorting keeps the new root in alphabetical order among the existing
                // categories.
                tv_tables.Sort();

                tv_tables.SelectedNode = node;
                tv_tables.SelectedNode.EnsureVisible();
            }
        }

        private void menu_del_section_click(object sender, EventArgs e)
        {
            var node = tv_tables.SelectedNode;
            if (node == null || node.Level != 0)
            {
                return;
            }

            var lang = MainClass.lang.TableSave;

            if (MessageBox.Show(this, lang.DelSectionQuestion, this.Text, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

            // Deleting a category also removes every table whose CategoryId matches it, so no
            // table is left pointing at a missing category.
            _tables.Categories.RemoveAll(i => i.Id == (Guid)node.Tag);
            _tables.Tables.RemoveAll(i => i.CategoryId == (Guid)node.Tag);
            tv_tables.Nodes.Remove(node);
        }

        private void menu_del_table_click(object sender, EventArgs e)
        {
            var node = tv_tables.SelectedNode;
            // Level 0 is a category and is rejected here; category deletion is handled by
            // menu_del_section_click.
            if (node == null || node.Level <= 0)
            {
                return;
            }

            var lang = MainClass.lang.TableSave;

            if (MessageBox.Show(this, lang.DelTableQuestion, this.Text, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }

            _tables.Tables.RemoveAll(i => i.TableId == (Guid)(node.Tag));
            tv_tables.Nodes.Remove(node);
        }

        /// <summary>
        /// Without a selection only adding a section is available. Delete items are enabled according to
        /// whether a section or a template is selected.
        /// </summary>
        private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Leaves the menu open in every case; this handler only adjusts which items are
            // enabled.
            e.Cancel = false;

            var node = tv_tables.SelectedNode;
            if (node == null)
            {
                _menu_del_section.Enabled = false;
                _menu_del_table.Enabled = false;
                return;
            }

            _menu_del_section.Enabled = node.Level == 0;
            _menu_del_table.Enabled = node.Level > 0;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu and the image list, so disposing it releases them
            // with the form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// button_ok has no DialogResult, so its click handler sets OK. button_cancel's
        /// DialogResult is Cancel, which also makes its handler's assignment repeat the same value.
        /// The il_tv key order must stay aligned with the IMAGE_ constants.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(TableSaveDialog));
            this.button_cancel = new Button();
            this.button_ok = new Button();
            this.tv_tables = new TreeView();
            this._contextMenuStrip = new ContextMenuStrip(this.components);
            this._menu_add_section = new ToolStripMenuItem();
            this._menu_del_section = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this._menu_del_table = new ToolStripMenuItem();
            this.il_tv = new ImageList(this.components);
            this.button_find = new Button();
            this.tx_find = new TextBox();
            this._btnHelp = new Button();
            this.tx_templatename = new TextBox();
            this.lb_templatename = new Label();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // button_cancel
            //
            this.button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button_cancel.DialogResult = DialogResult.Cancel;
            this.button_cancel.Location = new Point(396, 638);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new Size(75, 23);
            this.button_cancel.TabIndex = 6;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += this.button_cancel_Click;
            //
            // button_ok
            //
            this.button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.button_ok.Location = new Point(315, 638);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new Size(75, 23);
            this.button_ok.TabIndex = 5;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += this.button_ok_Click;
            //
            // tv_tables
            //
            this.tv_tables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tv_tables.ContextMenuStrip = this._contextMenuStrip;
            this.tv_tables.FullRowSelect = true;
            this.tv_tables.HideSelection = false;
            this.tv_tables.ImageIndex = 0;
            this.tv_tables.ImageList = this.il_tv;
            this.tv_tables.LabelEdit = true;
            this.tv_tables.Location = new Point(12, 95);
            this.tv_tables.Name = "tv_tables";
            this.tv_tables.SelectedImageIndex = 0;
            this.tv_tables.Size = new Size(459, 526);
            this.tv_tables.TabIndex = 3;
            this.tv_tables.BeforeCollapse += this.tv_tables_BeforeCollapse;
            this.tv_tables.BeforeExpand += this.tv_tables_BeforeExpand;
            this.tv_tables.AfterSelect += this.tv_tables_AfterSelect;
            //
            // _contextMenuStrip
            //
            this._contextMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                this._menu_add_section,
                this._menu_del_section,
                this.toolStripSeparator1,
                this._menu_del_table
            });
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.Size = new Size(182, 76);
            this._contextMenuStrip.Opening += this.contextMenu_Opening;
            //
            // _menu_add_section
            //
            this._menu_add_section.Name = "_menu_add_section";
            this._menu_add_section.Size = new Size(181, 22);
            this._menu_add_section.Text = "menu_add_category";
            this._menu_add_section.Click += this.menu_add_section_click;
            //
            // _menu_del_section
            //
            this._menu_del_section.Name = "_menu_del_section";
            this._menu_del_section.Size = new Size(181, 22);
            this._menu_del_section.Text = "menu_del_category";
            this._menu_del_section.Click += this.menu_del_section_click;
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(178, 6);
            //
            // _menu_del_table
            //
            this._menu_del_table.Name = "_menu_del_table";
            this._menu_del_table.Size = new Size(181, 22);
            this._menu_del_table.Text = "menu_del_table";
            this._menu_del_table.Click += this.menu_del_table_click;
            //
            // il_tv
            //
            this.il_tv.ImageStream = (ImageListStreamer)resources.GetObject("il_tv.ImageStream");
            this.il_tv.TransparentColor = Color.Transparent;
            this.il_tv.Images.SetKeyName(0, "folder_0.png");
            this.il_tv.Images.SetKeyName(1, "folder_1.png");
            this.il_tv.Images.SetKeyName(2, "text_columns.png");
            //
            // button_find
            //
            this.button_find.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.button_find.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            this.button_find.Image = Resources.search_16;
            this.button_find.Location = new Point(446, 64);
            this.button_find.Name = "button_find";
            this.button_find.Size = new Size(25, 25);
            this.button_find.TabIndex = 2;
            this.button_find.UseVisualStyleBackColor = true;
            this.button_find.Click += this.button_find_Click;
            //
            // tx_find
            //
            this.tx_find.AcceptsReturn = true;
            this.tx_find.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tx_find.Location = new Point(12, 67);
            this.tx_find.Name = "tx_find";
            this.tx_find.ShortcutsEnabled = false;
            this.tx_find.Size = new Size(429, 20);
            this.tx_find.TabIndex = 1;
            this.tx_find.KeyDown += this.tx_find_KeyDown;
            //
            // _btnHelp
            //
            this._btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._btnHelp.Image = Resources.help_16;
            this._btnHelp.Location = new Point(12, 638);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new Size(24, 24);
            this._btnHelp.TabIndex = 4;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Visible = false;
            this._btnHelp.Click += this._btnHelp_Click;
            //
            // tx_templatename
            //
            this.tx_templatename.AcceptsReturn = true;
            this.tx_templatename.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tx_templatename.Location = new Point(12, 29);
            this.tx_templatename.Name = "tx_templatename";
            this.tx_templatename.ShortcutsEnabled = false;
            this.tx_templatename.Size = new Size(459, 20);
            this.tx_templatename.TabIndex = 0;
            //
            // lb_templatename
            //
            this.lb_templatename.AutoSize = true;
            this.lb_templatename.Location = new Point(15, 11);
            this.lb_templatename.Name = "lb_templatename";
            this.lb_templatename.Size = new Size(87, 13);
            this.lb_templatename.TabIndex = 7;
            this.lb_templatename.Text = "lb_templatename";
            //
            // TableSaveDialog
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 673);
            this.Controls.Add(this.lb_templatename);
            this.Controls.Add(this.tx_templatename);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this.button_find);
            this.Controls.Add(this.tx_find);
            this.Controls.Add(this.tv_tables);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximumSize = new Size(500, 800);
            this.MinimumSize = new Size(300, 300);
            this.Name = "TableSaveDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "TableSaveDialog";
            this.FormClosed += this.TableExportDialog_FormClosed;
            this.Load += this.Form_Load;
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
