namespace SPDS.NET.UI
{
    partial class AxisLineGridDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tlp_main = new System.Windows.Forms.TableLayoutPanel();
            this.tc_main = new System.Windows.Forms.TabControl();
            this.tp_dig = new System.Windows.Forms.TabPage();
            this.dgv_dig = new System.Windows.Forms.DataGridView();
            this.cd_fullname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cd_prefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cd_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cd_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cd_offset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cd_step = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ts_dig = new System.Windows.Forms.ToolStrip();
            this.tsb_add_dig = new System.Windows.Forms.ToolStripButton();
            this.tsb_delete_dig = new System.Windows.Forms.ToolStripButton();
            this.tsb_steps_dig = new System.Windows.Forms.ToolStripButton();
            this.tp_alph = new System.Windows.Forms.TabPage();
            this.dgv_alph = new System.Windows.Forms.DataGridView();
            this.ca_fullname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ca_prefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ca_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ca_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ca_offset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ca_step = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ts_alph = new System.Windows.Forms.ToolStrip();
            this.tsb_add_alph = new System.Windows.Forms.ToolStripButton();
            this.tsb_delete_alph = new System.Windows.Forms.ToolStripButton();
            this.tsb_steps_alph = new System.Windows.Forms.ToolStripButton();
            this.panel_buttons = new System.Windows.Forms.Panel();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.gb_dims = new System.Windows.Forms.GroupBox();
            this.chb_dimchain = new System.Windows.Forms.CheckBox();
            this.chb_dimtotal = new System.Windows.Forms.CheckBox();
            this.gb_markers = new System.Windows.Forms.GroupBox();
            this.chb_index_c = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.gb_angle = new System.Windows.Forms.GroupBox();
            this.txt_angle = new System.Windows.Forms.TextBox();
            this.lbl_angle = new System.Windows.Forms.Label();
            this.gb_point = new System.Windows.Forms.GroupBox();
            this.tb_y = new System.Windows.Forms.TextBox();
            this.tb_x = new System.Windows.Forms.TextBox();
            this.label_y = new System.Windows.Forms.Label();
            this.label_x = new System.Windows.Forms.Label();
            this.button_pickpoint = new System.Windows.Forms.Button();
            this.chb_pickpoint = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._btnHelp = new System.Windows.Forms.Button();
            this._btnStyle = new System.Windows.Forms.Button();
            this.ep_pointx = new System.Windows.Forms.ErrorProvider(this.components);
            this.ep_pointy = new System.Windows.Forms.ErrorProvider(this.components);
            this.ep_pointz = new System.Windows.Forms.ErrorProvider(this.components);
            this.ep_dgv = new System.Windows.Forms.ErrorProvider(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tlp_main.SuspendLayout();
            this.tc_main.SuspendLayout();
            this.tp_dig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_dig)).BeginInit();
            this.ts_dig.SuspendLayout();
            this.tp_alph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_alph)).BeginInit();
            this.ts_alph.SuspendLayout();
            this.panel_buttons.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.gb_dims.SuspendLayout();
            this.gb_markers.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.gb_angle.SuspendLayout();
            this.gb_point.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // tlp_main
            // 
            this.tlp_main.ColumnCount = 2;
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tlp_main.Controls.Add(this.tc_main, 0, 0);
            this.tlp_main.Controls.Add(this.panel_buttons, 1, 2);
            this.tlp_main.Controls.Add(this.tableLayoutPanel1, 1, 1);
            this.tlp_main.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tlp_main.Controls.Add(this.panel1, 0, 2);
            this.tlp_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_main.Location = new System.Drawing.Point(0, 0);
            this.tlp_main.Name = "tlp_main";
            this.tlp_main.RowCount = 3;
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 167F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tlp_main.Size = new System.Drawing.Size(684, 381);
            this.tlp_main.TabIndex = 0;
            this.tlp_main.SetColumnSpan(this.tc_main, 2);
            // 
            // tc_main
            // 
            this.tc_main.Controls.Add(this.tp_dig);
            this.tc_main.Controls.Add(this.tp_alph);
            this.tc_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tc_main.Location = new System.Drawing.Point(3, 3);
            this.tc_main.Name = "tc_main";
            this.tc_main.SelectedIndex = 0;
            this.tc_main.Size = new System.Drawing.Size(678, 173);
            this.tc_main.TabIndex = 0;
            this.tc_main.Selected += new System.Windows.Forms.TabControlEventHandler(this.tc_main_Selected);
            // 
            // tp_dig
            // 
            this.tp_dig.Controls.Add(this.dgv_dig);
            this.tp_dig.Controls.Add(this.ts_dig);
            this.tp_dig.Location = new System.Drawing.Point(4, 22);
            this.tp_dig.Name = "tp_dig";
            this.tp_dig.Padding = new System.Windows.Forms.Padding(3);
            this.tp_dig.Size = new System.Drawing.Size(670, 147);
            this.tp_dig.TabIndex = 0;
            this.tp_dig.Text = "tp_dig";
            this.tp_dig.UseVisualStyleBackColor = true;
            // 
            // dgv_dig
            // 
            this.dgv_dig.AllowUserToAddRows = false;
            this.dgv_dig.AllowUserToDeleteRows = false;
            this.dgv_dig.AllowUserToResizeRows = false;
            this.dgv_dig.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_dig.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cd_fullname,
            this.cd_prefix,
            this.cd_name,
            this.cd_index,
            this.cd_offset,
            this.cd_step});
            this.dgv_dig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_dig.Location = new System.Drawing.Point(3, 28);
            this.dgv_dig.MultiSelect = false;
            this.dgv_dig.Name = "dgv_dig";
            this.dgv_dig.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_dig.Size = new System.Drawing.Size(664, 116);
            this.dgv_dig.TabIndex = 1;
            this.dgv_dig.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_dig_CellEndEdit);
            this.dgv_dig.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_dig_CellValidated);
            this.dgv_dig.SelectionChanged += new System.EventHandler(this.dgv_dig_SelectionChanged);
            // 
            // cd_fullname
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.cd_fullname.DefaultCellStyle = dataGridViewCellStyle1;
            this.cd_fullname.HeaderText = "cd_fullname";
            this.cd_fullname.Name = "cd_fullname";
            this.cd_fullname.ReadOnly = true;
            this.cd_fullname.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cd_prefix
            // 
            this.cd_prefix.HeaderText = "cd_prefix";
            this.cd_prefix.Name = "cd_prefix";
            this.cd_prefix.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cd_name
            // 
            this.cd_name.HeaderText = "cd_name";
            this.cd_name.Name = "cd_name";
            this.cd_name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cd_index
            // 
            this.cd_index.HeaderText = "cd_index";
            this.cd_index.Name = "cd_index";
            this.cd_index.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cd_offset
            // 
            this.cd_offset.HeaderText = "cd_offset";
            this.cd_offset.Name = "cd_offset";
            this.cd_offset.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cd_step
            // 
            this.cd_step.HeaderText = "cd_step";
            this.cd_step.Name = "cd_step";
            this.cd_step.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ts_dig
            // 
            this.ts_dig.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsb_add_dig,
            this.tsb_delete_dig,
            this.tsb_steps_dig});
            this.ts_dig.Location = new System.Drawing.Point(3, 3);
            this.ts_dig.Name = "ts_dig";
            this.ts_dig.Size = new System.Drawing.Size(664, 25);
            this.ts_dig.TabIndex = 0;
            this.ts_dig.Text = "toolStrip1";
            // 
            // tsb_add_dig
            // 
            this.tsb_add_dig.Image = global::SPDS.NET.Properties.Resources.add16;
            this.tsb_add_dig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_add_dig.Name = "tsb_add_dig";
            this.tsb_add_dig.Size = new System.Drawing.Size(90, 22);
            this.tsb_add_dig.Text = "tsb_add_dig";
            this.tsb_add_dig.Click += new System.EventHandler(this.tsb_add_dig_Click);
            // 
            // tsb_delete_dig
            // 
            this.tsb_delete_dig.Image = global::SPDS.NET.Properties.Resources.delete;
            this.tsb_delete_dig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_delete_dig.Name = "tsb_delete_dig";
            this.tsb_delete_dig.Size = new System.Drawing.Size(102, 22);
            this.tsb_delete_dig.Text = "tsb_delete_dig";
            this.tsb_delete_dig.Click += new System.EventHandler(this.tsb_delete_dig_Click);
            // 
            // tsb_steps_dig
            // 
            this.tsb_steps_dig.Image = global::SPDS.NET.Properties.Resources.Autosize;
            this.tsb_steps_dig.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_steps_dig.Name = "tsb_steps_dig";
            this.tsb_steps_dig.Size = new System.Drawing.Size(97, 22);
            this.tsb_steps_dig.Text = "tsb_steps_dig";
            this.tsb_steps_dig.Visible = false;
            this.tsb_steps_dig.Click += new System.EventHandler(this.tsb_steps_dig_Click);
            // 
            // tp_alph
            // 
            this.tp_alph.Controls.Add(this.dgv_alph);
            this.tp_alph.Controls.Add(this.ts_alph);
            this.tp_alph.Location = new System.Drawing.Point(4, 22);
            this.tp_alph.Name = "tp_alph";
            this.tp_alph.Padding = new System.Windows.Forms.Padding(3);
            this.tp_alph.Size = new System.Drawing.Size(670, 147);
            this.tp_alph.TabIndex = 1;
            this.tp_alph.Text = "tp_alph";
            this.tp_alph.UseVisualStyleBackColor = true;
            // 
            // dgv_alph
            // 
            this.dgv_alph.AllowUserToAddRows = false;
            this.dgv_alph.AllowUserToDeleteRows = false;
            this.dgv_alph.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_alph.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ca_fullname,
            this.ca_prefix,
            this.ca_name,
            this.ca_index,
            this.ca_offset,
            this.ca_step});
            this.dgv_alph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_alph.Location = new System.Drawing.Point(3, 28);
            this.dgv_alph.MultiSelect = false;
            this.dgv_alph.Name = "dgv_alph";
            this.dgv_alph.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_alph.Size = new System.Drawing.Size(664, 116);
            this.dgv_alph.TabIndex = 1;
            this.dgv_alph.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_alph_CellEndEdit);
            this.dgv_alph.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_alph_CellValidated);
            this.dgv_alph.SelectionChanged += new System.EventHandler(this.dgv_alph_SelectionChanged);
            // 
            // ca_fullname
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ca_fullname.DefaultCellStyle = dataGridViewCellStyle2;
            this.ca_fullname.HeaderText = "ca_fullname";
            this.ca_fullname.Name = "ca_fullname";
            this.ca_fullname.ReadOnly = true;
            this.ca_fullname.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ca_prefix
            // 
            this.ca_prefix.HeaderText = "ca_prefix";
            this.ca_prefix.Name = "ca_prefix";
            this.ca_prefix.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ca_name
            // 
            this.ca_name.HeaderText = "ca_name";
            this.ca_name.Name = "ca_name";
            this.ca_name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ca_index
            // 
            this.ca_index.HeaderText = "ca_index";
            this.ca_index.Name = "ca_index";
            this.ca_index.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ca_offset
            // 
            this.ca_offset.HeaderText = "ca_offset";
            this.ca_offset.Name = "ca_offset";
            this.ca_offset.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ca_step
            // 
            this.ca_step.HeaderText = "ca_step";
            this.ca_step.Name = "ca_step";
            this.ca_step.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ts_alph
            // 
            this.ts_alph.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsb_add_alph,
            this.tsb_delete_alph,
            this.tsb_steps_alph});
            this.ts_alph.Location = new System.Drawing.Point(3, 3);
            this.ts_alph.Name = "ts_alph";
            this.ts_alph.Size = new System.Drawing.Size(664, 25);
            this.ts_alph.TabIndex = 0;
            this.ts_alph.Text = "toolStrip2";
            // 
            // tsb_add_alph
            // 
            this.tsb_add_alph.Image = global::SPDS.NET.Properties.Resources.add16;
            this.tsb_add_alph.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_add_alph.Name = "tsb_add_alph";
            this.tsb_add_alph.Size = new System.Drawing.Size(96, 22);
            this.tsb_add_alph.Text = "tsb_add_alph";
            this.tsb_add_alph.Click += new System.EventHandler(this.tsb_add_alph_Click);
            // 
            // tsb_delete_alph
            // 
            this.tsb_delete_alph.Image = global::SPDS.NET.Properties.Resources.delete;
            this.tsb_delete_alph.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_delete_alph.Name = "tsb_delete_alph";
            this.tsb_delete_alph.Size = new System.Drawing.Size(108, 22);
            this.tsb_delete_alph.Text = "tsb_delete_alph";
            this.tsb_delete_alph.Click += new System.EventHandler(this.tsb_delete_alph_Click);
            // 
            // tsb_steps_alph
            // 
            this.tsb_steps_alph.Image = global::SPDS.NET.Properties.Resources.Autosize;
            this.tsb_steps_alph.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_steps_alph.Name = "tsb_steps_alph";
            this.tsb_steps_alph.Size = new System.Drawing.Size(103, 22);
            this.tsb_steps_alph.Text = "tsb_steps_alph";
            this.tsb_steps_alph.Visible = false;
            // 
            // panel_buttons
            // 
            this.panel_buttons.Controls.Add(this.button_cancel);
            this.panel_buttons.Controls.Add(this.button_ok);
            this.panel_buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_buttons.Location = new System.Drawing.Point(413, 349);
            this.panel_buttons.Name = "panel_buttons";
            this.panel_buttons.Size = new System.Drawing.Size(268, 29);
            this.panel_buttons.TabIndex = 1;
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(190, 3);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 11;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(109, 3);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 10;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.gb_dims, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.gb_markers, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(413, 182);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 57.76398F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 42.23602F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(268, 161);
            this.tableLayoutPanel1.TabIndex = 113;
            // 
            // gb_dims
            // 
            this.gb_dims.Controls.Add(this.chb_dimchain);
            this.gb_dims.Controls.Add(this.chb_dimtotal);
            this.gb_dims.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gb_dims.Location = new System.Drawing.Point(3, 96);
            this.gb_dims.Name = "gb_dims";
            this.gb_dims.Size = new System.Drawing.Size(262, 62);
            this.gb_dims.TabIndex = 4;
            this.gb_dims.TabStop = false;
            this.gb_dims.Text = "gb_dims";
            // 
            // chb_dimchain
            // 
            this.chb_dimchain.AutoSize = true;
            this.chb_dimchain.Location = new System.Drawing.Point(6, 19);
            this.chb_dimchain.Name = "chb_dimchain";
            this.chb_dimchain.Size = new System.Drawing.Size(92, 17);
            this.chb_dimchain.TabIndex = 6;
            this.chb_dimchain.Text = "chb_dimchain";
            this.chb_dimchain.UseVisualStyleBackColor = true;
            // 
            // chb_dimtotal
            // 
            this.chb_dimtotal.AutoSize = true;
            this.chb_dimtotal.Location = new System.Drawing.Point(6, 39);
            this.chb_dimtotal.Name = "chb_dimtotal";
            this.chb_dimtotal.Size = new System.Drawing.Size(86, 17);
            this.chb_dimtotal.TabIndex = 7;
            this.chb_dimtotal.Text = "chb_dimtotal";
            this.chb_dimtotal.UseVisualStyleBackColor = true;
            // 
            // gb_markers
            // 
            this.gb_markers.Controls.Add(this.chb_index_c);
            this.gb_markers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gb_markers.Location = new System.Drawing.Point(3, 3);
            this.gb_markers.Name = "gb_markers";
            this.gb_markers.Size = new System.Drawing.Size(262, 87);
            this.gb_markers.TabIndex = 3;
            this.gb_markers.TabStop = false;
            this.gb_markers.Text = "gb_index";
            // 
            // chb_index_c
            // 
            this.chb_index_c.AutoSize = true;
            this.chb_index_c.Location = new System.Drawing.Point(6, 19);
            this.chb_index_c.Name = "chb_index_c";
            this.chb_index_c.Size = new System.Drawing.Size(87, 17);
            this.chb_index_c.TabIndex = 5;
            this.chb_index_c.Text = "chb_index_c";
            this.chb_index_c.UseVisualStyleBackColor = true;
            this.chb_index_c.CheckedChanged += new System.EventHandler(this.chb_index_c_CheckedChanged);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this._pictureBox, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 182);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 161F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(404, 161);
            this.tableLayoutPanel2.TabIndex = 114;
            // 
            // _pictureBox
            // 
            this._pictureBox.BackColor = System.Drawing.Color.White;
            this._pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pictureBox.Image = global::SPDS.NET.Properties.Resources.img_OrthogonalGrid;
            this._pictureBox.Location = new System.Drawing.Point(3, 3);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(196, 155);
            this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pictureBox.TabIndex = 3;
            this._pictureBox.TabStop = false;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.gb_angle, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.gb_point, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(205, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(196, 155);
            this.tableLayoutPanel3.TabIndex = 4;
            // 
            // gb_angle
            // 
            this.gb_angle.Controls.Add(this.txt_angle);
            this.gb_angle.Controls.Add(this.lbl_angle);
            this.gb_angle.Location = new System.Drawing.Point(3, 101);
            this.gb_angle.Name = "gb_angle";
            this.gb_angle.Size = new System.Drawing.Size(190, 50);
            this.gb_angle.TabIndex = 5;
            this.gb_angle.TabStop = false;
            this.gb_angle.Text = "gb_angle";
            // 
            // txt_angle
            // 
            this.txt_angle.Location = new System.Drawing.Point(70, 22);
            this.txt_angle.Name = "txt_angle";
            this.txt_angle.Size = new System.Drawing.Size(92, 20);
            this.txt_angle.TabIndex = 4;
            this.txt_angle.Text = "0";
            this.txt_angle.Validating += new System.ComponentModel.CancelEventHandler(this.txt_angle_Validating);
            this.txt_angle.Validated += new System.EventHandler(this.txt_angle_Validated);
            // 
            // lbl_angle
            // 
            this.lbl_angle.Location = new System.Drawing.Point(6, 25);
            this.lbl_angle.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.lbl_angle.Name = "lbl_angle";
            this.lbl_angle.Size = new System.Drawing.Size(58, 13);
            this.lbl_angle.TabIndex = 3;
            this.lbl_angle.Text = "lbl_angle:";
            this.lbl_angle.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // gb_point
            // 
            this.gb_point.Controls.Add(this.tb_y);
            this.gb_point.Controls.Add(this.tb_x);
            this.gb_point.Controls.Add(this.label_y);
            this.gb_point.Controls.Add(this.label_x);
            this.gb_point.Controls.Add(this.button_pickpoint);
            this.gb_point.Controls.Add(this.chb_pickpoint);
            this.gb_point.Location = new System.Drawing.Point(3, 3);
            this.gb_point.Name = "gb_point";
            this.gb_point.Size = new System.Drawing.Size(190, 92);
            this.gb_point.TabIndex = 2;
            this.gb_point.TabStop = false;
            this.gb_point.Text = "gb_point";
            // 
            // tb_y
            // 
            this.tb_y.Enabled = false;
            this.tb_y.Location = new System.Drawing.Point(70, 68);
            this.tb_y.Name = "tb_y";
            this.tb_y.Size = new System.Drawing.Size(92, 20);
            this.tb_y.TabIndex = 3;
            this.tb_y.Text = "0";
            this.tb_y.TextChanged += new System.EventHandler(this.tb_y_TextChanged);
            // 
            // tb_x
            // 
            this.tb_x.Enabled = false;
            this.tb_x.Location = new System.Drawing.Point(70, 43);
            this.tb_x.Name = "tb_x";
            this.tb_x.Size = new System.Drawing.Size(92, 20);
            this.tb_x.TabIndex = 2;
            this.tb_x.Text = "0";
            this.tb_x.TextChanged += new System.EventHandler(this.tb_x_TextChanged);
            // 
            // label_y
            // 
            this.label_y.AutoSize = true;
            this.label_y.Enabled = false;
            this.label_y.Location = new System.Drawing.Point(47, 71);
            this.label_y.Margin = new System.Windows.Forms.Padding(3, 17, 3, 0);
            this.label_y.Name = "label_y";
            this.label_y.Size = new System.Drawing.Size(17, 13);
            this.label_y.TabIndex = 4;
            this.label_y.Text = "Y:";
            // 
            // label_x
            // 
            this.label_x.AutoSize = true;
            this.label_x.Enabled = false;
            this.label_x.Location = new System.Drawing.Point(47, 46);
            this.label_x.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.label_x.Name = "label_x";
            this.label_x.Size = new System.Drawing.Size(17, 13);
            this.label_x.TabIndex = 3;
            this.label_x.Text = "X:";
            // 
            // button_pickpoint
            // 
            this.button_pickpoint.Enabled = false;
            this.button_pickpoint.Image = global::SPDS.NET.Properties.Resources.pickobjectnew;
            this.button_pickpoint.Location = new System.Drawing.Point(161, 13);
            this.button_pickpoint.Name = "button_pickpoint";
            this.button_pickpoint.Size = new System.Drawing.Size(23, 23);
            this.button_pickpoint.TabIndex = 1;
            this.button_pickpoint.UseVisualStyleBackColor = true;
            this.button_pickpoint.Click += new System.EventHandler(this.button_pickpoint_Click);
            // 
            // chb_pickpoint
            // 
            this.chb_pickpoint.AutoSize = true;
            this.chb_pickpoint.Checked = true;
            this.chb_pickpoint.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chb_pickpoint.Location = new System.Drawing.Point(6, 19);
            this.chb_pickpoint.Name = "chb_pickpoint";
            this.chb_pickpoint.Size = new System.Drawing.Size(93, 17);
            this.chb_pickpoint.TabIndex = 0;
            this.chb_pickpoint.Text = "chb_pickpoint";
            this.chb_pickpoint.UseVisualStyleBackColor = true;
            this.chb_pickpoint.CheckedChanged += new System.EventHandler(this.chb_pickpoint_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._btnHelp);
            this.panel1.Controls.Add(this._btnStyle);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 349);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(404, 29);
            this.panel1.TabIndex = 115;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(34, 3);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 9;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._btnStyle.Image = global::SPDS.NET.Properties.Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(4, 3);
            this._btnStyle.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this._btnStyle.Name = "_btnStyle";
            this._btnStyle.Size = new System.Drawing.Size(24, 24);
            this._btnStyle.TabIndex = 8;
            this._btnStyle.UseVisualStyleBackColor = true;
            this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
            // 
            // ep_pointx
            // 
            this.ep_pointx.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_pointx.ContainerControl = this;
            // 
            // ep_pointy
            // 
            this.ep_pointy.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_pointy.ContainerControl = this;
            // 
            // ep_pointz
            // 
            this.ep_pointz.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_pointz.ContainerControl = this;
            // 
            // ep_dgv
            // 
            this.ep_dgv.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_dgv.ContainerControl = this;
            // 
            // AxisLineGridDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(684, 381);
            this.Controls.Add(this.tlp_main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(700, 420);
            this.Name = "AxisLineGridDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AxisLineGridDialog";
            this.Load += new System.EventHandler(this.AxisLineGridDialog_Load);
            this.tlp_main.ResumeLayout(false);
            this.tc_main.ResumeLayout(false);
            this.tp_dig.ResumeLayout(false);
            this.tp_dig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_dig)).EndInit();
            this.ts_dig.ResumeLayout(false);
            this.ts_dig.PerformLayout();
            this.tp_alph.ResumeLayout(false);
            this.tp_alph.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_alph)).EndInit();
            this.ts_alph.ResumeLayout(false);
            this.ts_alph.PerformLayout();
            this.panel_buttons.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.gb_dims.ResumeLayout(false);
            this.gb_dims.PerformLayout();
            this.gb_markers.ResumeLayout(false);
            this.gb_markers.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.gb_angle.ResumeLayout(false);
            this.gb_angle.PerformLayout();
            this.gb_point.ResumeLayout(false);
            this.gb_point.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_dgv)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlp_main;
        private System.Windows.Forms.TabControl tc_main;
        private System.Windows.Forms.TabPage tp_dig;
        private System.Windows.Forms.TabPage tp_alph;
        private System.Windows.Forms.Panel panel_buttons;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.GroupBox gb_point;
        private System.Windows.Forms.Button button_pickpoint;
        private System.Windows.Forms.CheckBox chb_pickpoint;
        private System.Windows.Forms.GroupBox gb_markers;
        private System.Windows.Forms.TextBox tb_y;
        private System.Windows.Forms.TextBox tb_x;
        private System.Windows.Forms.Label label_y;
        private System.Windows.Forms.Label label_x;
        private System.Windows.Forms.CheckBox chb_index_c;
        private System.Windows.Forms.ToolStrip ts_dig;
        private System.Windows.Forms.ToolStripButton tsb_add_dig;
        private System.Windows.Forms.ToolStripButton tsb_delete_dig;
        private System.Windows.Forms.ToolStripButton tsb_steps_dig;
        private System.Windows.Forms.DataGridView dgv_dig;
        private System.Windows.Forms.DataGridView dgv_alph;
        private System.Windows.Forms.ToolStrip ts_alph;
        private System.Windows.Forms.ToolStripButton tsb_add_alph;
        private System.Windows.Forms.ToolStripButton tsb_delete_alph;
        private System.Windows.Forms.ToolStripButton tsb_steps_alph;
        private System.Windows.Forms.ErrorProvider ep_pointx;
        private System.Windows.Forms.ErrorProvider ep_pointy;
        private System.Windows.Forms.ErrorProvider ep_pointz;
        private System.Windows.Forms.ErrorProvider ep_dgv;
        private System.Windows.Forms.Button _btnStyle;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox gb_dims;
        private System.Windows.Forms.CheckBox chb_dimchain;
        private System.Windows.Forms.CheckBox chb_dimtotal;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.GroupBox gb_angle;
        private System.Windows.Forms.TextBox txt_angle;
        private System.Windows.Forms.Label lbl_angle;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.DataGridViewTextBoxColumn cd_fullname;
        private System.Windows.Forms.DataGridViewTextBoxColumn cd_prefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn cd_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn cd_index;
        private System.Windows.Forms.DataGridViewTextBoxColumn cd_offset;
        private System.Windows.Forms.DataGridViewTextBoxColumn cd_step;
        private System.Windows.Forms.DataGridViewTextBoxColumn ca_fullname;
        private System.Windows.Forms.DataGridViewTextBoxColumn ca_prefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn ca_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn ca_index;
        private System.Windows.Forms.DataGridViewTextBoxColumn ca_offset;
        private System.Windows.Forms.DataGridViewTextBoxColumn ca_step;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button _btnHelp;
    }
}
