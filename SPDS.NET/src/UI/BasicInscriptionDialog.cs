/*
 * Shows a sorted tree of inscription entries and lets the user pick one leaf. The caller fills the
 * tree with either PopulateTree, which takes raw semicolon-separated lines, or PopulateTree2,
 * which takes BasicNotesClass items. PopulateTree2 also sets _isnewpop and keeps the list, so the
 * OK handler can map the chosen node back to an item. When the dialog returns OK, the caller reads
 * SelectedItem (the leaf's node key) or Selectedbn. Istable must be set before the dialog loads,
 * because it picks both the title and the help topic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SPDS.NET.Entities;

namespace SPDS.NET.UI
{
    public partial class BasicInscriptionDialog : Form
    {
        public int Selectedindex;
        private string _selectedItem;
        private TreeNode _selectednode;
        internal bool Istable;

        public string SelectedItem
        {
            get { return _selectedItem; }
        }

        private bool _isnewpop;

        /// <summary>
        /// Builds the tree from lines split on ';' and picks the depth from the field count. More
        /// than four fields give category &gt; subcategory &gt; leaf from the first three fields,
        /// exactly four give category &gt; leaf, and exactly three give a top-level leaf. Lines
        /// with fewer than three fields are skipped and do not advance indexer. For the lines
        /// "A;B;C;D;E", "bad", "X;Y;Z;W", leaf C sits under A &gt; B with key "0", and leaf Y sits
        /// under X with key "1".
        /// </summary>
        public void PopulateTree(List<string> strList)
        {
            _isnewpop = false;
            int indexer = 0;
            // BeginUpdate and EndUpdate stop the tree from redrawing while many nodes are added.
            tv_bi.BeginUpdate();
            foreach (string item in strList)
            {
                // Разбиваем строку на элементы массива в соответствии с разделителем ";"
                string[] output = item.Split(';');
                if (output.Length >= 3) // Если в строке из файла не меньше 3 элементов
                {
                    if (output.Length > 4)  // То это структура, которая переделанна из старой версии
                    { // Есть категория и подкатегория
                        string category = output[0];
                        string subCategory = output[1];
                        string subSubCategory = output[2];
                        // Group nodes are keyed by their own text, so later lines with the same
                        // category reuse them. Groups show image 0 normally and image 1 when
                        // selected. Leaves show image 2 in both states.
                        if (!tv_bi.Nodes.ContainsKey(category)) tv_bi.Nodes.Add(category, category, 0, 1);
                        TreeNode catNode = tv_bi.Nodes[category];
                        if (!catNode.Nodes.ContainsKey(subCategory)) catNode.Nodes.Add(subCategory, subCategory, 0, 1);
                        TreeNode subcatNode = catNode.Nodes[subCategory];
                        if (!subcatNode.Nodes.ContainsKey(subSubCategory)) subcatNode.Nodes.Add(indexer.ToString(), subSubCategory, 2, 2);
                    }
                    else if (output.Length > 3) // то это old старая структура
                    { // не имеет подкатегории  
                        // но имеет категорию
                        string category = output[0];
                        string subCategory = output[1];
                        if (!tv_bi.Nodes.ContainsKey(category)) tv_bi.Nodes.Add(category, category, 0, 1);
                        TreeNode catNode = tv_bi.Nodes[category];
                        if (!catNode.Nodes.ContainsKey(subCategory)) catNode.Nodes.Add(indexer.ToString(), subCategory, 2, 2);
                    }
                    else // То это не новая и не old структура,
                    // в которой отсутствует категория
                    {
                        string singleCategory = output[0];
                        if (!tv_bi.Nodes.ContainsKey(singleCategory)) tv_bi.Nodes.Add(indexer.ToString(), singleCategory, 2, 2);
                    }
                    indexer++;
                }
            }
            tv_bi.ExpandAll();
            tv_bi.EndUpdate();
        }

        internal BasicNotesClass Selectedbn = new BasicNotesClass();
        private List<BasicNotesClass> _bns = new List<BasicNotesClass>(); 

        /// <summary>
        /// Builds a two-level tree of category &gt; name and stores the list. The OK handler then
        /// matches the selected leaf to an item by its parent's name and its own text, not by its
        /// key.
        /// </summary>
        public void PopulateTree2(List<BasicNotesClass> _bns)
        {
            _isnewpop = true;
            this._bns = _bns;
            int indexer = 0;
            tv_bi.BeginUpdate();
            foreach (BasicNotesClass bn in _bns)
            {
                string category = bn.Category;
                string name = bn.Name;
                if (!tv_bi.Nodes.ContainsKey(category)) tv_bi.Nodes.Add(category, category, 0, 1);
                TreeNode catNode = tv_bi.Nodes[category];
                if (!catNode.Nodes.ContainsKey(name)) catNode.Nodes.Add(indexer.ToString(), name, 2, 2);
            }
            tv_bi.ExpandAll();
            tv_bi.EndUpdate();
        }

        public BasicInscriptionDialog()
        {
            InitializeComponent();
            // Sorting orders the nodes alphabetically by text, whatever the input order.
            // Selections are therefore identified by node key or text, never by position.
            tv_bi.Sorted = true;
        }

        private void BasicInscriptionDialog_Load(object sender, EventArgs e)
        {
            Text = Istable ? MainClass.lang.BasicInscription.DialogNameTable : MainClass.lang.BasicInscription.DialogName;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;
        }

        /// <summary>
        /// Acts only on a leaf, meaning a node without children. With a group node or nothing
        /// selected, OK does nothing. In PopulateTree2 mode the dialog closes only if some item has
        /// the leaf's parent category and name; otherwise it stays open.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            if (tv_bi.SelectedNode != null && tv_bi.SelectedNode.Nodes.Count == 0)
            {
                // The node key: for leaves built by PopulateTree, this is the indexer string.
                _selectedItem = tv_bi.SelectedNode.Name;  // Получить индекс выделенного элемента
                _selectednode = tv_bi.SelectedNode;
                if (_isnewpop)
                {
                    foreach (BasicNotesClass bn in _bns)
                    {
                        if (_selectednode.Parent.Name == bn.Category &&
                            _selectednode.Text == bn.Name)
                        {
                            Selectedbn = bn;
                            DialogResult = DialogResult.OK;
                            Close();
                        }
                    }
                }
                else
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// A double-click goes through the same leaf check as OK, so double-clicking a group node
        /// never closes the dialog.
        /// </summary>
        private void tv_sheets_DoubleClick(object sender, EventArgs e)
        {
            button_ok_Click(null, null);
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, Istable ? @"Html\AdditionalTables.htm" : @"Html\BasicInscription.htm");
        }

        /// <summary>
        /// F1 is caught here so help opens whichever control has focus. Returning true stops
        /// further handling of the key.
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
    }
}
