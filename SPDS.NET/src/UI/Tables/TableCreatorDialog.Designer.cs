namespace SPDS.NET.UI.Tables
{
    partial class TableCreatorDialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cb_objects;
        private System.Windows.Forms.ComboBox cb_props;
        private System.Windows.Forms.Label label_objects;
        private System.Windows.Forms.Label label_props;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_add;
        private System.Windows.Forms.Button button_delete;
        private System.Windows.Forms.DataGridView dgv_data;
        private System.Windows.Forms.TextBox tb_name;
        private System.Windows.Forms.Label label_name;
        private System.Windows.Forms.DataGridView dgv_objects;
        private System.Windows.Forms.Label label_selectents;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button _btnHelp;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_object;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_objectid;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_edit;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_edittype;
        private System.Windows.Forms.Button button_load;
        private System.Windows.Forms.Button button_save;
        private System.Windows.Forms.RadioButton rb_align_left;
        private System.Windows.Forms.RadioButton rb_align_mid;
        private System.Windows.Forms.RadioButton rb_align_right;
        private System.Windows.Forms.CheckBox cb_list_numbers;
        private System.Windows.Forms.ToolTip _toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cb_objects = new System.Windows.Forms.ComboBox();
            this.cb_props = new System.Windows.Forms.ComboBox();
            this.label_objects = new System.Windows.Forms.Label();
            this.label_props = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.dgv_data = new System.Windows.Forms.DataGridView();
            this.tb_name = new System.Windows.Forms.TextBox();
            this.label_name = new System.Windows.Forms.Label();
            this.dgv_objects = new System.Windows.Forms.DataGridView();
            this.c_object = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_objectid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_edit = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_edittype = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label_selectents = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button_load = new System.Windows.Forms.Button();
            this.button_save = new System.Windows.Forms.Button();
            this._btnHelp = new System.Windows.Forms.Button();
            this.button_delete = new System.Windows.Forms.Button();
            this.button_add = new System.Windows.Forms.Button();
            this.rb_align_left = new System.Windows.Forms.RadioButton();
            this.rb_align_mid = new System.Windows.Forms.RadioButton();
            this.rb_align_right = new System.Windows.Forms.RadioButton();
            this.cb_list_numbers = new System.Windows.Forms.CheckBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_data)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).BeginInit();
            this.SuspendLayout();
            // 
            // cb_objects
            // 
            this.cb_objects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_objects.FormattingEnabled = true;
            this.cb_objects.Location = new System.Drawing.Point(241, 35);
            this.cb_objects.Name = "cb_objects";
            this.cb_objects.Size = new System.Drawing.Size(220, 21);
            this.cb_objects.Sorted = true;
            this.cb_objects.TabIndex = 1;
            this.cb_objects.DropDown += new System.EventHandler(this.cb_objects_DropDown);
            this.cb_objects.SelectedIndexChanged += new System.EventHandler(this.cb_objects_SelectedIndexChanged);
            // 
            // cb_props
            // 
            this.cb_props.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_props.FormattingEnabled = true;
            this.cb_props.Location = new System.Drawing.Point(467, 35);
            this.cb_props.Name = "cb_props";
            this.cb_props.Size = new System.Drawing.Size(220, 21);
            this.cb_props.Sorted = true;
            this.cb_props.TabIndex = 2;
            this.cb_props.DropDown += new System.EventHandler(this.cb_props_DropDown);
            // 
            // label_objects
            // 
            this.label_objects.Location = new System.Drawing.Point(241, 9);
            this.label_objects.Name = "label_objects";
            this.label_objects.Size = new System.Drawing.Size(220, 23);
            this.label_objects.TabIndex = 4;
            this.label_objects.Text = "label_objects";
            this.label_objects.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label_props
            // 
            this.label_props.Location = new System.Drawing.Point(467, 9);
            this.label_props.Name = "label_props";
            this.label_props.Size = new System.Drawing.Size(220, 23);
            this.label_props.TabIndex = 5;
            this.label_props.Text = "label_props";
            this.label_props.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(686, 420);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 14;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(767, 420);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 15;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // dgv_data
            // 
            this.dgv_data.AllowUserToAddRows = false;
            this.dgv_data.AllowUserToDeleteRows = false;
            this.dgv_data.AllowUserToOrderColumns = true;
            this.dgv_data.AllowUserToResizeRows = false;
            this.dgv_data.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_data.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_data.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_data.ColumnHeadersVisible = false;
            this.dgv_data.Location = new System.Drawing.Point(241, 142);
            this.dgv_data.MultiSelect = false;
            this.dgv_data.Name = "dgv_data";
            this.dgv_data.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgv_data.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_data.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_data.Size = new System.Drawing.Size(601, 271);
            this.dgv_data.TabIndex = 10;
            // 
            // tb_name
            // 
            this.tb_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tb_name.Location = new System.Drawing.Point(241, 115);
            this.tb_name.Name = "tb_name";
            this.tb_name.Size = new System.Drawing.Size(483, 20);
            this.tb_name.TabIndex = 5;
            // 
            // label_name
            // 
            this.label_name.Location = new System.Drawing.Point(238, 89);
            this.label_name.Name = "label_name";
            this.label_name.Size = new System.Drawing.Size(220, 23);
            this.label_name.TabIndex = 12;
            this.label_name.Text = "label1";
            this.label_name.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // dgv_objects
            // 
            this.dgv_objects.AllowUserToAddRows = false;
            this.dgv_objects.AllowUserToDeleteRows = false;
            this.dgv_objects.AllowUserToResizeColumns = false;
            this.dgv_objects.AllowUserToResizeRows = false;
            this.dgv_objects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgv_objects.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgv_objects.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_objects.ColumnHeadersVisible = false;
            this.dgv_objects.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.c_object,
            this.c_objectid,
            this.c_edit,
            this.c_edittype});
            this.dgv_objects.Location = new System.Drawing.Point(12, 35);
            this.dgv_objects.Name = "dgv_objects";
            this.dgv_objects.RowHeadersVisible = false;
            this.dgv_objects.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            this.dgv_objects.Size = new System.Drawing.Size(220, 378);
            this.dgv_objects.TabIndex = 0;
            // 
            // c_object
            // 
            this.c_object.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.c_object.HeaderText = "c_object";
            this.c_object.Name = "c_object";
            this.c_object.ReadOnly = true;
            // 
            // c_objectid
            // 
            this.c_objectid.HeaderText = "c_objectid";
            this.c_objectid.Name = "c_objectid";
            this.c_objectid.ReadOnly = true;
            this.c_objectid.Visible = false;
            // 
            // c_edit
            // 
            this.c_edit.HeaderText = "c_edit";
            this.c_edit.Name = "c_edit";
            // 
            // c_edittype
            // 
            this.c_edittype.HeaderText = "c_edittype";
            this.c_edittype.Name = "c_edittype";
            this.c_edittype.ReadOnly = true;
            this.c_edittype.Visible = false;
            // 
            // label_selectents
            // 
            this.label_selectents.Location = new System.Drawing.Point(12, 9);
            this.label_selectents.Name = "label_selectents";
            this.label_selectents.Size = new System.Drawing.Size(220, 23);
            this.label_selectents.TabIndex = 10;
            this.label_selectents.Text = "label_selectents";
            this.label_selectents.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.Location = new System.Drawing.Point(47, 420);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 8;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button_load
            // 
            this.button_load.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_load.Image = global::SPDS.NET.Properties.Resources.folder;
            this.button_load.Location = new System.Drawing.Point(241, 420);
            this.button_load.Name = "button_load";
            this.button_load.Size = new System.Drawing.Size(24, 24);
            this.button_load.TabIndex = 12;
            this.button_load.UseVisualStyleBackColor = true;
            this.button_load.Click += new System.EventHandler(this.button_load_Click);
            // 
            // button_save
            // 
            this.button_save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_save.Image = global::SPDS.NET.Properties.Resources.diskette;
            this.button_save.Location = new System.Drawing.Point(271, 420);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(24, 24);
            this.button_save.TabIndex = 13;
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.AutoSize = true;
            this._btnHelp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(12, 419);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 11;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // button_delete
            // 
            this.button_delete.Image = global::SPDS.NET.Properties.Resources.delete;
            this.button_delete.Location = new System.Drawing.Point(271, 62);
            this.button_delete.Name = "button_delete";
            this.button_delete.Size = new System.Drawing.Size(24, 24);
            this.button_delete.TabIndex = 4;
            this.button_delete.UseVisualStyleBackColor = true;
            this.button_delete.Click += new System.EventHandler(this.button_delete_Click);
            // 
            // button_add
            // 
            this.button_add.Image = global::SPDS.NET.Properties.Resources.add16;
            this.button_add.Location = new System.Drawing.Point(241, 62);
            this.button_add.Name = "button_add";
            this.button_add.Size = new System.Drawing.Size(24, 24);
            this.button_add.TabIndex = 3;
            this.button_add.UseVisualStyleBackColor = true;
            this.button_add.Click += new System.EventHandler(this.button_add_Click);
            // 
            // rb_align_left
            // 
            this.rb_align_left.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rb_align_left.Appearance = System.Windows.Forms.Appearance.Button;
            this.rb_align_left.AutoSize = true;
            this.rb_align_left.Checked = true;
            this.rb_align_left.Image = global::SPDS.NET.Properties.Resources.text_align_left;
            this.rb_align_left.Location = new System.Drawing.Point(735, 113);
            this.rb_align_left.Name = "rb_align_left";
            this.rb_align_left.Size = new System.Drawing.Size(22, 22);
            this.rb_align_left.TabIndex = 6;
            this.rb_align_left.TabStop = true;
            this.rb_align_left.UseVisualStyleBackColor = true;
            this.rb_align_left.CheckedChanged += new System.EventHandler(this.rb_align_left_CheckedChanged);
            // 
            // rb_align_mid
            // 
            this.rb_align_mid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rb_align_mid.Appearance = System.Windows.Forms.Appearance.Button;
            this.rb_align_mid.AutoSize = true;
            this.rb_align_mid.Image = global::SPDS.NET.Properties.Resources.text_align_center;
            this.rb_align_mid.Location = new System.Drawing.Point(759, 113);
            this.rb_align_mid.Name = "rb_align_mid";
            this.rb_align_mid.Size = new System.Drawing.Size(22, 22);
            this.rb_align_mid.TabIndex = 7;
            this.rb_align_mid.UseVisualStyleBackColor = true;
            this.rb_align_mid.CheckedChanged += new System.EventHandler(this.rb_align_mid_CheckedChanged);
            // 
            // rb_align_right
            // 
            this.rb_align_right.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rb_align_right.Appearance = System.Windows.Forms.Appearance.Button;
            this.rb_align_right.AutoSize = true;
            this.rb_align_right.Image = global::SPDS.NET.Properties.Resources.text_align_right;
            this.rb_align_right.Location = new System.Drawing.Point(783, 113);
            this.rb_align_right.Name = "rb_align_right";
            this.rb_align_right.Size = new System.Drawing.Size(22, 22);
            this.rb_align_right.TabIndex = 8;
            this.rb_align_right.UseVisualStyleBackColor = true;
            this.rb_align_right.CheckedChanged += new System.EventHandler(this.rb_align_right_CheckedChanged);
            // 
            // cb_list_numbers
            // 
            this.cb_list_numbers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cb_list_numbers.Appearance = System.Windows.Forms.Appearance.Button;
            this.cb_list_numbers.AutoSize = true;
            this.cb_list_numbers.Image = global::SPDS.NET.Properties.Resources.text_list_numbers;
            this.cb_list_numbers.Location = new System.Drawing.Point(820, 113);
            this.cb_list_numbers.Name = "cb_list_numbers";
            this.cb_list_numbers.Size = new System.Drawing.Size(22, 22);
            this.cb_list_numbers.TabIndex = 9;
            this.cb_list_numbers.UseVisualStyleBackColor = true;
            // 
            // TableCreatorDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(854, 454);
            this.Controls.Add(this.cb_list_numbers);
            this.Controls.Add(this.rb_align_right);
            this.Controls.Add(this.rb_align_mid);
            this.Controls.Add(this.rb_align_left);
            this.Controls.Add(this.button_load);
            this.Controls.Add(this.button_save);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label_selectents);
            this.Controls.Add(this.dgv_objects);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.tb_name);
            this.Controls.Add(this.dgv_data);
            this.Controls.Add(this.button_delete);
            this.Controls.Add(this.button_add);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.label_props);
            this.Controls.Add(this.label_objects);
            this.Controls.Add(this.cb_props);
            this.Controls.Add(this.cb_objects);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(715, 410);
            this.Name = "TableCreatorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "TableCreatorDialog";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TableCreatorDialog_FormClosed);
            this.Load += new System.EventHandler(this.TableCreatorDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_data)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_objects)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
