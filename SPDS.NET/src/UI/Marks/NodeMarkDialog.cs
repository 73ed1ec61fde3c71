/*
 * Edits the node and sheet numbers of a node mark in a modal form. The constructor copies the
 * given mark, or a fresh one numbered "1", into two text boxes. OK writes both boxes back into
 * that same object, which Mark returns, while Cancel leaves it unchanged. The style button opens
 * the style manager under a document lock and transaction, and F1 or the help button opens a help
 * topic.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Properties;
using SPDS.NET.Styles;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.Marks
{
	public class NodeMarkDialog : Form
	{
		private readonly NodeMarkClass _mark;
		/// <summary>
		/// True only when no mark was passed in; only then does the style button reset the mark to
		/// the default style after OK.
		/// </summary>
		private readonly bool _new;

		public NodeMarkDialog(NodeMarkClass mark = null)
		{
			InitializeComponent();
			_mark = mark ?? new NodeMarkClass { NodeNumber = "1" };
			_new = mark == null;
			Init();
		}

		private void Init()
		{
			_txtText1.Text = _mark.NodeNumber;
			_txtText2.Text = _mark.SheetNumber;
		}

		public NodeMarkClass Mark => _mark;

		private void Form_Load(object sender, EventArgs e)
		{
			// Localized captions replace the placeholder texts set in InitializeComponent.
			Text = MainClass.lang.Props.NodeMark;
			_button_ok.Text = MainClass.lang.Common.OK;
			_button_cancel.Text = MainClass.lang.Common.Cancel;
			_lb_text1.Text = MainClass.lang.Props.NodeNumber;
			_lb_text2.Text = MainClass.lang.Props.SheetNumber;
			_txtText1.SelectAll();
			_txtText1.Focus();
		}

		private void _button_ok_Click(object sender, EventArgs e)
		{
			// The caller's own object is changed here.
			_mark.NodeNumber = _txtText1.Text;
			_mark.SheetNumber = _txtText2.Text;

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
			Document doc = acApp.DocumentManager.MdiActiveDocument;
			using (doc.LockDocument())
			using (Transaction transaction = doc.TransactionManager.StartTransaction())
			{
				var styleManager = new StyleManagerDialog(doc, transaction, _mark.Style);
				// The transaction below is committed whether this dialog returns OK or not.
				if (acApp.ShowModalDialog(styleManager) == DialogResult.OK && _new)
				{
					long id = MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.NodeMark);
					// If the default id gives no NodeMarkStyleClass, a new default-constructed
					// style is used.
					_mark.ChangeStyle(MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.NodeMark, id) as
					                  NodeMarkStyleClass ?? new NodeMarkStyleClass());
				}
				transaction.Commit();
			}
		}

		private void ShowHelp()
		{
			Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\NodeKey.htm");
		}

		protected override bool ProcessCmdKey(ref Message message, Keys keys)
		{
			if (keys != Keys.F1)
				return base.ProcessCmdKey(ref message, keys);
			ShowHelp();
			// Returning true marks F1 as handled.
			return true;
		}

		private void _btnHelp_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}

		#region Табулятор

		/// <summary>
		/// Создает элементы управления.
		/// </summary>
		private void InitializeComponent()
		{
			this._lb_text1 = new System.Windows.Forms.Label();
			this._lb_text2 = new System.Windows.Forms.Label();
			this._txtText1 = new System.Windows.Forms.TextBox();
			this._txtText2 = new System.Windows.Forms.TextBox();
			this._btnStyle = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this._button_cancel = new System.Windows.Forms.Button();
			this._button_ok = new System.Windows.Forms.Button();
			this._btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _lb_text1
			// 
			this._lb_text1.Location = new System.Drawing.Point(15, 11);
			this._lb_text1.Name = "_lb_text1";
			this._lb_text1.Size = new System.Drawing.Size(69, 13);
			this._lb_text1.TabIndex = 32;
			this._lb_text1.Text = "_lb_text1";
			this._lb_text1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _lb_text2
			// 
			this._lb_text2.Location = new System.Drawing.Point(12, 37);
			this._lb_text2.Name = "_lb_text2";
			this._lb_text2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._lb_text2.Size = new System.Drawing.Size(72, 13);
			this._lb_text2.TabIndex = 31;
			this._lb_text2.Text = "_lb_text2";
			this._lb_text2.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// _txtText1
			// 
			this._txtText1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this._txtText1.Location = new System.Drawing.Point(90, 8);
			this._txtText1.Name = "_txtText1";
			this._txtText1.Size = new System.Drawing.Size(159, 20);
			this._txtText1.TabIndex = 0;
			// 
			// _txtText2
			// 
			this._txtText2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this._txtText2.Location = new System.Drawing.Point(90, 34);
			this._txtText2.Name = "_txtText2";
			this._txtText2.Size = new System.Drawing.Size(159, 20);
			this._txtText2.TabIndex = 1;
			// 
			// _btnStyle
			// 
			this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
			this._btnStyle.Location = new System.Drawing.Point(9, 83);
			this._btnStyle.Name = "_btnStyle";
			this._btnStyle.Size = new System.Drawing.Size(24, 24);
			this._btnStyle.TabIndex = 2;
			this._btnStyle.UseVisualStyleBackColor = true;
			this._btnStyle.Click += _btnStyle_Click;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
									| System.Windows.Forms.AnchorStyles.Right)));
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(9, 71);
			this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(244, 2);
			this.label3.TabIndex = 29;
			// 
			// _button_cancel
			// 
			this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._button_cancel.Location = new System.Drawing.Point(174, 83);
			this._button_cancel.Name = "_button_cancel";
			this._button_cancel.Size = new System.Drawing.Size(75, 23);
			this._button_cancel.TabIndex = 5;
			this._button_cancel.Text = "cancel";
			this._button_cancel.UseVisualStyleBackColor = true;
			this._button_cancel.Click += _button_cancel_Click;
			// 
			// _button_ok
			// 
			this._button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._button_ok.Location = new System.Drawing.Point(93, 83);
			this._button_ok.Name = "_button_ok";
			this._button_ok.Size = new System.Drawing.Size(75, 23);
			this._button_ok.TabIndex = 4;
			this._button_ok.Text = "ok";
			this._button_ok.UseVisualStyleBackColor = true;
			this._button_ok.Click += _button_ok_Click;
			// 
			// _btnHelp
			// 
			this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
			this._btnHelp.Location = new System.Drawing.Point(36, 83);
			this._btnHelp.Name = "_btnHelp";
			this._btnHelp.Size = new System.Drawing.Size(24, 24);
			this._btnHelp.TabIndex = 3;
			this._btnHelp.UseVisualStyleBackColor = true;
			this._btnHelp.Click += _btnHelp_Click;
			// 
			// NodeMarkDialog
			// 
            this.AcceptButton = this._button_ok;
			this.CancelButton = this._button_cancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(261, 118);
			this.Controls.Add(this._btnHelp);
			this.Controls.Add(this._lb_text1);
			this.Controls.Add(this._lb_text2);
			this.Controls.Add(this._txtText1);
			this.Controls.Add(this._txtText2);
			this.Controls.Add(this._btnStyle);
			this.Controls.Add(this.label3);
			this.Controls.Add(this._button_cancel);
			this.Controls.Add(this._button_ok);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = "NodeMarkDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Обозначение узла";
			this.Load += Form_Load;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private IContainer components;

		private Label _lb_text1;
		private Label _lb_text2;
		private TextBox _txtText1;
		private TextBox _txtText2;
		private Button _btnStyle;
		private Label label3;
		private Button _button_cancel;
		private Button _button_ok;
		private Button _btnHelp;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
