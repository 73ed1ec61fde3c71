using System;
using System.Windows.Forms;

namespace SPDS.NET.Helpers
{
    /// <summary>
    /// Shared handlers of the grips' context menus.
    /// </summary>
    public static class ContextMenuHelper
    {
        /// <summary>
        /// Closes the menu when the mouse leaves it, so a grip menu does not stay open.
        /// </summary>
        public static void MouseLeaveHandler(object sender, EventArgs e)
        {
            (sender as ToolStripDropDown)?.Close();
        }
    }
}
