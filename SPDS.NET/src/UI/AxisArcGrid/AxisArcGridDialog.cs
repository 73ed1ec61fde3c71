/*
 * Edits an arc-and-radial axis grid in two tables: radial axes with numeric names, placed by angle
 * and angle step, and arc axes with letter names, placed by offset and step. The constructor
 * copies the axis's dimension flags into two per-tab structs, and Load translates the captions and
 * fills both tables from the axis or with three sample rows. Cell, add and delete handlers keep
 * each row's cumulative value equal to the previous row's value plus its own step. OK is blocked
 * while _wrongpoint or _wrongdgv is set. Otherwise it takes the insertion point, rebuilds the axis
 * lists from the rows that parse, writes the dimension flags back and closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcEd = Autodesk.AutoCAD.EditorInput;
using SPDS.NET;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using AcDbApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.UI.AxisArcGrid
{
    /// <summary>
    /// After DialogResult.OK the results are read from Axis, which is changed in place, and from
    /// InsertionPoint and Rotation.
    /// </summary>
    internal class AxisArcGridDialog : Form
    {
        /// <summary>
        /// Set by the tb_x and tb_y TextChanged handlers while either box is not a number. While it
        /// is true, OK does nothing.
        /// </summary>
        private bool _wrongpoint = false;
        /// <summary>
        /// Set by the CellEndEdit handlers when an edited angle, offset or step is missing, not a
        /// number or out of range. Each check of those columns first resets it, so only the latest
        /// checked edit decides it. While it is true, OK does nothing.
        /// </summary>
        private bool _wrongdgv = false;
        /// <summary>
        /// Editor passed to SupportClass.PickPoint, both from the pick button and from OK when
        /// picking in the drawing is checked.
        /// </summary>
        private readonly AcEd.Editor _ed;

        /// <summary>
        /// Starts at the origin. It is replaced by the constructor's point, by a pick (it is passed
        /// by ref), or on OK by the X/Y text.
        /// </summary>
        private Point3d _basepoint = new Point3d(0, 0, 0);

        /// <summary>
        /// Holds the point chosen on OK, either picked or parsed from the X/Y boxes.
        /// </summary>
        public Point3d InsertionPoint
        {
            get { return _basepoint; }
        }

        /// <summary>
        /// Rotation in radians. Load shows it as negated degrees, and txt_angle_Validated turns the
        /// typed degrees back with the sign flipped.
        /// </summary>
        public double Rotation { get; private set; }

        /// <summary>
        /// True only when the constructor received a point. Load then switches off picking and
        /// shows the point's coordinates.
        /// </summary>
        private bool _wopoint;

        /// <summary>
        /// Either the instance passed to the constructor or a fresh one. OK clears and refills its
        /// two lists and sets its four dimension flags.
        /// </summary>
        public AxisArcGridClass Axis
        {
            get { return _axis; }
        }

        // Checkbox flags to create axes.
        public enum CheckState
        {
            /// <summary>
            /// This enum hides System.Windows.Forms.CheckState inside the class, which is why
            /// SetIndexC and InitializeComponent spell out the full name. Every comparison in the
            /// class is against Checked, so any other value counts as off.
            /// </summary>
            Checked = 0,
            Unchecked = 1,
            Indeterminate = 2
        }

        /// <summary>
        /// Dimension choices for the radial tab. chb_dimchain and chb_dimtotal are shared by both
        /// tabs, so this struct and DimAlph keep each tab's choices while the other tab is shown.
        /// </summary>
        private Dimensions DimDigt;
        private Dimensions DimAlph;

        // Structure for the checkbox dimension.
        private struct Dimensions
        {
            /// <summary>
            /// Whether a total dimension is wanted for the tab's axes; copied to DimTotalDigt or
            /// DimTotalAlph on OK.
            /// </summary>
            public CheckState DimTotal;
            /// <summary>
            /// Whether a chain dimension is wanted; copied to DimChainDigt or DimChainAlph on OK.
            /// </summary>
            public CheckState DimChain;
        }

        /// <summary>
        /// True while tc_main_Selected loads the shared checkboxes. Their CheckedChanged handlers
        /// then skip writing into the structs, and chb_index_c_CheckedChanged skips rewriting the
        /// rows.
        /// </summary>
        private bool _selectingTab = false;
        /// <summary>
        /// True while SetIndexC sets chb_index_c from the table. That change must not reach
        /// chb_index_c_CheckedChanged, which would overwrite every index cell.
        /// </summary>
        private bool _chb_index_updating = false;

        /// <summary>
        /// True when no axis was passed and a new one was created.
        /// </summary>
        private readonly bool _new;

        private readonly AxisArcGridClass _axis;

        /// <summary>
        /// bp is nullable so that an absent point can be told apart from a passed origin. rotation
        /// is in radians.
        /// </summary>
        public AxisArcGridDialog(AcEd.Editor ed, AxisArcGridClass axis = null, Point3d? bp = null, double rotation = 0)
        {
            _ed = ed;

            // A null axis is replaced by a new one, so _axis is never null after this line.
            _axis = axis ?? new AxisArcGridClass();
            _new = axis == null;

            // If the base point is passed.
            if (bp != null)
            {
                _basepoint = bp.Value;
                _wopoint = true;
            }

            Rotation = rotation;

            // Data is loaded into the form checkboxes.
            DimDigt.DimTotal = _axis.DimTotalDigt ? CheckState.Checked : CheckState.Unchecked;
            DimDigt.DimChain = _axis.DimChainDigt ? CheckState.Checked : CheckState.Unchecked;

            DimAlph.DimTotal = _axis.DimTotalAlph ? CheckState.Checked : CheckState.Unchecked;
            DimAlph.DimChain = _axis.DimChainAlph ? CheckState.Checked : CheckState.Unchecked;

            // Builds the controls and wires their handlers. The Load handler, which fills the
            // tables, runs later, when the form is first shown.
            InitializeComponent();
        }

        private void AxisArcGridDialog_Load(object sender,EventArgs e)
        {
            // All captions come from MainClass.lang. Column headers are looked up by column Name,
            // so renaming a column in InitializeComponent breaks these lines.
            var axisLang = MainClass.lang.Axis;
            Text = MainClass.lang.Forms.AxisArcGrid;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;
            tp_dig.Text = axisLang.Digital;
            tp_alph.Text = axisLang.Alphabetical;
            tsb_add_dig.Text = axisLang.Add;
            tsb_add_alph.Text = axisLang.Add;
            tsb_delete_dig.Text = axisLang.Delete;
            tsb_delete_alph.Text = axisLang.Delete;
            tsb_steps_dig.Text = axisLang.Step;
            tsb_steps_alph.Text = axisLang.Step;
            dgv_dig.Columns["cd_fullname"].HeaderText = axisLang.FullName;
            dgv_alph.Columns["ca_fullname"].HeaderText = axisLang.FullName;
            dgv_dig.Columns["cd_prefix"].HeaderText = axisLang.Prefix;
            dgv_alph.Columns["ca_prefix"].HeaderText = axisLang.Prefix;
            dgv_dig.Columns["cd_name"].HeaderText = axisLang.Name;
            dgv_alph.Columns["ca_name"].HeaderText = axisLang.Name;
            dgv_dig.Columns["cd_index"].HeaderText = axisLang.Index;
            dgv_alph.Columns["ca_index"].HeaderText = axisLang.Index;
            dgv_dig.Columns["cd_angle"].HeaderText = axisLang.Angle;
            dgv_alph.Columns["ca_offset"].HeaderText = axisLang.Offset;
            dgv_dig.Columns["cd_step"].HeaderText = axisLang.AngleStep;
            dgv_alph.Columns["ca_step"].HeaderText = axisLang.Step;
            gb_point.Text = axisLang.InsertionPoint;
            chb_pickpoint.Text = axisLang.PickDWG;
            gb_markers.Text = axisLang.Markers;
            chb_index_c.Text = axisLang.CIndex;
            gb_angle.Text = axisLang.Rotation;
            lbl_angle.Text = axisLang.Angle;
            toolTip.SetToolTip(txt_angle, axisLang.TipsAngleCw);
            gb_dims.Text = axisLang.AxialDimensions;
            chb_dimchain.Text = axisLang.DimensionalChain;
            chb_dimtotal.Text = axisLang.TotalDimension;

            // Установка состояния чекбоксов (после перевода текста).

            if (tc_main.SelectedTab == tp_dig)
            {
                // The handlers are attached only after these assignments, so setting the initial
                // state does not fire them and does not write back into the structs.
                chb_dimchain.Checked = DimDigt.DimChain == CheckState.Checked;
                chb_dimtotal.Checked = DimDigt.DimTotal == CheckState.Checked;
            }
            else
            {
                chb_dimchain.Checked = DimAlph.DimTotal == CheckState.Checked;
                chb_dimtotal.Checked = DimAlph.DimTotal == CheckState.Checked;
            }

            // Setting the handler.
            chb_dimchain.CheckedChanged += (o, args) =>
            {
                // Skipped during a tab switch, so loading the other tab's values into the checkbox
                // does not overwrite the struct being read.
                if (_selectingTab) return;

                // The change is stored in the struct of the tab currently shown.
                if (tc_main.SelectedTab == tp_dig)
                    DimDigt.DimChain = chb_dimchain.Checked ? CheckState.Checked : CheckState.Unchecked;
                else
                    DimAlph.DimChain = chb_dimchain.Checked ? CheckState.Checked : CheckState.Unchecked;
            };
            chb_dimtotal.CheckedChanged += (o, args) =>
            {
                // Same guard as for the chain checkbox: ignored while tc_main_Selected is loading
                // the checkbox.
                if (_selectingTab) return;

                if (tc_main.SelectedTab == tp_dig)
                    DimDigt.DimTotal = chb_dimtotal.Checked ? CheckState.Checked : CheckState.Unchecked;
                else
                    DimAlph.DimTotal = chb_dimtotal.Checked ? CheckState.Checked : CheckState.Unchecked;
            };

            // Data loading.
            if (_axis.GridDigt.Count == 0)
            {
                // Fill in the data (for example).
                dgv_dig.Rows.Add();
                // The sample radial axes 1, 2, 3 sit at 0, 45 and 90 degrees with steps 0, 45 and
                // 45, so each angle equals the previous angle plus its own step (45 = 0 + 45, 90 =
                // 45 + 45).
                dgv_dig.Rows[0].Cells["cd_fullname"].Value = "1";
                dgv_dig.Rows[0].Cells["cd_name"].Value = "1";
                dgv_dig.Rows[0].Cells["cd_angle"].Value = "0";
                dgv_dig.Rows[0].Cells["cd_step"].Value = "0";
                dgv_dig.Rows.Add();
                dgv_dig.Rows[1].Cells["cd_fullname"].Value = "2";
                dgv_dig.Rows[1].Cells["cd_name"].Value = "2";
                dgv_dig.Rows[1].Cells["cd_angle"].Value = "45";
                dgv_dig.Rows[1].Cells["cd_step"].Value = "45";
                dgv_dig.Rows.Add();
                dgv_dig.Rows[2].Cells["cd_fullname"].Value = "3";
                dgv_dig.Rows[2].Cells["cd_name"].Value = "3";
                dgv_dig.Rows[2].Cells["cd_angle"].Value = "90";
                dgv_dig.Rows[2].Cells["cd_step"].Value = "45";
            }
            else    // Availability of data (filling).
            {
                for (int i = 0; i < _axis.GridDigt.Count; i++)
                {
                    // Each stored line gives one row. The full name comes from Text1.ToString()
                    // and the prefix, name and suffix go into their own cells.
                    AxisPolarGridLine gridString = _axis.GridDigt[i];
                    int row = dgv_dig.Rows.Add();
                    dgv_dig.Rows[row].Cells["cd_fullname"].Value = gridString.Text1.ToString();
                    dgv_dig.Rows[row].Cells["cd_prefix"].Value = gridString.Text1.Prefix;
                    dgv_dig.Rows[row].Cells["cd_name"].Value = gridString.Text1.Name;
                    dgv_dig.Rows[row].Cells["cd_index"].Value = gridString.Text1.Suffix;
                    // Formatted in the current culture so that double.TryParse and float.TryParse,
                    // which use the current culture, can read the values back.
                    dgv_dig.Rows[row].Cells["cd_angle"].Value = gridString.Angle.ToString(System.Globalization.CultureInfo.CurrentCulture);
                    dgv_dig.Rows[row].Cells["cd_step"].Value = gridString.Step.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            // The first radial axis has no previous row, so its angle and step are locked and
            // greyed. The cell-change handlers also skip step recalculation for row 0.
            dgv_dig.Rows[0].Cells["cd_angle"].ReadOnly = true;
            dgv_dig.Rows[0].Cells["cd_angle"].Style.BackColor = Color.FromArgb(224, 224, 224);
            dgv_dig.Rows[0].Cells["cd_step"].ReadOnly = true;
            dgv_dig.Rows[0].Cells["cd_step"].Style.BackColor = Color.FromArgb(224, 224, 224);

            // Base spacing for the sample arc axes: 50 drawing units times the overall scale. With
            // a scale of 100, step is 5000 and the samples get offsets 5000, 10000 and 15000 with
            // steps 0, 5000 and 5000.
            double step = 50 * SupportClass.GetOverallScale();

            if (_axis.GridAlph.Count == 0)
            {
                // Fill in the data (for example).
                dgv_alph.Rows.Add();
                // The first three entries of ConstantClass.LettersRU name the sample arc axes.
                dgv_alph.Rows[0].Cells["ca_fullname"].Value = ConstantClass.LettersRU[0];
                dgv_alph.Rows[0].Cells["ca_name"].Value = ConstantClass.LettersRU[0];
                dgv_alph.Rows[0].Cells["ca_offset"].Value = step.ToString(System.Globalization.CultureInfo.CurrentCulture);
                dgv_alph.Rows[0].Cells["ca_step"].Value = "0";
                dgv_alph.Rows.Add();
                dgv_alph.Rows[1].Cells["ca_fullname"].Value = ConstantClass.LettersRU[1];
                dgv_alph.Rows[1].Cells["ca_name"].Value = ConstantClass.LettersRU[1];
                dgv_alph.Rows[1].Cells["ca_offset"].Value = (step * 2).ToString(System.Globalization.CultureInfo.CurrentCulture);
                dgv_alph.Rows[1].Cells["ca_step"].Value = step.ToString(System.Globalization.CultureInfo.CurrentCulture);
                dgv_alph.Rows.Add();
                dgv_alph.Rows[2].Cells["ca_fullname"].Value = ConstantClass.LettersRU[2];
                dgv_alph.Rows[2].Cells["ca_name"].Value = ConstantClass.LettersRU[2];
                dgv_alph.Rows[2].Cells["ca_offset"].Value = (step * 3).ToString(System.Globalization.CultureInfo.CurrentCulture);
                dgv_alph.Rows[2].Cells["ca_step"].Value = step.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            else    // Availability of data (filling).
            {
                for (int i = 0; i < _axis.GridAlph.Count; i++)
                {
                    AxisArcGridLine gridString = _axis.GridAlph[i];
                    int row = dgv_alph.Rows.Add();
                    dgv_alph.Rows[row].Cells["ca_fullname"].Value = gridString.Text1.ToString();
                    dgv_alph.Rows[row].Cells["ca_prefix"].Value = gridString.Text1.Prefix;
                    dgv_alph.Rows[row].Cells["ca_name"].Value = gridString.Text1.Name;
                    dgv_alph.Rows[row].Cells["ca_index"].Value = gridString.Text1.Suffix;
                    // Offset and step are stored as numbers here, not strings. Every reader parses
                    // value.ToString(), so both forms are accepted.
                    dgv_alph.Rows[row].Cells["ca_offset"].Value = gridString.Offset;
                    dgv_alph.Rows[row].Cells["ca_step"].Value = gridString.Step;

                    // True only for the first loaded line, when row 0 has just been added.
                    if (dgv_alph.RowCount == 1)
                    {
                        dgv_alph.Rows[row].Cells["ca_step"].ReadOnly = true;
                        dgv_alph.Rows[row].Cells["ca_step"].Style.BackColor = Color.FromArgb(224, 224, 224);
                    }
                }
            }

            // Repeated after both fill paths so row 0's step is locked whether the rows are
            // samples or loaded.
            dgv_alph.Rows[0].Cells["ca_step"].ReadOnly = true;
            dgv_alph.Rows[0].Cells["ca_step"].Style.BackColor = Color.FromArgb(224, 224, 224);

            // If the insertion point is passed.
            if (_wopoint)
            {
                // Unchecking runs chb_pickpoint_CheckedChanged, which enables the X/Y boxes.
                // Setting their text fires the TextChanged validators, and these clear _wrongpoint
                // once both boxes parse.
                chb_pickpoint.Checked = false;
                // F3 gives three decimals in the current culture, which matches the parsing done
                // in tb_x_TextChanged and on OK.
                tb_x.Text = _basepoint.X.ToString("F3", System.Globalization.CultureInfo.CurrentCulture);
                tb_y.Text = _basepoint.Y.ToString("F3", System.Globalization.CultureInfo.CurrentCulture);
            }

            // Translate radians to degrees.
            txt_angle.Text = Math.Round(-(SupportClass.ToDegree(Rotation)), MidpointRounding.AwayFromZero).ToString(System.Globalization.CultureInfo.CurrentCulture);

            // Called once the first table is filled, so the index checkbox reflects the loaded
            // suffixes.
            SetIndexC();
        }

        /// <summary>
        /// A method that sets the index checkbox state from the markers of the current grid.
        /// </summary>
        private void SetIndexC()
        {
            // The flag is reset in finally so that an exception here cannot leave
            // chb_index_c_CheckedChanged blocked for good.
            try
            {
                _chb_index_updating = true;
                // Works on the table of the tab shown, with that table's index column.
                var dgv = tc_main.SelectedTab == tp_dig ? dgv_dig : dgv_alph;
                string colname = (tc_main.SelectedTab == tp_dig) ? "cd_index" : "ca_index";

                // If all the markers in the grid are marked
                if (dgv.Rows.Cast<DataGridViewRow>().All(i => i.Cells[colname].Value is string &&
                                                              ((string)i.Cells[colname].Value).EndsWith("c")))
                {
                    // All rows end with "c". All() is true on an empty sequence, so an empty table
                    // also lands here and shows checked.
                    chb_index_c.Checked = true;
                    chb_index_c.CheckState = System.Windows.Forms.CheckState.Checked;
                }
                else
                {
                    // If none of the grid markers are checked.
                    if (dgv.Rows.Cast<DataGridViewRow>().All(i => !(i.Cells[colname].Value is string) ||
                                                                  !((string)i.Cells[colname].Value).EndsWith("c")))
                    {
                        // No row ends with "c". A null or non-string index cell counts as not
                        // ending with "c".
                        chb_index_c.Checked = false;
                        chb_index_c.CheckState = System.Windows.Forms.CheckState.Unchecked;
                    }
                    else
                    {
                        // If not all markers in the grid are used.
                        chb_index_c.Checked = true;
                        // Mixed case, for example suffixes "c", "" and "1c". Checked stays true so
                        // that adding a row still appends "c", while the box shows the
                        // Indeterminate state.
                        chb_index_c.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                    }
                }
            }
            finally
            {
                // Cleared however the method leaves, so later user clicks on chb_index_c reach its
                // handler again.
                _chb_index_updating = false;
            }
        }

        /// <summary>
        /// Event that is triggered after a cell has had its value changed.
        /// </summary>
        private void dgv_dig_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Guards the row lookups below when the table has no rows.
            if (dgv_dig.Rows.Count == 0) return;

            // Changing the auto-numbered data.
            if (e.ColumnIndex == 1 || e.ColumnIndex == 2 || e.ColumnIndex == 3)
            {
                // Columns 1 to 3 are prefix, name and index in the order given to
                // Columns.AddRange. The read-only full name is rebuilt as their concatenation with
                // nulls treated as empty; prefix "", name "3" and index "c" give "3c".
                object prefix = dgv_dig.Rows[e.RowIndex].Cells["cd_prefix"].Value;
                object name = dgv_dig.Rows[e.RowIndex].Cells["cd_name"].Value;
                object index = dgv_dig.Rows[e.RowIndex].Cells["cd_index"].Value;
                string value0 = "";
                string value1 = "";
                string value2 = "";

                if (prefix != null)
                {
                    value0 = prefix.ToString();
                }
                if (name != null)
                {

                    value1 = name.ToString();
                }
                if (index != null)
                {

                    value2 = index.ToString();
                }

                dgv_dig.Rows[e.RowIndex].Cells["cd_fullname"].Value = value0 + value1 + value2;

            }
            // Changing an angle value.
            else if (e.ColumnIndex == 4)
            {
                // Angle edit. The edited row's step becomes its angle minus the previous angle,
                // and every later row's angle becomes the previous angle plus its own step. With
                // angles 0, 45, 90 and steps 0, 45, 45, setting row 1 to 60 gives step 15, and row
                // 2 becomes 60 + 45 = 105.
                float angle = 0;
                float angle1 = 0;
                float step = 0;

                // First recalculate the step of the edited row from the previous angle.
                if (e.RowIndex > 0)
                {
                    object cd_angle = dgv_dig.Rows[e.RowIndex - 1].Cells["cd_angle"].Value;
                    object cd_angle1 = dgv_dig.Rows[e.RowIndex].Cells["cd_angle"].Value;
                    // A cell that does not parse ends the recalculation at once, leaving the rows
                    // done so far changed. A null cell skips parsing, so the variable keeps its
                    // current value, which is 0 at first.
                    if (cd_angle != null && !float.TryParse(cd_angle.ToString(), out angle))
                    {
                        return;
                    }
                    if (cd_angle1 != null && !float.TryParse(cd_angle1.ToString(), out angle1))
                    {
                        return;
                    }
                    step = angle1 - angle;

                    // Stored as a float, not a string. Later parsers read it through ToString().
                    dgv_dig.Rows[e.RowIndex].Cells["cd_step"].Value = step;
                }

                // Recalculation of the angles of the following rows.
                for (int i = e.RowIndex + 1; i < dgv_dig.Rows.Count; i++)
                {
                    // Getting the angle and step values.
                    object cd_angle = dgv_dig.Rows[i - 1].Cells["cd_angle"].Value;
                    // Later rows keep their own step and only move their angle.
                    object cd_step = dgv_dig.Rows[i].Cells["cd_step"].Value;
                    if (cd_angle != null && !float.TryParse(cd_angle.ToString(), out angle))
                    {
                        return;
                    }
                    if (cd_step != null && !float.TryParse(cd_step.ToString(), out step))
                    {
                        return;
                    }
                    dgv_dig.Rows[i].Cells["cd_angle"].Value = angle + step;
                }
            }
            // Changing step data.
            else if (e.ColumnIndex == 5)
            {
                // Row 0's step is locked and has no previous row, so changing it recalculates
                // nothing.
                if (e.RowIndex < 1) return;

                float angle = 0;
                float sumangle;
                float step = 0;

                // Getting the angle and step values.
                object cd_angle = dgv_dig.Rows[e.RowIndex - 1].Cells["cd_angle"].Value;
                object cd_step = dgv_dig.Rows[e.RowIndex].Cells["cd_step"].Value;
                if (cd_angle != null && !float.TryParse(cd_angle.ToString(), out angle))
                {
                    return;
                }
                if (cd_step != null && !float.TryParse(cd_step.ToString(), out step))
                {
                    return;
                }
                // New angle is the previous angle plus this step. With a previous angle of 45 and
                // a step changed to 30, the row moves to 75 and later rows shift by the same
                // amount.
                sumangle = angle + step;
                dgv_dig.Rows[e.RowIndex].Cells["cd_angle"].Value = sumangle;

                if (e.RowIndex < dgv_dig.RowCount - 1)
                {
                    // Propagates down the table so each later angle is the previous angle plus its
                    // own unchanged step.
                    for (int i = e.RowIndex + 1; i < dgv_dig.RowCount; i++)
                    {
                        // Getting the angle and step values.
                        cd_angle = dgv_dig.Rows[i - 1].Cells["cd_angle"].Value;
                        cd_step = dgv_dig.Rows[i].Cells["cd_step"].Value;
                        if (cd_angle != null && !float.TryParse(cd_angle.ToString(), out angle))
                        {
                            return;
                        }
                        if (cd_step != null && !float.TryParse(cd_step.ToString(), out step))
                        {
                            return;
                        }
                        sumangle = angle + step;
                        dgv_dig.Rows[i].Cells["cd_angle"].Value = sumangle;
                    }
                }
            }

            // Control of states and availability of Cheking.
            SetIndexC();
        }

        /// <summary>
        /// Event that is triggered after a cell has had its value changed.
        /// </summary>
        private void dgv_alph_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Same guard as the radial table: nothing to recalculate without rows.
            if (dgv_alph.Rows.Count == 0) return;
            
            // Changing the auto-numbered data.
            if (e.ColumnIndex == 1 || e.ColumnIndex == 2 || e.ColumnIndex == 3)
            {
                // Rebuilds the read-only full name exactly as in the radial table, from prefix,
                // name and index with nulls as empty.
                object prefix = dgv_alph.Rows[e.RowIndex].Cells["ca_prefix"].Value;
                object name = dgv_alph.Rows[e.RowIndex].Cells["ca_name"].Value;
                object index = dgv_alph.Rows[e.RowIndex].Cells["ca_index"].Value;
                string value0 = "";
                string value1 = "";
                string value2 = "";

                if (prefix != null)
                {
                    value0 = prefix.ToString();
                }
                if (name != null)
                {

                    value1 = name.ToString();
                }
                if (index != null)
                {

                    value2 = index.ToString();
                }

                dgv_alph.Rows[e.RowIndex].Cells["ca_fullname"].Value = value0 + value1 + value2;
            }
            // Changing an offset value.
            else if (e.ColumnIndex == 4)
            {
                // Removal of the first element from the calculation.
                if (e.RowIndex < 1) return;

                // Offset edit. Only this row's step is recomputed as its offset minus the previous
                // offset, and later rows keep their offsets and steps. With offsets 5000 and 8000,
                // the step of row 1 becomes 3000.
                double size = 0;
                double size1 = 0;
                double step;

                // Getting the offset values.
                object ca_offset = dgv_alph.Rows[e.RowIndex - 1].Cells["ca_offset"].Value;
                object ca_offset1 = dgv_alph.Rows[e.RowIndex].Cells["ca_offset"].Value;
                if (ca_offset != null && !double.TryParse(ca_offset.ToString(), out size))
                {
                    return;
                }
                if (ca_offset1 != null && !double.TryParse(ca_offset1.ToString(), out size1))
                {
                    return;
                }
                // Written back as a double; parsing elsewhere goes through ToString().
                step = size1 - size;

                dgv_alph.Rows[e.RowIndex].Cells["ca_step"].Value = step;

            }
            // Changing step data.
            else if (e.ColumnIndex == 5)
            {
                // Removal of the first element from the calculation.
                if (e.RowIndex < 1) return;

                // Step edit. The row's offset becomes the previous offset plus the step, and every
                // later offset is rebuilt the same way. With offsets 5000, 10000, 15000 and row
                // 1's step changed to 3000, row 1 becomes 8000 and row 2 becomes 8000 + 5000 =
                // 13000.
                double size = 0;
                double step;
                double sumstep = 0;

                // Getting the offset and step values.
                object ca_offset = dgv_alph.Rows[e.RowIndex - 1].Cells["ca_offset"].Value;
                object ca_step = dgv_alph.Rows[e.RowIndex].Cells["ca_step"].Value;
                if (ca_offset != null && !double.TryParse(ca_offset.ToString(), out size))
                {
                    return;
                }
                if (ca_step != null && !double.TryParse(ca_step.ToString(), out sumstep))
                {
                    return;
                }
                step = size + sumstep;
                dgv_alph.Rows[e.RowIndex].Cells["ca_offset"].Value = step;

                if (e.RowIndex < dgv_alph.RowCount - 1)
                {
                    // Each later row keeps its step and takes its offset from the freshly updated
                    // row above it.
                    for (int i = e.RowIndex + 1; i < dgv_alph.RowCount; i++)
                    {
                        // Получение значений смещения и шага.
                        ca_offset = dgv_alph.Rows[i - 1].Cells["ca_offset"].Value;
                        ca_step = dgv_alph.Rows[i].Cells["ca_step"].Value;
                        if (ca_offset != null && !double.TryParse(ca_offset.ToString(), out size))
                        {
                            return;
                        }
                        if (ca_step != null && !double.TryParse(ca_step.ToString(), out sumstep))
                        {
                            return;
                        }
                        step = size + sumstep;
                        dgv_alph.Rows[i].Cells["ca_offset"].Value = step;
                    }
                }
            }

            // Control of states and availability of Cheking.
            SetIndexC();
        }

        private void chb_pickpoint_CheckedChanged(object sender, EventArgs e)
        {
            // When picking in the drawing is checked, the point is taken on OK, so the manual X/Y
            // inputs and the immediate pick button are disabled.
            button_pickpoint.Enabled = !chb_pickpoint.Checked;
            label_x.Enabled = !chb_pickpoint.Checked;
            label_y.Enabled = !chb_pickpoint.Checked;
            tb_x.Enabled = !chb_pickpoint.Checked;
            tb_y.Enabled = !chb_pickpoint.Checked;
        }

        private void chb_index_c_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores changes made by code: the tab-switch reload and SetIndexC's own update of
            // this checkbox.
            if (_selectingTab || _chb_index_updating) return;

            // In the Indeterminate state Checked is still true, so a click first leaves that state
            // and then writes "c" or an empty string to every row.
            var chbValue = chb_index_c.Checked ? "c" : string.Empty;
            var dgv = tc_main.SelectedTab == tp_dig ? dgv_dig : dgv_alph;
            string colname = (tc_main.SelectedTab == tp_dig) ? "cd_index" : "ca_index";

            // Set the index in every row and recalculate it.
            for (int i = 0; i < dgv.RowCount; i++)
            {
                // Each row's index cell is overwritten with the same suffix, replacing any suffix
                // typed by hand.
                var cell = dgv.Rows[i].Cells[colname];
                cell.Value = chbValue;
                if (dgv == dgv_dig)
                {
                    // The cell-change handler is called directly with the index column so the full
                    // name is rebuilt. It ends in SetIndexC, which sets _chb_index_updating, so
                    // this handler is not re-entered.
                    dgv_dig_CellValidated(this, new DataGridViewCellEventArgs(cell.ColumnIndex, i));
                }
                else
                {
                    dgv_alph_CellValidated(this, new DataGridViewCellEventArgs(cell.ColumnIndex, i));
                }
            }
        }

        private void button_pickpoint_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is hidden so the user can click in the drawing, and it is shown again
                // in finally even if the pick throws.
                Hide();
                SupportClass.PickPoint(_ed, ref _basepoint);
                // Setting the text fires tb_x_TextChanged and tb_y_TextChanged, which re-check
                // _wrongpoint.
                tb_x.Text = _basepoint.X.ToString("F3", System.Globalization.CultureInfo.CurrentCulture);
                tb_y.Text = _basepoint.Y.ToString("F3", System.Globalization.CultureInfo.CurrentCulture);
            }
            finally
            {
                Show();
            }
        }

        /// <summary>
        /// Add button click event on tsb_add_dig.
        /// </summary>
        private void tsb_add_dig_Click(object sender, EventArgs e)
        {
            // New row's index. The suffix follows chb_index_c.Checked, which is also true in the
            // Indeterminate state.
            int i = dgv_dig.Rows.Add();
            string index = (chb_index_c.Checked) ? "c" : "";

            // An empty table gets axis "1" at angle 0, with its step cell locked.
            if (i == 0)  // Фill in the data.
            {
                dgv_dig.Rows[i].Cells["cd_fullname"].Value = "1" + index;
                dgv_dig.Rows[i].Cells["cd_prefix"].Value = "";
                dgv_dig.Rows[i].Cells["cd_name"].Value = "1";
                dgv_dig.Rows[i].Cells["cd_index"].Value = index;
                dgv_dig.Rows[i].Cells["cd_angle"].Value = "0";
                dgv_dig.Rows[i].Cells["cd_step"].Value = "45";
                dgv_dig.Rows[i].Cells["cd_step"].ReadOnly = true;
            }
            else
            {
                // Getting the string value of the cell.
                string oldNumString = dgv_dig.Rows[i - 1].Cells["cd_name"].Value as string;
                if (oldNumString == null) return;

                // Calculating the next auto-numbering value.
                IAutoNumerator auto = SupportClass.GetAutoNumerator(oldNumString);
                string newNumString = auto.NextNumber;

                // Filling in the data.
                dgv_dig.Rows[i].Cells["cd_fullname"].Value = newNumString + index;
                dgv_dig.Rows[i].Cells["cd_prefix"].Value = "";
                dgv_dig.Rows[i].Cells["cd_name"].Value = newNumString;
                dgv_dig.Rows[i].Cells["cd_index"].Value = index;
                dgv_dig.Rows[i].Cells["cd_angle"].Value = "";
                // The default step is 45. From the third row on, the previous row's step is
                // copied, so rows 0, 45, 90 with steps 0, 45, 45 give a new step of 45.
                double step = 45;

                // Getting the next parameter.
                if (i > 1)
                {
                    object step2 = dgv_dig.Rows[i - 1].Cells["cd_step"].Value;
                    if (step2 != null) double.TryParse(step2.ToString(), out step);
                }
                dgv_dig.Rows[i].Cells["cd_step"].Value = step;

                // Calculation of intermediate values.
                double angle = 0;
                double angleSum;
                double step2dig = 0;
                object oldstep = dgv_dig.Rows[i - 1].Cells["cd_angle"].Value;
                object cella = dgv_dig.Rows[i].Cells["cd_step"].Value;
                if (oldstep != null && !double.TryParse(oldstep.ToString(), out angle))
                {
                    return;
                }
                if (cella != null && !double.TryParse(cella.ToString(), out step2dig))
                {
                    return;
                }
                // New angle is the previous angle plus the step: 90 + 45 = 135 in the example
                // above.
                angleSum = angle + step2dig;
                dgv_dig.Rows[i].Cells["cd_angle"].Value = angleSum;

                // Recalculation of variable grids.
                if (i < dgv_dig.RowCount - 1)
                {
                    int b = i + 1;
                    for (; i < dgv_dig.RowCount; i++)
                    {
                        oldstep = dgv_dig.Rows[b - 1].Cells["cd_angle"].Value;
                        cella = dgv_dig.Rows[b].Cells["cd_step"].Value;
                        if (oldstep != null && !double.TryParse(oldstep.ToString(), out angle))
                        {
                            return;
                        }
                        if (cella != null && !double.TryParse(cella.ToString(), out step2dig))
                        {
                            return;
                        }
                        angleSum = angle + step2dig;

                        dgv_dig.Rows[b].Cells["cd_angle"].Value = angleSum;
                    }
                }
            }

            // Setting the style.
            dgv_dig.Rows[0].Cells["cd_step"].ReadOnly = true;
            dgv_dig.Rows[0].Cells["cd_step"].Style.BackColor = Color.FromArgb(224, 224,
                224);
            // Setting the style for lines other than the first.
            for (int b = 1; b < _axis.GridDigt.Count; b++)
            {
                dgv_dig.Rows[b].Cells["cd_angle"].ReadOnly = true;
                dgv_dig.Rows[b].Cells["cd_angle"].Style.BackColor = Color.FromArgb(224, 224,
                224);
            }
        }

        /// <summary>
        /// Add button click event on tsb_add_alph.
        /// </summary>
        private void tsb_add_alph_Click(object sender, EventArgs e)
        {
            int i = dgv_alph.Rows.Add();
            // Suffix choice follows the index checkbox as in the radial add.
            string index = (chb_index_c.Checked) ? "c" : "";

            if (i == 0)  // Фill in the data.
            {
                // An empty table gets the first letter of AxisStyleClass.LettersRU with offset 30
                // and a locked step of 0.
                dgv_alph.Rows[i].Cells["ca_fullname"].Value = SPDS.NET.Styles.AxisStyleClass.LettersRU[0] + index;
                dgv_alph.Rows[i].Cells["ca_prefix"].Value = "";
                dgv_alph.Rows[i].Cells["ca_name"].Value = SPDS.NET.Styles.AxisStyleClass.LettersRU[0].ToString();
                dgv_alph.Rows[i].Cells["ca_index"].Value = index;
                dgv_alph.Rows[i].Cells["ca_offset"].Value = "30";
                dgv_alph.Rows[i].Cells["ca_step"].Value = "0";

                // Setting the style.
                dgv_alph.Rows[0].Cells["ca_step"].ReadOnly = true;
                dgv_alph.Rows[0].Cells["ca_step"].Style.BackColor = Color.FromArgb(224, 224, 224);
            }
            else
            {
                // Getting the string value of the cell.
                string oldNumString = dgv_alph.Rows[i - 1].Cells["ca_name"].Value as string;
                if (oldNumString == null) return;

                // Calculating the next auto-numbering value.
                IAutoNumerator auto = SupportClass.GetAutoNumerator(oldNumString);
                string newNumString = auto.NextNumber;

                // Filling in the data.
                dgv_alph.Rows[i].Cells["ca_fullname"].Value = newNumString + index;
                dgv_alph.Rows[i].Cells["ca_prefix"].Value = "";
                dgv_alph.Rows[i].Cells["ca_name"].Value = newNumString;
                dgv_alph.Rows[i].Cells["ca_index"].Value = index;
                dgv_alph.Rows[i].Cells["ca_offset"].Value = "";
                dgv_alph.Rows[i].Cells["ca_step"].Value = "30";

                // Calculation of intermediate values.
                double offset = 0;
                double offsetSum;
                double step2Alph = 0;
                // The new row repeats the previous row's step. With a previous offset of 10000 and
                // step 5000, the new row gets offset 15000 and step 5000.
                object oldValue = dgv_alph.Rows[i - 1].Cells["ca_offset"].Value;
                object cell = dgv_alph.Rows[i - 1].Cells["ca_step"].Value;
                if (oldValue != null && !double.TryParse(oldValue.ToString(), out offset))
                {
                    return;
                }
                if (cell != null && !double.TryParse(cell.ToString(), out step2Alph))
                {
                    return;
                }
                offsetSum = offset + step2Alph;
                dgv_alph.Rows[i].Cells["ca_offset"].Value = offsetSum;
                dgv_alph.Rows[i].Cells["ca_step"].Value = step2Alph;
            }
        }

        /// <summary>
        /// Удаление строки из DGV (DIG).
        /// </summary>
        private void tsb_delete_dig_Click(object sender, EventArgs e)
        {
            // Uses the first selected cell's row. Row 0 cannot be removed, and SelectionChanged
            // keeps the button disabled for it.
            int rdx = dgv_dig.SelectedCells[0].RowIndex;
            if (rdx <= 0) return;

            dgv_dig.Rows.RemoveAt(rdx);

            // After removal, each row's angle is rebuilt as the previous angle plus its own step,
            // so later axes close the gap. With angles 0, 45, 90, 135 and steps 0, 45, 45, 45,
            // deleting row 1 leaves 0, 90, 135, which become 0, 45, 90.
            if (dgv_dig.RowCount > 1)
            {
                for (int i = 1; i < dgv_dig.RowCount - 1; i++)
                {
                    double angle = 0;
                    double angleSum;
                    double step = 0;
                    // As in the other recalculations, a value that does not parse stops the whole
                    // pass.
                    object oldValue = dgv_dig.Rows[i - 1].Cells["cd_angle"].Value;
                    object cell = dgv_dig.Rows[i].Cells["cd_step"].Value;
                    if (oldValue != null && !double.TryParse(oldValue.ToString(), out angle))
                    {
                        return;
                    }
                    if (cell != null && !double.TryParse(cell.ToString(), out step))
                    {
                        return;
                    }
                    angleSum = angle + step;
                    dgv_dig.Rows[i].Cells["cd_angle"].Value = angleSum;

                    // Recalculation of variable grids.
                    if (i < dgv_dig.RowCount - 1)
                    {
                        // Pushes the rebuilt angle down through every later row.
                        for (int b = i + 1; b < dgv_dig.RowCount; b++)
                        {
                            oldValue = dgv_dig.Rows[b - 1].Cells["cd_angle"].Value;
                            cell = dgv_dig.Rows[b].Cells["cd_step"].Value;
                            if (oldValue != null && !double.TryParse(oldValue.ToString(), out angle))
                            {
                                return;
                            }
                            if (cell != null && !double.TryParse(cell.ToString(), out step))
                            {
                                return;
                            }
                            angleSum = angle + step;
                            dgv_dig.Rows[b].Cells["cd_angle"].Value = angleSum;

                        }
                    }
                }
            }

            // The removed row may have been the only one with or without "c", so the checkbox
            // state is refreshed.
            SetIndexC();
        }

        /// <summary>
        /// Deleting a line from the alph dgv.
        /// </summary>
        private void tsb_delete_alph_Click(object sender, EventArgs e)
        {
            // Row 0 of the arc table is protected the same way as in the radial table.
            int rdx = dgv_alph.SelectedCells[0].RowIndex;
            if (rdx <= 0) return;

            dgv_alph.Rows.RemoveAt(rdx);

            // Offsets are rebuilt from steps, so later arc axes move in by the removed row's step.
            // With offsets 5000, 10000, 15000, 20000 and step 5000, deleting row 1 leaves 5000,
            // 10000, 15000.
            if (dgv_alph.RowCount > 1)
            {
                for (int i = 1; i < dgv_alph.RowCount - 1; i++)
                {
                    double offset = 0;
                    double offsetSum;
                    double step = 0;
                    object oldValue = dgv_alph.Rows[i - 1].Cells["ca_offset"].Value;
                    object cell = dgv_alph.Rows[i].Cells["ca_step"].Value;
                    if (oldValue != null && !double.TryParse(oldValue.ToString(), out offset))
                    {
                        return;
                    }
                    if (cell != null && !double.TryParse(cell.ToString(), out step))
                    {
                        return;
                    }
                    offsetSum = offset + step;
                    dgv_alph.Rows[i].Cells["ca_offset"].Value = offsetSum;

                    if (i < dgv_alph.RowCount - 1)
                    {
                        for (int b = i + 1; b < dgv_alph.RowCount; b++)
                        {
                            oldValue = dgv_alph.Rows[b - 1].Cells["ca_offset"].Value;
                            cell = dgv_alph.Rows[b].Cells["ca_step"].Value;
                            if (oldValue != null && !double.TryParse(oldValue.ToString(), out offset))
                            {
                                return;
                            }
                            if (cell != null && !double.TryParse(cell.ToString(), out step))
                            {
                                return;
                            }
                            offsetSum = offset + step;
                            dgv_alph.Rows[b].Cells["ca_offset"].Value = offsetSum;
                        }
                    }
                }
            }

            // Refreshes the index checkbox for the remaining rows.
            SetIndexC();
        }

        /// <summary>
        /// Запись данных
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            // Cancel if there are input errors.
            if (_wrongpoint || _wrongdgv) return;

            // Cancel of closing if the array is empty. 
            if (dgv_dig.Rows.Count < 2 || dgv_alph.Rows.Count < 2) return;

            // Working with the location point. 
            if (chb_pickpoint.Checked)
            {
                // When picking is chosen, the dialog hides for the pick and is closed afterwards
                // without being shown again.
                Hide();
                SupportClass.PickPoint(_ed, ref _basepoint);
            }
            else
            {
                double pointX = Convert.ToDouble(tb_x.Text);
                double pointY = Convert.ToDouble(tb_y.Text);
                _basepoint = new Point3d(pointX, pointY, 0);
            }

            // Saving the digit dgv. 
            _axis.GridDigt.Clear();
            // Rows whose name, angle or step is missing or does not parse are skipped without a
            // message.
            foreach (DataGridViewRow item in dgv_dig.Rows)
            {
                // Getting values.
                object cd_prefix = item.Cells["cd_prefix"].Value;
                object cd_name = item.Cells["cd_name"].Value;
                object cd_index = item.Cells["cd_index"].Value;
                object cd_angle = item.Cells["cd_angle"].Value;
                object cd_step = item.Cells["cd_step"].Value;
                float angle;
                float step;

                // If the function doesn't work.
                if (cd_name == null || cd_angle == null || cd_step == null ||
                    !float.TryParse(cd_angle.ToString(), out angle) ||
                    !float.TryParse(cd_step.ToString(), out step))
                    continue;


                string prefix = "";
                string name = "";
                string index = "";

                // Присваивание значений.
                if (cd_prefix != null)
                {
                    prefix = cd_prefix.ToString();
                }
                name = cd_name.ToString();
                if (cd_index != null)
                {
                    index = cd_index.ToString();
                }
                // Writing to the axis class.
                _axis.GridDigt.Add(new AxisPolarGridLine(_axis.GridDigt.Count, prefix, name, index, angle, step));
            }

            // Saving the alph dgv.
            _axis.GridAlph.Clear();
            // Same rules for arc rows: name, offset and step must be present and parse as doubles,
            // or the row is left out.
            foreach (DataGridViewRow item in dgv_alph.Rows)
            {
                // Getting values.
                object ca_prefix = item.Cells["ca_prefix"].Value;
                object ca_name = item.Cells["ca_name"].Value;
                object ca_index = item.Cells["ca_index"].Value;
                object ca_offset = item.Cells["ca_offset"].Value;
                object ca_step = item.Cells["ca_step"].Value;
                double offset;
                double step;

                // Если функция не срабатывает.
                if (ca_name == null || ca_offset == null || ca_step == null ||
                    !double.TryParse(ca_offset.ToString(), out offset) ||
                    !double.TryParse(ca_step.ToString(), out step))
                    continue;

                string prefix = "";
                string name = "";
                string index = "";
                // Присваивание значений.
                if (ca_prefix != null)
                {
                    prefix = ca_prefix.ToString();
                }
                name = ca_name.ToString();
                if (ca_index != null)
                {
                    index = ca_index.ToString();
                }
                // Writing to the axis class.
                _axis.GridAlph.Add(new AxisArcGridLine(_axis.GridAlph.Count, prefix, name, index, offset, step));
            }

            // Saving сheckbox values. 
            _axis.DimChainDigt = (DimDigt.DimChain == CheckState.Checked);
            _axis.DimTotalDigt = (DimDigt.DimTotal == CheckState.Checked);

            _axis.DimChainAlph = (DimAlph.DimChain == CheckState.Checked);
            _axis.DimTotalAlph = (DimAlph.DimTotal == CheckState.Checked);

            // Setting DialogResult before Close lets the caller see OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Edits live only in the tables and structs until OK, so closing here leaves the axis
            // lists and flags as they were. A style applied through the style button has already
            // reached the axis.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Определение того, можно ли удалять строки из таблицы.
        /// </summary>
        private void dgv_dig_SelectionChanged(object sender, EventArgs e)
        {
            // Deleting is offered only when a cell outside row 0 is selected.
            tsb_delete_dig.Enabled = dgv_dig.SelectedCells.Count != 0 && dgv_dig.SelectedCells[0].RowIndex != 0;

        }

        private void dgv_alph_SelectionChanged(object sender, System.EventArgs e)
        {
            tsb_delete_alph.Enabled = dgv_alph.SelectedCells.Count != 0 && dgv_alph.SelectedCells[0].RowIndex != 0;
        }

        private void tb_x_TextChanged(object sender, EventArgs e)
        {
            double temp;

            // A non-number sets _wrongpoint and shows the X error. A number clears the X error and
            // sets _wrongpoint only if the Y box does not parse, so the flag stays true while
            // either box is bad.
            if (!double.TryParse(((TextBox)sender).Text, out temp))
            {
                _wrongpoint = true;
                ep_pointx.SetError((TextBox)sender, MainClass.lang.Common.WrongPointX);
            }
            else
            {
                ep_pointx.Clear();
                _wrongpoint = !double.TryParse(tb_y.Text, out temp);
            }
        }

        private void tb_y_TextChanged(object sender, EventArgs e)
        {
            double temp;

            // Mirror of the X handler. The flag is recomputed from both boxes so a fix to one box
            // cannot hide an error in the other.
            if (!double.TryParse(((TextBox)sender).Text, out temp))
            {
                _wrongpoint = true;
                ep_pointy.SetError((TextBox)sender, MainClass.lang.Common.WrongPointY);
            }
            else
            {
                ep_pointy.Clear();
                _wrongpoint = !double.TryParse(tb_x.Text, out temp);
            }
        }

        private void dgv_dig_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Угол.
            if (e.ColumnIndex == dgv_dig.Columns["cd_angle"].Index)
            {
                // Angle rules: a value must exist and parse. Every row after the first needs an
                // angle above 0 and strictly above the previous row's angle. With a previous angle
                // of 45, entering 45 is rejected and 46 is accepted.
                _wrongdgv = false;
                double valueCell;

                if (dgv_dig[e.ColumnIndex, e.RowIndex].Value == null)
                    _wrongdgv = true;
                else if (!double.TryParse(dgv_dig[e.ColumnIndex, e.RowIndex].Value.ToString(), out valueCell))
                    _wrongdgv = true;
                else if (valueCell <= 0 && e.RowIndex != 0)
                    _wrongdgv = true;
                else if (e.RowIndex > 0 && valueCell <= Double.Parse(dgv_dig[e.ColumnIndex, e.RowIndex - 1].Value.ToString()))
                    _wrongdgv = true;

                // A valid angle makes every step the difference of neighbouring angles again.
                if (!_wrongdgv)
                    RecalculateDigitStepsByAngles();
            }
            // Шаг.
            else if (e.ColumnIndex == dgv_dig.Columns["cd_step"].Index)
            {
                // Step rules: the value must exist and parse, and rows after the first need a step
                // above 0.
                _wrongdgv = false;
                double valueCell;

                if (dgv_dig[e.ColumnIndex, e.RowIndex].Value == null)
                    _wrongdgv = true;
                else if (!double.TryParse(dgv_dig[e.ColumnIndex, e.RowIndex].Value.ToString(), out valueCell))
                    _wrongdgv = true;
                else if (valueCell <= 0 && e.RowIndex != 0)
                    _wrongdgv = true;

                if (!_wrongdgv)
                    RecalculateDigitAnglesByStep();
            }

            // The error mark is set or cleared on the edited cell only. Other columns leave
            // _wrongdgv and this text as they were.
            dgv_dig[e.ColumnIndex, e.RowIndex].ErrorText = _wrongdgv ? MainClass.lang.Common.WrongValue : "";
        }

        /// <summary>
        /// Пересчет углов в диг-таблице по шагу.
        /// </summary>
        private void RecalculateDigitAnglesByStep()
        {
            // Covers rows 1 to the second-to-last, setting each angle to the previous angle plus
            // its step. A value that does not parse ends the pass.
            for (int i = 1; i < dgv_dig.RowCount - 1; i++)
            {
                double angle = 0;
                double step = 0;
                object prevAngleObj = dgv_dig.Rows[i - 1].Cells["cd_angle"].Value;
                object currStepObj = dgv_dig.Rows[i].Cells["cd_step"].Value;
                if (prevAngleObj != null && !double.TryParse(prevAngleObj.ToString(), out angle))
                {
                    return;
                }
                if (currStepObj != null && !double.TryParse(currStepObj.ToString(), out step))
                {
                    return;
                }
                dgv_dig.Rows[i].Cells["cd_angle"].Value = angle + step;
            }
        }

        /// <summary>
        /// Пересчет шагов в диг-таблице по углам.
        /// </summary>
        private void RecalculateDigitStepsByAngles()
        {
            // Covers the same rows and sets each step to its angle minus the previous angle. With
            // angles 0, 60, 105 the step of row 1 becomes 60.
            for (int i = 1; i < dgv_dig.RowCount - 1; i++)
            {
                double sumAngle = 0;
                double angle = 0;
                object prevAngleObj = dgv_dig.Rows[i - 1].Cells["cd_angle"].Value;
                object currAngleObj = dgv_dig.Rows[i].Cells["cd_angle"].Value;
                if (prevAngleObj != null && !double.TryParse(prevAngleObj.ToString(), out sumAngle))
                {
                    return;
                }
                if (currAngleObj != null && !double.TryParse(currAngleObj.ToString(), out angle))
                {
                    return;
                }
                dgv_dig.Rows[i].Cells["cd_step"].Value = angle - sumAngle;
            }
        }

        private void dgv_alph_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Смещение.
            if (e.ColumnIndex == dgv_alph.Columns["ca_offset"].Index)
            {
                // Offsets must parse and be greater than 0, including row 0. The recalculation of
                // neighbours happens in dgv_alph_CellValidated, not here.
                double valueCell;
                if (!double.TryParse(dgv_alph[e.ColumnIndex, e.RowIndex].Value.ToString(), out valueCell) || valueCell <= 0)
                {
                    dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;
                    _wrongdgv = true;
                }
                else
                {
                    dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = "";
                    _wrongdgv = false;
                }
            }
            // Шаг.
            else if (e.ColumnIndex == dgv_alph.Columns["ca_step"].Index)
            {
                // Steps follow the same rule: they must parse and be greater than 0.
                double valueCell;
                if (!double.TryParse(dgv_alph[e.ColumnIndex, e.RowIndex].Value.ToString(), out valueCell) || valueCell <= 0)
                {
                    dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;
                    _wrongdgv = true;
                }
                else
                {
                    dgv_alph[e.ColumnIndex, e.RowIndex].ErrorText = "";
                    _wrongdgv = false;
                }
            }
        }

        private void tc_main_Selected(object sender, TabControlEventArgs e)
        {
            try
            {
                // Set before the checkboxes change so their CheckedChanged handlers do not copy
                // the new tab's values into the struct being read.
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

                // The index checkbox is recomputed from the newly shown table's suffixes.
                SetIndexC();
            }
            finally
            {
                _selectingTab = false;
            }
        }

        /// <summary>
        /// Обработчик события изменения поля ввода угла.
        /// </summary>
        private void txt_angle_Validated(object sender, EventArgs e)
        {
            // The typed angle is negated before conversion, so 30 is stored as the radian value of
            // −30. Validating has already made sure the text parses in the current culture.
            Rotation = SupportClass.ToRadian(-Convert.ToDouble(txt_angle.Text));
        }

        private void txt_angle_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            double temp;
            // Text that is not a number keeps focus in the box and blocks Validated, so Rotation
            // keeps its last value.
            if (!double.TryParse(txt_angle.Text, out temp))
            {
                e.Cancel = true;
                txt_angle.Focus();
            }
            else
            {
                // Angles outside −359 to 359 are refused the same way. Example: 360 is rejected,
                // −359 is accepted.
                if (temp > 359 || temp < -359)
                {
                    e.Cancel = true;
                    txt_angle.Focus();
                    return;
                }
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Клик по кнопке настройки стиля размеров.
        /// </summary>
        private void _btnStyle_Click(object sender, EventArgs e)
        {
            // The style manager works on the active document, not on anything held by this dialog.
            var doc = AcAp.DocumentManager.MdiActiveDocument;
            {
                // The document is locked and a transaction is opened for the style manager. The
                // transaction is committed whether or not the manager returned OK.
                using (doc.LockDocument())
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = doc.TransactionManager.StartTransaction())
                    {
                        var dlg = new StyleManagerDialog(doc, tr, Axis.Style);
                        // Shown through AutoCAD's ShowModalDialog so the style manager is modal
                        // over the AutoCAD window.
                        if (AcDbApp.ShowModalDialog(dlg) == DialogResult.OK)
                        {
                            // After OK, the document's default AxisArcGrid style is looked up and
                            // applied to the axis at once. A lookup that is not an
                            // AxisArcGridStyleClass falls back to a new default style object.
                            long idstyle = MainClass.GetStylesByDoc().GetDefaultStyleId(EntityTypeEnum.AxisArcGrid);
                            _axis.ChangeStyle(MainClass.GetStylesByDoc().GetStyle(EntityTypeEnum.AxisArcGrid, idstyle) as SPDS.NET.Styles.AxisArcGridStyleClass ?? new SPDS.NET.Styles.AxisArcGridStyleClass());
                        }

                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Отображение файла справки.
        /// </summary>
        private void ShowHelp()
        {
            // Opens the help file from SupportClass at the polar grid page.
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, @"Html\PolarGridPlan.htm");
        }

        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // F1 is caught at form level so help opens whichever control has focus. Returning true
            // marks the key as handled.
            if (keys == Keys.F1)
            {
                ShowHelp();
                return true;
            }

            // All other keys keep their normal handling, including Enter and Esc through
            // AcceptButton and CancelButton.
            return base.ProcessCmdKey(ref message, keys);
        }

        /// <summary>
        /// Клик по кнопке справки.
        /// </summary>
        private void _btnHelp_Click_1(object sender, EventArgs e)
        {
            // Same page as the F1 key.
            ShowHelp();
        }

        /// <summary>
        /// Holds the error providers and the tooltip, which Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tlp_main;
        private TabControl tc_main;
        private TabPage tp_dig;
        private TabPage tp_alph;
        private Panel panel_buttons;
        private Button button_cancel;
        private Button button_ok;
        private GroupBox gb_markers;
        private CheckBox chb_index_c;
        private ToolStrip ts_dig;
        private ToolStripButton tsb_add_dig;
        private ToolStripButton tsb_delete_dig;
        private ToolStripButton tsb_steps_dig;
        /// <summary>
        /// Column order set in InitializeComponent fixes the indices 0 to 5 that the cell-change
        /// handlers test.
        /// </summary>
        private DataGridView dgv_dig;
        private DataGridView dgv_alph;
        private ToolStrip ts_alph;
        private ToolStripButton tsb_add_alph;
        private ToolStripButton tsb_delete_alph;
        private ToolStripButton tsb_steps_alph;
        /// <summary>
        /// Shows the X-coordinate error that tb_x_TextChanged sets.
        /// </summary>
        private ErrorProvider ep_pointx;
        private ErrorProvider ep_pointy;
        private ErrorProvider ep_pointz;
        private ErrorProvider ep_dgv;
        private Button _btnStyle;
        private TableLayoutPanel tableLayoutPanel1;
        private GroupBox gb_dims;
        private CheckBox chb_dimchain;
        private CheckBox chb_dimtotal;
        private TableLayoutPanel tableLayoutPanel2;
        private PictureBox pictureBox1;
        private TableLayoutPanel tableLayoutPanel3;
        private GroupBox gb_angle;
        private TextBox txt_angle;
        private Label lbl_angle;
        private GroupBox gb_point;
        private TextBox tb_y;
        private TextBox tb_x;
        private Label label_y;
        private Label label_x;
        private Button button_pickpoint;
        private CheckBox chb_pickpoint;
        private ToolTip toolTip;
        private DataGridViewTextBoxColumn cd_fullname;
        private DataGridViewTextBoxColumn cd_prefix;
        private DataGridViewTextBoxColumn cd_name;
        private DataGridViewTextBoxColumn cd_index;
        private DataGridViewTextBoxColumn cd_angle;
        private DataGridViewTextBoxColumn cd_step;
        private DataGridViewTextBoxColumn ca_fullname;
        private DataGridViewTextBoxColumn ca_prefix;
        private DataGridViewTextBoxColumn ca_name;
        private DataGridViewTextBoxColumn ca_index;
        private DataGridViewTextBoxColumn ca_offset;
        private DataGridViewTextBoxColumn ca_step;
        private Panel panel1;
        private Button _btnHelp;

        /// <summary>
        /// Disposes the component container before the base form's own clean-up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every handler: cell end-edit, cell-change and selection
        /// handlers for both tables, the tab Selected event, the checkbox, text box and button
        /// handlers, and Load. Picking in the drawing starts checked, so X/Y start disabled, and
        /// Enter and Esc map to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            tlp_main = new TableLayoutPanel();
            tc_main = new TabControl();
            tp_dig = new TabPage();
            dgv_dig = new DataGridView();
            cd_fullname = new DataGridViewTextBoxColumn();
            cd_prefix = new DataGridViewTextBoxColumn();
            cd_name = new DataGridViewTextBoxColumn();
            cd_index = new DataGridViewTextBoxColumn();
            cd_angle = new DataGridViewTextBoxColumn();
            cd_step = new DataGridViewTextBoxColumn();
            ts_dig = new ToolStrip();
            tsb_add_dig = new ToolStripButton();
            tsb_delete_dig = new ToolStripButton();
            tsb_steps_dig = new ToolStripButton();
            tp_alph = new TabPage();
            dgv_alph = new DataGridView();
            ca_fullname = new DataGridViewTextBoxColumn();
            ca_prefix = new DataGridViewTextBoxColumn();
            ca_name = new DataGridViewTextBoxColumn();
            ca_index = new DataGridViewTextBoxColumn();
            ca_offset = new DataGridViewTextBoxColumn();
            ca_step = new DataGridViewTextBoxColumn();
            ts_alph = new ToolStrip();
            tsb_add_alph = new ToolStripButton();
            tsb_delete_alph = new ToolStripButton();
            tsb_steps_alph = new ToolStripButton();
            panel_buttons = new Panel();
            button_cancel = new Button();
            button_ok = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            gb_dims = new GroupBox();
            chb_dimchain = new CheckBox();
            chb_dimtotal = new CheckBox();
            gb_markers = new GroupBox();
            chb_index_c = new CheckBox();
            tableLayoutPanel2 = new TableLayoutPanel();
            pictureBox1 = new PictureBox();
            tableLayoutPanel3 = new TableLayoutPanel();
            gb_angle = new GroupBox();
            txt_angle = new TextBox();
            lbl_angle = new Label();
            gb_point = new GroupBox();
            tb_y = new TextBox();
            tb_x = new TextBox();
            label_y = new Label();
            label_x = new Label();
            button_pickpoint = new Button();
            chb_pickpoint = new CheckBox();
            panel1 = new Panel();
            _btnHelp = new Button();
            _btnStyle = new Button();
            ep_pointx = new ErrorProvider(components);
            ep_pointy = new ErrorProvider(components);
            ep_pointz = new ErrorProvider(components);
            ep_dgv = new ErrorProvider(components);
            toolTip = new ToolTip(components);
            tlp_main.SuspendLayout();
            tc_main.SuspendLayout();
            tp_dig.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgv_dig).BeginInit();
            ts_dig.SuspendLayout();
            tp_alph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgv_alph).BeginInit();
            ts_alph.SuspendLayout();
            panel_buttons.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            gb_dims.SuspendLayout();
            gb_markers.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            tableLayoutPanel3.SuspendLayout();
            gb_angle.SuspendLayout();
            gb_point.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ep_pointx).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ep_pointy).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ep_pointz).BeginInit();
            ((System.ComponentModel.ISupportInitialize)ep_dgv).BeginInit();
            SuspendLayout();
            // tlp_main
            tlp_main.ColumnCount = 2;
            tlp_main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            tlp_main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tlp_main.Controls.Add(tc_main, 0, 0);
            tlp_main.Controls.Add(panel_buttons, 1, 2);
            tlp_main.Controls.Add(tableLayoutPanel1, 1, 1);
            tlp_main.Controls.Add(tableLayoutPanel2, 0, 1);
            tlp_main.Controls.Add(panel1, 0, 2);
            tlp_main.Dock = DockStyle.Fill;
            tlp_main.Location = new Point(0, 0);
            tlp_main.Name = "tlp_main";
            tlp_main.RowCount = 3;
            tlp_main.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlp_main.RowStyles.Add(new RowStyle(SizeType.Absolute, 167F));
            tlp_main.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            tlp_main.Size = new Size(684, 381);
            tlp_main.TabIndex = 0;
            // tc_main
            tlp_main.SetColumnSpan(tc_main, 2);
            tc_main.Controls.Add(tp_dig);
            tc_main.Controls.Add(tp_alph);
            tc_main.Dock = DockStyle.Fill;
            tc_main.Location = new Point(3, 3);
            tc_main.Name = "tc_main";
            tc_main.SelectedIndex = 0;
            tc_main.Size = new Size(678, 173);
            tc_main.TabIndex = 0;
            tc_main.Selected += new TabControlEventHandler(tc_main_Selected);
            // tp_dig
            tp_dig.Controls.Add(dgv_dig);
            tp_dig.Controls.Add(ts_dig);
            tp_dig.Location = new Point(4, 22);
            tp_dig.Name = "tp_dig";
            tp_dig.Padding = new Padding(3);
            tp_dig.Size = new Size(670, 147);
            tp_dig.TabIndex = 0;
            tp_dig.Text = "tp_dig";
            tp_dig.UseVisualStyleBackColor = true;
            // dgv_dig
            dgv_dig.AllowUserToAddRows = false;
            dgv_dig.AllowUserToDeleteRows = false;
            dgv_dig.AllowUserToResizeRows = false;
            dgv_dig.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv_dig.Columns.AddRange(new DataGridViewColumn[] { cd_fullname, cd_prefix, cd_name, cd_index, cd_angle, cd_step });
            dgv_dig.Dock = DockStyle.Fill;
            dgv_dig.Location = new Point(3, 28);
            dgv_dig.MultiSelect = false;
            dgv_dig.Name = "dgv_dig";
            dgv_dig.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv_dig.Size = new Size(664, 116);
            dgv_dig.TabIndex = 1;
            dgv_dig.CellEndEdit += new DataGridViewCellEventHandler(dgv_dig_CellEndEdit);
            dgv_dig.CellValidated += new DataGridViewCellEventHandler(dgv_dig_CellValidated);
            dgv_dig.SelectionChanged += new EventHandler(dgv_dig_SelectionChanged);
            // cd_fullname
            dataGridViewCellStyle1.BackColor = Color.FromArgb(224, 224, 224);
            cd_fullname.DefaultCellStyle = dataGridViewCellStyle1;
            cd_fullname.HeaderText = "cd_fullname";
            cd_fullname.Name = "cd_fullname";
            cd_fullname.ReadOnly = true;
            cd_fullname.SortMode = DataGridViewColumnSortMode.NotSortable;
            // cd_prefix
            cd_prefix.HeaderText = "cd_prefix";
            cd_prefix.Name = "cd_prefix";
            cd_prefix.SortMode = DataGridViewColumnSortMode.NotSortable;
            // cd_name
            cd_name.HeaderText = "cd_name";
            cd_name.Name = "cd_name";
            cd_name.SortMode = DataGridViewColumnSortMode.NotSortable;
            // cd_index
            cd_index.HeaderText = "cd_index";
            cd_index.Name = "cd_index";
            cd_index.SortMode = DataGridViewColumnSortMode.NotSortable;
            // cd_angle
            cd_angle.HeaderText = "cd_angle";
            cd_angle.Name = "cd_angle";
            cd_angle.SortMode = DataGridViewColumnSortMode.NotSortable;
            // cd_step
            cd_step.HeaderText = "cd_step";
            cd_step.Name = "cd_step";
            cd_step.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ts_dig
            ts_dig.Items.AddRange(new ToolStripItem[] { tsb_add_dig, tsb_delete_dig, tsb_steps_dig });
            ts_dig.Location = new Point(3, 3);
            ts_dig.Name = "ts_dig";
            ts_dig.Size = new Size(664, 25);
            ts_dig.TabIndex = 0;
            ts_dig.Text = "toolStrip1";
            // tsb_add_dig
            tsb_add_dig.Image = SPDS.NET.Properties.Resources.add16;
            tsb_add_dig.ImageTransparentColor = Color.Magenta;
            tsb_add_dig.Name = "tsb_add_dig";
            tsb_add_dig.Size = new Size(90, 22);
            tsb_add_dig.Text = "tsb_add_dig";
            tsb_add_dig.Click += new EventHandler(tsb_add_dig_Click);
            // tsb_delete_dig
            tsb_delete_dig.Image = SPDS.NET.Properties.Resources.delete;
            tsb_delete_dig.ImageTransparentColor = Color.Magenta;
            tsb_delete_dig.Name = "tsb_delete_dig";
            tsb_delete_dig.Size = new Size(102, 22);
            tsb_delete_dig.Text = "tsb_delete_dig";
            tsb_delete_dig.Click += new EventHandler(tsb_delete_dig_Click);
            // tsb_steps_dig
            tsb_steps_dig.Image = SPDS.NET.Properties.Resources.Autosize;
            tsb_steps_dig.ImageTransparentColor = Color.Magenta;
            tsb_steps_dig.Name = "tsb_steps_dig";
            tsb_steps_dig.Size = new Size(97, 22);
            tsb_steps_dig.Text = "tsb_steps_dig";
            tsb_steps_dig.Visible = false;
            // tp_alph
            tp_alph.Controls.Add(dgv_alph);
            tp_alph.Controls.Add(ts_alph);
            tp_alph.Location = new Point(4, 22);
            tp_alph.Name = "tp_alph";
            tp_alph.Padding = new Padding(3);
            tp_alph.Size = new Size(670, 147);
            tp_alph.TabIndex = 1;
            tp_alph.Text = "tp_alph";
            tp_alph.UseVisualStyleBackColor = true;
            // dgv_alph
            dgv_alph.AllowUserToAddRows = false;
            dgv_alph.AllowUserToDeleteRows = false;
            dgv_alph.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgv_alph.Columns.AddRange(new DataGridViewColumn[] { ca_fullname, ca_prefix, ca_name, ca_index, ca_offset, ca_step });
            dgv_alph.Dock = DockStyle.Fill;
            dgv_alph.Location = new Point(3, 28);
            dgv_alph.MultiSelect = false;
            dgv_alph.Name = "dgv_alph";
            dgv_alph.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv_alph.Size = new Size(664, 116);
            dgv_alph.TabIndex = 1;
            dgv_alph.CellEndEdit += new DataGridViewCellEventHandler(dgv_alph_CellEndEdit);
            dgv_alph.CellValidated += new DataGridViewCellEventHandler(dgv_alph_CellValidated);
            dgv_alph.SelectionChanged += new EventHandler(dgv_alph_SelectionChanged);
            // ca_fullname
            dataGridViewCellStyle2.BackColor = Color.FromArgb(224, 224, 224);
            ca_fullname.DefaultCellStyle = dataGridViewCellStyle2;
            ca_fullname.HeaderText = "ca_fullname";
            ca_fullname.Name = "ca_fullname";
            ca_fullname.ReadOnly = true;
            ca_fullname.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ca_prefix
            ca_prefix.HeaderText = "ca_prefix";
            ca_prefix.Name = "ca_prefix";
            ca_prefix.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ca_name
            ca_name.HeaderText = "ca_name";
            ca_name.Name = "ca_name";
            ca_name.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ca_index
            ca_index.HeaderText = "ca_index";
            ca_index.Name = "ca_index";
            ca_index.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ca_offset
            ca_offset.HeaderText = "ca_offset";
            ca_offset.Name = "ca_offset";
            ca_offset.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ca_step
            ca_step.HeaderText = "ca_step";
            ca_step.Name = "ca_step";
            ca_step.SortMode = DataGridViewColumnSortMode.NotSortable;
            // ts_alph
            ts_alph.Items.AddRange(new ToolStripItem[] { tsb_add_alph, tsb_delete_alph, tsb_steps_alph });
            ts_alph.Location = new Point(3, 3);
            ts_alph.Name = "ts_alph";
            ts_alph.Size = new Size(664, 25);
            ts_alph.TabIndex = 0;
            ts_alph.Text = "toolStrip2";
            // tsb_add_alph
            tsb_add_alph.Image = SPDS.NET.Properties.Resources.add16;
            tsb_add_alph.ImageTransparentColor = Color.Magenta;
            tsb_add_alph.Name = "tsb_add_alph";
            tsb_add_alph.Size = new Size(96, 22);
            tsb_add_alph.Text = "tsb_add_alph";
            tsb_add_alph.Click += new EventHandler(tsb_add_alph_Click);
            // tsb_delete_alph
            tsb_delete_alph.Image = SPDS.NET.Properties.Resources.delete;
            tsb_delete_alph.ImageTransparentColor = Color.Magenta;
            tsb_delete_alph.Name = "tsb_delete_alph";
            tsb_delete_alph.Size = new Size(108, 22);
            tsb_delete_alph.Text = "tsb_delete_alph";
            tsb_delete_alph.Click += new EventHandler(tsb_delete_alph_Click);
            // tsb_steps_alph
            tsb_steps_alph.Image = SPDS.NET.Properties.Resources.Autosize;
            tsb_steps_alph.ImageTransparentColor = Color.Magenta;
            tsb_steps_alph.Name = "tsb_steps_alph";
            tsb_steps_alph.Size = new Size(103, 22);
            tsb_steps_alph.Text = "tsb_steps_alph";
            tsb_steps_alph.Visible = false;
            // panel_buttons
            panel_buttons.Controls.Add(button_cancel);
            panel_buttons.Controls.Add(button_ok);
            panel_buttons.Dock = DockStyle.Fill;
            panel_buttons.Location = new Point(413, 349);
            panel_buttons.Name = "panel_buttons";
            panel_buttons.Size = new Size(268, 29);
            panel_buttons.TabIndex = 1;
            // button_cancel
            button_cancel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            button_cancel.DialogResult = DialogResult.Cancel;
            button_cancel.Location = new Point(190, 3);
            button_cancel.Name = "button_cancel";
            button_cancel.Size = new Size(75, 23);
            button_cancel.TabIndex = 1;
            button_cancel.Text = "cancel";
            button_cancel.UseVisualStyleBackColor = true;
            button_cancel.Click += new EventHandler(button_cancel_Click);
            // button_ok
            button_ok.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            button_ok.Location = new Point(109, 3);
            button_ok.Name = "button_ok";
            button_ok.Size = new Size(75, 23);
            button_ok.TabIndex = 0;
            button_ok.Text = "ok";
            button_ok.UseVisualStyleBackColor = true;
            button_ok.Click += new EventHandler(button_ok_Click);
            // tableLayoutPanel1
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Controls.Add(gb_dims, 0, 1);
            tableLayoutPanel1.Controls.Add(gb_markers, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(413, 182);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 57.76398F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 42.23602F));
            tableLayoutPanel1.Size = new Size(268, 161);
            tableLayoutPanel1.TabIndex = 0;
            // gb_dims
            gb_dims.Controls.Add(chb_dimchain);
            gb_dims.Controls.Add(chb_dimtotal);
            gb_dims.Dock = DockStyle.Fill;
            gb_dims.Location = new Point(3, 96);
            gb_dims.Name = "gb_dims";
            gb_dims.Size = new Size(262, 62);
            gb_dims.TabIndex = 1;
            gb_dims.TabStop = false;
            gb_dims.Text = "gb_dims";
            // chb_dimchain
            chb_dimchain.AutoSize = true;
            chb_dimchain.Location = new Point(6, 19);
            chb_dimchain.Name = "chb_dimchain";
            chb_dimchain.Size = new Size(92, 17);
            chb_dimchain.TabIndex = 6;
            chb_dimchain.Text = "chb_dimchain";
            chb_dimchain.UseVisualStyleBackColor = true;
            // chb_dimtotal
            chb_dimtotal.AutoSize = true;
            chb_dimtotal.Location = new Point(6, 39);
            chb_dimtotal.Name = "chb_dimtotal";
            chb_dimtotal.Size = new Size(86, 17);
            chb_dimtotal.TabIndex = 7;
            chb_dimtotal.Text = "chb_dimtotal";
            chb_dimtotal.UseVisualStyleBackColor = true;
            // gb_markers
            gb_markers.Controls.Add(chb_index_c);
            gb_markers.Dock = DockStyle.Fill;
            gb_markers.Location = new Point(3, 3);
            gb_markers.Name = "gb_markers";
            gb_markers.Size = new Size(262, 87);
            gb_markers.TabIndex = 0;
            gb_markers.TabStop = false;
            gb_markers.Text = "gb_index";
            // chb_index_c
            chb_index_c.AutoSize = true;
            chb_index_c.Location = new Point(6, 19);
            chb_index_c.Name = "chb_index_c";
            chb_index_c.Size = new Size(87, 17);
            chb_index_c.TabIndex = 5;
            chb_index_c.Text = "chb_index_c";
            chb_index_c.UseVisualStyleBackColor = true;
            chb_index_c.CheckedChanged += new EventHandler(chb_index_c_CheckedChanged);
            // tableLayoutPanel2
            tableLayoutPanel2.ColumnCount = 2;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel2.Controls.Add(pictureBox1, 0, 0);
            tableLayoutPanel2.Controls.Add(tableLayoutPanel3, 1, 0);
            tableLayoutPanel2.Dock = DockStyle.Fill;
            tableLayoutPanel2.Location = new Point(3, 182);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 161F));
            tableLayoutPanel2.Size = new Size(404, 161);
            tableLayoutPanel2.TabIndex = 114;
            // pictureBox1
            pictureBox1.BackColor = Color.White;
            pictureBox1.BorderStyle = BorderStyle.FixedSingle;
            pictureBox1.Dock = DockStyle.Fill;
            pictureBox1.Image = SPDS.NET.Properties.Resources.img_PolarGrid;
            pictureBox1.Location = new Point(3, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(196, 155);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 3;
            pictureBox1.TabStop = false;
            // tableLayoutPanel3
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(gb_angle, 0, 1);
            tableLayoutPanel3.Controls.Add(gb_point, 0, 0);
            tableLayoutPanel3.Dock = DockStyle.Fill;
            tableLayoutPanel3.Location = new Point(205, 3);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 2;
            tableLayoutPanel3.RowStyles.Add(new RowStyle());
            tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel3.Size = new Size(196, 155);
            tableLayoutPanel3.TabIndex = 4;
            // gb_angle
            gb_angle.Controls.Add(txt_angle);
            gb_angle.Controls.Add(lbl_angle);
            gb_angle.Location = new Point(3, 101);
            gb_angle.Name = "gb_angle";
            gb_angle.Size = new Size(190, 50);
            gb_angle.TabIndex = 1;
            gb_angle.TabStop = false;
            gb_angle.Text = "gb_angle";
            // txt_angle
            txt_angle.Location = new Point(70, 22);
            txt_angle.Name = "txt_angle";
            txt_angle.Size = new Size(92, 20);
            txt_angle.TabIndex = 4;
            txt_angle.Text = "0";
            txt_angle.Validating += new System.ComponentModel.CancelEventHandler(txt_angle_Validating);
            txt_angle.Validated += new EventHandler(txt_angle_Validated);
            // lbl_angle
            lbl_angle.Location = new Point(6, 25);
            lbl_angle.Margin = new Padding(3, 15, 3, 0);
            lbl_angle.Name = "lbl_angle";
            lbl_angle.Size = new Size(58, 13);
            lbl_angle.TabIndex = 3;
            lbl_angle.Text = "lbl_angle:";
            lbl_angle.TextAlign = ContentAlignment.TopRight;
            // gb_point
            gb_point.Controls.Add(tb_y);
            gb_point.Controls.Add(tb_x);
            gb_point.Controls.Add(label_y);
            gb_point.Controls.Add(label_x);
            gb_point.Controls.Add(button_pickpoint);
            gb_point.Controls.Add(chb_pickpoint);
            gb_point.Location = new Point(3, 3);
            gb_point.Name = "gb_point";
            gb_point.Size = new Size(190, 92);
            gb_point.TabIndex = 0;
            gb_point.TabStop = false;
            gb_point.Text = "gb_point";
            // tb_y
            tb_y.Enabled = false;
            tb_y.Location = new Point(70, 67);
            tb_y.Name = "tb_y";
            tb_y.Size = new Size(92, 20);
            tb_y.TabIndex = 3;
            tb_y.Text = "0";
            tb_y.TextChanged += new EventHandler(tb_y_TextChanged);
            // tb_x
            tb_x.Enabled = false;
            tb_x.Location = new Point(70, 43);
            tb_x.Name = "tb_x";
            tb_x.Size = new Size(92, 20);
            tb_x.TabIndex = 2;
            tb_x.Text = "0";
            tb_x.TextChanged += new EventHandler(tb_x_TextChanged);
            // label_y
            label_y.AutoSize = true;
            label_y.Enabled = false;
            label_y.Location = new Point(47, 70);
            label_y.Margin = new Padding(3, 17, 3, 0);
            label_y.Name = "label_y";
            label_y.Size = new Size(17, 13);
            label_y.TabIndex = 4;
            label_y.Text = "Y:";
            // label_x
            label_x.AutoSize = true;
            label_x.Enabled = false;
            label_x.Location = new Point(47, 46);
            label_x.Margin = new Padding(3, 15, 3, 0);
            label_x.Name = "label_x";
            label_x.Size = new Size(17, 13);
            label_x.TabIndex = 3;
            label_x.Text = "X:";
            // button_pickpoint
            button_pickpoint.Enabled = false;
            button_pickpoint.Image = SPDS.NET.Properties.Resources.pickobjectnew;
            button_pickpoint.Location = new Point(161, 13);
            button_pickpoint.Name = "button_pickpoint";
            button_pickpoint.Size = new Size(23, 23);
            button_pickpoint.TabIndex = 1;
            button_pickpoint.UseVisualStyleBackColor = true;
            button_pickpoint.Click += new EventHandler(button_pickpoint_Click);
            // chb_pickpoint
            chb_pickpoint.AutoSize = true;
            chb_pickpoint.Checked = true;
            chb_pickpoint.CheckState = System.Windows.Forms.CheckState.Checked;
            chb_pickpoint.Location = new Point(6, 19);
            chb_pickpoint.Name = "chb_pickpoint";
            chb_pickpoint.Size = new Size(93, 17);
            chb_pickpoint.TabIndex = 0;
            chb_pickpoint.Text = "chb_pickpoint";
            chb_pickpoint.UseVisualStyleBackColor = true;
            chb_pickpoint.CheckedChanged += new EventHandler(chb_pickpoint_CheckedChanged);
            // panel1
            panel1.Controls.Add(_btnHelp);
            panel1.Controls.Add(_btnStyle);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(3, 349);
            panel1.Name = "panel1";
            panel1.Size = new Size(404, 29);
            panel1.TabIndex = 115;
            // _btnHelp
            _btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnHelp.Image = SPDS.NET.Properties.Resources.help_16;
            _btnHelp.Location = new Point(34, 3);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new Size(24, 24);
            _btnHelp.TabIndex = 1;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += new EventHandler(_btnHelp_Click_1);
            // _btnStyle
            _btnStyle.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _btnStyle.Image = SPDS.NET.Properties.Resources.Style_16l;
            _btnStyle.Location = new Point(4, 3);
            _btnStyle.Margin = new Padding(10, 3, 3, 3);
            _btnStyle.Name = "_btnStyle";
            _btnStyle.Size = new Size(24, 24);
            _btnStyle.TabIndex = 0;
            _btnStyle.UseVisualStyleBackColor = true;
            _btnStyle.Click += new EventHandler(_btnStyle_Click);
            // ep_pointx
            ep_pointx.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            ep_pointx.ContainerControl = this;
            // ep_pointy
            ep_pointy.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            ep_pointy.ContainerControl = this;
            // ep_pointz
            ep_pointz.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            ep_pointz.ContainerControl = this;
            // ep_dgv
            ep_dgv.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            ep_dgv.ContainerControl = this;
            // AxisArcGridDialog
            AcceptButton = button_ok;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = button_cancel;
            ClientSize = new Size(684, 381);
            Controls.Add(tlp_main);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            MinimumSize = new Size(700, 420);
            Name = "AxisArcGridDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "AxisArcGridDialog";
            Load += new EventHandler(AxisArcGridDialog_Load);
            tlp_main.ResumeLayout(false);
            tc_main.ResumeLayout(false);
            tp_dig.ResumeLayout(false);
            tp_dig.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgv_dig).EndInit();
            ts_dig.ResumeLayout(false);
            ts_dig.PerformLayout();
            tp_alph.ResumeLayout(false);
            tp_alph.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgv_alph).EndInit();
            ts_alph.ResumeLayout(false);
            ts_alph.PerformLayout();
            panel_buttons.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            gb_dims.ResumeLayout(false);
            gb_dims.PerformLayout();
            gb_markers.ResumeLayout(false);
            gb_markers.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            tableLayoutPanel3.ResumeLayout(false);
            gb_angle.ResumeLayout(false);
            gb_angle.PerformLayout();
            gb_point.ResumeLayout(false);
            gb_point.PerformLayout();
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ep_pointx).EndInit();
            ((System.ComponentModel.ISupportInitialize)ep_pointy).EndInit();
            ((System.ComponentModel.ISupportInitialize)ep_pointz).EndInit();
            ((System.ComponentModel.ISupportInitialize)ep_dgv).EndInit();
            ResumeLayout(false);
        }
    }
}
