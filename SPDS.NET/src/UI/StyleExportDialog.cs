/*
 * Lets the user pick which of a document's styles to export. The constructor copies the given
 * collection into a private clone. Form_Load lists every unlocked cloned style in a checkable
 * tree, grouped under one folder per style type. After the dialog closes with OK, the caller reads
 * the checked styles through EnumerateSelectedStyles. Checking a folder checks or clears all of
 * its styles, and OK stays enabled only while at least one style is checked. A search box cycles
 * through matching node names, and F1 or the help button opens the help topic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using SPDS.NET.Styles;

namespace SPDS.NET.UI;

public class StyleExportDialog : Form
{
    /// <summary>
    /// These are indexes into il_tv and must match the order of images set up in
    /// InitializeComponent (2 locked, 3 drawing, 4 user).
    /// </summary>
    const int IMAGE_LOCKED = 2;
    const int IMAGE_DWG = 3;
    const int IMAGE_USERDEF = 4;

    /// <summary>
    /// This is a working copy built from clones, so tree nodes and the returned styles refer to
    /// these copies rather than to the passed-in styles.
    /// </summary>
    private readonly StyleCollectionClass _allstyles;
    private readonly StyleCollectionClass _docstyles;

    private System.ComponentModel.IContainer components;
    private Button button_cancel;
    private Button button_ok;
    private TreeView tv_styles;
    private ImageList il_tv;
    private Button button_find;
    private TextBox tx_find;
    private Button _btnHelp;
	 
    public StyleExportDialog(StyleCollectionClass styles)
    {
        InitializeComponent();
        _docstyles = styles;
        _allstyles = new StyleCollectionClass();
        // Each item is cloned so the dialog's objects are separate from the items of the
        // collection passed in.
        _allstyles.Items.AddRange(styles.Items.Select(i => (BaseStyleClass)i.Clone()));
        foreach (var def in styles.Defs)
        {
            // Each Defs entry is remapped to the clone whose ID matches the original's, so
            // defaults point into the copy; if no clone has that ID, Find yields null for that
            // key.
            _allstyles.Defs.Add(def.Key, _allstyles.Items.Find(i => i.ID == def.Value.ID));
        }
    }

    private void Form_Load(object sender, EventArgs e)
    {
		var lang = MainClass.lang;
        Text = MainClass.lang.Styles.UI.ExportDlgName;
        button_ok.Text = MainClass.lang.Common.OK;
        button_cancel.Text = MainClass.lang.Common.Cancel;
		

        // There is one folder per exportable style type. Folders carry StyleId -1, which
        // tv_styles_AfterCheck uses to tell folders from style nodes.
        var nodes = new[]
        {
	        new TreeNodeExtClass(-1, EntityTypeEnum.AxisLine, lang.Styles.AxisStyle, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.AxisLineGrid, lang.Styles.AxisLineGridStyle, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.AxisArcGrid, lang.Styles.AxisArcGridStyle, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.PositionalLeader, lang.Styles.PositionalLeader, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.MultiTextLeader, lang.Styles.MTextLeader, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.ConstructionMarkLine, lang.Styles.ConstructionLineMark, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.NodalLeader, lang.Styles.NodalLeader, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.CrestedLeader, lang.Styles.CrestedLeader, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.ChainLeader, lang.Styles.ChainLeader, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.NodalSecantLeader, lang.Styles.NodalSecantLeader, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.LevelMark, lang.Styles.LevelMark, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.LevelPlanMark, lang.Styles.LevelPlanMark, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.NodeMark, lang.Styles.NodeMark, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.DipKey, lang.Styles.DipKey, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.HoleFilling, lang.Styles.HoleFilling, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.Section, lang.Styles.Section, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.View, lang.Styles.View, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.ViewLabel, lang.Styles.ViewLabel, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.BoundingForm, lang.Styles.BoundingForm, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.Format, lang.Styles.Format, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.BasicNotes, lang.Styles.BasicInscription, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.TechnicalNotes, lang.Styles.TechnicalNotes, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.WeldJoint, lang.Styles.WeldJoint, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.WeldLeg, lang.Styles.WeldLeg, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.WeldAssembly, lang.Styles.WeldAssembly, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.DeadJoint,lang.Styles.DeadJoin, 0, TreeItemEnum.Folder),
            new TreeNodeExtClass(-1, EntityTypeEnum.Breaking, lang.Styles.Breaking, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.FragmentMark, lang.Styles.FragmentMark, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.AreaMark, lang.Styles.AreaMark, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.PositionalMark, lang.Styles.PositionalMark, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.AllocationRange, lang.Styles.AllocationRange, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.RevisionMark, lang.Styles.RevisionMark, 0, TreeItemEnum.Folder),
			new TreeNodeExtClass(-1, EntityTypeEnum.EndMarker,lang.Styles.EndMarker, 0, TreeItemEnum.Folder),
			
        };
        foreach (var root in nodes)
        {
            // Locked styles are left out. Each remaining style starts checked, with its clone
            // stored in Tag for EnumerateSelectedStyles to return.
            var items = _allstyles.Items.Where(s => s.StyleType == root.StyleType && !s.Locked).Select(style => new TreeNodeExtClass(style.ID, style.StyleType, style.Name, GetImgIndex(style), TreeItemEnum.Style)
            {
                Checked = true,
                Tag = style
            }).Cast<TreeNode>().ToArray();
			
			
            // A folder with no unlocked styles of its type is never added, so empty types do not
            // appear in the tree.
            if (items.Any())
            {
                root.Nodes.AddRange(items);
                root.Checked = true;
                tv_styles.Nodes.Add(root);
				
            }
        }
		
        // TreeView.Sort orders folders and their children alphabetically by text, so the order of
        // the array above does not decide the display order.
        tv_styles.Sort();
		
       
        tv_styles.ExpandAll();
        // This runs after the nodes exist, since it walks the style nodes to set their fonts.
        setfont();
    }

    /// <summary>
    /// Case-insensitive search that moves the selection to the next node whose text contains the
    /// search box text, wrapping around to the top. An empty box does nothing.
    /// </summary>
    private void FindStyle()
    {
        var text = tx_find.Text.ToLower();
        if (string.IsNullOrEmpty(text))
            return;

        // формируем список всех узлов
        var ndls = new List<TreeNodeExtClass>();
        // The tree has only two levels, so each folder followed by its children gives the full
        // tree in display order.
        foreach (TreeNodeExtClass nd in tv_styles.Nodes)
        {
            ndls.Add(nd);
            ndls.AddRange(nd.Nodes.Cast<TreeNodeExtClass>());
        }

        // начинаем поиск с узла, следующего за выбранным
        var index = 0;
        // FindIndex returns -1 when the selection is not in the list, which gives index 0 and a
        // search from the start.
        if (tv_styles.SelectedNode != null)
            index = ndls.FindIndex(i => i == tv_styles.SelectedNode) + 1;

        // ищем первый подходящий от текущего элемента
        var i2 = -1;
        for (var j = index; j < ndls.Count; j++)
        {
            if (ndls[j].Text.ToLower().Contains(text))
            {
                i2 = j;
                break;
            }
        }

        // ищем первый подходящий от начала списка
        if (i2 == -1)
        {
            // The wrap-around pass also covers the selected node itself, so a lone match stays
            // selected. Example: with five nodes and the selection at 3, the first pass checks 4
            // and the second checks 0 to 3.
            for (var j = 0; j < index; j++)
            {
                if (ndls[j].Text.ToLower().Contains(text))
                {
                    i2 = j;
                    break;
                }
            }
        }
        // нет подходящих
        if (i2 == -1)
            return;

        var nd2 = ndls[i2];
        // When a folder matches, the search jumps to its first child that also matches; if none
        // does, the folder itself is selected.
        if (nd2.ItemType == TreeItemEnum.Folder)
        {
            // если первый подходящий - корневая нода, то берем первую из её детей
            var nd3 = ((System.Collections.IEnumerable)nd2.Nodes).Cast<TreeNodeExtClass>().FirstOrDefault(i => i.Text.ToLower().Contains(text));
            if (nd3 != null)
                nd2 = nd3;
        }
        tv_styles.SelectedNode = nd2;
        // открываем если корневая
        if (nd2.ItemType == TreeItemEnum.Folder)
            nd2.Expand();
        // открываем корневой
        else
            nd2.Parent.Expand();

        // скролим дерево
        nd2.EnsureVisible();
        // Moves focus from the search box into the tree.
        tv_styles.Focus();
    }

    private void setfont()
    {
        try
        {
            // BeginUpdate and EndUpdate suppress repainting while every style node's font changes,
            // and the finally block makes drawing resume even if a lookup throws.
            tv_styles.BeginUpdate();
            foreach (var ndStyle in EnumerateStyleNodes())
            {
                ndStyle.Text = ndStyle.Text;
                // Bold marks a style that the collection reports as default, looked up by its type
                // and ID.
                setfont(ndStyle, _allstyles.IsDefault(_allstyles.GetStyle(ndStyle.StyleType, ndStyle.StyleId)));
            }
            
            
        }
        finally
        {
            tv_styles.EndUpdate();
        }
    }

   

    /// <summary>
    /// Yields only the second-level style nodes and skips the folders.
    /// </summary>
    private IEnumerable<TreeNodeExtClass> EnumerateStyleNodes()
    {
        return tv_styles.Nodes.Cast<TreeNodeExtClass>().SelectMany(node => node.Nodes.Cast<TreeNodeExtClass>());
    }

    /// <summary>
    /// Returns the cloned styles of the checked style nodes, whatever the folder's own check state.
    /// Callers get copies, not the objects from the collection passed to the constructor.
    /// </summary>
    public IEnumerable<BaseStyleClass> EnumerateSelectedStyles()
    {
        return tv_styles.Nodes.Cast<TreeNodeExtClass>().SelectMany(node => node.Nodes.Cast<TreeNodeExtClass>()
					.Where(n => n.Checked).Select(n => n.Tag as BaseStyleClass));
    }

    void setfont(TreeNodeExtClass node, bool def)
    {
        // Italic marks nodes flagged as modified or new, bold marks defaults, and the two can
        // combine; any other node gets a regular font.
        if (node.IsModified || node.IsNew)
        {
            node.NodeFont = def
                                ? new Font(tv_styles.Font, FontStyle.Bold | FontStyle.Italic)
                                : new Font(tv_styles.Font, FontStyle.Italic);
        }
        else
        {
            node.NodeFont = def
                                ? new Font(tv_styles.Font, FontStyle.Bold)
                                : new Font(tv_styles.Font, FontStyle.Regular);
        }
    }
					

    /// <summary>
    /// Locked takes priority over the user-defined flag, and styles that are not user-defined get
    /// the drawing icon.
    /// </summary>
    public static int GetImgIndex(BaseStyleClass style)
    {
        return style.Locked
                   ? IMAGE_LOCKED
                   : !style.UserDef
                         ? IMAGE_DWG
                         : IMAGE_USERDEF;
    }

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

    private void button_find_Click(object sender, EventArgs e)
    {
        FindStyle();
    }

    private void tx_find_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
            FindStyle();
    }
	
    private void tv_styles_AfterCheck(object sender, TreeViewEventArgs e)
    {
        // Folders were created with StyleId -1. Checking a folder pushes its state to every child;
        // each child raises AfterCheck again but, having a real ID, only refreshes the button.
        if (((TreeNodeExtClass)e.Node).StyleId == -1)
        {
            foreach (TreeNode i in e.Node.Nodes)
                i.Checked = ((TreeNodeExtClass)e.Node).Checked;
        }

        updatebuttons();
    }

    private void updatebuttons()
    {
        // OK is enabled only while at least one style node is checked.
        button_ok.Enabled = EnumerateSelectedStyles().Any();
    }

    private void ShowHelp()
    {
        Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Page_36.htm");
    }

    /// <summary>
    /// F1 is intercepted here so help opens whichever control has focus; returning true marks the
    /// key as handled.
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

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// The cancel button carries DialogResult.Cancel and is the form's CancelButton, so Escape
    /// closes the dialog, while OK sets its result in its click handler. The image names must stay
    /// in the order that the IMAGE_ constants and folder index 0 expect. tx_find accepts Return so
    /// that Enter reaches tx_find_KeyDown.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        var resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleExportDialog));
        button_cancel = new Button();
        button_ok = new Button();
        tv_styles = new TreeView();
        il_tv = new ImageList(components);
        button_find = new Button();
        tx_find = new TextBox();
        _btnHelp = new Button();
        SuspendLayout();

        button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button_cancel.DialogResult = DialogResult.Cancel;
        button_cancel.Location = new Point(396, 638);
        button_cancel.Name = "button_cancel";
        button_cancel.Size = new Size(75, 23);
        button_cancel.TabIndex = 5;
        button_cancel.Text = "cancel";
        button_cancel.UseVisualStyleBackColor = true;
        button_cancel.Click += button_cancel_Click;

        button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        button_ok.Location = new Point(315, 638);
        button_ok.Name = "button_ok";
        button_ok.Size = new Size(75, 23);
        button_ok.TabIndex = 4;
        button_ok.Text = "ok";
        button_ok.UseVisualStyleBackColor = true;
        button_ok.Click += button_ok_Click;

        tv_styles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        tv_styles.CheckBoxes = true;
        tv_styles.FullRowSelect = true;
        tv_styles.HideSelection = false;
        tv_styles.HotTracking = true;
        tv_styles.ImageIndex = 0;
        tv_styles.ImageList = il_tv;
        tv_styles.Location = new Point(12, 40);
        tv_styles.Name = "tv_styles";
        tv_styles.SelectedImageIndex = 0;
        tv_styles.Size = new Size(459, 581);
        tv_styles.TabIndex = 2;
        tv_styles.AfterCheck += tv_styles_AfterCheck;

        il_tv.ImageStream = (ImageListStreamer)resources.GetObject("il_tv.ImageStream");
        il_tv.TransparentColor = Color.Transparent;
        il_tv.Images.SetKeyName(0, "folder_0.png");
        il_tv.Images.SetKeyName(1, "folder_1.png");
        il_tv.Images.SetKeyName(2, "style_locked.png");
        il_tv.Images.SetKeyName(3, "style_dwg.png");
        il_tv.Images.SetKeyName(4, "style_user.png");

        button_find.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        button_find.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
        button_find.Image = SPDS.NET.Properties.Resources.search_16;
        button_find.Location = new Point(446, 9);
        button_find.Name = "button_find";
        button_find.Size = new Size(25, 25);
        button_find.TabIndex = 1;
        button_find.UseVisualStyleBackColor = true;
        button_find.Click += button_find_Click;

        tx_find.AcceptsReturn = true;
        tx_find.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        tx_find.Location = new Point(12, 12);
        tx_find.Name = "tx_find";
        tx_find.ShortcutsEnabled = false;
        tx_find.Size = new Size(429, 20);
        tx_find.TabIndex = 0;
        tx_find.KeyDown += tx_find_KeyDown;

        _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        _btnHelp.Image = SPDS.NET.Properties.Resources.help_16;
        _btnHelp.Location = new Point(12, 637);
        _btnHelp.Name = "_btnHelp";
        _btnHelp.Size = new Size(24, 24);
        _btnHelp.TabIndex = 3;
        _btnHelp.UseVisualStyleBackColor = true;
        _btnHelp.Click += _btnHelp_Click;

        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = button_cancel;
        ClientSize = new Size(484, 673);
        Controls.Add(_btnHelp);
        Controls.Add(button_find);
        Controls.Add(tx_find);
        Controls.Add(tv_styles);
        Controls.Add(button_ok);
        Controls.Add(button_cancel);
        FormBorderStyle = FormBorderStyle.SizableToolWindow;
        MaximumSize = new Size(500, 800);
        MinimumSize = new Size(300, 300);
        Name = "StyleExportDialog";
        ShowInTaskbar = false;
        SizeGripStyle = SizeGripStyle.Show;
        StartPosition = FormStartPosition.CenterParent;
        Text = "StyleExportDialog";
        Load += Form_Load;
        ResumeLayout(false);
        PerformLayout();
    }
}
