/*
 * Shows a modal about box whose name, description and captions follow the current language.
 */
using System.Reflection;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
    /// <summary>
    /// Shows the module's name, version and description.
    /// </summary>
    public class AboutDialog : Form
    {
        private Label lbl_name;
        private Label lbl_version;
        private Label lbl_desc;
        private Button button_ok;

        public AboutDialog()
        {
            InitializeComponent();
            var lang = new Language.LanguageAboutClass(MainClass.lang.Language);
            Text = lang.Title;
            lbl_name.Text = lang.AppFullName;
            // The version is read at run time from the assembly that holds this code.
            lbl_version.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lbl_desc.Text = lang.Description;
            // The OK caption comes from the shared language texts, not from the about-box texts.
            button_ok.Text = MainClass.lang.Common.OK;
        }

        private void InitializeComponent()
        {
            lbl_name = new Label { Name = "lbl_name", Location = new System.Drawing.Point(12, 12), Size = new System.Drawing.Size(360, 16), Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) };
            lbl_version = new Label { Name = "lbl_version", Location = new System.Drawing.Point(12, 32), Size = new System.Drawing.Size(360, 16) };
            lbl_desc = new Label { Name = "lbl_desc", Location = new System.Drawing.Point(12, 56), Size = new System.Drawing.Size(360, 60) };
            button_ok = DialogLayout.Button("button_ok", 297, 124, 75, null, null);
            button_ok.DialogResult = DialogResult.OK;
            AcceptButton = button_ok;
            CancelButton = button_ok;
            DialogLayout.Form(this, "AboutDialog", lbl_name, lbl_version, lbl_desc, button_ok);
        }
    }
}
