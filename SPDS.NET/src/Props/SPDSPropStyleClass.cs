/*
 * Adds a "style" entry to the AutoCAD Properties palette for lightweight polylines and circles
 * that carry this program's extended data, exposed through COM as a dynamic property with a
 * drop-down of style names. IsPropertyEnabled reads the entity's kind from its xdata, fills the
 * shared items array with that kind's style names, and enables the entry only for the kinds it
 * lists. GetNumPropertyValues and GetPropValueName serve that array, and GetPropValueData hands
 * back each entry's position as its value. GetCurrentValueData finds the entity's current style
 * name in items and reports its position. SetCurrentValueData takes a chosen position, applies the
 * matching style object, updates colour, layer and xdata inside a document lock, and then
 * regenerates the entity. Because items is filled only in IsPropertyEnabled, the list and
 * current-value calls depend on it having run for an entity of the same kind.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The class is registered for COM with a fixed GUID and ProgId. The GUID literal here and the
    /// one returned by GetGUID are the same value and have to stay identical.
    /// ClassInterfaceType.None means no automatic class interface is generated, so COM clients
    /// reach the object only through the interfaces it implements, with IDynamicProperty2 as the
    /// default.
    /// </summary>
    [ComVisible(true), Guid("E89BDC6A-DD86-4BAA-A4D6-628164BF8447")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.Style")]
    public class SPDSPropStyleClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Holds the notification sink the host passes to Connect, and is set back to null in
        /// Disconnect. No other member in this class reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Shared state between the enable check, the drop-down members and the current-value
        /// lookup. It is null until IsPropertyEnabled first reaches a typed polyline or circle.
        /// After that it is replaced, never cleared, so for an entity that is neither a polyline
        /// nor a circle it still holds the names from the last typed entity.
        /// </summary>
        private string[] items;

        /// <summary>
        /// Identifies this property to the palette. It returns a freshly constructed Guid from the
        /// same string as the class attribute.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            // This literal must match the Guid attribute on the class; if the two differ, the
            // property's reported identity and its COM registration no longer agree.
            propGUID = new Guid("E89BDC6A-DD86-4BAA-A4D6-628164BF8447");
        }

        /// <summary>
        /// Supplies the label shown in the palette row.
        /// </summary>
        public void GetDisplayName(out string szName)
        {
            // The label comes from the program's language table, so it follows whatever language
            // MainClass.lang currently holds rather than a fixed string.
            szName = MainClass.lang.Props.Style;
        }

        /// <summary>
        /// Reports the kind of value this property holds.
        /// </summary>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED is reported so the palette treats the value as an enumerated choice
            // served by the IDynamicEnumProperty members below (GetNumPropertyValues,
            // GetPropValueName, GetPropValueData), rather than as a plain string or number.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        /// <summary>
        /// The current value's text is not supplied here; the palette shows the entry from
        /// GetPropValueName at the index returned by GetCurrentValueData.
        /// </summary>
        public void GetCurrentValueName(out string szName)
        {
            // A null name leaves the displayed text to the enumerated values.
            szName = null;
        }

        /// <summary>
        /// Decides per selected entity whether the style entry is editable and, as a side effect,
        /// loads the style names into items for that entity's kind. The result is 1 for enabled and
        /// 0 for disabled, following COM boolean convention.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early return and every unhandled entity kind leaves the
            // property greyed out.
            bEnabled = 0;

            // A null object has no entity to inspect, so the method returns with the property
            // disabled.
            if (pUnk == null)
                return;

            // Style lists are fetched per document through MainClass.GetStylesByDoc, so without an
            // active document there is nothing to offer and the property stays disabled.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            // EntityName is the database class name, and it picks the branch. Only AcDbPolyline
            // and AcDbCircle are handled; any other entity leaves bEnabled at 0 and items as it
            // was.
            AcadEntity ent = (AcadEntity)pUnk;
            // The ?. guard makes a null ent compare unequal here, so the branch is skipped.
            if (ent?.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                // Converts the COM ObjectID into a managed ObjectId, so the xdata helpers in
                // XDataClass can work on the database entity directly.
                ObjectId plineId = new ObjectId((IntPtr)pline.ObjectID);
                try
                {
                    // Polyline-based kinds whose style may be switched from the palette. A kind
                    // read from xdata but absent from this array still gets its style names loaded
                    // into items, yet the entry is reported disabled.
                    EntityTypeEnum[] types = new EntityTypeEnum[]
                        {
                        EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc, EntityTypeEnum.AxisLineGrid,
                        EntityTypeEnum.AxisArcGrid, EntityTypeEnum.AllocationRange, EntityTypeEnum.AreaMark,
                        EntityTypeEnum.BoundingForm, EntityTypeEnum.Breaking, EntityTypeEnum.ChainLeader,
                        EntityTypeEnum.ConstructionMarkLine, EntityTypeEnum.CrestedLeader, EntityTypeEnum.DipKey,
                        EntityTypeEnum.EndMarker, EntityTypeEnum.FragmentMark, EntityTypeEnum.LevelMark,
                        EntityTypeEnum.LevelPlanMark, EntityTypeEnum.MultiTextLeader, EntityTypeEnum.NodalLeader,
                        EntityTypeEnum.NodalSecantLeader, EntityTypeEnum.NodeMark, EntityTypeEnum.PositionalLeader,
                        EntityTypeEnum.RevisionMark, EntityTypeEnum.Section, EntityTypeEnum.View,
                        EntityTypeEnum.ViewLabel, EntityTypeEnum.WeldAssembly, EntityTypeEnum.WeldJoint,
                        EntityTypeEnum.WeldLeg
                        };
                    // XDataClass.XDataEntityType returns EntityTypeEnum.None when the polyline
                    // carries no recognised type in its xdata, which leaves plain polylines
                    // disabled and items untouched.
                    EntityTypeEnum type = XDataClass.XDataEntityType(plineId);
                    if (type != EntityTypeEnum.None)
                    {
                        // Style names come from the active document's style collection for exactly
                        // this kind, so an axis line and a weld joint, for example, show different
                        // lists.
                        var list = MainClass.GetStylesByDoc().GetStyleNames(type);
                        // A new array is built on each call, replacing the previous entity's list.
                        // Its length equals the name count, so a kind with no styles yields an
                        // empty array and GetNumPropertyValues then reports 0.
                        items = new string[list.Count];
                        for (int i = 0; i < list.Count; i++)
                            items[i] = list[i];
                        // Membership is tested with the LINQ Contains over the array above. For
                        // example, a type of EntityTypeEnum.Section gives 1, and any type missing
                        // from the array gives 0.
                        bEnabled = types.Contains(type) ? 1 : 0;
                    }
                }
                catch
                {
                    // Any failure while reading xdata or loading names disables the property. If
                    // the failure happens before the new array is assigned, items keeps its
                    // earlier contents.
                    bEnabled = 0;
                    return;
                }
            }
            // This is a separate if rather than an else, but EntityName can match only one of the
            // two strings, so at most one branch runs per call.
            if (ent?.EntityName == "AcDbCircle")
            {
                AcadCircle circle = (AcadCircle)ent;
                ObjectId circleId = new ObjectId((IntPtr)circle.ObjectID);
                try
                {
                    // Circle-based kinds that take a style from the palette; the same rule as the
                    // polyline array applies to anything else found in the xdata.
                    EntityTypeEnum[] types = new EntityTypeEnum[]
                        {
                        EntityTypeEnum.HoleFilling, EntityTypeEnum.PositionalMark
                        };
                    // The circle's xdata type is read the same way as for polylines; None leaves
                    // the property disabled.
                    EntityTypeEnum type = XDataClass.XDataEntityType(circleId);
                    if (type != EntityTypeEnum.None)
                    {
                        var list = MainClass.GetStylesByDoc().GetStyleNames(type);
                        items = new string[list.Count];
                        for (int i = 0; i < list.Count; i++)
                            items[i] = list[i];
                        // The style names have already been copied into items above, so even a
                        // disabled circle kind replaces the previous list.
                        bEnabled = types.Contains(type) ? 1 : 0;
                    }
                }
                catch
                {
                    // A failure in the circle path also ends with the property disabled.
                    bEnabled = 0;
                    return;
                }
            }
        }

        /// <summary>
        /// No description text is supplied for the palette's help area.
        /// </summary>
        public void GetDescription(out string szName)
        {
            // An empty string is returned, not null.
            szName = "";
        }

        /// <summary>
        /// The entry is never marked read-only; whether it can be edited depends only on
        /// IsPropertyEnabled.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // 0 means writable in the COM boolean convention used here.
            bReadonly = 0;
        }

        /// <summary>
        /// Tells the palette how many drop-down entries exist.
        /// </summary>
        public void GetNumPropertyValues(out int numValues)
        {
            // Before any typed entity has been seen items is null, and the ?? fallback reports
            // zero entries instead of throwing.
            numValues = items?.Length ?? 0;
        }

        /// <summary>
        /// Gives the value stored for each drop-down entry.
        /// </summary>
        public void GetPropValueData(int index, ref object valueData)
        {
            // The value is simply the entry's position. Picking the third name therefore passes a
            // boxed 2 to SetCurrentValueData, which unboxes it with (int) and uses it to index a
            // style list.
            valueData = index;
        }

        /// <summary>
        /// Returns the text for entry i, which indexes items directly.
        /// </summary>
        public void GetPropValueName(int i, out string valueName)
        {
            // This relies on i being below the count reported by GetNumPropertyValues; when items
            // is null, the drop-down reports zero entries, so no index is requested.
            valueName = items[i];
        }

        /// <summary>
        /// Every property handled here maps to category 0.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // A single category id is enough because GetCategoryName returns the same name for any
            // id.
            propcat = 0;
        }

        /// <summary>
        /// Names the palette group the entry appears under.
        /// </summary>
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The category name ignores both propcat and lcid and always comes from the current
            // language table, so it follows MainClass.lang rather than the palette's requested
            // locale.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Receives the host's notification sink.
        /// </summary>
        public void Connect(object pSink)
        {
            // The direct cast throws InvalidCastException if the passed object does not implement
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Reports which drop-down entry matches the entity's current style. The entity is read as
        /// each known kind in turn; the first successful read decides, and its Style.Name is looked
        /// up in items. The position found is written to pVarData, so the result is only meaningful
        /// when items was filled for this same entity kind.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Without an active document the method returns and leaves pVarData as the caller
            // supplied it.
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            // The branch is chosen by the database class name, as in IsPropertyEnabled.
            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                // The same COM-to-managed id conversion used in IsPropertyEnabled.
                ObjectId plineId = new ObjectId((IntPtr)pline.ObjectID);
                try
                {
                    // One out variable for each kind tried below; each is filled only by its own
                    // XDataRead call.
                    AxisLineClass axis1;
                    AllocationRangeClass allocRange1;
                    AreaMarkerClass areaMark1;
                    AxisArcClass axisArc1;
                    AxisLineGridClass axisDim1;
                    AxisArcGridClass axisArcDim1;
                    BoundingFormClass boundingForm1;
                    BreakClass breaking1;
                    ChainLeaderClass chainLeader1;
                    ConstructionMarkLineClass cMarkLine1;
                    CrestedLeaderClass crestedLeader1;
                    DeadJointClass deadJoint1;
                    DipKeyClass dipKey1;
                    EndMarkerClass endMark1;
                    FormatClass format1;
                    FragmentMarkClass fragMark1;
                    LevelMarkClass levelMark1;
                    LevelPlanMarkerClass levelPlanMark1;
                    MultiTextLeaderClass mTextLead1;
                    NodalLeaderClass nodalLead1;
                    NodalSecantLeaderClass nodalSecLead1;
                    NodeMarkClass nodeMark1;
                    PositionalLeaderClass posLeader1;
                    RevisionMarkClass revMark1;
                    SectionClass section1;
                    ViewClass view1;
                    ViewLabelClass viewLabel1;
                    WeldAssemblyClass weldAssembly1;
                    WeldJointClass weldJoint1;
                    WeldLegClass weldLeg1;

                    // XDataRead returns true when the polyline's xdata can be read as the
                    // requested class. The reads run in a fixed order and the first true result
                    // ends the search, so this order decides which kind wins if more than one read
                    // could succeed.
                    if (XDataClass.XDataRead(plineId, out axis1))
                    {
                        // Names are compared with string ==, which is ordinal and case-sensitive.
                        // For example, with items ["Main", "Thin", "Bold"] and a current style
                        // named "Thin", pVarData becomes 1; a style named "thin" matches nothing.
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == axis1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        // The method returns once the kind is recognised, whether or not a name
                        // matched. If no name matched, pVarData keeps its incoming value.
                        return;
                    }
                    // The same lookup for allocation ranges: read the object from xdata, then
                    // search items for its Style.Name.
                    if (XDataClass.XDataRead(plineId, out allocRange1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == allocRange1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // The break keeps the first matching position, so if items held ["A", "B",
                    // "B"] and the style were "B", the reported index would be 1.
                    if (XDataClass.XDataRead(plineId, out areaMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == areaMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // Axis arcs are tried after axis lines and the other kinds above, following
                    // the fixed order of this chain.
                    if (XDataClass.XDataRead(plineId, out axisArc1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == axisArc1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // The lookup for the AxisLineGridClass xdata. Its style name is matched
                    // against items exactly like the others.
                    if (XDataClass.XDataRead(plineId, out axisDim1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == axisDim1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // AxisArcGridClass entries resolve the same way; the index written here is
                    // what the palette uses to pick the displayed name.
                    if (XDataClass.XDataRead(plineId, out axisArcDim1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == axisArcDim1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // Bounding forms: the style's Name is the only property compared, so two
                    // different style objects sharing a name cannot be told apart here.
                    if (XDataClass.XDataRead(plineId, out boundingForm1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == boundingForm1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out breaking1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == breaking1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // Chain leaders follow the same pattern; items must already hold the
                    // chain-leader names for the index to point at the right entry.
                    if (XDataClass.XDataRead(plineId, out chainLeader1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == chainLeader1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out cMarkLine1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == cMarkLine1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out crestedLeader1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == crestedLeader1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // DeadJointClass is read here and in SetCurrentValueData. Whether the palette
                    // entry is enabled for such an entity depends on the type array in
                    // IsPropertyEnabled.
                    if (XDataClass.XDataRead(plineId, out deadJoint1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == deadJoint1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out dipKey1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == dipKey1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out endMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == endMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // FormatClass objects are matched by Style.Name like the others, even though
                    // SetCurrentValueData treats this kind differently when the value changes.
                    if (XDataClass.XDataRead(plineId, out format1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == format1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out fragMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == fragMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out levelMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == levelMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out levelPlanMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == levelPlanMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // Multi-text leaders use the same name search, with the same early return
                    // after the kind is recognised.
                    if (XDataClass.XDataRead(plineId, out mTextLead1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == mTextLead1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out nodalLead1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == nodalLead1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out nodalSecLead1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == nodalSecLead1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out nodeMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == nodeMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // Positional leaders on polylines are distinct from positional marks, which
                    // are read from circles further below.
                    if (XDataClass.XDataRead(plineId, out posLeader1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == posLeader1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out revMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == revMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out section1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == section1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // Views and view labels are separate kinds, each with its own style class and
                    // its own list in items.
                    if (XDataClass.XDataRead(plineId, out view1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == view1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out viewLabel1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == viewLabel1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out weldAssembly1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == weldAssembly1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    if (XDataClass.XDataRead(plineId, out weldJoint1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == weldJoint1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // The last polyline kind tried. If none of the reads succeed, control leaves
                    // the try block without touching pVarData.
                    if (XDataClass.XDataRead(plineId, out weldLeg1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == weldLeg1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                }
                catch
                {
                    // Any exception, including one from reading items.Length while items is still
                    // null, clears the value to null so the palette shows no current entry.
                    pVarData = null;
                    return;
                }
            }
            // Circles carry one of two kinds, tried in the order below.
            if (ent.EntityName == "AcDbCircle")
            {
                AcadCircle circle = (AcadCircle)ent;
                ObjectId circleId = new ObjectId((IntPtr)circle.ObjectID);
                // Reads and lookups for circles share the same try/catch shape as the polyline
                // branch.
                try
                {
                    HoleFillingClass holeFill1;
                    PositionalMarkClass posMark1;
                    // Hole fillings are checked first; if the read succeeds, its style name is
                    // searched in items and the method returns.
                    if (XDataClass.XDataRead(circleId, out holeFill1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == holeFill1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                    // Positional marks are checked only when the hole-filling read fails.
                    if (XDataClass.XDataRead(circleId, out posMark1))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == posMark1.Style.Name)
                            {
                                pVarData = i;
                                break;
                            }
                        }
                        return;
                    }
                }
                catch
                {
                    // As in the polyline branch, any failure in the circle path leaves pVarData as
                    // null.
                    pVarData = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Applies the style at the chosen drop-down position to the entity. The entity is read as
        /// each kind in turn, and the first successful read is restyled. The index in varData
        /// selects from that kind's style object list, which therefore has to be in the same order
        /// as the names from GetStyleNames that filled items. Each branch changes the in-memory
        /// object, sets the entity's colour and layer from the new style, writes the xdata back,
        /// and returns; the entity is regenerated afterwards in every case.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // With no object there is nothing to change; this return happens before the try, so no
            // regeneration runs.
            if (pUnk == null)
                return;

            // Only lightweight polylines and circles are handled, chosen by their database class
            // name.
            AcadEntity ent = (AcadEntity)pUnk;
            if (ent?.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                // The id is built before the try so the finally block can regenerate the same
                // entity.
                ObjectId plineId = new ObjectId((IntPtr)pline.ObjectID);
                try
                {
                    // The reads below follow nearly the same order as in GetCurrentValueData,
                    // except that axis arcs are tried second here; the first successful read still
                    // decides the kind.
                    AxisLineClass axis1;
                    AxisArcClass axisArc1;
                    AxisLineGridClass axisDim1;
                    AxisArcGridClass axisArcDim1;
                    AllocationRangeClass allocRange1;
                    AreaMarkerClass areaMark1;
                    BoundingFormClass boundingForm1;
                    BreakClass breaking1;
                    ChainLeaderClass chainLeader1;
                    ConstructionMarkLineClass cMarkLine1;
                    CrestedLeaderClass crestedLeader1;
                    DeadJointClass deadJoint1;
                    DipKeyClass dipKey1;
                    EndMarkerClass endMark1;
                    FormatClass format1;
                    FragmentMarkClass fragMark1;
                    LevelMarkClass levelMark1;
                    LevelPlanMarkerClass levelPlanMark1;
                    MultiTextLeaderClass mTextLead1;
                    NodalLeaderClass nodalLead1;
                    NodalSecantLeaderClass nodalSecLead1;
                    NodeMarkClass nodeMark1;
                    PositionalLeaderClass posLeader1;
                    RevisionMarkClass revMark1;
                    SectionClass section1;
                    ViewClass view1;
                    ViewLabelClass viewLabel1;
                    WeldAssemblyClass weldAssembly1;
                    WeldJointClass weldJoint1;
                    WeldLegClass weldLeg1;

                    // Axis lines: a successful read gives the object that will receive the new
                    // style.
                    if (XDataClass.XDataRead(plineId, out axis1))
                    {
                        // The style objects are fetched from the active document's collection.
                        // Position n here must describe the same style as name n in items. For
                        // example, choosing entry 2 picks styles[2], which is correct only if both
                        // lists put that style third.
                        var styles = MainClass.GetStylesByDoc().GetAxisStyles();
                        // The (int) cast unboxes the position supplied by GetPropValueData. A
                        // value outside the list throws, and the empty catch below swallows it.
                        // ChangeStyle updates only the in-memory object; the drawing entity is
                        // changed in the steps that follow.
                        axis1.ChangeStyle(styles[(int)varData]);
                        // The document is locked for writing because the palette can change the
                        // drawing from outside a running command. The lock is released when the
                        // using block ends, after the transaction has been committed.
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            // An open-close transaction opens objects directly and closes them on
                            // commit. Disposing it without Commit cancels the changes made through
                            // it.
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                // The arguments open the entity for write, refuse erased objects,
                                // and force it open even on a locked layer, so entities on locked
                                // layers are still restyled. The as cast yields null if the id is
                                // not a Polyline.
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    // The colour of the new style is copied onto the polyline
                                    // itself so the drawing reflects the change at once.
                                    poly.Color = axis1.Style.Color;
                                    // The layer is applied through SupportClass.SetLayer using the
                                    // layer name stored in the style.
                                    SupportClass.SetLayer(poly, axis1.Style.LayerName);
                                    // The polyline is returned to read mode before XDataUpdate
                                    // writes the extended data through the id.
                                    poly.DowngradeOpen();
                                }
                                // The changed object is written back into the entity's xdata. This
                                // runs even when the cast above gave null, so the stored style can
                                // change without any colour or layer update.
                                XDataClass.XDataUpdate(plineId, axis1);
                                // Commit keeps the colour, layer and xdata changes made above.
                                tr.Commit();
                            }
                        }
                        // Returning skips the remaining reads, but the finally block below still
                        // regenerates the polyline.
                        return;
                    }
                    // Axis arcs follow the same sequence: change the style in memory, lock, open,
                    // recolour, set the layer, downgrade, write the xdata, then commit.
                    if (XDataClass.XDataRead(plineId, out axisArc1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetAxisStyles();
                        axisArc1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = axisArc1.Style.Color;
                                    SupportClass.SetLayer(poly, axisArc1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, axisArc1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Axis line grids take their list from GetAxisLineGridStyles, and the chosen
                    // position indexes it directly.
                    if (XDataClass.XDataRead(plineId, out axisDim1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetAxisLineGridStyles();
                        axisDim1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = axisDim1.Style.Color;
                                    SupportClass.SetLayer(poly, axisDim1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, axisDim1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Axis arc grids use GetAxisArcGridStyles; the rest of the branch matches the
                    // axis-line steps.
                    if (XDataClass.XDataRead(plineId, out axisArcDim1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetAxisArcGridStyles();
                        axisArcDim1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = axisArcDim1.Style.Color;
                                    SupportClass.SetLayer(poly, axisArcDim1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, axisArcDim1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Allocation ranges index GetAllocationRangeStyles with the same position the
                    // palette supplied.
                    if (XDataClass.XDataRead(plineId, out allocRange1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetAllocationRangeStyles();
                        allocRange1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = allocRange1.Style.Color;
                                    SupportClass.SetLayer(poly, allocRange1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, allocRange1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Area markers: if the chosen index is beyond GetAreaMarkerStyles, the
                    // exception occurs before the document is locked, so nothing in the drawing
                    // changes.
                    if (XDataClass.XDataRead(plineId, out areaMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetAreaMarkerStyles();
                        areaMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = areaMark1.Style.Color;
                                    SupportClass.SetLayer(poly, areaMark1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, areaMark1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Bounding forms follow the shared sequence with GetBoundingFormStyles.
                    if (XDataClass.XDataRead(plineId, out boundingForm1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetBoundingFormStyles();
                        boundingForm1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = boundingForm1.Style.Color;
                                    SupportClass.SetLayer(poly, boundingForm1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, boundingForm1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Breaks use GetBreakStyles; the polyline receives the style's Color and
                    // LayerName.
                    if (XDataClass.XDataRead(plineId, out breaking1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetBreakStyles();
                        breaking1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = breaking1.Style.Color;
                                    SupportClass.SetLayer(poly, breaking1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, breaking1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Chain leaders use GetChainLeaderStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out chainLeader1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetChainLeaderStyles();
                        chainLeader1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = chainLeader1.Style.Color;
                                    SupportClass.SetLayer(poly, chainLeader1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, chainLeader1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Construction mark lines take their styles from GetCLineMarkStyles.
                    if (XDataClass.XDataRead(plineId, out cMarkLine1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetCLineMarkStyles();
                        cMarkLine1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = cMarkLine1.Style.Color;
                                    SupportClass.SetLayer(poly, cMarkLine1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, cMarkLine1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Crested leaders use GetCrestedLeaderStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out crestedLeader1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetCrestedLeaderStyles();
                        crestedLeader1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = crestedLeader1.Style.Color;
                                    SupportClass.SetLayer(poly, crestedLeader1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, crestedLeader1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // DeadJointClass entities are restyled from GetDeadJointStyles with the same
                    // lock, open, recolour and commit steps.
                    if (XDataClass.XDataRead(plineId, out deadJoint1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetDeadJointStyles();
                        deadJoint1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = deadJoint1.Style.Color;
                                    SupportClass.SetLayer(poly, deadJoint1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, deadJoint1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Dip keys use GetDipKeyStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out dipKey1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetDipKeyStyles();
                        dipKey1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = dipKey1.Style.Color;
                                    SupportClass.SetLayer(poly, dipKey1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, dipKey1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // End markers use GetEndMarkerStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out endMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetEndMarkerStyles();
                        endMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = endMark1.Style.Color;
                                    SupportClass.SetLayer(poly, endMark1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, endMark1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // The FormatClass branch works differently from the others.
                    if (XDataClass.XDataRead(plineId, out format1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetFormatStyles();
                        // The style object is assigned straight to the Style property rather than
                        // passed to ChangeStyle.
                        format1.Style = styles[(int)varData];
                        // Only the xdata is rewritten; there is no document lock or transaction
                        // here, and the polyline's colour and layer stay as they were.
                        XDataClass.XDataUpdate(plineId, format1);
                        // The finally block still regenerates the entity after this return.
                        return;
                    }
                    // Fragment marks use GetFragmentStyles and then the usual write sequence.
                    if (XDataClass.XDataRead(plineId, out fragMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetFragmentStyles();
                        fragMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = fragMark1.Style.Color;
                                    SupportClass.SetLayer(poly, fragMark1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, fragMark1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Level marks use GetLevelMarkStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out levelMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetLevelMarkStyles();
                        levelMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = levelMark1.Style.Color;
                                    SupportClass.SetLayer(poly, levelMark1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, levelMark1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Level plan marks use GetLevelPlanMarkStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out levelPlanMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetLevelPlanMarkStyles();
                        levelPlanMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = levelPlanMark1.Style.Color;
                                    SupportClass.SetLayer(poly, levelPlanMark1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, levelPlanMark1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Multi-text leaders use GetMTextLeadStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out mTextLead1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetMTextLeadStyles();
                        mTextLead1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = mTextLead1.Style.Color;
                                    SupportClass.SetLayer(poly, mTextLead1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, mTextLead1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Nodal leaders use GetNodalLeaderStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out nodalLead1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetNodalLeaderStyles();
                        nodalLead1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = nodalLead1.Style.Color;
                                    SupportClass.SetLayer(poly, nodalLead1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, nodalLead1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Nodal secant leaders use GetNodalSecantLeaderStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out nodalSecLead1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetNodalSecantLeaderStyles();
                        nodalSecLead1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = nodalSecLead1.Style.Color;
                                    SupportClass.SetLayer(poly, nodalSecLead1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, nodalSecLead1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Node marks use GetNodeMarkStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out nodeMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetNodeMarkStyles();
                        nodeMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = nodeMark1.Style.Color;
                                    SupportClass.SetLayer(poly, nodeMark1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, nodeMark1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Positional leaders use GetPosLeadStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out posLeader1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetPosLeadStyles();
                        posLeader1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = posLeader1.Style.Color;
                                    SupportClass.SetLayer(poly, posLeader1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, posLeader1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Revision marks use GetRevisionMarkStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out revMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetRevisionMarkStyles();
                        revMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = revMark1.Style.Color;
                                    SupportClass.SetLayer(poly, revMark1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, revMark1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Sections use GetSectionStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out section1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetSectionStyles();
                        section1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = section1.Style.Color;
                                    SupportClass.SetLayer(poly, section1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, section1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Views use GetViewStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out view1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetViewStyles();
                        view1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = view1.Style.Color;
                                    SupportClass.SetLayer(poly, view1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, view1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // View labels use GetViewLabelStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out viewLabel1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetViewLabelStyles();
                        viewLabel1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = viewLabel1.Style.Color;
                                    SupportClass.SetLayer(poly, viewLabel1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, viewLabel1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Weld assemblies use GetWeldAssemblyStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out weldAssembly1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetWeldAssemblyStyles();
                        weldAssembly1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = weldAssembly1.Style.Color;
                                    SupportClass.SetLayer(poly, weldAssembly1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, weldAssembly1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Weld joints use GetWeldJointStyles in the same way.
                    if (XDataClass.XDataRead(plineId, out weldJoint1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetWeldJointStyles();
                        weldJoint1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = weldJoint1.Style.Color;
                                    SupportClass.SetLayer(poly, weldJoint1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, weldJoint1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Weld legs are the last polyline kind tried. If no read succeeds, the try
                    // block ends without changing anything, and only the regeneration below runs.
                    if (XDataClass.XDataRead(plineId, out weldLeg1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetWeldLegStyles();
                        weldLeg1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = plineId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Polyline poly = tr.GetObject(plineId, OpenMode.ForWrite, false, true) as Polyline;
                                if (poly != null)
                                {
                                    poly.Color = weldLeg1.Style.Color;
                                    SupportClass.SetLayer(poly, weldLeg1.Style.LayerName);
                                    poly.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(plineId, weldLeg1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The finally block runs after a successful return, after a swallowed
                    // exception, and when no kind matched, so the polyline is always redrawn once
                    // the try block has been entered.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineId);
                }
            }
            // The circle branch repeats the same pattern, with Circle in place of Polyline.
            if (ent?.EntityName == "AcDbCircle")
            {
                AcadCircle circle = (AcadCircle)ent;
                // The id is created outside the try so the finally block can regenerate this
                // circle.
                ObjectId circleId = new ObjectId((IntPtr)circle.ObjectID);
                try
                {
                    HoleFillingClass holeFill1;
                    PositionalMarkClass posMark1;
                    // Hole fillings are tried first; the chosen index selects from
                    // GetHoleFillingStyles.
                    if (XDataClass.XDataRead(circleId, out holeFill1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetHoleFillingStyles();
                        // An index outside the list throws here, before any lock is taken, and the
                        // empty catch below absorbs it.
                        holeFill1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = circleId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                // The circle is opened for write even on a locked layer; the as
                                // cast yields null if the id is not a Circle, and then only the
                                // xdata is updated.
                                Circle circ = tr.GetObject(circleId, OpenMode.ForWrite, false, true) as Circle;
                                if (circ != null)
                                {
                                    circ.Color = holeFill1.Style.Color;
                                    SupportClass.SetLayer(circ, holeFill1.Style.LayerName);
                                    // The circle is returned to read mode before its xdata is
                                    // rewritten, as in the polyline branches.
                                    circ.DowngradeOpen();
                                }
                                XDataClass.XDataUpdate(circleId, holeFill1);
                                tr.Commit();
                            }
                        }
                        return;
                    }
                    // Positional marks are tried only when the hole-filling read fails, and they
                    // use GetPositionalMarkStyles.
                    if (XDataClass.XDataRead(circleId, out posMark1))
                    {
                        var styles = MainClass.GetStylesByDoc().GetPositionalMarkStyles();
                        // The same unboxed position from GetPropValueData indexes this list.
                        posMark1.ChangeStyle(styles[(int)varData]);
                        using (DocumentLock doc = AcApp.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                        {
                            using (OpenCloseTransaction tr = circleId.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                Circle circ = tr.GetObject(circleId, OpenMode.ForWrite, false, true) as Circle;
                                if (circ != null)
                                {
                                    circ.Color = posMark1.Style.Color;
                                    SupportClass.SetLayer(circ, posMark1.Style.LayerName);
                                    circ.DowngradeOpen();
                                }
                                // The updated positional-mark object is written back into the
                                // circle's xdata before the commit.
                                XDataClass.XDataUpdate(circleId, posMark1);
                                tr.Commit();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The circle is regenerated in every outcome of the try block, so colour and
                    // layer changes show without a manual regeneration.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(circleId);
                }
            }
        }

        /// <summary>
        /// Ends the connection set up by Connect.
        /// </summary>
        public void Disconnect()
        {
            // Clearing the field drops the reference to the host's sink.
            m_pSink = null;
        }
    }
}
