using System;
using System.Drawing;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
    /// <summary>
    /// Builds the controls of the plain dialogs written without a designer file: rows of a label
    /// and a text box, and a bottom row of buttons.
    /// </summary>
    internal static class DialogLayout
    {
        internal const int RowHeight = 26;

        internal static Label Label(string name, int row, int width = 100) =>
            new Label { Name = name, Text = name, Location = new Point(9, 11 + row * RowHeight), Size = new Size(width, 13), TextAlign = ContentAlignment.TopRight };

        internal static TextBox TextBox(string name, int row, int left = 115, int width = 170) =>
            new TextBox { Name = name, Location = new Point(left, 8 + row * RowHeight), Size = new Size(width, 20), TabIndex = row, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

        internal static Button Button(string name, int left, int top, int width, Image image, EventHandler click)
        {
            var button = new Button { Name = name, Text = image == null ? name : null, Image = image, Location = new Point(left, top), Size = new Size(width, image == null ? 23 : 24), UseVisualStyleBackColor = true, Anchor = AnchorStyles.Bottom | (left < 100 ? AnchorStyles.Left : AnchorStyles.Right) };
            if (click != null) button.Click += click;
            return button;
        }

        /// <summary>
        /// Sets the form up as a fixed tool window sized to hold its controls, and adds them.
        /// </summary>
        internal static void Form(Form form, string name, params Control[] controls)
        {
            form.SuspendLayout();
            form.Name = name;
            form.Text = name;
            form.AutoScaleDimensions = new SizeF(6F, 13F);
            form.AutoScaleMode = AutoScaleMode.Font;
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            int right = 0, bottom = 0;
            foreach (var control in controls)
            {
                right = Math.Max(right, control.Right);
                bottom = Math.Max(bottom, control.Bottom);
            }
            form.ClientSize = new Size(right + 9, bottom + 9);
            form.Controls.AddRange(controls);
            form.ResumeLayout(false);
            form.PerformLayout();
        }
    }
}
