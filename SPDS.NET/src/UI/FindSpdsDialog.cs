/*
 * Finds and replaces text inside the annotation objects of the active AutoCAD drawing. A search
 * gathers candidate object ids for the chosen scope (entire drawing, current layout or a stored
 * selection) and reads each one from its XData through the Readers list. It then uses reflection
 * to test every property marked with FindAttribute against a regular expression built from the
 * search text and the case and whole-word options. Each match becomes a list row whose Tag holds a
 * FindObject, and Replace, zooming and selection all work from those Tags. Static fields keep the
 * search history and the results checkbox state for the next dialog instance, and an
 * Application.Idle handler keeps the button states in step with the text fields and the row
 * selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Language;
using SPDS.NET.Properties;
using SPDS.NET.Helpers;
using AcSys = Autodesk.AutoCAD.ApplicationServices;


namespace SPDS.NET.UI
{
    public partial class FindSpdsDialog : Form
    {
        /// <summary>
        /// Search and replace histories shared by every instance of the dialog. The constructor
        /// loads them into the combo boxes and FormClosed overwrites them with the combos' items.
        /// </summary>
        private static string[] FindWhat = Array.Empty<string>();
        private static string[] ReplaceWith = Array.Empty<string>();
        /// <summary>
        /// Last search and replace texts. They are written back into the combos only when
        /// non-empty.
        /// </summary>
        private static string LastFind = string.Empty;
        private static string LastReplace = string.Empty;
        /// <summary>
        /// Set by the first LocationChanged after Shown. Once it is true, MoveWindow no longer
        /// repositions the form.
        /// </summary>
        private bool _locationChanged;
        /// <summary>
        /// Full form size, and the same size less the results list's height. check_results switches
        /// between them; with the designer's 217-pixel list, the collapsed form is 217 pixels
        /// shorter at design scale.
        /// </summary>
        private readonly Size _sizeUp;
        private readonly Size _sizeDown;
        /// <summary>
        /// Static, so the list-results choice carries over to the next dialog instance.
        /// </summary>
        private static bool ShowResults;
        /// <summary>
        /// Column that was last sorted. Its Tag holds the SortOrder applied to it, which is what
        /// lets a second click reverse the order.
        /// </summary>
        private ColumnHeader SortingColumn;
        /// <summary>
        /// Ids searched in the SelectedObjects scope. They come from the pickfirst set at
        /// construction or from button_select, and the array is empty otherwise.
        /// </summary>
        private ObjectId[] _selectedObjects = Array.Empty<ObjectId>();

        #region constructors
        public FindSpdsDialog()
        {
            InitializeComponent();
            // Both sizes are captured right after InitializeComponent and before check_results can
            // shrink the form. This ensures _sizeUp is the full designer height.
            _sizeUp = Size;
            _sizeDown = new Size(Size.Width, Size.Height - list_results.Size.Height);
            check_results.Checked = ShowResults;
            // Called by hand because setting Checked to its current value raises no
            // CheckedChanged. Without this call, a false ShowResults would never collapse the form
            // or hide the list buttons.
            check_results_CheckedChanged(this, EventArgs.Empty);

            LanguageFindFormClass lang = MainClass.lang.FindForm;

            // With DisplayMember and ValueMember set, SelectedValue is read and written as a
            // FindWhereEnum. FindAndFillList casts it straight back to the enum.
            _cmb_findwhere.DataSource = new List<FindWhere>
                                            {
                                                new FindWhere
                                                    {
                                                        Value = FindWhereEnum.EntireDrawing,
                                                        Name = lang.EntireDrawing
                                                    },
                                                new FindWhere
                                                    {
                                                        Value = FindWhereEnum.CurrentSpace,
                                                        Name = lang.CurrentSpace
                                                    },
                                                new FindWhere
                                                    {
                                                        Value = FindWhereEnum.SelectedObjects,
                                                        Name = lang.SelectedObjects
                                                    }
                                            };
            _cmb_findwhere.DisplayMember = "Name";
            _cmb_findwhere.ValueMember = "Value";
            Autodesk.AutoCAD.ApplicationServices.Document doc = AcSys.Core.Application.DocumentManager.MdiActiveDocument;
            // SelectImplied returns the pickfirst set. When objects were already selected before
            // the dialog opened, the scope starts on those objects; otherwise it starts on the
            // entire drawing.
            PromptSelectionResult selRes = doc.Editor.SelectImplied();
            if (selRes.Status == PromptStatus.OK)
            {
                _selectedObjects = selRes.Value.GetObjectIds();
                _cmb_findwhere.SelectedValue = FindWhereEnum.SelectedObjects;                
            }
            else
            {
                _cmb_findwhere.SelectedValue = FindWhereEnum.EntireDrawing;
            }
            
            // Restores the history from earlier dialog instances into the drop-down lists.
            _cmb_whatfind.Items.AddRange(FindWhat);
            if (!LastFind.IsNullOrEmpty())
                _cmb_whatfind.Text = LastFind;
    
            _cmb_replace.Items.AddRange(ReplaceWith);
            if (!LastReplace.IsNullOrEmpty())
                _cmb_replace.Text = LastReplace;
            Text = lang.FindAndReplace;
            column_location.Text = lang.Location;
            column_objecttype.Text = lang.ObjectType;
            column_property.Text = lang.Property;
            column_text.Text = lang.Text;
            lbl_whatfind.Text = lang.FindWhat;
            lbl_findwhere.Text = lang.FindWhere;
            lbl_replace.Text = lang.ReplaceWith;
            check_results.Text = lang.ListResults;
            check_matchcase.Text = lang.MatchCase;
            check_wholewords.Text = lang.WholeWords;
            toolTip.SetToolTip(button_select, lang.ToolTipSelect);
            toolTip.SetToolTip(button_showobj, lang.ToolTipShow);
            toolTip.SetToolTip(button_createsel, lang.ToolTipCreateSel);
            toolTip.SetToolTip(button_createselall, lang.ToolTipCreateSelAll);
            button_replace.Text = lang.Replace;
            button_replaceall.Text = lang.ReplaceAll;
            button_find.Text = lang.Find;
            button_done.Text = MainClass.lang.Common.Done;
            // Application.Idle is a static event, so this subscription keeps the form referenced
            // until FormClosed removes it.
            Application.Idle += OnApplicationIdle;
        }
        private void check_results_CheckedChanged(object sender, EventArgs e)
        {
            ShowResults = check_results.Checked;

            if (ShowResults)
            {
                // In list mode button_find_Click always runs a full search, so any FindNext label
                // left over from step mode is reset here.
                button_find.Text = MainClass.lang.FindForm.Find;
                Size = _sizeUp;
                if (list_results.Items.Count > 0)
                    list_results.Focus();
            }
            else
            {
                // The collapsed size hides the list area. The list still holds its rows, so
                // step-mode Find Next keeps working on them.
                Size = _sizeDown;
            }

            button_showobj.Visible = ShowResults;
            button_createsel.Visible = ShowResults;
            button_createselall.Visible = ShowResults;
        }
        #endregion

        #region events
        private void button_replace_Click(object sender, EventArgs e)
        {
            // Acts only on the selected rows and does not search first. With no row selected
            // nothing changes, though the screen is still redrawn.
            Replace(list_results.SelectedItems.Cast<ListViewItem>(), _cmb_whatfind.Text, _cmb_replace.Text);
            // Adds the replacement text to the history once; Contains prevents duplicates.
            if (!_cmb_replace.Items.Contains(_cmb_replace.Text))
            {
                _cmb_replace.Items.Add(_cmb_replace.Text);
            }
        }
        private void button_replaceall_Click(object sender, EventArgs e)
        {
            try
            {
                Application.UseWaitCursor = true;
                // The list is empty after a change of search text, scope or options. In that case
                // a search runs first so that Replace has rows to work on.
                if (list_results.Items.Count == 0)
                    FindAndFillList();
                FindResult result = Replace(list_results.Items.Cast<ListViewItem>(), _cmb_whatfind.Text, _cmb_replace.Text);
                if (!_cmb_replace.Items.Contains(_cmb_replace.Text))
                {
                    _cmb_replace.Items.Add(_cmb_replace.Text);
                }
                LanguageFindFormClass lang = MainClass.lang.FindForm;
                // ReplaceMessage is formatted with the FindResult counts: {0} is the number of
                // objects visited and {1} is the number of changed strings.
                MessageBox.Show(string.Format(lang.ReplaceMessage, result.ObjectsNum, result.ChangesNum), Text, 
                               MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
	        catch
	        {
	        }
	        finally
	        {
                // Runs even when the search or the replace throws, because the empty catch above
                // swallows the exception. This ensures the wait cursor never stays on.
                Application.UseWaitCursor = false; 
	        }
        }
        /// <summary>
        /// Rewrites the searched property of each given row, writes the object back to XData,
        /// refreshes the Text cell and returns the counts. Both texts are passed to Regex.Replace,
        /// so the search text is a pattern and "$" groups in the replacement are substitutions.
        /// </summary>
        private FindResult Replace(IEnumerable<ListViewItem> lvis, string oldValue, string newValue)
        {
            // Builds the same pattern that FindProperties used, so the text that is replaced is
            // the text that was found. For example, "ab" with whole words on and match case off
            // becomes "(?i)\b(ab)\b". The StartsWith checks stop a pattern that already has these
            // prefixes from being wrapped a second time.
            if (check_wholewords.Checked && !oldValue.StartsWith(@"\b("))
            {
                oldValue = @"\b(" + oldValue + @")\b";
            }
            if (!check_matchcase.Checked && !oldValue.StartsWith(@"(?i)"))
            {
                oldValue = @"(?i)" + oldValue;
            }
            // Index of the text column, used to refresh that cell in each row after the replace.
            int indexText = list_results.Columns.IndexOf(column_text);
            FindResult result = new FindResult();
            foreach (ListViewItem lvi in lvis)
            {
                // Rows without a FindObject Tag are skipped without being counted.
                FindObject fo = lvi.Tag as FindObject;
                if (fo != null)
                {
                    try
                    {
                        string val = fo.FindProperty.Property.GetValue(fo.Entity) as string;
                        if (val != null)
                        {
                            // ObjectsNum counts every row whose property reads as a string,
                            // whether or not the text changed. ChangesNum counts only real
                            // changes.
                            result.ObjectsNum++;
                            fo.FindProperty.Property.SetValue(fo.Entity, Regex.Replace(val, oldValue, newValue));
                            // Reads the value back after SetValue, so the row shows what the
                            // setter actually stored. The comparison is against the value
                            // displayed before this replace.
                            string newText = fo.FindProperty.Property.GetValue(fo.Entity) as string;
                            if (newText != null && !fo.FindProperty.Text.Equals(newText))
                            {
                                fo.FindProperty.Text = newText;
                                result.ChangesNum++;
                            }
                        }
                        else
                        {
                            // A List<string> property has each line replaced in place, and the
                            // same list is then passed back to the setter. For example, three
                            // lines with two matches add 1 to ObjectsNum and 2 to ChangesNum.
                            List<string> vals = fo.FindProperty.Property.GetValue(fo.Entity) as List<string>;
                            if (vals != null)
                            {
                                result.ObjectsNum++;
                                for (int i = 0; i < vals.Count; i++)
                                {
                                    string oldVal = vals[i];
                                    vals[i] = Regex.Replace(vals[i], oldValue, newValue);
                                    // The ordinal comparison counts a line only when its
                                    // characters actually changed.
                                    if (string.Compare(vals[i], oldVal, StringComparison.Ordinal) != 0)
                                    {
                                        result.ChangesNum++;
                                    }
                                }
                                fo.FindProperty.Property.SetValue(fo.Entity, vals);
                                List<string> newVals = fo.FindProperty.Property.GetValue(fo.Entity) as List<string>;
                                if (newVals != null)
                                {
                                    // The replacement text is matched here as literal text. The row then
                                    // shows the first line that matches it, and Text keeps its old
                                    // value when no line matches or the matching line is empty.
                                    string newText = newVals.FirstOrDefault(i => Regex.IsMatch(i, Regex.Escape(newValue)));
                                    if (newText != null)
                                    {
                                        if (!string.IsNullOrEmpty(newText))
                                        {
                                            fo.FindProperty.Text = newText;
                                        }
                                    }
                                }
                            }
                        }
                        // Writes the modified entity back into the object's XData, chosen by its
                        // concrete class. The DipKey, HoleFilling, AllocationRange and EndMarker
                        // cases, and any class not listed, write nothing here.
                        switch (fo.Entity)
                        {
                            case PositionalLeaderClass plc:
                                XDataClass.XDataUpdate(fo.ObjectId, plc);
                                break;
                            case MultiTextLeaderClass mtlc:
                                XDataClass.XDataUpdate(fo.ObjectId, mtlc);
                                break;
                            case ConstructionMarkLineClass cml:
                                XDataClass.XDataUpdate(fo.ObjectId, cml);
                                break;
                            case NodalLeaderClass nl:
                                XDataClass.XDataUpdate(fo.ObjectId, nl);
                                break;
                            case CrestedLeaderClass crl:
                                XDataClass.XDataUpdate(fo.ObjectId, crl);
                                break;
                            case ChainLeaderClass chl:
                                XDataClass.XDataUpdate(fo.ObjectId, chl);
                                break;
                            case NodalSecantLeaderClass nsl:
                                XDataClass.XDataUpdate(fo.ObjectId, nsl);
                                break;
                            case NodeMarkClass nm:
                                XDataClass.XDataUpdate(fo.ObjectId, nm);
                                break;
                            case DipKeyClass dk:
                                break;
                            case HoleFillingClass hfc:
                                break;
                            case FragmentMarkClass fmc:
                                XDataClass.XDataUpdate(fo.ObjectId, fmc);
                                break;
                            case AreaMarkerClass amc:
                                XDataClass.XDataUpdate(fo.ObjectId, amc);
                                break;
                            case PositionalMarkClass pmc:
                                XDataClass.XDataUpdate(fo.ObjectId, pmc);
                                break;
                            case AllocationRangeClass arc:
                                break;
                            case RevisionMarkClass rmc:
                                XDataClass.XDataUpdate(fo.ObjectId, rmc);
                                break;
                            case EndMarkerClass emc:
                                break;
                            default:
                                break;
                        }
                        // The Text cell is refreshed even when nothing changed. Any exception in
                        // this row is swallowed, so the remaining rows are still processed and
                        // earlier counter increments stay.
                        lvi.SubItems[indexText].Text = fo.FindProperty.Text;
                    }
                    catch
                    {
                    }
                }
            }
            // A single redraw after all rows rather than one per object.
            AcSys.Core.Application.UpdateScreen();
            return result;
        }
        private void button_find_Click(object sender, EventArgs e)
        {
            LanguageFindFormClass lang = MainClass.lang.FindForm;
            // List mode: every click runs a fresh search and reports how many rows were found,
            // without zooming.
            if (ShowResults)
            {
                FindAndFillList();
                MessageBox.Show(string.Format(lang.FindMessage, list_results.Items.Count), Text,
                                   MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Step mode: a new search runs when the button shows Find or no row is selected;
            // otherwise the click moves to the next row. For example, with 3 results the first
            // click selects row 0 and shows FindNext, the second selects row 1, and the third
            // selects row 2, resets the label to Find and reports 3.
            if (button_find.Text.Equals(lang.Find, StringComparison.Ordinal) || list_results.SelectedIndices.Count == 0)
            {
                FindAndFillList();
                button_find.Text = lang.Find;
                switch (list_results.Items.Count)
                {
                    case 0:
                        MessageBox.Show(string.Format(lang.FindMessage, 0), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case 1:
                        // FindAndFillList has just selected row 0, so SelectedItems holds exactly
                        // that row.
                        if (ZoomObjects(list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject)i.Tag)))
                            MoveWindow();
                        MessageBox.Show(string.Format(lang.FindMessage, 1), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    default:
                        if (ZoomObjects(list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject)i.Tag)))
                            MoveWindow();
                        button_find.Text = lang.FindNext;
                        break;
                }
            }
            else
            {
                // Only the first selected index is used. If the last row is already selected,
                // index equals Count and neither branch below runs.
                int index = list_results.SelectedIndices[0] + 1;
                if (index < list_results.Items.Count)
                {
                    list_results.Items[index - 1].Selected = false;
                    list_results.Items[index].Selected = true;
                    if (ZoomObjects(list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject)i.Tag)))
                        MoveWindow();
                }
                // True when the row just selected is the last one. The label then returns to Find
                // so that the next click searches again.
                if (index + 1 == list_results.Items.Count)
                {
                    button_find.Text = lang.Find;
                    MessageBox.Show(string.Format(lang.FindMessage, list_results.Items.Count), Text, 
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            // Keeps focus on the button so that Enter repeats Find Next.
            button_find.Focus();
        }

        private void FindAndFillList()
        {
            string findText = _cmb_whatfind.Text;
            // An empty search text returns without clearing the list, so the current rows remain.
            if (string.IsNullOrEmpty(findText))
                return;

            // The text goes into the history before the search, even if the search finds nothing.
            if (!_cmb_whatfind.Items.Contains(findText))
            {
                _cmb_whatfind.Items.Add(findText);
            }
                     
            List<FindObject> foundObjects = new List<FindObject>();
            // The cast is valid because the combo's data source holds only FindWhere items, whose
            // Value is the enum.
            FindWhereEnum where = (FindWhereEnum)_cmb_findwhere.SelectedValue;
            switch (where)
            {
                case FindWhereEnum.EntireDrawing:
                    foundObjects = FindInEntireDrawing(findText);
                    break;
                case FindWhereEnum.CurrentSpace:
                    foundObjects = FindInCurrentSpace(findText);
                    break;
                case FindWhereEnum.SelectedObjects:
                    foundObjects = FindInSelectedObjects(findText);
                    break;
                default:
                    break;
            }
            // Redrawing is suspended while the old rows are cleared and the new ones added.
            list_results.BeginUpdate();
            list_results.Items.Clear();
            LanguageFindFormClass lang = MainClass.lang.FindForm;
            foreach (FindObject fo in foundObjects)
            {
                // Cell order follows the column order: location, object type, property display
                // name, matched text. The Tag keeps the FindObject for Replace, zooming and the
                // Idle checks.
                ListViewItem lvi = new ListViewItem(new []{ fo.Location, fo.ObjectName, GetPropName(fo.Entity, fo.FindProperty.Property), fo.FindProperty.Text})
                                       { Tag = fo };
                list_results.Items.Add(lvi);
            }
            if (list_results.Items.Count > 0)
            {
                // Selecting the first row is what step-mode Find, Replace and Show act on right
                // after a search.
                list_results.Items[0].Selected = true;
                list_results.Focus();
            }
            list_results.EndUpdate();
        }

        /// <summary>
        /// Candidates are all drawing objects whose DXF type is that of Circle or Polyline.
        /// FindObjects then keeps only those an annotation reader can load.
        /// </summary>
        private List<FindObject> FindInEntireDrawing(string text)
        {
            var list = new List<FindObject>();
            TypedValue[] tvs = { new TypedValue((int)DxfCode.Operator, "<OR"),
                                 new TypedValue((int)DxfCode.Start, RXClass.GetClass(typeof(Circle)).DxfName),
                                 new TypedValue((int)DxfCode.Start, RXClass.GetClass(typeof(Polyline)).DxfName),
                                 new TypedValue((int)DxfCode.Operator, "OR>") };
            SelectionFilter filter = new SelectionFilter(tvs);
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var psr = doc.Editor.SelectAll(filter);
            try
            {
                if (psr.Status == PromptStatus.OK)
                {
                    return FindObjects(psr.Value.GetObjectIds(), text);
                }
            }
            finally
            {
                // The selection set is disposed once its ids have been copied out; the ?. guards
                // against a null Value.
                psr.Value?.Dispose();
            }
            // Returned when SelectAll does not succeed, for example when no object passes the
            // filter.
            return list;
        }

        /// <summary>
        /// Returns one FindProperty for each FindAttribute property of ent that matches. A string
        /// property shows its whole value, while a List&lt;string&gt; property shows its first
        /// matching line.
        /// </summary>
        private List<FindProperty> FindProperties(BaseEntityClass ent, string text)
        {
            var list = new List<FindProperty>();
            // Same pattern construction as in Replace; the two must agree for Replace to change
            // exactly what was found.
            if (check_wholewords.Checked && !text.StartsWith(@"\b("))
            {
                text = @"\b(" + text + @")\b";
            }
            if (!check_matchcase.Checked && !text.StartsWith(@"(?i)"))
            {
                text = @"(?i)" + text;
            }
            // Reflection over every public instance property of the runtime type. Only properties
            // marked with FindAttribute are searched.
            var props = ent.GetType().GetProperties();
            foreach (var prop in props)
            {
                var atts = prop.GetCustomAttributes(true);
                if (atts.Any(a => a is FindAttribute))
                {
                    try
                    {
                        string val = prop.GetValue(ent) as string;
                        if (val != null)
                        {
                            // An invalid pattern such as "(" makes IsMatch throw. The catch below
                            // swallows it, so the property simply yields no row.
                            if (Regex.IsMatch(val, text))
                            {
                                list.Add(new FindProperty
                                             {
                                                 Property = prop,
                                                 Text = val
                                             });
                            }
                        }
                        else
                        {
                            List<string> vals = prop.GetValue(ent) as List<string>;
                            if (vals != null)
                            {
                                // FirstOrDefault stops at the first matching line. If that line is
                                // empty, for example with a pattern that can match nothing, the
                                // property adds no row even when later lines also match.
                                string res = vals.FirstOrDefault(i => Regex.IsMatch(i, text));
                                if (res != null)
                                {
                                    if (!string.IsNullOrEmpty(res))
                                    {
                                        list.Add(new FindProperty
                                                     {
                                                         Property = prop,
                                                         Text = res
                                                     });
                                    }
                                }
                            }
                        }

                    }
                    catch
                    {
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Column caption for a property: the DisplayName of its PropNameAttribute, otherwise the
        /// property's own name.
        /// </summary>
        private string GetPropName(BaseEntityClass ent, System.Reflection.PropertyInfo pi)
        {
            var atts = pi.GetCustomAttributes(true);
            PropNameAttribute prop = atts.FirstOrDefault(a => a is PropNameAttribute) as PropNameAttribute;
            if (prop != null)
            {
                return prop.DisplayName;
            }
            return pi.Name;
        }

        /// <summary>
        /// Same Circle and Polyline filter as the entire-drawing search, with each type AND-ed with
        /// the current layout name. Only objects on the current layout tab are returned.
        /// </summary>
        private List<FindObject> FindInCurrentSpace(string text)
        {
            var list = new List<FindObject>();
            // The layout name is read once and used in both AND groups.
            string currentLayout = LayoutManager.Current.CurrentLayout;
            TypedValue[] tvs = { new TypedValue((int)DxfCode.Operator, "<OR"),
                                 new TypedValue((int)DxfCode.Operator, "<AND"),
                                 new TypedValue((int)DxfCode.Start, RXClass.GetClass(typeof(Circle)).DxfName),
                                 new TypedValue((int)DxfCode.LayoutName, currentLayout),
                                 new TypedValue((int)DxfCode.Operator, "AND>"),
                                 new TypedValue((int)DxfCode.Operator, "<AND"),
                                 new TypedValue((int)DxfCode.Start, RXClass.GetClass(typeof(Polyline)).DxfName),
                                 new TypedValue((int)DxfCode.LayoutName, currentLayout),
                                 new TypedValue((int)DxfCode.Operator, "AND>"),
                                 new TypedValue((int)DxfCode.Operator, "OR>")
                               };
            SelectionFilter filter = new SelectionFilter(tvs);
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var psr = doc.Editor.SelectAll(filter);
            try
            {
                if (psr.Status == PromptStatus.OK)
                {
                    return FindObjects(psr.Value.GetObjectIds(), text);
                }
            }
            finally
            {
                psr.Value?.Dispose();
            }
            // Returned when SelectAll does not succeed.
            return list;
        }

        private List<FindObject> FindInSelectedObjects(string text)
        {
            // Searches only the stored ids. When no selection was made the array is empty and so
            // is the result.
            return FindObjects(_selectedObjects, text);
        }

        /// <summary>
        /// Readers of the annotation classes that Replace writes back, tried in turn on each object.
        /// </summary>
        private static readonly Func<ObjectId, BaseEntityClass>[] Readers =
        {
            Read<PositionalLeaderClass>, Read<MultiTextLeaderClass>, Read<ConstructionMarkLineClass>, Read<NodalLeaderClass>,
            Read<CrestedLeaderClass>, Read<ChainLeaderClass>, Read<NodalSecantLeaderClass>, Read<NodeMarkClass>, Read<DipKeyClass>,
            Read<HoleFillingClass>, Read<FragmentMarkClass>, Read<AreaMarkerClass>, Read<PositionalMarkClass>,
            Read<AllocationRangeClass>, Read<RevisionMarkClass>, Read<EndMarkerClass>
        };

        /// <summary>
        /// Returns null when XDataRead fails, which lets FindObjects move on to the next reader.
        /// The order of Readers therefore decides which class wins when more than one reader
        /// succeeds on the same object.
        /// </summary>
        private static BaseEntityClass Read<T>(ObjectId id) where T : BaseEntityClass, new() => XDataClass.XDataRead(id, out T obj) ? obj : null;

        /// <summary>
        /// One row for each searchable property of each annotation among ids that matches text.
        /// Location is the layout of the object's space: the current layout for the current space,
        /// otherwise the name of the owning block.
        /// </summary>
        private List<FindObject> FindObjects(ObjectId[] ids, string text)
        {
            var list = new List<FindObject>();
            var db = AcSys.Core.Application.DocumentManager.MdiActiveDocument.Database;
            // An open-close transaction used only for reading. It is disposed without commit when
            // the loop ends.
            using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                foreach (var id in ids.Where(i => !i.IsErased))
                {
                    // Select is lazy, so readers after the first successful one are not called for
                    // this id.
                    var ent = Readers.Select(r => r(id)).FirstOrDefault(e => e != null);
                    // The object is skipped when no reader loads it or when it does not open as an
                    // Entity. Erased ids were already filtered out above.
                    if (ent == null || !(tr.GetObject(id, OpenMode.ForRead, false, true) is Entity dbent)) continue;
                    // The current layout name when the object lies in the current space; otherwise
                    // the name of the block table record that owns it. ZoomObjects and the Idle
                    // checks compare these strings.
                    string location = dbent.BlockId == db.CurrentSpaceId ? LayoutManager.Current.CurrentLayout : ((BlockTableRecord)tr.GetObject(dbent.BlockId, OpenMode.ForRead)).Name;
                    // The type caption is looked up by reflection: a property of
                    // LanguageStylesClass named after the EntityType value, read from
                    // MainClass.lang.Styles. If no such string exists, the enum text is used.
                    string name = typeof(LanguageStylesClass).GetProperty(ent.EntityType.ToString(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)?.GetValue(MainClass.lang.Styles) as string ?? ent.EntityType.ToString();
                    // Every row from one object shares the same Entity instance. A replace made
                    // through one row is therefore visible to, and written back with, its sibling
                    // rows.
                    list.AddRange(FindProperties(ent, text).Select(p => new FindObject { FindProperty = p, Location = location, Entity = ent, ObjectName = name, ObjectId = id }));
                }
            return list;
        }

        private void _cmb_whatfind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts a search only when there is text, the same rule Idle applies to the
            // Find button.
            if (e.KeyCode == Keys.Return)
            {
                string findText = _cmb_whatfind.Text;
                if (!string.IsNullOrEmpty(findText))
                    button_find_Click(this, EventArgs.Empty);
            }
        }
        private void _cmb_replace_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter runs the replace on the selected rows directly.
                button_replace_Click(this, EventArgs.Empty);
            }
        }
        private void button_select_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            // StartUserInteraction lets the user pick in the drawing while the dialog is open and
            // returns control to it when disposed.
            using (ed.StartUserInteraction(this))
            {
                PromptSelectionOptions opts = new PromptSelectionOptions { AllowDuplicates = false, MessageForAdding = MainClass.lang.FindForm.PickObjects };
                // Clearing the pickfirst set makes GetSelection start from nothing rather than
                // from the previous selection.
                doc.Editor.SetImpliedSelection(Array.Empty<ObjectId>());
                PromptSelectionResult res = doc.Editor.GetSelection(opts);
                if (res.Status == PromptStatus.OK)
                {
                    _selectedObjects = res.Value.GetObjectIds();
                    Utils.SelectObjects(_selectedObjects);
                    // Setting the scope raises SelectedValueChanged when the value differs, which
                    // clears the results.
                    _cmb_findwhere.SelectedValue = FindWhereEnum.SelectedObjects;
                }
            }
        }
        /// <summary>
        /// Runs on every idle message and recomputes each button's Enabled state from the current
        /// texts and rows.
        /// </summary>
        private void OnApplicationIdle(object sender, EventArgs e)
        {
            button_find.Enabled = !string.IsNullOrEmpty(_cmb_whatfind.Text);
            // Replace needs a search text, a replacement text and at least one selected row.
            // Replace All needs no rows because it searches first. An empty replacement text
            // disables both replace buttons.
            button_replace.Enabled = !string.IsNullOrEmpty(_cmb_whatfind.Text) &&
                                      !string.IsNullOrEmpty(_cmb_replace.Text) &&
                                      list_results.SelectedItems.Count > 0;
            button_replaceall.Enabled = !string.IsNullOrEmpty(_cmb_whatfind.Text) &&
                                      !string.IsNullOrEmpty(_cmb_replace.Text);
            if (list_results.SelectedItems.Count == 1)
            {
                button_showobj.Enabled = true;
                button_createsel.Enabled = true;
            }
            else if (list_results.SelectedItems.Count > 1)
            {
                var objs = list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject)i.Tag).ToArray();
                // For several selected rows, Show and Create Selection are enabled only when every
                // row has the same Location. ZoomObjects switches to one layout, taken from the
                // first object.
                bool isOneLayout = objs.All(i => i.Location.Equals(objs[0].Location, StringComparison.Ordinal));
                button_showobj.Enabled = isOneLayout;
                button_createsel.Enabled = isOneLayout;
            }
            else
            {
                button_showobj.Enabled = false;
                button_createsel.Enabled = false;
            }
            if (list_results.Items.Count > 0)
            {
                var objs = list_results.Items.Cast<ListViewItem>().Select(i => (FindObject)i.Tag).ToArray();
                // The same single-Location rule applied to all rows for Create Selection All.
                button_createselall.Enabled = objs.All(i => i.Location.Equals(objs[0].Location, StringComparison.Ordinal));
            }
            else
            {
                button_createselall.Enabled = false;
            }
        }
        private void FindSpdsDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes the static Idle subscription so the closed form is no longer called or kept
            // referenced.
            Application.Idle -= OnApplicationIdle;

            LastFind = _cmb_whatfind.Text;
            LastReplace = _cmb_replace.Text;
            // Saves the histories for the next instance. Cast<string> holds because only strings
            // are ever added to these combos.
            FindWhat = _cmb_whatfind.Items.Cast<string>().ToArray();
            ReplaceWith = _cmb_replace.Items.Cast<string>().ToArray();
        }
        #endregion

        private void _cmb_findwhere_SelectedValueChanged(object sender, EventArgs e)
        {
            // Results belong to the previous scope, so they are dropped. Replace All will then
            // search again in the new scope.
            list_results.Items.Clear();
        }

        private void button_done_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Clears the pickfirst set left by ZoomObjects before closing.
            doc.Editor.SetImpliedSelection(Array.Empty<ObjectId>());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_createsel_Click(object sender, EventArgs e)
        {
            // ZoomObjects leaves the rows' objects as the pickfirst set. Closing without clearing
            // it hands that selection back to the user; this is what separates these buttons from
            // Done.
            ZoomObjects(list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject)i.Tag));
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_createselall_Click(object sender, EventArgs e)
        {
            ZoomObjects(list_results.Items.Cast<ListViewItem>().Select(i => (FindObject)i.Tag));
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_showobj_Click(object sender, EventArgs e)
        {
            if (ZoomObjects(list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject)i.Tag)))
                MoveWindow();
        }

        private void list_results_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (ZoomObjects(list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject)i.Tag)))
                MoveWindow();
        }

        /// <summary>
        /// Moves the form at most once per dialog. Its own Location assignment raises
        /// LocationChanged after Shown, which sets _locationChanged.
        /// </summary>
        private void MoveWindow()
        {
            if (_locationChanged)
                return;
            // Runs only when the AutoCAD main window is maximized. The form is centred
            // horizontally and placed 20 pixels above the bottom of that window's size; for a
            // 1920×1080 window and a 683×450 form, the new location is (618, 610).
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.WindowState == Autodesk.AutoCAD.Windows.Window.State.Maximized)
            {
                Size scrSize = Autodesk.AutoCAD.Windows.WindowExtension.GetSize(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow);
                Size formSize = Size;
                Location = new Point((scrSize.Width - Size.Width) / 2, scrSize.Height - Size.Height - 20);
            }
        }

        /// <summary>
        /// Makes the first object's layout current, sets the objects' ids as the pickfirst set and
        /// zooms. Returns true when there was at least one object, which is the condition callers
        /// use before calling MoveWindow.
        /// </summary>
        private bool ZoomObjects(IEnumerable<FindObject> objects)
        {
            if (objects.Any())
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // Only the first object's Location is used; the Idle checks enable multi-row
                // actions only when all rows share it.
                if (!objects.First().Location.Equals(LayoutManager.Current.CurrentLayout, StringComparison.Ordinal))
                {
                    // Changing the current layout modifies the document, so it is done while the
                    // document is locked.
                    using (doc.LockDocument())
                    {
                        LayoutManager.Current.CurrentLayout = objects.First().Location;
                    }
                }
                var ids = objects.Select(i => i.ObjectId).ToArray();
                doc.Editor.SetImpliedSelection(ids);
                Utils.ZoomObjects(false);
                return ids.Length > 0;
            }
            return false;
        }

        /// <summary>
        /// Property is the searched property. Text is the string value or the matching line shown in
        /// the list.
        /// </summary>
        private class FindProperty
        {
            public System.Reflection.PropertyInfo Property { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// One result row: the matched property, the object's location string, the entity read from
        /// XData with its display name, and the drawing object id used for selection.
        /// </summary>
        private class FindObject
        {
            public FindProperty FindProperty { get; set; }
            public string Location { get; set; }
            public BaseEntityClass Entity { get; set; }
            public string ObjectName { get; set; }
            public ObjectId ObjectId { get; set; }
        }

        /// <summary>
        /// Orders rows by the text of one column using a culture-sensitive, case-sensitive
        /// String.Compare. Descending order negates the result, and both arguments are expected to
        /// be ListViewItems that have that column.
        /// </summary>
        public class ListViewItemComparer : IComparer
        {
            public int ColumnIndex { get; set; }
            public SortOrder SortDirection { get; set; }

            public ListViewItemComparer(int column, SortOrder sortOrder)
            {
                ColumnIndex = column;
                SortDirection = sortOrder;
            }
            public int Compare(object x, object y)
            {
                ListViewItem item1 = x as ListViewItem;
                ListViewItem item2 = y as ListViewItem;

                int returnVal = String.Compare(item1.SubItems[ColumnIndex].Text, item2.SubItems[ColumnIndex].Text, false);

                if (SortDirection == SortOrder.Descending)
                    return (-returnVal);
                else
                    return (returnVal);
            }
        }

        /// <summary>
        /// Item of the scope combo. Name is the displayed text and Value the enum used by
        /// FindAndFillList.
        /// </summary>
        private class FindWhere
        {
            public string Name { get; set; }
            public FindWhereEnum Value { get; set; }
        }

        /// <summary>
        /// Counters returned by Replace for ReplaceMessage: objects visited and strings changed.
        /// </summary>
        private struct FindResult
        {
            public int ObjectsNum;
            public int ChangesNum;
        }

        private enum FindWhereEnum
        {
            EntireDrawing,
            CurrentSpace,
            SelectedObjects
        }

        private void _btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void ShowHelp()
        {
            // Opens the Find topic of the help file whose name SupportClass supplies.
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "Html\\Find.htm");
        }

        /// <summary>
        /// Catches F1 before any control does. Returning true marks the key as handled.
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
    
        private void list_results_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Get the new sorting column. 
            ColumnHeader new_sorting_column = list_results.Columns[e.Column];

            // Figure out the new sorting order.
            System.Windows.Forms.SortOrder sort_order;
            // The first sort, on any column, is ascending.
            if (SortingColumn == null)
            {
                // New column. Sort ascending.
                sort_order = SortOrder.Ascending;
            }
            else
            {
                // See if this is the same column.
                if (new_sorting_column == SortingColumn)
                {
                    // Same column. Switch the sort order.
                    sort_order = (SortingColumn.Tag is SortOrder && ((SortOrder)SortingColumn.Tag) == SortOrder.Ascending)
                                     ? SortOrder.Descending
                                     : SortOrder.Ascending;
                }
                else
                {
                    // New column. Sort ascending.
                    sort_order = SortOrder.Ascending;
                }
            }

            // Save the new sorting column.
            SortingColumn = new_sorting_column;

            // Store the sort order in the column's Tag.
            SortingColumn.Tag = sort_order;

            list_results.SetSortIcon(e.Column, sort_order == SortOrder.Ascending ? SortOrder.Ascending : SortOrder.Descending);

            list_results.ListViewItemSorter = new ListViewItemComparer(e.Column, sort_order);
            // Sorting reorders the rows themselves, so step-mode Find Next then walks the rows in
            // the new order.
            list_results.Sort();
        }

        /// <summary>
        /// Drops the results and resets the label, so the next Find runs a fresh search.
        /// </summary>
        private void StartFind()
        {
            list_results.Items.Clear();
            LanguageFindFormClass lang = MainClass.lang.FindForm;
            button_find.Text = lang.Find;
        }

        private void check_matchcase_CheckedChanged(object sender, EventArgs e)
        {
            // Match case changes the pattern, so results found with the old setting are discarded.
            StartFind();               
        }

        private void check_wholewords_CheckedChanged(object sender, EventArgs e)
        {
            // Whole words changes the pattern, so results found with the old setting are
            // discarded.
            StartFind();       
        }

        private void list_results_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter on the list zooms to the selected rows, like a double-click.
                if (ZoomObjects(list_results.SelectedItems.Cast<ListViewItem>().Select(i => (FindObject) i.Tag)))
                    MoveWindow();
            }
        }

        private void FindSpdsDialog_LocationChanged(object sender, EventArgs e)
        {
            // One-shot handler: it removes itself after the first move, because the flag can only
            // turn on.
            _locationChanged = true;
            LocationChanged -= FindSpdsDialog_LocationChanged;
        }

        private void FindSpdsDialog_Shown(object sender, EventArgs e)
        {
            // Subscribed in Shown rather than in the constructor, so positioning while the form is
            // created does not count as a move.
            LocationChanged += FindSpdsDialog_LocationChanged;
        }
        private void CmbWhatfindTextChanged(object sender, EventArgs e)
        {
            // Editing the search text drops the rows found for the old text. Replace All will then
            // search again, and step-mode Find starts over.
            list_results.Items.Clear();
        }

    }
}
