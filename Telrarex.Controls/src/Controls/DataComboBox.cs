/*
 * A combo box whose drop-down list is replaced by a DataTreeView shown in a ToolStripDropDown.
 * When the native combo box reports a drop-down, WndProc (CBN_DROPDOWN) or OnDropDown (Mono) calls
 * ShowDropDown, which grows the popup in steps and clicks into the tree. Picking a node makes its
 * text the combo box's single item, raises SelectedNodeChanged with the node's Tag, then shrinks
 * and closes the popup. The _isDropDown flag is shared by these paths so that a repeated drop-down
 * notification does not reopen a popup that is already showing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Telrarex.Controls
{
    public  class DataComboBox : ComboBox
    {
  
        /// <summary>
        /// The tree built here is reachable only through the TreeView property; its AfterSelect
        /// handler is what turns a node pick into the combo box's text and event.
        /// </summary>
        public DataComboBox()
        {
            InitializeComponent();
            DataTreeView newTreeView = new DataTreeView
            {
                BorderStyle = BorderStyle.None,
                HotTracking = true
            };


            newTreeView.AfterSelect += treeView_AfterSelect;
            newTreeView.MouseDown += treeView_MouseDown;
            newTreeView.MouseMove += treeView_MouseMove;

            _treeViewHost = new ToolStripControlHost(newTreeView);
            _treeViewHost.MouseDown += _treeViewHost_MouseDown;

            _dropDown = new ToolStripDropDown();
            _dropDown.Items.Add(_treeViewHost);

             _dropDown.MouseDown += _dropDown_MouseDown;
            // Clears the flag however the popup closes, including when ToolStripDropDown closes
            // itself on an outside click, so the next CBN_DROPDOWN opens it again.
            _dropDown.Closed += (s, e) => _isDropDown = false;

            // A single placeholder item is required because treeView_AfterSelect writes Items[0];
            // with an empty list that assignment would throw ArgumentOutOfRangeException.
            Items.Clear();
            Items.Add("Default Item");
        }

        private void _dropDown_MouseDown(object sender, MouseEventArgs e)
        {
           
        }

        private void _treeViewHost_MouseDown(object sender, MouseEventArgs e)
        {
            
        }


        /// <summary>
        /// The second argument is the selected TreeNode's Tag, which DataTreeView sets to the data
        /// object the node was built from.
        /// </summary>
        public delegate void SelectedNodeChangedEventHandler(object sender, object nodeTag);
        public event SelectedNodeChangedEventHandler SelectedNodeChanged;


        /// <summary>
        /// Runs for every tree selection, including the one DataTreeView.SelectObject raises
        /// through OnAfterSelect; it overwrites the sole item's text, then selects that same string
        /// so the edit box shows it.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Items[0] = e.Node.Text;
            SelectedItem = e.Node.Text;

            if(SelectedNodeChanged != null)
            { SelectedNodeChanged(this, e.Node.Tag); }

           
            // Closing here means a single pick both updates the combo box and dismisses the popup.
            HideDropDown();
        }

        private readonly ToolStripControlHost _treeViewHost;
        private ToolStripDropDown _dropDown;


        [Browsable(false)]
        [Description("Embedded tree view control")]
        [Category("DataComboBox")]
        public DataTreeView TreeView
        {
            // The host stores the tree only as a Control, so it is cast back here.
            get { return _treeViewHost.Control as DataTreeView; }
        }

        private void treeView_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void treeView_MouseDown(object sender, MouseEventArgs e)
        {
        }

        [Browsable(true)]
        [Description("Tree view size in expanded mode")]
        [Category("DataComboBox")]
        public Size TreeViewSize
        {
            get { return _treeViewSize; }
            set
            {
                _treeViewSize = value;
            }
        }
        
        /// <summary>
        /// Default popup size is 500 by 400 pixels; ShowDropDown widens it to DropDownWidth when
        /// that is larger, but the height always comes from here.
        /// </summary>
        private Size _treeViewSize = new Size(500, 400);

        private bool _isDropDown;
        /// <summary>
        /// Pixels added or removed per loop pass when ShowDropDown grows and HideDropDown shrinks
        /// the tree.
        /// </summary>
        private const int DropDownStep = 25;


        private void ShowDropDown()
        {
            // Dispose sets _dropDown to null, so a notification arriving after disposal does
            // nothing.
            if(_dropDown == null)
            {
                return;
            }

            // Example: TreeViewSize.Width 500 with DropDownWidth 650 gives 650; with DropDownWidth
            // 120 the width stays 500.
            int width = TreeViewSize.Width > DropDownWidth ? TreeViewSize.Width : DropDownWidth;


            // Starting at height 1 lets the loop below grow the popup from almost nothing once it
            // is on screen.
            TreeView.Height = 1;
            TreeView.Width = width;
            _treeViewHost.Height = 1;
            _treeViewHost.Width = width;


            // Opens directly below the control, at y = Height in control coordinates. The flag is
            // set first, so a close while opening (a pick) is not undone after Closed cleared it.
            _isDropDown = true;
            _dropDown.Show(this, 0, Height);

            // Grows until the height reaches at least TreeViewSize.Height, so the last step can
            // overshoot: with 400 the tree goes 1, 26, ..., 376, 401.
            while (TreeView.Height < TreeViewSize.Height)
            {
                TreeView.Height += DropDownStep;
                _treeViewHost.Height += DropDownStep;
            }


            TreeView.Focus();
            
            // Saves the pointer position, sends a real left click at client point (1,1) of the
            // tree, then moves the pointer back where it was.
            var point = Cursor.Position;
            LeftClick(TreeView.PointToScreen(new Point(1,1)));
            Cursor.Position = point;
        }

        /// <summary>
        /// Shrinks in steps until the height is at most DropDownStep before closing; from 401 it
        /// goes 376, ..., 26, 1 and stops because 1 is not above 25.
        /// </summary>
        private void HideDropDown()
        {
            while (TreeView.Height > DropDownStep)
            {
                TreeView.Height -= DropDownStep;
                _treeViewHost.Height -= DropDownStep;
            }

            // The Closed handler set in the constructor also clears _isDropDown, so the next line
            // repeats that reset.
            _dropDown.Close(ToolStripDropDownCloseReason.ItemClicked);
            _isDropDown = false;
        }

        /// <summary>
        /// Upper 16 bits of n; for a WM_COMMAND wParam that is the notification code. Example:
        /// 0x000703E9 gives 7, which is CBN_DROPDOWN.
        /// </summary>
        public static int HIWORD(int n)
        {
            return (n >> 16) & 0xffff;
        }

        /// <summary>
        /// Windows Forms sends a parent's WM_COMMAND back to the combo box as WM_REFLECT +
        /// WM_COMMAND. Close-up only clears the flag and still reaches base; every other message
        /// passes through unchanged.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_REFLECT + WM_COMMAND)
            {
                if (HIWORD((int) m.WParam) == CBN_DROPDOWN)
                {
                    // The flag check keeps a repeated notification from reshowing and regrowing a
                    // popup that is already open.
                    if (!_isDropDown)
                        ShowDropDown();
                    return;
                }
                
                if (HIWORD((int) m.WParam) == CBN_CLOSEUP)
                {
                    _isDropDown = false;
                }
            }

            base.WndProc(ref m);
        }

        protected override void OnDropDown(EventArgs e)
        {
            // Mono's ComboBox sends no CBN_DROPDOWN: it raises DropDown once its own list is shown
            // (Windows never gets here, WndProc keeps CBN_DROPDOWN from base). That list is closed
            // after this call returns and the same tree opens in its place; Mono's tree selects its
            // first node when ShowDropDown focuses it, which is no pick.
            base.OnDropDown(e);
            // Posted with BeginInvoke so it runs after the current message is handled; AfterSelect
            // is detached only for the duration of ShowDropDown, so that focus-driven selection
            // neither rewrites the text, raises SelectedNodeChanged nor closes the popup.
            BeginInvoke((MethodInvoker) delegate
            {
                DroppedDown = false;
                TreeView.AfterSelect -= treeView_AfterSelect;
                ShowDropDown();
                TreeView.AfterSelect += treeView_AfterSelect;
            });
        }

        /// <summary>
        /// Win32 mouse_event from user32; with dx and dy 0 and no MOVE or ABSOLUTE flag it acts at
        /// the current cursor position, which LeftClick sets first.
        /// </summary>
        [DllImport("user32.dll",  EntryPoint = "mouse_event")]
        extern static private void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData,
                                               int dwExtraInfo);

        /// <summary>
        /// Values for mouse_event's dwFlags; only LEFTDOWN and LEFTUP are passed in this class.
        /// </summary>
        [Flags]
        public enum MouseEventFlags : uint
        {
            LEFTDOWN = 0x00000002,
            LEFTUP = 0x00000004,
            MIDDLEDOWN = 0x00000020,
            MIDDLEUP = 0x00000040,
            MOVE = 0x00000001,
            ABSOLUTE = 0x00008000,
            RIGHTDOWN = 0x00000008,
            RIGHTUP = 0x00000010,
            WHEEL = 0x00000800,
            XDOWN = 0x00000080,
            XUP = 0x00000100
        }

        /// <summary>
        /// Values for mouse_event's dwData when XDOWN or XUP is given.
        /// </summary>
        public enum MouseEventDataXButtons : uint
        {
            XBUTTON1 = 0x00000001,
            XBUTTON2 = 0x00000002
        }


        public static void LeftClick(int x, int y)
        {
            LeftClick(new Point(x, y));
        }

        /// <summary>
        /// Moves the real system cursor to the screen point, then sends a press and a release,
        /// which Windows delivers to whatever window lies under that point.
        /// </summary>
        public static void LeftClick(Point point)
        {
            Cursor.Position = point;
            mouse_event((uint) (MouseEventFlags.LEFTDOWN), 0, 0, 0, 0);
            mouse_event((uint) (MouseEventFlags.LEFTUP), 0, 0, 0, 0);
        }

        /// <summary>
        /// Disposing _dropDown and nulling it also makes any later ShowDropDown return at its null
        /// check; this happens only when components is set, which InitializeComponent ensures.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                if(_dropDown != null)
                {
                    _dropDown.Dispose();
                    _dropDown = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer components;

        private const int WM_USER = 0x0400;
        /// <summary>
        /// Offset Windows Forms adds to a message it reflects back to the control that caused it.
        /// </summary>
        private const int WM_REFLECT = WM_USER + 0x1C00;
        private const int WM_COMMAND = 0x0111;

        /// <summary>
        /// Combo box notification codes, carried in the high word of WM_COMMAND's wParam.
        /// </summary>
        private const int CBN_DROPDOWN = 7;
        private const int CBN_CLOSEUP = 8;
    }
}
