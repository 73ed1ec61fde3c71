using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Language;
using SPDS.NET.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Properties;
using CursorHelp = System.Windows.Forms.Cursor;


namespace SPDS.NET.UI
{
    public class StyleManagerDialog : Form
    {
        #region Поля
        private readonly LanguageClass _lang = new LanguageClass();
        private readonly StyleCollectionClass _allstyles = new StyleCollectionClass();
        private readonly List<BaseStyleClass> _delstyles = new List<BaseStyleClass>();
        private readonly Document _doc;
        private readonly Database _db;
        private readonly Transaction _trans;
        private readonly HashSet<long> _usedstyles = new HashSet<long>();
        private BaseStyleClass _currstyle;
        private readonly BaseStyleClass _selectedStyle;
        private bool _findUsedStyles = true;
        private TreeNode _rightClickedNode;

        private const int IMAGE_LOCKED = 2;
        private const int IMAGE_DWG = 3;
        private const int IMAGE_USERDEF = 4;
        #endregion

        public StyleManagerDialog(Document doc, Transaction trans, BaseStyleClass selectedStyle = null)
        {
            // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();
            setui();
            _doc = doc;
            _db = doc.Database;
            _trans = trans;
            _selectedStyle = selectedStyle;
            Loadallstyles();
            updatebuttons();
        }
        
        public static int GetImgIndex(BaseStyleClass style)
        {
            if (style.Locked)
            {
                return IMAGE_LOCKED;
            }
            if (!style.UserDef)
            {
                return IMAGE_DWG;
            }
            return IMAGE_USERDEF;
        }

        #region Методы
        // Установка языковых настроек в интерфейсе
        private void setui()
        {
            // основные эл-ты
            Text = _lang.Styles.UI.DialogText;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;
            button_apply.Text = MainClass.lang.Common.Apply;
            // всплывающие подсказки оформляем
            tsb_newstyle.Text = _lang.Styles.UI.TsNewStyle;
            tsb_deletestyle.Text = _lang.Styles.UI.TsDeleteStyle;
            tsb_bydef.Text = _lang.Styles.UI.TsByDefStyle;
            tsb_import.Text = _lang.Styles.UI.ImportStyles;
            tsb_export.Text = _lang.Styles.UI.ExportStyles;
            tsm_newstyle.Text = _lang.Styles.UI.NewStyle;
            tsm_deletestyle.Text = _lang.Styles.UI.DeleteStyle;
            tsm_bydef.Text = _lang.Styles.UI.ByDefStyle;
        }

        private void setfont()
        {
            try
            {
                tv_styles.BeginUpdate();
                foreach (TreeNodeExtClass node in EnumerateStyleNodes())
                {
                    node.Text = node.Text;
                    setfont(node, _allstyles.IsDefault(_allstyles.GetStyle(node.StyleType, node.StyleId)));
                }
            }
            finally
            {
                tv_styles.EndUpdate();
            }
        }

        private void setfont(TreeNodeExtClass node, bool def)
        {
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

        private void selectstyle()
        {
            if (_selectedStyle == null)
            {
                if (tv_styles.Nodes.Count > 0)
                {
                    tv_styles.SelectedNode = tv_styles.Nodes[0];
                }
                return;
            }
            foreach (TreeNodeExtClass root in tv_styles.Nodes)
            {
                TreeNodeExtClass node = (TreeNodeExtClass) root.Nodes.Cast<object>().FirstOrDefault(i =>
                    ((TreeNodeExtClass) i).StyleType == _selectedStyle.StyleType &&
                    ((TreeNodeExtClass) i).StyleId == _selectedStyle.ID);
                if (node == null)
                {
                    continue;
                }
                node.Expand();
                node.EnsureVisible();
                tv_styles.SelectedNode = node;
                return;
            }
            if (tv_styles.Nodes.Count > 0)
            {
                tv_styles.SelectedNode = tv_styles.Nodes[0];
            }
        }

        /// <summary>
        /// Загрузка списка всех стилей.
        /// </summary>
        private void Loadallstyles()
        {
            StyleCollectionClass styles = MainClass.GetStylesByDoc(null);
            _allstyles.Items.AddRange(styles.Items.Select(i => (BaseStyleClass) i.Clone()));
            foreach (KeyValuePair<EntityTypeEnum, BaseStyleClass> def in styles.Defs)
            {
                _allstyles.Defs.Add(def.Key, _allstyles.Items.Find(i => i.ID == def.Value.ID));
            }
            TreeNodeExtClass[] roots =
            {
                new TreeNodeExtClass(-1L, EntityTypeEnum.AxisLine, _lang.Styles.AxisStyle, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.AxisLineGrid, _lang.Styles.AxisLineGridStyle, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.AxisArcGrid, _lang.Styles.AxisArcGridStyle, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.PositionalLeader, _lang.Styles.PositionalLeader, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.MultiTextLeader, _lang.Styles.MTextLeader, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.ConstructionMarkLine, _lang.Styles.ConstructionLineMark, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.NodalLeader, _lang.Styles.NodalLeader, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.CrestedLeader, _lang.Styles.CrestedLeader, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.ChainLeader, _lang.Styles.ChainLeader, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.NodalSecantLeader, _lang.Styles.NodalSecantLeader, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.LevelMark, _lang.Styles.LevelMark, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.LevelPlanMark, _lang.Styles.LevelPlanMark, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.NodeMark, _lang.Styles.NodeMark, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.DipKey, _lang.Styles.DipKey, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.HoleFilling, _lang.Styles.HoleFilling, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.Section, _lang.Styles.Section, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.View, _lang.Styles.View, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.ViewLabel, _lang.Styles.ViewLabel, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.BoundingForm, _lang.Styles.BoundingForm, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.Format, _lang.Styles.Format, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.BasicNotes, _lang.Styles.BasicInscription, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.TechnicalNotes, _lang.Styles.TechnicalNotes, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.WeldJoint, _lang.Styles.WeldJoint, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.WeldLeg, _lang.Styles.WeldLeg, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.WeldAssembly, _lang.Styles.WeldAssembly, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.DeadJoint, _lang.Styles.DeadJoin, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.Breaking, _lang.Styles.Breaking, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.FragmentMark, _lang.Styles.FragmentMark, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.AreaMark, _lang.Styles.AreaMark, 0, TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.PositionalMark, _lang.Styles.PositionalMark, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.AllocationRange, _lang.Styles.AllocationRange, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.RevisionMark, _lang.Styles.RevisionMark, 0,
                    TreeItemEnum.Folder),
                new TreeNodeExtClass(-1L, EntityTypeEnum.EndMarker, _lang.Styles.EndMarker, 0, TreeItemEnum.Folder)
            };
            foreach (TreeNodeExtClass root in roots)
            {
                foreach (BaseStyleClass style in _allstyles.Items.Where(s => s.StyleType == root.StyleType))
                {
                    switch (style.Locked)
                    {
                        case true when style.StyleType == EntityTypeEnum.AxisLineGrid:
                        {
                            AxisLineGridStyleClass gridStyle = (AxisLineGridStyleClass) style;
                            gridStyle.DimStyleName = ConstantClass.DimStyleName;
                            XDataClass.Styles.WriteStyle(_db, _trans, gridStyle);
                            break;
                        }
                        case true when style.StyleType == EntityTypeEnum.AxisArcGrid:
                        {
                            AxisArcGridStyleClass axisArcGridStyle = (AxisArcGridStyleClass) style;
                            axisArcGridStyle.DimStyleName = ConstantClass.DimStyleName;
                            XDataClass.Styles.WriteStyle(_db, _trans, axisArcGridStyle);
                            break;
                        }
                    }
                    root.Nodes.Add(new TreeNodeExtClass(style.ID, style.StyleType, style.Name, GetImgIndex(style),
                        TreeItemEnum.Style));
                }
                tv_styles.Nodes.Add(root);
            }
            tv_styles.Sort();
            setfont();
            selectstyle();
        }

        /// <summary>
        /// Показать окно со свойствами стиля.
        /// </summary>
        /// <param name="styletype">Тип стиля.</param>
        /// <param name="id">Идентификатор стиля.</param>
        private void Showstyle(EntityTypeEnum styletype, long id)
        {
            BaseStyleClass style = _allstyles.GetStyle(styletype, id);
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(style)["Name"];
            ReadOnlyAttribute attribute =
                (ReadOnlyAttribute) descriptor.Attributes[typeof(ReadOnlyAttribute)];
            FieldInfo isReadOnly = attribute.GetType().GetField("isReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            isReadOnly?.SetValue(attribute, style.Locked);
            pg_style.SelectedObject = style;
        }

        /// <summary>
        /// Удалить стиль из дерева.
        /// </summary>
        /// <param name="style">Стиль для удаления</param>
        /// <returns>Статус выполнения</returns>
        private bool DeleteStyle(BaseStyleClass style)
        {
            if (style.Locked)
            {
                // заблокированный стиль.
                return false;
            }
            for (int i = 0; i < tv_styles.Nodes.Count; i++)
            {
                TreeNodeExtClass root = (TreeNodeExtClass) tv_styles.Nodes[i];
                for (int j = 0; j < root.Nodes.Count; j++)
                {
                    TreeNodeExtClass node = (TreeNodeExtClass) tv_styles.Nodes[i].Nodes[j];
                    if (node.ItemType != TreeItemEnum.Style || node.StyleType != style.StyleType ||
                        node.StyleId != style.ID)
                    {
                        continue;
                    }
                    tv_styles.Nodes[i].Nodes.RemoveAt(j);
                    return true;
                }
            }
            // не удалось найти стиль
            return false;
        }
        #endregion

        #region Обработчики событий
        private void tv_styles_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag == null)
            {
                return;
            }
            string typeinfo = e.Node.Tag.ToString();
            if (typeinfo != "folder")
            {
                return;
            }
            e.Node.ImageIndex = 0;
            e.Node.SelectedImageIndex = 0;
        }

        private void tv_styles_AfterExpand(object sender, TreeViewEventArgs e)
        {
            if (!(e.Node.Tag is string typeinfo) || typeinfo != "folder")
            {
                return;
            }
            e.Node.ImageIndex = 1;
            e.Node.SelectedImageIndex = 1;
        }

        private void tv_styles_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNodeExtClass node = (TreeNodeExtClass) e.Node;
            _currstyle = null;
            switch (node.StyleType)
            {
                case EntityTypeEnum.None:
                    pb_image.Image = null;
                    pg_style.SelectedObject = null;
                    break;
                case EntityTypeEnum.AxisLine:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_SeparateAxis;
                        Showstyle(EntityTypeEnum.AxisLine, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.AxisLineGrid:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_OrthogonalGridPlan;
                        Showstyle(EntityTypeEnum.AxisLineGrid, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.AxisArcGrid:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_PolarGridPlan;
                        Showstyle(EntityTypeEnum.AxisArcGrid, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.PositionalLeader:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_PositionalLeader;
                        Showstyle(EntityTypeEnum.PositionalLeader, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.MultiTextLeader:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_StageLeader;
                        Showstyle(EntityTypeEnum.MultiTextLeader, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.ConstructionMarkLine:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_LineConstructionMark;
                        Showstyle(EntityTypeEnum.ConstructionMarkLine, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.NodalLeader:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_NodalLeader;
                        Showstyle(EntityTypeEnum.NodalLeader, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.CrestedLeader:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_CrestedLeader;
                        Showstyle(EntityTypeEnum.CrestedLeader, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.ChainLeader:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_ChainLeader;
                        Showstyle(EntityTypeEnum.ChainLeader, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.NodalSecantLeader:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_NodalSecantLeader;
                        Showstyle(EntityTypeEnum.NodalSecantLeader, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.LevelMark:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_LevelMark;
                        Showstyle(EntityTypeEnum.LevelMark, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.LevelPlanMark:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_LevelMarkOnPlan;
                        Showstyle(EntityTypeEnum.LevelPlanMark, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.NodeMark:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_NodeMark;
                        Showstyle(EntityTypeEnum.NodeMark, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.DipKey:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_DipMark;
                        Showstyle(EntityTypeEnum.DipKey, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.HoleFilling:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_HoleFilling;
                        Showstyle(EntityTypeEnum.HoleFilling, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.Section:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_Section;
                        Showstyle(EntityTypeEnum.Section, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.View:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_View;
                        Showstyle(EntityTypeEnum.View, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.ViewLabel:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_ViewLabel;
                        Showstyle(EntityTypeEnum.ViewLabel, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.BoundingForm:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_BoundingForm;
                        Showstyle(EntityTypeEnum.BoundingForm, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.Format:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_Format;
                        Showstyle(EntityTypeEnum.Format, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.BasicNotes:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_BasicInscription;
                        Showstyle(EntityTypeEnum.BasicNotes, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.TechnicalNotes:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_Specifications;
                        Showstyle(EntityTypeEnum.TechnicalNotes, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.WeldJoint:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_WeldJoint;
                        Showstyle(EntityTypeEnum.WeldJoint, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.WeldLeg:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_WeldLeg;
                        Showstyle(EntityTypeEnum.WeldLeg, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.WeldAssembly:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_WeldAssembly;
                        Showstyle(EntityTypeEnum.WeldAssembly, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.DeadJoint:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_DeadJoint;
                        Showstyle(EntityTypeEnum.DeadJoint, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.Breaking:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_Breaking;
                        Showstyle(EntityTypeEnum.Breaking, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.FragmentMark:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_FragmentMark;
                        Showstyle(EntityTypeEnum.FragmentMark, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.AreaMark:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_AreaMark;
                        Showstyle(EntityTypeEnum.AreaMark, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.PositionalMark:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_PositionalMark;
                        Showstyle(EntityTypeEnum.PositionalMark, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.AllocationRange:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_AllocationRange;
                        Showstyle(EntityTypeEnum.AllocationRange, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.RevisionMark:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_RevisionMark;
                        Showstyle(EntityTypeEnum.RevisionMark, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
                case EntityTypeEnum.EndMarker:
                    if (node.ItemType == TreeItemEnum.Style)
                    {
                        pb_image.Image = Resources.img_EndMarker;
                        Showstyle(EntityTypeEnum.EndMarker, node.StyleId);
                        _currstyle = _allstyles.GetStyle(node.StyleType, node.StyleId);
                    }
                    else
                    {
                        pb_image.Image = null;
                        pg_style.SelectedObject = null;
                    }
                    break;
            }
            pg_style.Enabled = _currstyle != null && !_currstyle.Locked;
            updatebuttons();
        }

        private void pg_style_PropertyValueChanged(object obj, PropertyValueChangedEventArgs e)
        {
            TreeNodeExtClass node = tv_styles.SelectedNode as TreeNodeExtClass;
            if (node == null || _currstyle == null)
            {
                return;
            }
            if (string.Equals(e.ChangedItem?.PropertyDescriptor?.Name, "Name"))
            {
                if (node.Parent.Nodes.Cast<object>().Any(i => string.Equals(((TreeNodeExtClass)i).Text, _currstyle.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    _currstyle.Name = e.OldValue as string;
                    MessageBox.Show(this, MainClass.lang.Styles.UI.MessNameStyle,
                        MainClass.lang.Styles.UI.DialogText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            node.IsModified = true;
            node.Text = _currstyle.Name;
            setfont(node, _allstyles.IsDefault(_allstyles.GetStyle(node.StyleType, node.StyleId)));
            updatebuttons();
        }

        private void tsb_newstyle_Click(object sender, EventArgs e)
        {
            Document act_dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (!(tv_styles.SelectedNode is TreeNodeExtClass node))
            {
                return;
            }
            if (node.ItemType == TreeItemEnum.Style)
            {
                node = (TreeNodeExtClass) node.Parent;
            }
            TreeNodeExtClass newnode = null;
            SupportClass.CreateDimStyles(act_dwg);
            switch (node.StyleType)
            {
                case EntityTypeEnum.AxisLine:
                    AxisStyleClass axisStyle = new AxisStyleClass
                    {
                        ID = _allstyles.GetNextId(),
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle)
                    };
                    _allstyles.Items.Add(axisStyle);
                    newnode = new TreeNodeExtClass(axisStyle.ID, axisStyle.StyleType, axisStyle.Name,
                        GetImgIndex(axisStyle), TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.AxisLineGrid:
                    AxisLineGridStyleClass axisLineGridStyle = new AxisLineGridStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId(),
                        DimStyleName = ConstantClass.DimStyleName
                    };
                    _allstyles.Items.Add(axisLineGridStyle);
                    int img = GetImgIndex(axisLineGridStyle);
                    newnode = new TreeNodeExtClass(axisLineGridStyle.ID, axisLineGridStyle.StyleType,
                        axisLineGridStyle.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.AxisArcGrid:
                    AxisArcGridStyleClass axisArcGridStyle = new AxisArcGridStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId(),
                        DimStyleName = ConstantClass.DimStyleName
                    };
                    _allstyles.Items.Add(axisArcGridStyle);
                    img = GetImgIndex(axisArcGridStyle);
                    newnode = new TreeNodeExtClass(axisArcGridStyle.ID, axisArcGridStyle.StyleType,
                        axisArcGridStyle.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.PositionalLeader:
                    PositionalLeaderStyleClass posLeader = new PositionalLeaderStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(posLeader);
                    img = GetImgIndex(posLeader);
                    newnode = new TreeNodeExtClass(posLeader.ID, posLeader.StyleType, posLeader.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.MultiTextLeader:
                    MultiTextLeaderStyleClass multiLeader = new MultiTextLeaderStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(multiLeader);
                    img = GetImgIndex(multiLeader);
                    newnode = new TreeNodeExtClass(multiLeader.ID, multiLeader.StyleType, multiLeader.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.ConstructionMarkLine:
                    ConstructionLineMarkStyleClass conMarkLine = new ConstructionLineMarkStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(conMarkLine);
                    img = GetImgIndex(conMarkLine);
                    newnode = new TreeNodeExtClass(conMarkLine.ID, conMarkLine.StyleType, conMarkLine.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.NodalLeader:
                    NodalLeaderStyleClass nodalLeader = new NodalLeaderStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(nodalLeader);
                    img = GetImgIndex(nodalLeader);
                    newnode = new TreeNodeExtClass(nodalLeader.ID, nodalLeader.StyleType, nodalLeader.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.CrestedLeader:
                    CrestedLeaderStyleClass crestedLeader = new CrestedLeaderStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(crestedLeader);
                    img = GetImgIndex(crestedLeader);
                    newnode = new TreeNodeExtClass(crestedLeader.ID, crestedLeader.StyleType, crestedLeader.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.ChainLeader:
                    ChainLeaderStyleClass chainLeader = new ChainLeaderStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(chainLeader);
                    img = GetImgIndex(chainLeader);
                    newnode = new TreeNodeExtClass(chainLeader.ID, chainLeader.StyleType, chainLeader.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.NodalSecantLeader:
                    NodalSecantLeaderStyleClass nodalSecantLeader = new NodalSecantLeaderStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(nodalSecantLeader);
                    img = GetImgIndex(nodalSecantLeader);
                    newnode = new TreeNodeExtClass(nodalSecantLeader.ID, nodalSecantLeader.StyleType,
                        nodalSecantLeader.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.LevelMark:
                    LevelMarkStyleClass levelMarkStyleClass = new LevelMarkStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(levelMarkStyleClass);
                    img = GetImgIndex(levelMarkStyleClass);
                    newnode = new TreeNodeExtClass(levelMarkStyleClass.ID, levelMarkStyleClass.StyleType,
                        levelMarkStyleClass.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.LevelPlanMark:
                    LevelPlanMarkStyleClass levelPlanMarkStyle = new LevelPlanMarkStyleClass
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(levelPlanMarkStyle);
                    img = GetImgIndex(levelPlanMarkStyle);
                    newnode = new TreeNodeExtClass(levelPlanMarkStyle.ID, levelPlanMarkStyle.StyleType,
                        levelPlanMarkStyle.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.NodeMark:
                    NodeMarkStyleClass nodeMarkStyle = new NodeMarkStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(nodeMarkStyle);
                    img = GetImgIndex(nodeMarkStyle);
                    newnode = new TreeNodeExtClass(nodeMarkStyle.ID, nodeMarkStyle.StyleType, nodeMarkStyle.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.DipKey:
                    DipKeyStyleClass dipKeyStyle = new DipKeyStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(dipKeyStyle);
                    img = GetImgIndex(dipKeyStyle);
                    newnode = new TreeNodeExtClass(dipKeyStyle.ID, dipKeyStyle.StyleType, dipKeyStyle.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.HoleFilling:
                    HoleFillingStyleClass holeFillingStyle = new HoleFillingStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(holeFillingStyle);
                    img = GetImgIndex(holeFillingStyle);
                    newnode = new TreeNodeExtClass(holeFillingStyle.ID, holeFillingStyle.StyleType,
                        holeFillingStyle.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.Section:
                    SectionStyleClass sectionStyle = new SectionStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(sectionStyle);
                    img = GetImgIndex(sectionStyle);
                    newnode = new TreeNodeExtClass(sectionStyle.ID, sectionStyle.StyleType, sectionStyle.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.View:
                    ViewStyleClass viewStyle = new ViewStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(viewStyle);
                    img = GetImgIndex(viewStyle);
                    newnode = new TreeNodeExtClass(viewStyle.ID, viewStyle.StyleType, viewStyle.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.ViewLabel:
                    ViewLabelStyleClass viewLabel = new ViewLabelStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(viewLabel);
                    img = GetImgIndex(viewLabel);
                    newnode = new TreeNodeExtClass(viewLabel.ID, viewLabel.StyleType, viewLabel.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.BoundingForm:
                    BoundingFormStyleClass boundingForm = new BoundingFormStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(boundingForm);
                    img = GetImgIndex(boundingForm);
                    newnode = new TreeNodeExtClass(boundingForm.ID, boundingForm.StyleType, boundingForm.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.Format:
                    FormatStyleClass formatStyle = new FormatStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(formatStyle);
                    img = GetImgIndex(formatStyle);
                    newnode = new TreeNodeExtClass(formatStyle.ID, formatStyle.StyleType, formatStyle.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.BasicNotes:
                    BasicInscriptionStyleClass basicNote = new BasicInscriptionStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(basicNote);
                    img = GetImgIndex(basicNote);
                    newnode = new TreeNodeExtClass(basicNote.ID, basicNote.StyleType, basicNote.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.TechnicalNotes:
                    TechnicalNotesStyleClass technicNote = new TechnicalNotesStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(technicNote);
                    img = GetImgIndex(technicNote);
                    newnode = new TreeNodeExtClass(technicNote.ID, technicNote.StyleType, technicNote.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.WeldJoint:
                    WeldJointStyleClass weldJoint = new WeldJointStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(weldJoint);
                    img = GetImgIndex(weldJoint);
                    newnode = new TreeNodeExtClass(weldJoint.ID, weldJoint.StyleType, weldJoint.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.WeldLeg:
                    WeldLegStyleClass weldLeg = new WeldLegStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(weldLeg);
                    img = GetImgIndex(weldLeg);
                    newnode = new TreeNodeExtClass(weldLeg.ID, weldLeg.StyleType, weldLeg.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.WeldAssembly:
                    WeldAssemblyStyleClass weldAssemblyStyle = new WeldAssemblyStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(weldAssemblyStyle);
                    img = GetImgIndex(weldAssemblyStyle);
                    newnode = new TreeNodeExtClass(weldAssemblyStyle.ID, weldAssemblyStyle.StyleType,
                        weldAssemblyStyle.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.DeadJoint:
                    DeadJointStyleClass deadJoint = new DeadJointStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(deadJoint);
                    img = GetImgIndex(deadJoint);
                    newnode = new TreeNodeExtClass(deadJoint.ID, deadJoint.StyleType, deadJoint.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.Breaking:
                    BreakStyleClass breakStyle = new BreakStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(breakStyle);
                    img = GetImgIndex(breakStyle);
                    newnode = new TreeNodeExtClass(breakStyle.ID, breakStyle.StyleType, breakStyle.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.FragmentMark:
                    FragmentMarkStyleClass fragmentMarkStyle = new FragmentMarkStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(fragmentMarkStyle);
                    img = GetImgIndex(fragmentMarkStyle);
                    newnode = new TreeNodeExtClass(fragmentMarkStyle.ID, fragmentMarkStyle.StyleType,
                        fragmentMarkStyle.Name, img, TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.AreaMark:
                    AreaMarkerStyleClass areaMarkStyle = new AreaMarkerStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(areaMarkStyle);
                    img = GetImgIndex(areaMarkStyle);
                    newnode = new TreeNodeExtClass(areaMarkStyle.ID, areaMarkStyle.StyleType, areaMarkStyle.Name, img,
                        TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.PositionalMark:
                    PositionalMarkStyleClass positionalMarkStyle = new PositionalMarkStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(positionalMarkStyle);
                    newnode = new TreeNodeExtClass(positionalMarkStyle.ID, positionalMarkStyle.StyleType,
                        positionalMarkStyle.Name, GetImgIndex(positionalMarkStyle), TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.AllocationRange:
                    AllocationRangeStyleClass allocationStyle = new AllocationRangeStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(allocationStyle);
                    newnode = new TreeNodeExtClass(allocationStyle.ID, allocationStyle.StyleType, allocationStyle.Name,
                        GetImgIndex(allocationStyle), TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.RevisionMark:
                    RevisionMarkStyleClass revisionMarkStyle = new RevisionMarkStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(revisionMarkStyle);
                    newnode = new TreeNodeExtClass(revisionMarkStyle.ID, revisionMarkStyle.StyleType,
                        revisionMarkStyle.Name, GetImgIndex(revisionMarkStyle), TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
                case EntityTypeEnum.EndMarker:
                    EndMarkerStyleClass endMarkerStyle = new EndMarkerStyleClass()
                    {
                        Name = _allstyles.GetFreeName(node.StyleType, MainClass.lang.Styles.NewStyle),
                        ID = _allstyles.GetNextId()
                    };
                    _allstyles.Items.Add(endMarkerStyle);
                    newnode = new TreeNodeExtClass(endMarkerStyle.ID, endMarkerStyle.StyleType, endMarkerStyle.Name,
                        GetImgIndex(endMarkerStyle), TreeItemEnum.Style) {IsNew = true};
                    node.Nodes.Add(newnode);
                    break;
            }// end switch
            if (newnode != null)
            {
                tv_styles.SelectedNode = newnode;
                newnode.EnsureVisible();
            }
            updatebuttons();
        }

        private void tsb_deletestyle_Click(object sender, EventArgs e)
        {
            BaseStyleClass style = _currstyle;
            if (style == null || style.Locked)
            {
                return;
            }
            if (_allstyles.IsDefault(style))
            {
                MessageBox.Show(this, MainClass.lang.Styles.UI.MessCurStyleDef, MainClass.lang.Styles.UI.DialogText,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (_findUsedStyles)
            {
                CursorHelp currentCursor = CursorHelp.Current;
                try
                {
                    CursorHelp.Current = Cursors.WaitCursor;
                    HashSet<RXClass> acceptableTypes = new HashSet<RXClass>
                    {
                        RXObject.GetClass(typeof(Polyline)),
                        RXObject.GetClass(typeof(Circle))
                    };
                    List<long> idsToDelete = new List<long>();
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    using (OpenCloseTransaction tr = doc.TransactionManager.StartOpenCloseTransaction())
                    {
                        BlockTableRecord msTableRecord =
                            (BlockTableRecord) tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForRead);
                        List<ObjectId> ids = msTableRecord.Cast<ObjectId>().Where(id => acceptableTypes.Contains(id.ObjectClass)).ToList();
                        foreach (ObjectId id in ids)
                        {
                            Entity entity = tr.GetObject(id, OpenMode.ForRead, false, true) as Entity;
                            XDataTypeEnum xtype = XDataClass.GetXDataType(entity);
                            string[] xdata;
                            switch (xtype)
                            {  // выделение по линиям осей
                                case XDataTypeEnum.AxisLine:
                                {
                                    xdata = XDataClass.XDataRead<AxisLineClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata));
                                    break;
                                }
                                case XDataTypeEnum.AxisArc:
                                {
                                    xdata = XDataClass.XDataRead<AxisArcClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata));
                                    break;
                                }
                                case XDataTypeEnum.AxisLineGrid:
                                {
                                    xdata = XDataClass.XDataRead<AxisLineGridClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata));
                                    break;
                                }
                                case XDataTypeEnum.AxisArcGrid:
                                {
                                    xdata = XDataClass.XDataRead<AxisArcGridClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata));
                                    break;
                                }
                            }
                            if (xtype == XDataTypeEnum.BoundingForm) // контур видимости
                            {
                                xdata = XDataClass.XDataRead<BoundingFormClass>(id);
                                idsToDelete.AddRange(GetStyleId(xtype, xdata));
                            }
                            string[] xdata1;
                            switch (xtype)
                            {
                                case XDataTypeEnum.PositionalLeader: // позиционная выноска
                                    xdata1 = XDataClass.XDataRead<PositionalLeaderClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata1));
                                    break;
                                case XDataTypeEnum.MultiTextLeader: // многострочная выноска
                                    xdata1 = XDataClass.XDataRead<MultiTextLeaderClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata1));
                                    break;
                                case XDataTypeEnum.ConstructionLine: // линия конструктива на оси
                                    xdata1 = XDataClass.XDataRead<ConstructionMarkLineClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata1));
                                    break;
                                case XDataTypeEnum.NodalLeader: // узловая выноска
                                    xdata1 = XDataClass.XDataRead<NodalLeaderClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata1));
                                    break;
                                case XDataTypeEnum.CrestedLeader: // выноска для отмостки
                                    xdata1 = XDataClass.XDataRead<CrestedLeaderClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata1));
                                    break;
                                case XDataTypeEnum.ChainLeader: // координатная цепочка
                                    xdata1 = XDataClass.XDataRead<ChainLeaderClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata1));
                                    break;
                                case XDataTypeEnum.NodalSecantLeader: // секущая выноска
                                    xdata1 = XDataClass.XDataRead<NodalSecantLeaderClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata1));
                                    break;
                            }
                            string[] xdata3;
                            switch (xtype)
                            {
                                case XDataTypeEnum.LevelMark: // отметка уровня
                                    xdata3 = XDataClass.XDataRead<LevelMarkClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata3));
                                    break;
                                case XDataTypeEnum.LevelPlanMark: // отметка уровня на плане
                                    xdata3 = XDataClass.XDataRead<LevelPlanMarkerClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata3));
                                    break;
#if DEBUG
                                default:
                                    break;
#endif
                            }
                            string[] xdata2;
                            switch (xtype)
                            {
                                case XDataTypeEnum.NodeMark: // отметка характерной точки трубопровода
                                    xdata2 = XDataClass.XDataRead<NodeMarkClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.DipKey: // отметка уклона трубопровода
                                    xdata2 = XDataClass.XDataRead<DipKeyClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.HoleFilling: // заполнение отверстия
                                    xdata2 = XDataClass.XDataRead<HoleFillingClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.FragmentMark: // маркировка фрагмента
                                    xdata2 = XDataClass.XDataRead<FragmentMarkClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.AreaMark: // маркер помещения
                                    xdata2 = XDataClass.XDataRead<AreaMarkerClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.PositionalMark: // позиционная отметка
                                    xdata2 = XDataClass.XDataRead<PositionalMarkClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.AllocationRange: // указатель раздела
                                    xdata2 = XDataClass.XDataRead<AllocationRangeClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.RevisionMark: // отметка редакции
                                    xdata2 = XDataClass.XDataRead<RevisionMarkClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
                                case XDataTypeEnum.EndMarker: // завершающий маркер
                                    xdata2 = XDataClass.XDataRead<EndMarkerClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata2));
                                    break;
#if DEBUG
                                default:
                                    break;
#endif
                            }
                            string[] xdata4;
                            switch (xtype)
                            {
                                case XDataTypeEnum.Section: // сечение
                                    xdata4 = XDataClass.XDataRead<SectionClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata4));
                                    break;
                                case XDataTypeEnum.View: // связь с видом
                                    xdata4 = XDataClass.XDataRead<ViewClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata4));
                                    break;
                                case XDataTypeEnum.ViewLabel: // маркер вида
                                    xdata4 = XDataClass.XDataRead<ViewLabelClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xdata4));
                                    break;
#if DEBUG
                                default:
                                    break;
#endif
                            }
                            string[] xd;
                            switch (xtype)
                            {
                                case XDataTypeEnum.WeldJoint: // сварной шов
                                    xd = XDataClass.XDataRead<WeldJointClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xd));
                                    break;
                                case XDataTypeEnum.WeldLeg: // катет сварного шва
                                    xd = XDataClass.XDataRead<WeldLegClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xd));
                                    break;
                                case XDataTypeEnum.WeldAssembly: // монтажная марка
                                    xd = XDataClass.XDataRead<WeldAssemblyClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xd));
                                    break;
                                case XDataTypeEnum.DeadJoint: // участок-заглушка
                                    xd = XDataClass.XDataRead<DeadJointClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xd));
                                    break;
                                case XDataTypeEnum.Breaking: // разрыв изображения
                                    xd = XDataClass.XDataRead<BreakClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xd));
                                    break;
                                case XDataTypeEnum.Format: // рамка
                                    xd = XDataClass.XDataRead<FormatClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xd));
                                    break;
                                case XDataTypeEnum.BasicInscription: // основная надпись
                                    xd = XDataClass.XDataRead<BasicNotesClass>(id);
                                    idsToDelete.AddRange(GetStyleId(xtype, xd));
                                    break;
#if DEBUG
                                default:
                                    break;
#endif
                            }// end switch
                        }// next entity
                        tr.Commit();
                    }// end using transaction
                    // отфильтровать
                    foreach (long id in idsToDelete.Where(id => !_usedstyles.Contains(id)))
                    {
                        _usedstyles.Add(id);
                    }
                    _findUsedStyles = false;
                }
                finally
                {
                    CursorHelp.Current = currentCursor;
                }
            } // if

            if (_usedstyles.Contains(style.ID))
            {
                MessageBox.Show(this, MainClass.lang.Styles.UI.MessUsedStyle, MainClass.lang.Styles.UI.DialogText,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (MessageBox.Show(this, string.Format(MainClass.lang.Styles.UI.MessDelCurStyle, style.Name),
                MainClass.lang.Styles.UI.DialogText, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
            {
                return;
            }
            if (!DeleteStyle(style))
            {
                return;
            }
            _allstyles.DeleteStyle(style); // удаление из списка всех стилей.
            _delstyles.Add(style); // добавляем в список удаляемых стилей
            updatebuttons();
        }
        private long GetStyleId(List<string> xdata, string key)
        {
            int index = xdata.FindIndex(i => i.StartsWith(key));
            if (index == -1)
            {
                return -1;
            }
            string styleId = xdata[index];
            return Convert.ToInt64(styleId.Substring(key.Length, styleId.Length - key.Length), CultureInfo.InvariantCulture);
        }

        private List<long> GetStyleId(XDataTypeEnum xtype, string[] xdata)
        {
            List<long> result = new List<long>();
            if (xdata == null)
            {
                return result;
            }
            List<string> xd = xdata.ToList();
            switch (xtype)
            {
                case XDataTypeEnum.AxisLine:
                case XDataTypeEnum.AxisArc:
                    result.Add(GetStyleId(xd, "si"));
                    break;
                case XDataTypeEnum.AxisLineGrid:
                {
                    string[] values = xdata[0].Split('|');
                    if (values.Length > 1)
                    {
                        result.Add(GetStyleId(xd, "sti"));
                        result.Add(GetStyleId(xd, "asi"));
                    }
                    break;
                }
                case XDataTypeEnum.AxisArcGrid:
                {
                    string[] values = xdata[0].Split('|');
                    if (values.Length > 1)
                    {
                        result.Add(GetStyleId(xd, "sti"));
                        result.Add(GetStyleId(xd, "asi"));
                    }
                    break;
                }
            }
            if (xtype == XDataTypeEnum.BoundingForm)
            {
                result.Add(GetStyleId(xd, "si"));
            }
            switch (xtype)
            {
                case XDataTypeEnum.PositionalLeader:
                case XDataTypeEnum.MultiTextLeader:
                case XDataTypeEnum.ConstructionLine:
                case XDataTypeEnum.NodalLeader:
                case XDataTypeEnum.CrestedLeader:
                case XDataTypeEnum.ChainLeader:
                case XDataTypeEnum.NodalSecantLeader:
                    result.Add(GetStyleId(xd, "si"));
                    break;
#if DEBUG
                default:
                    break;
#endif
            }
            switch (xtype)
            {
                case XDataTypeEnum.LevelMark:
                case XDataTypeEnum.LevelPlanMark:
                    result.Add(GetStyleId(xd, "si"));
                    break;
            }
            switch (xtype)
            {
                case XDataTypeEnum.NodeMark:
                case XDataTypeEnum.DipKey:
                case XDataTypeEnum.HoleFilling:
                case XDataTypeEnum.FragmentMark:
                case XDataTypeEnum.AreaMark:
                case XDataTypeEnum.PositionalMark:
                case XDataTypeEnum.AllocationRange:
                case XDataTypeEnum.RevisionMark:
                case XDataTypeEnum.EndMarker:
                    result.Add(GetStyleId(xd, "si"));
                    break;
            }
            switch (xtype)
            {
                case XDataTypeEnum.Section:
                case XDataTypeEnum.View:
                case XDataTypeEnum.ViewLabel:
                    result.Add(GetStyleId(xd, "si"));
                    break;
            }
            switch (xtype)
            {
                case XDataTypeEnum.WeldJoint:
                case XDataTypeEnum.WeldLeg:
                case XDataTypeEnum.WeldAssembly:
                    result.Add(GetStyleId(xd, "si"));
                    break;
            }
            if (xtype == XDataTypeEnum.Breaking)
            {
                result.Add(GetStyleId(xd, "si"));
            }
            if (xtype == XDataTypeEnum.DeadJoint)
            {
                result.Add(GetStyleId(xd, "si"));
            }
            switch (xtype)
            {
                case XDataTypeEnum.Format:
                case XDataTypeEnum.BasicInscription:
                    result.Add(GetStyleId(xd, "si"));
                    break;
            }
            return result.Where(i => i != -1).ToList();
        }

        private void tsb_import_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFile = new OpenFileDialog
            {
                Filter = MainClass.lang.Styles.UI.SaveFilter,
                CheckFileExists = true
            })
            {
                if (openFile.ShowDialog() != DialogResult.OK) return;
                StyleCollectionClass importedStyles = new StyleCollectionClass();
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    ValidationType = ValidationType.None,
                    IgnoreComments = true,
                    MaxCharactersInDocument = 512000,
                    MaxCharactersFromEntities = 0,
                    CloseInput = true
                };
                using (XmlReader reader = XmlReader.Create(new FileStream(openFile.FileName, FileMode.Open,
                    FileAccess.Read), settings))
                {
                    StyleXMLCollectionClass styleXml = new StyleXMLCollectionClass(reader);
                    foreach (BaseStyleClass style in styleXml.Styles)
                    {
                        importedStyles.Items.Add(style);
                        if (styleXml.Defs.Any(i => i.StyleType == style.StyleType && i.ID == style.ID))
                        {
                            importedStyles.Defs.Add(style.StyleType, style);
                        }
                    }
                }
                using (StyleImportDialog importDialog = new StyleImportDialog(_allstyles, importedStyles))
                {
                    if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(importDialog) != DialogResult.OK) return;
                    StyleCollectionClass filteredStyles = importDialog.GetSelectedStyles();
                    foreach (BaseStyleClass style in filteredStyles.Items)
                    {
                        style.ID = _allstyles.GetNextId();
                        _allstyles.Items.Add(style);
                    }
                    foreach (KeyValuePair<EntityTypeEnum, BaseStyleClass> def in filteredStyles.Defs)
                    {
                        _allstyles.SetDefault(def.Value);
                    }
                    tv_styles.BeginUpdate();
                    List<TreeNodeExtClass> roots = tv_styles.Nodes.Cast<object>().Select(i => (TreeNodeExtClass) i)
                        .Where(i => i.StyleId == -1).ToList();
                    foreach (TreeNodeExtClass root in roots)
                    {
                        TreeNode[] nodes = filteredStyles.Items.Where(i => i.StyleType == root.StyleType).Select(style =>
                            new TreeNodeExtClass(style.ID, style.StyleType, style.Name, GetImgIndex(style),
                                TreeItemEnum.Style) {IsNew = true}).Cast<TreeNode>().ToArray();
                        if (nodes.Length <= 0) continue;
                        root.Nodes.AddRange(nodes);
                        root.Expand();
                    }
                    tv_styles.EndUpdate();
                    setfont();
                    updatebuttons();
                }
            }
        }

        private void tsb_bydef_Click(object sender, EventArgs e)
        {
            SetStyleDefault(_currstyle);
        }

        private void SetStyleDefault(BaseStyleClass style)
        {
            if (_allstyles.IsDefault(style))
            {
                return;
            }
            TreeNodeExtClass node = EnumerateStyleNodes().FirstOrDefault(i =>
                i.StyleType == style.StyleType && i.StyleId == style.ID);
            if (node == null)
            {
                return;
            }
            _allstyles.SetDefault(style);
            node.IsModified = true;
            setfont();
            updatebuttons();
        }

        #region TreeView Контекстные меню
        private void tsm_newstyle_Click(object sender, EventArgs e)
        {
            tsb_newstyle_Click(null, null);
        }

        private void tsm_deletestyle_Click(object sender, EventArgs e)
        {
            tsb_deletestyle_Click(null, null);
        }

        private void tsm_bydef_Click(object sender, EventArgs e)
        {
            tsb_bydef_Click(null, null);
        }
        #endregion

        private void cm_styles_Opening(object sender, CancelEventArgs e)
        {
            TreeNodeExtClass selectedNode = tv_styles.SelectedNode as TreeNodeExtClass;
            if (selectedNode == null)
            {
                e.Cancel = true;
                return;
            }
            if (selectedNode != (TreeNodeExtClass)_rightClickedNode)
            {
                tv_styles.SelectedNode = _rightClickedNode;
            }
            updatebuttons();
        }

        /// <summary>
        /// Сохранить стиль указанный в узле treeView.
        /// </summary>
        /// <param name="node">Узел.</param>
        private void save(TreeNodeExtClass node)
        {
            if (node == null || node.ItemType != TreeItemEnum.Style) // не стиль
            {
                return;
            }
            BaseStyleClass style = _allstyles.Items.FirstOrDefault(i =>
                i.StyleType == node.StyleType && i.ID == node.StyleId);
            if (style == null)
            {
                return;
            }
            StyleCollectionClass styleInDwg = MainClass.GetStylesByDoc(null);
            styleInDwg.AddOrUpdate(style);
            switch (style.StyleType)
            {
                case EntityTypeEnum.AxisLine:
                    XDataClass.Styles.WriteStyle(_db, _trans, (AxisStyleClass)style);
                    break;
                case EntityTypeEnum.AxisLineGrid:
                    XDataClass.Styles.WriteStyle(_db, _trans, (AxisLineGridStyleClass)style);
                    break;
                case EntityTypeEnum.AxisArcGrid:
                    XDataClass.Styles.WriteStyle(_db, _trans, (AxisArcGridStyleClass)style);
                    break;
                case EntityTypeEnum.PositionalLeader:
                    XDataClass.Styles.WriteStyle(_db, _trans, (PositionalLeaderStyleClass)style);
                    break;
                case EntityTypeEnum.MultiTextLeader:
                    XDataClass.Styles.WriteStyle(_db, _trans, (MultiTextLeaderStyleClass)style);
                    break;
                case EntityTypeEnum.ConstructionMarkLine:
                    XDataClass.Styles.WriteStyle(_db, _trans, (ConstructionLineMarkStyleClass)style);
                    break;
                case EntityTypeEnum.NodalLeader:
                    XDataClass.Styles.WriteStyle(_db, _trans, (NodalLeaderStyleClass)style);
                    break;
                case EntityTypeEnum.CrestedLeader:
                    XDataClass.Styles.WriteStyle(_db, _trans, (CrestedLeaderStyleClass)style);
                    break;
                case EntityTypeEnum.ChainLeader:
                    XDataClass.Styles.WriteStyle(_db, _trans, (ChainLeaderStyleClass)style);
                    break;
                case EntityTypeEnum.NodalSecantLeader:
                    XDataClass.Styles.WriteStyle(_db, _trans, (NodalSecantLeaderStyleClass) style);
                    break;
                case EntityTypeEnum.LevelMark:
                    XDataClass.Styles.WriteStyle(_db, _trans, (LevelMarkStyleClass)style);
                    break;
                case EntityTypeEnum.LevelPlanMark:
                    XDataClass.Styles.WriteStyle(_db, _trans, (LevelPlanMarkStyleClass)style);
                    break;
                case EntityTypeEnum.NodeMark:
                    XDataClass.Styles.WriteStyle(_db, _trans, (NodeMarkStyleClass) style);
                    break;
                case EntityTypeEnum.DipKey:
                    XDataClass.Styles.WriteStyle(_db, _trans, (DipKeyStyleClass) style);
                    break;
                case EntityTypeEnum.HoleFilling:
                    XDataClass.Styles.WriteStyle(_db, _trans, (HoleFillingStyleClass) style);
                    break;
                case EntityTypeEnum.Section:
                    XDataClass.Styles.WriteStyle(_db, _trans, (SectionStyleClass)style);
                    break;
                case EntityTypeEnum.View:
                    XDataClass.Styles.WriteStyle(_db, _trans, (ViewStyleClass)style);
                    break;
                case EntityTypeEnum.ViewLabel:
                    XDataClass.Styles.WriteStyle(_db, _trans, (ViewLabelStyleClass) style);
                    break;
                case EntityTypeEnum.BoundingForm:
                    XDataClass.Styles.WriteStyle(_db, _trans, (BoundingFormStyleClass)style);
                    break;
                case EntityTypeEnum.Format:
                    XDataClass.Styles.WriteStyle(_db, _trans, (FormatStyleClass)style);
                    break;
                case EntityTypeEnum.BasicNotes:
                    XDataClass.Styles.WriteStyle(_db, _trans, (BasicInscriptionStyleClass)style);
                    break;
                case EntityTypeEnum.TechnicalNotes:
                    XDataClass.Styles.WriteStyle(_db, _trans, (TechnicalNotesStyleClass)style);
                    break;
                case EntityTypeEnum.WeldJoint:
                    XDataClass.Styles.WriteStyle(_db, _trans, (WeldJointStyleClass) style);
                    break;
                case EntityTypeEnum.WeldLeg:
                    XDataClass.Styles.WriteStyle(_db, _trans, (WeldLegStyleClass) style);
                    break;
                case EntityTypeEnum.WeldAssembly:
                    XDataClass.Styles.WriteStyle(_db, _trans, (WeldAssemblyStyleClass) style);
                    break;
                case EntityTypeEnum.DeadJoint:
                    XDataClass.Styles.WriteStyle(_db, _trans, (DeadJointStyleClass)style);
                    break;
                case EntityTypeEnum.Breaking:
                    XDataClass.Styles.WriteStyle(_db, _trans, (BreakStyleClass)style);
                    break;
                case EntityTypeEnum.FragmentMark:
                    XDataClass.Styles.WriteStyle(_db, _trans, (FragmentMarkStyleClass)style);
                    break;
                case EntityTypeEnum.AreaMark:
                    XDataClass.Styles.WriteStyle(_db, _trans, (AreaMarkerStyleClass)style);
                    break;
                case EntityTypeEnum.PositionalMark:
                    XDataClass.Styles.WriteStyle(_db, _trans, (PositionalMarkStyleClass)style);
                    break;
                case EntityTypeEnum.AllocationRange:
                    XDataClass.Styles.WriteStyle(_db, _trans, (AllocationRangeStyleClass)style);
                    break;
                case EntityTypeEnum.RevisionMark:
                    XDataClass.Styles.WriteStyle(_db, _trans, (RevisionMarkStyleClass)style);
                    break;
                case EntityTypeEnum.EndMarker:
                    XDataClass.Styles.WriteStyle(_db, _trans, (EndMarkerStyleClass)style);
                    break;
            }
            // save default style
            if (_allstyles.IsDefault(style))
            {
                styleInDwg.SetDefault(style);
                XDataClass.Styles.WriteDefStyles(_db, _trans, styleInDwg.Defs.Values.ToList());
            }
            node.IsNew = false;
            node.IsModified = false;
            UpdateEntityCache(style.ID);
            setfont(node, _allstyles.IsDefault(style));
            updatebuttons();
        }

        private void UpdateEntityCache(long styleId)
        {
            List<ObjectId> styleIds = XDataClass.CacheEntities(_doc);
            foreach (ObjectId id in styleIds)
            {
                XDataClass.RemoveCache(id);
                Utils.RegenEntity(id);
            }
        }

        /// <summary>
        /// Сохранить все не сохранённые узлы.
        /// </summary>
        private void saveall()
        {
            foreach (TreeNodeExtClass node in EnumerateStyleNodes().Where(i => i.IsModified || i.IsNew))
            {
                save(node);
            }
            // удаление стилей.
            StyleCollectionClass styleInDwg = MainClass.GetStylesByDoc(null);
            foreach (BaseStyleClass style in _delstyles)
            {
                styleInDwg.DeleteStyle(style);
                XDataClass.Styles.DeleteStyle(_db, _trans, style);
                UpdateEntityCache(style.ID);
            }
            _delstyles.Clear(); // список удаляемых стилей - очищаем.
            updatebuttons();
        }
        #endregion
        
        #region Кнопки
        private void button_ok_Click(object sender, EventArgs e)
        {
            saveall();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion

        private void updatebuttons()
        {
            TreeNodeExtClass node = tv_styles.SelectedNode as TreeNodeExtClass;
            tsb_newstyle.Enabled = node != null; // добавить стиль
            if (node == null || _currstyle == null)
            {
                tsb_deletestyle.Enabled = false;
                tsb_bydef.Enabled = false;
            }
            else
            {
                bool isdef = _allstyles.IsDefault(_allstyles.GetStyle(node.StyleType, node.StyleId));
                tsb_deletestyle.Enabled = !isdef && node.ItemType == TreeItemEnum.Style && !_currstyle.Locked;
                tsb_bydef.Enabled = !isdef;
            }
            button_apply.Enabled = _delstyles.Any() || EnumerateStyleNodes().Any(n => n.IsModified || n.IsNew);
            tsm_newstyle.Enabled = tsb_newstyle.Enabled;
            tsm_deletestyle.Enabled = tsb_deletestyle.Enabled;
            tsm_bydef.Enabled = tsb_bydef.Enabled;
            tsb_import.Enabled = true;
            tsb_export.Enabled = _allstyles.Items.Any(s => !s.Locked);
        }

        private void tx_find_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
            {
                return;
            }
            FindStyle();
        }

        private void button_find_Click(object sender, EventArgs e)
        {
            FindStyle();
        }

        private void FindStyle()
        {
            string searchText = tx_find.Text.ToLower();
            if (string.IsNullOrEmpty(searchText))
            {
                return;
            }
            List<TreeNodeExtClass> nodes = new List<TreeNodeExtClass>();
            foreach (TreeNodeExtClass node in tv_styles.Nodes)
            {
                nodes.Add(node);
                nodes.AddRange(node.Nodes.Cast<TreeNodeExtClass>());
            }
            int startIndex = 0;
            if (tv_styles.SelectedNode != null)
            {
                startIndex = nodes.FindIndex(i => i == tv_styles.SelectedNode) + 1;
            }
            int index = -1;
            for (int i = startIndex; i < nodes.Count; i++)
            {
                if (!nodes[i].Text.ToLower().Contains(searchText))
                {
                    continue;
                }
                index = i;
                break;
            }
            if (index == -1)
            {
                for (int i = 0; i < startIndex; i++)
                {
                    if (!nodes[i].Text.ToLower().Contains(searchText))
                    {
                        continue;
                    }
                    index = i;
                    break;
                }
            }
            if (index == -1)
            {
                return;
            }
            TreeNodeExtClass foundNode = nodes[index]; // Узел найденного стиля
            if (foundNode.ItemType == TreeItemEnum.Folder)
            {
                foundNode = (TreeNodeExtClass) foundNode.Nodes.Cast<object>().FirstOrDefault(i => ((TreeNodeExtClass)i).Text.ToLower().Contains(searchText)) ?? foundNode;
            }
            tv_styles.SelectedNode = foundNode;
            if (foundNode.ItemType == TreeItemEnum.Folder)
            {
                foundNode.Expand();
            }
            else
            {
                foundNode.Parent.Expand();
            }
            foundNode.EnsureVisible();
            tv_styles.Focus();
        }

        private void tsm_find_Click(object sender, EventArgs e)
        {
            tx_find.SelectAll();
            tx_find.Focus();
        }

        private void tv_styles_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNodeExtClass node = (TreeNodeExtClass) e.Node;
            if (node.ItemType == TreeItemEnum.Folder)
            {
                // раскрывать или сворачивать папку
                if (node.IsExpanded)
                {
                    node.Collapse();
                }
                else
                {
                    node.Expand();
                }
                return;
            }
            SetStyleDefault(_currstyle);
        }

        /// <summary>
        /// Запомнить последний щелчок правой кнопкой
        /// </summary>
        private void tv_styles_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            _rightClickedNode = e.Node;
        }

        private IEnumerable<TreeNodeExtClass> EnumerateStyleNodes()
        {
            return tv_styles.Nodes.Cast<TreeNodeExtClass>().SelectMany(node => node.Nodes.Cast<TreeNodeExtClass>());
        }

        // сохранение перед закрытием
        private void StyleManagerDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Есть ли изменённые или не сохранённые узлы?
            IEnumerable<TreeNodeExtClass> modifyNodes = EnumerateStyleNodes().Where(s => s.IsModified || s.IsNew);
            if (!modifyNodes.Any()) return;
            switch (e.CloseReason)
            {
                case CloseReason.UserClosing:
                    if (MessageBox.Show(this, MainClass.lang.Styles.UI.MessCloseDlg,
                            MainClass.lang.Styles.UI.DialogText, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) !=
                        DialogResult.OK)
                    {
                        e.Cancel = true;
                    }
                    break;
                case CloseReason.WindowsShutDown:
                    saveall();
                    break;
            }
        }

        private void tsb_export_Click(object sender, EventArgs e)
        {
            using (StyleExportDialog exportDialog = new StyleExportDialog(_allstyles))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(exportDialog) != DialogResult.OK)
                {
                    return;
                }
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Filter = MainClass.lang.Styles.UI.SaveFilter,
                    FilterIndex = 1,
                    RestoreDirectory = true,
                    CheckFileExists = false
                };
                if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                List<BaseStyleClass> styles = new List<BaseStyleClass>();
                List<StyleDefultClass> defs = new List<StyleDefultClass>();
                foreach (BaseStyleClass style in exportDialog.EnumerateSelectedStyles())
                {
                    styles.Add(style);
                    if (!_allstyles.Defs.Any(i => i.Key == style.StyleType && i.Value.ID == style.ID))
                        continue;
                    defs.Add(new StyleDefultClass(style.StyleType, style.ID));
                }
                StyleXMLCollectionClass exportData = new StyleXMLCollectionClass
                {
                    Styles = styles,
                    Defs = defs
                };
                XmlSerializer serializer = new XmlSerializer(typeof(StyleXMLCollectionClass));
                using (Stream file = saveFileDialog.OpenFile())
                {
                    serializer.Serialize(file, exportData);
                }
            }
        }

        private void button_apply_Click(object sender, EventArgs e)
        {
            saveall();
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Page_58.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            if (keys != Keys.F1) return base.ProcessCmdKey(ref message, keys);
            ShowHelp();
            return true;
        }
        private void _btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip ms_main;
        private System.Windows.Forms.ToolStrip ts_main;
        private System.Windows.Forms.SplitContainer sc_main;
        private System.Windows.Forms.SplitContainer sc_styles;
        private System.Windows.Forms.TreeView tv_styles;
        private System.Windows.Forms.PictureBox pb_image;
        private System.Windows.Forms.PropertyGrid pg_style;
        private System.Windows.Forms.ImageList il_tv;
        private System.Windows.Forms.TableLayoutPanel tlp_props;
        private System.Windows.Forms.Panel panel_buttons;
        private System.Windows.Forms.ToolStripButton tsb_newstyle;
        private System.Windows.Forms.ToolStripButton tsb_deletestyle;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsb_import;
        private System.Windows.Forms.ToolStripButton tsb_export;
        private System.Windows.Forms.ToolStripMenuItem tsm_file;
        private System.Windows.Forms.ToolStripMenuItem tsm_view;
        private System.Windows.Forms.ToolStripMenuItem tsm_help;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.ContextMenuStrip cm_styles;
        private System.Windows.Forms.ToolStripMenuItem tsm_newstyle;
        private System.Windows.Forms.ToolStripMenuItem tsm_deletestyle;
        private System.Windows.Forms.ToolStripButton tsb_bydef;
        private System.Windows.Forms.ToolStripMenuItem tsm_bydef;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.ToolStripMenuItem tsm_find;
        private System.Windows.Forms.ToolTip ms_tooltip;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.Button button_apply;
        private System.Windows.Forms.Button _btnHelp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TextBox tx_find;
        private System.Windows.Forms.Button button_find;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StyleManagerDialog));
            this.ms_main = new System.Windows.Forms.MenuStrip();
            this.tsm_file = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_view = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_find = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_help = new System.Windows.Forms.ToolStripMenuItem();
            this.ts_main = new System.Windows.Forms.ToolStrip();
            this.tsb_newstyle = new System.Windows.Forms.ToolStripButton();
            this.tsb_deletestyle = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsb_bydef = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsb_import = new System.Windows.Forms.ToolStripButton();
            this.tsb_export = new System.Windows.Forms.ToolStripButton();
            this.sc_main = new System.Windows.Forms.SplitContainer();
            this.sc_styles = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tx_find = new System.Windows.Forms.TextBox();
            this.button_find = new System.Windows.Forms.Button();
            this.tv_styles = new System.Windows.Forms.TreeView();
            this.cm_styles = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsm_newstyle = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_bydef = new System.Windows.Forms.ToolStripMenuItem();
            this.tsm_deletestyle = new System.Windows.Forms.ToolStripMenuItem();
            this.il_tv = new System.Windows.Forms.ImageList(this.components);
            this.pb_image = new System.Windows.Forms.PictureBox();
            this.tlp_props = new System.Windows.Forms.TableLayoutPanel();
            this.pg_style = new System.Windows.Forms.PropertyGrid();
            this.panel_buttons = new System.Windows.Forms.Panel();
            this._btnHelp = new System.Windows.Forms.Button();
            this.button_apply = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.ms_tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.ms_main.SuspendLayout();
            this.ts_main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sc_main)).BeginInit();
            this.sc_main.Panel1.SuspendLayout();
            this.sc_main.Panel2.SuspendLayout();
            this.sc_main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sc_styles)).BeginInit();
            this.sc_styles.Panel1.SuspendLayout();
            this.sc_styles.Panel2.SuspendLayout();
            this.sc_styles.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.cm_styles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_image)).BeginInit();
            this.tlp_props.SuspendLayout();
            this.panel_buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ms_main
            // 
            this.ms_main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm_file,
            this.tsm_view,
            this.tsm_help});
            this.ms_main.Location = new System.Drawing.Point(0, 0);
            this.ms_main.Name = "ms_main";
            this.ms_main.Size = new System.Drawing.Size(784, 24);
            this.ms_main.TabIndex = 0;
            this.ms_main.Text = "menuStrip1";
            this.ms_main.Visible = false;
            // 
            // tsm_file
            // 
            this.tsm_file.Name = "tsm_file";
            this.tsm_file.Size = new System.Drawing.Size(35, 20);
            this.tsm_file.Text = "file";
            // 
            // tsm_view
            // 
            this.tsm_view.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm_find});
            this.tsm_view.Name = "tsm_view";
            this.tsm_view.Size = new System.Drawing.Size(43, 20);
            this.tsm_view.Text = "view";
            // 
            // tsm_find
            // 
            this.tsm_find.Name = "tsm_find";
            this.tsm_find.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
            this.tsm_find.Size = new System.Drawing.Size(135, 22);
            this.tsm_find.Text = "find";
            this.tsm_find.Click += new System.EventHandler(this.tsm_find_Click);
            // 
            // tsm_help
            // 
            this.tsm_help.Name = "tsm_help";
            this.tsm_help.Size = new System.Drawing.Size(42, 20);
            this.tsm_help.Text = "help";
            // 
            // ts_main
            // 
            this.ts_main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsb_newstyle,
            this.tsb_deletestyle,
            this.toolStripSeparator5,
            this.tsb_bydef,
            this.toolStripSeparator2,
            this.tsb_import,
            this.tsb_export});
            this.ts_main.Location = new System.Drawing.Point(0, 0);
            this.ts_main.Name = "ts_main";
            this.ts_main.Size = new System.Drawing.Size(784, 39);
            this.ts_main.TabIndex = 1;
            this.ts_main.Text = "toolStrip1";
            // 
            // tsb_newstyle
            // 
            this.tsb_newstyle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsb_newstyle.Image = global::SPDS.NET.Properties.Resources.NewStyle2;
            this.tsb_newstyle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsb_newstyle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_newstyle.Name = "tsb_newstyle";
            this.tsb_newstyle.Size = new System.Drawing.Size(36, 36);
            this.tsb_newstyle.Text = "tsb_newstyle";
            this.tsb_newstyle.Click += new System.EventHandler(this.tsb_newstyle_Click);
            // 
            // tsb_deletestyle
            // 
            this.tsb_deletestyle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsb_deletestyle.Image = global::SPDS.NET.Properties.Resources.DeleteStyle1;
            this.tsb_deletestyle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsb_deletestyle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_deletestyle.Name = "tsb_deletestyle";
            this.tsb_deletestyle.Size = new System.Drawing.Size(36, 36);
            this.tsb_deletestyle.Text = "tsb_deletestyle";
            this.tsb_deletestyle.Click += new System.EventHandler(this.tsb_deletestyle_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 39);
            // 
            // tsb_bydef
            // 
            this.tsb_bydef.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsb_bydef.Image = global::SPDS.NET.Properties.Resources.style_bydef;
            this.tsb_bydef.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsb_bydef.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_bydef.Name = "tsb_bydef";
            this.tsb_bydef.Size = new System.Drawing.Size(36, 36);
            this.tsb_bydef.Text = "tsb_bydef";
            this.tsb_bydef.Click += new System.EventHandler(this.tsb_bydef_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 39);
            // 
            // tsb_import
            // 
            this.tsb_import.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsb_import.Image = global::SPDS.NET.Properties.Resources.ImportFile;
            this.tsb_import.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsb_import.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_import.Name = "tsb_import";
            this.tsb_import.Size = new System.Drawing.Size(36, 36);
            this.tsb_import.Text = "tsb_import";
            this.tsb_import.Click += new System.EventHandler(this.tsb_import_Click);
            // 
            // tsb_export
            // 
            this.tsb_export.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsb_export.Image = global::SPDS.NET.Properties.Resources.ExportFile;
            this.tsb_export.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsb_export.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_export.Name = "tsb_export";
            this.tsb_export.Size = new System.Drawing.Size(36, 36);
            this.tsb_export.Text = "tsb_export";
            this.tsb_export.Click += new System.EventHandler(this.tsb_export_Click);
            // 
            // sc_main
            // 
            this.sc_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sc_main.Location = new System.Drawing.Point(0, 39);
            this.sc_main.Name = "sc_main";
            // 
            // sc_main.Panel1
            // 
            this.sc_main.Panel1.Controls.Add(this.sc_styles);
            // 
            // sc_main.Panel2
            // 
            this.sc_main.Panel2.Controls.Add(this.tlp_props);
            this.sc_main.Size = new System.Drawing.Size(784, 522);
            this.sc_main.SplitterDistance = 327;
            this.sc_main.TabIndex = 3;
            // 
            // sc_styles
            // 
            this.sc_styles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sc_styles.Location = new System.Drawing.Point(0, 0);
            this.sc_styles.Name = "sc_styles";
            this.sc_styles.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // sc_styles.Panel1
            // 
            this.sc_styles.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // sc_styles.Panel2
            // 
            this.sc_styles.Panel2.Controls.Add(this.pb_image);
            this.sc_styles.Panel2.Padding = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.sc_styles.Size = new System.Drawing.Size(327, 522);
            this.sc_styles.SplitterDistance = 322;
            this.sc_styles.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tv_styles, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(327, 322);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.tx_find, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.button_find, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(327, 30);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // tx_find
            // 
            this.tx_find.AcceptsReturn = true;
            this.tx_find.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tx_find.Location = new System.Drawing.Point(3, 5);
            this.tx_find.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tx_find.Name = "tx_find";
            this.tx_find.ShortcutsEnabled = false;
            this.tx_find.Size = new System.Drawing.Size(296, 20);
            this.tx_find.TabIndex = 3;
            this.tx_find.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tx_find_KeyDown);
            // 
            // button_find
            // 
            this.button_find.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button_find.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_find.Image = global::SPDS.NET.Properties.Resources.search_16;
            this.button_find.Location = new System.Drawing.Point(302, 2);
            this.button_find.Margin = new System.Windows.Forms.Padding(0);
            this.button_find.Name = "button_find";
            this.button_find.Size = new System.Drawing.Size(25, 25);
            this.button_find.TabIndex = 4;
            this.button_find.UseVisualStyleBackColor = true;
            this.button_find.Click += new System.EventHandler(this.button_find_Click);
            // 
            // tv_styles
            // 
            this.tv_styles.ContextMenuStrip = this.cm_styles;
            this.tv_styles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tv_styles.FullRowSelect = true;
            this.tv_styles.HideSelection = false;
            this.tv_styles.HotTracking = true;
            this.tv_styles.ImageIndex = 0;
            this.tv_styles.ImageList = this.il_tv;
            this.tv_styles.Location = new System.Drawing.Point(3, 30);
            this.tv_styles.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.tv_styles.Name = "tv_styles";
            this.tv_styles.SelectedImageIndex = 0;
            this.tv_styles.Size = new System.Drawing.Size(324, 292);
            this.tv_styles.TabIndex = 0;
            this.tv_styles.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tv_styles_AfterCollapse);
            this.tv_styles.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tv_styles_AfterExpand);
            this.tv_styles.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tv_styles_AfterSelect);
            this.tv_styles.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tv_styles_NodeMouseClick);
            this.tv_styles.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tv_styles_NodeMouseDoubleClick);
            // 
            // cm_styles
            // 
            this.cm_styles.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsm_newstyle,
            this.tsm_bydef,
            this.tsm_deletestyle});
            this.cm_styles.Name = "cm_styles";
            this.cm_styles.Size = new System.Drawing.Size(189, 70);
            this.cm_styles.Opening += new System.ComponentModel.CancelEventHandler(this.cm_styles_Opening);
            // 
            // tsm_newstyle
            // 
            this.tsm_newstyle.Name = "tsm_newstyle";
            this.tsm_newstyle.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.tsm_newstyle.Size = new System.Drawing.Size(188, 22);
            this.tsm_newstyle.Text = "tsm_newstyle";
            this.tsm_newstyle.Click += new System.EventHandler(this.tsm_newstyle_Click);
            // 
            // tsm_bydef
            // 
            this.tsm_bydef.Name = "tsm_bydef";
            this.tsm_bydef.Size = new System.Drawing.Size(188, 22);
            this.tsm_bydef.Text = "tsm_bydef";
            this.tsm_bydef.Click += new System.EventHandler(this.tsm_bydef_Click);
            // 
            // tsm_deletestyle
            // 
            this.tsm_deletestyle.Name = "tsm_deletestyle";
            this.tsm_deletestyle.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.tsm_deletestyle.Size = new System.Drawing.Size(188, 22);
            this.tsm_deletestyle.Text = "tsm_deletestyle";
            this.tsm_deletestyle.Click += new System.EventHandler(this.tsm_deletestyle_Click);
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
            // pb_image
            // 
            this.pb_image.BackColor = System.Drawing.Color.White;
            this.pb_image.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pb_image.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pb_image.Location = new System.Drawing.Point(3, 0);
            this.pb_image.Margin = new System.Windows.Forms.Padding(0);
            this.pb_image.Name = "pb_image";
            this.pb_image.Size = new System.Drawing.Size(324, 193);
            this.pb_image.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pb_image.TabIndex = 0;
            this.pb_image.TabStop = false;
            // 
            // tlp_props
            // 
            this.tlp_props.ColumnCount = 1;
            this.tlp_props.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_props.Controls.Add(this.pg_style, 0, 0);
            this.tlp_props.Controls.Add(this.panel_buttons, 0, 1);
            this.tlp_props.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_props.Location = new System.Drawing.Point(0, 0);
            this.tlp_props.Name = "tlp_props";
            this.tlp_props.Padding = new System.Windows.Forms.Padding(0, 3, 3, 0);
            this.tlp_props.RowCount = 2;
            this.tlp_props.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_props.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tlp_props.Size = new System.Drawing.Size(453, 522);
            this.tlp_props.TabIndex = 1;
            // 
            // pg_style
            // 
            this.pg_style.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pg_style.LineColor = System.Drawing.SystemColors.ControlDark;
            this.pg_style.Location = new System.Drawing.Point(0, 3);
            this.pg_style.Margin = new System.Windows.Forms.Padding(0);
            this.pg_style.Name = "pg_style";
            this.pg_style.Size = new System.Drawing.Size(450, 484);
            this.pg_style.TabIndex = 0;
            this.pg_style.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pg_style_PropertyValueChanged);
            // 
            // panel_buttons
            // 
            this.panel_buttons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_buttons.Controls.Add(this._btnHelp);
            this.panel_buttons.Controls.Add(this.button_apply);
            this.panel_buttons.Controls.Add(this.button_ok);
            this.panel_buttons.Controls.Add(this.button_cancel);
            this.panel_buttons.Location = new System.Drawing.Point(0, 493);
            this.panel_buttons.Margin = new System.Windows.Forms.Padding(0);
            this.panel_buttons.Name = "panel_buttons";
            this.panel_buttons.Size = new System.Drawing.Size(450, 29);
            this.panel_buttons.TabIndex = 1;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.AutoSize = true;
            this._btnHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(3, 3);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 0;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // button_apply
            // 
            this.button_apply.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_apply.Location = new System.Drawing.Point(204, 3);
            this.button_apply.Name = "button_apply";
            this.button_apply.Size = new System.Drawing.Size(75, 23);
            this.button_apply.TabIndex = 1;
            this.button_apply.Text = "apply";
            this.button_apply.UseVisualStyleBackColor = true;
            this.button_apply.Click += new System.EventHandler(this.button_apply_Click);
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(285, 3);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 2;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.Location = new System.Drawing.Point(366, 3);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 3;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // StyleManagerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.sc_main);
            this.Controls.Add(this.ts_main);
            this.Controls.Add(this.ms_main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MainMenuStrip = this.ms_main;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "StyleManagerDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "StyleManagerDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.StyleManagerDialog_FormClosing);
            this.ms_main.ResumeLayout(false);
            this.ms_main.PerformLayout();
            this.ts_main.ResumeLayout(false);
            this.ts_main.PerformLayout();
            this.sc_main.Panel1.ResumeLayout(false);
            this.sc_main.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sc_main)).EndInit();
            this.sc_main.ResumeLayout(false);
            this.sc_styles.Panel1.ResumeLayout(false);
            this.sc_styles.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sc_styles)).EndInit();
            this.sc_styles.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.cm_styles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb_image)).EndInit();
            this.tlp_props.ResumeLayout(false);
            this.panel_buttons.ResumeLayout(false);
            this.panel_buttons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
