/*
 * Shows a checkable tree of importable styles grouped by entity type, lets the user rename or
 * untick them, and exposes the ticked ones through GetSelectedStyles. Form_Load builds one folder
 * per entity type from the non-locked styles in the source collection, then setfont marks defaults
 * bold and paints red every name that clashes with a target-document style. Each tick change or
 * rename reruns updatebuttons, which rebuilds the selection and enables OK only when something is
 * ticked and no ticked name clashes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using acaux = Autodesk.AutoCAD.Windows;
using SPDS.NET.Language;
using SPDS.NET.Styles;

namespace SPDS.NET.UI {
    public class StyleImportDialog : Form {
        /// <summary>
        /// Source of every style node; node tags hold its style objects, so a rename in the tree
        /// changes these objects in place.
        /// </summary>
        private readonly StyleCollectionClass _allstyles;
        /// <summary>
        /// Only read to detect name clashes, matched by style type and case-insensitive name.
        /// </summary>
        private readonly StyleCollectionClass _docstyles;

        /// <summary>
        /// Indices into il_tv and must follow the key order set in InitializeComponent; folders use
        /// index 0, the tree default.
        /// </summary>
        private const int IMAGE_LOCKED = 2;
        private const int IMAGE_DWG = 3;
        private const int IMAGE_USERDEF = 4;

        private IContainer components;
		private Button button_cancel;
		private Button button_ok;
		private TreeView tv_styles;
		private ImageList il_tv;
		private Button button_find;
		private TextBox tx_find;
		private Button _btnHelp;

		public StyleImportDialog(StyleCollectionClass docstyles, StyleCollectionClass styles) {
			InitializeComponent();
			_docstyles = docstyles;
			_allstyles = styles;
		}

		private void Form_Load(object sender, EventArgs e) {
			LanguageClass l = MainClass.lang;
			Text = MainClass.lang.Styles.UI.ImportDlgName;

			button_ok.Text = MainClass.lang.Common.OK;
			button_cancel.Text = MainClass.lang.Common.Cancel;

			// Folder nodes carry ID -1, which tv_styles_AfterCheck and tv_styles_BeforeLabelEdit
			// use to tell folders from styles.
			var roots = new[] {
				new TreeNodeExtClass(-1, EntityTypeEnum.AxisLine, l.Styles.AxisStyle, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.AxisLineGrid, l.Styles.AxisLineGridStyle, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.AxisArcGrid, l.Styles.AxisArcGridStyle, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.PositionalLeader, l.Styles.PositionalLeader, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.MultiTextLeader, l.Styles.MTextLeader, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.ConstructionMarkLine, l.Styles.ConstructionLineMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.NodalLeader, l.Styles.NodalLeader, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.CrestedLeader, l.Styles.CrestedLeader, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.ChainLeader, l.Styles.ChainLeader, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.NodalSecantLeader, l.Styles.NodalSecantLeader, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.LevelMark, l.Styles.LevelMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.LevelPlanMark, l.Styles.LevelPlanMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.NodeMark, l.Styles.NodeMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.DipKey, l.Styles.DipKey, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.HoleFilling, l.Styles.HoleFilling, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.Section, l.Styles.Section, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.View, l.Styles.View, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.ViewLabel, l.Styles.ViewLabel, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.BoundingForm, l.Styles.BoundingForm, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.Format, l.Styles.Format, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.BasicNotes, l.Styles.BasicInscription, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.TechnicalNotes, l.Styles.TechnicalNotes, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.WeldJoint, l.Styles.WeldJoint, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.WeldLeg, l.Styles.WeldLeg, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.WeldAssembly, l.Styles.WeldAssembly, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.DeadJoint, l.Styles.DeadJoin, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.Breaking, l.Styles.Breaking, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.FragmentMark, l.Styles.FragmentMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.AreaMark, l.Styles.AreaMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.PositionalMark, l.Styles.PositionalMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.AllocationRange, l.Styles.AllocationRange, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.RevisionMark, l.Styles.RevisionMark, 0, TreeItemEnum.Folder),
				new TreeNodeExtClass(-1, EntityTypeEnum.EndMarker, l.Styles.EndMarker, 0, TreeItemEnum.Folder),
			};

			foreach (TreeNodeExtClass root in roots) {
				// Locked styles are filtered out, so GetImgIndex never yields IMAGE_LOCKED here;
				// every style starts ticked.
				var styleItems = _allstyles.Items
					.Where(s => s.StyleType == root.StyleType && !s.Locked)
					.Select(style => new TreeNodeExtClass(
						style.ID, style.StyleType, style.Name, GetImgIndex(style), TreeItemEnum.Style) {
							Checked = true,
							Tag = style,
						})
					.Cast<TreeNode>()
					.ToArray();

				// Types with no importable styles get no folder, so each top-level node has at
				// least one child.
				if (styleItems.Any()) {
					root.Nodes.AddRange(styleItems);
					root.Checked = true;
					tv_styles.Nodes.Add(root);
				}
			}

			// Sorts folders and their styles by text, replacing the order of the roots array.
			tv_styles.Sort();

			tv_styles.ExpandAll();
			setfont();
			updatebuttons();
		}

		private void FindStyle() {
			String str = tx_find.Text.ToLower();
			if (string.IsNullOrEmpty(str))
				return;

			// Flattens the two-level tree in display order, each folder followed by its styles.
			List<TreeNodeExtClass> nodes = new List<TreeNodeExtClass>();
			foreach (TreeNodeExtClass node in tv_styles.Nodes) {
				nodes.Add(node);
				nodes.AddRange(node.Nodes.Cast<TreeNodeExtClass>());
			}

			// find from selected node
			int f0 = 0;
			if (tv_styles.SelectedNode != null) {
				// FindIndex returns -1 when the selection is not in the list, giving f0 = 0 and a
				// search from the top.
				f0 = nodes.FindIndex(i => ReferenceEquals(i, tv_styles.SelectedNode)) + 1;
			}

			// forward through list
			int f1 = -1;
			// For nodes [A, a1, a2, B, b1] with a1 selected, f0 is 2, so a2, B, b1 are tried
			// first, then A and a1 itself on wrap-around.
			for (int i = f0; i < nodes.Count; i++) {
				if (nodes[i].Text.ToLower().Contains(str)) {
					f1 = i;
					break;
				}
			}

			// wrap around from the start of list
			if (f1 == -1) {
				for (int i = 0; i < f0; i++) {
					if (nodes[i].Text.ToLower().Contains(str)) {
						f1 = i;
						break;
					}
				}
			}

			// select matching node
			if (f1 != -1) {
				TreeNodeExtClass n = nodes[f1];
				// A matching folder is replaced by its first matching style; with none, the folder
				// itself is selected and expanded.
				if (n.ItemType == TreeItemEnum.Folder) {
					TreeNodeExtClass n1 = n.Nodes.Cast<TreeNodeExtClass>().FirstOrDefault(i => i.Text.ToLower().Contains(str));
					if (n1 != null) n = n1;
				}

				tv_styles.SelectedNode = n;
				if (n.ItemType == TreeItemEnum.Folder) n.Expand();
				else n.Parent.Expand();
				n.EnsureVisible();
				tv_styles.Focus();
			}
		}

		private void setfont() {
			try {
				// Suspends redraw while many nodes change; the finally block ensures drawing
				// resumes even if a lookup throws.
				tv_styles.BeginUpdate();

				// for all style nodes
				foreach (var node in EnumerateStyleNodes()) {
					// Bold state comes from looking the style up by type and ID in the source
					// collection, not from the node tag.
					setfont(node, _allstyles.IsDefault(_allstyles.GetStyle(node.StyleType, node.StyleId)));
				}
			} finally {
				tv_styles.EndUpdate();
			}
		}

		private IEnumerable<TreeNodeExtClass> EnumerateStyleNodes() {
			return tv_styles.Nodes.Cast<TreeNodeExtClass>()
				.SelectMany(node => node.Nodes.Cast<TreeNodeExtClass>());
		}

		/// <summary>
		/// Builds a new collection on each call from ticked style nodes only; a folder's own tick
		/// is ignored.
		/// </summary>
		public StyleCollectionClass GetSelectedStyles() {
			StyleCollectionClass res = new StyleCollectionClass();

			var items = tv_styles.Nodes.Cast<TreeNodeExtClass>()
				.SelectMany(node => node.Nodes
					.Cast<TreeNodeExtClass>()
					.Where(n => n.Checked)
					.Select(n => n.Tag as BaseStyleClass));

			foreach (var st in items) {
				res.Items.Add(st);

				// Defaults are also registered in Defs, keyed by their style type.
				if (_allstyles.IsDefault(st))
					res.Defs.Add(st.StyleType, st);
			}
			return res;
			
		}

		private void setfont(TreeNodeExtClass node, bool def) {
			node.NodeFont = def ? new Font(tv_styles.Font, FontStyle.Bold) : new Font(tv_styles.Font, FontStyle.Regular);
			// Same clash test as updatebuttons, so a red node always blocks OK while it stays
			// ticked.
			node.ForeColor = _docstyles.Items.Any(i => i.StyleType == node.StyleType && String.Equals(i.Name, ((BaseStyleClass)node.Tag).Name, StringComparison.OrdinalIgnoreCase))
				? Color.Red
				: tv_styles.ForeColor;
		}

		public static int GetImgIndex(BaseStyleClass style) {
			if (style.Locked)
				return IMAGE_LOCKED;
			return style.UserDef ? IMAGE_USERDEF : IMAGE_DWG;
		}

		private void button_ok_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.OK;
			Close();
		}

		private void button_cancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void button_find_Click(object sender, EventArgs e) {
			FindStyle();
		}

		private void tx_find_KeyDown(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.Return)
				FindStyle();
		}

		private void tv_styles_AfterCheck(object sender, TreeViewEventArgs e) {
			// Setting each child's Checked raises AfterCheck again for that child, so
			// updatebuttons runs once per child and once for the folder; children never push state
			// back to the folder.
			if (((TreeNodeExtClass)e.Node).StyleId == -1) {
				// select/deselect corresponding child nodes
				foreach (TreeNode n in e.Node.Nodes) {
					n.Checked = ((TreeNodeExtClass)e.Node).Checked;
				}
			}
			updatebuttons();
		}

		private void updatebuttons() {
			var styles = GetSelectedStyles();
			// For example, a ticked level-mark style "Main" while the document holds a level-mark
			// style "main" keeps OK disabled until it is renamed or unticked.
			button_ok.Enabled = styles.Items.Count > 0 && // styles are selected
				styles.Items.All(style => !_docstyles.Items.Any(i => i.StyleType == style.StyleType && String.Equals(i.Name, style.Name, StringComparison.OrdinalIgnoreCase))); // all item names are unique
		}

		private void tv_styles_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e) {
			// Folder captions are fixed; only style names can be edited.
			e.CancelEdit = ((TreeNodeExtClass)e.Node).StyleId == -1;
		}

		private void tv_styles_AfterLabelEdit(object sender, NodeLabelEditEventArgs e) {
			// Label is null when the edit is abandoned or unchanged; both keep the old name.
			if (String.IsNullOrEmpty(e.Label)) {
				e.CancelEdit = true;
			} else {
				((BaseStyleClass)e.Node.Tag).Name = e.Label;
				setfont((TreeNodeExtClass)e.Node, _allstyles.IsDefault(_allstyles.GetStyle(((TreeNodeExtClass)e.Node).StyleType, ((TreeNodeExtClass)e.Node).StyleId)));
				updatebuttons();
			}
		}

        private void ShowHelp() {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Page_37.htm");
        }

        /// <summary>
        /// Catching F1 here opens help whichever control has focus.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message message, Keys keys) {
            if (keys == Keys.F1) {
                ShowHelp();
                return true;
            }
            return base.ProcessCmdKey(ref message, keys);
        }

        private void _btnHelp_Click(object sender, EventArgs e) {
            ShowHelp();
        }

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout and wiring of the controls; the image keys added here must keep the order the
		/// IMAGE_ constants assume, and cancel also closes via its DialogResult.
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPDS.NET.UI.StyleImportDialog));
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_ok = new System.Windows.Forms.Button();
			this.tv_styles = new System.Windows.Forms.TreeView();
			this.il_tv = new System.Windows.Forms.ImageList(this.components);
			this.button_find = new System.Windows.Forms.Button();
			this.tx_find = new System.Windows.Forms.TextBox();
			this._btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button_cancel
			// 
			this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_cancel.Location = new System.Drawing.Point(396, 638);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(75, 23);
			this.button_cancel.TabIndex = 5;
			this.button_cancel.Text = "cancel";
			this.button_cancel.UseVisualStyleBackColor = true;
			this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
			// 
			// button_ok
			// 
			this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button_ok.Location = new System.Drawing.Point(315, 638);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(75, 23);
			this.button_ok.TabIndex = 4;
			this.button_ok.Text = "ok";
			this.button_ok.UseVisualStyleBackColor = true;
			this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// tv_styles
			// 
			this.tv_styles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tv_styles.CheckBoxes = true;
			this.tv_styles.FullRowSelect = true;
			this.tv_styles.HideSelection = false;
			this.tv_styles.ImageIndex = 0;
			this.tv_styles.ImageList = this.il_tv;
			this.tv_styles.LabelEdit = true;
			this.tv_styles.Location = new System.Drawing.Point(12, 40);
			this.tv_styles.Name = "tv_styles";
			this.tv_styles.SelectedImageIndex = 0;
			this.tv_styles.Size = new System.Drawing.Size(459, 581);
			this.tv_styles.TabIndex = 2;
			this.tv_styles.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tv_styles_BeforeLabelEdit);
			this.tv_styles.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tv_styles_AfterLabelEdit);
			this.tv_styles.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tv_styles_AfterCheck);
			// 
			// il_tv
			// 
			this.il_tv.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("il_tv.ImageStream")));
			this.il_tv.TransparentColor = System.Drawing.Color.Transparent;
			this.il_tv.Images.SetKeyName(0, "folder_0.png");
			this.il_tv.Images.SetKeyName(1, "folder_1.png");
			this.il_tv.Images.SetKeyName(2, "style_locked.png");
			this.il_tv.Images.SetKeyName(3, "style_dwg.png");
			this.il_tv.Images.SetKeyName(4, "style_user.png");
			// 
			// button_find
			// 
			this.button_find.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_find.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.button_find.Image = global::SPDS.NET.Properties.Resources.search_16;
			this.button_find.Location = new System.Drawing.Point(446, 9);
			this.button_find.Name = "button_find";
			this.button_find.Size = new System.Drawing.Size(25, 25);
			this.button_find.TabIndex = 1;
			this.button_find.UseVisualStyleBackColor = true;
			this.button_find.Click += new System.EventHandler(this.button_find_Click);
			// 
			// tx_find
			// 
			this.tx_find.AcceptsReturn = true;
			this.tx_find.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tx_find.Location = new System.Drawing.Point(12, 12);
			this.tx_find.Name = "tx_find";
			this.tx_find.ShortcutsEnabled = false;
			this.tx_find.Size = new System.Drawing.Size(429, 20);
			this.tx_find.TabIndex = 0;
			this.tx_find.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tx_find_KeyDown);
			// 
			// _btnHelp
			// 
			this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
			this._btnHelp.Location = new System.Drawing.Point(12, 638);
			this._btnHelp.Name = "_btnHelp";
			this._btnHelp.Size = new System.Drawing.Size(24, 24);
			this._btnHelp.TabIndex = 3;
			this._btnHelp.UseVisualStyleBackColor = true;
			this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
			// 
			// StyleImportDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 673);
			this.Controls.Add(this._btnHelp);
			this.Controls.Add(this.button_find);
			this.Controls.Add(this.tx_find);
			this.Controls.Add(this.tv_styles);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.button_cancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximumSize = new System.Drawing.Size(500, 800);
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "StyleImportDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "StyleImportDialog";
			this.Load += new System.EventHandler(this.Form_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
