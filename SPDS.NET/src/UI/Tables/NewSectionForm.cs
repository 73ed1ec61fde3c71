/*
 * Asks for a new section name. OK is enabled only while the trimmed name is non-empty, and the
 * caller reads SectionName after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SPDS.NET.Language;

namespace SPDS.NET.UI.Tables;

public class NewSectionForm : Form
{
    private System.ComponentModel.IContainer components;
    private Label _lb_name;
    private TextBox txt_name;
    private Button _button_cancel;
    private Button _button_ok;

    public NewSectionForm()
    {
        InitializeComponent();
        var lang = MainClass.lang.TableSave;
        Text = lang.NewSectionForm;
        _lb_name.Text = lang.SectionName;
        _button_ok.Text = MainClass.lang.Common.OK;
        _button_cancel.Text = MainClass.lang.Common.Cancel;
        txt_name.Focus();
        // The check runs again on every idle pass. The handler is attached only while the form is
        // visible and is removed on hide and on disposal.
        EventHandler idle = (sender, args) =>
        {
            _button_ok.Enabled = !string.IsNullOrEmpty(SectionName.Trim());
        };
        VisibleChanged += (sender, args) =>
        {
            // Removing the handler first keeps it from being attached twice when the form is shown
            // repeatedly.
            Application.Idle -= idle;
            if (Visible && !IsDisposed)
                Application.Idle += idle;
        };
        Disposed += (sender, args) => Application.Idle -= idle;
    }

    /// <summary>
    /// Surrounding whitespace is dropped, so "  A  " yields "A".
    /// </summary>
    public string SectionName => txt_name.Text.Trim();

    private void button_ok_click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        _lb_name = new Label();
        txt_name = new TextBox();
        _button_cancel = new Button();
        _button_ok = new Button();
        SuspendLayout();

        _lb_name.Location = new Point(12, 19);
        _lb_name.Name = "_lb_name";
        _lb_name.Size = new Size(128, 13);
        _lb_name.TabIndex = 26;
        _lb_name.Text = "lb_name";

        txt_name.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        txt_name.Location = new Point(15, 35);
        txt_name.Name = "txt_name";
        txt_name.Size = new Size(299, 20);
        txt_name.TabIndex = 0;

        _button_cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _button_cancel.DialogResult = DialogResult.Cancel;
        _button_cancel.Location = new Point(239, 74);
        _button_cancel.Name = "_button_cancel";
        _button_cancel.Size = new Size(75, 23);
        _button_cancel.TabIndex = 2;
        _button_cancel.Text = "cancel";
        _button_cancel.UseVisualStyleBackColor = true;

        _button_ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        _button_ok.Location = new Point(158, 74);
        _button_ok.Name = "_button_ok";
        _button_ok.Size = new Size(75, 23);
        _button_ok.TabIndex = 1;
        _button_ok.Text = "ok";
        _button_ok.UseVisualStyleBackColor = true;
        _button_ok.Click += button_ok_click;

        AcceptButton = _button_ok;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = _button_cancel;
        ClientSize = new Size(331, 109);
        Controls.Add(_button_cancel);
        Controls.Add(_button_ok);
        Controls.Add(_lb_name);
        Controls.Add(txt_name);
        FormBorderStyle = FormBorderStyle.FixedToolWindow;
        Name = "NewSectionForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Новый раздел";
        ResumeLayout(false);
        PerformLayout();
    }
}
