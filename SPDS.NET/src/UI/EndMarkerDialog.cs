/*
 * Lets the user pick an end-marker picture for each of two sides and exposes the chosen picture
 * indices as typeSideA and typeSideB. The constructor fills two context menus from the same image
 * list, one entry per image, and side B shows each picture rotated 180 degrees. Clicking a side's
 * button opens its menu, and clicking an entry copies that picture onto the button and stores the
 * entry's index. OK turns any side still at -1 into 0 and closes with DialogResult.OK, while Reset
 * forces both sides to index 0.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using Autodesk.AutoCAD.EditorInput;
using Entities = SPDS.NET.Entities;
using Language = SPDS.NET.Language;

namespace SPDS.NET.UI
{
    public class EndMarkerDialog : Form
    {
        #region グローバル変数
        /// <summary>
        /// -1 means no picture has been chosen for the side yet; button_ok_Click maps it to 0
        /// before closing, so after OK both values are image indices.
        /// </summary>
        private int _typeSideA = -1;
        private int _typeSideB = -1;

        public int typeSideA
        {
            get => _typeSideA;
            set => _typeSideA = value;
        }

        public int typeSideB
        {
            get => _typeSideB;
            set => _typeSideB = value;
        }
        #endregion

        public EndMarkerDialog()
        {
            InitializeComponent();
            // Both menus share imglist, so an entry's index is the same image index on either
            // side; side A lists the pictures as stored and side B rotated.
            FillList(cms_a,imglist,false);
            FillList(cms_b,imglist,true);
        }

        private Bitmap RotateImage(Image img)
        {
            // Rotates the given bitmap in place and returns that same object; the cast requires
            // the image to be a Bitmap.
            Bitmap bmp = (Bitmap)img;
            bmp.RotateFlip(RotateFlipType.Rotate180FlipNone);
            return bmp;
        }
        private void FillList(ContextMenuStrip menulist, ImageList imgList, bool bRotate)
        {
            for (int i = 0; i < imgList.Images.Count; i++)
            {
                // Adding one item per image, in order, keeps each item index equal to its image
                // index, which the ItemClicked handlers depend on.
                menulist.Items.Add("");
                if (!bRotate)
                {
                    menulist.Items[i].Image = imgList.Images[i];
                }
                else
                {
                    // 180度回転させたイメージで表示
                    menulist.Items[i].Image = RotateImage(imgList.Images[i]);
                }
                menulist.Items[i].DisplayStyle = ToolStripItemDisplayStyle.Image;
                menulist.Items[i].ImageScaling = ToolStripItemImageScaling.None;
            }
            // AutoSize is turned off so the fixed 60-pixel width holds; button_a_Click offsets its
            // menu by the same 60 pixels.
            menulist.AutoSize = false;
            menulist.Width = 60;
        }

        private void button_a_Click(object sender,EventArgs e)
        {
            // The -60 offset places the 60-pixel-wide menu just to the left of button A.
            cms_a.Show(button_a,-60,0);
        }

        private void button_b_Click(object sender,EventArgs e)
        {
            // The 85 offset equals the button width, so the menu opens against the right edge of
            // button B.
            cms_b.Show(button_b,85,0);
        }

        private void button_clear_Click(object sender, EventArgs e)
        {
            button_a.Text = button_b.Text = "";
            button_a.Image = button_b.Image = imglist.Images[0];
            // Index 0 is the first image in imglist, the same value OK substitutes for an unset
            // side.
            typeSideA = typeSideB = 0;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            // Example: if only side A was picked, at item 3, OK leaves typeSideA at 3 and changes
            // typeSideB from -1 to 0.
            if (typeSideA == -1) typeSideA = 0;
            if (typeSideB == -1) typeSideB = 0;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult.Cancel, so closing here reports Cancel
            // and leaves typeSideA and typeSideB as they were.
            Close();
        }

        private void cms_a_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            button_a.Text = "";
            // IndexOf gives the clicked entry's position, which FillList made equal to its image
            // index.
            button_a.Image = imglist.Images[cms_a.Items.IndexOf(e.ClickedItem)];
            typeSideA = cms_a.Items.IndexOf(e.ClickedItem);
        }

        private void cms_b_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            button_b.Text = "";
            // The button shows the rotated picture so that it matches the side B menu entry.
            button_b.Image = RotateImage(imglist.Images[cms_b.Items.IndexOf(e.ClickedItem)]);
            typeSideB = cms_b.Items.IndexOf(e.ClickedItem);
        }

        private void EndMarkerDialog_Load(object sender, EventArgs e)
        {
            // Texts come from MainClass.lang at load time; label_armature and label_end sit beside
            // the maroon and dark-blue swatches.
            Language.LanguageClass lang = MainClass.lang;
            Text = lang.EndMark.DialogName;
            label_head.Text = lang.EndMark.Head;
            button_a.Text = lang.EndMark.SideA;
            button_b.Text = lang.EndMark.SideB;
            label_armature.Text = lang.EndMark.Red;
            label_end.Text = lang.EndMark.Blue;
            button_clear.Text = lang.Common.Reset;
            button_ok.Text = lang.Common.OK;
            button_cancel.Text = lang.Common.Cancel;
        }

        #region Windows フォーム デザイナで生成されたコード
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_head;
        private System.Windows.Forms.Label label_line1;
        private System.Windows.Forms.Label label_line3;
        private System.Windows.Forms.Button button_clear;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_a;
        private System.Windows.Forms.Button button_b;
        private System.Windows.Forms.Label label_line2;
        private System.Windows.Forms.Label label_red;
        private System.Windows.Forms.Label label_blue;
        private System.Windows.Forms.Label label_armature;
        private System.Windows.Forms.Label label_end;
        private ContextMenuStrip cms_a;
        private ContextMenuStrip cms_b;
        /// <summary>
        /// The order of images here fixes the numbers the dialog returns, because typeSideA and
        /// typeSideB are positions in this list, not key names.
        /// </summary>
        private System.Windows.Forms.ImageList imglist;

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndMarkerDialog));
            this.label_head = new System.Windows.Forms.Label();
            this.label_line1 = new System.Windows.Forms.Label();
            this.label_line3 = new System.Windows.Forms.Label();
            this.button_clear = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_a = new System.Windows.Forms.Button();
            this.button_b = new System.Windows.Forms.Button();
            this.label_line2 = new System.Windows.Forms.Label();
            this.label_red = new System.Windows.Forms.Label();
            this.label_blue = new System.Windows.Forms.Label();
            this.label_armature = new System.Windows.Forms.Label();
            this.label_end = new System.Windows.Forms.Label();
            this.cms_a = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cms_b = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.imglist = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // label_head
            // 
            this.label_head.Location = new System.Drawing.Point(12, 9);
            this.label_head.Name = "label_head";
            this.label_head.Size = new System.Drawing.Size(315, 23);
            this.label_head.TabIndex = 0;
            this.label_head.Text = "label_head";
            this.label_head.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_line1
            // 
            this.label_line1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label_line1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_line1.Location = new System.Drawing.Point(12, 34);
            this.label_line1.Name = "label_line1";
            this.label_line1.Size = new System.Drawing.Size(315, 2);
            this.label_line1.TabIndex = 1;
            this.label_line1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_line3
            // 
            this.label_line3.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label_line3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_line3.Location = new System.Drawing.Point(7, 122);
            this.label_line3.Name = "label_line3";
            this.label_line3.Size = new System.Drawing.Size(315, 2);
            this.label_line3.TabIndex = 2;
            this.label_line3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_clear
            // 
            this.button_clear.Location = new System.Drawing.Point(12, 137);
            this.button_clear.Name = "button_clear";
            this.button_clear.Size = new System.Drawing.Size(75, 23);
            this.button_clear.TabIndex = 3;
            this.button_clear.Text = "button_clear";
            this.button_clear.UseVisualStyleBackColor = true;
            this.button_clear.Click += new System.EventHandler(this.button_clear_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(252, 137);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 4;
            this.button_cancel.Text = "button_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(171, 137);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 5;
            this.button_ok.Text = "button_ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_a
            // 
            this.button_a.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_a.Location = new System.Drawing.Point(45, 48);
            this.button_a.Name = "button_a";
            this.button_a.Size = new System.Drawing.Size(85, 28);
            this.button_a.TabIndex = 6;
            this.button_a.Text = "button_a";
            this.button_a.UseVisualStyleBackColor = true;
            this.button_a.Click += new System.EventHandler(this.button_a_Click);
            // 
            // button_b
            // 
            this.button_b.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_b.Location = new System.Drawing.Point(204, 48);
            this.button_b.Name = "button_b";
            this.button_b.Size = new System.Drawing.Size(85, 28);
            this.button_b.TabIndex = 7;
            this.button_b.Text = "button_b";
            this.button_b.UseVisualStyleBackColor = true;
            this.button_b.Click += new System.EventHandler(this.button_b_Click);
            // 
            // label_line2
            // 
            this.label_line2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label_line2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_line2.Location = new System.Drawing.Point(130, 61);
            this.label_line2.Name = "label_line2";
            this.label_line2.Size = new System.Drawing.Size(74, 2);
            this.label_line2.TabIndex = 8;
            this.label_line2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_red
            // 
            this.label_red.BackColor = System.Drawing.Color.Maroon;
            this.label_red.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_red.Location = new System.Drawing.Point(110, 81);
            this.label_red.Name = "label_red";
            this.label_red.Size = new System.Drawing.Size(32, 16);
            this.label_red.TabIndex = 9;
            // 
            // label_blue
            // 
            this.label_blue.BackColor = System.Drawing.Color.DarkBlue;
            this.label_blue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_blue.Location = new System.Drawing.Point(110, 100);
            this.label_blue.Name = "label_blue";
            this.label_blue.Size = new System.Drawing.Size(32, 16);
            this.label_blue.TabIndex = 10;
            // 
            // label_armature
            // 
            this.label_armature.AutoSize = true;
            this.label_armature.Location = new System.Drawing.Point(148, 82);
            this.label_armature.Name = "label_armature";
            this.label_armature.Size = new System.Drawing.Size(76, 13);
            this.label_armature.TabIndex = 11;
            this.label_armature.Text = "label_armature";
            // 
            // label_end
            // 
            this.label_end.AutoSize = true;
            this.label_end.Location = new System.Drawing.Point(148, 102);
            this.label_end.Name = "label_end";
            this.label_end.Size = new System.Drawing.Size(53, 13);
            this.label_end.TabIndex = 12;
            this.label_end.Text = "label_end";
            // 
            // cms_a
            // 
            this.cms_a.Name = "cms_a";
            this.cms_a.Size = new System.Drawing.Size(61, 4);
            this.cms_a.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_a_ItemClicked);
            // 
            // cms_b
            // 
            this.cms_b.Name = "cms_b";
            this.cms_b.Size = new System.Drawing.Size(61, 4);
            this.cms_b.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_b_ItemClicked);
            // 
            // imglist
            // 
            this.imglist.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglist.ImageStream")));
            this.imglist.TransparentColor = System.Drawing.Color.Transparent;
            this.imglist.Images.SetKeyName(0, "A0_L.ico.png");
            this.imglist.Images.SetKeyName(1, "A13_L.ico.png");
            this.imglist.Images.SetKeyName(2, "A12_L.ico.png");
            this.imglist.Images.SetKeyName(3, "A11_L.ico.png");
            this.imglist.Images.SetKeyName(4, "A10_L.ico.png");
            this.imglist.Images.SetKeyName(5, "A6_L.ico.png");
            this.imglist.Images.SetKeyName(6, "A5_L.ico.png");
            this.imglist.Images.SetKeyName(7, "A7_L.ico.png");
            this.imglist.Images.SetKeyName(8, "A8_L.ico.png");
            this.imglist.Images.SetKeyName(9, "A9_L.ico.png");
            this.imglist.Images.SetKeyName(10, "A4_L.ico.png");
            this.imglist.Images.SetKeyName(11, "A3_L.ico.png");
            this.imglist.Images.SetKeyName(12, "A2_L.ico.png");
            this.imglist.Images.SetKeyName(13, "A1_L.ico.png");
            this.imglist.Images.SetKeyName(14, "A14_L.ico.png");
            this.imglist.Images.SetKeyName(15, "B4_L.ico.png");
            this.imglist.Images.SetKeyName(16, "B3_L.ico.png");
            this.imglist.Images.SetKeyName(17, "B2_L.ico.png");
            this.imglist.Images.SetKeyName(18, "B1_L.ico.png");
            this.imglist.Images.SetKeyName(19, "B6_L.ico.png");
            this.imglist.Images.SetKeyName(20, "B5_L.ico.png");
            this.imglist.Images.SetKeyName(21, "B8_L.ico.png");
            this.imglist.Images.SetKeyName(22, "B7_L.ico.png");
            this.imglist.Images.SetKeyName(23, "B9_L.ico.png");
            this.imglist.Images.SetKeyName(24, "B10_L.ico.png");
            this.imglist.Images.SetKeyName(25, "B12_L.ico.png");
            this.imglist.Images.SetKeyName(26, "B11_L.ico.png");
            this.imglist.Images.SetKeyName(27, "B13_L.ico.png");
            this.imglist.Images.SetKeyName(28, "B14_L.ico.png");
            // 
            // EndMarkerDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(339, 172);
            this.Controls.Add(this.label_end);
            this.Controls.Add(this.label_armature);
            this.Controls.Add(this.label_blue);
            this.Controls.Add(this.label_red);
            this.Controls.Add(this.label_line2);
            this.Controls.Add(this.button_b);
            this.Controls.Add(this.button_a);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_clear);
            this.Controls.Add(this.label_line3);
            this.Controls.Add(this.label_line1);
            this.Controls.Add(this.label_head);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "EndMarkerDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EndMarkerDialog";
            this.Load += new System.EventHandler(this.EndMarkerDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
