/*
 * Dialog that sets up an arc axis: its marker name, whether markers go on both sides, and a
 * trailing 'c' on the marker suffix. The constructor wraps the caller's axis or makes a new one.
 * Init copies its values into the controls, and the OK handler writes them back onto that same
 * object, which the caller reads through AxisArc. The style button opens the style manager under a
 * document lock and transaction, and resets a new axis to the document's default axis style.
 */
using System;
using SPDS.NET.Entities;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.AxisArc
{
	/// <summary>
	/// Форма создания дуговой оси
	/// </summary>
	internal class FormAxisArcCreate : Form
	{
		/// <summary>
		/// The axis the dialog edits in place; OK changes this object directly, Cancel leaves it as
		/// it was.
		/// </summary>
		private AxisArcClass _axis;

		/// <summary>
		/// Редактируем или создаём
		/// </summary>
		private readonly bool _new;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button _button_cancel;
		private System.Windows.Forms.Button _button_ok;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label _lb_marker;
		private System.Windows.Forms.CheckBox _chDoubleSide;
		private System.Windows.Forms.TextBox _txtMarkerName;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button _btnStyle;
		private System.Windows.Forms.CheckBox _chMarkerSuf;
		private System.Windows.Forms.Button _btnHelp;

		/// <summary>
		/// A null argument means a new axis is being created; this sets _new, which only the style
		/// button reads.
		/// </summary>
		public FormAxisArcCreate(AxisArcClass axis=null)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_axis = axis == null ? new AxisArcClass() : axis;
			// Tested on the parameter, not on _axis, because _axis is never null after the line
			// above.
			_new = axis==null;

			// Must run after InitializeComponent, since it writes into the controls created there.
			Init();
		}

		/// <summary>
		/// The suffix button starts pressed only when Text1.Suffix already ends with "c".
		/// </summary>
		private void Init()
		{
			//Заполнить обозначение
			_txtMarkerName.Text = _axis.Text1.Name;
			//Нанесение обозначения с двух сторон оси
			_chDoubleSide.Checked = _axis.MarkersDblSide;
			//Состояние суффикса 'c'
			_chMarkerSuf.Checked = _axis.Text1.Suffix.EndsWith("c");

			_txtMarkerName.Focus();
		}
		
		public AxisArcClass AxisArc
		{
			get
			{
				return _axis;
			}
		}

		/// <summary>
		/// Replaces the designer's placeholder texts with strings from MainClass.lang.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
		{
			var lang = MainClass.lang.Axis;
			
			//Заголовок окна
			Text = MainClass.lang.Forms.ArcAxis;
			_lb_marker.Text = lang.Marker;
			_chDoubleSide.Text = lang.MarkerDoubleSide;
			_button_ok.Text = MainClass.lang.Common.OK;
			_button_cancel.Text = MainClass.lang.Common.Cancel;

			_txtMarkerName.Focus();
		}
		
		private void button_cancel_Click(object sender, EventArgs e)
		{
			DialogResult=DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Enter also lands here, because this button is the form's AcceptButton.
		/// </summary>
		private void button_ok_Click(object sender, EventArgs e)
		{
			_axis.Text1.Name = _txtMarkerName.Text;
			_axis.MarkersDblSide = _chDoubleSide.Checked;

			if (_chMarkerSuf.Checked)
			{
				//Добавить к маркерной выноске ось (в конце добавим букву "С")
				if (!_axis.Text1.Suffix.EndsWith("c"))
				{
					_axis.Text1.Suffix += "c";
				}
			}
			//Удалить букву 'С' из обозначения оси, если она есть
			else if (_axis.Text1.Suffix.EndsWith("c"))
			{
				// Removes exactly one trailing character: "12c" becomes "12" and "cc" becomes "c".
				_axis.Text1.Suffix = _axis.Text1.Suffix.Substring(0, _axis.Text1.Suffix.Length - 1);
			}

			DialogResult=DialogResult.OK;
			Close();
		}
		
		/// <summary>
		/// The lock and the transaction stay open while the modal style manager runs, which gives
		/// it access to the drawing.
		/// </summary>
		private void _btnStyle_Click(object sender, EventArgs e)
		{
			var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			using (doc.LockDocument())
			{
				using (var tr = doc.TransactionManager.StartTransaction())
				{
					var startDlg = new StyleManagerDialog(doc, tr, _axis.Style);
					if (Application.ShowModalDialog(startDlg) == DialogResult.OK)
					{
						// An existing axis keeps its style here; only a new axis is reset.
						if (_new)
						{
							var id = MainClass.GetStylesByDoc().GetDefaultStyleId(_axis.EntityType);
							// Falls back to a fresh AxisStyleClass when the default style is
							// missing or has another type.
							_axis.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(_axis.EntityType, id) as SPDS.NET.Styles.AxisStyleClass ?? new SPDS.NET.Styles.AxisStyleClass());

							// Copies the style's bend angles onto the axis through
							// SupportClass.ToRadian.
							_axis.IzlomBegAngle = SupportClass.ToRadian(_axis.Style.IzlomBegAngle);
							_axis.IzlomEndAngle = SupportClass.ToRadian(_axis.Style.IzlomEndAngle);
						}
					}

					// Runs whether or not the style manager returned OK.
					tr.Commit();
				}
			}
		}

		private void _btnHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}

		private void ShowHelp()
		{
			Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Page_39.htm");
		}

		/// <summary>
		/// Returning true for F1 marks the key as handled, so it goes no further; other keys take
		/// the normal path.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message message, Keys keys)
		{
#pragma warning disable IDE0010 // Добавить отсутствующие альтернативы.
			switch (keys)
			{
				case Keys.F1:
					ShowHelp();
					return true;
			}
#pragma warning restore IDE0010 // Добавить отсутствующие альтернативы.

			return base.ProcessCmdKey(ref message, keys);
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
			this._button_cancel = new System.Windows.Forms.Button();
			this._button_ok = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this._chMarkerSuf = new System.Windows.Forms.CheckBox();
			this._lb_marker = new System.Windows.Forms.Label();
			this._chDoubleSide = new System.Windows.Forms.CheckBox();
			this._txtMarkerName = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this._btnHelp = new System.Windows.Forms.Button();
			this._btnStyle = new System.Windows.Forms.Button();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// _button_cancel
			// 
			this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._button_cancel.Location = new System.Drawing.Point(174, 82);
			this._button_cancel.Name = "_button_cancel";
			this._button_cancel.Size = new System.Drawing.Size(75, 23);
			this._button_cancel.TabIndex = 4;
			this._button_cancel.Text = "cancel";
			this._button_cancel.UseVisualStyleBackColor = true;
			this._button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
			// 
			// _button_ok
			// 
			this._button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._button_ok.Location = new System.Drawing.Point(93, 82);
			this._button_ok.Name = "_button_ok";
			this._button_ok.Size = new System.Drawing.Size(75, 23);
			this._button_ok.TabIndex = 3;
			this._button_ok.Text = "ok";
			this._button_ok.UseVisualStyleBackColor = true;
			this._button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this._chMarkerSuf);
			this.panel2.Controls.Add(this._lb_marker);
			this.panel2.Controls.Add(this._chDoubleSide);
			this.panel2.Controls.Add(this._txtMarkerName);
			this.panel2.Location = new System.Drawing.Point(7, 2);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(247, 66);
			this.panel2.TabIndex = 0;
			// 
			// _chMarkerSuf
			// 
			this._chMarkerSuf.Appearance = System.Windows.Forms.Appearance.Button;
			this._chMarkerSuf.Location = new System.Drawing.Point(219, 8);
			this._chMarkerSuf.Name = "_chMarkerSuf";
			this._chMarkerSuf.Size = new System.Drawing.Size(25, 23);
			this._chMarkerSuf.TabIndex = 1;
			this._chMarkerSuf.Text = "'c'";
			this._chMarkerSuf.UseVisualStyleBackColor = true;
			// 
			// _lb_marker
			// 
			this._lb_marker.Location = new System.Drawing.Point(9, 13);
			this._lb_marker.Name = "_lb_marker";
			this._lb_marker.Size = new System.Drawing.Size(128, 13);
			this._lb_marker.TabIndex = 24;
			this._lb_marker.Text = "lb_marker";
			this._lb_marker.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _chDoubleSide
			// 
			this._chDoubleSide.Location = new System.Drawing.Point(5, 36);
			this._chDoubleSide.Name = "_chDoubleSide";
			this._chDoubleSide.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this._chDoubleSide.Size = new System.Drawing.Size(151, 17);
			this._chDoubleSide.TabIndex = 2;
			this._chDoubleSide.Text = "ch_double_side";
			this._chDoubleSide.UseVisualStyleBackColor = true;
			// 
			// _txtMarkerName
			// 
			this._txtMarkerName.Location = new System.Drawing.Point(142, 10);
			this._txtMarkerName.Name = "_txtMarkerName";
			this._txtMarkerName.Size = new System.Drawing.Size(71, 20);
			this._txtMarkerName.TabIndex = 0;
			this._txtMarkerName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(10, 67);
			this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(241, 2);
			this.label3.TabIndex = 8;
			// 
			// _btnHelp
			// 
			this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
			this._btnHelp.Location = new System.Drawing.Point(38, 82);
			this._btnHelp.Name = "_btnHelp";
			this._btnHelp.Size = new System.Drawing.Size(24, 24);
			this._btnHelp.TabIndex = 2;
			this._btnHelp.UseVisualStyleBackColor = true;
			this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
			// 
			// _btnStyle
			// 
			this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
			this._btnStyle.Location = new System.Drawing.Point(8, 82);
			this._btnStyle.Name = "_btnStyle";
			this._btnStyle.Size = new System.Drawing.Size(24, 24);
			this._btnStyle.TabIndex = 1;
			this._btnStyle.UseVisualStyleBackColor = true;
			this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
			// 
			// FormAxisArcCreate
			// 
			this.AcceptButton = this._button_ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._button_cancel;
			this.ClientSize = new System.Drawing.Size(261, 117);
			this.Controls.Add(this._btnHelp);
			this.Controls.Add(this._btnStyle);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this._button_cancel);
			this.Controls.Add(this._button_ok);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.KeyPreview = true;
			this.Name = "FormAxisArcCreate";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Создать ось";
			this.Load += new System.EventHandler(this.Form_Load);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
