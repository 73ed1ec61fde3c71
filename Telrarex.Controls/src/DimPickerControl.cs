/*
 * A control that paints a grid of gray dots, DefaultDimSize.Width columns by DefaultDimSize.Height
 * rows, inside the client area minus DimPadding, over a button-face background with a blue border.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telrarex
{
    public  class DimPickerControl : Control 
    {
        public DimPickerControl()
        {            
            InitializeComponent();
            // Repaints the whole control on every resize, so the dot spacing follows the new size.
            ResizeRedraw = true;
        }


        private Size _defaultDimSize = new Size(4, 4);
        private Padding _dimPadding = new Padding(5);

       
        public Size DimSize { get; set; }

        public Size DefaultDimSize
        {
            get { return _defaultDimSize; }
            set
            {
                // Invalidate followed by Update repaints at once, so the new grid shows before the
                // setter returns.
                _defaultDimSize = value;
                Invalidate();
                Update();
            }
        }

        public Padding DimPadding
        {
            get { return _dimPadding; }
            set
            {
                // Unlike DefaultDimSize, this does not repaint; the new padding shows on the next
                // paint.
                _dimPadding = value;
            }
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.FillRectangle(SystemBrushes.ButtonFace,ClientRectangle);
            pe.Graphics.DrawRectangle(Pens.Blue,Rectangle.Inflate(ClientRectangle,-1,-1));

            Rectangle rc = ClientRectangle;
            rc.X += DimPadding.Left;
            rc.Y += DimPadding.Top;
            rc.Width -= (DimPadding.Left + DimPadding.Right);
            rc.Height -= (DimPadding.Top + DimPadding.Bottom);


            // Cell size is integer division of the padded area by the column and row counts.
            // Example: 100 wide with padding 5 on each side and 4 columns gives (100 - 10) / 4 =
            // 22, leaving 2 pixels at the right. A count of zero throws DivideByZeroException.
            int dx = rc.Width / DefaultDimSize.Width;
            int dy = rc.Height / DefaultDimSize.Height;


            for (int i = 0; i < DefaultDimSize.Width; i++)
            {
                for (int j = 0; j < DefaultDimSize.Height; j++)
                {
                    Rectangle rc2 = new Rectangle(rc.X + dx * i, rc.Y + dy * j,dx,dy);
                    // Each dot is a 6 by 6 circle centred in its cell, hence the minus 3 on each
                    // axis; it is outlined, then filled, in gray.
                    float X = rc2.X + rc2.Width / 2f - 3;
                    float Y = rc2.Y + rc2.Height / 2f - 3;


                    pe.Graphics.DrawPie(Pens.Gray,X,Y,6,6,0,360);
                    pe.Graphics.FillPie(Brushes.Gray,X,Y,6,6,0,360);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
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
