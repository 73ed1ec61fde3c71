/*
 * A TreeView built from an object graph: DataSource is walked recursively, each object becomes a
 * node whose Tag is that object, and children are read by reflection from the property named by
 * ItemsSourcePath. _nodeMap maps objects back to their nodes and is used by SelectedObject,
 * SelectObject and the change handlers. Items implementing INotifyPropertyChanged are subscribed
 * as nodes are added and unsubscribed before nodes are removed; a change to the children property
 * rebuilds that subtree, and any change refreshes the node text. Nodes are owner-drawn with
 * optional images, and mouse selection uses the same box that is painted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace Telrarex.Controls
{
    public class DataTreeView : TreeView
    {
        /// <summary>
        /// Keyed by the data object itself, so lookups use its Equals and GetHashCode; two equal
        /// objects share one entry and the node added later wins.
        /// </summary>
        private readonly Dictionary<object, TreeNode> _nodeMap = new Dictionary<object, TreeNode>();


        public DataTreeView()
        {
            InitializeComponent();
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            // DataSource is still null here, so this only leaves the tree empty.
            UpdateTree();
        }

        private object _dataSource;

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // Any assignment, even of the same object, rebuilds the whole tree.
                _dataSource = value;
                UpdateTree();
            }
        }

        /// <summary>
        /// Names the property on each item that holds its children; it must be set before a
        /// non-null DataSource is assigned, since GetProperty throws ArgumentNullException for a
        /// null name.
        /// </summary>
        [Browsable(true)]
        [Description("Tree items source path")]
        [Category("DataTreeView")]
        public string ItemsSourcePath { get; set; }


        /// <summary>
        /// Supplies node text; when null the item's ToString is used. The same rule applies when a
        /// change notification refreshes the text.
        /// </summary>
        public Func<object, string> ItemName { get; set; }


        /// <summary>
        /// For an item inside a collection, returning false drops it together with its whole
        /// subtree.
        /// </summary>
        public Func<object, bool> ItemFilter { get; set; }

        /// <summary>
        /// When this returns non-null for a node's Tag, that image overrides all four state images
        /// below.
        /// </summary>
        public Func<object, Image> ItemImage { get; set; }

        [Browsable(true)]
        [Description("Tree view item default image")]
        [Category("DataTreeView")]
        public Image ItemDefaultImage { get; set; }

        [Browsable(true)]
        [Description("Tree view item selected image")]
        [Category("DataTreeView")]
        public Image ItemSelectedImage { get; set; }

        [Browsable(true)]
        [Description("Tree view item expanded image")]
        [Category("DataTreeView")]
        public Image ItemExpandedImage { get; set; }

        [Browsable(true)]
        [Description("Tree view item expanded selected image")]
        [Category("DataTreeView")]
        public Image ItemExpandedSelectedImage { get; set; }


        [Browsable(false)]
        [Description("Selected data object")]
        [Category("DataTreeView")]
        public object SelectedObject
        {
            // The selected node's Tag, meaning the data object, or null when nothing is selected.
            get
            {
                if (SelectedNode == null)
                {
                    return null;
                }

                return SelectedNode.Tag;
            }
            set
            {
                TreeNode node;

                // Null or an object not in the tree leaves the current selection as it is rather
                // than clearing it.
                if (value != null && _nodeMap.TryGetValue(value, out node))
                {
                    SelectedNode = node;
                }
            }
        }


        /// <summary>
        /// The old items must be unsubscribed while their nodes still exist, because DetachItems
        /// finds them through the node Tags; clearing first would leave them raising events into
        /// this control.
        /// </summary>
        private void UpdateTree()
        {
            // BeginUpdate and EndUpdate suppress redraw during the rebuild; both exit paths call
            // EndUpdate.
            BeginUpdate();


            DetachItems(Nodes);
            _nodeMap.Clear();
            Nodes.Clear();


            if (DataSource == null)
            {
                EndUpdate();
                return;
            }

            FillTree(null, DataSource);

            EndUpdate();
        }

        /// <summary>
        /// Selects the first mapped object, in dictionary enumeration order, for which the
        /// predicate returns true, and raises AfterSelect for it directly; nothing happens when
        /// none matches.
        /// </summary>
        public void SelectObject(Func<object, bool> setterAction)
        {
            foreach (KeyValuePair<object, TreeNode> node in _nodeMap)
            {
                if (setterAction.Invoke(node.Key))
                {
                    SelectedNode = node.Value;
                    OnAfterSelect(new TreeViewEventArgs(node.Value));
                    return;
                }
            }
        }

        /// <summary>
        /// A null rootNode means nodes go at the top level. A collection adds each element as a
        /// sibling, any other object adds one node, and after each node the item's children
        /// property, when its type has one, supplies the next level. Example: a list of two
        /// departments, each with an Employees property, yields two root nodes, each holding its
        /// employees.
        /// </summary>
        private void FillTree(TreeNode rootNode, object objChildren)
        {
            if (objChildren == null)
            {
                return;
            }

            if (objChildren is IEnumerable)
            {
                var enumerable = objChildren as IEnumerable;
                foreach (var child in enumerable)
                {
                    TreeNode node = AddItemObject(rootNode, child);

                    if (node == null)
                    {
                        continue;
                    }


                    // Looked up on each child's runtime type, so items of different types in one
                    // collection may or may not have children.
                    PropertyInfo childrenPathProperty = child.GetType().GetProperty(ItemsSourcePath);
                    if (null == childrenPathProperty)
                    {
                        continue;
                    }


                    // A null value ends this branch at the top of the recursive call.
                    object pathObject = childrenPathProperty.GetValue(child, null);

                    FillTree(node, pathObject);
                }
            }
            else
            {
                TreeNode node = AddItemObject(rootNode, objChildren);
                PropertyInfo childrenPathProperty = objChildren.GetType().GetProperty(ItemsSourcePath);


                if (null == childrenPathProperty)
                {
                    return;
                }


                object pathObject = childrenPathProperty.GetValue(objChildren, null);

                FillTree(node, pathObject);
            }
        }

        private TreeNode AddItemObject(TreeNode node, object item)
        {
            // A filtered-out item gets no node, no map entry and no change subscription.
            if (ItemFilter != null && !ItemFilter.Invoke(item))
            {
                return null;
            }

            string name = item.ToString();

            if (ItemName != null)
            {
                name = ItemName.Invoke(item);
            }


            // Subscribed once per node added; DetachItems removes the handler when the node's
            // subtree is cleared.
            var propertyChanged = item as INotifyPropertyChanged;
            if(propertyChanged != null)
            { propertyChanged.PropertyChanged += Item_PropertyChanged; }


            TreeNodeCollection nodes = node == null ? Nodes : node.Nodes;
            TreeNode newNode = new TreeNode(name) {Tag = item};
            // Indexer assignment, so an item added twice keeps only its newest node in the map.
            _nodeMap[item] = newNode;
            nodes.Add(newNode);
            


            return newNode;
        }


        /// <summary>
        /// Walks the subtree depth-first, unsubscribing every Tag that raises change events; it
        /// removes neither nodes nor map entries.
        /// </summary>
        private void DetachItems(TreeNodeCollection nodes)
        {
            foreach (TreeNode child in nodes)
            {
                var propertyChanged = child.Tag as INotifyPropertyChanged;
                if (propertyChanged != null)
                { propertyChanged.PropertyChanged -= Item_PropertyChanged; }

                DetachItems(child.Nodes);
            }
        }


        /// <summary>
        /// Refreshes only the node text, using the same ItemName-or-ToString rule as node creation;
        /// items not in the map are ignored.
        /// </summary>
        private void UpdateItemObject(object item)
        {
            TreeNode node;
            if (_nodeMap.TryGetValue(item, out node))
            {
                string name = item.ToString();

                if (ItemName != null)
                {
                    name = ItemName.Invoke(item);
                }

                node.Text = name;
            }
        }


        /// <summary>
        /// Rebuilds one node's children from the current value of its children property: old
        /// children are unsubscribed and removed, then FillTree adds the new ones under the same
        /// node.
        /// </summary>
        private void UpdateItemChildren(object item)
        {
            BeginUpdate();

            TreeNode node;
            if (_nodeMap.TryGetValue(item, out node))
            {
                DetachItems(node.Nodes);
                node.Nodes.Clear();

                PropertyInfo childrenPathProperty = item.GetType().GetProperty(ItemsSourcePath);
                if (null == childrenPathProperty)
                {
                    EndUpdate();
                    return;
                }
                
                object pathObject = childrenPathProperty.GetValue(item, null);
                FillTree(node, pathObject);
            }

            EndUpdate();
        }


        /// <summary>
        /// A change to the children property rebuilds that subtree; every change, including that
        /// one, then refreshes the item's own text.
        /// </summary>
        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ItemsSourcePath)
            {
                UpdateItemChildren(sender);
            }

            UpdateItemObject(sender);
        }


        /// <summary>
        /// Box covering the drawn text plus a square image slot when any image source is set; its
        /// width comes from measuring the text, not from node.Bounds. Example: text measuring 60.4
        /// wide on an 18-pixel row gives 60 + 2 = 62, and with images 62 + 18 + 2 = 82.
        /// </summary>
        private Rectangle GetNodeBBox(TreeNode node)
        {
            if (node == null)
            {
                return Rectangle.Empty;
            }

            Rectangle rc = node.Bounds;


            using (Graphics g = this.CreateGraphics())
            {
                Font font = node.NodeFont ?? Font;
                SizeF sizef = g.MeasureString(node.Text, font);
                rc.Width = Convert.ToInt32(sizef.Width) + 2;
            }


            if (IsNodeImage(node))
            {
                rc.Width = rc.Width + rc.Height + 2; //for text box width
            }


            return rc;
        }

        private Rectangle GetNodeTextBBox(TreeNode node)
        {
            Rectangle rc = GetNodeBBox(node);

            if (!IsNodeImage(node))
            {
                return rc;
            }

            // Example: box X 20 and height 18 puts the text at X 40 and shortens its width by 20.
            int textOffset = rc.Height + 2; //2 для Left Padding

            return new Rectangle(rc.X + textOffset, rc.Y, rc.Width - textOffset, rc.Height);
        }

        private Rectangle GetNodeImageBBox(TreeNode node)
        {
            Rectangle rc = GetNodeBBox(node);


            // A square whose side is the row height, one pixel in from the box's left edge.
            return new Rectangle(rc.X + 1, rc.Y, rc.Height, rc.Height);
        }

        /// <summary>
        /// The node argument is not consulted, so the answer is the same for every node and depends
        /// only on whether any image property or ItemImage is set.
        /// </summary>
        private bool IsNodeImage(TreeNode node)
        {
            return (ItemSelectedImage != null ||
                   ItemDefaultImage != null ||
                   ItemExpandedImage != null ||
                   ItemExpandedSelectedImage != null ||
                   ItemImage != null);
        }

        /// <summary>
        /// Choice order: a non-null ItemImage result first, then by state: selected and expanded
        /// gives ItemExpandedSelectedImage, selected only ItemSelectedImage, expanded only
        /// ItemExpandedImage, otherwise ItemDefaultImage. Any of these may be null, and then no
        /// image is drawn.
        /// </summary>
        private Image GetNodeImage(TreeNode node, TreeNodeStates state)
        {
            if (!IsNodeImage(node))
            {
                return null;
            }

            Image image = null;
            if (ItemImage != null)
            {
                image = ItemImage.Invoke(node.Tag);
                if (image != null)
                {
                    return image;
                }
            }

            bool selected = (state & TreeNodeStates.Selected) != 0;
            if (selected)
            {
                return node.IsExpanded ? ItemExpandedSelectedImage : ItemSelectedImage;
            }

            return node.IsExpanded ? ItemExpandedImage : ItemDefaultImage;
        }


        /// <summary>
        /// Selects a node only when the click falls inside the box OnDrawNode paints; GetNodeAt may
        /// return null, whose empty box contains no point.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);


            TreeNode node = GetNodeAt(e.X, e.Y);
            if (GetNodeBBox(node).Contains(e.X, e.Y))
            {
                SelectedNode = node;
            }
        }

        /// <summary>
        /// With OwnerDrawText the base control draws lines and expand buttons, and this paints each
        /// node's background, text, image and focus outline. Hot is checked after selected, so a
        /// hot node gets the light gray background even when selected.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            Brush brush = new SolidBrush(BackColor);

            if ((e.State & TreeNodeStates.Selected) != 0)
            { brush = SystemBrushes.Highlight; }


            if ((e.State & TreeNodeStates.Hot) != 0)
            { brush = Brushes.LightGray; }


            if (e.Node == null)
                return;


            if (e.Node.Bounds.IsEmpty)
                return;


            e.Graphics.FillRectangle(brush, GetNodeBBox(e.Node));

            Font font = e.Node.NodeFont ?? Font;
            // Selected text stays white even when the node is also hot and sits on light gray.
            Brush textBrush = (e.State & TreeNodeStates.Selected) != 0
                                                ? Brushes.White
                                                : new SolidBrush(ForeColor);

            // The text box is widened by 2 pixels on each side.
            e.Graphics.DrawString(e.Node.Text, font, textBrush,
                                  Rectangle.Inflate(GetNodeTextBBox(e.Node), 2, 0));


            if (IsNodeImage(e.Node))
            {
                Image image = GetNodeImage(e.Node, e.State);

                if (image != null)
                {
                    e.Graphics.DrawImage(image, GetNodeImageBBox(e.Node));
                }
            }



            // Dotted focus outline over the same box, one pixel smaller, since DrawRectangle
            // covers one pixel beyond the given width and height.
            if ((e.State & TreeNodeStates.Focused) != 0)
            {
                using (Pen focusPen = new Pen(Color.Black))
                {
                    focusPen.DashStyle = DashStyle.Dot;
                    Rectangle bBox = GetNodeBBox(e.Node);
                    bBox.Size = new Size(bBox.Width - 1, bBox.Height - 1);
                    e.Graphics.DrawRectangle(focusPen, bBox);
                }
            }
        }


        /// <summary>
        /// Unsubscribes from every item's change event, so items that outlive the control stop
        /// calling into it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DetachItems(Nodes);
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer components;
    }
}
