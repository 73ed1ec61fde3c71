/*
 * Edits an area marker through a modal WinForms dialog, working on the marker object it is given
 * rather than a copy. The constructor fills the controls from the marker. It opens the linked
 * polyline read-only in the active drawing to show its computed area. It binds three drop-down
 * lists to pairs of enum values and localized labels. The Load handler applies localized captions.
 * OK writes every control back into the marker and closes with DialogResult.OK, while Cancel
 * closes without touching it. The style button and F1/help run separate side paths that do not go
 * through OK.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Acap = Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SPDS.NET.UI.Marks
{
    public class AreaMarkerDialog : Form
    {
        #region Переменные
        /// <summary>
        /// Shared with the caller by reference; edits land in this same instance on OK, so the
        /// caller reads the results from its own object once the dialog returns OK.
        /// </summary>
        private readonly AreaMarkerClass _marker;
        private readonly ObjectId _entid;
        #endregion

        public AreaMarkerDialog(ObjectId entid,AreaMarkerClass marker)
        {
            // Must come first, because Init writes to controls that only exist after this call;
            // the fields are assigned before Init because Init reads both of them.
            InitializeComponent();
            _marker = marker;
            _entid = entid;
            Init();
        }

        private void Init()
        {
            _tx_number.Text = _marker.ObjectNumber;
            _tx_name.Text = _marker.ObjectName;
            _tx_floortype.Text = _marker.FloorType;

            var doc = Acap.Core.Application.DocumentManager.MdiActiveDocument;
            // The polyline is read under a document lock. The transaction is disposed without
            // Commit, which in AutoCAD aborts it; nothing is written here, so this costs nothing.
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    // The arguments are openErased false and forceOpenOnLockedLayer true. The "as"
                    // cast gives null when the id refers to something other than a Polyline, and
                    // then the area box keeps its designer default.
                    var line = tr.GetObject(_entid, OpenMode.ForRead, false, true) as Polyline;
                     
                    if (line != null)
                    {
                        // GetArea returns display text; although the box is read-only, this text
                        // is what OK stores into TotalArea.
                        _tx_totalarea.Text = AreaMarkerBuilder.GetArea(line, _marker);
                    }
                }
            }

            _tx_textarea.Text = _marker.TextValue;

            // Each list binds KeyValuePair items so that ValueMember "Key" makes SelectedValue the
            // enum value and DisplayMember "Value" shows the localized label. SelectedValue is
            // assigned only after the data source and members are set, so the lookup by key can
            // match.
            _cb_roomtype.DataSource = new List<KeyValuePair<RoomTypeEnum, string>>
            {
              new KeyValuePair<RoomTypeEnum, string>(RoomTypeEnum.Living,MainClass.lang.AreaMarker.RoomLiving),
              new KeyValuePair<RoomTypeEnum, string>(RoomTypeEnum.Domestic,MainClass.lang.AreaMarker.RoomDomestic),
              new KeyValuePair<RoomTypeEnum, string>(RoomTypeEnum.Office,MainClass.lang.AreaMarker.RoomOffice),
              new KeyValuePair<RoomTypeEnum, string>(RoomTypeEnum.Service,MainClass.lang.AreaMarker.RoomService),
            };

            _cb_roomtype.ValueMember = "Key";
            _cb_roomtype.DisplayMember = "Value";
            _cb_roomtype.SelectedValue = _marker.RoomType;




            // Same binding pattern as the room type list, with category keys in the order shown.
            _cb_roomcategory.DataSource = new List<KeyValuePair<RoomCategoryEnum, string>>
            {
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.A,MainClass.lang.AreaMarker.RoomCategoryA),
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.B,MainClass.lang.AreaMarker.RoomCategoryB),
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.D,MainClass.lang.AreaMarker.RoomCategoryD),
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.G,MainClass.lang.AreaMarker.RoomCategoryG),
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.V1,MainClass.lang.AreaMarker.RoomCategoryV1),
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.V2,MainClass.lang.AreaMarker.RoomCategoryV2),
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.V3,MainClass.lang.AreaMarker.RoomCategoryV3),
              new KeyValuePair<RoomCategoryEnum, string>(RoomCategoryEnum.V4,MainClass.lang.AreaMarker.RoomCategoryV4),
            };

            _cb_roomcategory.ValueMember = "Key";
            _cb_roomcategory.DisplayMember = "Value";
            _cb_roomcategory.SelectedValue = _marker.RoomCategory;

          // Same binding pattern again, for the marker style variants.
          _cb_markertype.DataSource = new List<KeyValuePair<RoomMarkerTypeEnum, string>>
            {
              new KeyValuePair<RoomMarkerTypeEnum, string>(RoomMarkerTypeEnum.Type1,MainClass.lang.AreaMarker.Type1),
              new KeyValuePair<RoomMarkerTypeEnum, string>(RoomMarkerTypeEnum.Type2,MainClass.lang.AreaMarker.Type2),
              new KeyValuePair<RoomMarkerTypeEnum, string>(RoomMarkerTypeEnum.Type3,MainClass.lang.AreaMarker.Type3),
              new KeyValuePair<RoomMarkerTypeEnum, string>(RoomMarkerTypeEnum.Type4,MainClass.lang.AreaMarker.Type4),
              new KeyValuePair<RoomMarkerTypeEnum, string>(RoomMarkerTypeEnum.Type5,MainClass.lang.AreaMarker.Type5),
            };

            _cb_markertype.ValueMember = "Key";
            _cb_markertype.DisplayMember = "Value";
            _cb_markertype.SelectedValue = _marker.RoomMarkerType;
            // Set after the lists so that all marker-to-control copying happens in one pass.
            _ch_showborder.Checked = _marker.ShowBorder;
        }

        /// <summary>
        /// Runs when the form is first shown, after the constructor. The captions set here replace
        /// the designer placeholder texts such as "_lb_number".
        /// </summary>
        private void AreaMarkerDialog_Load(object sender, EventArgs e)
        {
            Text = MainClass.lang.Props.AreaMark;

            //Кнопки
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;

            _lb_number.Text = MainClass.lang.AreaMarker.ObjectNumber;
            _lb_roomtype.Text = MainClass.lang.AreaMarker.RoomType;
            _lb_name.Text = MainClass.lang.AreaMarker.ObjectName;
            _lb_roomcategory.Text = MainClass.lang.AreaMarker.RoomCategory;
            _lb_floortype.Text = MainClass.lang.AreaMarker.FloorType;
            _lb_totalarea.Text = MainClass.lang.AreaMarker.TotalArea;
            _lb_textarea.Text = MainClass.lang.AreaMarker.TextArea;
            _lb_markertype.Text = MainClass.lang.AreaMarker.MarkerType;
            _ch_showborder.Text = MainClass.lang.AreaMarker.ShowBorder;


            // Selecting the whole number before focusing lets the user overwrite it by simply
            // typing.
            _tx_number.SelectAll();
            _tx_number.Focus();
        }

        /// <summary>
        /// Copies the text boxes unconditionally, so an emptied box stores an empty string in the
        /// marker.
        /// </summary>
        private void _button_ok_Click(object sender, EventArgs e)
        {
            _marker.ObjectNumber = _tx_number.Text;
            _marker.ObjectName = _tx_name.Text;
            _marker.FloorType = _tx_floortype.Text;
            _marker.TotalArea = _tx_totalarea.Text;
            _marker.TextValue = _tx_textarea.Text;

            // The type test skips the assignment when SelectedValue is null (no item selected), so
            // the marker keeps its previous value. The same guard applies to the two lists below.
            if (_cb_roomtype.SelectedValue is RoomTypeEnum)
            {
                _marker.RoomType = (RoomTypeEnum)_cb_roomtype.SelectedValue;
            }

            if (_cb_roomcategory.SelectedValue is RoomCategoryEnum)
            {
                _marker.RoomCategory = (RoomCategoryEnum)_cb_roomcategory.SelectedValue;
            }

            if (_cb_markertype.SelectedValue is RoomMarkerTypeEnum)
            {
                _marker.RoomMarkerType = (RoomMarkerTypeEnum)_cb_markertype.SelectedValue;
            }

            _marker.ShowBorder = _ch_showborder.Checked;

            // The designer already gives this button DialogResult.OK; it is set here explicitly
            // before Close.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Opens the style manager on the marker's Style inside its own locked transaction,
        /// independent of OK and Cancel.
        /// </summary>
        private void _btnStyle_Click(object sender, EventArgs e)
        {
            var doc = Acap.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var localtr = doc.TransactionManager.StartTransaction())
                {
                    var form = new StyleManagerDialog(doc, localtr, _marker.Style);
                    // AutoCAD's ShowModalDialog is used instead of Form.ShowDialog; control
                    // returns only after the style dialog closes.
                    Acap.Application.ShowModalDialog(form);
                    // Commits however the style dialog was closed, so any database changes it made
                    // in this transaction are kept even if this marker dialog is later cancelled.
                    localtr.Commit();
                }
            }
        }

        /// <summary>
        /// Opens the AreaMark topic in the help file named by SupportClass.
        /// </summary>
        private void ShowHelp() { Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\AreaMark.htm"); }

        /// <summary>
        /// Catches F1 at the form level before the focused child control sees it. Returning true
        /// marks the key handled, so it goes no further.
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

        #region  Дизайнер
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private CheckBox _ch_showborder;
        private ComboBox _cb_roomtype;
        private Label _lb_number;
        private TextBox _tx_number;
        private Label _lb_roomtype;
        private Label _lb_name;
        private TextBox _tx_name;
        private ComboBox _cb_roomcategory;
        private Label _lb_roomcategory;
        private Label _lb_floortype;
        private TextBox _tx_floortype;
        private Label _lb_totalarea;
        /// <summary>
        /// Marked ReadOnly in the designer; its value is filled in by Init, not typed by the user.
        /// </summary>
        private TextBox _tx_totalarea;
        private ComboBox _cb_markertype;
        private Label _lb_markertype;
        private Label _lb_textarea;
        private TextBox _tx_textarea;
        private Button _btnHelp;
        private Button _btnStyle;
        private Label label3;
        private Button _button_cancel;
        private Button _button_ok;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only on an explicit Dispose; the base
            // class then disposes the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._ch_showborder = new System.Windows.Forms.CheckBox();
            this._cb_roomtype = new System.Windows.Forms.ComboBox();
            this._lb_number = new System.Windows.Forms.Label();
            this._tx_number = new System.Windows.Forms.TextBox();
            this._lb_roomtype = new System.Windows.Forms.Label();
            this._lb_name = new System.Windows.Forms.Label();
            this._tx_name = new System.Windows.Forms.TextBox();
            this._cb_roomcategory = new System.Windows.Forms.ComboBox();
            this._lb_roomcategory = new System.Windows.Forms.Label();
            this._lb_floortype = new System.Windows.Forms.Label();
            this._tx_floortype = new System.Windows.Forms.TextBox();
            this._lb_totalarea = new System.Windows.Forms.Label();
            this._tx_totalarea = new System.Windows.Forms.TextBox();
            this._cb_markertype = new System.Windows.Forms.ComboBox();
            this._lb_markertype = new System.Windows.Forms.Label();
            this._lb_textarea = new System.Windows.Forms.Label();
            this._tx_textarea = new System.Windows.Forms.TextBox();
            this._btnHelp = new System.Windows.Forms.Button();
            this._btnStyle = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._button_cancel = new System.Windows.Forms.Button();
            this._button_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _ch_showborder
            // 
            this._ch_showborder.AutoSize = true;
            this._ch_showborder.Location = new System.Drawing.Point(215, 226);
            this._ch_showborder.Name = "_ch_showborder";
            this._ch_showborder.Size = new System.Drawing.Size(105, 17);
            this._ch_showborder.TabIndex = 8;
            this._ch_showborder.Text = "_ch_showborder";
            this._ch_showborder.UseVisualStyleBackColor = true;
            // 
            // _cb_roomtype
            // 
            this._cb_roomtype.BackColor = System.Drawing.SystemColors.Window;
            this._cb_roomtype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cb_roomtype.FormattingEnabled = true;
            this._cb_roomtype.Location = new System.Drawing.Point(215, 64);
            this._cb_roomtype.Name = "_cb_roomtype";
            this._cb_roomtype.Size = new System.Drawing.Size(121, 21);
            this._cb_roomtype.TabIndex = 2;
            // 
            // _lb_number
            // 
            this._lb_number.Location = new System.Drawing.Point(15, 15);
            this._lb_number.Name = "_lb_number";
            this._lb_number.Size = new System.Drawing.Size(191, 13);
            this._lb_number.TabIndex = 44;
            this._lb_number.Text = "_lb_number";
            this._lb_number.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _tx_number
            // 
            this._tx_number.Location = new System.Drawing.Point(215, 12);
            this._tx_number.Name = "_tx_number";
            this._tx_number.Size = new System.Drawing.Size(121, 20);
            this._tx_number.TabIndex = 0;
            // 
            // _lb_roomtype
            // 
            this._lb_roomtype.Location = new System.Drawing.Point(15, 67);
            this._lb_roomtype.Name = "_lb_roomtype";
            this._lb_roomtype.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_roomtype.Size = new System.Drawing.Size(191, 13);
            this._lb_roomtype.TabIndex = 42;
            this._lb_roomtype.Text = "_lb_roomtype";
            this._lb_roomtype.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _lb_name
            // 
            this._lb_name.Location = new System.Drawing.Point(15, 41);
            this._lb_name.Name = "_lb_name";
            this._lb_name.Size = new System.Drawing.Size(191, 13);
            this._lb_name.TabIndex = 46;
            this._lb_name.Text = "_lb_name";
            this._lb_name.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _tx_name
            // 
            this._tx_name.Location = new System.Drawing.Point(215, 38);
            this._tx_name.Name = "_tx_name";
            this._tx_name.Size = new System.Drawing.Size(121, 20);
            this._tx_name.TabIndex = 1;
            // 
            // _cb_roomcategory
            // 
            this._cb_roomcategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cb_roomcategory.FormattingEnabled = true;
            this._cb_roomcategory.Location = new System.Drawing.Point(215, 91);
            this._cb_roomcategory.Name = "_cb_roomcategory";
            this._cb_roomcategory.Size = new System.Drawing.Size(121, 21);
            this._cb_roomcategory.TabIndex = 3;
            // 
            // _lb_roomcategory
            // 
            this._lb_roomcategory.Location = new System.Drawing.Point(15, 94);
            this._lb_roomcategory.Name = "_lb_roomcategory";
            this._lb_roomcategory.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_roomcategory.Size = new System.Drawing.Size(191, 13);
            this._lb_roomcategory.TabIndex = 48;
            this._lb_roomcategory.Text = "_lb_roomcategory";
            this._lb_roomcategory.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _lb_floortype
            // 
            this._lb_floortype.Location = new System.Drawing.Point(15, 121);
            this._lb_floortype.Name = "_lb_floortype";
            this._lb_floortype.Size = new System.Drawing.Size(191, 13);
            this._lb_floortype.TabIndex = 50;
            this._lb_floortype.Text = "_lb_floortype";
            this._lb_floortype.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _tx_floortype
            // 
            this._tx_floortype.Location = new System.Drawing.Point(215, 118);
            this._tx_floortype.Name = "_tx_floortype";
            this._tx_floortype.Size = new System.Drawing.Size(121, 20);
            this._tx_floortype.TabIndex = 4;
            // 
            // _lb_totalarea
            // 
            this._lb_totalarea.Location = new System.Drawing.Point(15, 147);
            this._lb_totalarea.Name = "_lb_totalarea";
            this._lb_totalarea.Size = new System.Drawing.Size(191, 13);
            this._lb_totalarea.TabIndex = 52;
            this._lb_totalarea.Text = "_lb_totalarea";
            this._lb_totalarea.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _tx_totalarea
            // 
            this._tx_totalarea.Location = new System.Drawing.Point(215, 144);
            this._tx_totalarea.Name = "_tx_totalarea";
            this._tx_totalarea.ReadOnly = true;
            this._tx_totalarea.Size = new System.Drawing.Size(121, 20);
            this._tx_totalarea.TabIndex = 5;
            // 
            // _cb_markertype
            // 
            this._cb_markertype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cb_markertype.FormattingEnabled = true;
            this._cb_markertype.Location = new System.Drawing.Point(215, 196);
            this._cb_markertype.Name = "_cb_markertype";
            this._cb_markertype.Size = new System.Drawing.Size(121, 21);
            this._cb_markertype.TabIndex = 7;
            // 
            // _lb_markertype
            // 
            this._lb_markertype.Location = new System.Drawing.Point(15, 199);
            this._lb_markertype.Name = "_lb_markertype";
            this._lb_markertype.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this._lb_markertype.Size = new System.Drawing.Size(191, 13);
            this._lb_markertype.TabIndex = 54;
            this._lb_markertype.Text = "_lb_markertype";
            this._lb_markertype.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _lb_textarea
            // 
            this._lb_textarea.Location = new System.Drawing.Point(15, 173);
            this._lb_textarea.Name = "_lb_textarea";
            this._lb_textarea.Size = new System.Drawing.Size(191, 13);
            this._lb_textarea.TabIndex = 61;
            this._lb_textarea.Text = "_lb_textarea";
            this._lb_textarea.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // _tx_textarea
            // 
            this._tx_textarea.Location = new System.Drawing.Point(215, 170);
            this._tx_textarea.Name = "_tx_textarea";
            this._tx_textarea.Size = new System.Drawing.Size(121, 20);
            this._tx_textarea.TabIndex = 6;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(42, 276);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 10;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(12, 276);
            this._btnStyle.Name = "_btnStyle";
            this._btnStyle.Size = new System.Drawing.Size(24, 24);
            this._btnStyle.TabIndex = 9;
            this._btnStyle.UseVisualStyleBackColor = true;
            this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(12, 264);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(323, 2);
            this.label3.TabIndex = 66;
            // 
            // _button_cancel
            // 
            this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button_cancel.Location = new System.Drawing.Point(260, 276);
            this._button_cancel.Name = "_button_cancel";
            this._button_cancel.Size = new System.Drawing.Size(75, 23);
            this._button_cancel.TabIndex = 12;
            this._button_cancel.Text = "cancel";
            this._button_cancel.UseVisualStyleBackColor = true;
            this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
            // 
            // _button_ok
            // 
            this._button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom)));
            this._button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._button_ok.Location = new System.Drawing.Point(179, 276);
            this._button_ok.Name = "_button_ok";
            this._button_ok.Size = new System.Drawing.Size(75, 23);
            this._button_ok.TabIndex = 11;
            this._button_ok.Text = "ok";
            this._button_ok.UseVisualStyleBackColor = true;
            this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
            // 
            // AreaMarkerDialog
            // 
            this.AcceptButton = this._button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button_cancel;
            this.ClientSize = new System.Drawing.Size(348, 311);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._btnStyle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._button_ok);
            this.Controls.Add(this._lb_textarea);
            this.Controls.Add(this._tx_textarea);
            this.Controls.Add(this._cb_markertype);
            this.Controls.Add(this._lb_markertype);
            this.Controls.Add(this._lb_totalarea);
            this.Controls.Add(this._tx_totalarea);
            this.Controls.Add(this._lb_floortype);
            this.Controls.Add(this._tx_floortype);
            this.Controls.Add(this._cb_roomcategory);
            this.Controls.Add(this._lb_roomcategory);
            this.Controls.Add(this._lb_name);
            this.Controls.Add(this._tx_name);
            this.Controls.Add(this._ch_showborder);
            this.Controls.Add(this._cb_roomtype);
            this.Controls.Add(this._lb_number);
            this.Controls.Add(this._tx_number);
            this.Controls.Add(this._lb_roomtype);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AreaMarkerDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Маркер помещения";
            this.Load += new System.EventHandler(this.AreaMarkerDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
