using System.Windows.Forms;

namespace SPDS.NET.UI
{
    /// <summary>
    /// Edits the name and the text of one record of the technical-notes dictionary. The values are
    /// read from the boxes, so the caller may set them before or after the form is built.
    /// </summary>
    public class NodeEditDialog : Form
    {
        private Label lbl_name;
        private Label lbl_text;
        private TextBox tb_name;
        private TextBox tb_text;
        private Button button_ok;
        private Button button_cancel;

        public NodeEditDialog()
        {
            InitializeComponent();
            var lang = MainClass.lang.TechnicalSpec;
            Text = lang.LabelEditTitle;
            lbl_name.Text = lang.LabelName;
            lbl_text.Text = lang.LblEnterText;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;
        }

        public string name_value { get => tb_name.Text; set => tb_name.Text = value; }

        /// <summary>
        /// Paragraph codes \P are shown as line breaks and written back as \P.
        /// </summary>
        public string text_value { get => tb_text.Text.Replace("\r\n", @"\P"); set => tb_text.Text = value?.Replace(@"\P", "\r\n"); }

        private void InitializeComponent()
        {
            lbl_name = DialogLayout.Label("lbl_name", 0);
            tb_name = DialogLayout.TextBox("tb_name", 0, 115, 300);
            lbl_text = DialogLayout.Label("lbl_text", 1);
            tb_text = DialogLayout.TextBox("tb_text", 1, 115, 300);
            tb_text.Multiline = true;
            tb_text.AcceptsReturn = true;
            tb_text.ScrollBars = ScrollBars.Vertical;
            tb_text.Height = 120;
            button_ok = DialogLayout.Button("button_ok", 259, 165, 75, null, null);
            button_ok.DialogResult = DialogResult.OK;
            button_cancel = DialogLayout.Button("button_cancel", 340, 165, 75, null, null);
            button_cancel.DialogResult = DialogResult.Cancel;
            AcceptButton = button_ok;
            CancelButton = button_cancel;
            DialogLayout.Form(this, "NodeEditDialog", lbl_name, tb_name, lbl_text, tb_text, button_ok, button_cancel);
        }
    }
}
