/*
 * Dialog that edits the marker at one end of an arc axis: its name, its offset, its bend and a
 * trailing 'c' on the suffix. The side passed to the constructor decides which pair of fields is
 * read and written. Begin uses BeginOffset and BegIzlom, and any other value uses EndOffset and
 * EndIzlom. Init fills the controls from the axis, and OnForm_Load sets the labels to match the
 * side. The OK handler writes the parsed values back onto the same axis object, which the caller
 * reads through AxisArc. The style button only opens the style manager; its result changes nothing
 * here.
 */
using System;
using System.Windows.Forms;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Language;

namespace SPDS.NET.UI.AxisArc
{
	/// <summary>
	/// Форма для редактирования маркера на конце или в начале
	/// </summary>
	internal class FormAxisArcEditMarker1 : Form
	{
		/// <summary>
		/// May arrive null; Init then swaps in a new axis, so the field is never null after
		/// construction.
		/// </summary>
		private AxisArcClass _axis;
		/// <summary>
		/// Only Begin is tested for, so any other value edits the end marker.
		/// </summary>
		private readonly AxisMarkerSideEnum _markerSide;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label _lb_izlom;
		private System.Windows.Forms.TextBox _txtBend;
		private System.Windows.Forms.Label _lb_marker;
		private System.Windows.Forms.Label _lb_offset;
		private System.Windows.Forms.TextBox _txtMarkerName;
		private System.Windows.Forms.TextBox _txtOffset;
		private System.Windows.Forms.Button _button_cancel;
		private System.Windows.Forms.Button _button_ok;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button _btnStyle;
		private System.Windows.Forms.CheckBox _chMarkerSuf;
		private System.Windows.Forms.Button _btnHelp;

		public FormAxisArcEditMarker1(AxisMarkerSideEnum markerSide, AxisArcClass axis)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_axis = axis;
			this._markerSide = markerSide; 
			// Runs after InitializeComponent, because it fills controls created there.
			Init();
		}

		private void Init()
		{
			if (_axis==null)
			{
				_axis = new AxisArcClass();
			}

			//Заполнить обозначение
			_txtMarkerName.Text = _axis.Text1.Name;
			//Заполнить смещение
			if (_markerSide == AxisMarkerSideEnum.Begin)
			{
				// "R" shows the value in full, so 2.6 displays as "2.6" and OK without
				// touching the box stores 2.6 again.
				_txtOffset.Text = _axis.BeginOffset.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
				_txtBend.Text = _axis.BegIzlom.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
			}
			else
			{
				_txtOffset.Text = _axis.EndOffset.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
				_txtBend.Text = _axis.EndIzlom.ToString("R", System.Globalization.CultureInfo.CurrentCulture);
			}

			// The suffix button starts pressed only when Text1.Suffix already ends with "c".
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

		private void OnForm_Load(object sender, EventArgs e)
		{
			LanguageAxisClass lang = MainClass.lang.Axis;
			//Заголовок окна
			Text = lang.FormMarkerEditText;
			_lb_marker.Text = lang.Marker;
			// The labels follow the same Begin/other split as Init, so each box is labelled for
			// the field it edits.
			_lb_offset.Text = (_markerSide == AxisMarkerSideEnum.Begin) ? lang.BeginOffset : lang.EndOffset;
			_lb_izlom.Text = (_markerSide == AxisMarkerSideEnum.Begin) ? lang.BegIzlom : lang.EndIzlom;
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
		/// Enter also lands here, because this button is the form's AcceptButton. The name is
		/// always written back, while each number is stored only when it parses.
		/// </summary>
		private void button_ok_Click(object sender, EventArgs e)
		{
			_axis.Text1.Name = _txtMarkerName.Text;

			double d;
			// TryParse reads the current culture, the same one Init formats with, so an untouched
			// box parses back to its value. Text that does not parse, such as an empty box or
			// "abc", leaves the old offset in place.
			if (double.TryParse(_txtOffset.Text, out d))
			{
				if (_markerSide== AxisMarkerSideEnum.Begin)
				{
					_axis.BeginOffset = d;
				}
				else
				{
					_axis.EndOffset = d;	
				}		
			}
			
			// Reuses d; the bend is stored only when its own text parses, on the same side as the
			// offset.
			if (double.TryParse(_txtBend.Text, out d))
			{
				if (_markerSide == AxisMarkerSideEnum.Begin)
				{
					_axis.BegIzlom = d;
				}
				else
				{
					_axis.EndIzlom = d;
				}
			}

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
		/// The dialog's result is ignored and no style is reassigned here. The transaction is
		/// committed on every path.
		/// </summary>
		private void _btnStyle_Click(object sender, EventArgs e)
		{
			Document doc = Application.DocumentManager.MdiActiveDocument;
			using (doc.LockDocument())
			{
				using (var tr = doc.TransactionManager.StartTransaction())
				{
					var startDlg = new StyleManagerDialog(doc, tr, _axis.Style);
					Application.ShowModalDialog(startDlg);
					tr.Commit();
				}
			}
		}
		
		private void ShowHelp()
		{
			Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Page_39.htm");
		}

		/// <summary>
		/// Returning true for F1 marks the key as handled; other keys take the normal path.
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

		/// <summary>
		/// Cancel carries DialogResult.Cancel and is the CancelButton, so Esc closes the form
		/// without writing to the axis.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel2 = new System.Windows.Forms.Panel();
			this._chMarkerSuf = new System.Windows.Forms.CheckBox();
			this._lb_izlom = new System.Windows.Forms.Label();
			this._txtBend = new System.Windows.Forms.TextBox();
			this._lb_marker = new System.Windows.Forms.Label();
			this._lb_offset = new System.Windows.Forms.Label();
			this._txtMarkerName = new System.Windows.Forms.TextBox();
			this._txtOffset = new System.Windows.Forms.TextBox();
			this._button_cancel = new System.Windows.Forms.Button();
			this._button_ok = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this._btnStyle = new System.Windows.Forms.Button();
			this._btnHelp = new System.Windows.Forms.Button();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this._chMarkerSuf);
			this.panel2.Controls.Add(this._lb_izlom);
			this.panel2.Controls.Add(this._txtBend);
			this.panel2.Controls.Add(this._lb_marker);
			this.panel2.Controls.Add(this._lb_offset);
			this.panel2.Controls.Add(this._txtMarkerName);
			this.panel2.Controls.Add(this._txtOffset);
			this.panel2.Location = new System.Drawing.Point(12, 12);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(234, 86);
			this.panel2.TabIndex = 0;
			// 
			// _chMarkerSuf
			// 
			this._chMarkerSuf.Appearance = System.Windows.Forms.Appearance.Button;
			this._chMarkerSuf.Location = new System.Drawing.Point(194, 1);
			this._chMarkerSuf.Name = "_chMarkerSuf";
			this._chMarkerSuf.Size = new System.Drawing.Size(25, 23);
			this._chMarkerSuf.TabIndex = 1;
			this._chMarkerSuf.Text = "'c'";
			this._chMarkerSuf.UseVisualStyleBackColor = true;
			// 
			// _lb_izlom
			// 
			this._lb_izlom.Location = new System.Drawing.Point(7, 58);
			this._lb_izlom.Name = "_lb_izlom";
			this._lb_izlom.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._lb_izlom.Size = new System.Drawing.Size(131, 13);
			this._lb_izlom.TabIndex = 14;
			this._lb_izlom.Text = "lb_izlom";
			this._lb_izlom.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _txtBend
			// 
			this._txtBend.Location = new System.Drawing.Point(145, 55);
			this._txtBend.Name = "_txtBend";
			this._txtBend.Size = new System.Drawing.Size(44, 20);
			this._txtBend.TabIndex = 3;
			this._txtBend.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _lb_marker
			// 
			this._lb_marker.Location = new System.Drawing.Point(7, 6);
			this._lb_marker.Name = "_lb_marker";
			this._lb_marker.Size = new System.Drawing.Size(131, 13);
			this._lb_marker.TabIndex = 24;
			this._lb_marker.Text = "lb_marker";
			this._lb_marker.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _lb_offset
			// 
			this._lb_offset.Location = new System.Drawing.Point(4, 32);
			this._lb_offset.Name = "_lb_offset";
			this._lb_offset.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._lb_offset.Size = new System.Drawing.Size(134, 13);
			this._lb_offset.TabIndex = 11;
			this._lb_offset.Text = "lb_offset";
			this._lb_offset.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _txtMarkerName
			// 
			this._txtMarkerName.Location = new System.Drawing.Point(145, 3);
			this._txtMarkerName.Name = "_txtMarkerName";
			this._txtMarkerName.Size = new System.Drawing.Size(44, 20);
			this._txtMarkerName.TabIndex = 0;
			this._txtMarkerName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _txtOffset
			// 
			this._txtOffset.Location = new System.Drawing.Point(145, 29);
			this._txtOffset.Name = "_txtOffset";
			this._txtOffset.Size = new System.Drawing.Size(44, 20);
			this._txtOffset.TabIndex = 2;
			this._txtOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _button_cancel
			// 
			this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._button_cancel.Location = new System.Drawing.Point(171, 124);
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
			this._button_ok.Location = new System.Drawing.Point(90, 124);
			this._button_ok.Name = "_button_ok";
			this._button_ok.Size = new System.Drawing.Size(75, 23);
			this._button_ok.TabIndex = 3;
			this._button_ok.Text = "ok";
			this._button_ok.UseVisualStyleBackColor = true;
			this._button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(13, 107);
			this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(233, 2);
			this.label3.TabIndex = 111;
			// 
			// _btnStyle
			// 
			this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
			this._btnStyle.Location = new System.Drawing.Point(13, 123);
			this._btnStyle.Name = "_btnStyle";
			this._btnStyle.Size = new System.Drawing.Size(24, 24);
			this._btnStyle.TabIndex = 1;
			this._btnStyle.UseVisualStyleBackColor = true;
			this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
			// 
			// _btnHelp
			// 
			this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
			this._btnHelp.Location = new System.Drawing.Point(43, 124);
			this._btnHelp.Name = "_btnHelp";
			this._btnHelp.Size = new System.Drawing.Size(24, 24);
			this._btnHelp.TabIndex = 2;
			this._btnHelp.UseVisualStyleBackColor = true;
			this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
			// 
			// FormAxisArcEditMarker1
			// 
			this.AcceptButton = this._button_ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._button_cancel;
			this.ClientSize = new System.Drawing.Size(258, 159);
			this.Controls.Add(this._btnHelp);
			this.Controls.Add(this._btnStyle);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this._button_cancel);
			this.Controls.Add(this._button_ok);
			this.Controls.Add(this.label3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormAxisArcEditMarker1";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Изменить маркер";
			this.Load += new System.EventHandler(this.OnForm_Load);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
