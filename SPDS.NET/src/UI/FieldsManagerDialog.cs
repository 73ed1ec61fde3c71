/*
 * Edits a list of name, code and value triples in a grid and saves them through FieldXmlDataClass.
 * On load it localizes the texts and, when the file at ConstantClass.FilePathsClass.FieldsUser
 * exists, adds one grid row per stored field. Rows are added and removed only with the two icon
 * buttons, since the grid itself allows neither. OK builds a new collection from the grid, keeping
 * only complete rows, writes it and closes; Cancel closes without writing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Entities = SPDS.NET.Entities;
using Language = SPDS.NET.Language;

namespace SPDS.NET.UI
{
    public class FieldsManagerDialog : Form
    {
        /// <summary>
        /// These strings must match the column Name values set in InitializeComponent, because the
        /// cells and headers are looked up by name.
        /// </summary>
        private string cname   = "c_name";
        private string ccode   = "c_code";
        private string cvalue  = "c_value";

        public FieldsManagerDialog()
        {
            InitializeComponent();
        }

        private void FieldsManagerDialog_Load(object sender, EventArgs e)
        {
            Language.LanguageCommonClass lcom = MainClass.lang.Common;
            Language.LanguageFieldClass  lfld = MainClass.lang.Fields;
            Text=lfld.DialogName;
            button_ok.Text     = lcom.OK;
            button_cancel.Text = lcom.Cancel;
            dgv_fields.Columns[cname].HeaderText    = lfld.CName;
            dgv_fields.Columns[ccode].HeaderText    = lfld.CCode;
            dgv_fields.Columns[cvalue].HeaderText   = lfld.CValue;

            string fpath = ConstantClass.FilePathsClass.FieldsUser;
            // If the file is missing, the grid starts empty and Read is never called.
            if(File.Exists(fpath))
            {
                Entities.FieldCollectionClass fCol = Entities.FieldXmlDataClass.Read();
                foreach(Entities.FieldClass item in fCol.Fields)
                {
                    int r=dgv_fields.Rows.Add();
                    dgv_fields.Rows[r].Cells[cname].Value = item.Name;
                    dgv_fields.Rows[r].Cells[ccode].Value = item.Code;
                    dgv_fields.Rows[r].Cells[cvalue].Value= item.Value;
                }
            }
        }

        private void button_add_Click(object sender, EventArgs e)
        {
            // Adds an empty row; AllowUserToAddRows is false, so this is the only way to grow the
            // grid.
            dgv_fields.Rows.Add();
        }

        private void button_delete_Click(object sender, EventArgs e)
        {
            // MultiSelect is off and selection is by cell, so at most one cell is selected and
            // only its row is removed; nothing happens when no cell is selected.
            if(dgv_fields.SelectedCells.Count>0)
            {
                int ind=dgv_fields.SelectedCells[0].RowIndex;
                dgv_fields.Rows.RemoveAt(ind);
            }
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            Entities.FieldCollectionClass fCol = new Entities.FieldCollectionClass();
            foreach(DataGridViewRow dgvr in dgv_fields.Rows)
            {
                object oname=dgvr.Cells[cname].Value;
                object ocode=dgvr.Cells[ccode].Value;
                object oval =dgvr.Cells[cvalue].Value;
                // A row is kept only when all three cells are non-null and non-empty; for example,
                // a row with a name and a code but an empty value is dropped without notice.
                if(oname!=null && ocode!=null && oval!=null && oname.ToString()!="" && ocode.ToString()!="" && oval.ToString()!="")
                {
                    fCol.Fields.Add(new Entities.FieldClass(oname,ocode,oval));
                }
            }
            // Only the rows that passed the check go into the collection handed to Write.
            Entities.FieldXmlDataClass.Write(fCol);
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Closes without calling Write, so any grid edits are discarded.
            Close();
        }

        #region Windows フォーム デザイナで生成されたコード
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dgv_fields;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_add;
        private System.Windows.Forms.Button button_delete;
        /// <summary>
        /// c_id is hidden and read-only, and no code here fills it.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn c_id;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_code;
        private System.Windows.Forms.DataGridViewTextBoxColumn c_value;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dgv_fields = new System.Windows.Forms.DataGridView();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_add = new System.Windows.Forms.Button();
            this.button_delete = new System.Windows.Forms.Button();
            this.c_id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_code = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.c_value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_fields)).BeginInit();
            this.SuspendLayout();
            // 
            // dgv_fields
            // 
            this.dgv_fields.AllowUserToAddRows = false;
            this.dgv_fields.AllowUserToDeleteRows = false;
            this.dgv_fields.AllowUserToResizeRows = false;
            this.dgv_fields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgv_fields.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_fields.ColumnHeadersHeight = 30;
            this.dgv_fields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgv_fields.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.c_id,
            this.c_name,
            this.c_code,
            this.c_value});
            this.dgv_fields.Location = new System.Drawing.Point(12, 42);
            this.dgv_fields.MultiSelect = false;
            this.dgv_fields.Name = "dgv_fields";
            this.dgv_fields.RowHeadersVisible = false;
            this.dgv_fields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_fields.Size = new System.Drawing.Size(320, 278);
            this.dgv_fields.TabIndex = 0;
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.Location = new System.Drawing.Point(257, 326);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 1;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(176, 326);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 2;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_add
            // 
            this.button_add.Image = global::SPDS.NET.Properties.Resources.add16;
            this.button_add.Location = new System.Drawing.Point(12, 12);
            this.button_add.Name = "button_add";
            this.button_add.Size = new System.Drawing.Size(24, 24);
            this.button_add.TabIndex = 3;
            this.button_add.UseVisualStyleBackColor = true;
            this.button_add.Click += new System.EventHandler(this.button_add_Click);
            // 
            // button_delete
            // 
            this.button_delete.Image = global::SPDS.NET.Properties.Resources.delete;
            this.button_delete.Location = new System.Drawing.Point(42, 12);
            this.button_delete.Name = "button_delete";
            this.button_delete.Size = new System.Drawing.Size(24, 24);
            this.button_delete.TabIndex = 4;
            this.button_delete.UseVisualStyleBackColor = true;
            this.button_delete.Click += new System.EventHandler(this.button_delete_Click);
            // 
            // c_id
            // 
            this.c_id.HeaderText = "c_id";
            this.c_id.Name = "c_id";
            this.c_id.ReadOnly = true;
            this.c_id.Visible = false;
            // 
            // c_name
            // 
            this.c_name.HeaderText = "c_name";
            this.c_name.Name = "c_name";
            // 
            // c_code
            // 
            this.c_code.HeaderText = "c_code";
            this.c_code.Name = "c_code";
            // 
            // c_value
            // 
            this.c_value.HeaderText = "c_value";
            this.c_value.Name = "c_value";
            // 
            // FieldsManagerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 361);
            this.Controls.Add(this.button_delete);
            this.Controls.Add(this.button_add);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.dgv_fields);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FieldsManagerDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FieldsManagerDialog";
            this.Load += new System.EventHandler(this.FieldsManagerDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_fields)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
