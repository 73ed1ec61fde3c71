/*
 * Shows a resizable modal form where a multi-text leader's lines are edited as rows of a
 * one-column grid. It starts from a leader passed in, or from a new one holding a single localized
 * prompt line. Rows are added and removed only through the tool strip, since the grid forbids user
 * adds and deletes. OK replaces the leader's list with the non-empty cell values, while Cancel
 * leaves it as it was. The style button and F1 work as in the chain leader dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET.Properties;
using SPDS.NET.Styles;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.Leaders
{
    public class MultiTextLeaderCreateDialog : Form
    {
        private MultiTextLeaderClass _leader;
        /// <summary>
        /// Set when no leader was given; gates the style reassignment in _btnStyle_Click.
        /// </summary>
        private readonly bool _new;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button _btnStyle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button _button_cancel;
        private System.Windows.Forms.Button _button_ok;
        private System.Windows.Forms.ToolStrip ts_dig;
        private System.Windows.Forms.ToolStripButton add_line;
        private System.Windows.Forms.ToolStripButton delete_line;
        private System.Windows.Forms.DataGridView dgv_texts;
        private System.Windows.Forms.DataGridViewTextBoxColumn cd_name;
        private System.Windows.Forms.Button _btnHelp;
        public MultiTextLeaderCreateDialog(MultiTextLeaderClass leader = null)
        {
            InitializeComponent();
            _leader = leader;
            if (_leader == null)
            {
                _leader = new MultiTextLeaderClass();
                _leader.Texts.Add(MainClass.lang.PositionalLeader.EnterTextValue);
            }
            _new = leader == null;
            Init();
        }

        private void Init()
        {
            // Each text becomes one row of the single column, in list order.
            foreach (var text in _leader.Texts)
            {
                dgv_texts.Rows.Add(text);
            }
            dgv_texts.Focus();
        }

        public MultiTextLeaderClass Leader
        {
            get { return _leader; }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            this.Text = MainClass.lang.Props.MTextLeader;
            add_line.Text = MainClass.lang.Common.Add;
            delete_line.Text = MainClass.lang.Common.Delete;
            dgv_texts.Columns["cd_name"].HeaderText = MainClass.lang.Common.Text;
            _button_ok.Text = MainClass.lang.Common.OK;
            _button_cancel.Text = MainClass.lang.Common.Cancel;
        }

        private void _button_ok_Click(object sender, EventArgs e)
        {
            // Cells never edited hold null and are dropped before ToString; empty strings are
            // dropped after. For example, rows "A", null, "" and "B" yield ["A", "B"].
            var texts = dgv_texts.Rows.Cast<DataGridViewRow>().Where(row => row.Cells["cd_name"].Value != null).Select(row => row.Cells["cd_name"].Value.ToString()).Where(text => !string.IsNullOrEmpty(text)).ToList();
            // With no text left the dialog stays open and the leader is untouched, so an accepted
            // leader has at least one line.
            if (texts.Count == 0)
                return;
            // The leader's existing Texts collection is cleared and refilled in place rather than
            // swapped for the new list.
            _leader.Texts.Clear();
            foreach (var text in texts)
                _leader.Texts.Add(text);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void _button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void _btnStyle_Click(object sender, EventArgs e)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (var ts = doc.TransactionManager.StartTransaction())
            {
                var dialog = new StyleManagerDialog(doc, ts, _leader.Style);
                var dialogResult = Application.ShowModalDialog(dialog);
                // Only a new leader has its style reset to the document's default multi-text
                // leader style. A default-constructed style is used when the stored one is not a
                // MultiTextLeaderStyleClass.
                if (dialogResult == DialogResult.OK && _new)
                {
                    var id = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.MultiTextLeader);
                    _leader.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.MultiTextLeader, id) as MultiTextLeaderStyleClass ?? new MultiTextLeaderStyleClass());
                }
                ts.Commit();
            }
        }

        private void add_line_Click(object sender, EventArgs e)
        {
            // Rows.Add returns the new row's index. Selecting that row's only cell puts the cursor
            // there for typing.
            var i = dgv_texts.Rows.Add();
            dgv_texts.Rows[i].Selected = true;
            dgv_texts.Rows[i].Cells[0].Selected = true;
            dgv_texts.Focus();
        }

        private void delete_line_Click(object sender, EventArgs e)
        {
            // Uses the row of the selected cell. This button is disabled while no cell is
            // selected, because of dgv_texts_SelectionChanged.
            var index = dgv_texts.SelectedCells[0].RowIndex;
            // Row 0 is never removed, so the first line always stays. For example, with three rows
            // and the cursor in row 0, the click does nothing.
            if (index > 0)
            {
                dgv_texts.Rows.RemoveAt(index);
                dgv_texts.Focus();
            }
        }

        private void dgv_texts_SelectionChanged(object sender, EventArgs e)
        {
            // Keeps delete_line usable only while some cell is selected, which the delete handler
            // relies on.
            delete_line.Enabled = dgv_texts.SelectedCells.Count > 0;
        }

        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\StageConstructionLeader.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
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
            this._btnStyle = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this._button_cancel = new System.Windows.Forms.Button();
            this._button_ok = new System.Windows.Forms.Button();
            this.ts_dig = new System.Windows.Forms.ToolStrip();
            this.add_line = new System.Windows.Forms.ToolStripButton();
            this.delete_line = new System.Windows.Forms.ToolStripButton();
            this.dgv_texts = new System.Windows.Forms.DataGridView();
            this.cd_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._btnHelp = new System.Windows.Forms.Button();
            this.ts_dig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_texts)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnStyle
            // 
            this._btnStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnStyle.Image = Resources.Style_16l;
            this._btnStyle.Location = new System.Drawing.Point(9, 351);
            this._btnStyle.Name = "_btnStyle";
            this._btnStyle.Size = new System.Drawing.Size(24, 24);
            this._btnStyle.TabIndex = 1;
            this._btnStyle.UseVisualStyleBackColor = true;
            this._btnStyle.Click += new System.EventHandler(this._btnStyle_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(9, 339);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(566, 2);
            this.label3.TabIndex = 29;
            // 
            // _button_cancel
            // 
            this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._button_cancel.Location = new System.Drawing.Point(496, 351);
            this._button_cancel.Name = "_button_cancel";
            this._button_cancel.Size = new System.Drawing.Size(75, 23);
            this._button_cancel.TabIndex = 4;
            this._button_cancel.Text = "cancel";
            this._button_cancel.UseVisualStyleBackColor = true;
            this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
            // 
            // _button_ok
            // 
            this._button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._button_ok.Location = new System.Drawing.Point(415, 351);
            this._button_ok.Name = "_button_ok";
            this._button_ok.Size = new System.Drawing.Size(75, 23);
            this._button_ok.TabIndex = 3;
            this._button_ok.Text = "ok";
            this._button_ok.UseVisualStyleBackColor = true;
            this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
            // 
            // ts_dig
            // 
            this.ts_dig.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.ts_dig.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.add_line,
            this.delete_line});
            this.ts_dig.Location = new System.Drawing.Point(0, 0);
            this.ts_dig.Name = "ts_dig";
            this.ts_dig.Size = new System.Drawing.Size(583, 27);
            this.ts_dig.TabIndex = 31;
            this.ts_dig.Text = "toolStrip1";
            // 
            // add_line
            // 
            this.add_line.Image = Resources.add16;
            this.add_line.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.add_line.Name = "add_line";
            this.add_line.Size = new System.Drawing.Size(75, 24);
            this.add_line.Text = "add_line";
            this.add_line.Click += new System.EventHandler(this.add_line_Click);
            // 
            // delete_line
            // 
            this.delete_line.Image = Resources.delete;
            this.delete_line.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.delete_line.Name = "delete_line";
            this.delete_line.Size = new System.Drawing.Size(87, 24);
            this.delete_line.Text = "delete_line";
            this.delete_line.Click += new System.EventHandler(this.delete_line_Click);
            // 
            // dgv_texts
            // 
            this.dgv_texts.AllowUserToAddRows = false;
            this.dgv_texts.AllowUserToDeleteRows = false;
            this.dgv_texts.AllowUserToResizeRows = false;
            this.dgv_texts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgv_texts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_texts.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cd_name});
            this.dgv_texts.Location = new System.Drawing.Point(9, 28);
            this.dgv_texts.MultiSelect = false;
            this.dgv_texts.Name = "dgv_texts";
            this.dgv_texts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_texts.Size = new System.Drawing.Size(566, 302);
            this.dgv_texts.TabIndex = 0;
            this.dgv_texts.SelectionChanged += new System.EventHandler(this.dgv_texts_SelectionChanged);
            // 
            // cd_name
            // 
            this.cd_name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.cd_name.HeaderText = "cd_text";
            this.cd_name.Name = "cd_name";
            this.cd_name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(39, 351);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 2;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // MultiTextLeaderCreateDialog
            // 
            this.AcceptButton = this._button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._button_cancel;
            this.ClientSize = new System.Drawing.Size(583, 386);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this.dgv_texts);
            this.Controls.Add(this.ts_dig);
            this.Controls.Add(this._btnStyle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._button_cancel);
            this.Controls.Add(this._button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(300, 160);
            this.Name = "MultiTextLeaderCreateDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.Form_Load);
            this.ts_dig.ResumeLayout(false);
            this.ts_dig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_texts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
