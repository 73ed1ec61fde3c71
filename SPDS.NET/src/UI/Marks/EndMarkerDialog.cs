/*
 * Lets the user pick the marker shape for each end of an end-marker entity and writes the choices
 * straight into an EndMarkerClass instance. The constructor fills two context menus from one image
 * list, and each menu item's index is cast to EndMarkerTypeEnum. Load shows the current types as
 * images on the two side buttons, and the menus and the reset button update both the buttons and
 * the entity. The caller reads the result through EndMarker after the dialog returns OK. The style
 * button opens the style manager inside a document lock and transaction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Language;
using SPDS.NET.Properties;
using SPDS.NET.Styles;

namespace SPDS.NET.UI.Marks
{
    public class EndMarkerDialog : Form
    {
        /// <summary>
        /// The entity is edited in place, so changes made through the menus or the reset button
        /// stay on it even if the dialog is cancelled.
        /// </summary>
        private readonly EndMarkerClass _em;
        /// <summary>
        /// True only when no marker was passed in, meaning the dialog built its own instance.
        /// </summary>
        private readonly bool _new;
        private System.ComponentModel.IContainer components;
        private Label label_head;
        private Label label_line1;
        private Label label_line3;
        private Button button_clear;
        private Button button_cancel;
        private Button button_ok;
        private Button button_a;
        private Button button_b;
        private Label label_line2;
        private Label label_red;
        private Label label_blue;
        private Label label_armature;
        private Label label_end;
        private ContextMenuStrip cms_a;
        private ContextMenuStrip cms_b;
        private ImageList imglist;
        private Button _btnStyle;
        private Button _btnHelp;

        public EndMarkerDialog(EndMarkerClass em = null)
        {
            InitializeComponent();
            // InitializeComponent must run first, because FillList reads cms_a, cms_b and imglist,
            // which are only created there.
            _em = em ?? new EndMarkerClass();
            _new = em == null;
            FillList(cms_a, imglist, false);
            FillList(cms_b, imglist, true);
        }

        public EndMarkerClass EndMarker => _em;

        /// <summary>
        /// Rotates by 180 degrees so the images for the end side point the other way from those for
        /// the start side.
        /// </summary>
        private Bitmap RotateImage(Image img)
        {
            Bitmap rotateMeBitmap = (Bitmap)img;
            rotateMeBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
            return rotateMeBitmap;
        }

        /// <summary>
        /// Adds one image-only item per image, so item index i shows image i. The item-click
        /// handlers depend on this match to turn a position into an enum value.
        /// </summary>
        private void FillList(ContextMenuStrip menulist, ImageList imgList, bool bRotate)
        {
            for (int i = 0; i < imgList.Images.Count; i++)
            {
                menulist.Items.Add("");
                menulist.Items[i].Image = bRotate ? RotateImage(imgList.Images[i]) : imgList.Images[i];
                menulist.Items[i].DisplayStyle = ToolStripItemDisplayStyle.Image;
                // No scaling keeps each item at the image's own size, and the menu width is then
                // fixed at 60.
                menulist.Items[i].ImageScaling = ToolStripItemImageScaling.None;
            }
            menulist.AutoSize = false;
            menulist.Width = 60;
        }

        private void button_a_Click(object sender, EventArgs e)
        {
            cms_a.Show(button_a, 0, button_a.Height);
        }

        private void button_b_Click(object sender, EventArgs e)
        {
            cms_b.Show(button_b, 0, button_b.Height);
        }

        private void button_clear_Click(object sender, EventArgs e)
        {
            button_a.Text = MainClass.lang.EndMark.SideA;
            button_b.Text = MainClass.lang.EndMark.SideB;
            button_a.Image = button_b.Image = null;
            // Resetting both ends to Simple matches Load, which shows an image only for types
            // other than Simple.
            _em.StartType = EndMarkerTypeEnum.Simple;
            _em.EndType = EndMarkerTypeEnum.Simple;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void cms_a_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            button_a.Text = "";
            button_a.Image = imglist.Images[cms_a.Items.IndexOf(e.ClickedItem)];
            // The clicked item's position in the menu is the enum value. If the item is not found
            // (-1), the value falls back to 0.
            _em.StartType = (EndMarkerTypeEnum)((cms_a.Items.IndexOf(e.ClickedItem) != -1 ? cms_a.Items.IndexOf(e.ClickedItem) : 0));
        }

        private void cms_b_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            button_b.Text = "";
            button_b.Image = RotateImage(imglist.Images[cms_b.Items.IndexOf(e.ClickedItem)]);
            _em.EndType = (EndMarkerTypeEnum)((cms_b.Items.IndexOf(e.ClickedItem) != -1 ? cms_b.Items.IndexOf(e.ClickedItem) : 0));
        }

        private void EndMarkerDialog_Load(object sender, EventArgs e)
        {
            LanguageClass lang = MainClass.lang;
            Text = lang.EndMark.DialogName;
            label_head.Text = lang.EndMark.Head;
            button_a.Text = lang.EndMark.SideA;
            button_b.Text = lang.EndMark.SideB;
            label_armature.Text = lang.EndMark.Red;
            label_end.Text = lang.EndMark.Blue;
            button_clear.Text = lang.Common.Reset;
            button_ok.Text = lang.Common.OK;
            button_cancel.Text = lang.Common.Cancel;

            // The enum value is used as the image index, so the enum and the imglist order must
            // stay aligned.
            if (_em.StartType != EndMarkerTypeEnum.Simple)
            {
                button_a.Text = string.Empty;
                button_a.Image = imglist.Images[(int)_em.StartType];
            }

            if (_em.EndType != EndMarkerTypeEnum.Simple)
            {
                button_b.Text = string.Empty;
                // The end image is rotated here too, to match how cms_b displays it.
                button_b.Image = RotateImage(imglist.Images[(int)_em.EndType]);
            }
        }

        private void _btnStyle_Click(object sender, EventArgs e)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The lock and the transaction stay open while the modal style manager runs, and the
            // transaction is committed whatever the dialog returns.
            using (DocumentLock doclock = doc.LockDocument())
            {
                using (Transaction trans = doc.TransactionManager.StartTransaction())
                {
                    var dia = new StyleManagerDialog(doc, trans, _em.Style);
                    // Only a marker created by this dialog is restyled. It takes the document's
                    // default EndMarker style, or a new default style object if the lookup does
                    // not yield an EndMarkerStyleClass.
                    if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dia) == DialogResult.OK && _new)
                    {
                        long id = MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.EndMarker);
                        _em.ChangeStyle(MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.EndMarker, id) as EndMarkerStyleClass ?? new EndMarkerStyleClass());
                    }
                    trans.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\FinalMarkers.htm");
        }

        /// <summary>
        /// Обработка клавиши F1
        /// </summary>
        /// <param name="message">The Windows <see cref="T:System.Windows.Forms.Message" /> to process.</param>
        /// <param name="keys">One of the values of <see cref="T:System.Windows.Forms.Keys" /> that represents the key to process.</param>
        /// <returns>
        /// true if the character was processed by the control; otherwise, false.
        /// </returns>
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // F1 is caught here before any control handles it, and returning true keeps the key
            // from being passed on.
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

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container owns both context menus and the image list, so disposing it frees them
            // as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The key order set on imglist fixes which enum value each menu position and each stored
        /// type maps to, so reordering the images changes what gets saved.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndMarkerDialog));
            label_head = new Label();
            label_line1 = new Label();
            label_line3 = new Label();
            button_clear = new Button();
            button_cancel = new Button();
            button_ok = new Button();
            button_a = new Button();
            button_b = new Button();
            label_line2 = new Label();
            label_red = new Label();
            label_blue = new Label();
            label_armature = new Label();
            label_end = new Label();
            cms_a = new ContextMenuStrip(components);
            cms_b = new ContextMenuStrip(components);
            imglist = new ImageList(components);
            _btnStyle = new Button();
            _btnHelp = new Button();
            SuspendLayout();
            // 
            // label_head
            // 
            label_head.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label_head.Location = new System.Drawing.Point(12, 9);
            label_head.Name = "label_head";
            label_head.Size = new System.Drawing.Size(338, 23);
            label_head.TabIndex = 0;
            label_head.Text = "label_head";
            label_head.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label_line1
            // 
            label_line1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label_line1.BackColor = SystemColors.ActiveCaptionText;
            label_line1.BorderStyle = BorderStyle.Fixed3D;
            label_line1.Location = new System.Drawing.Point(12, 34);
            label_line1.Name = "label_line1";
            label_line1.Size = new System.Drawing.Size(343, 2);
            label_line1.TabIndex = 1;
            label_line1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label_line3
            // 
            label_line3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label_line3.BackColor = SystemColors.Control;
            label_line3.BorderStyle = BorderStyle.Fixed3D;
            label_line3.Location = new System.Drawing.Point(7, 122);
            label_line3.Name = "label_line3";
            label_line3.Size = new System.Drawing.Size(343, 2);
            label_line3.TabIndex = 2;
            label_line3.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // button_clear
            // 
            button_clear.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            button_clear.Location = new System.Drawing.Point(67, 137);
            button_clear.Name = "button_clear";
            button_clear.Size = new System.Drawing.Size(75, 23);
            button_clear.TabIndex = 4;
            button_clear.Text = "button_clear";
            button_clear.UseVisualStyleBackColor = true;
            button_clear.Click += new EventHandler(button_clear_Click);
            // 
            // button_cancel
            // 
            button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_cancel.DialogResult = DialogResult.Cancel;
            button_cancel.Location = new System.Drawing.Point(280, 137);
            button_cancel.Name = "button_cancel";
            button_cancel.Size = new System.Drawing.Size(75, 23);
            button_cancel.TabIndex = 6;
            button_cancel.Text = "button_cancel";
            button_cancel.UseVisualStyleBackColor = true;
            button_cancel.Click += new EventHandler(button_cancel_Click);
            // 
            // button_ok
            // 
            button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button_ok.Location = new System.Drawing.Point(199, 137);
            button_ok.Name = "button_ok";
            button_ok.Size = new System.Drawing.Size(75, 23);
            button_ok.TabIndex = 5;
            button_ok.Text = "button_ok";
            button_ok.UseVisualStyleBackColor = true;
            button_ok.Click += new EventHandler(button_ok_Click);
            // 
            // button_a
            // 
            button_a.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            button_a.Location = new System.Drawing.Point(45, 48);
            button_a.Name = "button_a";
            button_a.Size = new System.Drawing.Size(85, 28);
            button_a.TabIndex = 0;
            button_a.Text = "button_a";
            button_a.UseVisualStyleBackColor = true;
            button_a.Click += new EventHandler(button_a_Click);
            // 
            // button_b
            // 
            button_b.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button_b.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            button_b.Location = new System.Drawing.Point(225, 48);
            button_b.Name = "button_b";
            button_b.Size = new System.Drawing.Size(85, 28);
            button_b.TabIndex = 1;
            button_b.Text = "button_b";
            button_b.UseVisualStyleBackColor = true;
            button_b.Click += new EventHandler(button_b_Click);
            // 
            // label_line2
            // 
            label_line2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label_line2.BackColor = SystemColors.ActiveCaptionText;
            label_line2.BorderStyle = BorderStyle.FixedSingle;
            label_line2.Location = new System.Drawing.Point(130, 61);
            label_line2.Name = "label_line2";
            label_line2.Size = new System.Drawing.Size(95, 2);
            label_line2.TabIndex = 8;
            label_line2.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // label_red
            // 
            label_red.BackColor = Color.Maroon;
            label_red.BorderStyle = BorderStyle.FixedSingle;
            label_red.Location = new System.Drawing.Point(120, 81);
            label_red.Name = "label_red";
            label_red.Size = new System.Drawing.Size(32, 16);
            label_red.TabIndex = 9;
            // 
            // label_blue
            // 
            label_blue.BackColor = Color.DarkBlue;
            label_blue.BorderStyle = BorderStyle.FixedSingle;
            label_blue.Location = new System.Drawing.Point(120, 100);
            label_blue.Name = "label_blue";
            label_blue.Size = new System.Drawing.Size(32, 16);
            label_blue.TabIndex = 10;
            // 
            // label_armature
            // 
            label_armature.AutoSize = true;
            label_armature.Location = new System.Drawing.Point(158, 82);
            label_armature.Name = "label_armature";
            label_armature.Size = new System.Drawing.Size(76, 13);
            label_armature.TabIndex = 11;
            label_armature.Text = "label_armature";
            // 
            // label_end
            // 
            label_end.AutoSize = true;
            label_end.Location = new System.Drawing.Point(158, 102);
            label_end.Name = "label_end";
            label_end.Size = new System.Drawing.Size(53, 13);
            label_end.TabIndex = 12;
            label_end.Text = "label_end";
            // 
            // cms_a
            // 
            cms_a.ImageScalingSize = new System.Drawing.Size(20, 20);
            cms_a.Name = "cms_a";
            cms_a.Size = new System.Drawing.Size(61, 4);
            cms_a.ItemClicked += new ToolStripItemClickedEventHandler(cms_a_ItemClicked);
            // 
            // cms_b
            // 
            cms_b.ImageScalingSize = new System.Drawing.Size(20, 20);
            cms_b.Name = "cms_b";
            cms_b.Size = new System.Drawing.Size(61, 4);
            cms_b.ItemClicked += new ToolStripItemClickedEventHandler(cms_b_ItemClicked);
            // 
            // imglist
            // 
            imglist.ImageStream = ((ImageListStreamer)(resources.GetObject("imglist.ImageStream")));
            imglist.TransparentColor = Color.Transparent;
            imglist.Images.SetKeyName(0, "A0_L.ico.png");
            imglist.Images.SetKeyName(1, "A13_L.ico.png");
            imglist.Images.SetKeyName(2, "A12_L.ico.png");
            imglist.Images.SetKeyName(3, "A11_L.ico.png");
            imglist.Images.SetKeyName(4, "A10_L.ico.png");
            imglist.Images.SetKeyName(5, "A6_L.ico.png");
            imglist.Images.SetKeyName(6, "A5_L.ico.png");
            imglist.Images.SetKeyName(7, "A7_L.ico.png");
            imglist.Images.SetKeyName(8, "A8_L.ico.png");
            imglist.Images.SetKeyName(9, "A9_L.ico.png");
            imglist.Images.SetKeyName(10, "A4_L.ico.png");
            imglist.Images.SetKeyName(11, "A3_L.ico.png");
            imglist.Images.SetKeyName(12, "A2_L.ico.png");
            imglist.Images.SetKeyName(13, "A1_L.ico.png");
            imglist.Images.SetKeyName(14, "A14_L.ico.png");
            imglist.Images.SetKeyName(15, "B4_L.ico.png");
            imglist.Images.SetKeyName(16, "B3_L.ico.png");
            imglist.Images.SetKeyName(17, "B2_L.ico.png");
            imglist.Images.SetKeyName(18, "B1_L.ico.png");
            imglist.Images.SetKeyName(19, "B6_L.ico.png");
            imglist.Images.SetKeyName(20, "B5_L.ico.png");
            imglist.Images.SetKeyName(21, "B8_L.ico.png");
            imglist.Images.SetKeyName(22, "B7_L.ico.png");
            imglist.Images.SetKeyName(23, "B9_L.ico.png");
            imglist.Images.SetKeyName(24, "B10_L.ico.png");
            imglist.Images.SetKeyName(25, "B12_L.ico.png");
            imglist.Images.SetKeyName(26, "B11_L.ico.png");
            imglist.Images.SetKeyName(27, "B13_L.ico.png");
            imglist.Images.SetKeyName(28, "B14_L.ico.png");
            // 
            // _btnStyle
            // 
            _btnStyle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnStyle.Image = Resources.Style_16l;
            _btnStyle.Location = new System.Drawing.Point(7, 136);
            _btnStyle.Name = "_btnStyle";
            _btnStyle.Size = new System.Drawing.Size(24, 24);
            _btnStyle.TabIndex = 2;
            _btnStyle.UseVisualStyleBackColor = true;
            _btnStyle.Click += new EventHandler(_btnStyle_Click);
            // 
            // _btnHelp
            // 
            _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnHelp.Image = Resources.help_16;
            _btnHelp.Location = new System.Drawing.Point(37, 136);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new System.Drawing.Size(24, 24);
            _btnHelp.TabIndex = 3;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += new EventHandler(_btnHelp_Click);
            // 
            // EndMarkerDialog
            // 
            AcceptButton = button_ok;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = button_cancel;
            ClientSize = new System.Drawing.Size(367, 171);
            Controls.Add(_btnHelp);
            Controls.Add(_btnStyle);
            Controls.Add(label_end);
            Controls.Add(label_armature);
            Controls.Add(label_blue);
            Controls.Add(label_red);
            Controls.Add(label_line2);
            Controls.Add(button_b);
            Controls.Add(button_a);
            Controls.Add(button_ok);
            Controls.Add(button_cancel);
            Controls.Add(button_clear);
            Controls.Add(label_line3);
            Controls.Add(label_line1);
            Controls.Add(label_head);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "EndMarkerDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "EndMarkerDialog";
            Load += new EventHandler(EndMarkerDialog_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
