/*
 * A small modal form that shows a dip key's formatted value read-only and lets the user pick how
 * the value is presented (ratio, decimal, percent, permille or degrees), set the on-plan flag,
 * open the style manager and view help. Edits go straight into the wrapped DipKeyClass as the
 * controls change, so OK and Cancel only set the dialog result. The _init flag stops the change
 * handlers from writing back while Init fills the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Styles;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;

namespace SPDS.NET.UI.Marks
{
	public class DipKeyDialog : Form
	{
		private readonly DipKeyClass _dipkey;
		/// <summary>
		/// True when the caller passed no key, so the dialog works on a fresh DipKeyClass.
		/// </summary>
		private readonly bool _new;

		private IContainer components;
		private Label _lb_present;
		private Button _btnStyle;
		private Label label3;
		private Button _button_cancel;
		private Button _button_ok;
		private Label _lb_value;
		private TextBox _txtValue;
		private ComboBox _cb_present;
		private CheckBox _ch_onplan;
		private Button _btnHelp;
		/// <summary>
		/// Starts true so that setting DataSource and SelectedValue in Init does not trigger the
		/// handlers to write into _dipkey.
		/// </summary>
		private bool _init = true;

		public DipKeyDialog(DipKeyClass dipkey = null)
		{
			InitializeComponent();
			_dipkey = dipkey ?? new DipKeyClass();
			_new = dipkey == null;
			Init();
		}

		private void Init()
		{
			_txtValue.Text = DipKeyBuilder.FormatValue(_dipkey);
			_cb_present.DataSource = new List<KeyValuePair<AngleTypeEnum, string>>
									 {
										 new KeyValuePair<AngleTypeEnum, string>(AngleTypeEnum.Ratio, MainClass.lang.DipKey.Ratio),
										 new KeyValuePair<AngleTypeEnum, string>(AngleTypeEnum.Decimal, MainClass.lang.DipKey.Decimal),
										 new KeyValuePair<AngleTypeEnum, string>(AngleTypeEnum.Percent, MainClass.lang.DipKey.Percent),
										 new KeyValuePair<AngleTypeEnum, string>(AngleTypeEnum.Permille, MainClass.lang.DipKey.Permille),
										 new KeyValuePair<AngleTypeEnum, string>(AngleTypeEnum.Degree, MainClass.lang.DipKey.Degree)
									 };
			_cb_present.ValueMember = "Key";
			_cb_present.DisplayMember = "Value";
			// Matched against the "Key" member, so the list item whose AngleTypeEnum equals the
			// key's current type is selected.
			_cb_present.SelectedValue = _dipkey.ValueType;
			_ch_onplan.Checked = _dipkey.OnPlan;
			_init = false;
		}

		/// <summary>
		/// The edited key. It is the caller's own instance, or a new one when none was given.
		/// </summary>
		public DipKeyClass DipKey => _dipkey;

		private void Form_Load(object sender, EventArgs e)
		{
			Text = MainClass.lang.Props.DipKey;
			_button_ok.Text = MainClass.lang.Common.OK;
			_button_cancel.Text = MainClass.lang.Common.Cancel;
			_lb_value.Text = MainClass.lang.Props.Value;
			_lb_present.Text = MainClass.lang.Props.AngleType;
			_ch_onplan.Text = MainClass.lang.Props.OnPlan;

			_txtValue.SelectAll();
			_txtValue.Focus();
		}

		/// <summary>
		/// Stores the chosen presentation in the key and reformats the read-only text. For example,
		/// choosing Percent shows the same slope formatted as a percentage.
		/// </summary>
		private void _cb_border_SelectedValueChanged(object sender, EventArgs e)
		{
			if (_init) return;
			_dipkey.ValueType = (AngleTypeEnum) _cb_present.SelectedValue;
			_txtValue.Text = DipKeyBuilder.FormatValue(_dipkey);
		}

		private void _ch_onplan_CheckedChanged(object sender, EventArgs e)
		{
			if (!_init)
				_dipkey.OnPlan = _ch_onplan.Checked;
		}

		/// <summary>
		/// Only sets the result, because the combo and checkbox handlers have already written to
		/// _dipkey.
		/// </summary>
		private void _button_ok_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void _button_cancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void _btnStyle_Click(object sender, EventArgs e)
		{
			var doc = ApplicationServices.Application.DocumentManager.MdiActiveDocument;
			// The document is locked for the style manager, which works inside this transaction.
			using (doc.LockDocument())
			using (var tr = doc.TransactionManager.StartTransaction())
			{
				var smd = new StyleManagerDialog(doc, tr, _dipkey.Style);
				if (ApplicationServices.Application.ShowModalDialog(smd) == DialogResult.OK)
				{
					// For a new key, the document's default dip-key style is applied again. If
					// that style is missing or of another type, a new DipKeyStyleClass is used
					// instead.
					if (_new)
					{
						var id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.DipKey);
						_dipkey.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.DipKey, id) as DipKeyStyleClass ?? new DipKeyStyleClass());
						// Setting the combo runs the change handler, since _init is false by now,
						// so the text is reformatted for the key's type after the style change.
						_cb_present.SelectedValue = _dipkey.ValueType;
					}
				}
				// Committed whether the style dialog returned OK or not.
				tr.Commit();
			}
		}

		private void ShowHelp()
		{
			Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\DipKey.htm");
		}

		protected override bool ProcessCmdKey(ref Message message, Keys keys)
		{
			if (keys == Keys.F1)
			{
				ShowHelp();
				// Returning true marks F1 as handled, so the form processes it no further.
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
			this._lb_present = new System.Windows.Forms.Label();
			this._btnStyle = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this._button_cancel = new System.Windows.Forms.Button();
			this._button_ok = new System.Windows.Forms.Button();
			this._lb_value = new System.Windows.Forms.Label();
			this._txtValue = new System.Windows.Forms.TextBox();
			this._cb_present = new System.Windows.Forms.ComboBox();
			this._ch_onplan = new System.Windows.Forms.CheckBox();
			this._btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _lb_present
			// 
			this._lb_present.Location = new System.Drawing.Point(12, 39);
			this._lb_present.Name = "_lb_present";
			this._lb_present.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._lb_present.Size = new System.Drawing.Size(113, 13);
			this._lb_present.TabIndex = 31;
			this._lb_present.Text = "_lb_present";
			this._lb_present.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _btnStyle
			// 
			this._btnStyle.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
			this._btnStyle.Location = new System.Drawing.Point(9, 110);
			this._btnStyle.Name = "_btnStyle";
			this._btnStyle.Size = new System.Drawing.Size(24, 24);
			this._btnStyle.TabIndex = 2;
			this._btnStyle.UseVisualStyleBackColor = true;
			this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
			// 
			// label3
			// 
			this.label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(9, 98);
			this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(289, 2);
			this.label3.TabIndex = 29;
			// 
			// _button_cancel
			// 
			this._button_cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._button_cancel.Location = new System.Drawing.Point(219, 110);
			this._button_cancel.Name = "_button_cancel";
			this._button_cancel.Size = new System.Drawing.Size(75, 23);
			this._button_cancel.TabIndex = 5;
			this._button_cancel.Text = "cancel";
			this._button_cancel.UseVisualStyleBackColor = true;
			this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
			// 
			// _button_ok
			// 
			this._button_ok.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this._button_ok.Location = new System.Drawing.Point(138, 110);
			this._button_ok.Name = "_button_ok";
			this._button_ok.Size = new System.Drawing.Size(75, 23);
			this._button_ok.TabIndex = 4;
			this._button_ok.Text = "ok";
			this._button_ok.UseVisualStyleBackColor = true;
			this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
			// 
			// _lb_value
			// 
			this._lb_value.Location = new System.Drawing.Point(9, 13);
			this._lb_value.Name = "_lb_value";
			this._lb_value.Size = new System.Drawing.Size(116, 13);
			this._lb_value.TabIndex = 34;
			this._lb_value.Text = "_lb_value";
			this._lb_value.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _txtValue
			// 
			this._txtValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._txtValue.Location = new System.Drawing.Point(131, 10);
			this._txtValue.Name = "_txtValue";
			this._txtValue.ReadOnly = true;
			this._txtValue.Size = new System.Drawing.Size(163, 20);
			this._txtValue.TabIndex = 33;
			// 
			// _cb_present
			// 
			this._cb_present.FormattingEnabled = true;
			this._cb_present.Location = new System.Drawing.Point(131, 36);
			this._cb_present.Name = "_cb_present";
			this._cb_present.Size = new System.Drawing.Size(121, 21);
			this._cb_present.TabIndex = 0;
			this._cb_present.SelectedValueChanged += new System.EventHandler(this._cb_border_SelectedValueChanged);
			// 
			// _ch_onplan
			// 
			this._ch_onplan.AutoSize = true;
			this._ch_onplan.Location = new System.Drawing.Point(131, 68);
			this._ch_onplan.Name = "_ch_onplan";
			this._ch_onplan.Size = new System.Drawing.Size(82, 17);
			this._ch_onplan.TabIndex = 1;
			this._ch_onplan.Text = "_ch_onplan";
			this._ch_onplan.UseVisualStyleBackColor = true;
			this._ch_onplan.CheckedChanged += new System.EventHandler(this._ch_onplan_CheckedChanged);
			// 
			// _btnHelp
			// 
			this._btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
			this._btnHelp.Location = new System.Drawing.Point(39, 110);
			this._btnHelp.Name = "_btnHelp";
			this._btnHelp.Size = new System.Drawing.Size(24, 24);
			this._btnHelp.TabIndex = 3;
			this._btnHelp.UseVisualStyleBackColor = true;
			this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
			// 
			// DipKeyDialog
			// 
			this.AcceptButton = this._button_ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._button_cancel;
			this.ClientSize = new System.Drawing.Size(306, 145);
			this.Controls.Add(this._btnHelp);
			this.Controls.Add(this._ch_onplan);
			this.Controls.Add(this._cb_present);
			this.Controls.Add(this._lb_value);
			this.Controls.Add(this._txtValue);
			this.Controls.Add(this._lb_present);
			this.Controls.Add(this._btnStyle);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._button_cancel);
			this.Controls.Add(this._button_ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "DipKeyDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Обозначение уклона";
			this.Load += new System.EventHandler(this.Form_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
