using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
    public partial class PropertyControl : UserControl
    {
        #region Windows Form Designer generated code

        public PropertyGrid pg_props;

        private IContainer components;

        private void InitializeComponent()
        {
            this.pg_props = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            //
            // pg_props
            //
            this.pg_props.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pg_props.LineColor = System.Drawing.SystemColors.ControlDark;
            this.pg_props.Location = new System.Drawing.Point(0, 0);
            this.pg_props.Name = "pg_props";
            this.pg_props.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.pg_props.Size = new System.Drawing.Size(300, 500);
            this.pg_props.TabIndex = 0;
            this.pg_props.ToolbarVisible = false;
            this.pg_props.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pg_props_PropertyValueChanged);
            //
            // PropertyControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pg_props);
            this.Name = "PropertyControl";
            this.Size = new System.Drawing.Size(300, 500);
            this.ResumeLayout(false);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


    }
}
