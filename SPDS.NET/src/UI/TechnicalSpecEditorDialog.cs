/*
 * Lets the user edit a dictionary of folders and text records kept as XML in the user's
 * application-data folder, with a folder tree on the left and a grid of the chosen folder's
 * records on the right. On load it makes sure the user file exists, offering to copy one in if it
 * is missing. It then loads the file and builds the tree from the five root node types downward,
 * leaving text nodes out of the tree. Selecting a folder fills the grid with that folder's text
 * nodes, and the edit and delete icons act on the node whose ID sits in a hidden column. Each add,
 * rename, edit or delete changes the in-memory dictionary and then writes the whole dictionary
 * back to the same file.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

using SPDS.NET.Entities;

namespace SPDS.NET.UI
{
	/// <summary>
	/// Summary description for TechnicalSpecEditorDialog.
	/// </summary>
	public class TechnicalSpecEditorDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Flat list of every node, folders and texts alike; the tree, grid and ID lookups all
		/// search it by ParentID or ID instead of keeping their own copies.
		/// </summary>
		List<Node> _ns = new List<Node>();
		/// <summary>
		/// Dictionary that every SaveDictionary call in this class writes out; loadtree sets it to
		/// the same object as _dicuser.
		/// </summary>
		TechnicalDictionary _dic;
	    TechnicalDictionary _dicuser;
        /// <summary>
        /// Full path of the user dictionary file, set by loadtree; every save writes here, so it
        /// must be set before any handler saves.
        /// </summary>
        string _pathToUserDict;
        #region designer
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.TableLayoutPanel tlp_main;
        private System.Windows.Forms.ToolStrip ts_folder;
        private System.Windows.Forms.ToolStripButton tsb_folderadd;
        private System.Windows.Forms.ToolStripButton tsb_folderdelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsb_folderimport;
        private System.Windows.Forms.ToolStripButton tsb_folderexport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsb_folderup;
        private System.Windows.Forms.ToolStripButton tsb_folderdown;
        private System.Windows.Forms.TreeView tv_folders;
        private System.Windows.Forms.ImageList il_main;
        private System.Windows.Forms.DataGridView dgv_text;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn2;
        /// <summary>
        /// Grid columns in order: index 0 c_num, 1 c_text, 2 c_edit, 3 c_delete, 4 c_id; the code
        /// reads and writes cells by these numbers, so reordering the columns breaks it.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn c_num;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_text;
        private System.Windows.Forms.DataGridViewImageColumn c_edit;
        private System.Windows.Forms.DataGridViewImageColumn c_delete;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_id;
        private System.Windows.Forms.ToolStripButton tsb_folderedit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStrip ts_text;
        private System.Windows.Forms.ToolStripButton tsb_textadd;
        private System.Windows.Forms.ToolStripButton tsb_textdelete;
        #endregion
		public TechnicalSpecEditorDialog()
		{
			//
			// Required designer support
			//
			InitializeComponent();
		}
        /// <summary>
        /// Загрузка дерева папок с сохранением состояния
        /// </summary>
		private void loadtree(bool _skipload = false)
		{
			var Lang = MainClass.lang.TechnicalSpec;
			
			// The file lives under the roaming application-data folder returned by
			// Environment.GetFolderPath, plus the fixed subfolder and file name.
			_pathToUserDict = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
			                               + "\\Autodesk\\SPDS Extension\\"
			                               + "dictionaryNET.xml";

            // The prompt to pick a file runs only when _skipload is false and the user file is
            // missing. The Load handler calls loadtree with the default false, so there a missing
            // file leads to the prompt.
            if (!_skipload && !File.Exists(_pathToUserDict))
	        {
	            if (MessageBox.Show(Lang.TextDictionaryNotFind, Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) ==
	                DialogResult.OK)
	            {
	                var ofd = new OpenFileDialog() {Filter = "XML (*.xml)|*.xml"};
	                if (ofd.ShowDialog() == DialogResult.OK)
	                {
	                    // The chosen file is parsed first and copied in only if it loads; the
	                    // parsed result is discarded here and the copied file is read again below.
	                    if (TechnicalDictionary.LoadDictionary(ofd.FileName) != null)
	                    {
	                        // Overwrites any file at the user path; if the user cancels the file
	                        // dialog, nothing is copied and the code falls through to the load
	                        // below.
	                        File.Copy(ofd.FileName, _pathToUserDict, true);
	                    }
	                    else
					    {
					        MessageBox.Show(Lang.TextFileInvalid, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					        Close();
					        return;
					    }
	                }
	            }
	            else
	            {
	                Close();
	                return;
	            }
	        }

            #region загрузка словаря и компоновка дерева папок

            // Whatever route led here, the user file must load into a dictionary, or the dialog
            // reports the problem and closes.
            _dicuser = TechnicalDictionary.LoadDictionary(_pathToUserDict);
            if (_dicuser == null)
            {
                MessageBox.Show(Lang.TextChangeFile, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }

           	_dic = _dicuser;
			_ns = _dic.NodeList;

			// Each root type gets a top-level tree node with closed and open folder images 0 and
			// 1, in the order the roots appear in the list; nodes of any other type only appear as
			// descendants.
			foreach (var n in _ns)
			{
				if (n.Type == NodeType.TechnicalNotesRoot)
				{
					var node = new TreeNode(n.Name, 0, 1) { Tag = n.ID };
					loadnodes(n.ID, ref node);
                    tv_folders.Nodes.Add(node);
				}

				if (n.Type == NodeType.TechnicalSpecificationsRoot)
				{
					var node = new TreeNode(n.Name, 0, 1) { Tag = n.ID };
					loadnodes(n.ID, ref node);
                    tv_folders.Nodes.Add(node);
				}

				if (n.Type == NodeType.TechnicalConditionsRoot)
				{
					var node = new TreeNode(n.Name, 0, 1) { Tag = n.ID };
					loadnodes(n.ID, ref node);
                    tv_folders.Nodes.Add(node);
				}

				if (n.Type == NodeType.DeadJointGOSTRoot)
				{
					var node = new TreeNode(n.Name, 0, 1) { Tag = n.ID };
					loadnodes(n.ID, ref node);
                    tv_folders.Nodes.Add(node);
				}

				if (n.Type == NodeType.AreaMarkDefinitions)
				{
					var node = new TreeNode(n.Name, 0, 1) { Tag = n.ID };
					loadnodes(n.ID, ref node);
                    tv_folders.Nodes.Add(node);
				}
		    }

            #endregion
		}
        /// <summary>
        /// рекурсивное создание узлов дерева
        /// </summary>
        /// <param name="parentid"></param>
        /// <param name="treenode"></param>
		private void loadnodes(long parentid, ref TreeNode treenode)
		{
			// Collects the direct children of parentid that are not text nodes, so the tree shows
			// folders only.
			var ns = new List<Node>();
			foreach(var n in _ns)
		    {
				if(n.ParentID == parentid && n.Type != NodeType.TextNode)
					ns.Add(n);
		    }

			// Children are shown in ascending ID order, not list order: IDs 7, 3, 5 are added as
			// 3, 5, 7.
			ns.Sort(delegate(Node a, Node b) { return a.ID.CompareTo(b.ID); });
			
			foreach(var n in ns)
			{
				var tn = new TreeNode(n.Name) { Tag = n.ID };
					
				if (n.Type == NodeType.TextNode)
                {
					tn.ImageIndex = 2;
					tn.SelectedImageIndex = 2;
                }
				else
				{
					tn.ImageIndex = 0;
					tn.SelectedImageIndex = 1;
				}

				// Depth-first recursion; it stops at a folder with no non-text children, because
				// the loop then has nothing to visit.
				loadnodes(n.ID, ref tn);
				treenode.Nodes.Add(tn);
			}
		}
        /// <summary>
        /// Запрос записей по папке
        /// </summary>
        /// <param name="folderTag"></param>
        /// <returns></returns>
		private List<Node> gettexts(object folderTag)
		{
			// The tag holds the node ID set when the tree node was built, converted back to long
			// for comparison with ParentID.
			long parentid = Convert.ToInt64(folderTag);
			var ns = new List<Node>();
			
			foreach(var n in _ns)
			{
				// Only text nodes directly under the folder are returned, in list order; nested
				// folders' texts are not included.
				if(n.Type != NodeType.TextNode || n.ParentID != parentid) continue;
		        ns.Add(n);
			}
			
			return ns;
		}
        /// <summary>
        /// Поиск папки по заданному id
        /// </summary>
        /// <param name="_id"></param>
        /// <returns></returns>
		private Node getnodebyid(object _id)
		{
			foreach (var node in _ns)
            {
				// Compares string forms, so a boxed long tag and an ID read back from a grid cell
				// both match, e.g. 42L and 42 both give "42"; the first match wins, and null is
				// returned if none matches.
				if(node.ID.ToString() == _id.ToString())
					return node;
			}
			return null;
		}
        /// <summary>
        /// Создание одной строки таблицы записей
        /// </summary>
        /// <param name="_text"></param>
        /// <param name="_num"></param>
        /// <returns></returns>
		private DataGridViewRow createrow(Node _text,int _num)
		{
			var dgvr = new DataGridViewRow();
			dgvr.CreateCells(dgv_text);
			// Row height matches the 32-pixel edit and delete icons.
			dgvr.Height =  32;
			dgvr.Cells[0].Value = _num;
			dgvr.Cells[1].Value = _text.Text.DisplayText;
			// Cells 2 and 3 are left empty here, so they show the columns' default blank image
			// until an icon is set.
			dgvr.Cells[4].Value = _text.ID;
			return dgvr;
		}
        /// <summary>
        /// Прорисовка иконок кнопок редактирования и удаления для выбранной строки
        /// </summary>
        /// <param name="rowindex"></param>
        /// <param name="columnindex"></param>
		private void buttonshow(int rowindex, int columnindex)
		{
			// All rows are reset to blank first, so the edit and delete icons appear on at most
			// one row.
			foreach(DataGridViewRow dgvr in dgv_text.Rows)
			{
				dgvr.Cells[2].Value = Properties.Resources.blank_white;
				dgvr.Cells[3].Value = Properties.Resources.blank_white;
			}
            // The column argument is only range-checked; callers pass 1.
            if (columnindex > -1 && rowindex > -1)
            {
                dgv_text.Rows[rowindex].Cells[2].Value = Properties.Resources.edit32;
                dgv_text.Rows[rowindex].Cells[3].Value = Properties.Resources.delete32;
            }
		}
		void updatenode(Node n)
		{
			// Looks up the entry by ID in the dictionary's own list and copies the text onto it;
			// if no entry has that ID, nothing changes.
			var index =  _dic.NodeList.FindIndex(delegate(SPDS.NET.Entities.Node t){return t.ID == n.ID;});
            if (index != -1) _dic.NodeList[index].Text = n.Text;
			
		}
		#region events
		private void TechnicalSpecEditorDialog_Load(object sender, EventArgs e)
		{
			loadtree();

			// The column width depends on the control size and row count, so it is recomputed once
			// the tree is loaded.
			dgv_text_SizeChanged(null, null);
		    // Application.Idle is a static event, so it keeps a reference to this form until
		    // FormClosed removes the handler; without that, the handler would keep running against
		    // the closed form's controls.
		    Application.Idle += ApplicationOnIdle;
		}

	    private void TechnicalSpecEditorDialog_FormClosed(object sender, FormClosedEventArgs e)
	    {
	        Application.Idle -= ApplicationOnIdle;
	    }
	    private void ApplicationOnIdle(object sender, EventArgs e)
	    {
	        // Runs whenever the message queue goes idle, so the button states follow the tree
	        // selection without separate selection handlers.
	        tsb_folderedit.Enabled = tv_folders.SelectedNode != null;
	        // The && stops the lookup when nothing is selected; root folders leave the delete
	        // button disabled.
	        tsb_folderdelete.Enabled = tv_folders.SelectedNode != null 
                // запрет удаления корневых узлов
	            && CanDeleteFolder(getnodebyid(tv_folders.SelectedNode.Tag));
	        tsb_textadd.Enabled =  tv_folders.SelectedNode != null;
	    }
		private void tsb_folderadd_Click(object sender, System.EventArgs e)
		{
			// The new folder's parent is whichever tree node is selected, so nothing happens
			// without a selection.
			if (tv_folders.SelectedNode == null) return;
			
			var parent = getnodebyid(tv_folders.SelectedNode.Tag);
		
			// Open edit dialog
            FolderEditorDialog editorDialog = new FolderEditorDialog();
			
			if (editorDialog.ShowDialog() == DialogResult.OK)
			{
				// Create new node
				var n = parent.Dictionary.CreateNode(parent, 
						editorDialog.name, NodeType.GenericNode, true);

				// Add node to tree
				_dic.NodeList.Add(n);
				// The new tree node is attached under the selected node with folder images 0 and
				// 1, matching the nodes built by loadtree.
				var tn = new TreeNode(n.Name,0,1) { Tag = n.ID};
				tv_folders.SelectedNode.Nodes.Add(tn);

                // save dictionary
                TechnicalDictionary.SaveDictionary(_pathToUserDict, _dic);
			}
		}

		private void tsb_folderdelete_Click(object sender, System.EventArgs e)
		{
			if (tv_folders.SelectedNode == null) return;
			var folder = getnodebyid(tv_folders.SelectedNode.Tag);
            // запрет удаления корневых узлов
            if (!CanDeleteFolder(folder))
		    {
		        MessageBox.Show(MainClass.lang.TechnicalSpec.TextCannotDelRootFolder, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
		    }
            if (MessageBox.Show(string.Format(MainClass.lang.TechnicalSpec.TextDelFolder, folder.Name), Text,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) return;
			
			// The dictionary is changed and saved before the tree node is removed; SelectedNode is
			// still the deleted folder's node at that point.
			_dic.RemoveNode(folder);
            TechnicalDictionary.SaveDictionary(_pathToUserDict, _dic);

            tv_folders.SelectedNode.Remove();
		}

        private bool CanDeleteFolder(Node node)
        {
            // The five protected types are exactly the ones loadtree places at the top level; any
            // other type, such as GenericNode, may be deleted.
            return node.Type != NodeType.AreaMarkDefinitions && node.Type != NodeType.DeadJointGOSTRoot &&
                node.Type != NodeType.TechnicalConditionsRoot &&
                node.Type != NodeType.TechnicalNotesRoot &&
                node.Type != NodeType.TechnicalSpecificationsRoot;
        }

		private void tsb_folderedit_Click(object sender, System.EventArgs e)
		{
			if(tv_folders.SelectedNode == null) 
				return;
			
            // The rename changes the Node found in _ns in place, then updates the tree label, then
            // saves the dictionary; cancelling the dialog changes nothing.
            var folder = getnodebyid(tv_folders.SelectedNode.Tag);

			// Open edit dialog
            var editorDialog = new FolderEditorDialog() {id = folder.ID, name = folder.Name};

            if (editorDialog.ShowDialog() == DialogResult.OK)
            {
                folder.Name = editorDialog.name;

                tv_folders.SelectedNode.Text = folder.Name;

                TechnicalDictionary.SaveDictionary(_pathToUserDict, _dic);
            }
		}

		private void tsb_folderimport_Click(object sender, System.EventArgs e)
		{
			
		}

		private void tsb_folderexport_Click(object sender, System.EventArgs e)
		{
			
		}

		private void tsb_folderup_Click(object sender, System.EventArgs e)
		{
			
		}

		private void tsb_folderdown_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Adds a text record to the selected folder, saves it, and appends it to the grid as the
		/// selected last row.
		/// </summary>
		private void tsb_textadd_Click(object sender, System.EventArgs e)
		{
			if (tv_folders.SelectedNode == null) return;
			
			var parent = getnodebyid(tv_folders.SelectedNode.Tag);
		
			// Open edit dialog
            NodeEditDialog editorDialog = new NodeEditDialog();
			
			if (editorDialog.ShowDialog() == DialogResult.OK)
			{
				var text = new NodeText()
				{
                    DisplayText = editorDialog.name_value,
                    MTextContent = editorDialog.text_value
                };

				// Create new node
				var n = parent.Dictionary.CreateNode(parent,text);
	
				// Add node to tree
				_dic.NodeList.Add(n);
			
                // save dictionary
                TechnicalDictionary.SaveDictionary(_pathToUserDict, _dic);
				
				// create dgv row
                var r = createrow(n, dgv_text.RowCount + 1);
                // The row number continues the grid's count: with 3 rows the new one is numbered
                // 4.
                dgv_text.Rows.Add(r);
                // Clearing the old selection before selecting the new row raises SelectionChanged,
                // which moves the icons to the new row.
                foreach (DataGridViewRow dgvr in dgv_text.SelectedRows)
				{
					dgvr.Selected = false;
                }
				r.Selected = true;
			}
		}

		private void tv_folders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// The grid is cleared first, so it stays empty when no node is given.
			dgv_text.Rows.Clear();
			if (e.Node == null) return;
			
			var ns = new List<Node>();
			ns = gettexts(e.Node.Tag);
			
			// Row numbers start at 1 and follow the order that gettexts returns.
			int i = 1;
			foreach (var n in ns)
			{
				dgv_text.Rows.Add(createrow(n, i));
				i++;
			}
			if (dgv_text.RowCount > 0)
            {
                // The first row gets the icons and a selected text cell directly, so a freshly
                // filled grid shows its actions on row 0.
                dgv_text.Rows[0].Cells[1].Selected = true;
                dgv_text.Rows[0].Cells[2].Value = Properties.Resources.edit32;
                dgv_text.Rows[0].Cells[3].Value = Properties.Resources.delete32;
            }
			dgv_text_SizeChanged(null, null);
		}

		private void dgv_text_SizeChanged(object sender, EventArgs e)
		{
			// 36 is the number column and 64 the two 32-pixel icon columns; the extra 20 leaves
			// room for the vertical scrollbar.
			dgv_text.Columns[1].Width = dgv_text.Width-36-64-20;
			if (dgv_text.RowCount == 0) return;
			// Example with grid height 617 and width 453: 20 rows of 32 pixels give 640, more than
			// 617, so the text column gets 453-36-64-20 = 333; with 10 rows it gets 353.
			if (dgv_text.RowCount * dgv_text.Rows[0].Height > dgv_text.Height)
			{
				dgv_text.Columns[1].Width = dgv_text.Width-36-64-20;
			}
			else
			{
                dgv_text.Columns[1].Width = dgv_text.Width - 36 - 64;
			}
		}

		private void dgv_text_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
		{
            // The record is found through its ID in hidden cell 4, not through its row position.
            EditNode(e.RowIndex, getnodebyid(dgv_text.Rows[e.RowIndex].Cells[4].Value));
		}

	    private void EditNode(int rowIndex, Node n)
		{
            // A row whose ID no longer matches any node is ignored.
            if (n == null) return;

			// Open edit dialog
            var editorDialog = new NodeEditDialog() { name_value = n.Text.DisplayText, text_value = n.Text.MTextContent};
			
			// On OK the node is changed in place, copied into the dictionary's entry, saved, and
			// only then shown in the grid; Cancel leaves everything unchanged.
			if (editorDialog.ShowDialog() == DialogResult.OK)
			{
				n.Text.DisplayText = editorDialog.name_value;
				n.Text.MTextContent = editorDialog.text_value;
			    updatenode(n);
                // save dictionary
                TechnicalDictionary.SaveDictionary(_pathToUserDict, _dic);

                dgv_text.Rows[rowIndex].Cells[1].Value = n.Text.DisplayText;
			}
		}

		private void dgv_text_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if(e.ColumnIndex > -1 && e.RowIndex > -1)
			{
				// Column 2 edits, column 3 deletes after confirmation, and a click on any other
				// cell puts the icons on the clicked row.
				switch (e.ColumnIndex)
				{
					case 2:
                        EditNode(e.RowIndex, getnodebyid(dgv_text.Rows[e.RowIndex].Cells[4].Value));
						break;
					case 3:
                        var n = getnodebyid(dgv_text.Rows[e.RowIndex].Cells[4].Value);
                        // Cancel returns from the whole handler, so neither the dictionary nor the
                        // grid changes.
                        if (MessageBox.Show(string.Format(MainClass.lang.TechnicalSpec.TextDelRecord, n.Text.DisplayText),
                               Text, MessageBoxButtons.OKCancel,
                               MessageBoxIcon.Warning) != DialogResult.OK) return;
						
						_dic.RemoveNode(n);
                        // save dictionary
                        TechnicalDictionary.SaveDictionary(_pathToUserDict, _dic);
                        // The grid row is removed only after the node has been removed and the
                        // file saved.
                        dgv_text.Rows.RemoveAt(e.RowIndex);

						break;
                    default: 
						dgv_text.Rows[e.RowIndex].Cells[2].Value = Properties.Resources.edit32;
						dgv_text.Rows[e.RowIndex].Cells[3].Value = Properties.Resources.delete32;
						break;
				}
			}
		}

		private void dgv_text_SelectionChanged(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so there is at most one selected row; passing 1 as the column
			// satisfies buttonshow's range check.
			if(dgv_text.SelectedRows.Count > 0)
			{
				int rowindex = dgv_text.SelectedRows[0].Index;
				buttonshow(rowindex,1);
			}
		}
		#endregion	
        private void ShowHelp()
        {
            // Opens the EditDictionary topic inside the help file named by SupportClass.
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\EditDictionary.htm");
        }
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // keys includes modifier flags, so only plain F1 matches; returning true stops further
            // processing, and other keys go to the base form.
            switch (keys)
            {
                case Keys.F1:
                    ShowHelp();
                    return true;
            }
            return base.ProcessCmdKey(ref message, keys);
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        #region disposable
        /// <summary>
        /// components holds the designer-created components such as the image list; they are
        /// disposed only on an explicit Dispose, before the base form cleans up.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TechnicalSpecEditorDialog));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
			this.tlp_main = new System.Windows.Forms.TableLayoutPanel();
			this.ts_folder = new System.Windows.Forms.ToolStrip();
			this.tsb_folderadd = new System.Windows.Forms.ToolStripButton();
			this.tsb_folderdelete = new System.Windows.Forms.ToolStripButton();
			this.tsb_folderedit = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsb_folderimport = new System.Windows.Forms.ToolStripButton();
			this.tsb_folderexport = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsb_folderup = new System.Windows.Forms.ToolStripButton();
			this.tsb_folderdown = new System.Windows.Forms.ToolStripButton();
			this.tv_folders = new System.Windows.Forms.TreeView();
			this.il_main = new System.Windows.Forms.ImageList(this.components);
			this.dgv_text = new System.Windows.Forms.DataGridView();
			this.c_num = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.c_text = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.c_edit = new System.Windows.Forms.DataGridViewImageColumn();
			this.c_delete = new System.Windows.Forms.DataGridViewImageColumn();
			this.c_id = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.ts_text = new System.Windows.Forms.ToolStrip();
			this.tsb_textadd = new System.Windows.Forms.ToolStripButton();
			this.tsb_textdelete = new System.Windows.Forms.ToolStripButton();
			this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
			this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
			this.tlp_main.SuspendLayout();
			this.ts_folder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgv_text)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.ts_text.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlp_main
			// 
			this.tlp_main.ColumnCount = 2;
			this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
			this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlp_main.Controls.Add(this.ts_folder, 0, 0);
			this.tlp_main.Controls.Add(this.tv_folders, 0, 1);
			this.tlp_main.Controls.Add(this.dgv_text, 1, 1);
			this.tlp_main.Controls.Add(this.tableLayoutPanel1, 1, 0);
			this.tlp_main.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlp_main.Location = new System.Drawing.Point(0, 0);
			this.tlp_main.Name = "tlp_main";
			this.tlp_main.RowCount = 2;
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlp_main.Size = new System.Drawing.Size(764, 661);
			this.tlp_main.TabIndex = 0;
			// 
			// ts_folder
			// 
			this.ts_folder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ts_folder.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.ts_folder.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsb_folderadd,
            this.tsb_folderdelete,
            this.tsb_folderedit,
            this.toolStripSeparator1,
            this.tsb_folderimport,
            this.tsb_folderexport,
            this.toolStripSeparator2,
            this.tsb_folderup,
            this.tsb_folderdown});
			this.ts_folder.Location = new System.Drawing.Point(0, 0);
			this.ts_folder.Name = "ts_folder";
			this.ts_folder.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.ts_folder.Size = new System.Drawing.Size(305, 38);
			this.ts_folder.TabIndex = 0;
			this.ts_folder.Text = "toolStrip1";
			// 
			// tsb_folderadd
			// 
			this.tsb_folderadd.Image = global::SPDS.NET.Properties.Resources.add16;
			this.tsb_folderadd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_folderadd.Name = "tsb_folderadd";
			this.tsb_folderadd.Size = new System.Drawing.Size(63, 35);
			this.tsb_folderadd.Text = "Добавить";
			this.tsb_folderadd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_folderadd.Click += new System.EventHandler(this.tsb_folderadd_Click);
			// 
			// tsb_folderdelete
			// 
			this.tsb_folderdelete.Image = global::SPDS.NET.Properties.Resources.delete;
			this.tsb_folderdelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_folderdelete.Name = "tsb_folderdelete";
			this.tsb_folderdelete.Size = new System.Drawing.Size(55, 35);
			this.tsb_folderdelete.Text = "Удалить";
			this.tsb_folderdelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_folderdelete.Click += new System.EventHandler(this.tsb_folderdelete_Click);
			// 
			// tsb_folderedit
			// 
			this.tsb_folderedit.Image = global::SPDS.NET.Properties.Resources.edit16;
			this.tsb_folderedit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_folderedit.Name = "tsb_folderedit";
			this.tsb_folderedit.Size = new System.Drawing.Size(65, 35);
			this.tsb_folderedit.Text = "Изменить";
			this.tsb_folderedit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_folderedit.Click += new System.EventHandler(this.tsb_folderedit_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 38);
			this.toolStripSeparator1.Visible = false;
			// 
			// tsb_folderimport
			// 
			this.tsb_folderimport.Image = global::SPDS.NET.Properties.Resources.importfile16;
			this.tsb_folderimport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_folderimport.Name = "tsb_folderimport";
			this.tsb_folderimport.Size = new System.Drawing.Size(55, 35);
			this.tsb_folderimport.Text = "Импорт";
			this.tsb_folderimport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_folderimport.Visible = false;
			this.tsb_folderimport.Click += new System.EventHandler(this.tsb_folderimport_Click);
			// 
			// tsb_folderexport
			// 
			this.tsb_folderexport.Image = global::SPDS.NET.Properties.Resources.exportfile16;
			this.tsb_folderexport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_folderexport.Name = "tsb_folderexport";
			this.tsb_folderexport.Size = new System.Drawing.Size(56, 35);
			this.tsb_folderexport.Text = "Экспорт";
			this.tsb_folderexport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_folderexport.Visible = false;
			this.tsb_folderexport.Click += new System.EventHandler(this.tsb_folderexport_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 38);
			this.toolStripSeparator2.Visible = false;
			// 
			// tsb_folderup
			// 
			this.tsb_folderup.Image = global::SPDS.NET.Properties.Resources.arrowup16;
			this.tsb_folderup.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_folderup.Name = "tsb_folderup";
			this.tsb_folderup.Size = new System.Drawing.Size(43, 35);
			this.tsb_folderup.Text = "Вверх";
			this.tsb_folderup.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_folderup.Visible = false;
			this.tsb_folderup.Click += new System.EventHandler(this.tsb_folderup_Click);
			// 
			// tsb_folderdown
			// 
			this.tsb_folderdown.Image = global::SPDS.NET.Properties.Resources.arrowdown16;
			this.tsb_folderdown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_folderdown.Name = "tsb_folderdown";
			this.tsb_folderdown.Size = new System.Drawing.Size(37, 35);
			this.tsb_folderdown.Text = "Вниз";
			this.tsb_folderdown.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_folderdown.Visible = false;
			this.tsb_folderdown.Click += new System.EventHandler(this.tsb_folderdown_Click);
			// 
			// tv_folders
			// 
			this.tv_folders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tv_folders.ImageIndex = 0;
			this.tv_folders.ImageList = this.il_main;
			this.tv_folders.Location = new System.Drawing.Point(3, 41);
			this.tv_folders.Name = "tv_folders";
			this.tv_folders.SelectedImageIndex = 0;
			this.tv_folders.Size = new System.Drawing.Size(299, 617);
			this.tv_folders.TabIndex = 2;
			this.tv_folders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_folders_AfterSelect);
			// 
			// il_main
			// 
			this.il_main.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_main.ImageStream")));
			this.il_main.TransparentColor = System.Drawing.Color.Transparent;
			this.il_main.Images.SetKeyName(0, "folder_0.png");
			this.il_main.Images.SetKeyName(1, "folder_1.png");
			this.il_main.Images.SetKeyName(2, "note16.png");
			// 
			// dgv_text
			// 
			this.dgv_text.AllowUserToAddRows = false;
			this.dgv_text.AllowUserToDeleteRows = false;
			this.dgv_text.AllowUserToResizeColumns = false;
			this.dgv_text.AllowUserToResizeRows = false;
			this.dgv_text.BackgroundColor = System.Drawing.Color.White;
			this.dgv_text.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dgv_text.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgv_text.ColumnHeadersVisible = false;
			this.dgv_text.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.c_num,
            this.c_text,
            this.c_edit,
            this.c_delete,
            this.c_id});
			this.dgv_text.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgv_text.Location = new System.Drawing.Point(308, 41);
			this.dgv_text.MultiSelect = false;
			this.dgv_text.Name = "dgv_text";
			this.dgv_text.ReadOnly = true;
			this.dgv_text.RowHeadersVisible = false;
			this.dgv_text.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dgv_text.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgv_text.Size = new System.Drawing.Size(453, 617);
			this.dgv_text.TabIndex = 3;
			this.dgv_text.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_text_CellClick);
			this.dgv_text.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_text_CellMouseDoubleClick);
			this.dgv_text.SelectionChanged += new System.EventHandler(this.dgv_text_SelectionChanged);
			this.dgv_text.SizeChanged += new System.EventHandler(this.dgv_text_SizeChanged);
			// 
			// c_num
			// 
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.Gainsboro;
			dataGridViewCellStyle4.SelectionForeColor = System.Drawing.Color.Black;
			this.c_num.DefaultCellStyle = dataGridViewCellStyle4;
			this.c_num.HeaderText = "c_num";
			this.c_num.Name = "c_num";
			this.c_num.ReadOnly = true;
			this.c_num.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.c_num.Width = 36;
			// 
			// c_text
			// 
			dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.Gainsboro;
			dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
			dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.c_text.DefaultCellStyle = dataGridViewCellStyle5;
			this.c_text.HeaderText = "c_text";
			this.c_text.Name = "c_text";
			this.c_text.ReadOnly = true;
			this.c_text.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.c_text.Width = 200;
			// 
			// c_edit
			// 
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle6.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle6.NullValue = null;
			dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.Gainsboro;
			dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.Black;
			this.c_edit.DefaultCellStyle = dataGridViewCellStyle6;
			this.c_edit.HeaderText = "c_edit";
			this.c_edit.Image = global::SPDS.NET.Properties.Resources.blank_white;
			this.c_edit.Name = "c_edit";
			this.c_edit.ReadOnly = true;
			this.c_edit.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.c_edit.Width = 32;
			// 
			// c_delete
			// 
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle7.NullValue = null;
			dataGridViewCellStyle7.SelectionBackColor = System.Drawing.Color.Gainsboro;
			dataGridViewCellStyle7.SelectionForeColor = System.Drawing.Color.Black;
			this.c_delete.DefaultCellStyle = dataGridViewCellStyle7;
			this.c_delete.HeaderText = "c_delete";
			this.c_delete.Image = global::SPDS.NET.Properties.Resources.blank_white;
			this.c_delete.Name = "c_delete";
			this.c_delete.ReadOnly = true;
			this.c_delete.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.c_delete.Width = 32;
			// 
			// c_id
			// 
			this.c_id.HeaderText = "c_id";
			this.c_id.Name = "c_id";
			this.c_id.ReadOnly = true;
			this.c_id.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.c_id.Visible = false;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.ts_text, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(305, 0);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(459, 38);
			this.tableLayoutPanel1.TabIndex = 4;
			// 
			// toolStrip1
			// 
			this.toolStrip1.AllowMerge = false;
			this.toolStrip1.AutoSize = false;
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1});
			this.toolStrip1.Location = new System.Drawing.Point(229, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(230, 38);
			this.toolStrip1.TabIndex = 3;
			this.toolStrip1.Text = "toolStrip2";
			// 
			// toolStripButton1
			// 
			this.toolStripButton1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButton1.Image = global::SPDS.NET.Properties.Resources.help_16;
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(57, 35);
			this.toolStripButton1.Text = "Справка";
			this.toolStripButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
			// 
			// ts_text
			// 
			this.ts_text.AllowMerge = false;
			this.ts_text.AutoSize = false;
			this.ts_text.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ts_text.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.ts_text.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsb_textadd,
            this.tsb_textdelete});
			this.ts_text.Location = new System.Drawing.Point(0, 0);
			this.ts_text.Name = "ts_text";
			this.ts_text.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.ts_text.Size = new System.Drawing.Size(229, 38);
			this.ts_text.TabIndex = 2;
			this.ts_text.Text = "toolStrip2";
			// 
			// tsb_textadd
			// 
			this.tsb_textadd.Image = global::SPDS.NET.Properties.Resources.note16;
			this.tsb_textadd.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_textadd.Name = "tsb_textadd";
			this.tsb_textadd.Size = new System.Drawing.Size(63, 35);
			this.tsb_textadd.Text = "Добавить";
			this.tsb_textadd.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_textadd.Click += new System.EventHandler(this.tsb_textadd_Click);
			// 
			// tsb_textdelete
			// 
			this.tsb_textdelete.Image = global::SPDS.NET.Properties.Resources.delete;
			this.tsb_textdelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsb_textdelete.Name = "tsb_textdelete";
			this.tsb_textdelete.Size = new System.Drawing.Size(55, 35);
			this.tsb_textdelete.Text = "Удалить";
			this.tsb_textdelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.tsb_textdelete.Visible = false;
			// 
			// dataGridViewImageColumn1
			// 
			dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle8.BackColor = System.Drawing.Color.White;
			dataGridViewCellStyle8.NullValue = null;
			dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.White;
			dataGridViewCellStyle8.SelectionForeColor = System.Drawing.Color.Black;
			this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle8;
			this.dataGridViewImageColumn1.HeaderText = "c_edit";
			this.dataGridViewImageColumn1.Image = global::SPDS.NET.Properties.Resources.blank_white;
			this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
			this.dataGridViewImageColumn1.ReadOnly = true;
			this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewImageColumn1.Width = 32;
			// 
			// dataGridViewImageColumn2
			// 
			dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle9.NullValue = null;
			dataGridViewCellStyle9.SelectionBackColor = System.Drawing.Color.White;
			dataGridViewCellStyle9.SelectionForeColor = System.Drawing.Color.Black;
			this.dataGridViewImageColumn2.DefaultCellStyle = dataGridViewCellStyle9;
			this.dataGridViewImageColumn2.HeaderText = "c_delete";
			this.dataGridViewImageColumn2.Image = global::SPDS.NET.Properties.Resources.blank_white;
			this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
			this.dataGridViewImageColumn2.ReadOnly = true;
			this.dataGridViewImageColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewImageColumn2.Width = 32;
			// 
			// TechnicalSpecEditorDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(764, 661);
			this.Controls.Add(this.tlp_main);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "TechnicalSpecEditorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Редактор библиотеки";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TechnicalSpecEditorDialog_FormClosed);
			this.Load += new System.EventHandler(this.TechnicalSpecEditorDialog_Load);
			this.tlp_main.ResumeLayout(false);
			this.tlp_main.PerformLayout();
			this.ts_folder.ResumeLayout(false);
			this.ts_folder.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgv_text)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ts_text.ResumeLayout(false);
			this.ts_text.PerformLayout();
			this.ResumeLayout(false);

		}
        #endregion
    }
}
