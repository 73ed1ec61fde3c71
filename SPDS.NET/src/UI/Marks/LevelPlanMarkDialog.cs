/*
 * A modal form for editing a level mark on a plan: a typed numeric value, a border type (frame,
 * bottom line or none) and whether to show a plus sign. Init fills the controls from the mark.
 * Unlike a form that writes edits as they happen, nothing is written back until OK, which parses
 * the text and copies every control into the mark. The style button opens the style manager inside
 * a locked document and transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Styles;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;

namespace SPDS.NET.UI.Marks
{
	public class LevelPlanMarkDialog : Form
	{
		private readonly LevelPlanMarkerClass _mark;
		/// <summary>
		/// True when no mark was passed in and a new LevelPlanMarkerClass is being created.
		/// </summary>
		private readonly bool _new;

		private IContainer components;
		private Label _lb_border;
		private Button _btnStyle;
		private Label label3;
		private Button _button_cancel;
		private Button _button_ok;
		private Label _lb_value;
		private TextBox _txtValue;
		private ComboBox _cb_border;
		private CheckBox _ch_plus;
		private Button _btnHelp;

		public LevelPlanMarkDialog(LevelPlanMarkerClass mark = null)
		{
			InitializeComponent();
			_mark = mark ?? new LevelPlanMarkerClass();
			_new = mark == null;
			Init();
		}

		private void Init()
		{
			_txtValue.Text = LevelPlanMarkerBuilder.FormatValue(_mark);
			_cb_border.DataSource = new List<KeyValuePair<BorderTypeEnum, string>>
									{
										new KeyValuePair<BorderTypeEnum, string>(BorderTypeEnum.Frame, MainClass.lang.LevelPlanMark.BorderFrame),
										new KeyValuePair<BorderTypeEnum, string>(BorderTypeEnum.Bottom, MainClass.lang.LevelPlanMark.BorderBottom),
										new KeyValuePair<BorderTypeEnum, string>(BorderTypeEnum.None, MainClass.lang.LevelPlanMark.BorderNone)
									};
			_cb_border.ValueMember = "Key";
			_cb_border.DisplayMember = "Value";
			// The combo is bound to "Key", so the current BorderTypeEnum picks the matching
			// display text.
			_cb_border.SelectedValue = _mark.BorderType;
			_ch_plus.Checked = _mark.ShowPlus;
		}

		public LevelPlanMarkerClass Mark => _mark;

		private void Form_Load(object sender, EventArgs e)
		{
			Text = MainClass.lang.Props.LevelPlanMark;
			_button_ok.Text = MainClass.lang.Common.OK;
			_button_cancel.Text = MainClass.lang.Common.Cancel;
			_lb_value.Text = MainClass.lang.Props.Value;
			_lb_border.Text = MainClass.lang.LevelPlanMark.Border;
			_ch_plus.Text = MainClass.lang.LevelMark.Plus;

			_txtValue.SelectAll();
			_txtValue.Focus();
		}

		private void _button_ok_Click(object sender, EventArgs e)
		{
			// Normalises input for the invariant culture by trimming, turning the decimal comma
			// into a point and dropping spaces. For example, " 1 234,5 " becomes "1234.5".
			var str = _txtValue.Text.Trim().Replace(',', '.').Replace(" ", "");
			// If parsing fails, for example on empty text or letters, the mark keeps its previous
			// Value, but the other fields are still saved.
			if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out var val))
			{
				_mark.Value = val;
			}
			_mark.ShowPlus = _ch_plus.Checked;
			_mark.BorderType = (BorderTypeEnum) _cb_border.SelectedValue;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void _button_cancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Works like the style button on the other mark dialogs. After OK in the style manager, a
		/// new mark is switched to the document's default level-plan-mark style. A missing or
		/// mismatched style falls back to a new LevelPlanMarkStyleClass.
		/// </summary>
		private void _btnStyle_Click(object sender, EventArgs e)
		{
			var doc = ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			using (doc.LockDocument())
			using (var tr = doc.TransactionManager.StartTransaction())
			{
				var smd = new StyleManagerDialog(doc, tr, _mark.Style);
				if (ApplicationServices.Application.ShowModalDialog(smd) == DialogResult.OK)
				{
					if (_new)
					{
						var id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.LevelPlanMark);
						_mark.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.LevelPlanMark, id) as LevelPlanMarkStyleClass ?? new LevelPlanMarkStyleClass());
					}
				}
				// Committed regardless of the style dialog's result.
				tr.Commit();
			}
		}

		private void ShowHelp()
		{
			Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\LevelMarkOnPlan.htm");
		}

		/// <summary>
		/// F1 opens the level-mark help topic and is consumed. Other keys go to the base handling.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message message, Keys keys)
		{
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

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._lb_border = new System.Windows.Forms.Label();
			this._btnStyle = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this._button_cancel = new System.Windows.Forms.Button();
			this._button_ok = new System.Windows.Forms.Button();
			this._lb_value = new System.Windows.Forms.Label();
			this._txtValue = new System.Windows.Forms.TextBox();
			this._cb_border = new System.Windows.Forms.ComboBox();
			this._ch_plus = new System.Windows.Forms.CheckBox();
			this._btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _lb_border
			// 
			this._lb_border.Location = new System.Drawing.Point(12, 39);
			this._lb_border.Name = "_lb_border";
			this._lb_border.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._lb_border.Size = new System.Drawing.Size(87, 13);
			this._lb_border.TabIndex = 31;
			this._lb_border.Text = "_lb_border";
			this._lb_border.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _btnStyle
			// 
			this._btnStyle.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
			this._btnStyle.Location = new System.Drawing.Point(9, 101);
			this._btnStyle.Name = "_btnStyle";
			this._btnStyle.Size = new System.Drawing.Size(24, 24);
			this._btnStyle.TabIndex = 3;
			this._btnStyle.UseVisualStyleBackColor = true;
			this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(9, 89);
			this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(265, 2);
			this.label3.TabIndex = 29;
			// 
			// _button_cancel
			// 
			this._button_cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._button_cancel.Location = new System.Drawing.Point(195, 101);
			this._button_cancel.Name = "_button_cancel";
			this._button_cancel.Size = new System.Drawing.Size(75, 23);
			this._button_cancel.TabIndex = 6;
			this._button_cancel.Text = "cancel";
			this._button_cancel.UseVisualStyleBackColor = true;
			this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
			// 
			// _button_ok
			// 
			this._button_ok.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._button_ok.Location = new System.Drawing.Point(114, 101);
			this._button_ok.Name = "_button_ok";
			this._button_ok.Size = new System.Drawing.Size(75, 23);
			this._button_ok.TabIndex = 5;
			this._button_ok.Text = "ok";
			this._button_ok.UseVisualStyleBackColor = true;
			this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
			// 
			// _lb_value
			// 
			this._lb_value.Location = new System.Drawing.Point(9, 13);
			this._lb_value.Name = "_lb_value";
			this._lb_value.Size = new System.Drawing.Size(91, 13);
			this._lb_value.TabIndex = 34;
			this._lb_value.Text = "_lb_value";
			this._lb_value.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _txtValue
			// 
			this._txtValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._txtValue.Location = new System.Drawing.Point(106, 10);
			this._txtValue.Name = "_txtValue";
			this._txtValue.Size = new System.Drawing.Size(164, 20);
			this._txtValue.TabIndex = 0;
			// 
			// _cb_border
			// 
			this._cb_border.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._cb_border.FormattingEnabled = true;
			this._cb_border.Location = new System.Drawing.Point(105, 36);
			this._cb_border.Name = "_cb_border";
			this._cb_border.Size = new System.Drawing.Size(165, 21);
			this._cb_border.TabIndex = 1;
			// 
			// _ch_plus
			// 
			this._ch_plus.AutoSize = true;
			this._ch_plus.Location = new System.Drawing.Point(105, 65);
			this._ch_plus.Name = "_ch_plus";
			this._ch_plus.Size = new System.Drawing.Size(69, 17);
			this._ch_plus.TabIndex = 2;
			this._ch_plus.Text = "_ch_plus";
			this._ch_plus.UseVisualStyleBackColor = true;
			// 
			// _btnHelp
			// 
			this._btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
			this._btnHelp.Location = new System.Drawing.Point(39, 101);
			this._btnHelp.Name = "_btnHelp";
			this._btnHelp.Size = new System.Drawing.Size(24, 24);
			this._btnHelp.TabIndex = 4;
			this._btnHelp.UseVisualStyleBackColor = true;
			this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
			// 
			// LevelPlanMarkDialog
			// 
			this.AcceptButton = this._button_ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._button_cancel;
			this.ClientSize = new System.Drawing.Size(282, 136);
			this.Controls.Add(this._btnHelp);
			this.Controls.Add(this._ch_plus);
			this.Controls.Add(this._cb_border);
			this.Controls.Add(this._lb_value);
			this.Controls.Add(this._txtValue);
			this.Controls.Add(this._lb_border);
			this.Controls.Add(this._btnStyle);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._button_cancel);
			this.Controls.Add(this._button_ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "LevelPlanMarkDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Отметка уровня на плане";
			this.Load += new System.EventHandler(this.Form_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
