namespace SPDS.NET.UI
{
    partial class BasicNoteCreatorDialog
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.label_cat = new System.Windows.Forms.Label();
            this.label_name = new System.Windows.Forms.Label();
            this.cb_cat = new System.Windows.Forms.ComboBox();
            this.tb_name = new System.Windows.Forms.TextBox();
            this.pb_side_right = new System.Windows.Forms.PictureBox();
            this.pb_side_left = new System.Windows.Forms.PictureBox();
            this.pb_side_top = new System.Windows.Forms.PictureBox();
            this.pb_side_bottom = new System.Windows.Forms.PictureBox();
            this.label_side = new System.Windows.Forms.Label();
            this.rb_side_bottom = new System.Windows.Forms.RadioButton();
            this.rb_side_top = new System.Windows.Forms.RadioButton();
            this.rb_side_left = new System.Windows.Forms.RadioButton();
            this.rb_side_right = new System.Windows.Forms.RadioButton();
            this.label_point = new System.Windows.Forms.Label();
            this.cb_point = new System.Windows.Forms.ComboBox();
            this._btnHelp = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_right)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_left)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_bottom)).BeginInit();
            this.SuspendLayout();
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(425, 376);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 9;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(344, 376);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 8;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // label_cat
            // 
            this.label_cat.AutoSize = true;
            this.label_cat.Location = new System.Drawing.Point(12, 9);
            this.label_cat.Name = "label_cat";
            this.label_cat.Size = new System.Drawing.Size(50, 13);
            this.label_cat.TabIndex = 2;
            this.label_cat.Text = "label_cat";
            // 
            // label_name
            // 
            this.label_name.AutoSize = true;
            this.label_name.Location = new System.Drawing.Point(12, 58);
            this.label_name.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label_name.Name = "label_name";
            this.label_name.Size = new System.Drawing.Size(61, 13);
            this.label_name.TabIndex = 3;
            this.label_name.Text = "label_name";
            // 
            // cb_cat
            // 
            this.cb_cat.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cb_cat.FormattingEnabled = true;
            this.cb_cat.Location = new System.Drawing.Point(12, 25);
            this.cb_cat.Name = "cb_cat";
            this.cb_cat.Size = new System.Drawing.Size(488, 21);
            this.cb_cat.TabIndex = 0;
            // 
            // tb_name
            // 
            this.tb_name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tb_name.Location = new System.Drawing.Point(12, 74);
            this.tb_name.Name = "tb_name";
            this.tb_name.Size = new System.Drawing.Size(488, 20);
            this.tb_name.TabIndex = 1;
            // 
            // pb_side_right
            // 
            this.pb_side_right.Image = global::SPDS.NET.Properties.Resources.bn_side_right;
            this.pb_side_right.Location = new System.Drawing.Point(393, 122);
            this.pb_side_right.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.pb_side_right.Name = "pb_side_right";
            this.pb_side_right.Size = new System.Drawing.Size(107, 150);
            this.pb_side_right.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_side_right.TabIndex = 9;
            this.pb_side_right.TabStop = false;
            // 
            // pb_side_left
            // 
            this.pb_side_left.Image = global::SPDS.NET.Properties.Resources.bn_side_left;
            this.pb_side_left.Location = new System.Drawing.Point(139, 122);
            this.pb_side_left.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.pb_side_left.Name = "pb_side_left";
            this.pb_side_left.Size = new System.Drawing.Size(107, 150);
            this.pb_side_left.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_side_left.TabIndex = 8;
            this.pb_side_left.TabStop = false;
            // 
            // pb_side_top
            // 
            this.pb_side_top.Image = global::SPDS.NET.Properties.Resources.bn_side_topp;
            this.pb_side_top.Location = new System.Drawing.Point(266, 122);
            this.pb_side_top.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.pb_side_top.Name = "pb_side_top";
            this.pb_side_top.Size = new System.Drawing.Size(107, 150);
            this.pb_side_top.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_side_top.TabIndex = 7;
            this.pb_side_top.TabStop = false;
            // 
            // pb_side_bottom
            // 
            this.pb_side_bottom.Image = global::SPDS.NET.Properties.Resources.bn_side_bottom;
            this.pb_side_bottom.Location = new System.Drawing.Point(12, 122);
            this.pb_side_bottom.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.pb_side_bottom.Name = "pb_side_bottom";
            this.pb_side_bottom.Size = new System.Drawing.Size(107, 150);
            this.pb_side_bottom.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pb_side_bottom.TabIndex = 6;
            this.pb_side_bottom.TabStop = false;
            // 
            // label_side
            // 
            this.label_side.AutoSize = true;
            this.label_side.Location = new System.Drawing.Point(12, 106);
            this.label_side.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label_side.Name = "label_side";
            this.label_side.Size = new System.Drawing.Size(54, 13);
            this.label_side.TabIndex = 10;
            this.label_side.Text = "label_side";
            // 
            // rb_side_bottom
            // 
            this.rb_side_bottom.Location = new System.Drawing.Point(12, 278);
            this.rb_side_bottom.Name = "rb_side_bottom";
            this.rb_side_bottom.Size = new System.Drawing.Size(107, 20);
            this.rb_side_bottom.TabIndex = 2;
            this.rb_side_bottom.TabStop = true;
            this.rb_side_bottom.Text = "rb_side_bottom";
            this.rb_side_bottom.UseVisualStyleBackColor = true;
            this.rb_side_bottom.CheckedChanged += new System.EventHandler(this.rb_side_bottom_CheckedChanged);
            // 
            // rb_side_top
            // 
            this.rb_side_top.Location = new System.Drawing.Point(266, 278);
            this.rb_side_top.Name = "rb_side_top";
            this.rb_side_top.Size = new System.Drawing.Size(107, 20);
            this.rb_side_top.TabIndex = 4;
            this.rb_side_top.TabStop = true;
            this.rb_side_top.Text = "rb_side_top";
            this.rb_side_top.UseVisualStyleBackColor = true;
            this.rb_side_top.CheckedChanged += new System.EventHandler(this.rb_side_top_CheckedChanged);
            // 
            // rb_side_left
            // 
            this.rb_side_left.Location = new System.Drawing.Point(139, 278);
            this.rb_side_left.Name = "rb_side_left";
            this.rb_side_left.Size = new System.Drawing.Size(107, 20);
            this.rb_side_left.TabIndex = 3;
            this.rb_side_left.TabStop = true;
            this.rb_side_left.Text = "rb_side_left";
            this.rb_side_left.UseVisualStyleBackColor = true;
            this.rb_side_left.CheckedChanged += new System.EventHandler(this.rb_side_left_CheckedChanged);
            // 
            // rb_side_right
            // 
            this.rb_side_right.Location = new System.Drawing.Point(393, 278);
            this.rb_side_right.Name = "rb_side_right";
            this.rb_side_right.Size = new System.Drawing.Size(107, 20);
            this.rb_side_right.TabIndex = 5;
            this.rb_side_right.TabStop = true;
            this.rb_side_right.Text = "rb_side_right";
            this.rb_side_right.UseVisualStyleBackColor = true;
            this.rb_side_right.CheckedChanged += new System.EventHandler(this.rb_side_right_CheckedChanged);
            // 
            // label_point
            // 
            this.label_point.AutoSize = true;
            this.label_point.Location = new System.Drawing.Point(9, 310);
            this.label_point.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label_point.Name = "label_point";
            this.label_point.Size = new System.Drawing.Size(58, 13);
            this.label_point.TabIndex = 15;
            this.label_point.Text = "label_point";
            // 
            // cb_point
            // 
            this.cb_point.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_point.FormattingEnabled = true;
            this.cb_point.Location = new System.Drawing.Point(12, 326);
            this.cb_point.Name = "cb_point";
            this.cb_point.Size = new System.Drawing.Size(234, 21);
            this.cb_point.TabIndex = 6;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(12, 375);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 7;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(12, 365);
            this.label3.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(488, 2);
            this.label3.TabIndex = 16;
            // 
            // BasicNoteCreatorDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(512, 411);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this.cb_point);
            this.Controls.Add(this.label_point);
            this.Controls.Add(this.rb_side_right);
            this.Controls.Add(this.rb_side_left);
            this.Controls.Add(this.rb_side_top);
            this.Controls.Add(this.rb_side_bottom);
            this.Controls.Add(this.label_side);
            this.Controls.Add(this.pb_side_right);
            this.Controls.Add(this.pb_side_left);
            this.Controls.Add(this.pb_side_top);
            this.Controls.Add(this.pb_side_bottom);
            this.Controls.Add(this.tb_name);
            this.Controls.Add(this.cb_cat);
            this.Controls.Add(this.label_name);
            this.Controls.Add(this.label_cat);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "BasicNoteCreatorDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "BasicNoteCreatorDialog";
            this.Load += new System.EventHandler(this.BasicNoteCreatorDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_right)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_left)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pb_side_bottom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Label label_cat;
        private System.Windows.Forms.Label label_name;
        private System.Windows.Forms.ComboBox cb_cat;
        private System.Windows.Forms.TextBox tb_name;
        private System.Windows.Forms.PictureBox pb_side_bottom;
        private System.Windows.Forms.PictureBox pb_side_top;
        private System.Windows.Forms.PictureBox pb_side_left;
        private System.Windows.Forms.PictureBox pb_side_right;
        private System.Windows.Forms.Label label_side;
        private System.Windows.Forms.RadioButton rb_side_bottom;
        private System.Windows.Forms.RadioButton rb_side_top;
        private System.Windows.Forms.RadioButton rb_side_left;
        private System.Windows.Forms.RadioButton rb_side_right;
        private System.Windows.Forms.Label label_point;
        private System.Windows.Forms.ComboBox cb_point;
        private System.Windows.Forms.Button _btnHelp;
        private System.Windows.Forms.Label label3;
    }
}
