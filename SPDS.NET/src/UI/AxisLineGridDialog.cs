/*
 * Modal dialog that edits a grid of axis lines in two directions, digital and alphabetical, one
 * table per tab. Each row holds a label built from prefix, name and index, plus an offset from the
 * base row and a step from the previous row. Load fills the tables from the passed
 * AxisLineGridClass, or with three default rows, and the CellValidated handlers keep offsets and
 * steps consistent while row 0 stays fixed. Both tabs share the dimension and index checkboxes, so
 * per-tab dimension state lives in two Dimensions structs and is swapped in on tab change, with
 * flags that stop the sync from writing back. On OK the insertion point is picked or parsed, the
 * axis line lists are rebuilt from the rows, and the caller reads Axis, InsertionPoint and
 * Rotation.
 */
#region Using directives

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Data;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Helpers;
using SPDS.NET.Properties;
using SPDS.NET.Styles;
using SPDS.NET.Entities;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;


#endregion

namespace SPDS.NET.UI
{
    internal partial class AxisLineGridDialog : Form
    {
        #region Fields

        /// <summary>
        /// Rotation in radians. Load shows it in whole degrees and txt_angle_Validated writes it
        /// back through SupportClass.ToRadian. The line points built on OK do not use it; it is
        /// only handed to the caller.
        /// </summary>
        public double Rotation { get; private set; }

        /// <summary>
        /// The instance passed to the constructor, or a new one when none was passed.
        /// button_ok_Click clears and refills its line lists and dimension flags in place.
        /// </summary>
        public AxisLineGridClass Axis => _axis;

        /// <summary>
        /// Base point of the grid after OK, either picked in the drawing or parsed from tb_x and
        /// tb_y, with Z set to 0 when typed.
        /// </summary>
        public Point3d InsertionPoint => _basepoint;

        /// <summary>
        /// Starts at the origin. The constructor, button_pickpoint_Click and button_ok_Click
        /// overwrite it, and SupportClass.PickPoint receives it by ref.
        /// </summary>
        private Point3d _basepoint = new Point3d(0, 0, 0);

        /// <summary>
        /// Set by the X and Y text handlers when either box fails to parse as a double;
        /// button_ok_Click refuses to close while it is true.
        /// </summary>
        private bool _wrongpoint;
        /// <summary>
        /// Set by the CellEndEdit handlers from DgvHasErrors; while it is true, OK is blocked.
        /// </summary>
        private bool _wrongdgv;
        private Editor _ed;
        /// <summary>
        /// True when the constructor received a point. Load then unchecks chb_pickpoint, so the
        /// dialog opens in manual entry mode showing that point.
        /// </summary>
        private bool _wopoint;
        /// <summary>
        /// Raised during tc_main_Selected so that the dimension checkbox handlers and
        /// chb_index_c_CheckedChanged ignore the Checked changes made while syncing to the new tab.
        /// </summary>
        private bool _selectingTab;
        /// <summary>
        /// Raised by SetIndexC so that setting chb_index_c from the grid contents does not trigger
        /// chb_index_c_CheckedChanged, which would overwrite every index cell.
        /// </summary>
        private bool _chb_index_updating;

        /// <summary>
        /// True when no axis was passed in. Only in that case does _btnStyle_Click apply the
        /// default style after the style manager closes with OK.
        /// </summary>
        private readonly bool _new;
        private readonly AxisLineGridClass _axis;

        /// <summary>
        /// Dimension flags per tab, kept apart because chb_dimchain and chb_dimtotal serve both
        /// tabs; button_ok_Click copies them to the axis.
        /// </summary>
        private Dimensions DimDigt;
        private Dimensions DimAlph;

        #endregion

        #region Constructors

        /// <summary>
        /// Вызов диалогового окна для размещения нового объекта и его параметров
        /// </summary>
        /// <param name="ed">Редактор текущего документа</param>
        /// <param name="axis">Объект AxisLineGridClass</param>
        /// <param name="bp">Координаты точки вставки объекта</param>
        /// <param name="rotation">Поворот вставляемого объекта</param>
        public AxisLineGridDialog(Editor ed, AxisLineGridClass axis = null, Point3d? bp = null, double rotation = 0)
        {
            _ed = ed;
            _axis = axis ?? new AxisLineGridClass();
            // Computed from the argument rather than _axis, because _axis is never null after the
            // previous line.
            _new = axis == null;
            // A supplied point makes Load switch the dialog to typed coordinates.
            if (bp.HasValue)
            {
                _basepoint = bp.Value;
                _wopoint = true;
            }
            Rotation = rotation;

            // Copied before InitializeComponent so Load can push them into the shared checkboxes.
            // The values use the nested CheckState enum, not the WinForms one.
            DimDigt.DimTotal = _axis.DimTotalDigt ? CheckState.Checked : CheckState.Unchecked;
            DimDigt.DimChain = _axis.DimChainDigt ? CheckState.Checked : CheckState.Unchecked;
            DimAlph.DimTotal = _axis.DimTotalAlph ? CheckState.Checked : CheckState.Unchecked;
            DimAlph.DimChain = _axis.DimChainAlph ? CheckState.Checked : CheckState.Unchecked;
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Localizes every caption and loads the selected tab's dimension state, then attaches the
        /// dimension handlers. It then fills both grids and the point and angle fields, and finally
        /// derives the index checkbox from the grid.
        /// </summary>
        private void AxisLineGridDialog_Load(object sender, EventArgs e)
        {
            var lang = MainClass.lang.Axis;

            Text = MainClass.lang.Forms.AxisLineGrid;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;

            tp_dig.Text = lang.Digital;
            tp_alph.Text = lang.Alphabetical;

            tsb_add_dig.Text = lang.Add;
            tsb_add_alph.Text = lang.Add;

            tsb_delete_dig.Text = lang.Delete;
            tsb_delete_alph.Text = lang.Delete;

            tsb_steps_dig.Text = lang.Step;
            tsb_steps_alph.Text = lang.Step;

            dgv_dig.Columns["cd_fullname"].HeaderText = lang.FullName;
            dgv_alph.Columns["ca_fullname"].HeaderText = lang.FullName;

            dgv_dig.Columns["cd_prefix"].HeaderText = lang.Prefix;
            dgv_alph.Columns["ca_prefix"].HeaderText = lang.Prefix;

            dgv_dig.Columns["cd_name"].HeaderText = lang.Name;
            dgv_alph.Columns["ca_name"].HeaderText = lang.Name;

            dgv_dig.Columns["cd_index"].HeaderText = lang.Index;
            dgv_alph.Columns["ca_index"].HeaderText = lang.Index;

            dgv_dig.Columns["cd_offset"].HeaderText = lang.Offset;
            dgv_alph.Columns["ca_offset"].HeaderText = lang.Offset;

            dgv_dig.Columns["cd_step"].HeaderText = lang.Step;
            dgv_alph.Columns["ca_step"].HeaderText = lang.Step;

            gb_point.Text = lang.InsertionPoint;
            chb_pickpoint.Text = lang.PickDWG;

            gb_markers.Text = lang.Markers;
            chb_index_c.Text = lang.CIndex;

            gb_angle.Text = lang.Rotation;
            lbl_angle.Text = lang.Angle;
            toolTip.SetToolTip(txt_angle, lang.TipsAngleUcw);

            gb_dims.Text = lang.AxialDimensions;
            chb_dimchain.Text = lang.DimensionalChain;
            chb_dimtotal.Text = lang.TotalDimension;

            // Only the selected tab's flags can be shown, since both tabs use the same two
            // checkboxes.
            if (tc_main.SelectedTab == tp_dig)
            {
                chb_dimchain.Checked = DimDigt.DimChain == CheckState.Checked;
                chb_dimtotal.Checked = DimDigt.DimTotal == CheckState.Checked;
            }
            else
            {
                chb_dimchain.Checked = DimAlph.DimTotal == CheckState.Checked;
                chb_dimtotal.Checked = DimAlph.DimTotal == CheckState.Checked;
            }

            // The handlers are attached after the initial assignment above, so loading the
            // checkboxes does not write back into the structs. Later clicks store the new state in
            // the struct of whichever tab is showing.
            chb_dimchain.CheckedChanged += (o, args) =>
            {
                if (_selectingTab)
                    return;
                if (tc_main.SelectedTab == tp_dig)
                    DimDigt.DimChain = chb_dimchain.Checked ? CheckState.Checked : CheckState.Unchecked;
                else
                    DimAlph.DimChain = chb_dimchain.Checked ? CheckState.Checked : CheckState.Unchecked;
            };

            chb_dimtotal.CheckedChanged += (o, args) =>
            {
                if (_selectingTab)
                    return;
                if (tc_main.SelectedTab == tp_dig)
                    DimDigt.DimTotal = chb_dimtotal.Checked ? CheckState.Checked : CheckState.Unchecked;
                else
                    DimAlph.DimTotal = chb_dimtotal.Checked ? CheckState.Checked : CheckState.Unchecked;
            };

            // Default spacing scaled by the drawing's overall scale. With a scale of 100, the
            // three default rows get offsets 0, 5000 and 10000 and steps 0, 5000 and 5000.
            var delta = 50.0 * SupportClass.GetOverallScale();
            // An axis without lines gets three default rows named 1, 2 and 3. The first is the
            // base row: its offset and step are fixed at 0, read-only, and grey like the full-name
            // column.
            if (_axis.GridDigt.Count == 0)
            {
                dgv_dig.Rows.Add();
                dgv_dig.Rows[0].Cells["cd_fullname"].Value = "1";
                dgv_dig.Rows[0].Cells["cd_name"].Value = "1";
                dgv_dig.Rows[0].Cells["cd_offset"].Value = "0";
                dgv_dig.Rows[0].Cells["cd_offset"].ReadOnly = true;
                dgv_dig.Rows[0].Cells["cd_offset"].Style.BackColor = Color.FromArgb(224, 224, 224);
                dgv_dig.Rows[0].Cells["cd_step"].Value = "0";
                dgv_dig.Rows[0].Cells["cd_step"].ReadOnly = true;
                dgv_dig.Rows[0].Cells["cd_step"].Style.BackColor = Color.FromArgb(224, 224, 224);

                dgv_dig.Rows.Add();
                dgv_dig.Rows[1].Cells["cd_fullname"].Value = "2";
                dgv_dig.Rows[1].Cells["cd_name"].Value = "2";
                dgv_dig.Rows[1].Cells["cd_offset"].Value = delta.ToString(CultureInfo.CurrentCulture);
                dgv_dig.Rows[1].Cells["cd_step"].Value = delta.ToString(CultureInfo.CurrentCulture);

                dgv_dig.Rows.Add();
                dgv_dig.Rows[2].Cells["cd_fullname"].Value = "3";
                dgv_dig.Rows[2].Cells["cd_name"].Value = "3";
                dgv_dig.Rows[2].Cells["cd_offset"].Value = (delta * 2).ToString(CultureInfo.CurrentCulture);
                dgv_dig.Rows[2].Cells["cd_step"].Value = delta.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                // Existing lines are written as current-culture strings, so the later
                // double.TryParse calls read them back in the same culture.
                foreach (AxisLineGridClass.AxisGridLine d in _axis.GridDigt)
                {
                    var index = dgv_dig.Rows.Add();
                    dgv_dig.Rows[index].Cells["cd_fullname"].Value = d.Text1.ToString();
                    dgv_dig.Rows[index].Cells["cd_prefix"].Value = d.Text1.Prefix;
                    dgv_dig.Rows[index].Cells["cd_name"].Value = d.Text1.Name;
                    dgv_dig.Rows[index].Cells["cd_index"].Value = d.Text1.Suffix;
                    dgv_dig.Rows[index].Cells["cd_offset"].Value = d.Offset.ToString(CultureInfo.CurrentCulture);
                    dgv_dig.Rows[index].Cells["cd_step"].Value = d.Step.ToString(CultureInfo.CurrentCulture);
                    // RowCount is 1 only right after the first row is added, so only the base row
                    // is locked.
                    if (dgv_dig.RowCount == 1)
                    {
                        dgv_dig.Rows[index].Cells["cd_offset"].ReadOnly = true;
                        dgv_dig.Rows[index].Cells["cd_offset"].Style.BackColor = Color.FromArgb(224, 224, 224);
                        dgv_dig.Rows[index].Cells["cd_step"].ReadOnly = true;
                        dgv_dig.Rows[index].Cells["cd_step"].Style.BackColor = Color.FromArgb(224, 224, 224);
                    }
                }
            }

            // Same defaults for the other direction, labelled with the first three entries of
            // ConstantClass.LettersRU.
            if (_axis.GridAlph.Count == 0)
            {
                dgv_alph.Rows.Add();
                dgv_alph.Rows[0].Cells["ca_fullname"].Value = ConstantClass.LettersRU[0];
                dgv_alph.Rows[0].Cells["ca_name"].Value = ConstantClass.LettersRU[0];
                dgv_alph.Rows[0].Cells["ca_offset"].Value = "0";
                dgv_alph.Rows[0].Cells["ca_offset"].ReadOnly = true;
                dgv_alph.Rows[0].Cells["ca_offset"].Style.BackColor = Color.FromArgb(224, 224, 224);
                dgv_alph.Rows[0].Cells["ca_step"].Value = "0";
                dgv_alph.Rows[0].Cells["ca_step"].ReadOnly = true;
                dgv_alph.Rows[0].Cells["ca_step"].Style.BackColor = Color.FromArgb(224, 224, 224);


                dgv_alph.Rows.Add();
                dgv_alph.Rows[1].Cells["ca_fullname"].Value = ConstantClass.LettersRU[1];
                dgv_alph.Rows[1].Cells["ca_name"].Value = ConstantClass.LettersRU[1];
                dgv_alph.Rows[1].Cells["ca_offset"].Value = delta.ToString(CultureInfo.CurrentCulture);
                dgv_alph.Rows[1].Cells["ca_step"].Value = delta.ToString(CultureInfo.CurrentCulture);

                dgv_alph.Rows.Add();
                dgv_alph.Rows[2].Cells["ca_fullname"].Value = ConstantClass.LettersRU[2];
                dgv_alph.Rows[2].Cells["ca_name"].Value = ConstantClass.LettersRU[2];
                dgv_alph.Rows[2].Cells["ca_offset"].Value = (delta * 2).ToString(CultureInfo.CurrentCulture);
                dgv_alph.Rows[2].Cells["ca_step"].Value = delta.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                foreach (AxisLineGridClass.AxisGridLine d in _axis.GridAlph)
                {
                    var index = dgv_alph.Rows.Add();
                    dgv_alph.Rows[index].Cells["ca_fullname"].Value = d.Text1.ToString();
                    dgv_alph.Rows[index].Cells["ca_prefix"].Value = d.Text1.Prefix;
                    dgv_alph.Rows[index].Cells["ca_name"].Value = d.Text1.Name;
                    dgv_alph.Rows[index].Cells["ca_index"].Value = d.Text1.Suffix;
                    dgv_alph.Rows[index].Cells["ca_offset"].Value = d.Offset.ToString(CultureInfo.CurrentCulture);
                    dgv_alph.Rows[index].Cells["ca_step"].Value = d.Step.ToString(CultureInfo.CurrentCulture);
                    // As in the digital grid, only the first loaded row gets locked offset and
                    // step cells.
                    if (dgv_alph.RowCount == 1)
                    {
                        dgv_alph.Rows[index].Cells["ca_offset"].ReadOnly = true;
                        dgv_alph.Rows[index].Cells["ca_offset"].Style.BackColor = Color.FromArgb(224, 224, 224);
                        dgv_alph.Rows[index].Cells["ca_step"].ReadOnly = true;
                        dgv_alph.Rows[index].Cells["ca_step"].Style.BackColor = Color.FromArgb(224, 224, 224);
                    }
                }
            }

            // Unchecking fires chb_pickpoint_CheckedChanged, which enables the coordinate boxes.
            // The text assignments then run the X and Y validation handlers.
            if (_wopoint)
            {
                chb_pickpoint.Checked = false;
                tb_x.Text = _basepoint.X.ToString("F3", CultureInfo.CurrentCulture);
                tb_y.Text = _basepoint.Y.ToString("F3", CultureInfo.CurrentCulture);
            }

            // Radians are shown as whole degrees rounded away from zero; for example, 0.7854 rad
            // is displayed as 45.
            txt_angle.Text = Math.Round(SupportClass.ToDegree(Rotation),
                MidpointRounding.AwayFromZero).ToString(CultureInfo.CurrentCulture);

            // Must come after the grids are filled, because it reads their index columns.
            SetIndexC();
        }

        /// <summary>
        /// Makes chb_index_c mirror the index column of the selected tab: checked when every index
        /// ends with "c", unchecked when none does, and indeterminate when mixed. A cell holding a
        /// non-string counts as not ending with "c". With no rows the first test is vacuously true,
        /// so the box ends up checked.
        /// </summary>
        private void SetIndexC()
        {
            try
            {
                // Reset in finally, so an exception here cannot leave chb_index_c_CheckedChanged
                // permanently muted.
                _chb_index_updating = true;

                var grid = tc_main.SelectedTab == tp_dig ? dgv_dig : dgv_alph;
                var colname = tc_main.SelectedTab == tp_dig ? "cd_index" : "ca_index";

                if (grid.Rows.Cast<DataGridViewRow>().All(i => i.Cells[colname].Value is string &&
                                                               ((string)i.Cells[colname].Value).EndsWith("c")))
                {
                    // The namespace is spelled out because the class's own nested CheckState enum
                    // hides System.Windows.Forms.CheckState.
                    chb_index_c.Checked = true;
                    chb_index_c.CheckState = System.Windows.Forms.CheckState.Checked;
                }
                else if (grid.Rows.Cast<DataGridViewRow>().All(i =>
                    !(i.Cells[colname].Value is string) || !((string)i.Cells[colname].Value).EndsWith("c")))
                {
                    chb_index_c.Checked = false;
                    chb_index_c.CheckState = System.Windows.Forms.CheckState.Unchecked;
                }
                else
                {
                    // Checked stays true alongside Indeterminate, matching how a WinForms CheckBox
                    // reports an indeterminate state.
                    chb_index_c.Checked = true;
                    chb_index_c.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                }
            }
            finally
            {
                _chb_index_updating = false;
            }
        }

        /// <summary>
        /// Keeps derived values consistent after a digital-grid cell is validated. A label edit
        /// rebuilds the full name, an offset edit recomputes that row's step, and a step edit
        /// recomputes the offsets of that row and every row below. chb_index_c_CheckedChanged also
        /// calls it directly, and it always ends by refreshing the index checkbox unless a parse
        /// fails first.
        /// </summary>
        private void dgv_dig_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv_dig.Rows.Count == 0)
                return;

            // Columns 1 to 3 are prefix, name and index in designer order. The full name is their
            // plain concatenation, so an empty prefix, name "2" and index "c" give "2c"; null
            // parts count as empty.
            if (e.ColumnIndex == 1 || e.ColumnIndex == 2 || e.ColumnIndex == 3)
            {
                var fl = dgv_dig.Rows[e.RowIndex].Cells["cd_prefix"].Value;
                var sl = dgv_dig.Rows[e.RowIndex].Cells["cd_name"].Value;
                var tl = dgv_dig.Rows[e.RowIndex].Cells["cd_index"].Value;

                var f = string.Empty;
                var s = string.Empty;
                var t = string.Empty;
                if (fl != null)
                    f = fl.ToString();
                if (sl != null)
                    s = sl.ToString();
                if (tl != null)
                    t = tl.ToString();
                dgv_dig.Rows[e.RowIndex].Cells["cd_fullname"].Value = f + s + t;
            }
            else if (e.ColumnIndex == dgv_dig.Columns["cd_offset"].Index)
            {
                // The base row has no previous row to measure from, so it is never recalculated.
                if (e.RowIndex < 1)
                    return;
                // A null cell leaves its default of 0 in place; a non-numeric cell aborts without
                // changing anything or refreshing the index box.
                double i1 = 0;
                double i2 = 0;
                var cell1 = dgv_dig.Rows[e.RowIndex - 1].Cells["cd_offset"].Value;
                var cell2 = dgv_dig.Rows[e.RowIndex].Cells["cd_offset"].Value;
                if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                    return;
                if (cell2 != null && !double.TryParse(cell2.ToString(), out i2))
                    return;

                // Only this row's step changes. With a previous offset of 50 and a new offset of
                // 80, the step becomes 30, while the rows below keep their stored offsets and
                // steps.
                var idelta = i2 - i1;
                dgv_dig.Rows[e.RowIndex].Cells["cd_step"].Value = idelta;
            }
            else if (e.ColumnIndex == dgv_dig.Columns["cd_step"].Index)
            {
                if (e.RowIndex < 1)
                    return;
                double i1 = 0;
                double i2;
                double idelta = 0;
                var cell1 = dgv_dig.Rows[e.RowIndex - 1].Cells["cd_offset"].Value;
                var cell2 = dgv_dig.Rows[e.RowIndex].Cells["cd_step"].Value;
                if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                    return;
                if (cell2 != null && !double.TryParse(cell2.ToString(), out idelta))
                    return;

                // The edited step is added to the previous offset, e.g. 50 + 30 = 80. The result
                // is stored as a double, which later parsing reads through ToString.
                i2 = i1 + idelta;
                dgv_dig.Rows[e.RowIndex].Cells["cd_offset"].Value = i2;

                // Each following row is rebuilt from its own step, so rows below with steps of 50
                // move to 130 and 180. The loop stops at the first cell that fails to parse.
                if (e.RowIndex < dgv_dig.RowCount - 1)
                    for (var row = e.RowIndex + 1; row < dgv_dig.RowCount; row++)
                    {
                        cell1 = dgv_dig.Rows[row - 1].Cells["cd_offset"].Value;
                        cell2 = dgv_dig.Rows[row].Cells["cd_step"].Value;
                        if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                            return;
                        if (cell2 != null && !double.TryParse(cell2.ToString(), out idelta))
                            return;

                        i2 = i1 + idelta;
                        dgv_dig.Rows[row].Cells["cd_offset"].Value = i2;
                    }
            }

            SetIndexC();
        }

        /// <summary>
        /// Same rules as dgv_dig_CellValidated, applied to the alphabetical grid. Offset and step
        /// are matched by the fixed indices 4 and 5 of the designer column order rather than by
        /// column name.
        /// </summary>
        private void dgv_alph_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (dgv_alph.Rows.Count == 0)
                return;

            if (e.ColumnIndex == 1 || e.ColumnIndex == 2 || e.ColumnIndex == 3)
            {
                var fl = dgv_alph.Rows[e.RowIndex].Cells["ca_prefix"].Value;
                var sl = dgv_alph.Rows[e.RowIndex].Cells["ca_name"].Value;
                var tl = dgv_alph.Rows[e.RowIndex].Cells["ca_index"].Value;

                var f = string.Empty;
                var s = string.Empty;
                var t = string.Empty;
                if (fl != null)
                    f = fl.ToString();
                if (sl != null)
                    s = sl.ToString();
                if (tl != null)
                    t = tl.ToString();
                dgv_alph.Rows[e.RowIndex].Cells["ca_fullname"].Value = f + s + t;
            }
            else if (e.ColumnIndex == 4)
            {
                if (e.RowIndex < 1)
                    return;
                double i1 = 0;
                double i2 = 0;
                var cell1 = dgv_alph.Rows[e.RowIndex - 1].Cells["ca_offset"].Value;
                var cell2 = dgv_alph.Rows[e.RowIndex].Cells["ca_offset"].Value;
                if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                    return;
                if (cell2 != null && !double.TryParse(cell2.ToString(), out i2))
                    return;

                var idelta = i2 - i1;
                dgv_alph.Rows[e.RowIndex].Cells["ca_step"].Value = idelta;
            }
            else if (e.ColumnIndex == 5)
            {
                if (e.RowIndex < 1)
                    return;
                double i1 = 0;
                double i2;
                double idelta = 0;
                var cell1 = dgv_alph.Rows[e.RowIndex - 1].Cells["ca_offset"].Value;
                var cell2 = dgv_alph.Rows[e.RowIndex].Cells["ca_step"].Value;
                if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                    return;
                if (cell2 != null && !double.TryParse(cell2.ToString(), out idelta))
                    return;

                i2 = i1 + idelta;
                dgv_alph.Rows[e.RowIndex].Cells["ca_offset"].Value = i2;

                // Same downward propagation as the digital grid: every later offset is the
                // previous offset plus that row's step.
                if (e.RowIndex < dgv_alph.RowCount - 1)
                    for (var row = e.RowIndex + 1; row < dgv_alph.RowCount; row++)
                    {
                        cell1 = dgv_alph.Rows[row - 1].Cells["ca_offset"].Value;
                        cell2 = dgv_alph.Rows[row].Cells["ca_step"].Value;
                        if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                            return;
                        if (cell2 != null && !double.TryParse(cell2.ToString(), out idelta))
                            return;

                        i2 = i1 + idelta;
                        dgv_alph.Rows[row].Cells["ca_offset"].Value = i2;
                    }
            }

            SetIndexC();
        }

        /// <summary>
        /// Picking in the drawing and typing coordinates exclude each other; the pick button and
        /// the X and Y boxes work only while the box is unchecked.
        /// </summary>
        private void chb_pickpoint_CheckedChanged(object sender, EventArgs e)
        {
            button_pickpoint.Enabled = !chb_pickpoint.Checked;
            label_x.Enabled = !chb_pickpoint.Checked;
            label_y.Enabled = !chb_pickpoint.Checked;
            tb_x.Enabled = !chb_pickpoint.Checked;
            tb_y.Enabled = !chb_pickpoint.Checked;
        }

        /// <summary>
        /// Writes "c" or an empty string into the index cell of every row of the selected tab, then
        /// runs the matching CellValidated handler for each row to rebuild the full names. It does
        /// nothing while the tab is switching or while SetIndexC is setting the box.
        /// </summary>
        private void chb_index_c_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectingTab)
                return;

            if (_chb_index_updating)
                return;

            var value = chb_index_c.Checked ? "c" : string.Empty;

            var grid = tc_main.SelectedTab == tp_dig ? dgv_dig : dgv_alph;
            var colname = tc_main.SelectedTab == tp_dig ? "cd_index" : "ca_index";

            for (int i = 0; i < grid.RowCount; i++)
            {
                var cell = grid.Rows[i].Cells[colname];
                cell.Value = value;

                // Passed the index column, which is 3, so only the full-name branch runs. Each
                // call also ends in SetIndexC, which re-syncs the box under its own guard.
                if (ReferenceEquals(grid, dgv_dig))
                    dgv_dig_CellValidated(this, new DataGridViewCellEventArgs(cell.ColumnIndex, i));
                else
                    dgv_alph_CellValidated(this, new DataGridViewCellEventArgs(cell.ColumnIndex, i));
            }
        }

        /// <summary>
        /// Hides the dialog so the user can click in the drawing, then shows the picked coordinates
        /// with three decimals. The finally block shows the dialog again even if picking throws.
        /// </summary>
        private void button_pickpoint_Click(object sender, EventArgs e)
        {
            try
            {
                Hide();
                SupportClass.PickPoint(_ed, ref _basepoint);
                tb_x.Text = _basepoint.X.ToString("F3", CultureInfo.CurrentCulture);
                tb_y.Text = _basepoint.Y.ToString("F3", CultureInfo.CurrentCulture);
            }
            finally
            {
                Show();
            }
        }

        /// <summary>
        /// Appends a row to the digital grid. The first row becomes the locked base row. Each later
        /// row takes its name from the previous row's name through SupportClass.GetAutoNumerator,
        /// gets its index suffix from chb_index_c, and continues the previous row's spacing.
        /// </summary>
        private void tsb_add_dig_Click(object sender, EventArgs e)
        {
            var r = dgv_dig.Rows.Add();

            var index = chb_index_c.Checked ? "c" : "";
            var delta = 50.0 * SupportClass.GetOverallScale();

            if (r == 0)
            {
                dgv_dig.Rows[r].Cells["cd_fullname"].Value = "1" + index;
                dgv_dig.Rows[r].Cells["cd_prefix"].Value = "";
                dgv_dig.Rows[r].Cells["cd_name"].Value = "1";
                dgv_dig.Rows[r].Cells["cd_index"].Value = index;
                dgv_dig.Rows[r].Cells["cd_offset"].Value = "0";
                dgv_dig.Rows[r].Cells["cd_offset"].ReadOnly = true;
                dgv_dig.Rows[r].Cells["cd_offset"].Style.BackColor = Color.FromArgb(224, 224, 224);
                dgv_dig.Rows[r].Cells["cd_step"].Value = "0";
                dgv_dig.Rows[r].Cells["cd_step"].ReadOnly = true;
                dgv_dig.Rows[r].Cells["cd_step"].Style.BackColor = Color.FromArgb(224, 224, 224);
            }
            else
            {
                // If the previous name is not a string, the method returns and the new row stays
                // empty.
                if (!(dgv_dig.Rows[r - 1].Cells["cd_name"].Value is string baseName))
                    return;
                var next = SupportClass.GetAutoNumerator(baseName);
                var value = next.NextNumber;
                dgv_dig.Rows[r].Cells["cd_fullname"].Value = value + index;
                dgv_dig.Rows[r].Cells["cd_prefix"].Value = "";
                dgv_dig.Rows[r].Cells["cd_name"].Value = value;
                dgv_dig.Rows[r].Cells["cd_index"].Value = index;
                // These placeholders remain only when the previous offset or step fails to parse;
                // otherwise they are replaced below.
                dgv_dig.Rows[r].Cells["cd_offset"].Value = "";
                dgv_dig.Rows[r].Cells["cd_step"].Value = delta.ToString(CultureInfo.CurrentCulture);

                double offset1 = 0, offset2 = 0;
                var cell1 = dgv_dig.Rows[r - 1].Cells["cd_offset"].Value;
                var cell2 = dgv_dig.Rows[r - 1].Cells["cd_step"].Value;
                if (cell1 != null && !double.TryParse(cell1.ToString(), out offset1))
                    return;
                if (cell2 != null && !double.TryParse(cell2.ToString(), out offset2))
                    return;

                // The new line sits one previous step beyond the previous line and repeats that
                // step: a previous offset of 100 and step of 50 give offset 150 and step 50. A
                // null previous cell counts as 0.
                var offset = offset1 + offset2;
                dgv_dig.Rows[r].Cells["cd_offset"].Value = offset;
                dgv_dig.Rows[r].Cells["cd_step"].Value = offset2;
            }
        }

        /// <summary>
        /// Alphabetical counterpart of tsb_add_dig_Click. Here the first row is named from
        /// AxisStyleClass.LettersRU and returns early instead of using an else branch.
        /// </summary>
        private void tsb_add_alph_Click(object sender, EventArgs e)
        {
            var r = dgv_alph.Rows.Add();

            var index = chb_index_c.Checked ? "c" : "";
            var delta = 50.0 * SupportClass.GetOverallScale();

            if (r == 0)
            {
                dgv_alph.Rows[r].Cells["ca_fullname"].Value =
                    SPDS.NET.Styles.AxisStyleClass.LettersRU[0] + index;
                dgv_alph.Rows[r].Cells["ca_prefix"].Value = "";
                dgv_alph.Rows[r].Cells["ca_name"].Value = SPDS.NET.Styles.AxisStyleClass.LettersRU[0].ToString();
                dgv_alph.Rows[r].Cells["ca_index"].Value = index;
                dgv_alph.Rows[r].Cells["ca_offset"].Value = "0";
                dgv_alph.Rows[r].Cells["ca_offset"].ReadOnly = true;
                dgv_alph.Rows[r].Cells["ca_offset"].Style.BackColor = Color.FromArgb(224, 224, 224);
                dgv_alph.Rows[r].Cells["ca_step"].Value = "0";
                dgv_alph.Rows[r].Cells["ca_step"].ReadOnly = true;
                dgv_alph.Rows[r].Cells["ca_step"].Style.BackColor = Color.FromArgb(224, 224, 224);
                return;
            }

            if (!(dgv_alph.Rows[r - 1].Cells["ca_name"].Value is string baseName))
                return;
            var next = SupportClass.GetAutoNumerator(baseName);
            var value = next.NextNumber;
            dgv_alph.Rows[r].Cells["ca_fullname"].Value = value + index;
            dgv_alph.Rows[r].Cells["ca_prefix"].Value = "";
            dgv_alph.Rows[r].Cells["ca_name"].Value = value;
            dgv_alph.Rows[r].Cells["ca_index"].Value = index;
            dgv_alph.Rows[r].Cells["ca_offset"].Value = "";
            dgv_alph.Rows[r].Cells["ca_step"].Value = delta.ToString(CultureInfo.CurrentCulture);

            double offset1 = 0, offset2 = 0;
            var cell1 = dgv_alph.Rows[r - 1].Cells["ca_offset"].Value;
            var cell2 = dgv_alph.Rows[r - 1].Cells["ca_step"].Value;
            if (cell1 != null && !double.TryParse(cell1.ToString(), out offset1))
                return;
            if (cell2 != null && !double.TryParse(cell2.ToString(), out offset2))
                return;

            var offset = offset1 + offset2;
            dgv_alph.Rows[r].Cells["ca_offset"].Value = offset;
            dgv_alph.Rows[r].Cells["ca_step"].Value = offset2;
        }

        private void tsb_delete_dig_Click(object sender, EventArgs e)
        {
            // MultiSelect is off, so the first selected cell is the only one.
            // dgv_dig_SelectionChanged disables this button when nothing is selected or the
            // selection is in row 0.
            var selected = dgv_dig.SelectedCells[0].RowIndex;

            // Row 0 is the base row and is never removed.
            if (selected <= 0)
                return;
            dgv_dig.Rows.RemoveAt(selected);

            //Заполняем смещения
            if (dgv_dig.RowCount > 1)
                for (var i = 1; i < dgv_dig.RowCount; i++)
                {
                    // Here i2 holds the row's step, and every offset below the base row is rebuilt
                    // as the previous offset plus that step. Rows after the deleted one keep their
                    // steps and shift up: with offsets 0, 50, 100, 150 and steps of 50, deleting
                    // the third row leaves 0, 50, 100.
                    double i1 = 0, i2 = 0, idelta;
                    var cell1 = dgv_dig.Rows[i - 1].Cells["cd_offset"].Value;
                    var cell2 = dgv_dig.Rows[i].Cells["cd_step"].Value;
                    if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                        return;
                    if (cell2 != null && !double.TryParse(cell2.ToString(), out i2))
                        return;

                    idelta = i1 + i2;
                    dgv_dig.Rows[i].Cells["cd_offset"].Value = idelta;

                    // The inner loop applies the same recurrence to the remaining rows and stops
                    // at the first cell that fails to parse.
                    if (i < dgv_dig.RowCount - 1)
                        for (var row = i + 1; row < dgv_dig.RowCount; row++)
                        {
                            cell1 = dgv_dig.Rows[row - 1].Cells["cd_offset"].Value;
                            cell2 = dgv_dig.Rows[row].Cells["cd_step"].Value;
                            if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                                return;
                            if (cell2 != null && !double.TryParse(cell2.ToString(), out i2))
                                return;

                            idelta = i1 + i2;
                            dgv_dig.Rows[row].Cells["cd_offset"].Value = idelta;
                        }
                }

            SetIndexC();
        }

        /// <summary>
        /// Same removal and offset rebuild as tsb_delete_dig_Click, applied to the alphabetical
        /// grid.
        /// </summary>
        private void tsb_delete_alph_Click(object sender, EventArgs e)
        {
            var selected = dgv_alph.SelectedCells[0].RowIndex;

            if (selected <= 0)
                return;
            dgv_alph.Rows.RemoveAt(selected);

            //Update offset
            if (dgv_alph.RowCount > 1)
                for (var i = 1; i < dgv_alph.RowCount; i++)
                {
                    double i1 = 0, i2 = 0, idelta;
                    var cell1 = dgv_alph.Rows[i - 1].Cells["ca_offset"].Value;
                    var cell2 = dgv_alph.Rows[i].Cells["ca_step"].Value;
                    if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                        return;
                    if (cell2 != null && !double.TryParse(cell2.ToString(), out i2))
                        return;

                    idelta = i1 + i2;
                    dgv_alph.Rows[i].Cells["ca_offset"].Value = idelta;

                    if (i < dgv_alph.RowCount - 1)
                        for (var row = i + 1; row < dgv_alph.RowCount; row++)
                        {
                            cell1 = dgv_alph.Rows[row - 1].Cells["ca_offset"].Value;
                            cell2 = dgv_alph.Rows[row].Cells["ca_step"].Value;
                            if (cell1 != null && !double.TryParse(cell1.ToString(), out i1))
                                return;
                            if (cell2 != null && !double.TryParse(cell2.ToString(), out i2))
                                return;

                            idelta = i1 + i2;
                            dgv_alph.Rows[row].Cells["ca_offset"].Value = idelta;
                        }
                }

            SetIndexC();
        }

        private void tsb_steps_dig_Click(object sender, EventArgs e)
        {
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Closes with OK only when no coordinate or grid error is flagged and each grid has at
        /// least two rows; otherwise it returns silently and the dialog stays open. It then fixes
        /// the base point, rebuilds both line lists of the axis from the rows, and copies the
        /// dimension flags.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            if (_wrongpoint || _wrongdgv)
                return;

            if (dgv_dig.Rows.Count < 2 || dgv_alph.Rows.Count < 2)
                return;

            // In pick mode the dialog is hidden and the point is picked now.
            if (chb_pickpoint.Checked)
            {
                Hide();
                SupportClass.PickPoint(_ed, ref _basepoint);
            }
            else
            {
                var x = Convert.ToDouble(tb_x.Text);
                var y = Convert.ToDouble(tb_y.Text);
                _basepoint = new Point3d(x, y, 0);
            }

            // The last row's offset in each grid becomes the extent of that grid's lines below.
            var lengthDigt = dgv_dig.Rows.Count != 0
                ? Convert.ToDouble(dgv_dig.Rows[dgv_dig.RowCount - 1].Cells["cd_offset"].Value)
                : 0;
            var lengthAlph = dgv_alph.Rows.Count != 0
                ? Convert.ToDouble(dgv_alph.Rows[dgv_alph.RowCount - 1].Cells["ca_offset"].Value)
                : 0;

            // The axis lists are cleared only after the early checks pass, so a refused OK leaves
            // them untouched.
            _axis.GridDigt.Clear();
            foreach (DataGridViewRow row in dgv_dig.Rows)
            {
                var fvalue = row.Cells["cd_prefix"].Value;
                var svalue = row.Cells["cd_name"].Value;
                var tvalue = row.Cells["cd_index"].Value;
                var offset = row.Cells["cd_offset"].Value;
                var step = row.Cells["cd_step"].Value;
                // Rows lacking a name, offset or step, or whose offset or step fails to parse, are
                // skipped. The index passed is the count added so far, so the indices stay
                // contiguous.
                if (!(svalue != null && offset != null && step != null
                                     && double.TryParse(offset.ToString(), out var offsetValue)
                                     && double.TryParse(step.ToString(), out var stepValue)))
                    continue;

                var f = string.Empty;
                var s = svalue.ToString();
                var t = string.Empty;
                if (fvalue != null)
                    f = fvalue.ToString();
                if (tvalue != null)
                    t = tvalue.ToString();

                // Digital lines run along X at base Y plus offset, from base X plus lengthDigt
                // back to base X. With base (0,0) and offsets 0, 5000 and 10000, the middle line
                // runs from (10000,5000) to (0,5000).
                var p1 = new Point3d(_basepoint.X + lengthDigt, _basepoint.Y + offsetValue, 0);
                var p2 = new Point3d(_basepoint.X, _basepoint.Y + offsetValue, 0);
                _axis.GridDigt.Add(new AxisLineGridClass.AxisGridLine(_axis.GridDigt.Count, AxisGridTypeEnum.Digital,
                    f, s, t, offsetValue, stepValue, p1, p2));
            }

            _axis.GridAlph.Clear();
            foreach (DataGridViewRow row in dgv_alph.Rows)
            {
                var fvalue = row.Cells["ca_prefix"].Value;
                var svalue = row.Cells["ca_name"].Value;
                var tvalue = row.Cells["ca_index"].Value;
                var offset = row.Cells["ca_offset"].Value;
                var step = row.Cells["ca_step"].Value;
                if (!(svalue != null && offset != null && step != null
                                     && double.TryParse(offset.ToString(), out var offsetValue)
                                     && double.TryParse(step.ToString(), out var stepValue)))
                    continue;

                var f = string.Empty;
                var s = svalue.ToString();
                var t = string.Empty;
                if (fvalue != null)
                    f = fvalue.ToString();
                if (tvalue != null)
                    t = tvalue.ToString();

                // Alphabetical lines run along Y at base X plus offset, from base Y plus
                // lengthAlph down to base Y. Neither direction applies Rotation, which the caller
                // reads separately.
                var p1 = new Point3d(_basepoint.X + offsetValue, _basepoint.Y + lengthAlph, 0);
                var p2 = new Point3d(_basepoint.X + offsetValue, _basepoint.Y, 0);
                _axis.GridAlph.Add(new AxisLineGridClass.AxisGridLine(_axis.GridAlph.Count, AxisGridTypeEnum.Alphabetical,
                    f, s, t, offsetValue, stepValue, p1, p2));
            }

            // The per-tab structs, not the checkboxes, are the source, so the flags of the hidden
            // tab are kept as well.
            _axis.DimChainDigt = DimDigt.DimChain == CheckState.Checked;
            _axis.DimTotalDigt = DimDigt.DimTotal == CheckState.Checked;
            _axis.DimChainAlph = DimAlph.DimChain == CheckState.Checked;
            _axis.DimTotalAlph = DimAlph.DimTotal == CheckState.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Disables delete when nothing is selected or when the selection is in the base row.
        /// </summary>
        private void dgv_dig_SelectionChanged(object sender, EventArgs e)
        {
            tsb_delete_dig.Enabled = dgv_dig.SelectedCells.Count != 0 && dgv_dig.SelectedCells[0].RowIndex != 0;
        }

        private void dgv_alph_SelectionChanged(object sender, EventArgs e)
        {
            tsb_delete_alph.Enabled = dgv_alph.SelectedCells.Count != 0 && dgv_alph.SelectedCells[0].RowIndex != 0;
        }

        /// <summary>
        /// A failed parse flags the X box and blocks OK. On success the flag is recomputed from the
        /// Y box, so a valid X cannot clear an error still in Y.
        /// </summary>
        private void tb_x_TextChanged(object sender, EventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out _))
            {
                _wrongpoint = true;
                ep_pointx.SetError((TextBox)sender, MainClass.lang.Common.WrongPointX);
                return;
            }

            ep_pointx.Clear();
            _wrongpoint = !double.TryParse(tb_y.Text, out _);
        }

        /// <summary>
        /// Mirror of tb_x_TextChanged for the Y box, rechecking X on success.
        /// </summary>
        private void tb_y_TextChanged(object sender, EventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out _))
            {
                _wrongpoint = true;
                ep_pointy.SetError((TextBox)sender, MainClass.lang.Common.WrongPointY);
                return;
            }

            ep_pointy.Clear();
            _wrongpoint = !double.TryParse(tb_x.Text, out _);
        }

        private void tb_z_TextChanged(object sender, EventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out _))
            {
                _wrongpoint = true;
                ep_pointz.SetError((TextBox)sender, MainClass.lang.Common.WrongPointZ);
                return;
            }

            ep_pointz.Clear();
            _wrongpoint = false;
        }

        /// <summary>
        /// After an offset or step edit in the digital grid, a non-numeric value gets error text
        /// and blocks OK. A valid value clears that cell's error and recomputes _wrongdgv across
        /// both grids, since another cell may still be wrong.
        /// </summary>
        private void dgv_dig_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == dgv_dig.Columns["cd_offset"].Index)
            {
                if (!double.TryParse(dgv_dig[e.ColumnIndex, e.RowIndex].Value.ToString(), out _))
                {
                    dgv_dig[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;
                    _wrongdgv = true;
                    return;
                }

                dgv_dig[e.ColumnIndex, e.RowIndex].ErrorText = "";
                _wrongdgv = DgvHasErrors();
            }
            else if (e.ColumnIndex == dgv_dig.Columns["cd_step"].Index)
            {
                if (!double.TryParse(dgv_dig[e.ColumnIndex, e.RowIndex].Value.ToString(), out _))
                {
                    dgv_dig[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;
                    _wrongdgv = true;
                    return;
                }

                dgv_dig[e.ColumnIndex, e.RowIndex].ErrorText = "";
                _wrongdgv = DgvHasErrors();
            }
        }

        /// <summary>
        /// Same checks as dgv_dig_CellEndEdit for the offset and step columns of the alphabetical
        /// grid.
        /// </summary>
        private void dgv_alph_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == dgv_alph.Columns["ca_offset"].Index)
            {
                if (!double.TryParse(dgv_alph[e.ColumnIndex, e.RowIndex].Value.ToString(), out _))
                {
                    dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;
                    _wrongdgv = true;
                    return;
                }

                dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = "";
                _wrongdgv = DgvHasErrors();
            }
            else if (e.ColumnIndex == dgv_alph.Columns["ca_step"].Index)
            {
                if (!double.TryParse(dgv_alph[e.ColumnIndex, e.RowIndex].Value.ToString(), out _))
                {
                    dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;
                    _wrongdgv = true;
                    return;
                }

                dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = "";
                _wrongdgv = DgvHasErrors();
            }
        }

        /// <summary>
        /// True when any cell in either grid still has error text and a value that fails to parse.
        /// A cell with leftover error text but a now numeric value is ignored, and a null value
        /// converts to an empty string, which fails.
        /// </summary>
        private bool DgvHasErrors()
        {
            foreach (var dgv in new[] { dgv_dig, dgv_alph })
                foreach (DataGridViewRow row in dgv.Rows)
                    foreach (DataGridViewCell cell in row.Cells)
                        if (!string.IsNullOrEmpty(cell.ErrorText) && !double.TryParse(Convert.ToString(cell.Value), out _)) return true;
            return false;
        }

        #endregion

        /// <summary>
        /// Runs after the tab changes and loads the new tab's dimension flags and index state into
        /// the shared checkboxes. _selectingTab stays raised until the finally block, so these
        /// assignments neither write back into the structs nor rewrite the index column.
        /// </summary>
        private void tc_main_Selected(object sender, TabControlEventArgs e)
        {
            try
            {
                _selectingTab = true;

                if (tc_main.SelectedTab == tp_dig)
                {
                    chb_dimchain.Checked = DimDigt.DimChain == CheckState.Checked;
                    chb_dimtotal.Checked = DimDigt.DimTotal == CheckState.Checked;
                }
                else
                {
                    chb_dimchain.Checked = DimAlph.DimChain == CheckState.Checked;
                    chb_dimtotal.Checked = DimAlph.DimTotal == CheckState.Checked;
                }

                SetIndexC();
            }
            finally
            {
                _selectingTab = false;
            }
        }

        /// <summary>
        /// Runs only after Validating has accepted the text, so the conversion sees a number;
        /// degrees become radians.
        /// </summary>
        private void txt_angle_Validated(object sender, EventArgs e)
        {
            Rotation = SupportClass.ToRadian(Convert.ToDouble(txt_angle.Text));
        }

        /// <summary>
        /// Rejects text that is not a number or that lies outside -359 to 359, and keeps focus in
        /// the box; 360 is refused and -90 accepted.
        /// </summary>
        private void txt_angle_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!double.TryParse(txt_angle.Text, out var value))
            {
                e.Cancel = true;
                txt_angle.Focus();
            }
            else
            {
                if ((value > 359) || (value < -359))
                {
                    e.Cancel = true;
                    txt_angle.Focus();
                }
                else
                    e.Cancel = false;
            }
        }

        /// <summary>
        /// A mutable struct held in fields, so assigning DimDigt.DimChain changes the stored value
        /// in place.
        /// </summary>
        private struct Dimensions
        {
            public CheckState DimTotal;
            public CheckState DimChain;
        }

        /// <summary>
        /// Hides System.Windows.Forms.CheckState inside this class; the dimension flags are only
        /// ever given Checked or Unchecked.
        /// </summary>
        public enum CheckState
        {
            Checked,
            Unchecked,
            Indeterminate
        }

        /// <summary>
        /// Opens the style manager for the axis style under a document lock and a transaction. For
        /// an existing axis, or when the manager is not closed with OK, it just commits. For a new
        /// axis it applies the document's default axis-grid style, falling back to a fresh
        /// AxisLineGridStyleClass when the lookup does not return that type.
        /// </summary>
        private void _btnStyle_Click(object sender, EventArgs e)
        {
            var doc = AcAp.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var odlg = new StyleManagerDialog(doc, tr, _axis.Style);
                    if (AcAp.ShowModalDialog(odlg) != DialogResult.OK || !_new)
                    {
                        tr.Commit();
                        return;
                    }
                    var styleId = MainClass.GetStylesByDoc(null).GetDefaultStyleId(EntityTypeEnum.AxisLineGrid);
                    _axis.ChangeStyle(MainClass.GetStylesByDoc(null)
                                          .GetStyle(EntityTypeEnum.AxisLineGrid, styleId) as
                                      AxisLineGridStyleClass ??
                                      new AxisLineGridStyleClass());
                    tr.Commit();
                }
            }
        }

        private void ShowHelp()
        {
            // Opens the help file at the fixed topic page for this dialog.
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic,
                @"Html\OrthogonalGridPlan.htm");
        }

        /// <summary>
        /// Handles F1 before the focused control sees it; returning true marks the key as consumed,
        /// and all other keys go to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message message, Keys keys)
        {
            switch (keys)
            {
                case Keys.F1:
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
