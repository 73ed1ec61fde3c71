namespace SPDS.NET.UI
{
    partial class FindSpdsDialog
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_done = new System.Windows.Forms.Button();
            this._cmb_whatfind = new System.Windows.Forms.ComboBox();
            this.lbl_whatfind = new System.Windows.Forms.Label();
            this.lbl_replace = new System.Windows.Forms.Label();
            this._cmb_replace = new System.Windows.Forms.ComboBox();
            this.lbl_findwhere = new System.Windows.Forms.Label();
            this._cmb_findwhere = new System.Windows.Forms.ComboBox();
            this.button_replace = new System.Windows.Forms.Button();
            this.button_replaceall = new System.Windows.Forms.Button();
            this.button_find = new System.Windows.Forms.Button();
            this.list_results = new System.Windows.Forms.ListView();
            this.column_location = new System.Windows.Forms.ColumnHeader();
            this.column_objecttype = new System.Windows.Forms.ColumnHeader();
            this.column_property = new System.Windows.Forms.ColumnHeader();
            this.column_text = new System.Windows.Forms.ColumnHeader();
            this.check_results = new System.Windows.Forms.CheckBox();
            this.label_line = new System.Windows.Forms.Label();
            this.button_select = new System.Windows.Forms.Button();
            this.button_createsel = new System.Windows.Forms.Button();
            this.button_createselall = new System.Windows.Forms.Button();
            this.button_showobj = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._btnHelp = new System.Windows.Forms.Button();
            this.check_matchcase = new System.Windows.Forms.CheckBox();
            this.check_wholewords = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // button_done
            // 
            this.button_done.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.button_done.Location = new System.Drawing.Point(589, 386);
            this.button_done.Name = "button_done";
            this.button_done.Size = new System.Drawing.Size(75, 23);
            this.button_done.TabIndex = 12;
            this.button_done.Text = "done";
            this.button_done.UseVisualStyleBackColor = true;
            this.button_done.Click += new System.EventHandler(this.button_done_Click);
            // 
            // _cmb_whatfind
            // 
            this._cmb_whatfind.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._cmb_whatfind.FormattingEnabled = true;
            this._cmb_whatfind.Location = new System.Drawing.Point(12, 31);
            this._cmb_whatfind.Name = "_cmb_whatfind";
            this._cmb_whatfind.Size = new System.Drawing.Size(329, 21);
            this._cmb_whatfind.TabIndex = 0;
            this._cmb_whatfind.TextChanged += new System.EventHandler(this.CmbWhatfindTextChanged);
            this._cmb_whatfind.KeyDown += new System.Windows.Forms.KeyEventHandler(this._cmb_whatfind_KeyDown);
            // 
            // lbl_whatfind
            // 
            this.lbl_whatfind.AutoSize = true;
            this.lbl_whatfind.Location = new System.Drawing.Point(12, 13);
            this.lbl_whatfind.Name = "lbl_whatfind";
            this.lbl_whatfind.Size = new System.Drawing.Size(63, 13);
            this.lbl_whatfind.TabIndex = 9;
            this.lbl_whatfind.Text = "lbl_whatfind";
            // 
            // lbl_replace
            // 
            this.lbl_replace.AutoSize = true;
            this.lbl_replace.Location = new System.Drawing.Point(12, 62);
            this.lbl_replace.Name = "lbl_replace";
            this.lbl_replace.Size = new System.Drawing.Size(58, 13);
            this.lbl_replace.TabIndex = 11;
            this.lbl_replace.Text = "lbl_replace";
            // 
            // _cmb_replace
            // 
            this._cmb_replace.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._cmb_replace.FormattingEnabled = true;
            this._cmb_replace.Location = new System.Drawing.Point(12, 80);
            this._cmb_replace.Name = "_cmb_replace";
            this._cmb_replace.Size = new System.Drawing.Size(329, 21);
            this._cmb_replace.TabIndex = 1;
            this._cmb_replace.KeyDown += new System.Windows.Forms.KeyEventHandler(this._cmb_replace_KeyDown);
            // 
            // lbl_findwhere
            // 
            this.lbl_findwhere.AutoSize = true;
            this.lbl_findwhere.Location = new System.Drawing.Point(413, 13);
            this.lbl_findwhere.Name = "lbl_findwhere";
            this.lbl_findwhere.Size = new System.Drawing.Size(69, 13);
            this.lbl_findwhere.TabIndex = 13;
            this.lbl_findwhere.Text = "lbl_findwhere";
            // 
            // _cmb_findwhere
            // 
            this._cmb_findwhere.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._cmb_findwhere.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmb_findwhere.FormattingEnabled = true;
            this._cmb_findwhere.Location = new System.Drawing.Point(413, 31);
            this._cmb_findwhere.Name = "_cmb_findwhere";
            this._cmb_findwhere.Size = new System.Drawing.Size(215, 21);
            this._cmb_findwhere.TabIndex = 2;
            this._cmb_findwhere.SelectedValueChanged += new System.EventHandler(this._cmb_findwhere_SelectedValueChanged);
            // 
            // button_replace
            // 
            this.button_replace.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.button_replace.Location = new System.Drawing.Point(296, 386);
            this.button_replace.Name = "button_replace";
            this.button_replace.Size = new System.Drawing.Size(75, 23);
            this.button_replace.TabIndex = 9;
            this.button_replace.Text = "replace";
            this.button_replace.UseVisualStyleBackColor = true;
            this.button_replace.Click += new System.EventHandler(this.button_replace_Click);
            // 
            // button_replaceall
            // 
            this.button_replaceall.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.button_replaceall.Location = new System.Drawing.Point(377, 386);
            this.button_replaceall.Name = "button_replaceall";
            this.button_replaceall.Size = new System.Drawing.Size(100, 23);
            this.button_replaceall.TabIndex = 10;
            this.button_replaceall.Text = "replace all";
            this.button_replaceall.UseVisualStyleBackColor = true;
            this.button_replaceall.Click += new System.EventHandler(this.button_replaceall_Click);
            // 
            // button_find
            // 
            this.button_find.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.button_find.Location = new System.Drawing.Point(483, 386);
            this.button_find.Name = "button_find";
            this.button_find.Size = new System.Drawing.Size(100, 23);
            this.button_find.TabIndex = 11;
            this.button_find.Text = "find";
            this.button_find.UseVisualStyleBackColor = true;
            this.button_find.Click += new System.EventHandler(this.button_find_Click);
            // 
            // list_results
            // 
            this.list_results.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.list_results.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.column_location,
            this.column_objecttype,
            this.column_property,
            this.column_text});
            this.list_results.FullRowSelect = true;
            this.list_results.GridLines = true;
            this.list_results.HideSelection = false;
            this.list_results.Location = new System.Drawing.Point(12, 157);
            this.list_results.Name = "list_results";
            this.list_results.Size = new System.Drawing.Size(616, 217);
            this.list_results.TabIndex = 5;
            this.list_results.UseCompatibleStateImageBehavior = false;
            this.list_results.View = System.Windows.Forms.View.Details;
            this.list_results.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.list_results_ColumnClick);
            this.list_results.KeyDown += new System.Windows.Forms.KeyEventHandler(this.list_results_KeyDown);
            this.list_results.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.list_results_MouseDoubleClick);
            // 
            // column_location
            // 
            this.column_location.Text = "column_location";
            this.column_location.Width = 102;
            // 
            // column_objecttype
            // 
            this.column_objecttype.Text = "column_objecttype";
            this.column_objecttype.Width = 102;
            // 
            // column_property
            // 
            this.column_property.Text = "column_property";
            this.column_property.Width = 95;
            // 
            // column_text
            // 
            this.column_text.Text = "column_text";
            this.column_text.Width = 286;
            // 
            // check_results
            // 
            this.check_results.AutoSize = true;
            this.check_results.Location = new System.Drawing.Point(12, 129);
            this.check_results.Name = "check_results";
            this.check_results.Size = new System.Drawing.Size(92, 17);
            this.check_results.TabIndex = 4;
            this.check_results.Text = "check_results";
            this.check_results.UseVisualStyleBackColor = true;
            this.check_results.CheckedChanged += new System.EventHandler(this.check_results_CheckedChanged);
            // 
            // label_line
            // 
            this.label_line.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label_line.Location = new System.Drawing.Point(139, 137);
            this.label_line.Name = "label_line";
            this.label_line.Size = new System.Drawing.Size(527, 1);
            this.label_line.TabIndex = 19;
            // 
            // button_select
            // 
            this.button_select.AutoSize = true;
            this.button_select.Image = global::SPDS.NET.Properties.Resources.select24;
            this.button_select.Location = new System.Drawing.Point(634, 27);
            this.button_select.Name = "button_select";
            this.button_select.Size = new System.Drawing.Size(30, 29);
            this.button_select.TabIndex = 3;
            this.button_select.UseVisualStyleBackColor = true;
            this.button_select.Click += new System.EventHandler(this.button_select_Click);
            // 
            // button_createsel
            // 
            this.button_createsel.AutoSize = true;
            this.button_createsel.Image = global::SPDS.NET.Properties.Resources.createsel24;
            this.button_createsel.Location = new System.Drawing.Point(636, 239);
            this.button_createsel.Name = "button_createsel";
            this.button_createsel.Size = new System.Drawing.Size(30, 29);
            this.button_createsel.TabIndex = 7;
            this.button_createsel.UseVisualStyleBackColor = true;
            this.button_createsel.Click += new System.EventHandler(this.button_createsel_Click);
            // 
            // button_createselall
            // 
            this.button_createselall.AutoSize = true;
            this.button_createselall.Image = global::SPDS.NET.Properties.Resources.createselall24;
            this.button_createselall.Location = new System.Drawing.Point(636, 286);
            this.button_createselall.Name = "button_createselall";
            this.button_createselall.Size = new System.Drawing.Size(30, 29);
            this.button_createselall.TabIndex = 8;
            this.button_createselall.UseVisualStyleBackColor = true;
            this.button_createselall.Click += new System.EventHandler(this.button_createselall_Click);
            // 
            // button_showobj
            // 
            this.button_showobj.AutoSize = true;
            this.button_showobj.Image = global::SPDS.NET.Properties.Resources.showobj24;
            this.button_showobj.Location = new System.Drawing.Point(636, 157);
            this.button_showobj.Name = "button_showobj";
            this.button_showobj.Size = new System.Drawing.Size(30, 29);
            this.button_showobj.TabIndex = 6;
            this.button_showobj.UseVisualStyleBackColor = true;
            this.button_showobj.Click += new System.EventHandler(this.button_showobj_Click);
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(12, 385);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 20;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // check_matchcase
            // 
            this.check_matchcase.AutoSize = true;
            this.check_matchcase.Location = new System.Drawing.Point(413, 82);
            this.check_matchcase.Name = "check_matchcase";
            this.check_matchcase.Size = new System.Drawing.Size(114, 17);
            this.check_matchcase.TabIndex = 21;
            this.check_matchcase.Text = "check_matchcase";
            this.check_matchcase.UseVisualStyleBackColor = true;
            this.check_matchcase.CheckedChanged += new System.EventHandler(this.check_matchcase_CheckedChanged);
            // 
            // check_wholewords
            // 
            this.check_wholewords.AutoSize = true;
            this.check_wholewords.Location = new System.Drawing.Point(413, 105);
            this.check_wholewords.Name = "check_wholewords";
            this.check_wholewords.Size = new System.Drawing.Size(118, 17);
            this.check_wholewords.TabIndex = 22;
            this.check_wholewords.Text = "check_wholewords";
            this.check_wholewords.UseVisualStyleBackColor = true;
            this.check_wholewords.CheckedChanged += new System.EventHandler(this.check_wholewords_CheckedChanged);
            // 
            // FindSpdsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(677, 421);
            this.Controls.Add(this.check_wholewords);
            this.Controls.Add(this.check_matchcase);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this.button_showobj);
            this.Controls.Add(this.button_createselall);
            this.Controls.Add(this.button_createsel);
            this.Controls.Add(this.button_select);
            this.Controls.Add(this.label_line);
            this.Controls.Add(this.check_results);
            this.Controls.Add(this.list_results);
            this.Controls.Add(this.button_find);
            this.Controls.Add(this.button_replaceall);
            this.Controls.Add(this.button_replace);
            this.Controls.Add(this.lbl_findwhere);
            this.Controls.Add(this._cmb_findwhere);
            this.Controls.Add(this.lbl_replace);
            this.Controls.Add(this._cmb_replace);
            this.Controls.Add(this.lbl_whatfind);
            this.Controls.Add(this._cmb_whatfind);
            this.Controls.Add(this.button_done);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FindSpdsDialog";
            this.Text = "FindSpdsDialog";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FindSpdsDialog_FormClosed);
            this.Shown += new System.EventHandler(this.FindSpdsDialog_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button button_done;
        private System.Windows.Forms.ComboBox _cmb_whatfind;
        private System.Windows.Forms.Label lbl_whatfind;
        private System.Windows.Forms.Label lbl_replace;
        private System.Windows.Forms.ComboBox _cmb_replace;
        private System.Windows.Forms.Label lbl_findwhere;
        private System.Windows.Forms.ComboBox _cmb_findwhere;
        private System.Windows.Forms.Button button_replace;
        private System.Windows.Forms.Button button_replaceall;
        private System.Windows.Forms.Button button_find;
        private System.Windows.Forms.ListView list_results;
        private System.Windows.Forms.ColumnHeader column_location;
        private System.Windows.Forms.ColumnHeader column_objecttype;
        private System.Windows.Forms.ColumnHeader column_text;
        private System.Windows.Forms.CheckBox check_results;
        private System.Windows.Forms.Label label_line;
        private System.Windows.Forms.ColumnHeader column_property;
        private System.Windows.Forms.Button button_select;
        private System.Windows.Forms.Button button_createsel;
        private System.Windows.Forms.Button button_createselall;
        private System.Windows.Forms.Button button_showobj;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button _btnHelp;
        private System.Windows.Forms.CheckBox check_matchcase;
        private System.Windows.Forms.CheckBox check_wholewords;
    }
}
