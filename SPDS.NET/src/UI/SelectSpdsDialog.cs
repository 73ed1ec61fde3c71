/*
 * Runs a quick-select dialog inside AutoCAD that finds the plugin's annotation objects by a
 * property test and turns the matches into the editor's implied (pick-first) selection. The
 * constructor fills the scope combo. The scope handler fills the object-type combo, and that
 * combo's handler lists the searchable properties found by reflection. The property and operator
 * handlers then choose between a text box and a value combo that sit in the same spot. An idle
 * handler re-parses the value on every tick to enable OK. OK gathers candidate ids from the whole
 * drawing or from the implied selection, reads each object's xdata into its entity class, tests it
 * with CheckProperty and then includes or removes the matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.UI
{
    public partial class SelectSpdsDialog : Form
    {
        /// <summary>
        /// Owns the tooltip component, so Dispose releases it along with the form.
        /// </summary>
        private IContainer components;
        private Button button_ok;
        private Button button_cancel;
        private Label _lbl_applyto;
        private ComboBox _cmb_applyto;
        private Label _lbl_objtype;
        private ComboBox _cmb_objtype;
        private Label _lbl_properties;
        private ListBox _lst_properties;
        private Label _lbl_operator;
        private ComboBox _cmb_operator;
        private GroupBox _grp_howtoapply;
        private RadioButton _rdb_exclude;
        private RadioButton _rdb_include;
        private CheckBox _chk_append;
        private Button button_select;
        private Button _btnHelp;
        private ToolTip _toolTip;
        private Label _lbl_value;
        /// <summary>
        /// Value editor for string and numeric properties. It shares its place and tab index with
        /// _cmb_value, and the handlers keep only one of the two visible at a time.
        /// </summary>
        private TextBox _txt_value;
        /// <summary>
        /// Value editor for converter-backed properties. It holds the converter's string forms of
        /// the standard values, which GetValue turns back into objects.
        /// </summary>
        private ComboBox _cmb_value;

        /// <summary>
        /// Builds the dialog in the order the handlers rely on: controls first, then the scope
        /// list, then the scope handler and the initial scope, and last the localized captions and
        /// the idle hook.
        /// </summary>
        public SelectSpdsDialog()
        {
            InitializeComponent();

            // Localized strings for this dialog. Shared captions such as OK and Cancel come from
            // other sections of the same lang object.
            var lang = MainClass.lang.SelectForm;

            // The scope choices. The list is bound before the scope change handler is attached, so
            // any selection the binding makes triggers nothing yet.
            _cmb_applyto.DataSource = new List<ApplyTo>
            {
                new ApplyTo {Value = ApplyToEnum.EntireDrawing, Name = lang.EntireDrawing},
                new ApplyTo {Value = ApplyToEnum.SelectedObjects, Name = lang.CurrentSel}
            };
            // Name is what the combo shows. Value, an ApplyToEnum, is what SelectedValue returns
            // and what the code below casts.
            _cmb_applyto.DisplayMember = "Name";
            _cmb_applyto.ValueMember = "Value";
            
            // An OK status from SelectImplied means objects were already picked in the drawing
            // when the dialog opened.
            var doc = Application.DocumentManager.MdiActiveDocument;
            var result = doc.Editor.SelectImplied();
            // Attached before SelectedValue is assigned, so that switching to SelectedObjects
            // fills the object-type list through the handler.
            _cmb_applyto.SelectedValueChanged += _cmb_applyto_SelectedValueChanged;
            // Pre-picked objects make the dialog start on the selection scope; otherwise it starts
            // on the whole drawing.
            _cmb_applyto.SelectedValue = result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK
                ? ApplyToEnum.SelectedObjects
                : ApplyToEnum.EntireDrawing;
            // Assigning the value the combo already shows raises no SelectedValueChanged. For
            // EntireDrawing the handler is therefore called by hand to fill the object-type list,
            // while a switch to SelectedObjects has already run it through the event.
            if (_cmb_applyto.SelectedValue is ApplyToEnum)
            {
                var selApp = (ApplyToEnum)_cmb_applyto.SelectedValue;
                if (selApp == ApplyToEnum.EntireDrawing)
                    _cmb_applyto_SelectedValueChanged(this, EventArgs.Empty);
            }
            
            // The value combo is laid over the text box in the same tab slot. The property and
            // operator handlers toggle their Visible flags so the user sees one editor.
            _cmb_value.TabIndex = _txt_value.TabIndex;
            _cmb_value.Bounds = _txt_value.Bounds;

            // Replaces the designer's placeholder captions with localized ones.
            Text = lang.QuickSelect;
            _lbl_applyto.Text = lang.ApplyTo;
            _lbl_objtype.Text = lang.ObjectType;
            _lbl_properties.Text = lang.Properties;
            _lbl_operator.Text = lang.Operator;
            _lbl_value.Text = lang.Value;
            _grp_howtoapply.Text = lang.HowToApply;
            _rdb_include.Text = lang.Include;
            _rdb_exclude.Text = lang.Exclude;
            _chk_append.Text = lang.Append;

            // The select button's tooltip reuses the find form's string.
            _toolTip.SetToolTip(button_select, MainClass.lang.FindForm.ToolTipSelect);

            button_ok.Text = MainClass.lang.Common.OK;
            button_cancel.Text = MainClass.lang.Common.Cancel;
            // Application.Idle is a static event, so it keeps a reference to this form until
            // SelectSpdsDialog_FormClosed detaches the handler. The handler keeps the OK button's
            // Enabled state in step with the inputs.
            System.Windows.Forms.Application.Idle += OnApplicationIdle;
        }

        /// <summary>
        /// Lets the user pick objects in the drawing, makes them the implied selection and switches
        /// the scope to them.
        /// </summary>
        private void button_select_Click(object sender, EventArgs e)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;
            // StartUserInteraction hands control to the editor for the prompt; disposing its
            // result at the end of the using block returns control to the dialog.
            using (Autodesk.AutoCAD.EditorInput.EditorExtension.StartUserInteraction(ed, this))
            {
                var opts = new Autodesk.AutoCAD.EditorInput.PromptSelectionOptions
                {
                    AllowDuplicates = false,
                    MessageForAdding = MainClass.lang.FindForm.PickObjects
                };
                // The pick-first set is emptied before prompting, so the prompt starts from an
                // empty selection. If the prompt is cancelled, the selection stays empty.
                doc.Editor.SetImpliedSelection(Array.Empty<Autodesk.AutoCAD.DatabaseServices.ObjectId>());

                var result = doc.Editor.GetSelection(opts);
                if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // The objects are selected before the scope changes, because the scope handler
                    // reads them back with SelectImplied to build the object-type list.
                    Autodesk.AutoCAD.Internal.Utils.SelectObjects(result.Value.GetObjectIds());
                    // When the scope was EntireDrawing, this change runs the scope handler, which
                    // rebuilds the type list from the new selection.
                    _cmb_applyto.SelectedValue = ApplyToEnum.SelectedObjects;
                }
            }
        }

        /// <summary>
        /// Detaches the idle handler attached in the constructor, so the static event no longer
        /// calls into the closed form.
        /// </summary>
        private void SelectSpdsDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            System.Windows.Forms.Application.Idle -= OnApplicationIdle;
        }

        private void _btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        /// <summary>
        /// Opens the select.htm topic of the plugin's help file. Both the help button and F1 use
        /// it.
        /// </summary>
        private void ShowHelp()
        {
            Help.ShowHelp(this, SupportClass.GetHelpFileName(), HelpNavigator.Topic, "select.htm");
        }

        /// <summary>
        /// Catches F1 before the focused child control gets it, so help opens from anywhere in the
        /// dialog. Returning true marks the key as handled.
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
        
        /// <summary>
        /// Lists the properties of type that carry PropNameAttribute, each labelled with the
        /// attribute's DisplayName. A TypeConverterAttribute decides how each one is handled. An
        /// EnumTypesConverter is built for the property's type. ExpandableObjectConverter replaces
        /// the property with the labelled properties of its own type, found recursively. Any other
        /// converter is created without arguments. With no attribute, the property is kept without
        /// a converter.
        /// </summary>
        private static List<PropertyItem> GetObjectProperties(Type type)
        {
            var propertyItems = new List<PropertyItem>();
            foreach (var propertyInfo in type.GetProperties())
            {
                var customAttributes = propertyInfo.GetCustomAttributes(true);
                // Properties without the display-name attribute are never offered for searching.
                if (!(customAttributes.FirstOrDefault(a => a is PropNameAttribute) is PropNameAttribute displayName))
                    continue;
                var propertyItem = new PropertyItem {Name = displayName.DisplayName, Property = propertyInfo};
                if (customAttributes.FirstOrDefault(a => a is TypeConverterAttribute) is TypeConverterAttribute typeConverterAttribute)
                {
                    // ConverterTypeName is a type name string. When Type.GetType cannot resolve
                    // it, none of the branches below runs, so the property is left out of the
                    // list.
                    var converterType = Type.GetType(typeConverterAttribute.ConverterTypeName);
                    if (converterType != null)
                    {
                        if (converterType == typeof(EnumTypesConverter))
                        {
                            // The enum converter gets the property's type through its constructor.
                            propertyItem.Converter = Activator.CreateInstance(converterType, propertyInfo.PropertyType) as TypeConverter;
                            propertyItems.Add(propertyItem);
                        }
                        else if (converterType == typeof(ExpandableObjectConverter))
                        {
                            // Recursion flattens a nested object. Each inner property becomes its
                            // own entry that keeps the outer PropertyInfo in Property and the
                            // inner one in ExpandedProperty, so CheckProperty and GetValue read
                            // outer.inner. For example, an outer property whose type has two
                            // labelled properties yields two entries, each named by its inner
                            // label.
                            var expandProps = GetObjectProperties(propertyInfo.PropertyType);
                            foreach (var expandProp in expandProps)
                                propertyItems.Add(new PropertyItem
                                {
                                    Name = expandProp.Name,
                                    Property = propertyInfo,
                                    ExpandedProperty = expandProp.Property,
                                    Converter = expandProp.Converter
                                });
                        }
                        else
                        {
                            // Any other converter type is created with its parameterless
                            // constructor and cast to TypeConverter.
                            propertyItem.Converter = Activator.CreateInstance(converterType) as TypeConverter;
                            propertyItems.Add(propertyItem);
                        }
                    }
                }
                else
                {
                    propertyItems.Add(propertyItem);
                }
            }
            return propertyItems;
        }

        /// <summary>
        /// Fills the property list for the chosen object type, sorted by display name, and selects
        /// the first entry. That selection in turn sets up the operator and value editors.
        /// </summary>
        private void _cmb_objtype_SelectedValueChanged(object sender, EventArgs e)
        {
            var item = _cmb_objtype.SelectedItem;
            if (!(item is IObjectType value)) return;

            var propertyItems = new List<PropertyItem>();
            // For Multiple, only properties whose display name exists in every other listed type
            // are kept.
            if (value == ObjectType<BaseEntityClass>.Multiple)
            {
                var objProps = new Dictionary<Type, List<PropertyItem>>();
                // Every entry of the current type list except Multiple itself is scanned. Both
                // places that set the DataSource assign a List<IObjectType>.
                foreach (var i in (_cmb_objtype.DataSource as List<IObjectType>).Where(i => i != value))
                {
                    var type = i.SpdsObjectType;
                    objProps[type] = GetObjectProperties(type);
                }

                // The type with the fewest properties serves as the base list, and only its names
                // are checked against the other types. For example, types with {Color, Layer,
                // Scale} and {Color, Layer} use the two-entry list as base; both names occur in
                // the other type, so Color and Layer are offered. First() has something to return
                // because Multiple is only ever listed next to other types.
                var minPropsCountItem = objProps.Values.OrderBy(i => i.Count).First();

                foreach (var prop in minPropsCountItem)
                {
                    // The kept item comes from the base type's list, so its PropertyInfo belongs
                    // to that type. FindObjects therefore looks the property up again by Name for
                    // each class before testing.
                    if (!objProps.Values.Where(i => i != minPropsCountItem).All(i => i.Any(o => o.Name.Equals(prop.Name))))
                        continue;
                    propertyItems.Add(prop);
                }
            }
            else
            {
                propertyItems.AddRange(GetObjectProperties(value.SpdsObjectType));
            }
            // Ordinal sorting compares character codes, so the order follows code points rather
            // than the UI culture's alphabet.
            propertyItems.Sort((x, y) => String.CompareOrdinal(x.Name, y.Name));

            // BeginUpdate and EndUpdate hold off repainting while the items are replaced.
            _lst_properties.BeginUpdate();
            _lst_properties.Items.Clear();
            _lst_properties.DisplayMember = "Name";
            _lst_properties.ValueMember = "Property";

            foreach (var item2 in propertyItems)
            {
                _lst_properties.Items.Add(item2);
            }
            // Selecting index 0 raises _lst_properties_SelectedIndexChanged, which rebuilds the
            // operator list and the value editor. With no properties, those controls are left as
            // they were.
            if (_lst_properties.Items.Count > 0)
                _lst_properties.SelectedIndex = 0;
            _lst_properties.EndUpdate();
        }

        /// <summary>
        /// Rebuilds the object-type list for the chosen scope. Assigning a new DataSource changes
        /// the selected type, which feeds _cmb_objtype_SelectedValueChanged.
        /// </summary>
        private void _cmb_applyto_SelectedValueChanged(object sender, EventArgs e)
        {
            ApplyToEnum value;
            if (_cmb_applyto.SelectedValue is ApplyToEnum)
            {
                value = (ApplyToEnum)_cmb_applyto.SelectedValue;
                switch (value)
                {
                    case ApplyToEnum.EntireDrawing:
                        // The whole-drawing scope offers a fixed list of entity classes, whatever
                        // the drawing actually holds.
                        var objTypes = new List<IObjectType>
                        {
                            new ObjectType<AxisLineClass>(),
                            new ObjectType<AxisArcClass>(),
                            new ObjectType<AxisArcGridClass>(),
                            new ObjectType<AxisLineGridClass>(),
                            new ObjectType<PositionalLeaderClass>(),
                            new ObjectType<CrestedLeaderClass>(),
                            new ObjectType<NodalLeaderClass>(),
                            new ObjectType<ConstructionMarkLineClass>(),
                            new ObjectType<MultiTextLeaderClass>(),
                            new ObjectType<EndMarkerClass>(),
                            new ObjectType<NodeMarkClass>(),
                            new ObjectType<DipKeyClass>(),
                            new ObjectType<LevelPlanMarkerClass>(),
                            new ObjectType<ChainLeaderClass>(),
                            new ObjectType<PositionalMarkClass>(),
                            new ObjectType<AreaMarkerClass>(),
                            new ObjectType<FragmentMarkClass>(),
                            new ObjectType<HoleFillingClass>(),
                            new ObjectType<LevelMarkClass>(),
                            new ObjectType<NodalSecantLeaderClass>(),
                            new ObjectType<SectionClass>(),
                            new ObjectType<RevisionMarkClass>(),
                            new ObjectType<AllocationRangeClass>(),
                            new ObjectType<BoundingFormClass>(),
                            new ObjectType<ViewLabelClass>(),
                            new ObjectType<ViewClass>(),
                            new ObjectType<WeldLegClass>(),
                            new ObjectType<WeldJointClass>(),
                            new ObjectType<BreakClass>(),
                            new ObjectType<WeldAssemblyClass>(),
                            new ObjectType<DeadJointClass>()
                        };
                        // The list is sorted by display name and Multiple is then appended, so it
                        // sits last. In the selection scope it is inserted first instead.
                        objTypes.Sort((x, y) => String.CompareOrdinal(x.Name, y.Name));
                        objTypes.Add(ObjectType<BaseEntityClass>.Multiple);

                        _cmb_objtype.DataSource = objTypes;
                        _cmb_objtype.DisplayMember = "Name";
                        _cmb_objtype.ValueMember = "Value";
                        break;
                    case ApplyToEnum.SelectedObjects:
                        var doc = Application.DocumentManager.MdiActiveDocument;
                        // The selection scope lists only the classes actually present among the
                        // picked objects.
                        var result = doc.Editor.SelectImplied();
                        // When nothing is selected, the object-type list keeps its previous
                        // contents.
                        if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        {
                            // FindObjects(ids) runs one SelectAll pass over the picked ids for
                            // each entity class, so the work grows with the number of classes
                            // times the number of objects.
                            var foundObjTypes = FindObjects(result.Value.GetObjectIds());
                            foundObjTypes.Sort((x, y) => String.CompareOrdinal(x.Name, y.Name));
                            // Multiple appears only when the pick holds two or more classes. With
                            // a single class, only that class is listed.
                            if (foundObjTypes.Count > 1)
                                foundObjTypes.Insert(0, ObjectType<BaseEntityClass>.Multiple);

                            _cmb_objtype.DataSource = foundObjTypes;
                            _cmb_objtype.DisplayMember = "Name";
                            _cmb_objtype.ValueMember = "Value";
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Chooses the value editor and the operator list for the selected property.
        /// Converter-backed properties use the value combo filled with the converter's standard
        /// values. String and other properties use the text box. Only types that are neither string
        /// nor converter-backed get Greater and Less.
        /// </summary>
        private void _lst_properties_SelectedIndexChanged(object sender, EventArgs e)
        {
            var propertyItem = _lst_properties.SelectedItem as PropertyItem;
            if (propertyItem == null)
                return;

            var lang = MainClass.lang.SelectForm;
            // For a flattened nested property the inner PropertyInfo decides the type; otherwise
            // the top-level one does.
            var property = propertyItem.ExpandedProperty ?? propertyItem.Property;
            if (propertyItem.Converter != null)
            {
                if (propertyItem.Converter.GetStandardValuesSupported())
                {
                    _cmb_value.BeginUpdate();
                    _cmb_value.Items.Clear();
                    var enumValues = propertyItem.Converter.GetStandardValues();
                    // Values are shown as the converter's strings. GetValue turns the chosen
                    // string back with ConvertFromString, and CheckProperty then compares the
                    // result with Equals, so the string round trip must give back an equal value.
                    var enumStrings = enumValues.Cast<object>().Select(i => propertyItem.Converter.ConvertToString(i)).ToArray();
                    _cmb_value.Items.AddRange(enumStrings);
                    if (_cmb_value.Items.Count > 0)
                        _cmb_value.SelectedIndex = 0;
                    _cmb_value.EndUpdate();

                    // _cmb_operator.Tag remembers the property type the current operator list was
                    // built for. The list is rebuilt only when the type changes, so the user's
                    // chosen operator survives a switch between two properties of the same type.
                    if (!((_cmb_operator.Tag as Type) == property.PropertyType))
                    {
                        // Tag is set before DataSource because binding raises
                        // _cmb_operator_SelectedValueChanged, which calls back into this method.
                        // The re-entrant call then finds a matching Tag and does not bind again.
                        _cmb_operator.Tag = property.PropertyType;
                        _cmb_operator.DataSource = new List<Operator>
                        {
                            new Operator {Value = OperatorEnum.Equals, Name = lang.Equal},
                            new Operator {Value = OperatorEnum.NonEqual, Name = lang.NonEqual},
                            new Operator {Value = OperatorEnum.SelectAll, Name = lang.SelectAll}
                        };
                    }
                }
                _txt_value.Visible = false;
                _cmb_value.Visible = true;
            }
            else if (property.PropertyType == typeof(string))
            {
                // Strings get no ordering operators. CheckProperty compares them ordinally for
                // Equals and NonEqual only.
                if (!((_cmb_operator.Tag as Type) == property.PropertyType))
                {
                    _cmb_operator.Tag = property.PropertyType;
                    _cmb_operator.DataSource = new List<Operator>
                    {
                        new Operator {Value = OperatorEnum.Equals, Name = lang.Equal},
                        new Operator {Value = OperatorEnum.NonEqual, Name = lang.NonEqual},
                        new Operator {Value = OperatorEnum.SelectAll, Name = lang.SelectAll}
                    };
                }
                _txt_value.Visible = true;
                _cmb_value.Visible = false;
            }
            else
            {
                // Every other type gets all five operators. CheckProperty gives Greater and Less
                // their ordering meaning only for short, int, long, float and double.
                if (!((_cmb_operator.Tag as Type) == property.PropertyType))
                {
                    _cmb_operator.Tag = property.PropertyType;
                    _cmb_operator.DataSource = new List<Operator>
                    {
                        new Operator {Value = OperatorEnum.Equals, Name = lang.Equal},
                        new Operator {Value = OperatorEnum.NonEqual, Name = lang.NonEqual},
                        new Operator {Value = OperatorEnum.Greater, Name = lang.GreaterThan},
                        new Operator {Value = OperatorEnum.Less, Name = lang.LessThan},
                        new Operator {Value = OperatorEnum.SelectAll, Name = lang.SelectAll}
                    };
                }
                _txt_value.Visible = true;
                _cmb_value.Visible = false;
            }

            // The display and value members are set on every pass, including when the list was not
            // rebound.
            _cmb_operator.DisplayMember = "Name";
            _cmb_operator.ValueMember = "Value";
        }

        /// <summary>
        /// Reacts to the chosen operator. SelectAll needs neither a property nor a value, so the
        /// property list is disabled and every value editor is hidden.
        /// </summary>
        private void _cmb_operator_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_cmb_operator.SelectedItem is Operator value)
            {
                bool isSelectAll = value.Value == OperatorEnum.SelectAll;
                _lst_properties.Enabled = !isSelectAll;
                if (isSelectAll)
                {
                    _lbl_value.Visible = false;
                    _txt_value.Visible = false;
                    _cmb_value.Visible = false;
                    return;
                }
                _lbl_value.Visible = true;
                // Re-running the property handler brings back whichever value editor the property
                // needs, since the SelectAll branch hid both.
                _lst_properties_SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Pairs an object id with the entity data read from its xdata. button_ok_Click uses the
        /// ObjectId to build the new selection.
        /// </summary>
        private sealed class FindObject
        {
            public BaseEntityClass Entity { get; set; }
            public Autodesk.AutoCAD.DatabaseServices.ObjectId ObjectId { get; set; }
        }
        /// <summary>
        /// The annotation types among objectIds, one entry per class: a class is offered when the
        /// search with SelectAll finds one of its objects there.
        /// </summary>
        private List<IObjectType> FindObjects(IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId> objectIds)
        {
            // The ids are materialized once because they are enumerated again for each candidate
            // class.
            var ids = objectIds.ToList();
            // Every non-abstract subclass of BaseEntityClass in that assembly is a candidate. Each
            // one is wrapped in an ObjectType<T> built through MakeGenericType; BaseEntityClass
            // itself is excluded by IsSubclassOf.
            return typeof(BaseEntityClass).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseEntityClass)) && !t.IsAbstract)
                .Select(t => (IObjectType)Activator.CreateInstance(typeof(ObjectType<>).MakeGenericType(t)))
                .Where(t => FindObjects(ids, t, new PropertyItem(), OperatorEnum.SelectAll, null).Count > 0).ToList();
        }
        /// <summary>
        /// Reads each id's xdata, maps it to its entity class, and keeps the objects of findType,
        /// or of any class when findType is Multiple, that pass CheckProperty. Null ids give an
        /// empty result. Erased ids are skipped, as are objects that are not entities or carry no
        /// xdata type handled below.
        /// </summary>
        private List<FindObject> FindObjects(IEnumerable<Autodesk.AutoCAD.DatabaseServices.ObjectId> objectIds,
            IObjectType findType, PropertyItem propertyItem, OperatorEnum operatorEnum, object value)
        {
            var result = new List<FindObject>();
            if (objectIds == null)
                return result;

            var doc = Application.DocumentManager.MdiActiveDocument;
            // Reading happens under a document lock inside an open-close transaction. Nothing is
            // modified, and the transaction ends without Commit.
            using (doc.LockDocument())
            {
                using (var transaction = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // Erased ids are dropped first, so GetObject is never asked for them.
                    var findIds = objectIds.Where(i => !i.IsErased).ToList();
                    foreach (var findId in findIds)
                    {
                        var xDataType = XDataTypeEnum.None;
                        // GetObject runs with openErased false and forceOpenOnLockedLayer true, so
                        // objects on locked layers are read as well. A non-entity leaves the type
                        // at None, which matches no case.
                        if (transaction.GetObject(findId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true) is Autodesk.AutoCAD.DatabaseServices.Entity ent)
                        {
                            xDataType = XDataClass.GetXDataType(ent);
                        }

                        // Each case below takes the same steps for its class: read the xdata into
                        // an instance, check the class against findType, pick the PropertyItem,
                        // test it and record a match.
                        switch (xDataType)
                        {
                            #region AxisLine
                            case XDataTypeEnum.AxisLine:
                                {
                                    // If the xdata cannot be read into the class, the object is
                                    // skipped.
                                    if (!XDataClass.XDataRead(findId, out AxisLineClass axisLine))
                                        break;
                                    // Multiple accepts any class. Otherwise the class must equal
                                    // findType's class exactly; a subclass does not count.
                                    if (findType == ObjectType<BaseEntityClass>.Multiple || findType.SpdsObjectType == typeof(AxisLineClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            // Under Multiple, the passed item came from another
                                            // class's property list, so the property with the same
                                            // display name is looked up on this class. If this
                                            // class has no such property, pi is null and
                                            // CheckProperty rejects the object, even for
                                            // SelectAll.
                                            pi = GetObjectProperties(typeof(AxisLineClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        // A match keeps the id, which goes into the final
                                        // selection, together with the instance that was read.
                                        if (CheckProperty(axisLine, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = axisLine
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region AxisArc
                            // Same steps as the case above, for arcs.
                            case XDataTypeEnum.AxisArc:
                                {
                                    if (!XDataClass.XDataRead(findId, out AxisArcClass axisArc))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple || findType.SpdsObjectType == typeof(AxisArcClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(AxisArcClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(axisArc, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = axisArc
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region AxisLineGrid
                            // Same steps, for line grids.
                            case XDataTypeEnum.AxisLineGrid:
                                {
                                    if (!XDataClass.XDataRead(findId, out AxisLineGridClass axisLineGrid))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple || findType.SpdsObjectType == typeof(AxisLineGridClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(AxisLineGridClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(axisLineGrid, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = axisLineGrid
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region AxisArcGrid
                            // Same steps, for arc grids.
                            case XDataTypeEnum.AxisArcGrid:
                                {
                                    if (!XDataClass.XDataRead(findId, out AxisArcGridClass axisArcGrid))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(AxisArcGridClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(AxisArcGridClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(axisArcGrid, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = axisArcGrid
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region BoundingForm
                            // Same steps, for BoundingFormClass.
                            case XDataTypeEnum.BoundingForm:
                                {
                                    if (!XDataClass.XDataRead(findId, out BoundingFormClass boundingForm))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(BoundingFormClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(BoundingFormClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(boundingForm, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = boundingForm
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region PositionalLeader
                            case XDataTypeEnum.PositionalLeader:
                                {
                                    if (!XDataClass.XDataRead(findId, out PositionalLeaderClass positionalLeaderClass))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(PositionalLeaderClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(PositionalLeaderClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(positionalLeaderClass, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = positionalLeaderClass
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region MultiTextLeader
                            case XDataTypeEnum.MultiTextLeader:
                                {
                                    if (!XDataClass.XDataRead(findId, out MultiTextLeaderClass multiTextLeaderClass))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(MultiTextLeaderClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(MultiTextLeaderClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(multiTextLeaderClass, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = multiTextLeaderClass
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region ConstructionLine
                            // The ConstructionLine xdata type is read as
                            // ConstructionMarkLineClass.
                            case XDataTypeEnum.ConstructionLine:
                                {
                                    if (!XDataClass.XDataRead(findId, out ConstructionMarkLineClass crestedLeader))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(ConstructionMarkLineClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(ConstructionMarkLineClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(crestedLeader, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = crestedLeader
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region NodalLeader
                            case XDataTypeEnum.NodalLeader:
                                {
                                    if (!XDataClass.XDataRead(findId, out NodalLeaderClass nodalLeader))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(NodalLeaderClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(NodalLeaderClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(nodalLeader, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = nodalLeader
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region CrestedLeader
                            case XDataTypeEnum.CrestedLeader:
                                {
                                    if (!XDataClass.XDataRead(findId, out CrestedLeaderClass crestedLeader))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(CrestedLeaderClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(CrestedLeaderClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(crestedLeader, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = crestedLeader
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region ChainLeader
                            case XDataTypeEnum.ChainLeader:
                                {
                                    if (!XDataClass.XDataRead(findId, out ChainLeaderClass chainLeader))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(ChainLeaderClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(ChainLeaderClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(chainLeader, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = chainLeader
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region NodalSecantLeader
                            // Same steps, for NodalSecantLeaderClass.
                            case XDataTypeEnum.NodalSecantLeader:
                                {
                                    if (!XDataClass.XDataRead(findId, out NodalSecantLeaderClass nodalSecantLeader))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(NodalSecantLeaderClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(NodalSecantLeaderClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(nodalSecantLeader, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = nodalSecantLeader
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region LevelMark
                            case XDataTypeEnum.LevelMark:
                                {
                                    if (!XDataClass.XDataRead(findId, out LevelMarkClass levelMark))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple || findType.SpdsObjectType == typeof(LevelMarkClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(LevelMarkClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(levelMark, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = levelMark
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region LevelPlanMark
                            // LevelPlanMark xdata is read as LevelPlanMarkerClass.
                            case XDataTypeEnum.LevelPlanMark:
                                {
                                    if (!XDataClass.XDataRead(findId, out LevelPlanMarkerClass levelPlanMark))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(LevelPlanMarkerClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(LevelPlanMarkerClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(levelPlanMark, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = levelPlanMark
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region NodeMark
                            case XDataTypeEnum.NodeMark:
                                {
                                    if (!XDataClass.XDataRead(findId, out NodeMarkClass nodeMark))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(NodeMarkClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(NodeMarkClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(nodeMark, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = nodeMark
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region DipKey
                            case XDataTypeEnum.DipKey:
                                {
                                    if (!XDataClass.XDataRead(findId, out DipKeyClass dipKey))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(DipKeyClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(DipKeyClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(dipKey, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = dipKey
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region HoleFilling
                            case XDataTypeEnum.HoleFilling:
                                {
                                    if (!XDataClass.XDataRead(findId, out HoleFillingClass holeFilling))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(HoleFillingClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(HoleFillingClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(holeFilling, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = holeFilling
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region FragmentMark
                            case XDataTypeEnum.FragmentMark:
                                {
                                    if (!XDataClass.XDataRead(findId, out FragmentMarkClass fragmentMark))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(FragmentMarkClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(FragmentMarkClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(fragmentMark, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = fragmentMark
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region AreaMark
                            // AreaMark xdata is read as AreaMarkerClass.
                            case XDataTypeEnum.AreaMark:
                                {
                                    if (!XDataClass.XDataRead(findId, out AreaMarkerClass fragmentAreaMark))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(AreaMarkerClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(AreaMarkerClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(fragmentAreaMark, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = fragmentAreaMark
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region PositionalMark
                            case XDataTypeEnum.PositionalMark:
                                {
                                    if (!XDataClass.XDataRead(findId, out PositionalMarkClass positionMark))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(PositionalMarkClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(PositionalMarkClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(positionMark, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = positionMark
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region AllocationRange
                            case XDataTypeEnum.AllocationRange:
                                {
                                    if (!XDataClass.XDataRead(findId, out AllocationRangeClass allocationRange))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(AllocationRangeClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(AllocationRangeClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(allocationRange, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = allocationRange
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region RevisionMark
                            case XDataTypeEnum.RevisionMark:
                                {
                                    if (!XDataClass.XDataRead(findId, out RevisionMarkClass revisionMark))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(RevisionMarkClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(RevisionMarkClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(revisionMark, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = revisionMark
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region EndMarker
                            case XDataTypeEnum.EndMarker:
                                {
                                    if (!XDataClass.XDataRead(findId, out EndMarkerClass endMarker))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(EndMarkerClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(EndMarkerClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(endMarker, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = endMarker
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region Section
                            // Same steps, for SectionClass.
                            case XDataTypeEnum.Section:
                                {
                                    if (!XDataClass.XDataRead(findId, out SectionClass section))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(SectionClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(SectionClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(section, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = section
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region View
                            case XDataTypeEnum.View:
                                {
                                    if (!XDataClass.XDataRead(findId, out ViewClass view))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple || findType.SpdsObjectType == typeof(ViewClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(ViewClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(view, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = view
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region ViewLabel
                            case XDataTypeEnum.ViewLabel:
                                {
                                    if (!XDataClass.XDataRead(findId, out ViewLabelClass viewLabel))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(ViewLabelClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(ViewLabelClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(viewLabel, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = viewLabel
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region WeldJoint
                            // Same steps, for WeldJointClass.
                            case XDataTypeEnum.WeldJoint:
                                {
                                    if (!XDataClass.XDataRead(findId, out WeldJointClass weldJoint))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(WeldJointClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(WeldJointClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(weldJoint, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = weldJoint
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region WeldLeg
                            case XDataTypeEnum.WeldLeg:
                                {
                                    if (!XDataClass.XDataRead(findId, out WeldLegClass weldLeg))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(WeldLegClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(WeldLegClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(weldLeg, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = weldLeg
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region WeldAssembly
                            case XDataTypeEnum.WeldAssembly:
                                {
                                    if (!XDataClass.XDataRead(findId, out WeldAssemblyClass weldAssembly))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(WeldAssemblyClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(WeldAssemblyClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(weldAssembly, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = weldAssembly
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region Breaking
                            // Breaking xdata is read as BreakClass.
                            case XDataTypeEnum.Breaking:
                                {
                                    if (!XDataClass.XDataRead(findId, out BreakClass breakingClass))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(BreakClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(BreakClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(breakingClass, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = breakingClass
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region DeadJoint
                            case XDataTypeEnum.DeadJoint:
                                {
                                    if (!XDataClass.XDataRead(findId, out DeadJointClass deadJoint))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(DeadJointClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(DeadJointClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(deadJoint, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = deadJoint
                                            });
                                    }
                                    break;
                                }
                            #endregion
                            #region Format
                            // FormatClass is not in the whole-drawing type list. It is matched
                            // here through Multiple or through the type list built by
                            // FindObjects(ids).
                            case XDataTypeEnum.Format:
                                {
                                    if (!XDataClass.XDataRead(findId, out FormatClass format))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(FormatClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(FormatClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(format, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = format
                                            });
                                    }
                                    break;
                                }
                                #endregion
                            #region BasicInscription
                            // BasicInscription xdata is read as BasicNotesClass. Like FormatClass,
                            // it is reached through Multiple or through the selection-based type
                            // list.
                            case XDataTypeEnum.BasicInscription:
                                {
                                    if (!XDataClass.XDataRead(findId, out BasicNotesClass format))
                                        break;
                                    if (findType == ObjectType<BaseEntityClass>.Multiple ||
                                        findType.SpdsObjectType == typeof(BasicNotesClass))
                                    {
                                        PropertyItem pi = propertyItem;
                                        if (findType == ObjectType<BaseEntityClass>.Multiple)
                                        {
                                            pi = GetObjectProperties(typeof(BasicNotesClass)).FirstOrDefault(i => i.Name == pi.Name);
                                        }
                                        if (CheckProperty(format, pi, operatorEnum, value))
                                            result.Add(new FindObject
                                            {
                                                ObjectId = findId,
                                                Entity = format
                                            });
                                    }
                                    break;
                                }
                                #endregion
                        }
                    }
                }
            }
            // Matches come back in the order of the input ids.
            return result;
        }
        /// <summary>
        /// Tests one entity against a property and an operator, in a fixed order. A null item
        /// fails, SelectAll passes, and a converter-backed property is compared by exact runtime
        /// type and Equals. Otherwise the property's declared type picks a typed comparison. Any
        /// combination not handled returns false.
        /// </summary>
        private bool CheckProperty(BaseEntityClass ent, PropertyItem prop, OperatorEnum operatorEnum, object value)
        {
            if (prop == null)
                return false;

            if (operatorEnum == OperatorEnum.SelectAll)
                return true;

            object obj = ent;
            var propInfo = prop.Property;
            // For a flattened property, the outer value is read first and the inner property is
            // then read from it.
            if (prop.ExpandedProperty != null)
            {
                obj = prop.Property.GetValue(ent);
                propInfo = prop.ExpandedProperty;
            }
            // Converter values, such as enum members, are compared by exact runtime type and
            // Equals. Greater and Less fall through to the typed checks below.
            if (prop.Converter != null)
            {
                var val = propInfo.GetValue(obj);
                switch (operatorEnum)
                {
                    case OperatorEnum.Equals:
                        // The enum value built by ConvertFromString and the boxed property value
                        // have the same enum type, so Equals compares the members themselves.
                        return value.GetType() == val.GetType() && value.Equals(val);
                    case OperatorEnum.NonEqual:
                        return value.GetType() == val.GetType() && !value.Equals(val);
                    default:
                        break;
                }
            }
            if (propInfo.PropertyType == typeof(string))
            {
                // A null search value or a null property value fails both Equals and NonEqual.
                var toFind = value as string;
                if (toFind == null)
                    return false;
                var toCheck = propInfo.GetValue(obj) as string;
                if (toCheck == null)
                    return false;

                switch (operatorEnum)
                {
                    case OperatorEnum.Equals:
                        // Ordinal comparison is case-sensitive: "Ab" and "ab" are not equal.
                        return String.CompareOrdinal(toCheck, toFind) == 0;
                    case OperatorEnum.NonEqual:
                        return String.CompareOrdinal(toCheck, toFind) != 0;
                    default:
                        break;
                }
            }
            else if (propInfo.PropertyType == typeof(bool))
            {
                // For bool, Equals tests for equality, and every other operator that reaches this
                // point tests for inequality.
                if (value is bool)
                {
                    var val = propInfo.GetValue(obj);
                    if (val is bool)
                    {
                        var check = (bool)val;
                        var toFind = (bool)value;
                        if (operatorEnum == OperatorEnum.Equals)
                            return check == toFind;
                        return check != toFind;
                    }
                }
            }
            else if ((propInfo.PropertyType == typeof(short)))
            {
                // value must already be boxed as the property's exact type, which GetValue ensures
                // by parsing with the matching TryParse. A boxed int would not match a short
                // property.
                if (value is short toFindRaw1)
                {
                    var val = propInfo.GetValue(obj);
                    if (val is short toCheck2Raw1)
                    {
                        switch (operatorEnum)
                        {
                            case OperatorEnum.Equals:
                                return toCheck2Raw1 == toFindRaw1;
                            case OperatorEnum.NonEqual:
                                return toCheck2Raw1 != toFindRaw1;
                            case OperatorEnum.Greater:
                                return toCheck2Raw1 > toFindRaw1;
                            case OperatorEnum.Less:
                                return toCheck2Raw1 < toFindRaw1;
                            default:
                                break;
                        }
                    }
                }
            }
            else if ((propInfo.PropertyType == typeof(int)))
            {
                // Same pattern as short: the boxed types must match exactly, then plain
                // comparisons apply.
                if (value is int toFindRaw1)
                {
                    var val = propInfo.GetValue(obj);
                    if (val is int toCheck2Raw1)
                    {
                        switch (operatorEnum)
                        {
                            case OperatorEnum.Equals:
                                return toCheck2Raw1 == toFindRaw1;
                            case OperatorEnum.NonEqual:
                                return toCheck2Raw1 != toFindRaw1;
                            case OperatorEnum.Greater:
                                return toCheck2Raw1 > toFindRaw1;
                            case OperatorEnum.Less:
                                return toCheck2Raw1 < toFindRaw1;
                            default:
                                break;
                        }
                    }
                }
            }
            else if ((propInfo.PropertyType == typeof(long)))
            {
                // Same pattern for long.
                if (value is long toFindRaw1)
                {
                    var val = propInfo.GetValue(obj);
                    if (val is long toCheck2Raw1)
                    {
                        switch (operatorEnum)
                        {
                            case OperatorEnum.Equals:
                                return toCheck2Raw1 == toFindRaw1;
                            case OperatorEnum.NonEqual:
                                return toCheck2Raw1 != toFindRaw1;
                            case OperatorEnum.Greater:
                                return toCheck2Raw1 > toFindRaw1;
                            case OperatorEnum.Less:
                                return toCheck2Raw1 < toFindRaw1;
                            default:
                                break;
                        }
                    }
                }
            }
            else if ((propInfo.PropertyType == typeof(float)))
            {
                if (value is float toFindFloat)
                {
                    var val = propInfo.GetValue(obj);
                    if (val is float toCheck2Float)
                    {
                        // Equality uses AutoCAD's global point tolerance, while Greater and Less
                        // compare exactly. Example: when the stored value and the search value
                        // differ by less than EqualPoint, Equals holds and NonEqual fails, yet
                        // Greater still holds if the stored value is the larger one.
                        double tolerance = Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint;
                        switch (operatorEnum)
                        {
                            case OperatorEnum.Equals:
                                return Math.Abs(toCheck2Float - toFindFloat) < tolerance;
                            case OperatorEnum.NonEqual:
                                return Math.Abs(toCheck2Float - toFindFloat) >= tolerance;
                            case OperatorEnum.Greater:
                                return toCheck2Float > toFindFloat;
                            case OperatorEnum.Less:
                                return toCheck2Float < toFindFloat;
                            default:
                                break;
                        }
                    }
                }
            }
            else if ((propInfo.PropertyType == typeof(double)) && value is double toFindDouble)
            {
                var val = propInfo.GetValue(obj);
                if (val is double toCheck2Double)
                {
                    double tolerance = Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint;
                    switch (operatorEnum)
                    {
                        case OperatorEnum.Equals:
                            return Math.Abs(toCheck2Double - toFindDouble) < tolerance;
                        case OperatorEnum.NonEqual:
                            return Math.Abs(toCheck2Double - toFindDouble) >= tolerance;
                        case OperatorEnum.Greater:
                            return toCheck2Double > toFindDouble;
                        case OperatorEnum.Less:
                            return toCheck2Double < toFindDouble;
                    }
                }
            }
            // Reached for unsupported property types, mismatched value types, and operators a
            // branch does not handle.
            return false;
        }

        /// <summary>
        /// Searches the whole drawing. The filter gathers every CIRCLE and LWPOLYLINE entity, and
        /// FindObjects keeps those whose xdata marks them as the wanted class and that pass the
        /// property test.
        /// </summary>
        private List<FindObject> FindInEntireDrawing(IObjectType findType, PropertyItem propertyItem, OperatorEnum operatorEnum)
        {
            var result = new List<FindObject>();
            // The <OR ... OR> operator pair around the two DXF entity names makes the filter
            // accept either type.
            var filterList = new[]
            {
                new Autodesk.AutoCAD.DatabaseServices.TypedValue(Convert.ToInt32(Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator), "<OR"),
                new Autodesk.AutoCAD.DatabaseServices.TypedValue(Convert.ToInt32(Autodesk.AutoCAD.DatabaseServices.DxfCode.Start), "CIRCLE"),
                new Autodesk.AutoCAD.DatabaseServices.TypedValue(Convert.ToInt32(Autodesk.AutoCAD.DatabaseServices.DxfCode.Start), "LWPOLYLINE"),
                new Autodesk.AutoCAD.DatabaseServices.TypedValue(Convert.ToInt32(Autodesk.AutoCAD.DatabaseServices.DxfCode.Operator), "OR>")
            };
            var selectionFilter = new Autodesk.AutoCAD.EditorInput.SelectionFilter(filterList);
            var doc = Application.DocumentManager.MdiActiveDocument;
            // Editor.SelectAll applies the filter to the whole drawing without prompting the user.
            var prSelSet = doc.Editor.SelectAll(selectionFilter);
            try
            {
                // The search value is parsed once and reused for every object. When parsing fails
                // for an operator other than SelectAll, the result is an empty list even if
                // objects were found.
                if (prSelSet.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK && (GetValue(out var value) || operatorEnum == OperatorEnum.SelectAll))
                    return FindObjects(prSelSet.Value.GetObjectIds(), findType, propertyItem, operatorEnum, value);
            }
            finally
            {
                // The selection set is disposed whether or not the search ran. Value is null when
                // nothing matched the filter, hence the null-conditional call.
                prSelSet.Value?.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Converts the value editor's contents into an object of the selected property's type. It
        /// returns false when no property is selected or the text does not parse. Converter-backed
        /// properties use the combo's chosen string; if nothing is chosen there, the property type
        /// decides, as for other properties. String properties accept any text, including empty.
        /// Example: an int property with text "12" gives a boxed int 12, while "12.5" fails
        /// int.TryParse and returns false.
        /// </summary>
        private bool GetValue(out object value)
        {
            value = null;
            // Any exception during conversion, such as ConvertFromString rejecting a string, is
            // swallowed and reported as false.
            try
            {
                if (!(_lst_properties.SelectedItem is PropertyItem propertyItem))
                    return false;
                var propertyInfo = propertyItem.ExpandedProperty ?? propertyItem.Property;
                if (propertyItem.Converter != null)
                {
                    var rawValue = _cmb_value.SelectedItem as string;
                    if (rawValue != null)
                    {
                        value = propertyItem.Converter.ConvertFromString(rawValue);
                        return true;
                    }
                }
                if (propertyInfo.PropertyType == typeof(string))
                {
                    value = _txt_value.Text;
                    return true;
                }
                // Each numeric type is parsed only with its own TryParse, so the boxed value has
                // exactly the type that CheckProperty tests for.
                if (propertyInfo.PropertyType == typeof(short) && short.TryParse(_txt_value.Text, out var shortValue))
                {
                    value = shortValue;
                    return true;
                }
                if (propertyInfo.PropertyType == typeof(int) && int.TryParse(_txt_value.Text, out var intValue))
                {
                    value = intValue;
                    return true;
                }
                if (propertyInfo.PropertyType == typeof(long) && long.TryParse(_txt_value.Text, out var longValue))
                {
                    value = longValue;
                    return true;
                }
                // TryParse without a format provider uses the current culture, so the decimal
                // separator for float and double follows the user's regional settings.
                if (propertyInfo.PropertyType == typeof(float) && float.TryParse(_txt_value.Text, out var floatValue))
                {
                    value = floatValue;
                    return true;
                }
                if (propertyInfo.PropertyType == typeof(double) && double.TryParse(_txt_value.Text, out var doubleValue))
                {
                    value = doubleValue;
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        
        /// <summary>
        /// Runs on every idle tick while the dialog is open. OK is enabled only when an object type
        /// and an operator are chosen, and the operator is SelectAll or GetValue can parse the
        /// current value.
        /// </summary>
        private void OnApplicationIdle(object sender, EventArgs e)
        {
            bool okBtnEnabled = false;
            if (_cmb_objtype.SelectedItem is IObjectType)
            {
                if (_cmb_operator.SelectedItem is Operator opSel)
                {
                    if (opSel.Value == OperatorEnum.SelectAll || GetValue(out _))
                        okBtnEnabled = true;
                }
            }
            button_ok.Enabled = okBtnEnabled;
        }

        /// <summary>
        /// Searches the current pick-first set. It returns an empty list when nothing is selected,
        /// or when the value cannot be parsed and the operator is not SelectAll.
        /// </summary>
        private List<FindObject> FindInSelectedObjects(IObjectType findType, PropertyItem propertyItem, OperatorEnum operatorEnum)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var result = doc.Editor.SelectImplied();
            if (result.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK || !(GetValue(out var value) || operatorEnum == OperatorEnum.SelectAll))
                return new List<FindObject>();
            return FindObjects(result.Value.GetObjectIds(), findType, propertyItem, operatorEnum, value);
        }

        /// <summary>
        /// Binding item for the operator combo: Name is the localized caption and Value is the
        /// operator.
        /// </summary>
        private sealed class Operator
        {
            public string Name { get; set; }
            public OperatorEnum Value { get; set; }
        }

        /// <summary>
        /// The comparison kinds. Greater and Less are offered only for properties that are neither
        /// strings nor converter-backed.
        /// </summary>
        private enum OperatorEnum
        {
            Equals,
            NonEqual,
            Greater,
            Less,
            SelectAll
        }

        /// <summary>
        /// Runs the search for the chosen scope and applies the result to the implied selection,
        /// then closes the dialog with OK. Include replaces the selection with the matches; Exclude
        /// removes the matches from the current selection.
        /// </summary>
        private void button_ok_Click(object sender, EventArgs e)
        {
            if (!(_cmb_operator.SelectedItem is Operator opSel))
                return;

            if (!(_cmb_objtype.SelectedItem is IObjectType objType))
            {
                return;
            }

            var doc = Application.DocumentManager.MdiActiveDocument;
            List<FindObject> foundObjects;
            // Any scope other than a readable EntireDrawing value searches the pick-first set.
            if (_cmb_applyto.SelectedValue is ApplyToEnum value && value == ApplyToEnum.EntireDrawing)
                foundObjects = FindInEntireDrawing(objType, _lst_properties.SelectedItem as PropertyItem, opSel.Value);
            else
                foundObjects = FindInSelectedObjects(objType, _lst_properties.SelectedItem as PropertyItem, opSel.Value);

            // Include replaces the selection with the found ids and drops whatever was selected
            // before. An empty result clears the selection.
            if (_rdb_include.Checked)
            {
                doc.Editor.SetImpliedSelection(foundObjects.Select(i => i.ObjectId).ToArray());
            }
            else
            {
                // Exclude works on the selection as it is now. With nothing selected, the
                // selection is left untouched.
                var selectResult = doc.Editor.SelectImplied();
                if (selectResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    var idList = selectResult.Value.GetObjectIds().ToList();
                    // Each found id is removed from the list by value before the shortened list is
                    // set as the new selection.
                    foreach (var id in foundObjects.Select(i => i.ObjectId))
                        idList.Remove(id);
                    doc.Editor.SetImpliedSelection(idList.ToArray());
                }
            }


            // Setting DialogResult before Close lets the caller of ShowDialog see OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Entry in the object-type combo. Name is shown, Value (the class name) is the combo's
        /// value member, and SpdsObjectType chooses the entity class to match.
        /// </summary>
        private interface IObjectType
        {
            string Name { get; }
            string Value { get; }
            Type SpdsObjectType { get; }
        }

        /// <summary>
        /// One searchable property as listed in the property box. Property is the property on the
        /// entity. ExpandedProperty, when set, is a property of the object that Property returns.
        /// Converter, when set, supplies the value list and the string parsing.
        /// </summary>
        public class PropertyItem
        {
            public string Name { get; set; }
            public System.Reflection.PropertyInfo Property { get; set; }
            public System.Reflection.PropertyInfo ExpandedProperty { get; set; }
            public TypeConverter Converter { get; set; }
        }

        /// <summary>
        /// The search scope chosen in the first combo.
        /// </summary>
        private enum ApplyToEnum
        {
            EntireDrawing,
            SelectedObjects,
        }

        /// <summary>
        /// Binding item for the scope combo: a localized Name and its ApplyToEnum Value.
        /// </summary>
        private sealed class ApplyTo
        {
            public string Name { get; set; }
            public ApplyToEnum Value { get; set; }
        }
        
        #region Dispose

        /// <summary>
        /// Releases the components container, which owns the tooltip, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion
        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. _cmb_value is placed at a temporary spot and hidden here; the
        /// constructor then moves it onto the text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this._lbl_applyto = new System.Windows.Forms.Label();
            this._cmb_applyto = new System.Windows.Forms.ComboBox();
            this._lbl_objtype = new System.Windows.Forms.Label();
            this._cmb_objtype = new System.Windows.Forms.ComboBox();
            this._lbl_properties = new System.Windows.Forms.Label();
            this._lst_properties = new System.Windows.Forms.ListBox();
            this._lbl_operator = new System.Windows.Forms.Label();
            this._cmb_operator = new System.Windows.Forms.ComboBox();
            this._grp_howtoapply = new System.Windows.Forms.GroupBox();
            this._rdb_exclude = new System.Windows.Forms.RadioButton();
            this._rdb_include = new System.Windows.Forms.RadioButton();
            this._chk_append = new System.Windows.Forms.CheckBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._btnHelp = new System.Windows.Forms.Button();
            this.button_select = new System.Windows.Forms.Button();
            this._lbl_value = new System.Windows.Forms.Label();
            this._txt_value = new System.Windows.Forms.TextBox();
            this._cmb_value = new System.Windows.Forms.ComboBox();
            this._grp_howtoapply.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_ok
            // 
            this.button_ok.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_ok.Location = new System.Drawing.Point(189, 549);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 23);
            this.button_ok.TabIndex = 8;
            this.button_ok.Text = "ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(270, 549);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 23);
            this.button_cancel.TabIndex = 9;
            this.button_cancel.Text = "cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // _lbl_applyto
            // 
            this._lbl_applyto.AutoSize = true;
            this._lbl_applyto.Location = new System.Drawing.Point(29, 7);
            this._lbl_applyto.Name = "_lbl_applyto";
            this._lbl_applyto.Size = new System.Drawing.Size(57, 13);
            this._lbl_applyto.TabIndex = 15;
            this._lbl_applyto.Text = "lbl_applyto";
            // 
            // _cmb_applyto
            // 
            this._cmb_applyto.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmb_applyto.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmb_applyto.FormattingEnabled = true;
            this._cmb_applyto.Location = new System.Drawing.Point(26, 25);
            this._cmb_applyto.Name = "_cmb_applyto";
            this._cmb_applyto.Size = new System.Drawing.Size(284, 21);
            this._cmb_applyto.TabIndex = 0;
            // 
            // _lbl_objtype
            // 
            this._lbl_objtype.AutoSize = true;
            this._lbl_objtype.Location = new System.Drawing.Point(29, 54);
            this._lbl_objtype.Name = "_lbl_objtype";
            this._lbl_objtype.Size = new System.Drawing.Size(57, 13);
            this._lbl_objtype.TabIndex = 17;
            this._lbl_objtype.Text = "lbl_objtype";
            // 
            // _cmb_objtype
            // 
            this._cmb_objtype.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmb_objtype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmb_objtype.FormattingEnabled = true;
            this._cmb_objtype.Location = new System.Drawing.Point(26, 72);
            this._cmb_objtype.Name = "_cmb_objtype";
            this._cmb_objtype.Size = new System.Drawing.Size(319, 21);
            this._cmb_objtype.TabIndex = 2;
            this._cmb_objtype.SelectedValueChanged += new System.EventHandler(this._cmb_objtype_SelectedValueChanged);
            // 
            // _lbl_properties
            // 
            this._lbl_properties.AutoSize = true;
            this._lbl_properties.Location = new System.Drawing.Point(29, 103);
            this._lbl_properties.Name = "_lbl_properties";
            this._lbl_properties.Size = new System.Drawing.Size(69, 13);
            this._lbl_properties.TabIndex = 18;
            this._lbl_properties.Text = "lbl_properties";
            // 
            // _lst_properties
            // 
            this._lst_properties.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lst_properties.FormattingEnabled = true;
            this._lst_properties.Location = new System.Drawing.Point(26, 121);
            this._lst_properties.Name = "_lst_properties";
            this._lst_properties.Size = new System.Drawing.Size(319, 160);
            this._lst_properties.TabIndex = 3;
            this._lst_properties.SelectedIndexChanged += new System.EventHandler(this._lst_properties_SelectedIndexChanged);
            // 
            // _lbl_operator
            // 
            this._lbl_operator.AutoSize = true;
            this._lbl_operator.Location = new System.Drawing.Point(29, 297);
            this._lbl_operator.Name = "_lbl_operator";
            this._lbl_operator.Size = new System.Drawing.Size(62, 13);
            this._lbl_operator.TabIndex = 21;
            this._lbl_operator.Text = "lbl_operator";
            // 
            // _cmb_operator
            // 
            this._cmb_operator.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmb_operator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmb_operator.FormattingEnabled = true;
            this._cmb_operator.Location = new System.Drawing.Point(26, 315);
            this._cmb_operator.Name = "_cmb_operator";
            this._cmb_operator.Size = new System.Drawing.Size(319, 21);
            this._cmb_operator.TabIndex = 4;
            this._cmb_operator.SelectedValueChanged += new System.EventHandler(this._cmb_operator_SelectedValueChanged);
            // 
            // _grp_howtoapply
            // 
            this._grp_howtoapply.Controls.Add(this._rdb_exclude);
            this._grp_howtoapply.Controls.Add(this._rdb_include);
            this._grp_howtoapply.Location = new System.Drawing.Point(26, 401);
            this._grp_howtoapply.Name = "_grp_howtoapply";
            this._grp_howtoapply.Size = new System.Drawing.Size(319, 88);
            this._grp_howtoapply.TabIndex = 22;
            this._grp_howtoapply.TabStop = false;
            this._grp_howtoapply.Text = "grp_howtoapply";
            // 
            // _rdb_exclude
            // 
            this._rdb_exclude.AutoSize = true;
            this._rdb_exclude.Location = new System.Drawing.Point(18, 54);
            this._rdb_exclude.Name = "_rdb_exclude";
            this._rdb_exclude.Size = new System.Drawing.Size(83, 17);
            this._rdb_exclude.TabIndex = 1;
            this._rdb_exclude.TabStop = true;
            this._rdb_exclude.Text = "rdb_exclude";
            this._rdb_exclude.UseVisualStyleBackColor = true;
            // 
            // _rdb_include
            // 
            this._rdb_include.AutoSize = true;
            this._rdb_include.Checked = true;
            this._rdb_include.Location = new System.Drawing.Point(18, 31);
            this._rdb_include.Name = "_rdb_include";
            this._rdb_include.Size = new System.Drawing.Size(80, 17);
            this._rdb_include.TabIndex = 0;
            this._rdb_include.TabStop = true;
            this._rdb_include.Text = "rdb_include";
            this._rdb_include.UseVisualStyleBackColor = true;
            // 
            // _chk_append
            // 
            this._chk_append.AutoSize = true;
            this._chk_append.Location = new System.Drawing.Point(29, 506);
            this._chk_append.Name = "_chk_append";
            this._chk_append.Size = new System.Drawing.Size(86, 17);
            this._chk_append.TabIndex = 6;
            this._chk_append.Text = "chk_append";
            this._chk_append.UseVisualStyleBackColor = true;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnHelp.Image = global::SPDS.NET.Properties.Resources.help_16;
            this._btnHelp.Location = new System.Drawing.Point(26, 548);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(24, 24);
            this._btnHelp.TabIndex = 7;
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(this._btnHelp_Click);
            // 
            // button_select
            // 
            this.button_select.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_select.AutoSize = true;
            this.button_select.Image = global::SPDS.NET.Properties.Resources.select24;
            this.button_select.Location = new System.Drawing.Point(315, 20);
            this.button_select.Name = "button_select";
            this.button_select.Size = new System.Drawing.Size(30, 29);
            this.button_select.TabIndex = 1;
            this.button_select.UseVisualStyleBackColor = true;
            this.button_select.Click += new System.EventHandler(this.button_select_Click);
            // 
            // _lbl_value
            // 
            this._lbl_value.AutoSize = true;
            this._lbl_value.Location = new System.Drawing.Point(29, 350);
            this._lbl_value.Name = "_lbl_value";
            this._lbl_value.Size = new System.Drawing.Size(55, 13);
            this._lbl_value.TabIndex = 23;
            this._lbl_value.Text = "_lbl_value";
            // 
            // _txt_value
            // 
            this._txt_value.Location = new System.Drawing.Point(26, 366);
            this._txt_value.Name = "_txt_value";
            this._txt_value.Size = new System.Drawing.Size(319, 20);
            this._txt_value.TabIndex = 5;
            // 
            // _cmb_value
            // 
            this._cmb_value.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmb_value.FormattingEnabled = true;
            this._cmb_value.Location = new System.Drawing.Point(224, 502);
            this._cmb_value.Name = "_cmb_value";
            this._cmb_value.Size = new System.Drawing.Size(121, 21);
            this._cmb_value.TabIndex = 10;
            this._cmb_value.Visible = false;
            // 
            // SelectSpdsDialog
            // 
            this.AcceptButton = this.button_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(372, 584);
            this.Controls.Add(this._cmb_value);
            this.Controls.Add(this._txt_value);
            this.Controls.Add(this._lbl_value);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this.button_select);
            this.Controls.Add(this._chk_append);
            this.Controls.Add(this._grp_howtoapply);
            this.Controls.Add(this._lbl_operator);
            this.Controls.Add(this._cmb_operator);
            this.Controls.Add(this._lst_properties);
            this.Controls.Add(this._lbl_properties);
            this.Controls.Add(this._lbl_objtype);
            this.Controls.Add(this._cmb_objtype);
            this.Controls.Add(this._lbl_applyto);
            this.Controls.Add(this._cmb_applyto);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SelectSpdsDialog";
            this.Text = "SelectSpdsDialog";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelectSpdsDialog_FormClosed);
            this._grp_howtoapply.ResumeLayout(false);
            this._grp_howtoapply.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Typed entry for the object-type combo; T is the entity class that FindObjects matches.
        /// </summary>
        private sealed class ObjectType<T> : IObjectType where T : BaseEntityClass
        {
            private readonly string _name;
            private readonly string _value;

            public ObjectType()
            {
                // The display name comes from SupportClass for T, and Value is T's class name.
                _name = SupportClass.GetSpdsEntityName<T>();
                _value = typeof(T).Name;
            }

            /// <summary>
            /// Lets the caller supply the caption, which Multiple uses for its localized label.
            /// </summary>
            public ObjectType(string name)
            {
                _name = name;
                _value = typeof(T).Name;
            }

            public string Name => _name;
            public string Value => _value;

            /// <summary>
            /// Multiple is a static field of a generic class, so each closed type
            /// ObjectType&lt;T&gt; has its own. The code always uses the one on
            /// ObjectType&lt;BaseEntityClass&gt; and compares it by reference as a marker meaning
            /// any class. Its caption is read from MainClass.lang once, when that closed type is
            /// first used.
            /// </summary>
            public static ObjectType<BaseEntityClass> Multiple =
                new ObjectType<BaseEntityClass>(MainClass.lang.Common.Multiple);

            /// <summary>
            /// For Multiple this is BaseEntityClass, which no FindObjects case compares as equal,
            /// so only the reference check lets it match.
            /// </summary>
            public Type SpdsObjectType => typeof(T);
        }
    }
}
