namespace SPDS.NET.UI
{
    partial class DeadJointDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button button_clear;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Label label_edition;
        private System.Windows.Forms.Label label_edition_value;
        private System.Windows.Forms.Label label_parameters;
        private System.Windows.Forms.Label label_side;
        private System.Windows.Forms.Label label_req;
        private System.Windows.Forms.Label label_line1;
        private System.Windows.Forms.Label label_line2;
        private System.Windows.Forms.Button button_side;
        private System.Windows.Forms.Panel panel_external;
        private System.Windows.Forms.Button button_arrow;
        private System.Windows.Forms.PictureBox pb_1;
        private System.Windows.Forms.PictureBox pb_2;
        private System.Windows.Forms.PictureBox pb_3;
        private System.Windows.Forms.Button button_circulation;
        private System.Windows.Forms.Button button_assemblyjoint;
        private System.Windows.Forms.Label label_line3;
        private System.Windows.Forms.TextBox tb_gostname_external;
        private System.Windows.Forms.ContextMenuStrip cms_arrows;
        private System.Windows.Forms.ToolStripMenuItem arr1;
        private System.Windows.Forms.ToolStripMenuItem arr2;
        private System.Windows.Forms.ToolStripMenuItem arr3;
        private System.Windows.Forms.ToolStripMenuItem arr4;
        private System.Windows.Forms.ToolStripMenuItem arr5;
        private System.Windows.Forms.ToolStripMenuItem arr6;
        private System.Windows.Forms.ToolStripMenuItem arr7;
        private System.Windows.Forms.ToolStripMenuItem arr8;
        private System.Windows.Forms.PictureBox pb_cathet_external;
        private System.Windows.Forms.TextBox tb_method_external;
        private System.Windows.Forms.TextBox tb_designation_external;
        private System.Windows.Forms.Label label_line4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_jointkind_external;
        private System.Windows.Forms.TextBox tb_jointlen_external;
        private System.Windows.Forms.TextBox tb_cathetlen_external;
        private System.Windows.Forms.ContextMenuStrip cms_jointkind;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.TextBox tb_jointstep_external;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox tb_roughtext_external;
        private System.Windows.Forms.Button button_subsign_external;
        private System.Windows.Forms.Button button_roughtype_external;
        private System.Windows.Forms.Button button_roughtype_internal;
        private System.Windows.Forms.TextBox tb_roughtext_internal;
        private System.Windows.Forms.Button button_subsign_internal;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tb_index;
        private System.Windows.Forms.TextBox tb_count;
        private System.Windows.Forms.Label label_number;
        private System.Windows.Forms.TextBox tb_category;
        private System.Windows.Forms.ContextMenuStrip cms_sibsign_external;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ContextMenuStrip cms_subsign_internal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem11;
        private System.Windows.Forms.ContextMenuStrip cms_rough_external;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem13;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem14;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem15;
        private System.Windows.Forms.ContextMenuStrip cms_rougn_internal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem17;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem18;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem19;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_clear = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.label_edition = new System.Windows.Forms.Label();
            this.label_edition_value = new System.Windows.Forms.Label();
            this.label_parameters = new System.Windows.Forms.Label();
            this.label_side = new System.Windows.Forms.Label();
            this.label_req = new System.Windows.Forms.Label();
            this.label_line1 = new System.Windows.Forms.Label();
            this.label_line2 = new System.Windows.Forms.Label();
            this.button_side = new System.Windows.Forms.Button();
            this.panel_external = new System.Windows.Forms.Panel();
            this.tb_cathetlen_external = new System.Windows.Forms.TextBox();
            this.tb_jointstep_external = new System.Windows.Forms.TextBox();
            this.button_jointkind_external = new System.Windows.Forms.Button();
            this.tb_jointlen_external = new System.Windows.Forms.TextBox();
            this.tb_method_external = new System.Windows.Forms.TextBox();
            this.tb_designation_external = new System.Windows.Forms.TextBox();
            this.label_line4 = new System.Windows.Forms.Label();
            this.label_line3 = new System.Windows.Forms.Label();
            this.tb_gostname_external = new System.Windows.Forms.TextBox();
            this.cms_arrows = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.cms_jointkind = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.panel2 = new System.Windows.Forms.Panel();
            this.button_subsign_internal = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tb_roughtext_internal = new System.Windows.Forms.TextBox();
            this.button_roughtype_internal = new System.Windows.Forms.Button();
            this.tb_roughtext_external = new System.Windows.Forms.TextBox();
            this.button_subsign_external = new System.Windows.Forms.Button();
            this.button_roughtype_external = new System.Windows.Forms.Button();
            this.tb_index = new System.Windows.Forms.TextBox();
            this.tb_count = new System.Windows.Forms.TextBox();
            this.label_number = new System.Windows.Forms.Label();
            this.tb_category = new System.Windows.Forms.TextBox();
            this.cms_sibsign_external = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_subsign_internal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_rough_external = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_rougn_internal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
            this.pb_cathet_external = new System.Windows.Forms.PictureBox();
            this.button_assemblyjoint = new System.Windows.Forms.Button();
            this.button_circulation = new System.Windows.Forms.Button();
            this.pb_3 = new System.Windows.Forms.PictureBox();
            this.pb_2 = new System.Windows.Forms.PictureBox();
            this.pb_1 = new System.Windows.Forms.PictureBox();
            this.button_arrow = new System.Windows.Forms.Button();
            this.arr1 = new System.Windows.Forms.ToolStripMenuItem();
            this.arr2 = new System.Windows.Forms.ToolStripMenuItem();
            this.arr3 = new System.Windows.Forms.ToolStripMenuItem();
            this.arr4 = new System.Windows.Forms.ToolStripMenuItem();
            this.arr5 = new System.Windows.Forms.ToolStripMenuItem();
            this.arr6 = new System.Windows.Forms.ToolStripMenuItem();
            this.arr7 = new System.Windows.Forms.ToolStripMenuItem();
            this.arr8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem18 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem19 = new System.Windows.Forms.ToolStripMenuItem();
            this.panel_external.SuspendLayout();
            this.cms_arrows.SuspendLayout();
            this.cms_jointkind.SuspendLayout();
            this.panel2.SuspendLayout();
            this.cms_sibsign_external.SuspendLayout();
            this.cms_subsign_internal.SuspendLayout();
            this.cms_rough_external.SuspendLayout();
            this.cms_rougn_internal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_cathet_external)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_1)).BeginInit();
            this.SuspendLayout();
            // 
            // button_clear
            // 
            this.button_clear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_clear.Location = new System.Drawing.Point(12, 328);
            this.button_clear.Name = "button_clear";
            this.button_clear.Size = new System.Drawing.Size(75, 23);
            this.button_clear.TabIndex = 11;
            this.button_clear.Text = "Сбросить";
            this.button_clear.UseVisualStyleBackColor = true;
            this.button_clear.Click += new System.EventHandler(this.button_clear_Click);
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(633, 328);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 9;
            this.button_ok.Text = "ОК";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(714, 328);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 10;
            this.button_cancel.Text = "Отмена";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // label_edition
            // 
            this.label_edition.AutoSize = true;
            this.label_edition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_edition.Location = new System.Drawing.Point(12, 9);
            this.label_edition.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
            this.label_edition.Name = "label_edition";
            this.label_edition.Size = new System.Drawing.Size(68, 13);
            this.label_edition.TabIndex = 0;
            this.label_edition.Text = "Редакция:";
            // 
            // label_edition_value
            // 
            this.label_edition_value.AutoSize = true;
            this.label_edition_value.Location = new System.Drawing.Point(86, 9);
            this.label_edition_value.Name = "label_edition_value";
            this.label_edition_value.Size = new System.Drawing.Size(86, 13);
            this.label_edition_value.TabIndex = 1;
            this.label_edition_value.Text = "GOST 2.312-72*";
            // 
            // label_parameters
            // 
            this.label_parameters.AutoSize = true;
            this.label_parameters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_parameters.Location = new System.Drawing.Point(12, 34);
            this.label_parameters.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_parameters.Name = "label_parameters";
            this.label_parameters.Size = new System.Drawing.Size(75, 13);
            this.label_parameters.TabIndex = 2;
            this.label_parameters.Text = "Параметры";
            // 
            // label_side
            // 
            this.label_side.AutoSize = true;
            this.label_side.Location = new System.Drawing.Point(12, 59);
            this.label_side.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_side.Name = "label_side";
            this.label_side.Size = new System.Drawing.Size(52, 13);
            this.label_side.TabIndex = 4;
            this.label_side.Text = "Сторона:";
            // 
            // label_req
            // 
            this.label_req.AutoSize = true;
            this.label_req.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_req.Location = new System.Drawing.Point(12, 84);
            this.label_req.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_req.Name = "label_req";
            this.label_req.Size = new System.Drawing.Size(82, 13);
            this.label_req.TabIndex = 6;
            this.label_req.Text = "Требования:";
            // 
            // label_line1
            // 
            this.label_line1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_line1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_line1.Location = new System.Drawing.Point(104, 40);
            this.label_line1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_line1.Name = "label_line1";
            this.label_line1.Size = new System.Drawing.Size(685, 3);
            this.label_line1.TabIndex = 3;
            // 
            // label_line2
            // 
            this.label_line2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label_line2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_line2.Location = new System.Drawing.Point(104, 90);
            this.label_line2.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_line2.Name = "label_line2";
            this.label_line2.Size = new System.Drawing.Size(685, 3);
            this.label_line2.TabIndex = 7;
            // 
            // button_side
            // 
            this.button_side.Location = new System.Drawing.Point(104, 54);
            this.button_side.Name = "button_side";
            this.button_side.Size = new System.Drawing.Size(100, 23);
            this.button_side.TabIndex = 5;
            this.button_side.Text = "button_side";
            this.button_side.UseVisualStyleBackColor = true;
            this.button_side.Click += new System.EventHandler(this.button_side_Click);
            // 
            // panel_external
            // 
            this.panel_external.Controls.Add(this.tb_cathetlen_external);
            this.panel_external.Controls.Add(this.tb_jointstep_external);
            this.panel_external.Controls.Add(this.button_jointkind_external);
            this.panel_external.Controls.Add(this.tb_jointlen_external);
            this.panel_external.Controls.Add(this.pb_cathet_external);
            this.panel_external.Controls.Add(this.tb_method_external);
            this.panel_external.Controls.Add(this.tb_designation_external);
            this.panel_external.Controls.Add(this.label_line4);
            this.panel_external.Location = new System.Drawing.Point(0, 25);
            this.panel_external.Name = "panel_external";
            this.panel_external.Size = new System.Drawing.Size(326, 34);
            this.panel_external.TabIndex = 0;
            // 
            // tb_cathetlen_external
            // 
            this.tb_cathetlen_external.Location = new System.Drawing.Point(144, 7);
            this.tb_cathetlen_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_cathetlen_external.Name = "tb_cathetlen_external";
            this.tb_cathetlen_external.Size = new System.Drawing.Size(46, 20);
            this.tb_cathetlen_external.TabIndex = 3;
            this.tb_cathetlen_external.TextChanged += new System.EventHandler(this.tb_cathetlen_external_TextChanged);
            // 
            // tb_jointstep_external
            // 
            this.tb_jointstep_external.Location = new System.Drawing.Point(276, 7);
            this.tb_jointstep_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_jointstep_external.Name = "tb_jointstep_external";
            this.tb_jointstep_external.Size = new System.Drawing.Size(46, 20);
            this.tb_jointstep_external.TabIndex = 6;
            this.tb_jointstep_external.TextChanged += new System.EventHandler(this.tb_jointstep_external_TextChanged);
            // 
            // button_jointkind_external
            // 
            this.button_jointkind_external.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_jointkind_external.Location = new System.Drawing.Point(247, 3);
            this.button_jointkind_external.Name = "button_jointkind_external";
            this.button_jointkind_external.Size = new System.Drawing.Size(28, 28);
            this.button_jointkind_external.TabIndex = 5;
            this.button_jointkind_external.UseVisualStyleBackColor = true;
            this.button_jointkind_external.Click += new System.EventHandler(this.button_jointkind_external_Click);
            // 
            // tb_jointlen_external
            // 
            this.tb_jointlen_external.Location = new System.Drawing.Point(200, 7);
            this.tb_jointlen_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_jointlen_external.Name = "tb_jointlen_external";
            this.tb_jointlen_external.Size = new System.Drawing.Size(46, 20);
            this.tb_jointlen_external.TabIndex = 4;
            this.tb_jointlen_external.TextChanged += new System.EventHandler(this.tb_jointlen_external_TextChanged);
            // 
            // tb_method_external
            // 
            this.tb_method_external.Location = new System.Drawing.Point(55, 7);
            this.tb_method_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_method_external.Name = "tb_method_external";
            this.tb_method_external.Size = new System.Drawing.Size(51, 20);
            this.tb_method_external.TabIndex = 2;
            this.tb_method_external.TextChanged += new System.EventHandler(this.tb_method_external_TextChanged);
            // 
            // tb_designation_external
            // 
            this.tb_designation_external.Location = new System.Drawing.Point(10, 7);
            this.tb_designation_external.Margin = new System.Windows.Forms.Padding(10, 3, 5, 3);
            this.tb_designation_external.Name = "tb_designation_external";
            this.tb_designation_external.Size = new System.Drawing.Size(35, 20);
            this.tb_designation_external.TabIndex = 1;
            this.tb_designation_external.TextChanged += new System.EventHandler(this.tb_designation_external_TextChanged);
            // 
            // label_line4
            // 
            this.label_line4.BackColor = System.Drawing.Color.Black;
            this.label_line4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_line4.Location = new System.Drawing.Point(1, 15);
            this.label_line4.Name = "label_line4";
            this.label_line4.Size = new System.Drawing.Size(200, 4);
            this.label_line4.TabIndex = 0;
            // 
            // label_line3
            // 
            this.label_line3.BackColor = System.Drawing.Color.Black;
            this.label_line3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_line3.Location = new System.Drawing.Point(170, 169);
            this.label_line3.Name = "label_line3";
            this.label_line3.Size = new System.Drawing.Size(124, 3);
            this.label_line3.TabIndex = 18;
            // 
            // tb_gostname_external
            // 
            this.tb_gostname_external.Location = new System.Drawing.Point(173, 141);
            this.tb_gostname_external.Name = "tb_gostname_external";
            this.tb_gostname_external.Size = new System.Drawing.Size(121, 20);
            this.tb_gostname_external.TabIndex = 7;
            this.tb_gostname_external.TextChanged += new System.EventHandler(this.tb_gostname_external_TextChanged);
            // 
            // cms_arrows
            // 
            this.cms_arrows.AutoSize = false;
            this.cms_arrows.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.arr1,
            this.arr2,
            this.arr3,
            this.arr4,
            this.arr5,
            this.arr6,
            this.arr7,
            this.arr8});
            this.cms_arrows.Name = "cms_arrows";
            this.cms_arrows.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_arrows.Size = new System.Drawing.Size(40, 330);
            this.cms_arrows.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_arrows_ItemClicked);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(12, 315);
            this.label1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(777, 3);
            this.label1.TabIndex = 21;
            // 
            // cms_jointkind
            // 
            this.cms_jointkind.AutoSize = false;
            this.cms_jointkind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3});
            this.cms_jointkind.Name = "cms_jointkind";
            this.cms_jointkind.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_jointkind.ShowImageMargin = false;
            this.cms_jointkind.Size = new System.Drawing.Size(40, 110);
            this.cms_jointkind.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_jointkind_ItemClicked);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(67, 28);
            this.toolStripMenuItem1.Text = "нет";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem2.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(67, 28);
            this.toolStripMenuItem2.Text = "\uE952";
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem3.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(67, 28);
            this.toolStripMenuItem3.Text = "\uE953";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.button_subsign_internal);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.tb_roughtext_internal);
            this.panel2.Controls.Add(this.button_roughtype_internal);
            this.panel2.Controls.Add(this.panel_external);
            this.panel2.Controls.Add(this.tb_roughtext_external);
            this.panel2.Controls.Add(this.button_subsign_external);
            this.panel2.Controls.Add(this.button_roughtype_external);
            this.panel2.Location = new System.Drawing.Point(294, 109);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(495, 101);
            this.panel2.TabIndex = 8;
            // 
            // button_subsign_internal
            // 
            this.button_subsign_internal.Font = new System.Drawing.Font("GOST Common", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_subsign_internal.Location = new System.Drawing.Point(329, 67);
            this.button_subsign_internal.Name = "button_subsign_internal";
            this.button_subsign_internal.Size = new System.Drawing.Size(28, 28);
            this.button_subsign_internal.TabIndex = 4;
            this.button_subsign_internal.UseVisualStyleBackColor = true;
            this.button_subsign_internal.Click += new System.EventHandler(this.button_subsign_internal_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label2.Location = new System.Drawing.Point(1, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(488, 3);
            this.label2.TabIndex = 25;
            // 
            // tb_roughtext_internal
            // 
            this.tb_roughtext_internal.Location = new System.Drawing.Point(439, 71);
            this.tb_roughtext_internal.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_roughtext_internal.Name = "tb_roughtext_internal";
            this.tb_roughtext_internal.Size = new System.Drawing.Size(46, 20);
            this.tb_roughtext_internal.TabIndex = 6;
            this.tb_roughtext_internal.TextChanged += new System.EventHandler(this.tb_roughtext_internal_TextChanged);
            // 
            // button_roughtype_internal
            // 
            this.button_roughtype_internal.Location = new System.Drawing.Point(411, 67);
            this.button_roughtype_internal.Name = "button_roughtype_internal";
            this.button_roughtype_internal.Size = new System.Drawing.Size(28, 28);
            this.button_roughtype_internal.TabIndex = 5;
            this.button_roughtype_internal.UseVisualStyleBackColor = true;
            this.button_roughtype_internal.Click += new System.EventHandler(this.button_roughtype_internal_Click);
            // 
            // tb_roughtext_external
            // 
            this.tb_roughtext_external.Location = new System.Drawing.Point(365, 32);
            this.tb_roughtext_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_roughtext_external.Name = "tb_roughtext_external";
            this.tb_roughtext_external.Size = new System.Drawing.Size(46, 20);
            this.tb_roughtext_external.TabIndex = 2;
            this.tb_roughtext_external.TextChanged += new System.EventHandler(this.tb_roughtext_external_TextChanged);
            // 
            // button_subsign_external
            // 
            this.button_subsign_external.Font = new System.Drawing.Font("GOST Common", 8.999999F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_subsign_external.Location = new System.Drawing.Point(329, 28);
            this.button_subsign_external.Name = "button_subsign_external";
            this.button_subsign_external.Size = new System.Drawing.Size(28, 28);
            this.button_subsign_external.TabIndex = 1;
            this.button_subsign_external.UseVisualStyleBackColor = true;
            this.button_subsign_external.Click += new System.EventHandler(this.button_subsign_external_Click);
            // 
            // button_roughtype_external
            // 
            this.button_roughtype_external.Location = new System.Drawing.Point(411, 28);
            this.button_roughtype_external.Name = "button_roughtype_external";
            this.button_roughtype_external.Size = new System.Drawing.Size(28, 28);
            this.button_roughtype_external.TabIndex = 3;
            this.button_roughtype_external.UseVisualStyleBackColor = true;
            this.button_roughtype_external.Click += new System.EventHandler(this.button_roughtype_external_Click);
            // 
            // tb_index
            // 
            this.tb_index.Location = new System.Drawing.Point(75, 186);
            this.tb_index.Name = "tb_index";
            this.tb_index.Size = new System.Drawing.Size(36, 20);
            this.tb_index.TabIndex = 3;
            this.tb_index.TextChanged += new System.EventHandler(this.tb_index_TextChanged);
            // 
            // tb_count
            // 
            this.tb_count.Location = new System.Drawing.Point(17, 186);
            this.tb_count.Name = "tb_count";
            this.tb_count.Size = new System.Drawing.Size(36, 20);
            this.tb_count.TabIndex = 2;
            this.tb_count.TextChanged += new System.EventHandler(this.tb_count_TextChanged);
            // 
            // label_number
            // 
            this.label_number.AutoSize = true;
            this.label_number.Location = new System.Drawing.Point(55, 189);
            this.label_number.Name = "label_number";
            this.label_number.Size = new System.Drawing.Size(18, 13);
            this.label_number.TabIndex = 9;
            this.label_number.Text = "№";
            // 
            // tb_category
            // 
            this.tb_category.Location = new System.Drawing.Point(117, 217);
            this.tb_category.Name = "tb_category";
            this.tb_category.Size = new System.Drawing.Size(60, 20);
            this.tb_category.TabIndex = 4;
            this.tb_category.TextChanged += new System.EventHandler(this.tb_category_TextChanged);
            // 
            // cms_sibsign_external
            // 
            this.cms_sibsign_external.AutoSize = false;
            this.cms_sibsign_external.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem7,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5,
            this.toolStripMenuItem6});
            this.cms_sibsign_external.Name = "cms_sibsign_external";
            this.cms_sibsign_external.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_sibsign_external.ShowImageMargin = false;
            this.cms_sibsign_external.Size = new System.Drawing.Size(55, 138);
            this.cms_sibsign_external.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_sibsign_ItemClicked);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem7.Text = "нет";
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem4.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem4.Text = "\uE943";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem5.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem5.Text = "\uE945";
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem6.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem6.Text = "\uE944";
            // 
            // cms_subsign_internal
            // 
            this.cms_subsign_internal.AutoSize = false;
            this.cms_subsign_internal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem8,
            this.toolStripMenuItem9,
            this.toolStripMenuItem10,
            this.toolStripMenuItem11});
            this.cms_subsign_internal.Name = "cms_sibsign";
            this.cms_subsign_internal.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_subsign_internal.ShowImageMargin = false;
            this.cms_subsign_internal.Size = new System.Drawing.Size(55, 138);
            this.cms_subsign_internal.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_subsign_internal_ItemClicked);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem8.Text = "нет";
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem9.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem9.Text = "\uE943";
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem10.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem10.Text = "\uE945";
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripMenuItem11.Font = new System.Drawing.Font("GOST Common", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(84, 28);
            this.toolStripMenuItem11.Text = "\uE944";
            // 
            // cms_rough_external
            // 
            this.cms_rough_external.AutoSize = false;
            this.cms_rough_external.ImageScalingSize = new System.Drawing.Size(36, 36);
            this.cms_rough_external.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem12,
            this.toolStripMenuItem13,
            this.toolStripMenuItem14,
            this.toolStripMenuItem15});
            this.cms_rough_external.Name = "cms_rough_external";
            this.cms_rough_external.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_rough_external.Size = new System.Drawing.Size(50, 194);
            this.cms_rough_external.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_rough_external_ItemClicked);
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(206, 42);
            this.toolStripMenuItem12.Text = "нет";
            // 
            // cms_rougn_internal
            // 
            this.cms_rougn_internal.AutoSize = false;
            this.cms_rougn_internal.ImageScalingSize = new System.Drawing.Size(36, 36);
            this.cms_rougn_internal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem16,
            this.toolStripMenuItem17,
            this.toolStripMenuItem18,
            this.toolStripMenuItem19});
            this.cms_rougn_internal.Name = "cms_rough_external";
            this.cms_rougn_internal.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_rougn_internal.Size = new System.Drawing.Size(50, 194);
            this.cms_rougn_internal.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_rougn_internal_ItemClicked);
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            this.toolStripMenuItem16.Size = new System.Drawing.Size(206, 42);
            this.toolStripMenuItem16.Text = "нет";
            // 
            // pb_cathet_external
            // 
            this.pb_cathet_external.Image = global::SPDS.NET.Properties.Resources.Catet32;
            this.pb_cathet_external.Location = new System.Drawing.Point(116, 3);
            this.pb_cathet_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.pb_cathet_external.Name = "pb_cathet_external";
            this.pb_cathet_external.Size = new System.Drawing.Size(28, 28);
            this.pb_cathet_external.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pb_cathet_external.TabIndex = 22;
            this.pb_cathet_external.TabStop = false;
            // 
            // button_assemblyjoint
            // 
            this.button_assemblyjoint.Image = global::SPDS.NET.Properties.Resources.AssemblyOff;
            this.button_assemblyjoint.Location = new System.Drawing.Point(133, 116);
            this.button_assemblyjoint.Name = "button_assemblyjoint";
            this.button_assemblyjoint.Size = new System.Drawing.Size(36, 36);
            this.button_assemblyjoint.TabIndex = 6;
            this.button_assemblyjoint.UseVisualStyleBackColor = true;
            this.button_assemblyjoint.Click += new System.EventHandler(this.button_assemblyjoint_Click);
            // 
            // button_circulation
            // 
            this.button_circulation.Image = global::SPDS.NET.Properties.Resources.NodeAoffCoff;
            this.button_circulation.Location = new System.Drawing.Point(133, 151);
            this.button_circulation.Name = "button_circulation";
            this.button_circulation.Size = new System.Drawing.Size(36, 36);
            this.button_circulation.TabIndex = 5;
            this.button_circulation.UseVisualStyleBackColor = true;
            this.button_circulation.Click += new System.EventHandler(this.button_circulation_Click);
            // 
            // pb_3
            // 
            this.pb_3.Image = global::SPDS.NET.Properties.Resources.Line;
            this.pb_3.Location = new System.Drawing.Point(110, 186);
            this.pb_3.Name = "pb_3";
            this.pb_3.Size = new System.Drawing.Size(24, 24);
            this.pb_3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pb_3.TabIndex = 15;
            this.pb_3.TabStop = false;
            // 
            // pb_2
            // 
            this.pb_2.Image = global::SPDS.NET.Properties.Resources.Line;
            this.pb_2.Location = new System.Drawing.Point(75, 209);
            this.pb_2.Name = "pb_2";
            this.pb_2.Size = new System.Drawing.Size(36, 36);
            this.pb_2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_2.TabIndex = 14;
            this.pb_2.TabStop = false;
            // 
            // pb_1
            // 
            this.pb_1.Image = global::SPDS.NET.Properties.Resources.Line;
            this.pb_1.Location = new System.Drawing.Point(51, 245);
            this.pb_1.Name = "pb_1";
            this.pb_1.Size = new System.Drawing.Size(24, 24);
            this.pb_1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pb_1.TabIndex = 13;
            this.pb_1.TabStop = false;
            // 
            // button_arrow
            // 
            this.button_arrow.Image = global::SPDS.NET.Properties.Resources.Line;
            this.button_arrow.Location = new System.Drawing.Point(15, 268);
            this.button_arrow.Name = "button_arrow";
            this.button_arrow.Size = new System.Drawing.Size(36, 36);
            this.button_arrow.TabIndex = 1;
            this.button_arrow.UseVisualStyleBackColor = true;
            this.button_arrow.Click += new System.EventHandler(this.button_arrow_Click);
            // 
            // arr1
            // 
            this.arr1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr1.Image = global::SPDS.NET.Properties.Resources.ArrowNone;
            this.arr1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr1.Name = "arr1";
            this.arr1.Size = new System.Drawing.Size(110, 38);
            this.arr1.Text = "arr1";
            // 
            // arr2
            // 
            this.arr2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr2.Image = global::SPDS.NET.Properties.Resources.ArrowHalf;
            this.arr2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr2.Name = "arr2";
            this.arr2.Size = new System.Drawing.Size(110, 38);
            this.arr2.Text = "arr2";
            // 
            // arr3
            // 
            this.arr3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr3.Image = global::SPDS.NET.Properties.Resources.ArrowDot;
            this.arr3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr3.Name = "arr3";
            this.arr3.Size = new System.Drawing.Size(110, 38);
            this.arr3.Text = "arr3";
            // 
            // arr4
            // 
            this.arr4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr4.Image = global::SPDS.NET.Properties.Resources.ArrowNotch;
            this.arr4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr4.Name = "arr4";
            this.arr4.Size = new System.Drawing.Size(110, 38);
            this.arr4.Text = "arr4";
            // 
            // arr5
            // 
            this.arr5.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr5.Image = global::SPDS.NET.Properties.Resources.ArrowAngle;
            this.arr5.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr5.Name = "arr5";
            this.arr5.Size = new System.Drawing.Size(110, 38);
            this.arr5.Text = "arr5";
            // 
            // arr6
            // 
            this.arr6.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr6.Image = global::SPDS.NET.Properties.Resources.ArrowClosedFill;
            this.arr6.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr6.Name = "arr6";
            this.arr6.Size = new System.Drawing.Size(110, 38);
            this.arr6.Text = "arr6";
            // 
            // arr7
            // 
            this.arr7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr7.Image = global::SPDS.NET.Properties.Resources.ArrowOpen;
            this.arr7.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr7.Name = "arr7";
            this.arr7.Size = new System.Drawing.Size(110, 38);
            this.arr7.Text = "arr7";
            // 
            // arr8
            // 
            this.arr8.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.arr8.Image = global::SPDS.NET.Properties.Resources.ArrowClosed;
            this.arr8.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.arr8.Name = "arr8";
            this.arr8.Size = new System.Drawing.Size(110, 38);
            this.arr8.Text = "arr8";
            // 
            // toolStripMenuItem13
            // 
            this.toolStripMenuItem13.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem13.Image = global::SPDS.NET.Properties.Resources.RoughnessSimple;
            this.toolStripMenuItem13.Name = "toolStripMenuItem13";
            this.toolStripMenuItem13.Size = new System.Drawing.Size(206, 42);
            this.toolStripMenuItem13.Text = "toolStripMenuItem13";
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem14.Image = global::SPDS.NET.Properties.Resources.RoughnessDeleteLayer;
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(206, 42);
            this.toolStripMenuItem14.Text = "toolStripMenuItem14";
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.AutoSize = false;
            this.toolStripMenuItem15.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem15.Image = global::SPDS.NET.Properties.Resources.RoughnessSaveLayer;
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            this.toolStripMenuItem15.Size = new System.Drawing.Size(50, 42);
            this.toolStripMenuItem15.Text = "toolStripMenuItem15";
            // 
            // toolStripMenuItem17
            // 
            this.toolStripMenuItem17.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem17.Image = global::SPDS.NET.Properties.Resources.RoughnessSimple;
            this.toolStripMenuItem17.Name = "toolStripMenuItem17";
            this.toolStripMenuItem17.Size = new System.Drawing.Size(206, 42);
            this.toolStripMenuItem17.Text = "toolStripMenuItem13";
            // 
            // toolStripMenuItem18
            // 
            this.toolStripMenuItem18.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem18.Image = global::SPDS.NET.Properties.Resources.RoughnessDeleteLayer;
            this.toolStripMenuItem18.Name = "toolStripMenuItem18";
            this.toolStripMenuItem18.Size = new System.Drawing.Size(206, 42);
            this.toolStripMenuItem18.Text = "toolStripMenuItem14";
            // 
            // toolStripMenuItem19
            // 
            this.toolStripMenuItem19.AutoSize = false;
            this.toolStripMenuItem19.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem19.Image = global::SPDS.NET.Properties.Resources.RoughnessSaveLayer;
            this.toolStripMenuItem19.Name = "toolStripMenuItem19";
            this.toolStripMenuItem19.Size = new System.Drawing.Size(50, 42);
            this.toolStripMenuItem19.Text = "toolStripMenuItem15";
            // 
            // DeadJointDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(801, 363);
            this.Controls.Add(this.tb_category);
            this.Controls.Add(this.label_number);
            this.Controls.Add(this.tb_count);
            this.Controls.Add(this.tb_index);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_gostname_external);
            this.Controls.Add(this.label_line3);
            this.Controls.Add(this.button_assemblyjoint);
            this.Controls.Add(this.button_circulation);
            this.Controls.Add(this.pb_3);
            this.Controls.Add(this.pb_2);
            this.Controls.Add(this.pb_1);
            this.Controls.Add(this.button_arrow);
            this.Controls.Add(this.button_side);
            this.Controls.Add(this.label_line2);
            this.Controls.Add(this.label_line1);
            this.Controls.Add(this.label_req);
            this.Controls.Add(this.label_side);
            this.Controls.Add(this.label_parameters);
            this.Controls.Add(this.label_edition_value);
            this.Controls.Add(this.label_edition);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_clear);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "DeadJointDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Обозначение неразъемного соединения";
            this.Load += new System.EventHandler(this.DeadJointDialog_Load);
            this.panel_external.ResumeLayout(false);
            this.panel_external.PerformLayout();
            this.cms_arrows.ResumeLayout(false);
            this.cms_jointkind.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.cms_sibsign_external.ResumeLayout(false);
            this.cms_subsign_internal.ResumeLayout(false);
            this.cms_rough_external.ResumeLayout(false);
            this.cms_rougn_internal.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pb_cathet_external)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
