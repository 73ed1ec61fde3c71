/*
 * Lets the user edit one DeadJointSymbolsClass instance, held in DJS, through a fixed-layout form.
 * The private updatedata copies every DJS field into the controls: positions, images, glyph
 * captions and text boxes. Buttons and context-menu picks change a DJS field and then call
 * updatedata to redraw. Each text box writes its value into DJS on every TextChanged. On OK,
 * readdata copies the text boxes once more and the dialog closes with DialogResult.OK.
 * DeadJointDialog_Load redraws again and then sizes the form and hides controls according to
 * DJS.ObjectType.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using SPDS.NET.Entities;

using SPDS;

namespace SPDS.NET.UI
{
    public partial class DeadJointDialog : Form
    {
        /// <summary>
        /// Backing field for DJS, which is replaced in the constructor. The setter does not redraw,
        /// so an assigned value appears only at the next updatedata, which runs in the Load handler
        /// or after any click.
        /// </summary>
        private DeadJointSymbolsClass p_djs = new DeadJointSymbolsClass();
        public DeadJointSymbolsClass DJS
        {
            set { p_djs = value; }
            get { return p_djs; }
        }
        /// <summary>
        /// Only the constructor reads DJ, passing it to the DeadJointSymbolsClass constructor. No
        /// handler in this form reads or writes it afterwards.
        /// </summary>
        private DeadJointClass p_dj = new DeadJointClass();
        public DeadJointClass DJ
        {
            set { p_dj = value; }
            get { return p_dj; }
        }

        public DeadJointDialog()
        {
            InitializeComponent();
            // DJS is rebuilt from the default DJ created by the field initialiser, before the form
            // is shown. A caller who wants different data must assign DJS after construction, and
            // that data is shown when the form loads.
            DJS = new DeadJointSymbolsClass(DJ);
            updatedata();
        }

        /// <summary>
        /// A one-way refresh from DJS into the controls. None of the switches has a default branch,
        /// so a code outside the listed cases leaves that control's previous image or caption in
        /// place instead of clearing it.
        /// </summary>
        private void updatedata()
        {

            int AdjAssemb;
            // Packs two flags into one switch key: Circulation in the units digit and
            // AssemblyJoint in the tens. For example, Circulation 1 and AssemblyJoint 1 give 11,
            // which selects NodeAonCon and AssemblyOn. Any value other than 0 or 1 makes a key
            // that no case matches, for example Circulation 2 with AssemblyJoint 0 gives 2.
            AdjAssemb = DJS.Circulation + DJS.AssemblyJoint * 10;

            // The two sides differ by a 39 px vertical shift. The external row moves from y 25 to
            // 64 inside panel2, crossing the black line label2 at y 60. The name box moves from y
            // 141 to 180 on the form, crossing label_line3 at y 169. So the same controls appear
            // above or below the reference line.
            if (DJS.IsExternalSide)
            {
                tb_gostname_external.Location = new System.Drawing.Point(173, 141);
                panel_external.Location = new System.Drawing.Point(0, 25);
                button_side.Text = "Внешняя";
            }
            else
            {
                tb_gostname_external.Location = new System.Drawing.Point(173, 180);
                panel_external.Location = new System.Drawing.Point(0, 64);
                button_side.Text = "Внутренняя";
            }

            switch (AdjAssemb)
            {
                case 0:
                    {
                        button_circulation.Image = SPDS.NET.Properties.Resources.NodeAoffCoff;
                        button_assemblyjoint.Image = SPDS.NET.Properties.Resources.AssemblyOff;
                        break;
                    }
                case 1:
                    {
                        button_circulation.Image = SPDS.NET.Properties.Resources.NodeAoffCon;
                        button_assemblyjoint.Image = SPDS.NET.Properties.Resources.AssemblyOff;
                        break;
                    }
                case 10:
                    {
                        button_circulation.Image = SPDS.NET.Properties.Resources.NodeAonCoff;
                        button_assemblyjoint.Image = SPDS.NET.Properties.Resources.AssemblyOn;
                        break;
                    }
                case 11:
                    {
                        button_circulation.Image = SPDS.NET.Properties.Resources.NodeAonCon;
                        button_assemblyjoint.Image = SPDS.NET.Properties.Resources.AssemblyOn;
                        break;
                    }
            }
            // Codes 0–7 are the positions of arr1..arr8 in cms_arrows, because
            // cms_arrows_ItemClicked stores the clicked item's index. The images here must stay in
            // that menu order.
            switch (DJS.ArrowType)
            {
                case 0:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowNone;
                        break;
                    }
                case 1:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowHalf;
                        break;
                    }
                case 2:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowDot;
                        break;
                    }
                case 3:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowNotch;
                        break;
                    }
                case 4:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowAngle;
                        break;
                    }
                case 5:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowClosedFill;
                        break;
                    }
                case 6:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowOpen;
                        break;
                    }
                case 7:
                    {
                        button_arrow.Image = SPDS.NET.Properties.Resources.ArrowClosed;
                        break;
                    }
            }
            // Code 0 clears the caption. Codes 1 and 2 use the same strings as the second and
            // third items of cms_jointkind, drawn in the button's GOST Common font.
            switch (DJS.JointKind)
            {
                case 0:
                    {
                        button_jointkind_external.Text = "";
                        break;
                    }
                case 1:
                    {
                        button_jointkind_external.Text = "\uE952";
                        break;
                    }
                case 2:
                    {
                        button_jointkind_external.Text = "\uE953";
                        break;
                    }
            }
            // Codes follow the item order of cms_sibsign_external: the none item first, then three
            // glyphs. The internal switch below uses the same mapping with cms_subsign_internal.
            switch (DJS.SubSignExternal)
            {
                case 0:
                    {
                        button_subsign_external.Text = "";
                        break;
                    }
                case 1:
                    {
                        button_subsign_external.Text = "\uE943";
                        break;
                    }
                case 2:
                    {
                        button_subsign_external.Text = "\uE945";
                        break;
                    }
                case 3:
                    {
                        button_subsign_external.Text = "\uE944";
                        break;
                    }
            }
            switch (DJS.SubSignInternal)
            {
                case 0:
                    {
                        button_subsign_internal.Text = "";
                        break;
                    }
                case 1:
                    {
                        button_subsign_internal.Text = "\uE943";
                        break;
                    }
                case 2:
                    {
                        button_subsign_internal.Text = "\uE945";
                        break;
                    }
                case 3:
                    {
                        button_subsign_internal.Text = "\uE944";
                        break;
                    }
            }
            // Code 0 removes the image. Codes 1–3 reuse the images of the second to fourth items
            // of the matching roughness menu, so menu order and this switch must agree.
            switch (DJS.RoughExternal)
            {
                case 0:
                    {
                        button_roughtype_external.Image = null;
                        break;
                    }
                case 1:
                    {
                        button_roughtype_external.Image = SPDS.NET.Properties.Resources.RoughnessSimple;
                        break;
                    }
                case 2:
                    {
                        button_roughtype_external.Image = SPDS.NET.Properties.Resources.RoughnessDeleteLayer;
                        break;
                    }
                case 3:
                    {
                        button_roughtype_external.Image = SPDS.NET.Properties.Resources.RoughnessSaveLayer;
                        break;
                    }
            }
            switch (DJS.RoughInternal)
            {
                case 0:
                    {
                        button_roughtype_internal.Image = null;
                        break;
                    }
                case 1:
                    {
                        button_roughtype_internal.Image = SPDS.NET.Properties.Resources.RoughnessSimple;
                        break;
                    }
                case 2:
                    {
                        button_roughtype_internal.Image = SPDS.NET.Properties.Resources.RoughnessDeleteLayer;
                        break;
                    }
                case 3:
                    {
                        button_roughtype_internal.Image = SPDS.NET.Properties.Resources.RoughnessSaveLayer;
                        break;
                    }
            }

            // Setting a box's Text to a different value raises its TextChanged handler, which
            // writes the same string back into DJS. Refreshing therefore also runs those property
            // setters.
            tb_count.Text = DJS.CountText;
            tb_index.Text = DJS.IndexText;
            tb_category.Text = DJS.CategoryText;
            tb_gostname_external.Text = DJS.GostNameText;
            tb_designation_external.Text = DJS.DesignationText;
            tb_method_external.Text = DJS.MethodText;
            tb_cathetlen_external.Text = DJS.CatLenText;
            tb_jointlen_external.Text = DJS.JointLenText;
            tb_jointstep_external.Text = DJS.JointStepText;
            tb_roughtext_external.Text = DJS.RoughTextExternal;
            tb_roughtext_internal.Text = DJS.RoughTextInternal;


        }
        /// <summary>
        /// Copies all eleven text boxes into DJS. The TextChanged handlers normally already hold
        /// these values, so this pass only repeats them just before the dialog closes with OK.
        /// </summary>
        private void readdata()
        {
            DJS.CountText = tb_count.Text;
            DJS.IndexText = tb_index.Text;
            DJS.CategoryText = tb_category.Text;
            DJS.GostNameText = tb_gostname_external.Text;
            DJS.DesignationText = tb_designation_external.Text;
            DJS.MethodText = tb_method_external.Text;
            DJS.CatLenText = tb_cathetlen_external.Text;
            DJS.JointLenText = tb_jointlen_external.Text;
            DJS.JointStepText = tb_jointstep_external.Text;
            DJS.RoughTextExternal = tb_roughtext_external.Text;
            DJS.RoughTextInternal = tb_roughtext_internal.Text;
        }
        
        #region Кнопки

        private void button_clear_Click(object sender, EventArgs e)
        {
            // DJS resets itself through its own method, and the redraw then rewrites every
            // control, including the text boxes.
            DJS.Clear();
            updatedata();
        }
        private void button_ok_Click(object sender, EventArgs e)
        {
            // The text is copied before the result is set, so a caller reading DJS after
            // ShowDialog returns OK sees the final text.
            readdata();

            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// Cancel does not restore DJS. Clicks and typing have already been written to it, so only
        /// the dialog result tells the caller whether to use it.
        /// </summary>
        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
        private void button_side_Click(object sender, EventArgs e)
        {
            // The redraw after the side change is what moves panel_external and the name box to
            // the other side of the line.
            DJS.ChangeSide();
            updatedata();
        }
        private void button_arrow_Click(object sender, EventArgs e)
        {
            // The offset of -40 places the menu 40 px left of the button. That equals the fixed 40
            // px width of cms_arrows and cms_jointkind, so those menus sit directly beside the
            // button. Focus sends keyboard input to the open menu.
            cms_arrows.Show(button_arrow, -40, 0);
            cms_arrows.Focus();
        }
        private void button_circulation_Click(object sender, EventArgs e)
        {
            // DJS changes the flag, then updatedata recomputes the packed units-and-tens key and
            // swaps both button images.
            DJS.ChangeCirculation();
            updatedata();
        }
        private void button_assemblyjoint_Click(object sender, EventArgs e)
        {
            DJS.ChangeAssemblyJoint();
            updatedata();
        }
        private void button_jointkind_external_Click(object sender, EventArgs e)
        {
            cms_jointkind.Show(button_jointkind_external, -40, 0);
            cms_jointkind.Focus();
        }
        private void button_subsign_external_Click(object sender, EventArgs e)
        {
            cms_sibsign_external.Show(button_subsign_external, -40, 0);
            cms_sibsign_external.Focus();
        }
        private void button_subsign_internal_Click(object sender, EventArgs e)
        {
            cms_subsign_internal.Show(button_subsign_internal, -40, 0);
            cms_subsign_internal.Focus();
        }
        private void button_roughtype_external_Click(object sender, EventArgs e)
        {
            cms_rough_external.Show(button_roughtype_external, -40, 0);
            cms_rough_external.Focus();
        }
        private void button_roughtype_internal_Click(object sender, EventArgs e)
        {
            cms_rougn_internal.Show(button_roughtype_internal, -40, 0);
            cms_rougn_internal.Focus();
        }
        #endregion
        #region Контектстное меню
        private void cms_arrows_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The clicked item's zero-based position becomes the stored code. For example, picking
            // arr3 stores 2, which updatedata maps back to ArrowDot. Reordering the menu items
            // changes the meaning of every code.
            DJS.ArrowType = cms_arrows.Items.IndexOf(e.ClickedItem);
            updatedata();
        }
        private void cms_jointkind_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Picking the first item, the none entry, stores 0, which clears the button caption in
            // updatedata.
            DJS.JointKind = cms_jointkind.Items.IndexOf(e.ClickedItem);
            updatedata();
        }
        private void cms_sibsign_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DJS.SubSignExternal = cms_sibsign_external.Items.IndexOf(e.ClickedItem);
            updatedata();
        }
        private void cms_subsign_internal_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DJS.SubSignInternal = cms_subsign_internal.Items.IndexOf(e.ClickedItem);
            updatedata();
        }
        private void cms_rough_external_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The first, image-less item stores 0, so updatedata sets this button's image to null.
            DJS.RoughExternal = cms_rough_external.Items.IndexOf(e.ClickedItem);
            updatedata();
        }
        private void cms_rougn_internal_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DJS.RoughInternal = cms_rougn_internal.Items.IndexOf(e.ClickedItem);
            updatedata();
        }
        #endregion
        #region TextChanged
        private void tb_count_TextChanged(object sender, EventArgs e)
        {
            // Each handler below copies its box into DJS on every keystroke, so DJS stays current
            // while the dialog is open.
            DJS.CountText = tb_count.Text;
        }
        private void tb_index_TextChanged(object sender, EventArgs e)
        {
            DJS.IndexText = tb_index.Text;
        }
        private void tb_category_TextChanged(object sender, EventArgs e)
        {
            DJS.CategoryText = tb_category.Text;
        }
        private void tb_gostname_external_TextChanged(object sender, EventArgs e)
        {
            DJS.GostNameText = tb_gostname_external.Text;
        }
        private void tb_designation_external_TextChanged(object sender, EventArgs e)
        {
            DJS.DesignationText = tb_designation_external.Text;
        }
        private void tb_method_external_TextChanged(object sender, EventArgs e)
        {
            DJS.MethodText = tb_method_external.Text;
        }
        private void tb_cathetlen_external_TextChanged(object sender, EventArgs e)
        {
            DJS.CatLenText = tb_cathetlen_external.Text;
        }
        private void tb_jointlen_external_TextChanged(object sender, EventArgs e)
        {
            DJS.JointLenText = tb_jointlen_external.Text;
        }
        private void tb_jointstep_external_TextChanged(object sender, EventArgs e)
        {
            DJS.JointStepText = tb_jointstep_external.Text;
        }
        private void tb_roughtext_external_TextChanged(object sender, EventArgs e)
        {
            DJS.RoughTextExternal = tb_roughtext_external.Text;
        }
        private void tb_roughtext_internal_TextChanged(object sender, EventArgs e)
        {
            DJS.RoughTextInternal = tb_roughtext_internal.Text;
        }
        #endregion




        /// <summary>
        /// Runs once when the form loads. It refreshes the controls from DJS because the constructor's
        /// refresh ran before the caller could replace DJS.
        /// </summary>
        private void DeadJointDialog_Load(object sender, EventArgs e)
        {
            updatedata();
            if (DJS.IsExternalSide)
            {
                button_side.Text = "Внешняя";
            }
            else
            {
                button_side.Text = "Внутренняя";
            }


            // Type 0 shows the full 817 px form with panel2. Other types shrink the form to 325 px
            // and hide panel2. The rightward shift of 246 px is half of the 492 px width change
            // (817 − 325), which keeps the form's horizontal centre where it was placed.
            if (DJS.ObjectType == 0)
            {
                this.Size = new System.Drawing.Size(817, 402);
                panel2.Visible = true;
            }
            else
            {
                this.Size = new System.Drawing.Size(325, 402);
                Location = new System.Drawing.Point(Location.X + 246, Location.Y);                panel2.Visible = false;
            }

            // The assembly-joint button is only offered for type 0. Its flag still takes part in
            // the packed key that picks the circulation image.
            if (DJS.ObjectType != 0)
            {
                button_assemblyjoint.Visible = false;
            }

            // Types outside 0–5 match no case and keep the Line image set in the designer.
            switch (DJS.ObjectType)
            {
                case 0:
                    {
                        pb_2.Image = SPDS.NET.Properties.Resources.Line;
                        break;
                    }
                case 1:
                    {
                        pb_2.Image = SPDS.NET.Properties.Resources.LineSolder;
                        break;
                    }
                case 2:
                    {
                        pb_2.Image = SPDS.NET.Properties.Resources.LineGlue;
                        break;
                    }
                case 3:
                    {
                        pb_2.Image = SPDS.NET.Properties.Resources.LineStitch;
                        break;
                    }
                case 4:
                    {
                        pb_2.Image = SPDS.NET.Properties.Resources.LineBracketsOverlap;
                        break;
                    }
                case 5:
                    {
                        pb_2.Image = SPDS.NET.Properties.Resources.LineBracketsCorner;
                        break;
                    }

            }
        }
    }
}
