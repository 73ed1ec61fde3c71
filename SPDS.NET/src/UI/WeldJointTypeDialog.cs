/*
 * Modal picker for one of sixteen weld joint types, each shown as a flat tree node with its own
 * icon. On load, the placeholder node texts, caption and button labels are replaced with strings
 * from the language table. OK, or a double-click on a node, stores that node's index in
 * selecteditem and closes with DialogResult.OK, while Cancel closes without changing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
    public class WeldJointTypeDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TreeView tv_weldjoints;
        private Button button_cancel;
        private Button button_ok;
        private ImageList imageList1;
        /// <summary>
        /// Index 0 to 15 of the chosen root node, read by the caller after OK. If OK is pressed
        /// with nothing selected, it keeps its previous value, which is 0 for a new dialog.
        /// </summary>
        public int selecteditem;

        public WeldJointTypeDialog()
        {
            InitializeComponent();
        }

        private void WeldJointTypeDialog_Load(object sender, EventArgs e)
        {
            var lang = MainClass.lang;
            var s = tv_weldjoints.Nodes;
            // Relies on the designer having created exactly sixteen root nodes in this order; node
            // i gets Item i.
            s[0].Text = lang.WeldJoint.Item0;
            s[1].Text = lang.WeldJoint.Item1;
            s[2].Text = lang.WeldJoint.Item2;
            s[3].Text = lang.WeldJoint.Item3;
            s[4].Text = lang.WeldJoint.Item4;
            s[5].Text = lang.WeldJoint.Item5;
            s[6].Text = lang.WeldJoint.Item6;
            s[7].Text = lang.WeldJoint.Item7;
            s[8].Text = lang.WeldJoint.Item8;
            s[9].Text = lang.WeldJoint.Item9;
            s[10].Text = lang.WeldJoint.Item10;
            s[11].Text = lang.WeldJoint.Item11;
            s[12].Text = lang.WeldJoint.Item12;
            s[13].Text = lang.WeldJoint.Item13;
            s[14].Text = lang.WeldJoint.Item14;
            s[15].Text = lang.WeldJoint.Item15;
            Text = lang.WeldJoint.DialogName;
            button_ok.Text = lang.Common.OK;
            button_cancel.Text = lang.Common.Cancel;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            if (tv_weldjoints.SelectedNode != null)
                selecteditem = tv_weldjoints.SelectedNode.Index;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// A double-click with no selected node leaves the dialog open.
        /// </summary>
        private void tv_weldjoints_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (tv_weldjoints.SelectedNode != null)
            {
                selecteditem = tv_weldjoints.SelectedNode.Index;
                DialogResult = DialogResult.OK;
                Close();
            }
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("item_0");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("item_1", 1, 1);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("item_2", 2, 2);
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("item_3", 3, 3);
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("item_4", 4, 4);
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("item_5", 5, 5);
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("item_6", 6, 6);
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("item_7", 7, 7);
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("item_8", 8, 8);
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("item_9", 9, 9);
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("item_10", 10, 10);
            System.Windows.Forms.TreeNode treeNode12 = new System.Windows.Forms.TreeNode("item_11", 11, 11);
            System.Windows.Forms.TreeNode treeNode13 = new System.Windows.Forms.TreeNode("item_12", 12, 12);
            System.Windows.Forms.TreeNode treeNode14 = new System.Windows.Forms.TreeNode("item_13", 13, 13);
            System.Windows.Forms.TreeNode treeNode15 = new System.Windows.Forms.TreeNode("item_14", 14, 14);
            System.Windows.Forms.TreeNode treeNode16 = new System.Windows.Forms.TreeNode("item_15", 15, 15);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SPDS.NET.UI.WeldJointTypeDialog));
            this.tv_weldjoints = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tv_weldjoints
            // 
            this.tv_weldjoints.ImageIndex = 0;
            this.tv_weldjoints.ImageList = this.imageList1;
            this.tv_weldjoints.Location = new System.Drawing.Point(12, 12);
            this.tv_weldjoints.Name = "tv_weldjoints";
            treeNode1.ImageIndex = 0;
            treeNode1.Name = "item_0";
            treeNode1.Text = "item_0";
            treeNode2.ImageIndex = 1;
            treeNode2.Name = "item_1";
            treeNode2.SelectedImageIndex = 1;
            treeNode2.Text = "item_1";
            treeNode3.ImageIndex = 2;
            treeNode3.Name = "item_2";
            treeNode3.SelectedImageIndex = 2;
            treeNode3.Text = "item_2";
            treeNode4.ImageIndex = 3;
            treeNode4.Name = "item_3";
            treeNode4.SelectedImageIndex = 3;
            treeNode4.Text = "item_3";
            treeNode5.ImageIndex = 4;
            treeNode5.Name = "item_4";
            treeNode5.SelectedImageIndex = 4;
            treeNode5.Text = "item_4";
            treeNode6.ImageIndex = 5;
            treeNode6.Name = "item_5";
            treeNode6.SelectedImageIndex = 5;
            treeNode6.Text = "item_5";
            treeNode7.ImageIndex = 6;
            treeNode7.Name = "item_6";
            treeNode7.SelectedImageIndex = 6;
            treeNode7.Text = "item_6";
            treeNode8.ImageIndex = 7;
            treeNode8.Name = "item_7";
            treeNode8.SelectedImageIndex = 7;
            treeNode8.Text = "item_7";
            treeNode9.ImageIndex = 8;
            treeNode9.Name = "item_8";
            treeNode9.SelectedImageIndex = 8;
            treeNode9.Text = "item_8";
            treeNode10.ImageIndex = 9;
            treeNode10.Name = "item_9";
            treeNode10.SelectedImageIndex = 9;
            treeNode10.Text = "item_9";
            treeNode11.ImageIndex = 10;
            treeNode11.Name = "item_10";
            treeNode11.SelectedImageIndex = 10;
            treeNode11.Text = "item_10";
            treeNode12.ImageIndex = 11;
            treeNode12.Name = "item_11";
            treeNode12.SelectedImageIndex = 11;
            treeNode12.Text = "item_11";
            treeNode13.ImageIndex = 12;
            treeNode13.Name = "item_12";
            treeNode13.SelectedImageIndex = 12;
            treeNode13.Text = "item_12";
            treeNode14.ImageIndex = 13;
            treeNode14.Name = "item_13";
            treeNode14.SelectedImageIndex = 13;
            treeNode14.Text = "item_13";
            treeNode15.ImageIndex = 14;
            treeNode15.Name = "item_14";
            treeNode15.SelectedImageIndex = 14;
            treeNode15.Text = "item_14";
            treeNode16.ImageIndex = 15;
            treeNode16.Name = "item_15";
            treeNode16.SelectedImageIndex = 15;
            treeNode16.Text = "item_15";
            this.tv_weldjoints.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5,
            treeNode6,
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11,
            treeNode12,
            treeNode13,
            treeNode14,
            treeNode15,
            treeNode16});
            this.tv_weldjoints.SelectedImageIndex = 0;
            this.tv_weldjoints.ShowLines = false;
            this.tv_weldjoints.ShowPlusMinus = false;
            this.tv_weldjoints.ShowRootLines = false;
            this.tv_weldjoints.Size = new System.Drawing.Size(460, 264);
            this.tv_weldjoints.TabIndex = 0;
            this.tv_weldjoints.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tv_weldjoints_MouseDoubleClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "1-1.ico.png");
            this.imageList1.Images.SetKeyName(1, "1-2.ico.png");
            this.imageList1.Images.SetKeyName(2, "1-3.ico.png");
            this.imageList1.Images.SetKeyName(3, "1-4.ico.png");
            this.imageList1.Images.SetKeyName(4, "2-1.ico.png");
            this.imageList1.Images.SetKeyName(5, "2-2.ico.png");
            this.imageList1.Images.SetKeyName(6, "2-3.ico.png");
            this.imageList1.Images.SetKeyName(7, "2-4.ico.png");
            this.imageList1.Images.SetKeyName(8, "3-1.ico.png");
            this.imageList1.Images.SetKeyName(9, "3-2.ico.png");
            this.imageList1.Images.SetKeyName(10, "3-3.ico.png");
            this.imageList1.Images.SetKeyName(11, "3-4.ico.png");
            this.imageList1.Images.SetKeyName(12, "4-1.ico.png");
            this.imageList1.Images.SetKeyName(13, "4-2.ico.png");
            this.imageList1.Images.SetKeyName(14, "4-3.ico.png");
            this.imageList1.Images.SetKeyName(15, "4-4.ico.png");
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(397, 282);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 1;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(316, 282);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 2;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // WeldJointTypeDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(485, 317);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.tv_weldjoints);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "WeldJointTypeDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "WeldJointTypeDialog";
            this.Load += new System.EventHandler(this.WeldJointTypeDialog_Load);
            this.ResumeLayout(false);

        }
    }
}
