namespace SPDS.NET.UI.Joints
{
    partial class DeadJointDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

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
            this.panel_external = new System.Windows.Forms.Panel();
            this.button_cathet_external = new System.Windows.Forms.Button();
            this.cb_designation_external = new System.Windows.Forms.ComboBox();
            this.tb_cathetlen_external = new System.Windows.Forms.TextBox();
            this.tb_jointstep_external = new System.Windows.Forms.TextBox();
            this.button_jointkind_external = new System.Windows.Forms.Button();
            this.tb_jointlen_external = new System.Windows.Forms.TextBox();
            this.tb_method_external = new System.Windows.Forms.TextBox();
            this.label_line4 = new System.Windows.Forms.Label();
            this.label_line3 = new System.Windows.Forms.Label();
            this.tb_gostname_external = new System.Windows.Forms.TextBox();
            this.cms_arrows = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tcmNone = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmHalfArrow = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmPoint = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmResection = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmAngle = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmArrow = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmOpenArrow = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmCloseArrow = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.cms_jointkind = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmChainArrangement = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmStaggeredArrangement = new System.Windows.Forms.ToolStripMenuItem();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel_internal = new System.Windows.Forms.Panel();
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
            this.tcmCutEnforcementExt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmNoClosedContourExt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmSmoothTransitionExt = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_subsign_internal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmCutEnforcementInt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmNoClosedContourInt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmSmoothTransitionInt = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_rough_external = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmRoughnessSimpleExt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmRoughnessDeleteLayerExt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmRoughnessSaveLayerExt = new System.Windows.Forms.ToolStripMenuItem();
            this.cms_rougn_internal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmRoughnessSimpleInt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmRoughnessDeleteLayerInt = new System.Windows.Forms.ToolStripMenuItem();
            this.tcmRoughnessSaveLayerInt = new System.Windows.Forms.ToolStripMenuItem();
            this.tb_gostname_internal = new System.Windows.Forms.TextBox();
            this._btnHelp = new System.Windows.Forms.Button();
            this._btnStyle = new System.Windows.Forms.Button();
            this.button_assemblyjoint = new System.Windows.Forms.Button();
            this.button_circulation = new System.Windows.Forms.Button();
            this.pb_3 = new System.Windows.Forms.PictureBox();
            this.pb_2 = new System.Windows.Forms.PictureBox();
            this.pb_1 = new System.Windows.Forms.PictureBox();
            this.button_arrow = new System.Windows.Forms.Button();
            this.button_side_ext = new System.Windows.Forms.RadioButton();
            this.button_side_int = new System.Windows.Forms.RadioButton();
            this.panel_external.SuspendLayout();
            this.cms_arrows.SuspendLayout();
            this.cms_jointkind.SuspendLayout();
            this.panel2.SuspendLayout();
            this.cms_sibsign_external.SuspendLayout();
            this.cms_subsign_internal.SuspendLayout();
            this.cms_rough_external.SuspendLayout();
            this.cms_rougn_internal.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pb_3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_1)).BeginInit();
            this.SuspendLayout();
            // 
            // button_clear
            // 
            this.button_clear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_clear.Location = new System.Drawing.Point(65, 328);
            this.button_clear.Name = "button_clear";
            this.button_clear.Size = new System.Drawing.Size(75, 23);
            this.button_clear.TabIndex = 10;
            this.button_clear.Text = "_clear";
            this.button_clear.UseVisualStyleBackColor = true;
            this.button_clear.Click += new System.EventHandler(this.button_clear_Click);
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(633, 328);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 11;
            this.button_ok.Text = "_ok";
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
            this.button_cancel.TabIndex = 12;
            this.button_cancel.Text = "_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // label_edition
            // 
            this.label_edition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_edition.Location = new System.Drawing.Point(12, 9);
            this.label_edition.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
            this.label_edition.Name = "label_edition";
            this.label_edition.Size = new System.Drawing.Size(88, 13);
            this.label_edition.TabIndex = 0;
            this.label_edition.Text = "Редакция:";
            // 
            // label_edition_value
            // 
            this.label_edition_value.AutoSize = true;
            this.label_edition_value.Location = new System.Drawing.Point(101, 9);
            this.label_edition_value.Name = "label_edition_value";
            this.label_edition_value.Size = new System.Drawing.Size(84, 13);
            this.label_edition_value.TabIndex = 1;
            this.label_edition_value.Text = "ГОСТ 2.312-72*";
            // 
            // label_parameters
            // 
            this.label_parameters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_parameters.Location = new System.Drawing.Point(12, 34);
            this.label_parameters.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_parameters.Name = "label_parameters";
            this.label_parameters.Size = new System.Drawing.Size(88, 13);
            this.label_parameters.TabIndex = 2;
            this.label_parameters.Text = "Параметры";
            // 
            // label_side
            // 
            this.label_side.Location = new System.Drawing.Point(12, 57);
            this.label_side.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_side.Name = "label_side";
            this.label_side.Size = new System.Drawing.Size(88, 13);
            this.label_side.TabIndex = 4;
            this.label_side.Text = "Сторона:";
            this.label_side.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label_req
            // 
            this.label_req.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_req.Location = new System.Drawing.Point(12, 84);
            this.label_req.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label_req.Name = "label_req";
            this.label_req.Size = new System.Drawing.Size(88, 13);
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
            // panel_external
            // 
            this.panel_external.Controls.Add(this.button_cathet_external);
            this.panel_external.Controls.Add(this.cb_designation_external);
            this.panel_external.Controls.Add(this.tb_cathetlen_external);
            this.panel_external.Controls.Add(this.tb_jointstep_external);
            this.panel_external.Controls.Add(this.button_jointkind_external);
            this.panel_external.Controls.Add(this.tb_jointlen_external);
            this.panel_external.Controls.Add(this.tb_method_external);
            this.panel_external.Controls.Add(this.label_line4);
            this.panel_external.Location = new System.Drawing.Point(0, 25);
            this.panel_external.Name = "panel_external";
            this.panel_external.Size = new System.Drawing.Size(326, 34);
            this.panel_external.TabIndex = 0;
            // 
            // button_cathet_external
            // 
            this.button_cathet_external.BackgroundImage = global::SPDS.NET.Properties.Resources.Catet32Off;
            this.button_cathet_external.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button_cathet_external.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_cathet_external.Location = new System.Drawing.Point(116, 3);
            this.button_cathet_external.Name = "button_cathet_external";
            this.button_cathet_external.Size = new System.Drawing.Size(28, 28);
            this.button_cathet_external.TabIndex = 2;
            this.button_cathet_external.UseVisualStyleBackColor = true;
            this.button_cathet_external.Click += new System.EventHandler(this.button_cathet_external_Click);
            // 
            // cb_designation_external
            // 
            this.cb_designation_external.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cb_designation_external.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cb_designation_external.FormattingEnabled = true;
            this.cb_designation_external.Items.AddRange(new object[] {
            "С1",
            "С2",
            "С3",
            "С4",
            "С5",
            "С6",
            "С7",
            "С8",
            "С8",
            "С10",
            "С11",
            "С12",
            "С13",
            "С14",
            "С15",
            "С16",
            "С17",
            "С18",
            "С19",
            "С20",
            "С21",
            "С23",
            "С24",
            "С25",
            "С26",
            "С27",
            "С28",
            "С39",
            "С40",
            "С42",
            "С43",
            "С45",
            "У1",
            "У2",
            "У4",
            "У5",
            "У6",
            "У7",
            "У8",
            "У9",
            "У10",
            "Т1",
            "Т2",
            "Т3",
            "Т5",
            "Т6",
            "Т7",
            "Т8",
            "Т9",
            "Н1",
            "Н2"});
            this.cb_designation_external.Location = new System.Drawing.Point(6, 7);
            this.cb_designation_external.Name = "cb_designation_external";
            this.cb_designation_external.Size = new System.Drawing.Size(47, 21);
            this.cb_designation_external.TabIndex = 0;
            this.cb_designation_external.TextChanged += new System.EventHandler(this.tb_designation_external_TextChanged);
            // 
            // tb_cathetlen_external
            // 
            this.tb_cathetlen_external.Location = new System.Drawing.Point(146, 7);
            this.tb_cathetlen_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_cathetlen_external.Name = "tb_cathetlen_external";
            this.tb_cathetlen_external.Size = new System.Drawing.Size(46, 20);
            this.tb_cathetlen_external.TabIndex = 3;
            this.tb_cathetlen_external.TextChanged += new System.EventHandler(this.tb_cathetlen_external_TextChanged);
            // 
            // tb_jointstep_external
            // 
            this.tb_jointstep_external.Location = new System.Drawing.Point(278, 7);
            this.tb_jointstep_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_jointstep_external.Name = "tb_jointstep_external";
            this.tb_jointstep_external.Size = new System.Drawing.Size(46, 20);
            this.tb_jointstep_external.TabIndex = 6;
            this.tb_jointstep_external.TextChanged += new System.EventHandler(this.tb_jointstep_external_TextChanged);
            // 
            // button_jointkind_external
            // 
            this.button_jointkind_external.Location = new System.Drawing.Point(248, 3);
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
            this.tb_method_external.Location = new System.Drawing.Point(61, 7);
            this.tb_method_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_method_external.Name = "tb_method_external";
            this.tb_method_external.Size = new System.Drawing.Size(48, 20);
            this.tb_method_external.TabIndex = 1;
            this.tb_method_external.TextChanged += new System.EventHandler(this.tb_method_external_TextChanged);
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
            this.tb_gostname_external.TabIndex = 0;
            this.tb_gostname_external.TextChanged += new System.EventHandler(this.tb_gostname_external_TextChanged);
            // 
            // cms_arrows
            // 
            this.cms_arrows.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tcmNone,
            this.tcmHalfArrow,
            this.tcmPoint,
            this.tcmResection,
            this.tcmAngle,
            this.tcmArrow,
            this.tcmOpenArrow,
            this.tcmCloseArrow});
            this.cms_arrows.Name = "cms_arrows";
            this.cms_arrows.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_arrows.Size = new System.Drawing.Size(181, 202);
            this.cms_arrows.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_arrows_ItemClicked);
            // 
            // tcmNone
            // 
            this.tcmNone.Image = global::SPDS.NET.Properties.Resources.ArrowNone;
            this.tcmNone.Name = "tcmNone";
            this.tcmNone.Size = new System.Drawing.Size(180, 22);
            this.tcmNone.Text = "None";
            // 
            // tcmHalfArrow
            // 
            this.tcmHalfArrow.Image = global::SPDS.NET.Properties.Resources.ArrowHalf;
            this.tcmHalfArrow.Name = "tcmHalfArrow";
            this.tcmHalfArrow.Size = new System.Drawing.Size(180, 22);
            this.tcmHalfArrow.Text = "HalfArrow";
            // 
            // tcmPoint
            // 
            this.tcmPoint.Image = global::SPDS.NET.Properties.Resources.ArrowDot;
            this.tcmPoint.Name = "tcmPoint";
            this.tcmPoint.Size = new System.Drawing.Size(180, 22);
            this.tcmPoint.Text = "Point";
            // 
            // tcmResection
            // 
            this.tcmResection.Image = global::SPDS.NET.Properties.Resources.ArrowNotch;
            this.tcmResection.Name = "tcmResection";
            this.tcmResection.Size = new System.Drawing.Size(180, 22);
            this.tcmResection.Text = "Resection";
            // 
            // tcmAngle
            // 
            this.tcmAngle.Image = global::SPDS.NET.Properties.Resources.ArrowAngle;
            this.tcmAngle.Name = "tcmAngle";
            this.tcmAngle.Size = new System.Drawing.Size(180, 22);
            this.tcmAngle.Text = "Angle";
            // 
            // tcmArrow
            // 
            this.tcmArrow.Image = global::SPDS.NET.Properties.Resources.ArrowClosedFill;
            this.tcmArrow.Name = "tcmArrow";
            this.tcmArrow.Size = new System.Drawing.Size(180, 22);
            this.tcmArrow.Text = "Arrow";
            // 
            // tcmOpenArrow
            // 
            this.tcmOpenArrow.Image = global::SPDS.NET.Properties.Resources.ArrowOpen;
            this.tcmOpenArrow.Name = "tcmOpenArrow";
            this.tcmOpenArrow.Size = new System.Drawing.Size(180, 22);
            this.tcmOpenArrow.Text = "OpenArrow";
            // 
            // tcmCloseArrow
            // 
            this.tcmCloseArrow.Image = global::SPDS.NET.Properties.Resources.ArrowClosed;
            this.tcmCloseArrow.Name = "tcmCloseArrow";
            this.tcmCloseArrow.Size = new System.Drawing.Size(180, 22);
            this.tcmCloseArrow.Text = "CloseArrow";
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
            this.cms_jointkind.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.cms_jointkind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.tcmChainArrangement,
            this.tcmStaggeredArrangement});
            this.cms_jointkind.Name = "cms_jointkind";
            this.cms_jointkind.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_jointkind.Size = new System.Drawing.Size(210, 106);
            this.cms_jointkind.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_jointkind_ItemClicked);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(209, 34);
            // 
            // tcmChainArrangement
            // 
            this.tcmChainArrangement.Image = global::SPDS.NET.Properties.Resources.DJ_slash;
            this.tcmChainArrangement.Name = "tcmChainArrangement";
            this.tcmChainArrangement.Size = new System.Drawing.Size(209, 34);
            this.tcmChainArrangement.Text = "ChainArrangement";
            // 
            // tcmStaggeredArrangement
            // 
            this.tcmStaggeredArrangement.Image = global::SPDS.NET.Properties.Resources.DJ_z;
            this.tcmStaggeredArrangement.Name = "tcmStaggeredArrangement";
            this.tcmStaggeredArrangement.Size = new System.Drawing.Size(209, 34);
            this.tcmStaggeredArrangement.Text = "StaggeredArrangement";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel_internal);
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
            this.panel2.TabIndex = 1;
            // 
            // panel_internal
            // 
            this.panel_internal.Location = new System.Drawing.Point(0, 64);
            this.panel_internal.Name = "panel_internal";
            this.panel_internal.Size = new System.Drawing.Size(326, 34);
            this.panel_internal.TabIndex = 26;
            this.panel_internal.Visible = false;
            // 
            // button_subsign_internal
            // 
            this.button_subsign_internal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_subsign_internal.Location = new System.Drawing.Point(329, 67);
            this.button_subsign_internal.Name = "button_subsign_internal";
            this.button_subsign_internal.Size = new System.Drawing.Size(28, 28);
            this.button_subsign_internal.TabIndex = 3;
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
            this.tb_roughtext_internal.Enabled = false;
            this.tb_roughtext_internal.Location = new System.Drawing.Point(451, 79);
            this.tb_roughtext_internal.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_roughtext_internal.Name = "tb_roughtext_internal";
            this.tb_roughtext_internal.Size = new System.Drawing.Size(38, 20);
            this.tb_roughtext_internal.TabIndex = 5;
            this.tb_roughtext_internal.TextChanged += new System.EventHandler(this.tb_roughtext_internal_TextChanged);
            // 
            // button_roughtype_internal
            // 
            this.button_roughtype_internal.Location = new System.Drawing.Point(412, 64);
            this.button_roughtype_internal.Name = "button_roughtype_internal";
            this.button_roughtype_internal.Size = new System.Drawing.Size(36, 36);
            this.button_roughtype_internal.TabIndex = 4;
            this.button_roughtype_internal.UseVisualStyleBackColor = true;
            this.button_roughtype_internal.Click += new System.EventHandler(this.button_roughtype_internal_Click);
            // 
            // tb_roughtext_external
            // 
            this.tb_roughtext_external.Enabled = false;
            this.tb_roughtext_external.Location = new System.Drawing.Point(364, 24);
            this.tb_roughtext_external.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.tb_roughtext_external.Name = "tb_roughtext_external";
            this.tb_roughtext_external.Size = new System.Drawing.Size(46, 20);
            this.tb_roughtext_external.TabIndex = 1;
            this.tb_roughtext_external.TextChanged += new System.EventHandler(this.tb_roughtext_external_TextChanged);
            // 
            // button_subsign_external
            // 
            this.button_subsign_external.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.button_subsign_external.Location = new System.Drawing.Point(329, 28);
            this.button_subsign_external.Name = "button_subsign_external";
            this.button_subsign_external.Size = new System.Drawing.Size(28, 28);
            this.button_subsign_external.TabIndex = 0;
            this.button_subsign_external.UseVisualStyleBackColor = true;
            this.button_subsign_external.Click += new System.EventHandler(this.button_subsign_external_Click);
            // 
            // button_roughtype_external
            // 
            this.button_roughtype_external.Location = new System.Drawing.Point(412, 23);
            this.button_roughtype_external.Name = "button_roughtype_external";
            this.button_roughtype_external.Size = new System.Drawing.Size(36, 36);
            this.button_roughtype_external.TabIndex = 2;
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
            this.cms_sibsign_external.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.cms_sibsign_external.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.cms_sibsign_external.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem7,
            this.tcmCutEnforcementExt,
            this.tcmNoClosedContourExt,
            this.tcmSmoothTransitionExt});
            this.cms_sibsign_external.Name = "cms_sibsign_external";
            this.cms_sibsign_external.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_sibsign_external.Size = new System.Drawing.Size(183, 140);
            this.cms_sibsign_external.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_sibsign_ItemClicked);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(182, 34);
            this.toolStripMenuItem7.Text = "нет";
            // 
            // tcmCutEnforcementExt
            // 
            this.tcmCutEnforcementExt.Image = global::SPDS.NET.Properties.Resources.DJ_CutEnforcement;
            this.tcmCutEnforcementExt.Name = "tcmCutEnforcementExt";
            this.tcmCutEnforcementExt.Size = new System.Drawing.Size(182, 34);
            this.tcmCutEnforcementExt.Text = "CutEnforcement";
            // 
            // tcmNoClosedContourExt
            // 
            this.tcmNoClosedContourExt.Image = global::SPDS.NET.Properties.Resources.DJ_NoClosedContour;
            this.tcmNoClosedContourExt.Name = "tcmNoClosedContourExt";
            this.tcmNoClosedContourExt.Size = new System.Drawing.Size(182, 34);
            this.tcmNoClosedContourExt.Text = "NoClosedContour";
            // 
            // tcmSmoothTransitionExt
            // 
            this.tcmSmoothTransitionExt.Image = global::SPDS.NET.Properties.Resources.DJ_SmoothTransition;
            this.tcmSmoothTransitionExt.Name = "tcmSmoothTransitionExt";
            this.tcmSmoothTransitionExt.Size = new System.Drawing.Size(182, 34);
            this.tcmSmoothTransitionExt.Text = "SmoothTransition";
            // 
            // cms_subsign_internal
            // 
            this.cms_subsign_internal.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.cms_subsign_internal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem8,
            this.tcmCutEnforcementInt,
            this.tcmNoClosedContourInt,
            this.tcmSmoothTransitionInt});
            this.cms_subsign_internal.Name = "cms_sibsign";
            this.cms_subsign_internal.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_subsign_internal.Size = new System.Drawing.Size(183, 140);
            this.cms_subsign_internal.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_subsign_internal_ItemClicked);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(182, 34);
            // 
            // tcmCutEnforcementInt
            // 
            this.tcmCutEnforcementInt.Image = global::SPDS.NET.Properties.Resources.DJ_CutEnforcement_down;
            this.tcmCutEnforcementInt.Name = "tcmCutEnforcementInt";
            this.tcmCutEnforcementInt.Size = new System.Drawing.Size(182, 34);
            this.tcmCutEnforcementInt.Text = "CutEnforcement";
            // 
            // tcmNoClosedContourInt
            // 
            this.tcmNoClosedContourInt.Image = global::SPDS.NET.Properties.Resources.DJ_NoClosedContour;
            this.tcmNoClosedContourInt.Name = "tcmNoClosedContourInt";
            this.tcmNoClosedContourInt.Size = new System.Drawing.Size(182, 34);
            this.tcmNoClosedContourInt.Text = "NoClosedContour";
            // 
            // tcmSmoothTransitionInt
            // 
            this.tcmSmoothTransitionInt.Image = global::SPDS.NET.Properties.Resources.DJ_SmoothTransition_down;
            this.tcmSmoothTransitionInt.Name = "tcmSmoothTransitionInt";
            this.tcmSmoothTransitionInt.Size = new System.Drawing.Size(182, 34);
            this.tcmSmoothTransitionInt.Text = "SmoothTransition";
            // 
            // cms_rough_external
            // 
            this.cms_rough_external.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.cms_rough_external.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem12,
            this.tcmRoughnessSimpleExt,
            this.tcmRoughnessDeleteLayerExt,
            this.tcmRoughnessSaveLayerExt});
            this.cms_rough_external.Name = "cms_rough_external";
            this.cms_rough_external.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_rough_external.Size = new System.Drawing.Size(210, 156);
            this.cms_rough_external.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_rough_external_ItemClicked);
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(209, 38);
            // 
            // tcmRoughnessSimpleExt
            // 
            this.tcmRoughnessSimpleExt.Image = global::SPDS.NET.Properties.Resources.RoughnessSimple;
            this.tcmRoughnessSimpleExt.Name = "tcmRoughnessSimpleExt";
            this.tcmRoughnessSimpleExt.Size = new System.Drawing.Size(209, 38);
            this.tcmRoughnessSimpleExt.Text = "RoughnessSimple";
            // 
            // tcmRoughnessDeleteLayerExt
            // 
            this.tcmRoughnessDeleteLayerExt.Image = global::SPDS.NET.Properties.Resources.RoughnessDeleteLayer;
            this.tcmRoughnessDeleteLayerExt.Name = "tcmRoughnessDeleteLayerExt";
            this.tcmRoughnessDeleteLayerExt.Size = new System.Drawing.Size(209, 38);
            this.tcmRoughnessDeleteLayerExt.Text = "RoughnessDeleteLayer";
            // 
            // tcmRoughnessSaveLayerExt
            // 
            this.tcmRoughnessSaveLayerExt.Image = global::SPDS.NET.Properties.Resources.RoughnessSaveLayer;
            this.tcmRoughnessSaveLayerExt.Name = "tcmRoughnessSaveLayerExt";
            this.tcmRoughnessSaveLayerExt.Size = new System.Drawing.Size(209, 38);
            this.tcmRoughnessSaveLayerExt.Text = "RoughnessSaveLayer";
            // 
            // cms_rougn_internal
            // 
            this.cms_rougn_internal.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.cms_rougn_internal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem16,
            this.tcmRoughnessSimpleInt,
            this.tcmRoughnessDeleteLayerInt,
            this.tcmRoughnessSaveLayerInt});
            this.cms_rougn_internal.Name = "cms_rough_external";
            this.cms_rougn_internal.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.cms_rougn_internal.Size = new System.Drawing.Size(210, 156);
            this.cms_rougn_internal.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cms_rougn_internal_ItemClicked);
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            this.toolStripMenuItem16.Size = new System.Drawing.Size(209, 38);
            // 
            // tcmRoughnessSimpleInt
            // 
            this.tcmRoughnessSimpleInt.Image = global::SPDS.NET.Properties.Resources.RoughnessSimple2;
            this.tcmRoughnessSimpleInt.Name = "tcmRoughnessSimpleInt";
            this.tcmRoughnessSimpleInt.Size = new System.Drawing.Size(209, 38);
            this.tcmRoughnessSimpleInt.Text = "RoughnessSimple";
            // 
            // tcmRoughnessDeleteLayerInt
            // 
            this.tcmRoughnessDeleteLayerInt.Image = global::SPDS.NET.Properties.Resources.RoughnessDeleteLayer2;
            this.tcmRoughnessDeleteLayerInt.Name = "tcmRoughnessDeleteLayerInt";
            this.tcmRoughnessDeleteLayerInt.Size = new System.Drawing.Size(209, 38);
            this.tcmRoughnessDeleteLayerInt.Text = "RoughnessDeleteLayer";
            // 
            // tcmRoughnessSaveLayerInt
            // 
            this.tcmRoughnessSaveLayerInt.Image = global::SPDS.NET.Properties.Resources.RoughnessSaveLayer2;
            this.tcmRoughnessSaveLayerInt.Name = "tcmRoughnessSaveLayerInt";
            this.tcmRoughnessSaveLayerInt.Size = new System.Drawing.Size(209, 38);
            this.tcmRoughnessSaveLayerInt.Text = "RoughnessSaveLayer";
            // 
            // tb_gostname_internal
            // 
            this.tb_gostname_internal.Location = new System.Drawing.Point(173, 180);
            this.tb_gostname_internal.Name = "tb_gostname_internal";
            this.tb_gostname_internal.Size = new System.Drawing.Size(121, 20);
            this.tb_gostname_internal.TabIndex = 27;
            this.tb_gostname_internal.TabStop = false;
            this.tb_gostname_internal.Visible = false;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(38, 328);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 9;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(11, 328);
            this._btnStyle.Name = "_btnStyle";
            this._btnStyle.Size = new System.Drawing.Size(24, 24);
            this._btnStyle.TabIndex = 8;
            this._btnStyle.UseVisualStyleBackColor = true;
            this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
            // 
            // button_assemblyjoint
            // 
            this.button_assemblyjoint.Image = global::SPDS.NET.Properties.Resources.AssemblyOff;
            this.button_assemblyjoint.Location = new System.Drawing.Point(133, 116);
            this.button_assemblyjoint.Name = "button_assemblyjoint";
            this.button_assemblyjoint.Size = new System.Drawing.Size(36, 36);
            this.button_assemblyjoint.TabIndex = 5;
            this.button_assemblyjoint.UseVisualStyleBackColor = true;
            this.button_assemblyjoint.Click += new System.EventHandler(this.button_assemblyjoint_Click);
            // 
            // button_circulation
            // 
            this.button_circulation.Image = global::SPDS.NET.Properties.Resources.NodeAoffCoff;
            this.button_circulation.Location = new System.Drawing.Point(133, 151);
            this.button_circulation.Name = "button_circulation";
            this.button_circulation.Size = new System.Drawing.Size(36, 36);
            this.button_circulation.TabIndex = 6;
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
            this.button_arrow.TabIndex = 7;
            this.button_arrow.UseVisualStyleBackColor = true;
            this.button_arrow.Click += new System.EventHandler(this.button_arrow_Click);
            // 
            // button_side_ext
            // 
            this.button_side_ext.Appearance = System.Windows.Forms.Appearance.Button;
            this.button_side_ext.Location = new System.Drawing.Point(104, 52);
            this.button_side_ext.Name = "button_side_ext";
            this.button_side_ext.Size = new System.Drawing.Size(90, 23);
            this.button_side_ext.TabIndex = 28;
            this.button_side_ext.TabStop = true;
            this.button_side_ext.Text = "_side_ext";
            this.button_side_ext.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button_side_ext.UseVisualStyleBackColor = true;
            this.button_side_ext.Click += new System.EventHandler(this.button_side_Click);
            // 
            // button_side_int
            // 
            this.button_side_int.Appearance = System.Windows.Forms.Appearance.Button;
            this.button_side_int.Location = new System.Drawing.Point(200, 52);
            this.button_side_int.Name = "button_side_int";
            this.button_side_int.Size = new System.Drawing.Size(90, 23);
            this.button_side_int.TabIndex = 29;
            this.button_side_int.TabStop = true;
            this.button_side_int.Text = "_side_int";
            this.button_side_int.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.button_side_int.UseVisualStyleBackColor = true;
            this.button_side_int.Click += new System.EventHandler(this.button_side_Click);
            // 
            // DeadJointDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(801, 363);
            this.Controls.Add(this.button_side_int);
            this.Controls.Add(this.button_side_ext);
            this.Controls.Add(this.tb_gostname_internal);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._btnStyle);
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
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Обозначение неразъемного соединения";
            this.Load += new System.EventHandler(this.Form_Load);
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
            ((System.ComponentModel.ISupportInitialize)(this.pb_3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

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
        private System.Windows.Forms.ToolStripMenuItem tcmNone;
        private System.Windows.Forms.ToolStripMenuItem tcmHalfArrow;
        private System.Windows.Forms.ToolStripMenuItem tcmPoint;
        private System.Windows.Forms.ToolStripMenuItem tcmResection;
        private System.Windows.Forms.ToolStripMenuItem tcmAngle;
        private System.Windows.Forms.ToolStripMenuItem tcmArrow;
        private System.Windows.Forms.ToolStripMenuItem tcmOpenArrow;
        private System.Windows.Forms.ToolStripMenuItem tcmCloseArrow;
        private System.Windows.Forms.TextBox tb_method_external;
        private System.Windows.Forms.Label label_line4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_jointkind_external;
        private System.Windows.Forms.TextBox tb_jointlen_external;
        private System.Windows.Forms.TextBox tb_cathetlen_external;
        private System.Windows.Forms.ContextMenuStrip cms_jointkind;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem tcmChainArrangement;
        private System.Windows.Forms.ToolStripMenuItem tcmStaggeredArrangement;
        private System.Windows.Forms.TextBox tb_jointstep_external;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TextBox tb_roughtext_external;
        private System.Windows.Forms.Button button_roughtype_external;
        private System.Windows.Forms.Button button_roughtype_internal;
        private System.Windows.Forms.TextBox tb_roughtext_internal;
        private System.Windows.Forms.Button button_subsign_internal;
        private System.Windows.Forms.Label label2;
        public readonly DeadJointSymbolsClass DJS;
        private System.Windows.Forms.TextBox tb_index;
        private System.Windows.Forms.TextBox tb_count;
        private System.Windows.Forms.Label label_number;
        private System.Windows.Forms.TextBox tb_category;
        private System.Windows.Forms.ContextMenuStrip cms_sibsign_external;
        private System.Windows.Forms.ToolStripMenuItem tcmCutEnforcementExt;
        private System.Windows.Forms.ToolStripMenuItem tcmNoClosedContourExt;
        private System.Windows.Forms.ToolStripMenuItem tcmSmoothTransitionExt;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
        private System.Windows.Forms.ContextMenuStrip cms_subsign_internal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem tcmCutEnforcementInt;
        private System.Windows.Forms.ToolStripMenuItem tcmNoClosedContourInt;
        private System.Windows.Forms.ToolStripMenuItem tcmSmoothTransitionInt;
        private System.Windows.Forms.ContextMenuStrip cms_rough_external;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
        private System.Windows.Forms.ToolStripMenuItem tcmRoughnessSimpleExt;
        private System.Windows.Forms.ToolStripMenuItem tcmRoughnessDeleteLayerExt;
        private System.Windows.Forms.ToolStripMenuItem tcmRoughnessSaveLayerExt;
        private System.Windows.Forms.ContextMenuStrip cms_rougn_internal;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem16;
        private System.Windows.Forms.ToolStripMenuItem tcmRoughnessSimpleInt;
        private System.Windows.Forms.ToolStripMenuItem tcmRoughnessDeleteLayerInt;
        private System.Windows.Forms.ToolStripMenuItem tcmRoughnessSaveLayerInt;
        /// <summary>
        /// Объект JointClass
        /// </summary>
        public SPDS.NET.Entities.DeadJointClass DJ
        {
            get { return _dj; }
        }

        private readonly SPDS.NET.Entities.DeadJointClass _dj;
        private readonly bool _new;
        private System.Windows.Forms.Button _btnStyle;
        private System.Windows.Forms.Button _btnHelp;
        private System.Windows.Forms.TextBox tb_gostname_internal;
        private System.Drawing.Point _pt_gostname_external;
        private System.Drawing.Point _pt_gostname_internal;
        private System.Windows.Forms.Panel panel_internal;
        private System.Drawing.Point _pt_panel_external;
        private System.Drawing.Point _pt_panel_internal;
        private System.Windows.Forms.Button button_subsign_external;
        private System.Windows.Forms.ComboBox cb_designation_external;
        private System.Windows.Forms.Button button_cathet_external;
        private System.Windows.Forms.RadioButton button_side_ext;
        private System.Windows.Forms.RadioButton button_side_int;
    }
}
