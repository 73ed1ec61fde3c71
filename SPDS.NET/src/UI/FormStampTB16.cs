/*
 * Edits the single tagged field of this stamp over its picture. Values pass in and out through
 * SetFieldValue and GetFieldValue, which swap "\P" and CRLF. OK sets the dialog result and closes
 * the form, and Cancel is wired as the form's cancel button.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
	internal partial class FormStampTB16 : Form, IStampValue
	{
		public FormStampTB16(String name)
		{
			InitializeComponent();

			Text = name;
			button_ok.Text = MainClass.lang.Common.OK;
			button_cancel.Text = MainClass.lang.Common.Cancel;
		}

		public String GetFieldValue(string name)
		{
			// The lookup is by the Tag text of top-level controls, not by control name. A miss or
			// a non-text-box match returns null.
			Control control = Controls.Cast<Control>()
				.FirstOrDefault(i => String.Equals(name, i.Tag as String));
			if (control == null)
				return null;

			TextBox textBox = control as TextBox;
			if (textBox == null)
				return null;

			return textBox.Text == null ? null : textBox.Text.Replace("\r\n", @"\P");
		}

		public void SetFieldValue(String name, String value, Boolean readOnly)
		{
			Control control = Controls.Cast<Control>()
				.FirstOrDefault(i => String.Equals(name, i.Tag as String));
			if (control == null)
				return;

			TextBox textBox = control as TextBox;
			if (textBox == null)
				return;

			// Null stays null rather than being converted. readOnly only toggles Enabled.
			textBox.Text = value == null ? null : value.Replace(@"\P", "\r\n");
			textBox.Enabled = !readOnly;
		}

		private void button_ok_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void ShowHelp()
		{
			Help.ShowHelp(
				this,
				SupportClass.GetHelpFileName(),
				HelpNavigator.Topic,
				@"Html\Format.htm");
		}

		protected override bool ProcessCmdKey(ref Message message, Keys keys)
		{
			// Returning true marks F1 as handled, so it is not passed on further.
			if (keys == Keys.F1)
			{
				ShowHelp();
				return true;
			}
			return base.ProcessCmdKey(ref message, keys);
		}

		private void _btnHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}
	}
}
