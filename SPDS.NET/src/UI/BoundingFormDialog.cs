/*
 * A WinForms dialog for editing one BoundingFormClass object. The user picks its type from a combo
 * box, and a style button opens the style manager inside a locked document and transaction. The
 * constructor wraps the object it is given, or creates a new one and records that in _new. Init
 * fills the combo box and clears _init, and after that each selection change writes straight into
 * the object. Changes are made to the object as soon as they happen, so the caller reads it
 * through BoundingForm whether the dialog closed with OK or Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Properties;
using SPDS.NET.Styles;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcDb = Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.UI
{
    public class BoundingFormDialog : Form
    {
        private readonly BoundingFormClass _bf;
        private readonly bool _new;
        /// <summary>
        /// Stays true while Init binds and preselects the combo box. Those steps raise
        /// SelectedIndexChanged, which would otherwise overwrite FormType with the first list item.
        /// </summary>
        private bool _init = true;
        private IContainer components;
        private Button _btnStyle;
        private Label label3;
        private Button _button_cancel;
        private Button _button_ok;
        private ComboBox _cb_boundingform;
        private Label _lb_boundingform;
        private Button _btnHelp;

        public BoundingFormDialog(BoundingFormClass bf = null)
        {
            InitializeComponent();
            _bf = bf ?? new BoundingFormClass();
            // True only when no object was passed in. It decides whether confirming the style
            // manager reapplies the document's default style.
            _new = bf == null;
            Init();
        }

        private void Init()
        {
            // Each pair maps an enum value to a localized caption. With ValueMember "Key",
            // SelectedValue returns the enum value; with DisplayMember "Value", the caption is
            // what the user sees.
            _cb_boundingform.DataSource =
                new List<KeyValuePair<BoundingFormTypeEnum, string>>
                {
                    new KeyValuePair<BoundingFormTypeEnum, string>(
                        BoundingFormTypeEnum.BoundingForm, MainClass.lang.Props.BoundingFormEnum),
                    new KeyValuePair<BoundingFormTypeEnum, string>(
                        BoundingFormTypeEnum.WaterProofing, MainClass.lang.Props.WaterpProofingEnum),
                    new KeyValuePair<BoundingFormTypeEnum, string>(
                        BoundingFormTypeEnum.GroundBorder, MainClass.lang.Props.GroundBorderEnum),
                    new KeyValuePair<BoundingFormTypeEnum, string>(
                        BoundingFormTypeEnum.ThermoInsulation, MainClass.lang.Props.ThermoInsulationEnum),
                    new KeyValuePair<BoundingFormTypeEnum, string>(
                        BoundingFormTypeEnum.HatchStrip, MainClass.lang.Props.HatchStripEnum),
                };
            _cb_boundingform.ValueMember = "Key";
            _cb_boundingform.DisplayMember = "Value";
            // Set after ValueMember so that the current FormType is matched against the enum keys
            // rather than against the pair objects.
            _cb_boundingform.SelectedValue = _bf.FormType;
            _init = false;
        }

        public BoundingFormClass BoundingForm => _bf;

        private void Form_Load(object sender, EventArgs e)
        {
            // Replaces the designer's placeholder texts with strings from the current language.
            Text = MainClass.lang.Props.BoundingFormEnum;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _lb_boundingform.Text = MainClass.lang.BoundingForm.FormType;
            _cb_boundingform.Focus();
        }

        private void _cb_boundingform_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_init) { return; }
            _bf.FormType = (BoundingFormTypeEnum)_cb_boundingform.SelectedValue;
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        // Закрыть форму
        private void _button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _btnStyle_Click(object sender, EventArgs e)
        {
            var acDoc = Autodesk.AutoCAD.ApplicationServices.Core
                .Application.DocumentManager.MdiActiveDocument;
            // The document is locked and a transaction is open while the style manager runs. The
            // transaction is committed whether or not the manager was confirmed.
            using (acDoc.LockDocument())
            using (AcDb.Transaction acTrans = acDoc.TransactionManager.StartTransaction())
            {
                var form = new StyleManagerDialog(acDoc, acTrans, _bf.Style);
                // Only for a newly created object: after OK, the document's default bounding-form
                // style is looked up again and applied. A fresh style object is used if the lookup
                // gives null or a different style type.
                if (AcAp.ShowModalDialog(form) == DialogResult.OK && _new)
                {
                    var defStyleId = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.BoundingForm);
                    var style = MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.BoundingForm, defStyleId)
                                as BoundingFormStyleClass;
                    _bf.ChangeStyle(style ?? new BoundingFormStyleClass());
                }
                acTrans.Commit();
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\BoundingForms.htm");
        }

        /// <summary>
        /// F1 is caught here before the focused control sees it. Returning true consumes the key.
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Cancel is the CancelButton and carries DialogResult.Cancel, so Esc
        /// closes the dialog. OK is the AcceptButton, so Enter runs _button_ok_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this._button_cancel = new System.Windows.Forms.Button();
            this._button_ok = new System.Windows.Forms.Button();
            this._btnStyle = new System.Windows.Forms.Button();
            this._cb_boundingform = new System.Windows.Forms.ComboBox();
            this._lb_boundingform = new System.Windows.Forms.Label();
            this._btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                    (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(9, 54);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(290, 2);
            this.label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            this._button_cancel.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                    ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button_cancel.Location = new System.Drawing.Point(220, 66);
            this._button_cancel.Name = "_button_cancel";
            this._button_cancel.Size = new System.Drawing.Size(75, 23);
            this._button_cancel.TabIndex = 4;
            this._button_cancel.Text = "cancel";
            this._button_cancel.UseVisualStyleBackColor = true;
            this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
            // 
            // _button_ok
            // 
            this._button_ok.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                    ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_ok.Location = new System.Drawing.Point(139, 66);
            this._button_ok.Name = "_button_ok";
            this._button_ok.Size = new System.Drawing.Size(75, 23);
            this._button_ok.TabIndex = 3;
            this._button_ok.Text = "ok";
            this._button_ok.UseVisualStyleBackColor = true;
            this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                    ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(9, 66);
            this._btnStyle.Name = "_btnStyle";
            this._btnStyle.Size = new System.Drawing.Size(24, 24);
            this._btnStyle.TabIndex = 1;
            this._btnStyle.UseVisualStyleBackColor = true;
            this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
            // 
            // _cb_boundingform
            // 
            this._cb_boundingform.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                    (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                      | System.Windows.Forms.AnchorStyles.Right)));
            this._cb_boundingform.FormattingEnabled = true;
            this._cb_boundingform.Location = new System.Drawing.Point(136, 12);
            this._cb_boundingform.Name = "_cb_boundingform";
            this._cb_boundingform.Size = new System.Drawing.Size(159, 21);
            this._cb_boundingform.TabIndex = 0;
            this._cb_boundingform.SelectedIndexChanged +=
                new System.EventHandler(this._cb_boundingform_SelectedIndexChanged);
            // 
            // _lb_boundingform
            // 
            this._lb_boundingform.Location = new System.Drawing.Point(17, 15);
            this._lb_boundingform.Name = "_lb_boundingform";
            this._lb_boundingform.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_boundingform.Size = new System.Drawing.Size(113, 13);
            this._lb_boundingform.TabIndex = 36;
            this._lb_boundingform.Text = "_lb_boundingform";
            this._lb_boundingform.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor =
                ((System.Windows.Forms.AnchorStyles)
                    ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(39, 66);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 2;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // BoundingFormDialog
            // 
            this.AcceptButton = this._button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button_cancel;
            this.ClientSize = new System.Drawing.Size(307, 101);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._cb_boundingform);
            this.Controls.Add(this._lb_boundingform);
            this.Controls.Add(this._btnStyle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "BoundingFormDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Обозначение вида";
            this.Load += new System.EventHandler(this.Form_Load);
            this.ResumeLayout(false);
        }
    }
}
