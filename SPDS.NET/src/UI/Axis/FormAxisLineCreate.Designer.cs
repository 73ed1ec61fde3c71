namespace SPDS.NET.UI.Axis
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class FormAxisLineCreate : Form
    {
        readonly Entities.AxisLineClass _axis;
        private readonly bool _new;
        private IContainer components;

        public FormAxisLineCreate(Entities.AxisLineClass axis = null)
        {
            InitializeComponent();
            _axis = axis == null ? new Entities.AxisLineClass() : axis;
            _new = axis == null;
            Init();
        }

        private void Init()
        {
            _txtMarkerName.Text = _axis.Text1.Name;
            _chDoubleSide.Checked = _axis.MarkersDblSide;
            _chMarkerSuf.Checked = _axis.Text1.Suffix != null && _axis.Text1.Suffix.EndsWith("c");
            _txtMarkerName.Focus();
        }

        public Entities.AxisLineClass AxisLine 
        {
            get { return _axis; }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            Language.LanguageAxisClass lang = MainClass.lang.Axis;
            Text = MainClass.lang.Forms.LineAxis;
            _lb_marker.Text = lang.Marker;
            _chDoubleSide.Text = lang.MarkerDoubleSide;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
            _txtMarkerName.Focus();
        }
        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            _axis.Text1.Name = _txtMarkerName.Text;
            _axis.MarkersDblSide = _chDoubleSide.Checked;

            if (_chMarkerSuf.Checked)
            {
                if (!_axis.Text1.Suffix.EndsWith("c")) _axis.Text1.Suffix += "c";
            }
            else
            {
                if (_axis.Text1.Suffix.EndsWith("c")) _axis.Text1.Suffix = _axis.Text1.Suffix.Substring(0, _axis.Text1.Suffix.Length - 1);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void _btnStyle_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = doc.TransactionManager.StartTransaction())
            {

                var dlgManager = new StyleManagerDialog(doc, tr, _axis.Style);

                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlgManager) == DialogResult.OK)
                {
                    if (_new)
                    {
                        long styleId = MainClass.GetStylesByDoc().GetDefaultStyleId(_axis.EntityType);
                        _axis.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(_axis.EntityType, styleId) as Styles.AxisStyleClass ?? new Styles.AxisStyleClass());
                        _axis.IzlomBegAngle = SupportClass.ToRadian(_axis.Style.IzlomBegAngle);
                        _axis.IzlomEndAngle = SupportClass.ToRadian(_axis.Style.IzlomEndAngle);
                    }
                }
                tr.Commit();
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\SeparateAxis.htm");
        }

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
            this._btnStyle = new System.Windows.Forms.Button();
            this._btnHelp = new System.Windows.Forms.Button();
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
            this.panel2.Location = new System.Drawing.Point(8, 2);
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
            this._chMarkerSuf.Text = "\'c\'";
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
            this._chDoubleSide.Location = new System.Drawing.Point(4, 36);
            this._chDoubleSide.Name = "_chDoubleSide";
            this._chDoubleSide.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this._chDoubleSide.Size = new System.Drawing.Size(153, 17);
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
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(8, 81);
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
            this._btnHelp.Location = new System.Drawing.Point(38, 81);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 2;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // FormAxisLineCreate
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
            this.Name = "FormAxisLineCreate";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Отдельная ось";
            this.Load += new System.EventHandler(this.Form_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        private Label label3;
        private Panel panel2;
        private Label _lb_marker;
        private CheckBox _chDoubleSide;
        private TextBox _txtMarkerName;
        private Button _button_cancel;
        private Button _button_ok;
        private Button _btnStyle;
        private CheckBox _chMarkerSuf;
        private Button _btnHelp;
    }
}
