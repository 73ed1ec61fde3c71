/*
 * Edits the fields of a title-block stamp: text boxes placed over a picture of the stamp, each one
 * tagged with a field name. A caller fills the boxes with SetFieldValue, shows the form as a
 * dialog, and after OK reads them back with GetFieldValue. The two methods convert between the
 * "\P" line-break marker and Windows line breaks.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
	internal partial class FormStampTB15 : Form, IStampValue
	{
		public FormStampTB15(String name)
		{
			InitializeComponent();

			Text = name;
			button_ok.Text = MainClass.lang.Common.OK;
			button_cancel.Text = MainClass.lang.Common.Cancel;
		}

		public String GetFieldValue(string name)
		{
			// Only the form's direct child controls are searched, by matching the name against
			// each control's Tag. An unknown name, or a match that is not a text box, yields null.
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

			// For example, "A\PB" becomes "A", CRLF, "B". A read-only field is disabled but still
			// shows its value.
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
			// F1 is handled here, before the focused control sees it, so help opens from anywhere
			// on the form.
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
