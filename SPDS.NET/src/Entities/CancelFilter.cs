using System.Windows.Forms;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Message filter that notes whether Esc was pressed while it was installed (for example
    /// during the in-place text editor). It lets every message through.
    /// </summary>
    public class CancelFilter : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;

        public bool Canceled { get; private set; }

        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_KEYDOWN && ((Keys)(int)m.WParam & Keys.KeyCode) == Keys.Escape) Canceled = true;
            return false;
        }
    }
}
