/*
 * Wraps an AutoCAD TrueColorPicker combo box in a zero-height user control so that only its
 * drop-down list is ever seen. The picker sits just above the control's top edge. Entering the
 * control starts a timer, and its single tick widens the picker and opens the list through a
 * reflected WndProc call. Picking a color pushes a Return key through dialog-key processing, and
 * AcadColor reads or sets the picker's current color.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Colors;

namespace SPDS.NET.UI
{
    public class ColorSelectControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer;

        public Color AcadColor
        {
            get { return m_picker.GetCurrentItemColor(); }
            set { m_picker.SetCurrentByColor(value); }
        }

        /// <summary>
        /// Win32 combo-box message: a nonzero wParam opens the list, and zero closes it.
        /// </summary>
        private const int CB_SHOWDROPDOWN = 0x014F;
        private TrueColorPicker m_picker = new TrueColorPicker();

        public ColorSelectControl()
        {
            InitializeComponent();
            // With height 0 and the picker placed at minus its own height, the combo box lies
            // outside the visible area.
            Height = 0;
            m_picker.Top = -m_picker.Height;
            m_picker.Left = 0;
            m_picker.SelectionChanged += new EventHandler(ProcessSelectChanged);
            Controls.Add(m_picker);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_picker.SelectionChanged -= new EventHandler(ProcessSelectChanged);
                Controls.Remove(m_picker);
                m_picker.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the message by hand and passes it to the picker's non-public WndProc, found by
        /// reflection. Any exception from the lookup or the call is dropped, so the list stays as
        /// it was.
        /// </summary>
        public void DropDown(bool bDrop)
        {
            try
            {
                int nDrop = bDrop ? 1 : 0;
                Message win = new Message();
                win.HWnd = m_picker.Handle;
                win.Msg = CB_SHOWDROPDOWN;
                win.WParam = new IntPtr(nDrop);
                Type type = typeof(TrueColorPicker);
                System.Reflection.MethodInfo method = type.GetMethod("WndProc", 
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                method.Invoke(m_picker, new object[] { win });
            }
            catch
            {
            }
        }

        private void ShowControl()
        {
            m_picker.Top = -m_picker.Height;
            m_picker.Left = 0;
            // A 43-pixel-wide control still gets a 100-pixel picker, while wider controls pass
            // their own width through.
            m_picker.Width = Math.Max(100, Width);
            DropDown(true);
        }

        private void ColorSelectControl_DoubleClick(object sender, EventArgs e)
        {
            ShowControl();
        }

        private void ColorSelectControl_Enter(object sender, EventArgs e)
        {
            timer.Start();
        }

        private void ColorSelectControl_Load(object sender, EventArgs e)
        {
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first makes each tick one-shot, so each Enter opens the list
            // once.
            timer.Enabled = false;
            ShowControl();
        }

        private void ProcessSelectChanged(Object sender, EventArgs e)
        {
            // Lets a containing form react to the pick, for example through its accept button.
            ProcessDialogKey(Keys.Return);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorSelectControl";
            this.Size = new System.Drawing.Size(43, 27);
            this.Load += new System.EventHandler(this.ColorSelectControl_Load);
            this.DoubleClick += new System.EventHandler(this.ColorSelectControl_DoubleClick);
            this.Enter += new System.EventHandler(this.ColorSelectControl_Enter);
            this.ResumeLayout(false);
        }
    }
}
