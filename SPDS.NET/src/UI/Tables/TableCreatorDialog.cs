/*
 * Lets the user compose a table definition: each added column pairs an object and one of its
 * properties from a TableCreatorDataClass catalogue, with header, precision, width and sort
 * settings. dgv_data holds one grid column per table column and eight fixed rows (header, object
 * name, property name, precision, width, sort, then hidden object and property IDs); initrows
 * creates these rows when the first column appears, and fillcolumndata fills each column.
 * dgv_objects lists each object once, with its selection type and a SelectedObjectClass in the row
 * Tag. BuildTableClass turns both grids into a TableClass. OK wraps that result in tc, the save
 * button stores it among the XML templates, and the load button rebuilds both grids from a stored
 * template.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Entities;
using SPDS.NET.Tables;
using PropertyUnitTypeEnum = SPDS.NET.Tables.PropertyUnitTypeEnum;
using PropertyDataClass = SPDS.NET.Tables.PropertyDataClass;
using ObjectDataClass = SPDS.NET.Tables.ObjectDataClass;

namespace SPDS.NET.UI.Tables
{
    public partial class TableCreatorDialog : Form
    {
        /// <summary>
        /// Catalogue of objects and their properties; the object combo, the property combo, the add
        /// button and template loading all look entries up here.
        /// </summary>
        private TableCreatorDataClass tcd = new TableCreatorDataClass();
        private Language.LanguageTableCreatorClass lang = MainClass.lang.TableCreator;
        /// <summary>
        /// Result of the dialog, assigned only in button_ok_Click just before the form closes with
        /// DialogResult.OK; it stays null after cancel.
        /// </summary>
        internal TableCreatorClass tc;
        internal Autodesk.AutoCAD.EditorInput.Editor ed;

        /// <summary>
        /// The sort handler is attached here in code rather than in the designer. It detaches and
        /// re-attaches itself while it edits other cells.
        /// </summary>
        public TableCreatorDialog(Autodesk.AutoCAD.EditorInput.Editor _ed)
        {
            this.InitializeComponent();
            this.dgv_data.CellValueChanged += this.dgv_dataOnCellValueChanged;
            this.ed = _ed;
        }

        /// <summary>
        /// Rows are created only when the grid has exactly one column, that is, right after the
        /// first column is added; with two or more columns the eight rows already exist and the
        /// call does nothing. Callers must add the column, then call this, then call
        /// fillcolumndata, which indexes rows 0 to 7.
        /// </summary>
        private void initrows()
        {
            if (this.dgv_data.ColumnCount == 0)
            {
                this.dgv_data.Rows.Clear();
            }
            else
            {
                if (this.dgv_data.ColumnCount != 1)
                {
                    return;
                }
                // Row order is fixed, and fillcolumndata, BuildTableClass and the sort handler
                // rely on it: 0 header, 1 object, 2 property, 3 precision, 4 width, 5 sort, 6
                // object ID, 7 property ID; the last two rows are hidden.
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.CHeader, true, true, true));
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.CObject, false, true, false));
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.CProp, false, true, false));
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.Precision, true, true, false));
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.CWidth, true, true, false));
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.CSort, true, true, false));
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.CObject, false, false));
                this.dgv_data.Rows.Add(this.createdgvrow(this.lang.CProp, false, false));
            }
        }

        /// <summary>
        /// The second argument is assigned to the row's ReadOnly flag; fillcolumndata then sets
        /// ReadOnly on each cell of the column it fills. Only the header row wraps text.
        /// </summary>
        private DataGridViewRow createdgvrow(string name, bool editable, bool visible, bool isheader = false)
        {
            return new DataGridViewRow
            {
                HeaderCell = {Value = name},
                ReadOnly = editable,
                Resizable = DataGridViewTriState.False,
                Visible = visible,
                DefaultCellStyle = {WrapMode = (isheader ? DataGridViewTriState.True : DataGridViewTriState.False)}
            };
        }

        /// <summary>
        /// Precision and sort cells are replaced by fresh combo cells built from the stored
        /// strings. Width and IDs are written as invariant-culture text so BuildTableClass can
        /// parse them back. For a string property the precision cell is emptied, greyed and made
        /// read-only, which later makes BuildTableClass leave its Precision unset.
        /// </summary>
        private void fillcolumndata(int col, BaseObjectClass obj, BasePropertyClass prop, string header, string precision, double width, string sort)
        {
            this.dgv_data.Rows[0].Cells[col].Value = header;
            this.dgv_data.Rows[1].Cells[col].Value = obj.Name;
            this.dgv_data.Rows[2].Cells[col].Value = prop.Name;
            if (prop.UnitType != PropertyUnitTypeEnum.String)
            {
                this.dgv_data.Rows[3].Cells[col] = this.precisioncb(precision);
            }
            else
            {
                this.dgv_data.Rows[3].Cells[col].Value = null;
            }
            this.dgv_data.Rows[4].Cells[col].Value = width.ToString(CultureInfo.InvariantCulture);
            this.dgv_data.Rows[5].Cells[col] = this.sortcb(sort);
            this.dgv_data.Rows[6].Cells[col].Value = obj.ID.ToString(CultureInfo.InvariantCulture);
            this.dgv_data.Rows[7].Cells[col].Value = prop.ID.ToString(CultureInfo.InvariantCulture);
            // Rows 0 to 5 become editable and rows 6 and 7 (the IDs) read-only; the header cell is
            // centred.
            for (var i = 0; i < 6; i++)
            {
                this.dgv_data.Rows[i].Cells[col].ReadOnly = false;
                this.dgv_data.Rows[0].Cells[col].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            for (var j = 6; j < 8; j++)
            {
                this.dgv_data.Rows[j].Cells[col].ReadOnly = true;
            }

            this.dgv_data.Rows[0].Cells[col].Style.BackColor = Color.White;
            this.dgv_data.Rows[1].Cells[col].Style.BackColor = Color.FromArgb(224, 224, 224);
            this.dgv_data.Rows[2].Cells[col].Style.BackColor = Color.FromArgb(224, 224, 224);
            // String properties have no numeric precision, so row 3 is locked for them.
            if (prop.UnitType == PropertyUnitTypeEnum.String)
            {
                this.dgv_data.Rows[3].Cells[col].Style.BackColor = Color.FromArgb(224, 224, 224);
                this.dgv_data.Rows[3].Cells[col].ReadOnly = true;
            }
            else
            {
                this.dgv_data.Rows[3].Cells[col].Style.BackColor = Color.White;
                this.dgv_data.Rows[3].Cells[col].ReadOnly = false;
            }

            this.dgv_data.Rows[4].Cells[col].Style.BackColor = Color.White;
        }

        /// <summary>
        /// Добавить объект в список выбранных
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <param name="sels">Тип выделения объекта (в т.ч вложенный элемент)</param>
        private void AddObjectToList(BaseObjectClass obj, SelectionEnum sels)
        {
            // An object enters the list only once, matched by ID. On an empty list All returns
            // true, so the first object is always added. A repeat keeps the selection type from
            // its first addition.
            if (this.dgv_objects.Rows.Cast<DataGridViewRow>().All(row => ((SelectedObjectClass)row.Tag).Object.ID != obj.ID))
            {
                this.FillObjectList(new SelectedObjectClass(sels, obj));
            }
        }

        /// <summary>
        /// The hidden cells c_objectid and c_edittype feed BuildTableClass, and the Tag keeps the
        /// SelectedObjectClass itself for button_ok_Click. The selection type is stored as its
        /// integer value and cast back there.
        /// </summary>
        private void FillObjectList(SelectedObjectClass selectedObject)
        {
            var curr_row = this.dgv_objects.Rows.Add();
            this.dgv_objects.Rows[curr_row].Cells["c_object"].Value = selectedObject.ToString();
            this.dgv_objects.Rows[curr_row].Cells["c_objectid"].Value = selectedObject.Object.ID;
            this.dgv_objects.Rows[curr_row].Cells["c_edittype"].Value = (int) selectedObject.SelectionType;
            this.dgv_objects.Rows[curr_row].Tag = selectedObject;
        }

        /// <summary>
        /// Offers formats with 0 to 8 decimal places. A precision that is null, empty or not
        /// exactly one of these falls back to "0.000"; for example "0.00" is kept, while
        /// "0.0000000000" with ten decimals becomes "0.000".
        /// </summary>
        private DataGridViewComboBoxCell precisioncb(string precision)
        {
            var cb_unit = new DataGridViewComboBoxCell {DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing};
            cb_unit.Items.Add("0");
            cb_unit.Items.Add("0.0");
            cb_unit.Items.Add("0.00");
            cb_unit.Items.Add("0.000");
            cb_unit.Items.Add("0.0000");
            cb_unit.Items.Add("0.00000");
            cb_unit.Items.Add("0.000000");
            cb_unit.Items.Add("0.0000000");
            cb_unit.Items.Add("0.00000000");
            cb_unit.Value = !string.IsNullOrEmpty(precision) && cb_unit.Items.Contains(precision) ? precision : "0.000";

            return cb_unit;
        }

        /// <summary>
        /// Maps the stored tokens "asc" and "desc" to the localized labels. The comparison is
        /// ordinal and case-sensitive, so "ASC" or any other string selects the blank entry,
        /// meaning no sort. BuildTableClass maps the labels back to the tokens.
        /// </summary>
        private DataGridViewComboBoxCell sortcb(string sort)
        {
            var cb_unit = new DataGridViewComboBoxCell {DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing};
            cb_unit.Items.Add("");
            cb_unit.Items.Add(MainClass.lang.TableCreator.SortAsc);
            cb_unit.Items.Add(MainClass.lang.TableCreator.SortDesc);
            if (string.CompareOrdinal("asc", sort) == 0)
            {
                cb_unit.Value = MainClass.lang.TableCreator.SortAsc;
            }
            else if (string.CompareOrdinal("desc", sort) == 0)
            {
                cb_unit.Value = MainClass.lang.TableCreator.SortDesc;
            }
            else
            {
                cb_unit.Value = "";
            }

            return cb_unit;
        }

        /// <summary>
        /// Keeps at most one sorting column: when a sort cell (row 5) gets a non-blank value, the
        /// sort cell of every other column is blanked. Example: column 0 shows the ascending label
        /// and the user picks the descending label in column 2, so column 0 becomes "".
        /// </summary>
        private void dgv_dataOnCellValueChanged(object sender, DataGridViewCellEventArgs arg)
        {
            if (arg.RowIndex == 5)
                if (!this.dgv_data.Rows[arg.RowIndex].Cells[arg.ColumnIndex].Value.Equals(""))
                {
                    try
                    {
                        // The handler is detached while clearing so that each cleared cell does
                        // not raise it again. The finally block re-attaches it even if an
                        // assignment throws.
                        this.dgv_data.CellValueChanged -= this.dgv_dataOnCellValueChanged;

                        for (var i = 0; i < this.dgv_data.ColumnCount; i++)
                        {
                            if (i != arg.ColumnIndex)
                            {
                                this.dgv_data.Rows[arg.RowIndex].Cells[i].Value = "";
                            }
                        }
                    }
                    finally
                    {
                        this.dgv_data.CellValueChanged += this.dgv_dataOnCellValueChanged;
                    }
                }
        }

        /// <summary>
        /// Localizes captions and tooltips, then loads object names into the sorted object combo.
        /// Selecting index 0 raises cb_objects_SelectedIndexChanged, which fills the property combo
        /// for that first name.
        /// </summary>
        private void TableCreatorDialog_Load(object sender, EventArgs e)
        {
            this.Text = this.lang.DialogName;
            this.label_selectents.Text = this.lang.Objects;
            this.label_objects.Text = this.lang.SelectObject;
            this.label_props.Text = this.lang.SelectProp;
            this.label_name.Text = this.lang.TableName;
            this.button_ok.Text = MainClass.lang.Common.OK;
            this.button_cancel.Text = MainClass.lang.Common.Cancel;
            this._toolTip.SetToolTip(this.rb_align_left, this.lang.TooltipAlignLeft);
            this._toolTip.SetToolTip(this.rb_align_mid, this.lang.TooltipAlignMid);
            this._toolTip.SetToolTip(this.rb_align_right, this.lang.TooltipAlignRight);
            this._toolTip.SetToolTip(this.cb_list_numbers, this.lang.TooltipListNumbers);
            this._toolTip.SetToolTip(this.button_load, this.lang.TooltipLoadTemplate);
            this._toolTip.SetToolTip(this.button_save, this.lang.TooltipSaveTemplate);
            this._toolTip.SetToolTip(this.button_add, this.lang.TooltipAddObject);
            this._toolTip.SetToolTip(this.button_delete, this.lang.TooltipDelObject);

            foreach (BaseObjectClass obj in this.tcd.Objects)
            {
                this.cb_objects.Items.Add(obj.Name);
            }
            if (this.cb_objects.Items.Count > 0)
            {
                this.cb_objects.SelectedIndex = 0;
            }
            // Application.Idle is a static event, so TableCreatorDialog_FormClosed removes this
            // subscription; otherwise the handler would stay registered after the form closes.
            Application.Idle += this.ApplicationOnIdle;
        }

        private void ApplicationOnIdle(object sender, EventArgs e)
        {
            // OK is enabled only while the data grid has rows, which initrows creates with the
            // first column.
            this.button_ok.Enabled = this.dgv_data.RowCount != 0;
        }

        private void TableCreatorDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            Application.Idle -= this.ApplicationOnIdle;
        }

        /// <summary>
        /// Both combo boxes pass themselves to the same SupportClass.DropDownWidth routine when
        /// their list opens.
        /// </summary>
        private void cb_objects_DropDown(object sender, EventArgs e)
        {
            SupportClass.DropDownWidth(ref sender);
        }

        private void cb_props_DropDown(object sender, EventArgs e)
        {
            SupportClass.DropDownWidth(ref sender);
        }

        /// <summary>
        /// Rebuilds the property list from the first catalogue object whose name equals the
        /// selected text; later objects with the same name are not used. This handler enables the
        /// add button only after selecting a property, so it stays disabled for an object without
        /// properties.
        /// </summary>
        private void cb_objects_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.cb_props.Items.Clear();

            foreach (BaseObjectClass obj in this.tcd.Objects)
            {
                if (obj.Name == this.cb_objects.SelectedItem.ToString())
                {
                    foreach (BasePropertyClass prop in obj.Props)
                    {
                        this.cb_props.Items.Add(prop.Name);
                    }
                    break;
                }
            }
            this.button_add.Enabled = false;
            if (this.cb_props.Items.Count > 0)
            {
                this.cb_props.SelectedIndex = 0;
                this.button_add.Enabled = true;
            }
        }

        /// <summary>
        /// Appends a grid column named after its index, then looks up the chosen object and
        /// property by their display names. It fills the column with defaults: header = property
        /// name, precision "0.000", width 20, no sort. The on-screen column width of 120 pixels is
        /// separate from the width value 20 stored in row 4.
        /// </summary>
        private void button_add_Click(object sender, EventArgs e)
        {
            var id_column = this.dgv_data.ColumnCount;
            this.dgv_data.Columns.Add(id_column.ToString(CultureInfo.InvariantCulture), "");
            this.dgv_data.Columns[id_column].SortMode = DataGridViewColumnSortMode.NotSortable;
            this.dgv_data.Columns[id_column].Width = 120;
            var obj_selectedtext = this.cb_objects.SelectedItem.ToString();
            var prop_selectedtext = this.cb_props.SelectedItem.ToString();
            foreach (BaseObjectClass obj in this.tcd.Objects)
            {
                if (obj.Name == obj_selectedtext)
                {
                    foreach (BasePropertyClass prop in obj.Props)
                    {
                        if (prop.Name == prop_selectedtext)
                        {
                            this.initrows();
                            this.fillcolumndata(id_column, obj, prop, prop.Name, "0.000", 20, "");
                            // Registers the property's object with selection type All unless that
                            // object is already listed.
                            this.AddObjectToList(obj, SelectionEnum.All);
                            break;
                        }
                    }
                    break;
                }
            }

            // Scrolls to the last column and selects its header cell, ready for editing.
            if (this.dgv_data.ColumnCount > 0)
            {
                this.dgv_data.FirstDisplayedScrollingColumnIndex = this.dgv_data.ColumnCount - 1;
            }
            this.dgv_data.ClearSelection();
            this.dgv_data.Rows[0].Cells[this.dgv_data.ColumnCount - 1].Selected = true;
        }

        /// <summary>
        /// Removes the whole column that holds the first selected cell; with nothing selected the
        /// click does nothing.
        /// </summary>
        private void button_delete_Click(object sender, EventArgs e)
        {
            if (this.dgv_data.SelectedCells.Count == 0)
            {
                return;
            }
            this.dgv_data.Columns.RemoveAt(this.dgv_data.SelectedCells[0].ColumnIndex);
        }

        /// <summary>
        /// Produces one PropertyDataClass per grid column in collection order, then one
        /// ObjectDataClass per object-list row. Dragging a column changes only its DisplayIndex, so
        /// this order need not match what the user sees. HeaderAlignment and Numbering are set
        /// inside the column loop; with no columns they keep whatever TableClass starts with.
        /// </summary>
        private TableClass BuildTableClass()
        {
            var template = new TableClass {Name = this.tb_name.Text};
            foreach (DataGridViewColumn column in this.dgv_data.Columns)
            {
                var prop = new PropertyDataClass();
                var coldata_index = column.Index;
                prop.Header = column.DataGridView.Rows[0].Cells[coldata_index].Value.ToString();
                if (this.rb_align_left.Checked)
                {
                    template.HeaderAlignment = HorizontalAlignment.Left;
                }
                else if (this.rb_align_mid.Checked)
                {
                    template.HeaderAlignment = HorizontalAlignment.Center;
                }
                else
                {
                    template.HeaderAlignment = HorizontalAlignment.Right;
                }
                template.Numbering = this.cb_list_numbers.Checked;
                // A read-only precision cell marks a string property, whose Precision is left
                // unset.
                if (!column.DataGridView.Rows[3].Cells[coldata_index].ReadOnly)
                {
                    var cell = column.DataGridView.Rows[3].Cells[coldata_index] as DataGridViewComboBoxCell;
                    if (cell != null)
                    {
                        prop.Precision = cell.Value.ToString();
                    }
                }
                // The cell is filled with invariant text, but a user may type either decimal separator.
                var width = column.DataGridView.Rows[4].Cells[coldata_index].Value;
                // Example: a user entry of "12,5" becomes "12.5" and parses as 12.5; a value that
                // is not a string goes to Convert unchanged.
                prop.Width = Convert.ToDouble((width as string)?.Replace(',', '.') ?? width, CultureInfo.InvariantCulture);
                // Sort labels are localized text, so they are compared with the current language
                // strings and stored as the neutral tokens "asc", "desc" or "".
                if (column.DataGridView.Rows[5].Cells[coldata_index].Value.Equals(MainClass.lang.TableCreator.SortAsc))
                {
                    prop.Sort = "asc";
                }
                else if (column.DataGridView.Rows[5].Cells[coldata_index].Value.Equals(MainClass.lang.TableCreator.SortDesc))
                {
                    prop.Sort = "desc";
                }
                else
                {
                    prop.Sort = "";
                }
                prop.ObjectID = Convert.ToInt32(column.DataGridView.Rows[6].Cells[coldata_index].Value, CultureInfo.InvariantCulture);
                prop.PropertyID = Convert.ToInt32(column.DataGridView.Rows[7].Cells[coldata_index].Value, CultureInfo.InvariantCulture);
                template.Properties.Add(prop);
            }

            // Objects come from the hidden ID and selection-type cells that FillObjectList fills,
            // not from the row Tag.
            foreach (DataGridViewRow t in this.dgv_objects.Rows)
            {
                var objData = new ObjectDataClass
                {
                    ObjectID = Convert.ToInt32(t.Cells["c_objectid"].Value, CultureInfo.InvariantCulture),
                    SelectionType = (SelectionEnum)Convert.ToInt32(t.Cells["c_edittype"].Value, CultureInfo.InvariantCulture)
                };
                template.Objects.Add(objData);
            }
            return template;
        }

        /// <summary>
        /// The caller reads tc after the dialog returns OK. The selected objects are taken from
        /// each object row's Tag, in list order.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            var template = this.BuildTableClass();
            this.tc = new TableCreatorClass(template, this.dgv_objects.Rows.Cast<DataGridViewRow>().Select(i => (SelectedObjectClass)i.Tag).ToList());
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // The designer also gives this button DialogResult.Cancel and makes it the form's
            // CancelButton, so Esc ends with the same result.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Показать файл с подсказкой
        /// </summary>
        private void ShowHelp()
        {
            // Opens topic "TableCreate.htm" in the help file named by
            // SupportClass.GetHelpFileName; both F1 and the help button lead here.
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "TableCreate.htm");
        }

        /// <summary>
        /// Переопределенная функция перехвата нажатия клавиш
        /// </summary>
        protected override bool ProcessCmdKey(ref Message message, Keys keys)
        {
            // F1 is caught at form level, so help opens whichever control has focus. Returning
            // true marks the key as handled, and other keys go on to the base handling.
            if (keys == Keys.F1)
            {
                this.ShowHelp();
                return true;
            }
            return base.ProcessCmdKey(ref message, keys);
        }

        private void _btnHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Replaces the whole dialog state with a template chosen in TableLoadDialog. Each saved
        /// property is resolved against the catalogue by object and property ID, and entries whose
        /// object or property no longer exists are skipped. The grid may therefore end up with
        /// fewer columns than the template.
        /// </summary>
        private void button_load_Click(object sender, EventArgs e)
        {
            var templates = TableXmlDataClass.Read();
            using (var dlg = new TableLoadDialog(templates))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.tb_name.Text = dlg.SelectedTemplate.Name;
                    // Setting Checked raises the matching CheckedChanged handler, which also
                    // aligns the name box. An alignment outside these three cases leaves the
                    // current radio selection as it is.
                    switch (dlg.SelectedTemplate.HeaderAlignment)
                    {
                        case HorizontalAlignment.Left:
                            this.rb_align_left.Checked = true;
                            break;
                        case HorizontalAlignment.Right:
                            this.rb_align_right.Checked = true;
                            break;
                        case HorizontalAlignment.Center:
                            this.rb_align_mid.Checked = true;
                            break;
                    }
                    this.cb_list_numbers.Checked = dlg.SelectedTemplate.Numbering;
                    // Both grids are emptied, so the first restored column leaves the grid with
                    // one column and initrows creates the eight rows afresh.
                    this.dgv_objects.Rows.Clear();
                    this.dgv_data.Rows.Clear();
                    this.dgv_data.Columns.Clear();
                    foreach (var prop in dlg.SelectedTemplate.Properties)
                    {
                        var obj = this.tcd.Objects.FirstOrDefault(x => x.ID == prop.ObjectID);
                        var objprop = obj != null ? obj.Props.FirstOrDefault(i => i.ID == prop.PropertyID) : null;
                        if (objprop != null)
                        {
                            var id_column = this.dgv_data.ColumnCount;
                            this.dgv_data.Columns.Add(id_column.ToString(CultureInfo.InvariantCulture), "");
                            this.dgv_data.Columns[id_column].SortMode = DataGridViewColumnSortMode.NotSortable;
                            this.dgv_data.Columns[id_column].Width = 120;
                            this.initrows();
                            this.fillcolumndata(id_column, obj, objprop, prop.Header, prop.Precision, prop.Width, prop.Sort);
                            // The selection type comes from the template's object entry with the
                            // same ID, or All when there is none. An object used by several
                            // columns is listed once.
                            this.AddObjectToList(obj, dlg.SelectedTemplate.Objects.FirstOrDefault(o => o.ObjectID == prop.ObjectID)?.SelectionType ?? SelectionEnum.All);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the template from the current grids, then lets TableSaveDialog pick a category
        /// and a name. A stored template with the same category and a name equal ignoring case (for
        /// example "Pipes" against "PIPES") is replaced only after the user confirms; declining
        /// returns without writing anything.
        /// </summary>
        private void button_save_Click(object sender, EventArgs e)
        {
            var template = this.BuildTableClass();
            var templates = TableXmlDataClass.Read();
            using (var dlg = new TableSaveDialog(templates, template))

            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    var categoryId = dlg.SelectedCategory;
                    var templateName = dlg.TemplateName;
                    var t1 = templates.Tables.FirstOrDefault(i => i.CategoryId == categoryId && string.Compare(i.TemplateName, templateName, StringComparison.OrdinalIgnoreCase) == 0);
                    if (t1 != null)
                    {
                        if (MessageBox.Show(this, MainClass.lang.TableCreator.ReplaceTemplate, this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                        {
                            return;
                        }
                        templates.Tables.Remove(t1);
                    }
                    // Category and name are assigned only now, because they come from the save
                    // dialog.
                    template.CategoryId = categoryId;
                    template.TemplateName = templateName;
                    templates.Tables.Add(template);
                    try
                    {
                        // The whole collection, including the new entry, is written back; any
                        // exception is reported in a message box instead of propagating.
                        TableXmlDataClass.Write(templates);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(this, MainClass.lang.TableCreator.SaveColError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// CheckedChanged fires both on the button that gets unchecked and on the one that gets
        /// checked, so each handler acts only when its own button is checked. The name box previews
        /// the header alignment, but BuildTableClass reads the radio buttons, not the box.
        /// </summary>
        private void rb_align_left_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_align_left.Checked)
            {
                this.tb_name.TextAlign = HorizontalAlignment.Left;
            }
        }

        private void rb_align_mid_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_align_mid.Checked)
            {
                this.tb_name.TextAlign = HorizontalAlignment.Center;
            }
        }

        private void rb_align_right_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_align_right.Checked)
            {
                this.tb_name.TextAlign = HorizontalAlignment.Right;
            }
        }
    }
}
