/*
 * A modal WinForms dialog that collects two tables of grid axes, plus an insertion point, and
 * turns them into AxisGridClass entries when OK is pressed. Each table row holds a prefix, name,
 * index, offset and step. The constructor can take existing axes and a base point; passing any of
 * them makes Load fill the tables from them and locks the point settings. While the user edits,
 * the CellValidated handlers and the add and delete buttons keep each row's offset equal to the
 * previous row's offset plus its step. CellEndEdit and the coordinate TextChanged handlers set the
 * wrongdgv and wrongpoint flags that OK checks first. OK then resolves the base point and builds
 * one straight segment per valid row into GridHor and GridVert, which the caller reads after the
 * dialog returns DialogResult.OK.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using static SPDS.NET.Entities.AxisArcGridClass;
using SPDS.NET.Language;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CB = SPDS.NET.ConstantClass;

namespace SPDS.NET.UI
{
    /// <summary>
    /// Form whose state moves in one direction: the constructor arguments go into hor, vert and
    /// basepoint, Load copies them into dgv_hor and dgv_vert, the user edits the tables, and
    /// button_ok_Click reads the tables back into GridHor and GridVert. The two tables are handled
    /// by parallel handler pairs with the same rules, one set using the ch_ column names and the
    /// other the cv_ names.
    /// </summary>
    public class AxisArcGridDialog : Form
    {
        /// <summary>
        /// Editor handed to SupportClass.PickPoint whenever the user picks the insertion point in
        /// the drawing, either from the pick button or from OK when picking is checked.
        /// </summary>
        private Editor ed;

        /// <summary>
        /// Origin of every produced segment. It starts at the origin and is replaced by the
        /// constructor argument, by a pick, or by the three text boxes when OK is pressed.
        /// </summary>
        internal Point3d basepoint = new Point3d(0, 0, 0);
        /// <summary>
        /// Output lists, filled only by button_ok_Click just before DialogResult is set to OK. They
        /// are only appended to, never cleared.
        /// </summary>
        internal List<AxisGridClass> GridHor = new List<AxisGridClass>();
        internal List<AxisGridClass> GridVert = new List<AxisGridClass>();
        /// <summary>
        /// Input axes from the constructor, read once by Load to fill the tables. Left empty when
        /// no list is passed, which makes Load write the default rows instead.
        /// </summary>
        private List<AxisGridClass> hor = new List<AxisGridClass>();
        private List<AxisGridClass> vert = new List<AxisGridClass>();
        /// <summary>
        /// True while any coordinate text box holds text that double.TryParse rejects. OK returns
        /// without doing anything while it is set.
        /// </summary>
        private bool wrongpoint;
        /// <summary>
        /// True while some offset or step cell in either table carries error text and still holds
        /// no number (see DgvHasErrors). OK is blocked while it is set.
        /// </summary>
        private bool wrongdgv;
        /// <summary>
        /// Set when the dialog was opened with existing data. It disables the pick checkbox in Load
        /// and makes OK keep basepoint as passed instead of asking for a new one.
        /// </summary>
        private bool wopoint;
        
        /// <summary>
        /// Each argument is optional. Any argument that is not null, including an empty list, sets
        /// wopoint. An empty list still leads to default rows in Load, because Load tests Count,
        /// not null.
        /// </summary>
        public AxisArcGridDialog(Editor _ed, List<AxisGridClass> _hor = null, List<AxisGridClass> _vert = null, Point3d? _bp = null)
        {
            ed = _ed;
            if (_hor != null)
            {
                hor = _hor;
                wopoint = true;
            }
            if (_vert != null)
            {
                vert = _vert;
                wopoint = true;
            }
            if(_bp != null)
            {
                basepoint = _bp.Value;
                wopoint = true;
            }
            // Only creates the controls. The tables are filled later in the Load handler, which
            // reads the hor and vert assigned above.
            InitializeComponent();
        }

        private void AxisLineGridDialog_Load(object sender, EventArgs e)
        {
            // Every visible caption and header comes from MainClass.lang, so the text set in the
            // designer is never shown. Headers are looked up by the designer column names.
            LanguageAxisClass lang_axis = MainClass.lang.Axis;

            Text = MainClass.lang.Styles.AxisArcGridStyle;
            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;

            tp_hor.Text = lang_axis.Polar;
            tp_vert.Text = lang_axis.Radial;

            tsb_add_hor.Text = lang_axis.Add;
            tsb_add_vert.Text = lang_axis.Add;
            tsb_delete_hor.Text = lang_axis.Delete;
            tsb_delete_vert.Text = lang_axis.Delete;
            tsb_autonames_hor.Text = lang_axis.Autonumeric;
            tsb_autonames_vert.Text = lang_axis.Autonumeric;
            tsb_steps_hor.Text = lang_axis.Step;
            tsb_steps_vert.Text = lang_axis.Step;

            dgv_hor.Columns["ch_fullname"].HeaderText = lang_axis.FullName;
            dgv_vert.Columns["cv_fullname"].HeaderText = lang_axis.FullName;

            dgv_hor.Columns["ch_prefix"].HeaderText = lang_axis.Prefix;
            dgv_vert.Columns["cv_prefix"].HeaderText = lang_axis.Prefix;
            dgv_hor.Columns["ch_name"].HeaderText = lang_axis.Name;
            dgv_vert.Columns["cv_name"].HeaderText = lang_axis.Name;
            dgv_hor.Columns["ch_index"].HeaderText = lang_axis.Index;
            dgv_vert.Columns["cv_index"].HeaderText = lang_axis.Index;
            dgv_hor.Columns["ch_offset"].HeaderText = lang_axis.Offset;
            dgv_vert.Columns["cv_offset"].HeaderText = lang_axis.Offset;
            dgv_hor.Columns["ch_step"].HeaderText = lang_axis.Step;
            dgv_vert.Columns["cv_step"].HeaderText = lang_axis.Step;

            gb_point.Text = lang_axis.InsertionPoint;
            chb_pickpoint.Text = lang_axis.PickDWG;

            label_pick.Text = lang_axis.Pick;

            gb_index.Text = lang_axis.CIndexUse;
            chb_index_c.Text = lang_axis.CIndex;

            #region Заполнение DGV
            // With no input axes the horizontal table gets three default rows. They use the first
            // three entries of CB.LettersRU as names, with offsets 0, 45, 90 and steps 0, 45, 45.
            // These values already satisfy offset = previous offset + step, with row 0's step
            // equal to its offset.
            if (hor.Count == 0)
            {
                dgv_hor.Rows.Add();
                // Only the full name and name are filled. The prefix and index cells stay null,
                // which later readers treat as empty strings.
                dgv_hor.Rows[0].Cells["ch_fullname"].Value = CB.LettersRU[0];
                dgv_hor.Rows[0].Cells["ch_name"].Value = CB.LettersRU[0];
                dgv_hor.Rows[0].Cells["ch_offset"].Value = "0";
                dgv_hor.Rows[0].Cells["ch_step"].Value = "0";

                dgv_hor.Rows.Add();
                dgv_hor.Rows[1].Cells["ch_fullname"].Value = CB.LettersRU[1];
                dgv_hor.Rows[1].Cells["ch_name"].Value = CB.LettersRU[1];
                dgv_hor.Rows[1].Cells["ch_offset"].Value = "45";
                dgv_hor.Rows[1].Cells["ch_step"].Value = "45";

                dgv_hor.Rows.Add();
                dgv_hor.Rows[2].Cells["ch_fullname"].Value = CB.LettersRU[2];
                dgv_hor.Rows[2].Cells["ch_name"].Value = CB.LettersRU[2];
                dgv_hor.Rows[2].Cells["ch_offset"].Value = "90";
                dgv_hor.Rows[2].Cells["ch_step"].Value = "45";
            }
            else
            {
                foreach (var item in hor)
                {
                    var rowindex = dgv_hor.Rows.Add();
                    // The full name is built the same way CellValidated rebuilds it: prefix + name
                    // + index. AxisGridClass.Suffix fills the index column.
                    dgv_hor.Rows[rowindex].Cells["ch_fullname"].Value = item.Prefix + item.Name + item.Suffix;
                    dgv_hor.Rows[rowindex].Cells["ch_prefix"].Value = item.Prefix;
                    dgv_hor.Rows[rowindex].Cells["ch_name"].Value = item.Name;
                    dgv_hor.Rows[rowindex].Cells["ch_index"].Value = item.Suffix;
                    // Offset and Step are written as strings with the current culture, which
                    // matches the culture that the double.TryParse calls use when reading them
                    // back.
                    dgv_hor.Rows[rowindex].Cells["ch_offset"].Value = item.Offset.ToString();
                    dgv_hor.Rows[rowindex].Cells["ch_step"].Value = item.Step.ToString();
                }
            }

            // The default vertical rows are numbered "1" to "3", with offsets 30, 60, 90 and a
            // step of 30 each, again consistent with the offset chain.
            if (vert.Count == 0)
            {
                dgv_vert.Rows.Add();
                dgv_vert.Rows[0].Cells["cv_fullname"].Value = "1";
                dgv_vert.Rows[0].Cells["cv_name"].Value = "1";
                dgv_vert.Rows[0].Cells["cv_offset"].Value = "30";
                dgv_vert.Rows[0].Cells["cv_step"].Value = "30";

                dgv_vert.Rows.Add();
                dgv_vert.Rows[1].Cells["cv_fullname"].Value = "2";
                dgv_vert.Rows[1].Cells["cv_name"].Value = "2";
                dgv_vert.Rows[1].Cells["cv_offset"].Value = "60";
                dgv_vert.Rows[1].Cells["cv_step"].Value = "30";

                dgv_vert.Rows.Add();
                dgv_vert.Rows[2].Cells["cv_fullname"].Value = "3";
                dgv_vert.Rows[2].Cells["cv_name"].Value = "3";
                dgv_vert.Rows[2].Cells["cv_offset"].Value = "90";
                dgv_vert.Rows[2].Cells["cv_step"].Value = "30";
            }
            else
            {
                foreach (var item in vert)
                {
                    var rowindex = dgv_vert.Rows.Add();
                    dgv_vert.Rows[rowindex].Cells["cv_fullname"].Value = item.Prefix + item.Name + item.Suffix;
                    dgv_vert.Rows[rowindex].Cells["cv_prefix"].Value = item.Prefix;
                    dgv_vert.Rows[rowindex].Cells["cv_name"].Value = item.Name;
                    dgv_vert.Rows[rowindex].Cells["cv_index"].Value = item.Suffix;
                    dgv_vert.Rows[rowindex].Cells["cv_offset"].Value = item.Offset.ToString();
                    dgv_vert.Rows[rowindex].Cells["cv_step"].Value = item.Step.ToString();
                }
            }
            #endregion

            // запрет работы с настройкой точек, если это ревизия 
            if (wopoint)
            {
                // The checkbox stays checked from the designer and can no longer be changed, so
                // the coordinate boxes and pick button keep their disabled designer state. The
                // passed point is only displayed here.
                chb_pickpoint.Enabled = false;

                // Assigning Text raises the TextChanged handlers, so the displayed coordinates go
                // through the same validation as typed ones.
                tb_x.Text = basepoint.X.ToString();
                tb_y.Text = basepoint.Y.ToString();
                tb_z.Text = basepoint.Z.ToString();
            }
        }

        #region Автогенерирование отступов и положения

        // Автогенерирование горизонтальных значений
        private void dgv_hor_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Keeps the row that was just left consistent. Editing prefix, name or index rebuilds
            // the read-only full name. Editing an offset derives that row's step from it. Editing
            // a step derives the offset of that row and every row after it.
            if (dgv_hor.Rows.Count == 0) return;

            // Column indexes follow the AddRange order in InitializeComponent: 0 full name, 1
            // prefix, 2 name, 3 index, 4 offset, 5 step. The non-short-circuit | gives the same
            // result as || here.
            if (e.ColumnIndex == 1 | e.ColumnIndex == 2 | e.ColumnIndex == 3)
            {
                var cell_prefix = dgv_hor.Rows[e.RowIndex].Cells["ch_prefix"].Value;
                var cell_name = dgv_hor.Rows[e.RowIndex].Cells["ch_name"].Value;
                var cell_index = dgv_hor.Rows[e.RowIndex].Cells["ch_index"].Value;

                string prefix = "";
                string name = "";
                string index = "";

                if (cell_prefix != null) prefix = cell_prefix.ToString();
                if (cell_name != null) name = cell_name.ToString(); 
                if (cell_index != null) index = cell_index.ToString();

                // Null parts count as empty strings. For example, a null prefix, name "А" and
                // index "c" give "Аc".
                dgv_hor.Rows[e.RowIndex].Cells["ch_fullname"].Value = prefix + name + index;
            }
            else if (e.ColumnIndex == 4)
            {
                // For the first row the step is the offset itself, because its offset is measured
                // from zero.
                if (e.RowIndex < 1) dgv_hor.Rows[e.RowIndex].Cells["ch_step"].Value = dgv_hor.Rows[e.RowIndex].Cells["ch_offset"].Value;
                else
                {
                    double cell_b_value = 0;
                    double cell_a_value = 0;
                    
                    // Example: the previous offset is 45 and the offset just typed is 90, so the
                    // step becomes 45. A null cell counts as 0. Text that does not parse leaves
                    // the step unchanged.
                    var cell_a = dgv_hor.Rows[e.RowIndex - 1].Cells["ch_offset"].Value;
                    var cell_b = dgv_hor.Rows[e.RowIndex].Cells["ch_offset"].Value;

                    if (cell_a != null)
                    {
                        // The local names are crossed: the previous offset lands in cell_b_value
                        // and the current one in cell_a_value. The subtraction below is therefore
                        // current minus previous.
                        var parse_result_cell_b_value = double.TryParse(cell_a.ToString(), out cell_b_value);
                        if (!parse_result_cell_b_value) return;
                    }

                    if (cell_b != null)
                    {
                        var parse_result_cell_a_value = double.TryParse(cell_b.ToString(), out cell_a_value);
                        if (!parse_result_cell_a_value) return;
                    }

                    double step = cell_a_value - cell_b_value;

                    dgv_hor.Rows[e.RowIndex].Cells["ch_step"].Value = step;
                }
            }
            else if (e.ColumnIndex == 5)
            {
                // For the first row a typed step becomes its offset.
                if (e.RowIndex < 1) dgv_hor.Rows[e.RowIndex].Cells["ch_offset"].Value = dgv_hor.Rows[e.RowIndex].Cells["ch_step"].Value;
                else
                {
                    double cell_a_value = 0;
                    double offset;
                    double cell_b_value = 0;

                    // Example: the previous offset is 45 and the step typed is 30, so this row's
                    // offset becomes 75. A null cell counts as 0, and text that does not parse
                    // stops the update.
                    var cell_a = dgv_hor.Rows[e.RowIndex - 1].Cells["ch_offset"].Value;
                    var cell_b = dgv_hor.Rows[e.RowIndex].Cells["ch_step"].Value;

                    if (cell_a != null)
                    {
                        var parse_result_cell_a_value = double.TryParse(cell_a.ToString(), out cell_a_value);
                        if (!parse_result_cell_a_value) return;
                    }

                    if (cell_b != null)
                    {
                        var parse_result_cell_b_value = double.TryParse(cell_b.ToString(), out cell_b_value);
                        if (!parse_result_cell_b_value) return;
                    }
                    offset = cell_a_value + cell_b_value;
                    dgv_hor.Rows[e.RowIndex].Cells["ch_offset"].Value = offset;

                    // дополнительно обновить все следующие поля
                    if (e.RowIndex < dgv_hor.RowCount - 1)
                    {
                        // Each pass reads the offset written by the previous pass. A parse failure
                        // returns at once, leaving that row and all rows after it with their old
                        // offsets.
                        for (int i = e.RowIndex + 1; i < dgv_hor.RowCount; i++)
                        {
                            cell_a = dgv_hor.Rows[i - 1].Cells["ch_offset"].Value;
                            cell_b = dgv_hor.Rows[i].Cells["ch_step"].Value;

                            if (cell_a != null)
                            {
                                var parse_result_cell_a_value = double.TryParse(cell_a.ToString(), out cell_a_value);
                                if (!parse_result_cell_a_value) return;
                            }
                            if (cell_b != null)
                            {
                                var parse_result_cell_b_value = double.TryParse(cell_b.ToString(), out cell_b_value);
                                if (!parse_result_cell_b_value) return;
                            }

                            offset = cell_a_value + cell_b_value;
                            dgv_hor.Rows[i].Cells["ch_offset"].Value = offset;
                        }
                    }
                }
            }
        }

        // Автогенерирование вертикальных значений
        private void dgv_vert_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Vertical twin of dgv_hor_CellValidated with the same column indexes and rules. Here
            // the local names are not crossed.
            if (dgv_vert.Rows.Count == 0) return;
            if (e.ColumnIndex == 1 | e.ColumnIndex == 2 | e.ColumnIndex == 3)
            {
                var cell_prefix = dgv_vert.Rows[e.RowIndex].Cells["cv_prefix"].Value;
                var cell_name = dgv_vert.Rows[e.RowIndex].Cells["cv_name"].Value;
                var cell_index = dgv_vert.Rows[e.RowIndex].Cells["cv_index"].Value;
                
                string prefix = "";
                string name = "";
                string index = "";

                if (cell_prefix != null) prefix = cell_prefix.ToString();
                if (cell_name != null) name = cell_name.ToString();
                if (cell_index != null) index = cell_index.ToString();

                dgv_vert.Rows[e.RowIndex].Cells["cv_fullname"].Value = prefix + name + index;
            }
            else if (e.ColumnIndex == 4)
            {
                // The first row's step equals its offset.
                if (e.RowIndex < 1) dgv_vert.Rows[e.RowIndex].Cells["cv_step"].Value = dgv_vert.Rows[e.RowIndex].Cells["cv_offset"].Value;
                else
                {
                    double cell_a_value = 0;
                    double cell_b_value = 0;

                    var cell_a = dgv_vert.Rows[e.RowIndex - 1].Cells["cv_offset"].Value;
                    var cell_b = dgv_vert.Rows[e.RowIndex].Cells["cv_offset"].Value;

                    if (cell_a != null)
                    {
                        var parse_result_cell_a_value = double.TryParse(cell_a.ToString(), out cell_a_value);
                        if (!parse_result_cell_a_value) return;
                    }

                    if (cell_b != null)
                    {
                        var parse_result_cell_b_value = double.TryParse(cell_b.ToString(), out cell_b_value);
                        if (!parse_result_cell_b_value) return;
                    }

                    // The step is the current offset minus the previous one. For example, 60 after
                    // 30 gives 30.
                    double step = cell_b_value - cell_a_value;

                    dgv_vert.Rows[e.RowIndex].Cells["cv_step"].Value = step;
                }
            }
            else if (e.ColumnIndex == 5)
            {
                // The first row's offset equals its step.
                if (e.RowIndex < 1) dgv_vert.Rows[e.RowIndex].Cells["cv_offset"].Value = dgv_vert.Rows[e.RowIndex].Cells["cv_step"].Value;
                else
                {
                    double cell_a_value = 0;
                    double offset;
                    double cell_b_value = 0;
                    
                    var cell_a = dgv_vert.Rows[e.RowIndex - 1].Cells["cv_offset"].Value;
                    var cell_b = dgv_vert.Rows[e.RowIndex].Cells["cv_step"].Value;

                    if (cell_a != null)
                    {
                        var parse_result_cell_a_value = double.TryParse(cell_a.ToString(), out cell_a_value);
                        if (!parse_result_cell_a_value) return;
                    }

                    if (cell_b != null)
                    {
                        var parse_result_cell_b_value = double.TryParse(cell_b.ToString(), out cell_b_value);
                        if (!parse_result_cell_b_value) return;
                    }
                    // The offset is the previous offset plus this step, for example 60 + 30 = 90.
                    // The loop below then rolls the change through every later row.
                    offset = cell_a_value + cell_b_value;
                    dgv_vert.Rows[e.RowIndex].Cells["cv_offset"].Value = offset;

                    // дополнительно обновить все следующие поля
                    if (e.RowIndex < dgv_vert.RowCount - 1)
                    {
                        // Each later offset is the previous offset plus that row's step. A cell
                        // that does not parse stops the loop there.
                        for (int i = e.RowIndex + 1; i < dgv_vert.RowCount; i++)
                        {
                            cell_a = dgv_vert.Rows[i - 1].Cells["cv_offset"].Value;
                            cell_b = dgv_vert.Rows[i].Cells["cv_step"].Value;

                            if (cell_a != null)
                            {
                                var parse_result_cell_a_value = double.TryParse(cell_a.ToString(), out cell_a_value);
                                if (!parse_result_cell_a_value) return;
                            }
                            if (cell_b != null)
                            {
                                var parse_result_cell_b_value = double.TryParse(cell_b.ToString(), out cell_b_value);
                                if (!parse_result_cell_b_value) return;
                            }

                            offset = cell_a_value + cell_b_value;
                            dgv_vert.Rows[i].Cells["cv_offset"].Value = offset;
                        }
                    }
                }
            }
        }

        #endregion Автогенерирование отступов и положения <===

        #region Обработчики контролов => Точка вставки и Настройка букв

        // Работа контролов с точкой вставки
        private void chb_pickpoint_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the point is picked in the drawing at OK time, so the manual pick
            // button and coordinate boxes are disabled. When unchecked, they are enabled for
            // entering the point directly.
            button_pickpoint.Enabled = !chb_pickpoint.Checked;

            label_pick.Enabled = !chb_pickpoint.Checked;
            label_x.Enabled = !chb_pickpoint.Checked;
            label_y.Enabled = !chb_pickpoint.Checked;
            label_z.Enabled = !chb_pickpoint.Checked;
            tb_x.Enabled = !chb_pickpoint.Checked;
            tb_y.Enabled = !chb_pickpoint.Checked;
            tb_z.Enabled = !chb_pickpoint.Checked;
        }

        // Настройка использования буквы С
        private void chb_index_c_CheckedChanged(object sender, EventArgs e)
        {
            // Puts "c" into the index cell when checked, or clears it when unchecked.
            string val = "";
            if (chb_index_c.Checked) val = "c";

            // Only the horizontal table's index column is touched. Vertical rows keep their index
            // values.
            for (int i = 0; i < dgv_hor.RowCount; i++)
            {
                dgv_hor.Rows[i].Cells["ch_index"].Value = val;
            }
        }

        #endregion Обработчики контролов => Точка вставки и Настройка букв <===

        #region Обработчики кнопок DGV

        // выборка точки вставки
        private void button_pickpoint_Click(object sender, EventArgs e)
        {
            // The dialog is hidden so the drawing can receive the pick, then shown again.
            // basepoint is updated through the ref argument.
            Hide();
            SupportClass.PickPoint(ed, ref basepoint);
            // Writing the picked coordinates raises TextChanged, which re-runs validation and can
            // clear wrongpoint.
            tb_x.Text = basepoint.X.ToString();
            tb_y.Text = basepoint.Y.ToString();
            tb_z.Text = basepoint.Z.ToString();
            Show();
        }

        // Добавить строку в dgv 
        private void tsb_add_hor_Click(object sender, EventArgs e)
        {
            // AllowUserToAddRows is false, so Rows.Add appends and returns the new last index. An
            // index of 0 means the table was empty.
            var rowindex = dgv_hor.Rows.Add();

            // Если первая строка, то добавить все дефолтные значения
            if (rowindex == 0)
            {
                // The first row gets the same values as the first default row in Load: the first
                // letter, offset 0, step 0.
                dgv_hor.Rows[rowindex].Cells["ch_fullname"].Value = CB.LettersRU[0];
                dgv_hor.Rows[rowindex].Cells["ch_prefix"].Value = "";
                dgv_hor.Rows[rowindex].Cells["ch_name"].Value = CB.LettersRU[0];
                dgv_hor.Rows[rowindex].Cells["ch_index"].Value = "";
                dgv_hor.Rows[rowindex].Cells["ch_offset"].Value = "0";
                dgv_hor.Rows[rowindex].Cells["ch_step"].Value = "0";
            }
            else
            {
                var indexrow = rowindex - 1;

                // The new name is derived from the name of the row above. A null name there leaves
                // the new row blank and returns.
                var oldvalue = dgv_hor.Rows[indexrow].Cells["ch_name"].Value;

                if (oldvalue == null) return;

                var str_oldvalue = oldvalue.ToString();

                // Only the first character is looked up. If it is not in CB.LettersRU, IndexOf
                // gives -1, and the next branch picks index 0, the first letter.
                int index_of_old = CB.LettersRU.IndexOf(str_oldvalue.Substring(0, 1));

                string newval;
                // Moves to the next letter, wrapping to the first letter after the last one.
                if (index_of_old < CB.LettersRU.Count() - 1)
                {
                    newval = CB.LettersRU[index_of_old + 1];
                }
                else
                {
                    newval = CB.LettersRU[0];
                }

                // The repeat count is a doubling. After wrapping from a one-character name the new
                // name is the first letter twice, and from a two-character name it is four times.
                // Without wrapping, a name of length n doubles n - 1 times, so a three-character
                // name gives four copies of the next letter.
                if (index_of_old == CB.LettersRU.Count() - 1)
                {
                    for (int i = 0; i < str_oldvalue.Length; i++)
                        newval = newval + newval;
                }
                else
                    if (str_oldvalue.Length > 1)
                {
                    // если исходное значение длиннее одной позиции, то

                    for (int i = 0; i < str_oldvalue.Length - 1; i++)
                        newval = newval + newval;
                }


                // The new row starts with the derived name, empty prefix and index, and a fixed
                // step of 60. Its offset is computed below.
                dgv_hor.Rows[rowindex].Cells["ch_fullname"].Value = newval;
                dgv_hor.Rows[rowindex].Cells["ch_prefix"].Value = "";
                dgv_hor.Rows[rowindex].Cells["ch_name"].Value = newval;
                dgv_hor.Rows[rowindex].Cells["ch_index"].Value = "";
                dgv_hor.Rows[rowindex].Cells["ch_offset"].Value = "";
                dgv_hor.Rows[rowindex].Cells["ch_step"].Value = "60";
                double offset = 0;
                double step = 0;

                #region Пересчитать автопозиционирование
                double old_offset = 0;

                // The new offset is the previous row's offset plus the step of 60. For example, a
                // previous offset of 90 gives 150. If the previous offset does not parse, the
                // method returns and the new row keeps an empty offset.
                var o1 = dgv_hor.Rows[indexrow].Cells["ch_offset"].Value;
                var o2 = dgv_hor.Rows[rowindex].Cells["ch_step"].Value;

                if (o1 != null)
                {
                    var parse_result = double.TryParse(o1.ToString(), out old_offset);
                    if (!parse_result) return;
                }

                if (o2 != null)
                {
                    var parse_result = double.TryParse(o2.ToString(), out step);
                    if (!parse_result) return;
                }

                offset = old_offset + step;
                dgv_hor.Rows[rowindex].Cells["ch_offset"].Value = offset;

                if (rowindex < dgv_hor.RowCount - 1)
                {
                    int k = rowindex + 1;
                    for (; rowindex < dgv_hor.RowCount; rowindex++)
                    {
                        o1 = dgv_hor.Rows[k - 1].Cells["ch_offset"].Value;
                        o2 = dgv_hor.Rows[k].Cells["ch_step"].Value;

                        if (o1 != null)
                        {
                            var parse_result = double.TryParse(o1.ToString(), out old_offset);
                            if (!parse_result) return;
                        }

                        if (o2 != null)
                        {
                            var parse_result = double.TryParse(o2.ToString(), out step);
                            if (!parse_result) return;
                        }

                        offset = old_offset + step;
                        dgv_hor.Rows[k].Cells["ch_offset"].Value = offset;
                    }
                }
                #endregion Пересчитать автопозиционирование <===
            }
        }

        // Добавить строку dgv вертиакльная
        private void tsb_add_vert_Click(object sender, EventArgs e)
        {
            // Vertical twin of tsb_add_hor_Click. Names here are consecutive integers rather than
            // letters.
            var rowindex = dgv_vert.Rows.Add();

            // Если первая строка, то добавить все дефолтные значения
            if (rowindex == 0)
            {
                // The first row stores the number 1 rather than the string "1". Later readers call
                // ToString before parsing, so both forms work.
                dgv_vert.Rows[rowindex].Cells["cv_fullname"].Value = 1;
                dgv_vert.Rows[rowindex].Cells["cv_prefix"].Value = "";
                dgv_vert.Rows[rowindex].Cells["cv_name"].Value = 1;
                dgv_vert.Rows[rowindex].Cells["cv_index"].Value = "";
                dgv_vert.Rows[rowindex].Cells["cv_offset"].Value = "30";
                dgv_vert.Rows[rowindex].Cells["cv_step"].Value = "30";
            }
            else
            {
                var indexrow = rowindex - 1;

                // A previous name that is null or not an integer returns and leaves the freshly
                // added row blank.
                var oldvalue = dgv_vert.Rows[indexrow].Cells["cv_name"].Value;

                if (oldvalue == null) return;

                string str_oldvalue = oldvalue.ToString();
                if (!int.TryParse(str_oldvalue, out int res)) return;

                // A previous name of "3" gives "4" for both the full name and the name.
                dgv_vert.Rows[rowindex].Cells["cv_fullname"].Value = (res + 1).ToString();
                dgv_vert.Rows[rowindex].Cells["cv_prefix"].Value = "";
                dgv_vert.Rows[rowindex].Cells["cv_name"].Value = (res + 1).ToString();
                dgv_vert.Rows[rowindex].Cells["cv_index"].Value = "";
                dgv_vert.Rows[rowindex].Cells["cv_offset"].Value = "";
                // As with the horizontal table, new rows get step 60 and offset equal to the
                // previous offset plus 60.
                dgv_vert.Rows[rowindex].Cells["cv_step"].Value = "60";
                double offset = 0;
                double step = 0;

                #region Пересчитать автопозиционирование
                double old_offset = 0;

                var o1 = dgv_vert.Rows[indexrow].Cells["cv_offset"].Value;
                var o2 = dgv_vert.Rows[rowindex].Cells["cv_step"].Value;

                if (o1 != null)
                {
                    var parse_result = double.TryParse(o1.ToString(), out old_offset);
                    if (!parse_result) return;
                }

                if (o2 != null)
                {
                    var parse_result = double.TryParse(o2.ToString(), out step);
                    if (!parse_result) return;
                }

                offset = old_offset + step;
                dgv_vert.Rows[rowindex].Cells["cv_offset"].Value = offset;

                if (rowindex < dgv_vert.RowCount - 1)
                {
                    int k = rowindex + 1;
                    for (; rowindex < dgv_vert.RowCount; rowindex++)
                    {
                        o1 = dgv_vert.Rows[k - 1].Cells["cv_offset"].Value;
                        o2 = dgv_vert.Rows[k].Cells["cv_step"].Value;

                        if (o1 != null)
                        {
                            var parse_result = double.TryParse(o1.ToString(), out old_offset);
                            if (!parse_result) return;
                        }

                        if (o2 != null)
                        {
                            var parse_result = double.TryParse(o2.ToString(), out step);
                            if (!parse_result) return;
                        }

                        offset = old_offset + step;
                        dgv_vert.Rows[k].Cells["cv_offset"].Value = offset;
                    }
                }
                #endregion Пересчитать автопозиционирование <===
            }
        }

        // Удалить строку
        private void tsb_delete_hor_Click(object sender, EventArgs e)
        {
            // SelectedCells[0] is only reached while a cell is selected, because
            // dgv_hor_SelectionChanged disables this button when the selection is empty.
            // MultiSelect is off, so this is the single selected cell.
            var removeableRow = dgv_hor.SelectedCells[0].RowIndex;

            if (removeableRow == -1) return;

            // Removing a row keeps every other row's step and recomputes the offsets below. For
            // example, with offsets 0, 45, 90 and steps 0, 45, 45, deleting row 1 turns the old
            // row 2 into offset 0 + 45 = 45.
            dgv_hor.Rows.RemoveAt(removeableRow);

            // пересчет зависимых ячеек
            if (dgv_hor.RowCount > 1)
            {
                // Row 0 keeps its own offset. Every later row becomes the previous offset plus its
                // own step, and the first cell that does not parse stops the recompute.
                for (int i = 1; i < dgv_hor.RowCount; i++)
                {
                    // These are reset on each row, so a null offset or step cell counts as 0 for
                    // that row.
                    double old_offset = 0;
                    double step = 0;
                    double offset;

                    var o1 = dgv_hor.Rows[i - 1].Cells["ch_offset"].Value;
                    var o2 = dgv_hor.Rows[i].Cells["ch_step"].Value;

                    if (o1 != null)
                    {
                        var parse_result = double.TryParse(o1.ToString(), out old_offset);
                        if (!parse_result) return;
                    }

                    if (o2 != null)
                    {
                        var parse_result = double.TryParse(o2.ToString(), out step);
                        if (!parse_result) return;
                    }

                    offset = old_offset + step;
                    dgv_hor.Rows[i].Cells["ch_offset"].Value = offset;

                    //проставить все последующие
                    if (i < dgv_hor.RowCount - 1)
                    {
                        // This inner pass recomputes all rows after i with the same rule, so the
                        // final offsets are the same as those the outer loop alone gives.
                        for (int k = i + 1; k < dgv_hor.RowCount; k++)
                        {
                            o1 = dgv_hor.Rows[k - 1].Cells["ch_offset"].Value;
                            o2 = dgv_hor.Rows[k].Cells["ch_step"].Value;

                            if (o1 != null)
                            {
                                var parse_result = double.TryParse(o1.ToString(), out old_offset);
                                if (!parse_result) return;
                            }

                            if (o2 != null)
                            {
                                var parse_result = double.TryParse(o2.ToString(), out step);
                                if (!parse_result) return;
                            }

                            offset = old_offset + step;
                            dgv_hor.Rows[k].Cells["ch_offset"].Value = offset;
                        }
                    }
                }
            }
        }

        // Удалить строку вертикальную
        private void tsb_delete_vert_Click(object sender, EventArgs e)
        {
            // Vertical twin of tsb_delete_hor_Click, relying on dgv_vert_SelectionChanged the same
            // way and recomputing offsets by the same chain rule.
            var removeableRow = dgv_vert.SelectedCells[0].RowIndex;

            if (removeableRow == -1) return;

            dgv_vert.Rows.RemoveAt(removeableRow);

            // пересчет зависимых ячеек
            if (dgv_vert.RowCount > 1)
            {
                // Every row after the first becomes the previous offset plus its own step. Null
                // cells count as 0, and a parse failure stops the recompute.
                for (int i = 1; i < dgv_vert.RowCount; i++)
                {
                    double old_offset = 0;
                    double step = 0;
                    double offset;

                    var o1 = dgv_vert.Rows[i - 1].Cells["cv_offset"].Value;
                    var o2 = dgv_vert.Rows[i].Cells["cv_step"].Value;

                    if (o1 != null)
                    {
                        var parse_result = double.TryParse(o1.ToString(), out old_offset);
                        if (!parse_result) return;
                    }

                    if (o2 != null)
                    {
                        var parse_result = double.TryParse(o2.ToString(), out step);
                        if (!parse_result) return;
                    }

                    offset = old_offset + step;
                    dgv_vert.Rows[i].Cells["cv_offset"].Value = offset;

                    //проставить все последующие
                    if (i < dgv_vert.RowCount - 1)
                    {
                        for (int k = i + 1; k < dgv_vert.RowCount; k++)
                        {
                            o1 = dgv_vert.Rows[k - 1].Cells["cv_offset"].Value;
                            o2 = dgv_vert.Rows[k].Cells["cv_step"].Value;

                            if (o1 != null)
                            {
                                var parse_result = double.TryParse(o1.ToString(), out old_offset);
                                if (!parse_result) return;
                            }

                            if (o2 != null)
                            {
                                var parse_result = double.TryParse(o2.ToString(), out step);
                                if (!parse_result) return;
                            }

                            offset = old_offset + step;
                            dgv_vert.Rows[k].Cells["cv_offset"].Value = offset;
                        }
                    }
                }
            }
        }

        // Автонумерация строк
        private void tsn_autonames_hor_Click(object sender, EventArgs e)
        {
        }

        private void tsb_steps_hor_Click(object sender, EventArgs e)
        {
        }

        #endregion Обработчики кнопок DGV <===

        #region Обработчики кнопок основной формы

        // Кнопка закрытия формы ESC
        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Also reached through Esc, because this button is the form's CancelButton. GridHor
            // and GridVert stay empty on this path.
            DialogResult = DialogResult.Cancel;
            Close(); // Закрыть форму
        }

        // Ok
        private void button_ok_Click(object sender, EventArgs e)
        {
            // проверки
            if (wrongpoint) return;
            // Validation happens only through the flags set while editing. Any of these checks
            // returns silently and leaves the dialog open.
            if (wrongdgv) return;
            if (dgv_hor.Rows.Count == 0) return;
            if (dgv_vert.Rows.Count == 0) return;

            AxisGridClass newAxisGridDialogClass = new AxisGridClass();

            #region Извлекаем базовую точку
            // When the dialog was opened with existing data, the point passed to the constructor
            // is kept as is.
            if (!wopoint)
            {
                if (chb_pickpoint.Checked)
                {
                    // The form is hidden for the pick and not shown again. The Close call at the
                    // end ends the dialog.
                    Hide();
                    SupportClass.PickPoint(ed, ref basepoint);
                }
                else
                {
                    // wrongpoint being false above means all three boxes parsed when their text
                    // last changed, so these conversions see numeric text in the same culture.
                    double x = Convert.ToDouble(tb_x.Text);
                    double y = Convert.ToDouble(tb_y.Text);
                    double z = Convert.ToDouble(tb_z.Text);
                    basepoint = new Point3d(x, y, z);
                }
            }
            #endregion Извлекаем базовую точку <=====

            #region Расчет максимальных размеров

            var maxv = Convert.ToDouble(dgv_vert.Rows[dgv_vert.RowCount - 1].Cells["cv_offset"].Value);
            var maxh = Convert.ToDouble(dgv_hor.Rows[dgv_hor.RowCount - 1].Cells["ch_offset"].Value);
            #endregion Расчет максимальных размеров <===
            
            #region Извлекаем все и заполняем гриды

            #region Горизонтальный
            // Each horizontal row becomes a segment at height offset, running across the full
            // vertical extent.
            foreach (DataGridViewRow row in dgv_hor.Rows)
            {
                var cell_prefix = row.Cells["ch_prefix"].Value;
                var cell_name = row.Cells["ch_name"].Value;
                var cell_index = row.Cells["ch_index"].Value;
                var cell_offset = row.Cells["ch_offset"].Value;
                var cell_step = row.Cells["ch_step"].Value;

                // Rows missing a name, offset or step, or whose offset or step does not parse, are
                // skipped silently. GridHor can therefore hold fewer entries than the table has
                // rows.
                if (cell_name == null || cell_offset == null || cell_step == null) continue;
                if (!double.TryParse(cell_offset.ToString(), out double offset)) continue;
                if (!double.TryParse(cell_step.ToString(), out double step)) continue;

                string prefix = "";
                string name = "";
                string index = "";

                if (cell_prefix != null) prefix = cell_prefix.ToString();

                name = cell_name.ToString();

                if (cell_index != null) index = cell_index.ToString();

                // The segment starts at the far end and ends at the base X. Z is always 0,
                // whatever basepoint.Z is. For example, with base (0,0), maxv 90 and offset 45,
                // the segment goes from (90,45) to (0,45).
                Point3d startPoint = new Point3d(basepoint.X + maxv, basepoint.Y + offset, 0);

                Point3d endPoint = new Point3d(basepoint.X, basepoint.Y + offset, 0);

                // The stored AxisGridClass keeps the parsed offset and step together with the
                // computed end points.
                AxisGridClass newAxisGrid = new AxisGridClass(prefix, name, index, offset, step, startPoint, endPoint);
                GridHor.Add(newAxisGrid);
            }
            #endregion GridHor

            #region Вертикальный
            // Each vertical row becomes a segment at X = base X + offset, spanning the horizontal
            // extent.
            foreach (DataGridViewRow row in dgv_vert.Rows)
            {
                var cell_prefix = row.Cells["cv_prefix"].Value;
                var cell_name = row.Cells["cv_name"].Value;
                var cell_index = row.Cells["cv_index"].Value;
                var cell_offset = row.Cells["cv_offset"].Value;
                var cell_step = row.Cells["cv_step"].Value;

                if (cell_name == null || cell_offset == null || cell_step == null) continue;
                if (!double.TryParse(cell_offset.ToString(), out double offset)) continue;
                if (!double.TryParse(cell_step.ToString(), out double step)) continue;

                string prefix = "";
                string name = "";
                string index = "";

                if (cell_prefix != null) prefix = cell_prefix.ToString();

                name = cell_name.ToString();

                if (cell_index != null) index = cell_index.ToString();
                
                // For example, with base (0,0), maxh 90 and offset 30, the segment goes from
                // (30,90) to (30,0).
                Point3d startPoint = new Point3d(basepoint.X + offset, basepoint.Y + maxh, 0);

                Point3d endPoint = new Point3d(basepoint.X + offset, basepoint.Y, 0);

                AxisGridClass newAxisGrid = new AxisGridClass(prefix, name, index, offset, step, startPoint, endPoint);
                GridVert.Add(newAxisGrid);
            }
            #endregion GridVert

            #endregion Извлекаем все и заполняем гриды <=====
            
            // Set only after both lists are filled, so a caller that sees DialogResult.OK can read
            // GridHor and GridVert.
            DialogResult = DialogResult.OK;
            Close(); // Закрыть форму
        }

        #endregion Обработчики кнопок основной формы <===

        #region Обработчики событий DataGridView

        /// <summary>
        /// Keeps the delete button disabled while nothing is selected, which is what lets
        /// tsb_delete_hor_Click index SelectedCells[0] directly.
        /// </summary>
        private void dgv_hor_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv_hor.SelectedCells.Count == 0)
            {
                tsb_delete_hor.Enabled = false;

                return;
            }
            tsb_delete_hor.Enabled = true;
        }

        /// <summary>
        /// Same rule for the vertical table and its delete button.
        /// </summary>
        private void dgv_vert_SelectionChanged(object sender, EventArgs e)
        {
            if (dgv_vert.SelectedCells.Count == 0)
            {
                tsb_delete_vert.Enabled = false;

                return;
            }
            tsb_delete_vert.Enabled = true;
        }

        #endregion Обработчики событий DataGridView

        private void dgv_hor_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Offset and step cells show an error mark when their text is not a number. The OK
            // handler reads wrongdgv to refuse closing while any marked cell in either table still holds no number.
            if (e.ColumnIndex == 4)
            {
                // Convert.ToString(null) gives an empty string, which does not parse, so clearing
                // an offset cell marks it wrong as well.
                var parse_result = double.TryParse(Convert.ToString(dgv_hor[e.ColumnIndex, e.RowIndex].Value), out _);
                if (!parse_result)
                {
                    dgv_hor[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;

                    wrongdgv = true;
                }
                else
                {
                    dgv_hor[e.ColumnIndex, e.RowIndex].ErrorText = "";

                    wrongdgv = DgvHasErrors();
                }
            }
            // The step column follows the same rule. A failed parse returns early after setting
            // the flag.
            if (e.ColumnIndex == 5)
            {
                var parse_result = double.TryParse(Convert.ToString(dgv_hor[e.ColumnIndex, e.RowIndex].Value), out _);
                if (!parse_result)
                {
                    dgv_hor[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;

                    wrongdgv = true;
                    return;
                }
                dgv_hor[e.ColumnIndex, e.RowIndex].ErrorText = "";

                wrongdgv = DgvHasErrors();
            }
        }

        /// <summary>
        /// Same checks as dgv_hor_CellEndEdit for the vertical table. Both handlers write the one
        /// shared wrongdgv flag, so an error in either table blocks OK.
        /// </summary>
        private void dgv_vert_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 4)
            {
                var parse_result = double.TryParse(Convert.ToString(dgv_vert[e.ColumnIndex, e.RowIndex].Value), out _);
                if (!parse_result)
                {
                    dgv_vert[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;

                    wrongdgv = true;
                }
                else
                {
                    dgv_vert[e.ColumnIndex, e.RowIndex].ErrorText = "";

                    wrongdgv = DgvHasErrors();
                }
            }
            if (e.ColumnIndex == 5)
            {
                var parse_result = double.TryParse(Convert.ToString(dgv_vert[e.ColumnIndex, e.RowIndex].Value), out _);
                if (!parse_result)
                {
                    dgv_vert[e.ColumnIndex, e.RowIndex].ErrorText = MainClass.lang.Common.WrongValue;

                    wrongdgv = true;
                    return;
                }
                dgv_vert[e.ColumnIndex, e.RowIndex].ErrorText = "";

                wrongdgv = DgvHasErrors();
            }
        }

        /// <summary>
        /// Scans every cell of both tables. A cell counts only when it still has error text and its
        /// value still does not parse, so a cell whose value was later rewritten to a number no
        /// longer blocks OK even if its error mark remains.
        /// </summary>
        private bool DgvHasErrors()
        {
            foreach (var dgv in new[] { dgv_hor, dgv_vert })
                foreach (DataGridViewRow row in dgv.Rows)
                    foreach (DataGridViewCell cell in row.Cells)
                        if (!string.IsNullOrEmpty(cell.ErrorText) && !double.TryParse(Convert.ToString(cell.Value), out _)) return true;
            return false;
        }

        #region Работа с точкой вставки

        private void tb_x_TextChanged(object sender, EventArgs e)
        {
            // Any non-numeric text in a coordinate box, including an empty box, sets wrongpoint
            // and blocks OK. Each box reports through its own error provider.
            var parse_result = double.TryParse(((TextBox)sender).Text, out _);
            if (!parse_result)
            {
                wrongpoint = true;
                ep_pointx.SetError((TextBox)sender, MainClass.lang.Common.WrongPointX);
                return;
            }
            // Clearing only this box's error keeps the other boxes' marks. wrongpoint is then
            // recomputed from all three boxes, so another bad box still blocks OK.
            ep_pointx.Clear();
            wrongpoint = !PointTextValid();
        }

        /// <summary>
        /// Same rule as tb_x_TextChanged for the Y box, using its own error provider.
        /// </summary>
        private void tb_y_TextChanged(object sender, EventArgs e)
        {
            var parse_result = double.TryParse(((TextBox)sender).Text, out _);
            if (!parse_result)
            {
                wrongpoint = true;
                ep_pointy.SetError((TextBox)sender, MainClass.lang.Common.WrongPointX);
                return;
            }
            ep_pointy.Clear();
            wrongpoint = !PointTextValid();
        }

        /// <summary>
        /// Same rule as tb_x_TextChanged for the Z box, using its own error provider.
        /// </summary>
        private void tb_z_TextChanged(object sender, EventArgs e)
        {
            var parse_result = double.TryParse(((TextBox)sender).Text, out _);
            if (!parse_result)
            {
                wrongpoint = true;
                ep_pointz.SetError((TextBox)sender, MainClass.lang.Common.WrongPointX);
                return;
            }
            ep_pointz.Clear();
            wrongpoint = !PointTextValid();
        }

        /// <summary>
        /// True only when all three coordinate boxes parse as doubles. This is what lets one box
        /// clear wrongpoint only when the other two are valid.
        /// </summary>
        private bool PointTextValid()
        {
            return double.TryParse(tb_x.Text, out _) && double.TryParse(tb_y.Text, out _) && double.TryParse(tb_z.Text, out _);
        }

        #endregion Работа с точкой вставки <===


        #region Код конструктора

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the error providers created in InitializeComponent,
            // then the form itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);   
        }
        private System.Windows.Forms.TableLayoutPanel tlp_main;
        private System.Windows.Forms.TabControl tc_main;
        private System.Windows.Forms.TabPage tp_hor;
        private System.Windows.Forms.TabPage tp_vert;
        private System.Windows.Forms.Panel panel_buttons;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.GroupBox gb_point;
        private System.Windows.Forms.Button button_pickpoint;
        private System.Windows.Forms.CheckBox chb_pickpoint;
        private System.Windows.Forms.GroupBox gb_index;
        private System.Windows.Forms.TextBox tb_z;
        private System.Windows.Forms.TextBox tb_y;
        private System.Windows.Forms.TextBox tb_x;
        private System.Windows.Forms.Label label_z;
        private System.Windows.Forms.Label label_y;
        private System.Windows.Forms.Label label_x;
        private System.Windows.Forms.Label label_pick;
        private System.Windows.Forms.CheckBox chb_index_c;
        private System.Windows.Forms.ToolStrip ts_hor;
        private System.Windows.Forms.ToolStripButton tsb_add_hor;
        private System.Windows.Forms.ToolStripButton tsb_delete_hor;
        private System.Windows.Forms.ToolStripButton tsb_autonames_hor;
        private System.Windows.Forms.ToolStripButton tsb_steps_hor;
        private System.Windows.Forms.DataGridView dgv_hor;
        private System.Windows.Forms.DataGridView dgv_vert;
        private System.Windows.Forms.ToolStrip ts_vert;
        private System.Windows.Forms.ToolStripButton tsb_add_vert;
        private System.Windows.Forms.ToolStripButton tsb_delete_vert;
        private System.Windows.Forms.ToolStripButton tsb_autonames_vert;
        private System.Windows.Forms.ToolStripButton tsb_steps_vert;
        /// <summary>
        /// These columns are added to the tables in this order, which fixes the column indexes 0 to
        /// 5 that CellValidated and CellEndEdit test. Reordering them in the designer changes which
        /// handler branch runs for which column.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_fullname;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_prefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_index;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_offset;
        private System.Windows.Forms.DataGridViewTextBoxColumn ch_step;
        private System.Windows.Forms.DataGridViewTextBoxColumn cv_fullname;
        private System.Windows.Forms.DataGridViewTextBoxColumn cv_prefix;
        private System.Windows.Forms.DataGridViewTextBoxColumn cv_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn cv_index;
        private System.Windows.Forms.DataGridViewTextBoxColumn cv_offset;
        private System.Windows.Forms.DataGridViewTextBoxColumn cv_step;
        /// <summary>
        /// Each coordinate text box has its own error provider, so clearing one box's mark does not
        /// remove the marks on the others.
        /// </summary>
        private System.Windows.Forms.ErrorProvider ep_pointx;
        private System.Windows.Forms.ErrorProvider ep_pointy;
        private System.Windows.Forms.ErrorProvider ep_pointz;
        private System.Windows.Forms.ErrorProvider ep_dgv;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tlp_main = new System.Windows.Forms.TableLayoutPanel();
            this.tc_main = new System.Windows.Forms.TabControl();
            this.tp_hor = new System.Windows.Forms.TabPage();
            this.dgv_hor = new System.Windows.Forms.DataGridView();
            this.ch_fullname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_prefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_offset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ch_step = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ts_hor = new System.Windows.Forms.ToolStrip();
            this.tsb_add_hor = new System.Windows.Forms.ToolStripButton();
            this.tsb_delete_hor = new System.Windows.Forms.ToolStripButton();
            this.tsb_autonames_hor = new System.Windows.Forms.ToolStripButton();
            this.tsb_steps_hor = new System.Windows.Forms.ToolStripButton();
            this.tp_vert = new System.Windows.Forms.TabPage();
            this.dgv_vert = new System.Windows.Forms.DataGridView();
            this.cv_fullname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cv_prefix = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cv_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cv_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cv_offset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cv_step = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ts_vert = new System.Windows.Forms.ToolStrip();
            this.tsb_add_vert = new System.Windows.Forms.ToolStripButton();
            this.tsb_delete_vert = new System.Windows.Forms.ToolStripButton();
            this.tsb_autonames_vert = new System.Windows.Forms.ToolStripButton();
            this.tsb_steps_vert = new System.Windows.Forms.ToolStripButton();
            this.panel_buttons = new System.Windows.Forms.Panel();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.gb_point = new System.Windows.Forms.GroupBox();
            this.tb_z = new System.Windows.Forms.TextBox();
            this.tb_y = new System.Windows.Forms.TextBox();
            this.tb_x = new System.Windows.Forms.TextBox();
            this.label_z = new System.Windows.Forms.Label();
            this.label_y = new System.Windows.Forms.Label();
            this.label_x = new System.Windows.Forms.Label();
            this.label_pick = new System.Windows.Forms.Label();
            this.button_pickpoint = new System.Windows.Forms.Button();
            this.chb_pickpoint = new System.Windows.Forms.CheckBox();
            this.gb_index = new System.Windows.Forms.GroupBox();
            this.chb_index_c = new System.Windows.Forms.CheckBox();
            this.ep_pointx = new System.Windows.Forms.ErrorProvider(this.components);
            this.ep_pointy = new System.Windows.Forms.ErrorProvider(this.components);
            this.ep_pointz = new System.Windows.Forms.ErrorProvider(this.components);
            this.ep_dgv = new System.Windows.Forms.ErrorProvider(this.components);
            this.tlp_main.SuspendLayout();
            this.tc_main.SuspendLayout();
            this.tp_hor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_hor)).BeginInit();
            this.ts_hor.SuspendLayout();
            this.tp_vert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_vert)).BeginInit();
            this.ts_vert.SuspendLayout();
            this.panel_buttons.SuspendLayout();
            this.gb_point.SuspendLayout();
            this.gb_index.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointx)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointz)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // tlp_main
            // 
            this.tlp_main.ColumnCount = 2;
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlp_main.Controls.Add(this.tc_main, 0, 0);
            this.tlp_main.Controls.Add(this.panel_buttons, 1, 2);
            this.tlp_main.Controls.Add(this.gb_point, 0, 1);
            this.tlp_main.Controls.Add(this.gb_index, 1, 1);
            this.tlp_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlp_main.Location = new System.Drawing.Point(0, 0);
            this.tlp_main.Name = "tlp_main";
            this.tlp_main.RowCount = 3;
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 167F));
            this.tlp_main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tlp_main.Size = new System.Drawing.Size(684, 381);
            this.tlp_main.TabIndex = 0;
            // 
            // tc_main
            // 
            this.tlp_main.SetColumnSpan(this.tc_main, 2);
            this.tc_main.Controls.Add(this.tp_hor);
            this.tc_main.Controls.Add(this.tp_vert);
            this.tc_main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tc_main.Location = new System.Drawing.Point(3, 3);
            this.tc_main.Name = "tc_main";
            this.tc_main.SelectedIndex = 0;
            this.tc_main.Size = new System.Drawing.Size(678, 173);
            this.tc_main.TabIndex = 0;
            // 
            // tp_hor
            // 
            this.tp_hor.Controls.Add(this.dgv_hor);
            this.tp_hor.Controls.Add(this.ts_hor);
            this.tp_hor.Location = new System.Drawing.Point(4, 22);
            this.tp_hor.Name = "tp_hor";
            this.tp_hor.Padding = new System.Windows.Forms.Padding(3);
            this.tp_hor.Size = new System.Drawing.Size(670, 147);
            this.tp_hor.TabIndex = 0;
            this.tp_hor.Text = "tp_hor";
            this.tp_hor.UseVisualStyleBackColor = true;
            // 
            // dgv_hor
            // 
            this.dgv_hor.AllowUserToAddRows = false;
            this.dgv_hor.AllowUserToDeleteRows = false;
            this.dgv_hor.AllowUserToResizeRows = false;
            this.dgv_hor.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_hor.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ch_fullname,
            this.ch_prefix,
            this.ch_name,
            this.ch_index,
            this.ch_offset,
            this.ch_step});
            this.dgv_hor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_hor.Location = new System.Drawing.Point(3, 28);
            this.dgv_hor.MultiSelect = false;
            this.dgv_hor.Name = "dgv_hor";
            this.dgv_hor.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_hor.Size = new System.Drawing.Size(664, 116);
            this.dgv_hor.TabIndex = 1;
            this.dgv_hor.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_hor_CellEndEdit);
            this.dgv_hor.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_hor_CellValidated);
            this.dgv_hor.SelectionChanged += new System.EventHandler(this.dgv_hor_SelectionChanged);
            // 
            // ch_fullname
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ch_fullname.DefaultCellStyle = dataGridViewCellStyle1;
            this.ch_fullname.HeaderText = "ch_fullname";
            this.ch_fullname.Name = "ch_fullname";
            this.ch_fullname.ReadOnly = true;
            // 
            // ch_prefix
            // 
            this.ch_prefix.HeaderText = "ch_prefix";
            this.ch_prefix.Name = "ch_prefix";
            // 
            // ch_name
            // 
            this.ch_name.HeaderText = "ch_name";
            this.ch_name.Name = "ch_name";
            // 
            // ch_index
            // 
            this.ch_index.HeaderText = "ch_index";
            this.ch_index.Name = "ch_index";
            // 
            // ch_offset
            // 
            this.ch_offset.HeaderText = "ch_offset";
            this.ch_offset.Name = "ch_offset";
            // 
            // ch_step
            // 
            this.ch_step.HeaderText = "ch_step";
            this.ch_step.Name = "ch_step";
            // 
            // ts_hor
            // 
            this.ts_hor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsb_add_hor,
            this.tsb_delete_hor,
            this.tsb_autonames_hor,
            this.tsb_steps_hor});
            this.ts_hor.Location = new System.Drawing.Point(3, 3);
            this.ts_hor.Name = "ts_hor";
            this.ts_hor.Size = new System.Drawing.Size(664, 25);
            this.ts_hor.TabIndex = 0;
            this.ts_hor.Text = "toolStrip1";
            // 
            // tsb_add_hor
            // 
            this.tsb_add_hor.Image = global::SPDS.NET.Properties.Resources.add16;
            this.tsb_add_hor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_add_hor.Name = "tsb_add_hor";
            this.tsb_add_hor.Size = new System.Drawing.Size(91, 22);
            this.tsb_add_hor.Text = "tsb_add_hor";
            this.tsb_add_hor.Click += new System.EventHandler(this.tsb_add_hor_Click);
            // 
            // tsb_delete_hor
            // 
            this.tsb_delete_hor.Image = global::SPDS.NET.Properties.Resources.delete;
            this.tsb_delete_hor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_delete_hor.Name = "tsb_delete_hor";
            this.tsb_delete_hor.Size = new System.Drawing.Size(103, 22);
            this.tsb_delete_hor.Text = "tsb_delete_hor";
            this.tsb_delete_hor.Click += new System.EventHandler(this.tsb_delete_hor_Click);
            // 
            // tsb_autonames_hor
            // 
            this.tsb_autonames_hor.Image = global::SPDS.NET.Properties.Resources.Numbering;
            this.tsb_autonames_hor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_autonames_hor.Name = "tsb_autonames_hor";
            this.tsb_autonames_hor.Size = new System.Drawing.Size(130, 22);
            this.tsb_autonames_hor.Text = "tsb_autonames_hor";
            this.tsb_autonames_hor.Visible = false;
            this.tsb_autonames_hor.Click += new System.EventHandler(this.tsn_autonames_hor_Click);
            // 
            // tsb_steps_hor
            // 
            this.tsb_steps_hor.Image = global::SPDS.NET.Properties.Resources.Autosize;
            this.tsb_steps_hor.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_steps_hor.Name = "tsb_steps_hor";
            this.tsb_steps_hor.Size = new System.Drawing.Size(98, 22);
            this.tsb_steps_hor.Text = "tsb_steps_hor";
            this.tsb_steps_hor.Visible = false;
            this.tsb_steps_hor.Click += new System.EventHandler(this.tsb_steps_hor_Click);
            // 
            // tp_vert
            // 
            this.tp_vert.Controls.Add(this.dgv_vert);
            this.tp_vert.Controls.Add(this.ts_vert);
            this.tp_vert.Location = new System.Drawing.Point(4, 22);
            this.tp_vert.Name = "tp_vert";
            this.tp_vert.Padding = new System.Windows.Forms.Padding(3);
            this.tp_vert.Size = new System.Drawing.Size(670, 147);
            this.tp_vert.TabIndex = 1;
            this.tp_vert.Text = "tp_vert";
            this.tp_vert.UseVisualStyleBackColor = true;
            // 
            // dgv_vert
            // 
            this.dgv_vert.AllowUserToAddRows = false;
            this.dgv_vert.AllowUserToDeleteRows = false;
            this.dgv_vert.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv_vert.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cv_fullname,
            this.cv_prefix,
            this.cv_name,
            this.cv_index,
            this.cv_offset,
            this.cv_step});
            this.dgv_vert.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_vert.Location = new System.Drawing.Point(3, 28);
            this.dgv_vert.MultiSelect = false;
            this.dgv_vert.Name = "dgv_vert";
            this.dgv_vert.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv_vert.Size = new System.Drawing.Size(664, 116);
            this.dgv_vert.TabIndex = 1;
            this.dgv_vert.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_vert_CellEndEdit);
            this.dgv_vert.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_vert_CellValidated);
            this.dgv_vert.SelectionChanged += new System.EventHandler(this.dgv_vert_SelectionChanged);
            // 
            // cv_fullname
            // 
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.cv_fullname.DefaultCellStyle = dataGridViewCellStyle2;
            this.cv_fullname.HeaderText = "cv_fullname";
            this.cv_fullname.Name = "cv_fullname";
            this.cv_fullname.ReadOnly = true;
            // 
            // cv_prefix
            // 
            this.cv_prefix.HeaderText = "cv_prefix";
            this.cv_prefix.Name = "cv_prefix";
            // 
            // cv_name
            // 
            this.cv_name.HeaderText = "cv_name";
            this.cv_name.Name = "cv_name";
            // 
            // cv_index
            // 
            this.cv_index.HeaderText = "cv_index";
            this.cv_index.Name = "cv_index";
            // 
            // cv_offset
            // 
            this.cv_offset.HeaderText = "cv_offset";
            this.cv_offset.Name = "cv_offset";
            // 
            // cv_step
            // 
            this.cv_step.HeaderText = "cv_step";
            this.cv_step.Name = "cv_step";
            // 
            // ts_vert
            // 
            this.ts_vert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsb_add_vert,
            this.tsb_delete_vert,
            this.tsb_autonames_vert,
            this.tsb_steps_vert});
            this.ts_vert.Location = new System.Drawing.Point(3, 3);
            this.ts_vert.Name = "ts_vert";
            this.ts_vert.Size = new System.Drawing.Size(664, 25);
            this.ts_vert.TabIndex = 0;
            this.ts_vert.Text = "toolStrip2";
            // 
            // tsb_add_vert
            // 
            this.tsb_add_vert.Image = global::SPDS.NET.Properties.Resources.add16;
            this.tsb_add_vert.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_add_vert.Name = "tsb_add_vert";
            this.tsb_add_vert.Size = new System.Drawing.Size(93, 22);
            this.tsb_add_vert.Text = "tsb_add_vert";
            this.tsb_add_vert.Click += new System.EventHandler(this.tsb_add_vert_Click);
            // 
            // tsb_delete_vert
            // 
            this.tsb_delete_vert.Image = global::SPDS.NET.Properties.Resources.delete;
            this.tsb_delete_vert.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_delete_vert.Name = "tsb_delete_vert";
            this.tsb_delete_vert.Size = new System.Drawing.Size(105, 22);
            this.tsb_delete_vert.Text = "tsb_delete_vert";
            this.tsb_delete_vert.Click += new System.EventHandler(this.tsb_delete_vert_Click);
            // 
            // tsb_autonames_vert
            // 
            this.tsb_autonames_vert.Image = global::SPDS.NET.Properties.Resources.Numbering;
            this.tsb_autonames_vert.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_autonames_vert.Name = "tsb_autonames_vert";
            this.tsb_autonames_vert.Size = new System.Drawing.Size(132, 22);
            this.tsb_autonames_vert.Text = "tsb_autonames_vert";
            this.tsb_autonames_vert.Visible = false;
            // 
            // tsb_steps_vert
            // 
            this.tsb_steps_vert.Image = global::SPDS.NET.Properties.Resources.Autosize;
            this.tsb_steps_vert.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsb_steps_vert.Name = "tsb_steps_vert";
            this.tsb_steps_vert.Size = new System.Drawing.Size(100, 22);
            this.tsb_steps_vert.Text = "tsb_steps_vert";
            this.tsb_steps_vert.Visible = false;
            // 
            // panel_buttons
            // 
            this.panel_buttons.Controls.Add(this.button_cancel);
            this.panel_buttons.Controls.Add(this.button_ok);
            this.panel_buttons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_buttons.Location = new System.Drawing.Point(345, 349);
            this.panel_buttons.Name = "panel_buttons";
            this.panel_buttons.Size = new System.Drawing.Size(336, 29);
            this.panel_buttons.TabIndex = 1;
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(258, 3);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 0;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(177, 3);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 2;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // gb_point
            // 
            this.gb_point.Controls.Add(this.tb_z);
            this.gb_point.Controls.Add(this.tb_y);
            this.gb_point.Controls.Add(this.tb_x);
            this.gb_point.Controls.Add(this.label_z);
            this.gb_point.Controls.Add(this.label_y);
            this.gb_point.Controls.Add(this.label_x);
            this.gb_point.Controls.Add(this.label_pick);
            this.gb_point.Controls.Add(this.button_pickpoint);
            this.gb_point.Controls.Add(this.chb_pickpoint);
            this.gb_point.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gb_point.Location = new System.Drawing.Point(3, 182);
            this.gb_point.Name = "gb_point";
            this.gb_point.Size = new System.Drawing.Size(336, 161);
            this.gb_point.TabIndex = 2;
            this.gb_point.TabStop = false;
            this.gb_point.Text = "gb_point";
            // 
            // tb_z
            // 
            this.tb_z.Enabled = false;
            this.tb_z.Location = new System.Drawing.Point(32, 124);
            this.tb_z.Name = "tb_z";
            this.tb_z.Size = new System.Drawing.Size(130, 20);
            this.tb_z.TabIndex = 8;
            this.tb_z.Text = "0";
            this.tb_z.TextChanged += new System.EventHandler(this.tb_z_TextChanged);
            // 
            // tb_y
            // 
            this.tb_y.Enabled = false;
            this.tb_y.Location = new System.Drawing.Point(32, 98);
            this.tb_y.Name = "tb_y";
            this.tb_y.Size = new System.Drawing.Size(130, 20);
            this.tb_y.TabIndex = 7;
            this.tb_y.Text = "0";
            this.tb_y.TextChanged += new System.EventHandler(this.tb_y_TextChanged);
            // 
            // tb_x
            // 
            this.tb_x.Enabled = false;
            this.tb_x.Location = new System.Drawing.Point(32, 72);
            this.tb_x.Name = "tb_x";
            this.tb_x.Size = new System.Drawing.Size(130, 20);
            this.tb_x.TabIndex = 6;
            this.tb_x.Text = "0";
            this.tb_x.TextChanged += new System.EventHandler(this.tb_x_TextChanged);
            // 
            // label_z
            // 
            this.label_z.AutoSize = true;
            this.label_z.Enabled = false;
            this.label_z.Location = new System.Drawing.Point(9, 127);
            this.label_z.Margin = new System.Windows.Forms.Padding(3, 17, 3, 0);
            this.label_z.Name = "label_z";
            this.label_z.Size = new System.Drawing.Size(17, 13);
            this.label_z.TabIndex = 5;
            this.label_z.Text = "Z:";
            // 
            // label_y
            // 
            this.label_y.AutoSize = true;
            this.label_y.Enabled = false;
            this.label_y.Location = new System.Drawing.Point(9, 101);
            this.label_y.Margin = new System.Windows.Forms.Padding(3, 17, 3, 0);
            this.label_y.Name = "label_y";
            this.label_y.Size = new System.Drawing.Size(17, 13);
            this.label_y.TabIndex = 4;
            this.label_y.Text = "Y:";
            // 
            // label_x
            // 
            this.label_x.AutoSize = true;
            this.label_x.Enabled = false;
            this.label_x.Location = new System.Drawing.Point(9, 75);
            this.label_x.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
            this.label_x.Name = "label_x";
            this.label_x.Size = new System.Drawing.Size(17, 13);
            this.label_x.TabIndex = 3;
            this.label_x.Text = "X:";
            // 
            // label_pick
            // 
            this.label_pick.AutoSize = true;
            this.label_pick.Location = new System.Drawing.Point(38, 47);
            this.label_pick.Name = "label_pick";
            this.label_pick.Size = new System.Drawing.Size(55, 13);
            this.label_pick.TabIndex = 2;
            this.label_pick.Text = "label_pick";
            // 
            // button_pickpoint
            // 
            this.button_pickpoint.Enabled = false;
            this.button_pickpoint.Image = global::SPDS.NET.Properties.Resources.pickobjectnew;
            this.button_pickpoint.Location = new System.Drawing.Point(9, 42);
            this.button_pickpoint.Name = "button_pickpoint";
            this.button_pickpoint.Size = new System.Drawing.Size(23, 23);
            this.button_pickpoint.TabIndex = 1;
            this.button_pickpoint.UseVisualStyleBackColor = true;
            this.button_pickpoint.Click += new System.EventHandler(this.button_pickpoint_Click);
            // 
            // chb_pickpoint
            // 
            this.chb_pickpoint.AutoSize = true;
            this.chb_pickpoint.Checked = true;
            this.chb_pickpoint.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chb_pickpoint.Location = new System.Drawing.Point(6, 19);
            this.chb_pickpoint.Name = "chb_pickpoint";
            this.chb_pickpoint.Size = new System.Drawing.Size(93, 17);
            this.chb_pickpoint.TabIndex = 0;
            this.chb_pickpoint.Text = "chb_pickpoint";
            this.chb_pickpoint.UseVisualStyleBackColor = true;
            this.chb_pickpoint.CheckedChanged += new System.EventHandler(this.chb_pickpoint_CheckedChanged);
            // 
            // gb_index
            // 
            this.gb_index.Controls.Add(this.chb_index_c);
            this.gb_index.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gb_index.Location = new System.Drawing.Point(345, 182);
            this.gb_index.Name = "gb_index";
            this.gb_index.Size = new System.Drawing.Size(336, 161);
            this.gb_index.TabIndex = 3;
            this.gb_index.TabStop = false;
            this.gb_index.Text = "gb_index";
            // 
            // chb_index_c
            // 
            this.chb_index_c.AutoSize = true;
            this.chb_index_c.Location = new System.Drawing.Point(6, 19);
            this.chb_index_c.Name = "chb_index_c";
            this.chb_index_c.Size = new System.Drawing.Size(87, 17);
            this.chb_index_c.TabIndex = 0;
            this.chb_index_c.Text = "chb_index_c";
            this.chb_index_c.UseVisualStyleBackColor = true;
            this.chb_index_c.CheckedChanged += new System.EventHandler(this.chb_index_c_CheckedChanged);
            // 
            // ep_pointx
            // 
            this.ep_pointx.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_pointx.ContainerControl = this;
            // 
            // ep_pointy
            // 
            this.ep_pointy.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_pointy.ContainerControl = this;
            // 
            // ep_pointz
            // 
            this.ep_pointz.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_pointz.ContainerControl = this;
            // 
            // ep_dgv
            // 
            this.ep_dgv.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ep_dgv.ContainerControl = this;
            // 
            // AxisArcGridDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(684, 381);
            this.Controls.Add(this.tlp_main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new System.Drawing.Size(700, 420);
            this.Name = "AxisArcGridDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AxisArcGridDialog";
            this.Load += new System.EventHandler(this.AxisLineGridDialog_Load);
            this.tlp_main.ResumeLayout(false);
            this.tc_main.ResumeLayout(false);
            this.tp_hor.ResumeLayout(false);
            this.tp_hor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_hor)).EndInit();
            this.ts_hor.ResumeLayout(false);
            this.ts_hor.PerformLayout();
            this.tp_vert.ResumeLayout(false);
            this.tp_vert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_vert)).EndInit();
            this.ts_vert.ResumeLayout(false);
            this.ts_vert.PerformLayout();
            this.panel_buttons.ResumeLayout(false);
            this.gb_point.ResumeLayout(false);
            this.gb_point.PerformLayout();
            this.gb_index.ResumeLayout(false);
            this.gb_index.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointx)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_pointz)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ep_dgv)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion Код конструктора

    }
}
