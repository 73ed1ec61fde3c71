/*
 * Dialog for choosing which entities to act on, in one of three modes picked by radio buttons: all
 * entities, an interactive selection, or a property filter grid. Each mode's CheckedChanged
 * handler enables only the controls that mode uses. The designer starts in "all" mode, with the
 * selection controls and the grid disabled to match. The caller passes in the table settings and a
 * selection holder, which replace the field defaults in the constructor, and cb_cond_double
 * supplies the comparison choices for a filter row's condition cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

using SPDS.NET.Entities;
using Acad = Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.DatabaseServices;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Geometry;
namespace SPDS.NET.UI
{
    internal class EntitySelectorDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dgv_filter;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.RadioButton rb_all;
        private System.Windows.Forms.RadioButton rb_select;
        private System.Windows.Forms.RadioButton rb_filter;
        private System.Windows.Forms.Button button_select;
        private System.Windows.Forms.Label label_select;
        private System.Windows.Forms.DataGridViewComboBoxColumn c_object;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_objectid;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_prop;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_propid;
        private System.Windows.Forms.DataGridViewComboBoxColumn c_cond;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_value;

        internal SelectedObjectClass SObject = new SelectedObjectClass();
        /// <summary>
        /// Returns a fresh cell on each call so that rows do not share one item list. The blank
        /// first item stands for no condition, and it is followed by six comparison signs and the
        /// localized contains and not-contains texts.
        /// </summary>
        private DataGridViewComboBoxCell cb_cond_double()
        {
            DataGridViewComboBoxCell t = new DataGridViewComboBoxCell();
            t.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            t.Items.Add("");
            t.Items.Add("=");
            t.Items.Add("≠");
            t.Items.Add(">");
            t.Items.Add("<");
            t.Items.Add("≥");
            t.Items.Add("≤");
            t.Items.Add(MainClass.lang.TableCreator.Contains);
            t.Items.Add(MainClass.lang.TableCreator.NotContains);
            return t;
        }
        private TableCreatorDataClass tcd = new TableCreatorDataClass();
        /// <summary>
        /// The passed objects replace the instances created by the field initializers, so the
        /// dialog works on the caller's objects rather than on its own.
        /// </summary>
        public EntitySelectorDialog(TableCreatorDataClass _tcd, SelectedObjectClass _sobject)
        {
            InitializeComponent();
            tcd = _tcd;
            SObject = _sobject;
        }
        private void button_ok_Click(object sender, EventArgs e)
        {

        }

        private void button_cancel_Click(object sender, EventArgs e)
        {

        }

        private void EntitySelectorDialog_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on both checking and unchecking, because it never reads Checked.
        /// </summary>
        private void rb_all_CheckedChanged(object sender, EventArgs e)
        {
            this.button_select.Enabled = false;
            this.label_select.Enabled = false;
            this.dgv_filter.Enabled = false;
        }

        private void rb_select_CheckedChanged(object sender, EventArgs e)
        {
            this.button_select.Enabled = true;
            this.label_select.Enabled = true;
            this.dgv_filter.Enabled = false;
        }

        private void rb_filter_CheckedChanged(object sender, EventArgs e)
        {
            this.button_select.Enabled = false;
            this.label_select.Enabled = false;
            this.dgv_filter.Enabled = true;
        }

        private void dgv_filter_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid's six columns keep the object and property identifiers hidden beside the
        /// visible property, condition and value columns. rb_filter starts disabled, so only the
        /// first two modes are offered until code enables it.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle headerStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgv_filter = new System.Windows.Forms.DataGridView();
            this.c_object = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.c_objectid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_prop = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_propid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_cond = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.c_value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.rb_all = new System.Windows.Forms.RadioButton();
            this.rb_select = new System.Windows.Forms.RadioButton();
            this.rb_filter = new System.Windows.Forms.RadioButton();
            this.button_select = new System.Windows.Forms.Button();
            this.label_select = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_filter)).BeginInit();
            this.SuspendLayout();
            this.dgv_filter.AllowUserToAddRows = false;
            this.dgv_filter.AllowUserToDeleteRows = false;
            this.dgv_filter.AllowUserToResizeRows = false;
            this.dgv_filter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            headerStyle.BackColor = System.Drawing.SystemColors.Control;
            headerStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            headerStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            headerStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            headerStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            headerStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_filter.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgv_filter.ColumnHeadersHeight = 26;
            this.dgv_filter.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_filter.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.c_object,
            this.c_objectid,
            this.c_prop,
            this.c_propid,
            this.c_cond,
            this.c_value});
            this.dgv_filter.Enabled = false;
            this.dgv_filter.Location = new System.Drawing.Point(12, 102);
            this.dgv_filter.MultiSelect = false;
            this.dgv_filter.Name = "dgv_filter";
            this.dgv_filter.RowHeadersVisible = false;
            this.dgv_filter.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_filter.Size = new System.Drawing.Size(350, 330);
            this.dgv_filter.TabIndex = 0;
            this.dgv_filter.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_filter_CellValueChanged);
            this.c_object.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.c_object.HeaderText = "c_object";
            this.c_object.Name = "c_object";
            this.c_object.Visible = false;
            this.c_object.Width = 200;
            this.c_objectid.HeaderText = "c_objectid";
            this.c_objectid.Name = "c_objectid";
            this.c_objectid.ReadOnly = true;
            this.c_objectid.Visible = false;
            this.c_prop.HeaderText = "c_prop";
            this.c_prop.Name = "c_prop";
            this.c_prop.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.c_prop.Width = 200;
            this.c_propid.HeaderText = "c_propid";
            this.c_propid.Name = "c_propid";
            this.c_propid.ReadOnly = true;
            this.c_propid.Visible = false;
            this.c_cond.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.c_cond.HeaderText = "c_cond";
            this.c_cond.Name = "c_cond";
            this.c_cond.Width = 50;
            this.c_value.HeaderText = "c_value";
            this.c_value.Name = "c_value";
            this.c_value.Width = 80;
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(287, 438);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 1;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(206, 438);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 2;
            this.button_ok.Text = "OK";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            this.rb_all.BackColor = System.Drawing.SystemColors.Control;
            this.rb_all.Checked = true;
            this.rb_all.Location = new System.Drawing.Point(12, 12);
            this.rb_all.Name = "rb_all";
            this.rb_all.Size = new System.Drawing.Size(130, 24);
            this.rb_all.TabIndex = 3;
            this.rb_all.TabStop = true;
            this.rb_all.Text = "rb_all";
            this.rb_all.UseVisualStyleBackColor = false;
            this.rb_all.CheckedChanged += new System.EventHandler(this.rb_all_CheckedChanged);
            this.rb_select.BackColor = System.Drawing.SystemColors.Control;
            this.rb_select.Location = new System.Drawing.Point(12, 42);
            this.rb_select.Name = "rb_select";
            this.rb_select.Size = new System.Drawing.Size(130, 24);
            this.rb_select.TabIndex = 4;
            this.rb_select.Text = "rb_select";
            this.rb_select.UseVisualStyleBackColor = false;
            this.rb_select.CheckedChanged += new System.EventHandler(this.rb_select_CheckedChanged);
            this.rb_filter.BackColor = System.Drawing.SystemColors.Control;
            this.rb_filter.Enabled = false;
            this.rb_filter.Location = new System.Drawing.Point(12, 72);
            this.rb_filter.Name = "rb_filter";
            this.rb_filter.Size = new System.Drawing.Size(130, 24);
            this.rb_filter.TabIndex = 5;
            this.rb_filter.TabStop = true;
            this.rb_filter.Text = "rb_filter";
            this.rb_filter.UseVisualStyleBackColor = false;
            this.rb_filter.CheckedChanged += new System.EventHandler(this.rb_filter_CheckedChanged);
            this.button_select.Enabled = false;
            this.button_select.Location = new System.Drawing.Point(148, 42);
            this.button_select.Name = "button_select";
            this.button_select.Size = new System.Drawing.Size(75, 24);
            this.button_select.TabIndex = 6;
            this.button_select.Text = "select";
            this.button_select.UseVisualStyleBackColor = true;
            this.label_select.Enabled = false;
            this.label_select.Location = new System.Drawing.Point(229, 42);
            this.label_select.Name = "label_select";
            this.label_select.Size = new System.Drawing.Size(133, 24);
            this.label_select.TabIndex = 7;
            this.label_select.Text = "label_select";
            this.label_select.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(374, 473);
            this.Controls.Add(this.label_select);
            this.Controls.Add(this.button_select);
            this.Controls.Add(this.rb_filter);
            this.Controls.Add(this.rb_select);
            this.Controls.Add(this.rb_all);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.dgv_filter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "EntitySelectorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EntitySelectorDialog";
            this.Load += new System.EventHandler(this.EntitySelectorDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_filter)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
