/*
 * Drives a modal WinForms dialog inside AutoCAD that edits the leader symbol of a non-detachable
 * joint. The constructor wraps the target DeadJointClass in a DeadJointSymbolsClass working copy
 * (DJS). Every button, menu and text box writes into DJS, and updatedata then redraws icons,
 * enabled states and texts from it. Form_Load localizes captions, records the home positions of
 * the movable controls, adapts the layout to DJS.ObjectType and calls updatedata for the first
 * time. Only button_ok_Click, after readdata and validation, copies DJS back into the wrapped
 * object through TransferData; cancelling skips that copy, while the style button acts on the
 * wrapped object directly.
 */
using System;
using System.Windows.Forms;
using SPDS.NET.Entities;
using SPDS.NET.Language;
using SPDS.NET.Properties;
using SPDS.NET.Styles;

//Autocad
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;

namespace SPDS.NET.UI.Joints
{
    public partial class DeadJointDialog : Form
    {
        /// <summary>
        /// dj may be null; new_class is what finally decides whether the style button treats the
        /// joint as a new one.
        /// </summary>
        public DeadJointDialog(DeadJointClass dj, bool new_class)
        {
            InitializeComponent();
            // A null argument is replaced by a fresh DeadJointClass, so _dj, DJ and DJS always
            // have a target.
            _dj = dj ?? new DeadJointClass();
            _new = dj == null;
            // DJS is the editable state the controls bind to; _dj only receives its values through
            // DJS.TransferData when OK succeeds.
            DJS = new DeadJointSymbolsClass(_dj);
            _new = new_class;
        }

        /// <summary>
        /// Pushes the whole DJS state into the controls and is called after every state change, so
        /// control appearance is never updated piecemeal elsewhere. It relies on the _pt_*
        /// positions captured in Form_Load, which means it must not run before that method has
        /// stored them.
        /// </summary>
        private void updatedata()
        {
            // Packs the two flags into one switch key as units and tens. For example, Circulation
            // 1 with AssemblyJoint 0 gives 1, which selects NodeAoffCon and AssemblyOff. Any other
            // combination matches no case and leaves both images as they were.
            int cal= DJS.Circulation + DJS.AssemblyJoint * 10;
            if (DJS.IsExternalSide)
            {
                // The external-side layout puts the GOST name box and the external parameter panel
                // back at their designer positions.
                tb_gostname_external.Location = _pt_gostname_external;
                panel_external.Location = _pt_panel_external;

                button_side_ext.Checked = true;
            }
            else
            {
                // The internal-side layout moves the visible GOST box and panel onto the spots of
                // the hidden internal placeholders (tb_gostname_internal, panel_internal), so the
                // controls themselves are reused rather than swapped.
                tb_gostname_external.Location = _pt_gostname_internal;
                panel_external .Location = _pt_panel_internal;
              
                // Setting Checked in code does not raise Click, so this sync does not re-enter
                // button_side_Click.
                button_side_int.Checked = true;
            }

            switch (cal)
            {
                case 0: 
                    button_circulation.Image = Resources.NodeAoffCoff;
                    button_assemblyjoint.Image = Resources.AssemblyOff;
                    break;
                case 1: 
                    button_circulation.Image = Resources.NodeAoffCon;
                    button_assemblyjoint.Image = Resources.AssemblyOff;
                    break;
                case 10: 
                    button_circulation.Image = Resources.NodeAonCoff;
                    button_assemblyjoint.Image = Resources.AssemblyOn;
                    break;
                case 11:
                      button_circulation.Image = Resources.NodeAonCon;
                      button_assemblyjoint.Image = Resources.AssemblyOn;
                    break;
            }

            // Each ArrowType value is the index of the matching item in cms_arrows, because
            // cms_arrows_ItemClicked stores IndexOf. Reordering that menu changes the meaning of
            // stored values.
            switch (DJS.ArrowType)
            {
                case 0:
                    button_arrow.Image = Resources.ArrowNone;
                    break;
                case 1:
                    button_arrow.Image = Resources.ArrowHalf;
                    break;
                case 2:
                    button_arrow.Image = Resources.ArrowDot;
                    break;
                case 3:
                    button_arrow.Image = Resources.ArrowNotch;
                    break;
                case 4:
                    button_arrow.Image = Resources.ArrowAngle;
                    break;
                case 5:
                    button_arrow.Image = Resources.ArrowClosedFill;
                    break;
                case 6:
                    button_arrow.Image = Resources.ArrowOpen;
                    break;
                case 7:
                    button_arrow.Image = Resources.ArrowClosed;
                    break;
            }

            // Index 0 is the blank first item of cms_jointkind and means no arrangement; the step
            // field is enabled only for the two arrangement kinds.
            switch (DJS.JointKind)
            {
                case 0:
                    button_jointkind_external.Image = null;
                    tb_jointstep_external.Enabled = false;
                    break;
                case 1:
                    button_jointkind_external.Image = Resources.DJ_slash;
                    tb_jointstep_external.Enabled = true;
                    break;
                case 2:
                    button_jointkind_external.Image = Resources.DJ_z;
                    tb_jointstep_external.Enabled = true;
                    break;
            }

            // As with the other menus, 0 is the blank first item; 1 to 3 follow the order of
            // cms_sibsign_external.
            switch (DJS.SubSignExternal)
            {
                case 0:
                    button_subsign_external.Image = null;
                    break;
                case 1:
                    button_subsign_external.Image = Resources.DJ_CutEnforcement;
                    break;
                case 2:
                    button_subsign_external.Image = Resources.DJ_NoClosedContour;
                    break;
                case 3:
                    button_subsign_external.Image = Resources.DJ_SmoothTransition;
                    break;
            }

            // The internal sub-sign uses the "_down" variants of the images for cut enforcement
            // and smooth transition, but the same image for the no-closed-contour sign.
            switch (DJS.SubSignInternal)
            {
                case 0:
                    button_subsign_internal.Image = null;
                    break;
                case 1:
                    button_subsign_internal.Image = Resources.DJ_CutEnforcement_down;
                    break;
                case 2:
                    button_subsign_internal.Image = Resources.DJ_NoClosedContour;
                    break;
                case 3:
                    button_subsign_internal.Image = Resources.DJ_SmoothTransition_down;
                    break;
            }

            // The roughness value box is enabled only when a roughness type (1 to 3) is chosen; 0
            // clears the icon and disables it.
            switch (DJS.RoughExternal)
            {
                case 0:
                    button_roughtype_external.Image = null;
                    tb_roughtext_external.Enabled = false;
                    break;
                case 1:
                    button_roughtype_external.Image = Resources.RoughnessSimple;
                    tb_roughtext_external.Enabled = true;
                    break;
                case 2:
                    button_roughtype_external.Image = Resources.RoughnessDeleteLayer;
                    tb_roughtext_external.Enabled = true;
                    break;
                case 3:
                    button_roughtype_external.Image = Resources.RoughnessSaveLayer;
                    tb_roughtext_external.Enabled = true;
                    break;
            }

            switch (DJS.RoughInternal)
            {
                case 0:
                    button_roughtype_internal.Image = null;
                    tb_roughtext_internal.Enabled = false;
                    break;
                case 1:
                    button_roughtype_internal.Image = Resources.RoughnessSimple2;
                    tb_roughtext_internal.Enabled = true;
                    break;
                case 2:
                    button_roughtype_internal.Image = Resources.RoughnessDeleteLayer2;
                    tb_roughtext_internal.Enabled = true;
                    break;
                case 3:
                    button_roughtype_internal.Image = Resources.RoughnessSaveLayer2;
                    tb_roughtext_internal.Enabled = true;
                    break;
            }

            // Each of these assignments raises the box's TextChanged handler, which writes the
            // same value straight back into DJS, so the echo changes nothing.
            tb_count.Text = DJS.CountText;
            tb_index.Text = DJS.IndexText;
            tb_category.Text = DJS.CategoryText;
            tb_gostname_external.Text = DJS.GostNameText;
            cb_designation_external.Text = DJS.DesignationText;
            tb_method_external.Text = DJS.MethodText;
            tb_jointlen_external.Text = DJS.JointLenText;
            tb_jointstep_external.Text = DJS.JointStepText;
            tb_roughtext_external.Text = DJS.RoughTextExternal;
            tb_roughtext_internal.Text = DJS.RoughTextInternal;

            tb_cathetlen_external.Text = DJS.CatLenText;
            tb_cathetlen_external.Enabled = DJS.Cathet;
            // The button's look and its Tag both encode the cathet flag, and readdata recovers the
            // flag from the Tag (1 means on).
            button_cathet_external.BackgroundImage = DJS.Cathet ? Resources.Catet32 : Resources.Catet32Off;
            button_cathet_external.Tag = DJS.Cathet? 1 : 0;
        }

        /// <summary>
        /// Copies every editable field from the controls into DJS. The TextChanged handlers already
        /// do this per keystroke, but this pass guarantees DJS matches the screen before OK
        /// validates it.
        /// </summary>
        private void readdata()
        {
            DJS.CountText = tb_count.Text;
            DJS.IndexText = tb_index.Text;
            DJS.CategoryText = tb_category.Text;
            DJS.GostNameText = tb_gostname_external.Text;
            DJS.DesignationText = cb_designation_external.Text;
            DJS.MethodText = tb_method_external.Text;
            DJS.CatLenText = tb_cathetlen_external.Text;
            // A Tag that is missing or not an int counts as cathet off.
            DJS.Cathet = (button_cathet_external.Tag is int) ? ((int)button_cathet_external.Tag == 1) : false;
            DJS.JointLenText = tb_jointlen_external.Text;
            DJS.JointStepText = tb_jointstep_external.Text;
            DJS.RoughTextExternal = tb_roughtext_external.Text;
            DJS.RoughTextInternal = tb_roughtext_internal.Text;

        }
        /// <summary>
        /// Resets the working copy and redraws; the wrapped DeadJointClass is not touched until OK.
        /// </summary>
        private void button_clear_Click(object sender, EventArgs e)
        {
            DJS.Clear();
            updatedata();
        }

        /// <summary>
        /// Checks run in a fixed order: cathet length (only when the cathet is on), then leader
        /// number, then GOST name. The first failing check shows an error, focuses its field and
        /// returns with the dialog still open.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            readdata();

            //Проверка на наличие всех необходимых параметров
            if (DJS.Cathet == true && string.IsNullOrEmpty(DJS.CatLenText))
            {
                MessageBox.Show("Не заполнен размер катета", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tb_cathetlen_external.Focus();
                return;
            }
            if (string.IsNullOrEmpty(DJS.IndexText))
            {
                MessageBox.Show("Не заполнен номер выноски", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tb_index.Focus();
                return;
            }

            if (string.IsNullOrEmpty(DJS.GostNameText))
            {
                MessageBox.Show("Не заполнен номер ГОСТа", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                tb_gostname_external.Focus();
                return;
            }

            // Only a fully validated DJS is transferred into _dj; after that the caller sees
            // DialogResult.OK.
            DJS.TransferData(_dj);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #region events

        /// <summary>
        /// Both radio buttons share this handler. A radio button with AutoCheck sets Checked before
        /// Click fires, so button_side_ext.Checked already tells which side was picked.
        /// </summary>
        private void button_side_Click(object sender, EventArgs e)
        {
            DJS.SetExternalSide(button_side_ext.Checked); 
            updatedata();
        }

        private void button_arrow_Click(object sender, EventArgs e)
        {
            // Opens the menu just below the button's bottom-left corner; the choice arrives in
            // cms_arrows_ItemClicked.
            cms_arrows.Show(button_arrow, 0, button_arrow.Height);
            cms_arrows.Focus();
        }

        private void button_circulation_Click(object sender, EventArgs e)
        {
            // The state object toggles the flag, and updatedata recomputes the combined
            // circulation/assembly icon.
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
            cms_jointkind.Show(button_jointkind_external, 0, button_jointkind_external.Height);
            cms_jointkind.Focus();
        }

        private void button_subsign_external_Click(object sender, EventArgs e)
        {
            cms_sibsign_external.Show(button_subsign_external, 0, button_subsign_external.Height);
            cms_sibsign_external.Focus();
        }

        private void button_subsign_internal_Click(object sender, EventArgs e)
        {
            cms_subsign_internal.Show(button_subsign_internal, 0, button_subsign_internal.Height);
            cms_subsign_internal.Focus();
        }

        private void button_roughtype_external_Click(object sender, EventArgs e)
        {
            cms_rough_external.Show(button_roughtype_external, 0, button_roughtype_external.Height);
            cms_rough_external.Focus();
        }

        private void button_roughtype_internal_Click(object sender, EventArgs e)
        {
            cms_rougn_internal.Show(button_roughtype_internal, 0, button_roughtype_internal.Height);
            cms_rougn_internal.Focus();
        }

        private void button_cathet_external_Click(object sender, EventArgs e)
        {
            // Toggles the cathet flag in DJS; updatedata then enables or disables the length box
            // and updates the button image and Tag.
            DJS.ChangeCathet();
            updatedata();
        }

        private void cms_arrows_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Stores the clicked item's position in the menu, so the position is the stored code
            // (for example, the fourth item, "Resection", gives 3).
            DJS.ArrowType = cms_arrows.Items.IndexOf(e.ClickedItem);
            updatedata();
        }

        private void cms_jointkind_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Picking the blank first item gives 0, which updatedata turns into "no arrangement"
            // and a disabled step field.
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
            DJS.RoughExternal= cms_rough_external.Items.IndexOf(e.ClickedItem);
            updatedata();
        }

        private void cms_rougn_internal_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            DJS.RoughInternal = cms_rougn_internal.Items.IndexOf(e.ClickedItem);
            updatedata();
        }

        /// <summary>
        /// These TextChanged handlers keep DJS in step with each keystroke, so a state redraw
        /// triggered by a button or menu does not lose text typed since the last redraw.
        /// </summary>
        private void tb_count_TextChanged(object sender, EventArgs e)
        {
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
            DJS.DesignationText = cb_designation_external.Text;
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

        /// <summary>
        /// Runs once before the dialog is shown. It localizes captions, captures the layout
        /// positions, adapts the form to the joint type and finally draws the state with
        /// updatedata.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            LanguageClass lang = MainClass.lang;

            label_edition.Text = MainClass.lang.DeadJoint.Edition;
            label_parameters.Text = MainClass.lang.DeadJoint.Parameters;
            label_side.Text = MainClass.lang.DeadJoint.Side;
            label_req.Text = MainClass.lang.DeadJoint.Requirements;
           
            button_side_ext.Text = MainClass.lang.DeadJoint.External;
            button_side_int.Text = MainClass.lang.DeadJoint.Internal;
           
            button_clear.Text = MainClass.lang.DeadJoint.Clear;
            
            tcmCutEnforcementExt.Text = MainClass.lang.DeadJoint.CutEnforcement;
            tcmCutEnforcementInt.Text = MainClass.lang.DeadJoint.CutEnforcement;
            tcmNoClosedContourExt.Text = MainClass.lang.DeadJoint.NoClosedContour;
            tcmNoClosedContourInt.Text = MainClass.lang.DeadJoint.NoClosedContour;
            tcmSmoothTransitionExt.Text = MainClass.lang.DeadJoint.SmoothTransition;
            tcmSmoothTransitionInt.Text = MainClass.lang.DeadJoint.SmoothTransition;

            tcmRoughnessSimpleInt.Text = MainClass.lang.DeadJoint.RoughnessSimple;
            tcmRoughnessSimpleExt.Text = MainClass.lang.DeadJoint.RoughnessSimple;
            tcmRoughnessDeleteLayerInt.Text = MainClass.lang.DeadJoint.RoughnessDeleteLayer;
            tcmRoughnessDeleteLayerExt.Text = MainClass.lang.DeadJoint.RoughnessDeleteLayer;
            tcmRoughnessSaveLayerInt.Text = MainClass.lang.DeadJoint.RoughnessSaveLayer;
            tcmRoughnessSaveLayerExt.Text = MainClass.lang.DeadJoint.RoughnessSaveLayer;
                     
            // Arrow menu captions come from the arrow enum so they match the names used elsewhere;
            // their order must still match the index codes updatedata expects.
            tcmNone.Text = SupportClass.ArrowTypeToString(ArrowEnum.None);
            tcmHalfArrow.Text = SupportClass.ArrowTypeToString(ArrowEnum.HalfArrow);
            tcmPoint.Text = SupportClass.ArrowTypeToString(ArrowEnum.Point);
            tcmResection.Text = SupportClass.ArrowTypeToString(ArrowEnum.Resection);
            tcmAngle.Text = SupportClass.ArrowTypeToString(ArrowEnum.Angle);
            tcmArrow.Text = SupportClass.ArrowTypeToString(ArrowEnum.Arrow);
            tcmOpenArrow.Text = SupportClass.ArrowTypeToString(ArrowEnum.OpenArrow);
            tcmCloseArrow.Text = SupportClass.ArrowTypeToString(ArrowEnum.CloseArrow);

            tcmChainArrangement.Text = MainClass.lang.DeadJoint.ChainArrangement;
            tcmStaggeredArrangement.Text = MainClass.lang.DeadJoint.StaggeredArrangement;

            // The positions must be captured here, before the first updatedata call moves
            // tb_gostname_external and panel_external. Otherwise switching sides could not restore
            // them.
            _pt_gostname_external = tb_gostname_external.Location;
            _pt_gostname_internal = tb_gostname_internal.Location;
            _pt_panel_external = panel_external.Location;
            _pt_panel_internal = panel_internal.Location;

            // Every type other than 0 drops the parameter panel. The width becomes panel2's left
            // edge plus twice tb_count's left margin (with the designer values, 294 + 2 × 17 =
            // 328). The form is then shifted right by that new width.
            if (DJS.ObjectType != 0)
            {
                Size = new System.Drawing.Size(panel2.Location.X + tb_count.Location.X * 2, this.Size.Height);
                this.Location = new System.Drawing.Point(this.Location.X + this.Size.Width, this.Location.Y);
                panel2.Visible = false;
            }

            if (DJS.ObjectType != 0)
            {
                // The assembly-joint toggle is offered only for type 0.
                button_assemblyjoint.Visible = false;
            }

            // The type selects the title and the middle picture of the leader. Values outside 0 to
            // 5 keep the designer title and picture.
            switch (DJS.ObjectType)
            {
                case 0:
                    this.Text = lang.DeadJoint.DialogName;
                    pb_2.Image = Resources.Line;
                    break;
                case 1:
                    this.Text = lang.DeadJoint.DialogSoldering;
                    pb_2.Image = Resources.LineSolder;
                    break;
                case 2:
                    this.Text = lang.DeadJoint.DialogGlue;
                    pb_2.Image = Resources.LineGlue;
                    break;
                case 3:
                    this.Text = lang.DeadJoint.DialogStitch;
                    pb_2.Image = Resources.LineStitch;
                    break;
                case 4:
                    this.Text = lang.DeadJoint.DialogBrackets;
                    pb_2.Image = Resources.LineBracketsOverlap;
                    break;
                case 5:
                    this.Text = lang.DeadJoint.DialogCorner;
                    pb_2.Image = Resources.LineBracketsCorner;
                    break;
            }

            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;

            // This first redraw happens only after the positions above have been stored.
            updatedata();
        }

        #endregion

        /// <summary>
        /// Opens the style manager inside a document lock and a transaction, as AutoCAD requires
        /// for database access from a modeless context. The transaction is committed whether or not
        /// the style dialog returns OK.
        /// </summary>
        private void _btnStyle_Click(object sender, EventArgs e)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    StyleManagerDialog styleManager = new StyleManagerDialog(doc, tr, _dj.Style);

                    if (Application.ShowModalDialog(styleManager) == DialogResult.OK)
                    {
                        // For a new joint, an accepted style dialog re-reads the document's
                        // default dead-joint style and applies it to _dj. If the lookup yields
                        // nothing of type DeadJointStyleClass, a new default style object is used
                        // instead. For an existing joint nothing further happens here.
                        if (_new)
                        {
                            long defaultId = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.DeadJoint);
                            _dj.ChangeStyle((MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.DeadJoint, defaultId) as DeadJointStyleClass) ?? new DeadJointStyleClass());
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Picks the help topic by the wrapped object's type; a type outside 0 to 5 opens no help.
        /// </summary>
        private void ShowHelp()
        {
            switch (DJ.ObjectType)
            {
                case 0: //обычное
                    Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\FixedAssembly.htm");
                    break;
                case 1: //пайка
                    Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\Soldering.htm");
                    break;
                case 2: //склейка
                    Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\Gluing.htm");
                    break;
                case 3: //сшивка
                    Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\Stitching.htm");
                    break;
                case 4: //скоба
                    Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\BracketsOverlap.htm");
                    break;
                case 5: //скоба из проката
                    Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\BracketsCorner.htm");
                    break;

            }
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // Returning true consumes F1, so the base form does not process the key as well.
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
