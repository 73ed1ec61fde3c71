/*
 * An owner-drawn ListBox that paints each row itself. A row can show a one-based index column, a
 * gradient rounded highlight under the mouse and a single shared child Button placed on the
 * hovered row. Mouse moves update the hover index, invalidate the old and new row rectangles, then
 * move or hide the button. OnDrawItem reads that same hover index to decide which row gets the
 * highlight. Clicking the button raises ActionClick with the hovered item, double-clicking a row
 * raises it with the row under the cursor, and each property setter forces an immediate repaint.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


namespace Telrarex.Controls {
    public class TextListBox : ListBox {

        /// <summary>
        /// Raised from the button click with HoverItem, which can be null, and from a double-click
        /// with the item under the cursor.
        /// </summary>
        public event ActionButtonEventHandler ActionClick;
    
        #region Data Members
        /// <summary>
        /// Pixel width of the left index strip, reserved both in OnMeasureItem and OnDrawItem.
        /// </summary>
        const int _indexWidth = 20;
        const int _buttonWidth = 80;
        const int _buttonHeight = 25;
        const int _defaultItemHeight = 40;

        /// <summary>
        /// -1 means no row is hovered; the value comes from IndexFromPoint, which yields -1 when
        /// the point is over no item.
        /// </summary>
        int _hoverItemIndex = -1;

        protected int HoverItemIndex {
            get { return this._hoverItemIndex; }
            set { this._hoverItemIndex = value; }
        }

        /// <summary>
        /// Returns null when nothing is hovered or when the stored index is past the end, for
        /// example after items were removed while the index was kept.
        /// </summary>
        protected object HoverItem {
            get {
                if (-1 != _hoverItemIndex && _hoverItemIndex < Items.Count) {
                    return Items[_hoverItemIndex];
                }
                return null;
            }
        }

        /// <summary>
        /// One button is reused for every row and only moved, so at most one row shows it at a
        /// time.
        /// </summary>
        Button _actionButton;
        Size _actionButtonSize = new Size(_buttonWidth, _buttonHeight);
        string _actionButtonText = "Insert";
        bool _showItemIndex;
        bool _showActionButton;
        Color _selectedItemColor = SystemColors.ButtonFace;
        Color _hoverItemColor1 = SystemColors.ButtonShadow;
        Color _hoverItemColor2 = SystemColors.ButtonFace;
        private System.ComponentModel.IContainer components;

        #region Designer Accessible Properties
        /// <summary>
        /// Invalidate marks the whole control dirty and Update then paints it synchronously, so the
        /// change appears before the setter returns.
        /// </summary>
        [Browsable(true)]
        [Description("Automatically display item index text")]
        [Category("TextListBox")]
        public bool ShowItemIndex { 
            get { return _showItemIndex; }
            set { 
                _showItemIndex = value;
                Invalidate();
                Update();
            } 
        }

        [Browsable(true)]
        [Description("Display item action button")]
        [Category("TextListBox")]
        public bool ShowActionButton { 
            get { return _showActionButton; }
            set { 
                _showActionButton = value;
                Invalidate();
                Update();
            } 
        }

        /// <summary>
        /// Only repaints; the live button takes the new size the next time DisplayActionButton
        /// runs.
        /// </summary>
        [Browsable(true)]
        [Description("Size of context action button")]
        [Category("TextListBox")] 
        public Size ActionButtonSize {
            get { return _actionButtonSize;  }
            set { 
                _actionButtonSize = value;
                Invalidate();
                Update();
            }
        }

        /// <summary>
        /// As with the size, the live button's caption changes only on the next DisplayActionButton
        /// call.
        /// </summary>
        [Browsable(true)]
        [Description("Action button text")]
        [Category("TextListBox")]
        [Localizable(true)]
        public string ActionButtonText {
            get { return _actionButtonText; }
            set { 
                _actionButtonText = value;
                Invalidate();
                Update();
            }
        }



        [Browsable(true)]
        [Description("Selected item background color")]
        [Category("TextListBox")]
        public Color SelectedItemColor {
            get { return _selectedItemColor; }
            set { 
                _selectedItemColor = value;
                Invalidate();
                Update();
            }
        }

        [Browsable(true)]
        [Description("Hover item background first color")]
        [Category("TextListBox")]
        public Color HoverItemColor1 {
            get { return _hoverItemColor1; }
            set { 
                _hoverItemColor1 = value;
                Invalidate();
                Update();
            }
        }

        [Browsable(true)]
        [Description("Hover item background second color")]
        [Category("TextListBox")]
        public Color HoverItemColor2 {
            get { return _hoverItemColor2; }
            set { 
                _hoverItemColor2 = value;
                Invalidate();
                Update();
            }
        }
        #endregion
        #endregion Data Members

        #region Constructors
        /// <summary>
        /// OwnerDrawVariable makes the list call OnMeasureItem per item and OnDrawItem per row;
        /// ResizeRedraw repaints on every resize so the right-aligned button area follows the
        /// width. The button starts hidden and is a child control, so it draws over the rows.
        /// </summary>
        public TextListBox() {
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this.ItemHeight = _defaultItemHeight;
            this.ResizeRedraw = true;

            _actionButton = new Button();
            _actionButton.Text = ActionButtonText;
            _actionButton.Size = ActionButtonSize;
            _actionButton.Visible = false;
            _actionButton.UseVisualStyleBackColor = true;
            this._actionButton.Click += new EventHandler(_actionButton_Click);
            this._actionButton.Cursor = Cursors.Hand;
            Controls.Add(this._actionButton);

            if (DesignMode) {
                Items.Add("Design mode ListBox item");
                DisplayActionButton(0);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Forwards the click with the hovered item; OnMouseLeave keeps the hover index while the
        /// cursor is over the button, so this is the row the button sits on.
        /// </summary>
        void _actionButton_Click(object sender, EventArgs e) {
            if (null != ActionClick) {
                ActionClick(this, HoverItem);
            }
        }
        #endregion

        #region Event Declarations
        /// <summary>
        /// Handlers receive the list box and the item object itself, not its index.
        /// </summary>
        public delegate void ActionButtonEventHandler(object sender, object listBoxItem);
        #endregion
        
        #region Private Methods

        /// <summary>
        /// Only invalidates when the index changes: the previous row, if still valid, and the new
        /// row, so that both highlights are redrawn; true also invalidates child controls. Update
        /// runs on every call to flush any pending paint.
        /// </summary>
        private void UpdateHoverItem(int itemIndex) {
            if (itemIndex != _hoverItemIndex) {

                if (-1 != _hoverItemIndex && _hoverItemIndex < Items.Count) {
                    Invalidate(GetItemRectangle(_hoverItemIndex), true);
                }
                if (-1 != itemIndex) {
					Invalidate(GetItemRectangle(itemIndex), true);
                }
				
            }
            _hoverItemIndex = itemIndex;

            Update();
        }

        

        /// <summary>
        /// Right-aligns the button 2 pixels inside the row and centres it vertically. Example: a
        /// row with Top 40, Height 40 and Right 200 and an 80×25 button gives x = 200 − 80 − 2 =
        /// 118 and y = 40 + 20 − 12 = 48. Throws for -1 or an index past the end.
        /// </summary>
        private Point GetActionButtonLocation(int itemIndex) {
            if (-1 == itemIndex || itemIndex >= Items.Count) {
                throw new IndexOutOfRangeException(
                    "GetActionButtonLocation: Invalid ListBox item index"
                    );
            }
            Rectangle itemRect = GetItemRectangle(itemIndex);
            int x = itemRect.Right - ActionButtonSize.Width - 2;
            int y = itemRect.Top + itemRect.Height / 2 - ActionButtonSize.Height / 2; 
            return new Point(x, y);
        }

        /// <summary>
        /// Size and text are reapplied on each call, which is how property changes reach the live
        /// button; -1 or ShowActionButton being false hides it.
        /// </summary>
        private void DisplayActionButton(int itemIndex) {
            if (ShowActionButton) {
                if (-1 == itemIndex) {
                    _actionButton.Visible = false;
                    return;
                }

                _actionButton.Size = ActionButtonSize;
                _actionButton.Location = GetActionButtonLocation(itemIndex);
                _actionButton.Text = ActionButtonText;
                _actionButton.Visible = true;
            } else {
                _actionButton.Visible = false;
            }
        }
        #endregion


        #region Overriden Functions
        protected override void OnDoubleClick(EventArgs e) {
            base.OnDoubleClick(e);

            // Reads the current cursor position rather than event data, converting screen
            // coordinates to client coordinates.
            short itemIndex = (short)IndexFromPoint(
                PointToClient(Control.MousePosition)
                );

            if (-1 != itemIndex 
                && itemIndex < Items.Count
                && null != ActionClick
                ) {
                ActionClick(this, Items[itemIndex]);
            }

        }


        /// <summary>
        /// The hover index must be updated first because DisplayActionButton reads _hoverItemIndex.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            UpdateHoverItem((short)IndexFromPoint(e.Location));
            DisplayActionButton(_hoverItemIndex);
            base.OnMouseMove(e);

            
        }

        protected override void OnMouseHover(EventArgs e) {
            base.OnMouseHover(e);
        }


        /// <summary>
        /// Moving onto the child button raises MouseLeave on the list; this check keeps the hover
        /// state and the button in place in that case so the button stays clickable.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) {
            if (!_actionButton.ClientRectangle.Contains(
                _actionButton.PointToClient(Control.MousePosition))) {
                UpdateHoverItem(-1);
                DisplayActionButton(-1);
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Height is always the control's ItemHeight. Width grows by the button width plus 4, and
        /// by the index strip when shown. Example: a base width of 100 with the index shown becomes
        /// 100 + 84 + 20 = 204.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e) {
            base.OnMeasureItem(e);

            e.ItemHeight = ItemHeight;
            e.ItemWidth += ActionButtonSize.Width + 4;

            if (ShowItemIndex) {
                e.ItemWidth += _indexWidth;
            }
        }

        /// <summary>
        /// A -1 index or an empty list only clears the area to the window colour.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e) {
            
            if (-1 == e.Index) {
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                return;
            }

            if (0 >= Items.Count) {
                e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                return;
            }

            // Any exception while painting a row is caught here and not passed on, so that row
            // stops drawing where it failed.
            try {


                Object item = Items[e.Index];
                String text = GetItemText(item);
                
                // Text area example: bounds (0,0,200,40) inflate to (1,1,198,38). An 80-pixel
                // button cuts the width to 118, and the index strip shifts X to 21 and cuts the
                // width to 98.
                Rectangle textRect = Rectangle.Inflate(e.Bounds, -1, -1);
                                                
                if (ShowActionButton) {
                    textRect.Width -= ActionButtonSize.Width;
                }

                if (ShowItemIndex) {
                    textRect.X += _indexWidth;
                    textRect.Width -= _indexWidth;
                }

                // The index strip is the left 20 pixels of the full row bounds, not of the
                // inflated text area.
                Rectangle indexRect = e.Bounds;
                indexRect.Width = _indexWidth;


                // With SelectionMode.None nothing looks selected. Otherwise a selected row gets
                // the fill plus a rounded outline, and any other row gets the window colour.
                if (SelectionMode == SelectionMode.None) {
                    e.Graphics.FillRectangle(new SolidBrush(BackColor), e.Bounds);
                } else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) {
                    e.Graphics.FillRectangle(
                        new SolidBrush(SelectedItemColor), 
                        e.Bounds
                        );
                    DrawHelpers.DrawRoundRect(
                        e.Graphics,
                        SystemPens.AppWorkspace,
                        Rectangle.Inflate(e.Bounds, -1, -1),
                        4
                        );
                } else {
                    e.Graphics.FillRectangle(SystemBrushes.Window, e.Bounds);
                }

                // fill and draw an indent for hover item
                if (e.Index == _hoverItemIndex) {

                    // The hover overlay is painted after the background so it covers the selection
                    // fill. The gradient is defined over textRect while the fill covers the whole
                    // inner rectangle.
                    LinearGradientBrush hoverBrush1
                        = new LinearGradientBrush(
                        textRect,
                        HoverItemColor1,
                        HoverItemColor2,
                        LinearGradientMode.Vertical
                        );


                    Rectangle innerRect = Rectangle.Inflate(
                        e.Bounds,
                        -1,
                        -1
                        );

                    DrawHelpers.FillRoundRect(
                        e.Graphics,
                        hoverBrush1,
                        innerRect,
                        4
                        );


                    DrawHelpers.DrawRoundRect(
                        e.Graphics,
                        SystemPens.AppWorkspace,
                        innerRect,
                        4
                        );
                }


                // Draw text
                e.Graphics.DrawString(
                    text,
                    e.Font,
                    SystemBrushes.WindowText,
                    textRect,
                    new StringFormat() {
                        LineAlignment = StringAlignment.Center
                    }
                    );

                // Draw context menu placeholder in design mode
                if (DesignMode && ShowActionButton) {
                    // The placeholder sits 2 pixels right of the text area. It is centred with the
                    // _buttonHeight constant but takes its height from ActionButtonSize.
                    Rectangle buttonRect = new Rectangle(
                        textRect.Right + 2,
                        textRect.Top + textRect.Height / 2 - _buttonHeight / 2,
                        ActionButtonSize.Width - 4,
                        ActionButtonSize.Height
                        );

                    e.Graphics.DrawRectangle(
                        SystemPens.ActiveBorder,
                        buttonRect
                        );

                    e.Graphics.DrawString(
                        ActionButtonText,
                        e.Font,
                        SystemBrushes.WindowText,
                        buttonRect,
                        new StringFormat() {
                            LineAlignment = StringAlignment.Center,
                            Alignment = StringAlignment.Center
                        }
                        );
                }

                // Draw item index
                if (ShowItemIndex) {
                    // The number is one-based and centred in the strip from its measured size.
                    // Example: a strip 20 wide and a string 10 wide give xc = X + 10 − 5 = X + 5.
                    SizeF idxSize = e.Graphics.MeasureString(
                        (e.Index + 1).ToString(),
                        e.Font);

                    float xc = indexRect.X + indexRect.Width / 2 - idxSize.Width / 2;
                    float yc = indexRect.Y + indexRect.Height / 2 - idxSize.Height / 2;

                    e.Graphics.DrawString(
                        (e.Index + 1).ToString(),
                        e.Font,
                        SystemBrushes.WindowText,
                        xc,
                        yc);
                }
            } catch (Exception) {
                
            }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Only the components container is disposed here; base.Dispose disposes child controls,
        /// including the action button.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
       
    }

   
}
