/*
 * Collects a category, a name, a side and an anchor point for a new basic note. The constructor
 * takes the existing BasicNotesClass items only to list their distinct categories in an editable
 * combo box, so the user can pick one or type a new one. Checking a side radio button refills the
 * point list with that side's two corners. OK then maps the side and the chosen index to a
 * SidePointTypeEnum. After the dialog returns OK, the caller reads Cat, StampName, Side and Point.
 */
using SPDS.NET.Entities;
using SPDS.NET.Language;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SPDS.NET.UI
{
    public partial class BasicNoteCreatorDialog : Form
    {
        private List<BasicNotesClass> bns = new List<BasicNotesClass>();
        internal string Cat;
        internal string StampName;
        internal SideTypeEnum Side;
        internal SidePointTypeEnum Point;
        /// <summary>
        /// Read when the dialog is constructed, so MainClass.lang must already be set. The side
        /// handlers take their point labels from it.
        /// </summary>
        readonly LanguageBasicInscriptionClass lang = MainClass.lang.BasicInscription;

        public BasicNoteCreatorDialog(List<BasicNotesClass> _bns)
        {
            InitializeComponent();
            bns = _bns;
        }

        private void BasicNoteCreatorDialog_Load(object sender, EventArgs e)
        {
            LanguageCommonClass c = MainClass.lang.Common;
            LanguageBasicInscriptionClass b = MainClass.lang.BasicInscription;
            Text = b.DialogName;
            label_cat.Text = b.Cat;
            label_name.Text = b.Name;
            label_side.Text = b.Side;
            label_point.Text = b.Point;
            rb_side_bottom.Text = b.Bottom;
            rb_side_top.Text = b.Top;
            rb_side_left.Text = b.Left;
            rb_side_right.Text = b.Right;
            button_ok.Text = c.OK;
            button_cancel.Text = c.Cancel;

            // Items.Contains checks each category against those already added, so every category
            // appears once.
            foreach (BasicNotesClass bn in bns)
            {
                if (!cb_cat.Items.Contains(bn.Category))
                    cb_cat.Items.Add(bn.Category);
            }

            // With no existing notes the category box stays empty, and the user must type a
            // category.
            if (cb_cat.Items.Count > 0)
            {
                cb_cat.SelectedIndex = 0;
                cb_cat.SelectAll();
            }

            // Checking this button fires its CheckedChanged handler, which sets Side and fills
            // cb_point. So when OK runs, Side is set and the point list has two items.
            rb_side_bottom.Checked = true;
        }

        /// <summary>
        /// Both the category and the name must be non-empty; otherwise a warning is shown and the
        /// dialog stays open. Only an empty string is rejected, so text made of spaces passes.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            //проверяем, чтобы имя категории и имя штампа не было пустым
            if (string.IsNullOrEmpty(cb_cat.Text))
            {
                MessageBox.Show(MainClass.lang.BasicInscription.CatNull,
                MainClass.lang.BasicInscription.DialogName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (tb_name.Text == "")
            {
                MessageBox.Show(MainClass.lang.BasicInscription.NameNull,
                    MainClass.lang.BasicInscription.DialogName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Cat = cb_cat.Text;
            StampName = tb_name.Text;
            // Index 0 and index 1 follow the order in which the side handler added its two
            // corners. For example, Side Left with the second item chosen gives index 1, which
            // maps to TopLeft.
            switch (Side)
            {
                case SideTypeEnum.Bottom:
                    Point = cb_point.SelectedIndex == 0
                        ? SidePointTypeEnum.BottomLeft
                        : SidePointTypeEnum.BottomRight;
                    break;
                case SideTypeEnum.Top:
                    Point = cb_point.SelectedIndex == 0
                        ? SidePointTypeEnum.TopLeft
                        : SidePointTypeEnum.TopRight;
                    break;
                case SideTypeEnum.Left:
                    Point = cb_point.SelectedIndex == 0
                        ? SidePointTypeEnum.BottomLeft
                        : SidePointTypeEnum.TopLeft;
                    break;
                case SideTypeEnum.Right:
                    Point = cb_point.SelectedIndex == 0
                        ? SidePointTypeEnum.BottomRight
                        : SidePointTypeEnum.TopRight;
                    break;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Each side handler replaces the point list with that side's two corners and selects the
        /// first one, keeping cb_point in step with Side.
        /// </summary>
        private void rb_side_bottom_CheckedChanged(object sender, EventArgs e)
        {
            Side = SideTypeEnum.Bottom;
            cb_point.Items.Clear();
            cb_point.Items.Add(lang.BottomLeft);
            cb_point.Items.Add(lang.BottomRight);
            cb_point.SelectedIndex = 0;
        }

        private void rb_side_top_CheckedChanged(object sender, EventArgs e)
        {
            Side = SideTypeEnum.Top;
            cb_point.Items.Clear();
            cb_point.Items.Add(lang.TopLeft);
            cb_point.Items.Add(lang.TopRight);
            cb_point.SelectedIndex = 0;
        }

        private void rb_side_left_CheckedChanged(object sender, EventArgs e)
        {
            Side = SideTypeEnum.Left;
            cb_point.Items.Clear();
            cb_point.Items.Add(lang.BottomLeft);
            cb_point.Items.Add(lang.TopLeft);
            cb_point.SelectedIndex = 0;
        }

        private void rb_side_right_CheckedChanged(object sender, EventArgs e)
        {
            Side = SideTypeEnum.Right;
            cb_point.Items.Clear();
            cb_point.Items.Add(lang.BottomRight);
            cb_point.Items.Add(lang.TopRight);
            cb_point.SelectedIndex = 0;
        }

        private void ShowHelp()
        {
            // The help topic here is fixed, whichever side or category is chosen.
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\BasicInscription.htm");
        }

        /// <summary>
        /// F1 is caught before the focused control sees it. Returning true marks the key as
        /// handled.
        /// </summary>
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
    }
}
