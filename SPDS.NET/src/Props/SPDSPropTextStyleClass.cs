/*
 * Adds a text-style dropdown to the AutoCAD Properties palette for polylines and circles that
 * carry SPDS extended data. IsPropertyEnabled decides whether the selected entity qualifies and
 * fills the shared items array with the active document's text style names. GetNumPropertyValues
 * and GetPropValueName show that array as the list. GetCurrentValueData finds the entity's stored
 * style name in it and returns its index. SetCurrentValueData takes a chosen index, looks up that
 * style's handle and writes it into the entity's extended data, then regenerates the entity.
 * Polylines are tried against a fixed sequence of entity data classes; circles are tried only as
 * positional marks.
 */
using System;
using SPDS.NET;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.ToolPalette;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;


namespace SPDS.NET.Props
{
    /// <summary>
    /// The COM attributes let the palette create this class; the Guid here must stay equal to the
    /// one GetGUID returns.
    /// </summary>
    [Guid("6B2E9208-8295-4DA9-9E5E-84BA233941FB")]
    [ProgId("SPDS.Property.TextStyle")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropTextStyleClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// The palette's notification sink is stored by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Text style names of the active document, rebuilt on each IsPropertyEnabled call. The
        /// positions in this array are the values passed to and from the palette, so
        /// GetNumPropertyValues, GetPropValueName and GetCurrentValueData all depend on it having
        /// been filled there first.
        /// </summary>
        private string[] items;

        /// <summary>
        ///     Идентификатор свойства
        /// </summary>
        /// <param name="propGUID"></param>
        public void GetGUID(out Guid propGUID)
        {
            // This is the same GUID as the class attribute, so the property and its COM class
            // share one identity.
            propGUID = new Guid("6B2E9208-8295-4DA9-9E5E-84BA233941FB");
        }

        /// <summary>
        ///     Отображаемое имя свойства
        /// </summary>
        /// <param name="szName"></param>
        public void GetDisplayName(out string szName)
        {
            // The label comes from the localized resource set in MainClass.lang, so it follows the
            // plugin's language.
            szName = MainClass.lang.Props.TextStyle;
        }

        /// <summary>
        ///     Тип значения свойства
        /// </summary>
        /// <param name="varType">Enumerated typ</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED is reported as the value type. The data actually exchanged is an int
            // index into items, not the style name.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        /// <summary>
        ///     Разрешения редактирования свойства
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // The property starts disabled, so every early return below leaves it hidden or
            // disabled for this entity.
            bEnabled = 0;
            if (pUnk == null)
                return;
            // Without an active document there is no style table to list, so the method stops
            // before touching items.
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var ac = (AcadEntity)pUnk;

            // The style list is refreshed before the entity type is checked, so items is replaced
            // even when the entity turns out not to qualify. A later SetCurrentValueData re-reads
            // the list itself, and the indexes only line up if the style table hasn't changed in
            // between.
            var st = SupportClass.GetActiveDocumentTextStyles();
            items = new string[st.Count];
            for (var i = 0; i < st.Count; i++)
                items[i] = st[i];

            // Most SPDS objects are stored as lightweight polylines, so a polyline qualifies only
            // when its extended data marks it as one of the types below.
            if (ac.EntityName == "AcDbPolyline")
            {
                var obj = (AcadLWPolyline)ac;
                // The COM ObjectID value is wrapped in an IntPtr to build the managed ObjectId
                // that XDataClass works with.
                var obj_id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(obj.ObjectID));
                // These are the polyline types that get this property. Each one has a matching
                // read block in GetCurrentValueData and a write block in SetCurrentValueData, so a
                // type added here also needs blocks in both.
                var enabledTypes = new EntityTypeEnum[] {
                    SPDS.NET.EntityTypeEnum.AxisLine,
                    SPDS.NET.EntityTypeEnum.AreaMark,
                    SPDS.NET.EntityTypeEnum.AxisArc,
                    SPDS.NET.EntityTypeEnum.AxisLineGrid,
                    SPDS.NET.EntityTypeEnum.AxisArcGrid,
                    SPDS.NET.EntityTypeEnum.ChainLeader,
                    SPDS.NET.EntityTypeEnum.ConstructionMarkLine,
                    SPDS.NET.EntityTypeEnum.LevelPlanMark,
                    SPDS.NET.EntityTypeEnum.CrestedLeader,
                    SPDS.NET.EntityTypeEnum.DeadJoint,
                    SPDS.NET.EntityTypeEnum.DipKey,
                    SPDS.NET.EntityTypeEnum.LevelMark,
                    SPDS.NET.EntityTypeEnum.MultiTextLeader,
                    SPDS.NET.EntityTypeEnum.NodalLeader,
                    SPDS.NET.EntityTypeEnum.NodalSecantLeader,
                    SPDS.NET.EntityTypeEnum.NodeMark,
                    SPDS.NET.EntityTypeEnum.PositionalLeader,
                    SPDS.NET.EntityTypeEnum.RevisionMark,
                    SPDS.NET.EntityTypeEnum.Section,
                    SPDS.NET.EntityTypeEnum.View,
                    SPDS.NET.EntityTypeEnum.ViewLabel,
                    SPDS.NET.EntityTypeEnum.FragmentMark
                };
                // The property is enabled (1) when the entity carries extended data of any listed
                // type; otherwise it is 0.
                bEnabled = SPDS.NET.XDataClass.IsEntHasAnyXData(obj_id, enabledTypes) ? 1 : 0;
                return;
            }
            // A circle qualifies only as a positional mark. Entity types other than polyline and
            // circle fall through with bEnabled still 0.
            if (ac.EntityName == "AcDbCircle")
            {
                var obj = (AcadCircle)ac;
                // A failure while building the id or reading extended data leaves the property
                // disabled instead of letting the palette see an exception.
                try
                {
                    var obj_id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(obj.ObjectID));
                    bEnabled = SPDS.NET.XDataClass.IsEntHasAnyXData(obj_id, new SPDS.NET.EntityTypeEnum[] {SPDS.NET.EntityTypeEnum.PositionalMark}) ? 1 : 0;
                }
                catch { bEnabled = 0; }
                return;
            }
        }

        /// <summary>
        ///     Описание свойства
        /// </summary>
        /// <param name="szName"></param>
        public void GetDescription(out string szName)
        {
            // An empty description is returned, so the palette shows no help text for this
            // property.
            szName = "";
        }

        /// <summary>
        ///     Флаг только чтения
        /// </summary>
        /// <param name="bReadonly"></param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // The property is always reported as editable once it is enabled.
            bReadonly = 0;
        }

        /// <summary>
        ///     Текущее значение свойства
        /// </summary>
        /// <param name="szName"></param>
        public void GetCurrentValueName(out string szName)
        {
            // No display name is supplied here; the current value reaches the palette only as an
            // index through GetCurrentValueData.
            szName = null;
        }

        /// <summary>
        ///     Количество возможных значений (для списков)
        /// </summary>
        public void GetNumPropertyValues(out int numValues)
        {
            // This gives 0 while items has not yet been filled by IsPropertyEnabled, so the list
            // is empty instead of failing.
            numValues = items?.Length ?? 0;
        }

        /// <summary>
        ///     Позиция в наборе значений
        /// </summary>
        public void GetPropValueData(int i, ref object valueData)
        {
            // The data for each list entry is its own index. SetCurrentValueData receives this
            // boxed int back and casts it with (int)varData. For example, picking the third entry
            // sends 2.
            valueData = i;
        }

        /// <summary>
        ///     Возвращает имя указанного в i значения в списке возможных элементов
        /// </summary>
        public void GetPropValueName(int i, out string valueName)
        {
            // There is no bounds check, so i must be between 0 and items.Length - 1, as
            // GetNumPropertyValues reports.
            valueName = items[i];
        }

        /// <summary>
        ///     Категория свойства
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, so this property always shares one palette
            // category.
            propcat = 0;
        }

        /// <summary>
        /// The category name is the plugin's own name from the localized resources, whatever
        /// propcat or lcid is asked for.
        /// </summary>
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Получает указатель для подключения к сборщику событий property palette
        /// </summary>
        /// <param name="pSink"></param>
        public void Connect(object pSink)
        {
            // The cast requires the sink to implement IDynamicPropertyNotify2; any other object
            // makes the cast throw.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        ///     Текущее значение свойства
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // With no active document, pVarData is left as the caller passed it.
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var ac = (AcadEntity)pUnk;
            // For a polyline, each entity data class is tried in the fixed order below. The first
            // class whose extended data reads successfully and whose TextStyle appears in items
            // sets the index and returns. If a read succeeds but the style name isn't listed, the
            // search goes on to the next class.
            if (ac.EntityName == "AcDbPolyline")
            {
                var obj = (AcadLWPolyline)ac;
                var obj_id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(obj.ObjectID));
                // Any exception in the lookup, including items not yet being filled, is caught and
                // reported as a null value.
                try
                {
                    {
                        AxisLineClass data;
                        // XDataRead returns false when the entity doesn't carry axis line data,
                        // which sends the search on to the next class.
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            // String == compares ordinally and is case-sensitive, so a stored name
                            // must match a listed style exactly. For example, with items
                            // {"Standard", "Annotative"} and a stored TextStyle of "Annotative",
                            // pVarData becomes 1.
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        AreaMarkerClass data;
                        // Area marker data is read the same way. A successful read with an
                        // unlisted style still continues to the next class.
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        AxisArcClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        AxisLineGridClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        AxisArcGridClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        ChainLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        ConstructionMarkLineClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        // Crested leader data comes before dead joint in this order, so when an
                        // entity could match several classes, the earlier block decides the shown
                        // index.
                        CrestedLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        DeadJointClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        DipKeyClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        LevelMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        // Level plan marker data is checked after level mark here, while the
                        // enabledTypes list names them in another order. The order only matters
                        // here, in GetCurrentValueData.
                        LevelPlanMarkerClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        MultiTextLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        NodalLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        NodalSecantLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        NodeMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        PositionalLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        // The class is qualified with the Entities namespace here.
                        Entities.RevisionMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        SectionClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        ViewClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        ViewLabelClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                    {
                        // Fragment mark is the last polyline class tried. After it, control
                        // reaches the return below.
                        FragmentMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                }
                catch { pVarData = null; }
                // When no class matched, pVarData is left unchanged and the palette keeps whatever
                // value it passed in.
                return;
            }
            
            // A circle is looked up only as a positional mark, by the same name-to-index search.
            if (ac.EntityName == "AcDbCircle")
            {
                var obj = (AcadCircle)ac;
                // Unlike IsPropertyEnabled, the id is built outside the try, so an exception here
                // is not caught by the handler below.
                var obj_id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(obj.ObjectID));
                try
                {
                    {
                        PositionalMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            for (var i = 0; i < items.Length; i++)
                                if (items[i] == data.TextStyle)
                                {
                                    pVarData = i;
                                    return;
                                }
                        }
                    }
                }
                catch { pVarData = null; }
                // The method returns here with pVarData unchanged when the positional mark read
                // fails or its style isn't listed. Other entity types fall through untouched.
                return;
            }
        }

        /// <summary>
        ///     Запись значения
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // A null entity is ignored, so the palette's request has no effect.
            if (pUnk == null)
                return;
            var ac = (AcadEntity)pUnk;
            // The style list is read again here instead of using items. The palette's index
            // selects a name from this fresh list, so it only matches the entry the user saw if
            // the styles haven't changed since IsPropertyEnabled.
            var st = SupportClass.GetActiveDocumentTextStyles();
            // GetTextStylesHandle fills this through ref with the handle of the chosen style name.
            long handle = 0;
            // For a polyline, only the first class whose extended data reads successfully is
            // updated, and the method returns straight after. Unlike GetCurrentValueData, the
            // later classes are never tried, even when the handle lookup fails.
            if (ac.EntityName == "AcDbPolyline")
            {
                var obj = (AcadLWPolyline)ac;
                var obj_id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(obj.ObjectID));
                try
                {
                    {
                        AxisLineClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            // varData must be a boxed int. An index outside st throws, and the
                            // catch below swallows the exception, so nothing is written.
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                // The new handle is kept only after XDataUpdate writes the changed
                                // object back to the entity's extended data.
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        AreaMarkerClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                // An area marker has two text blocks, and both get the same style
                                // so they stay consistent.
                                data.TextProp1.StyleHandle = handle;
                                data.TextProp2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        AxisArcClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        AxisLineGridClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        AxisArcGridClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        ChainLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        ConstructionMarkLineClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        CrestedLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        DeadJointClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                // For a dead joint, only the first text properties block is
                                // updated.
                                data.TextProps1.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        DipKeyClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        LevelMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                // A level mark's two text parts both take the new style.
                                data.TextProp1.StyleHandle = handle;
                                data.TextProp2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        LevelPlanMarkerClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                // A level plan marker has a single text property, named TextProp.
                                data.TextProp.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        MultiTextLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        NodalLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProp1.StyleHandle = handle;
                                data.TextProp2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        NodalSecantLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProp1.StyleHandle = handle;
                                data.TextProp2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        NodeMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProp1.StyleHandle = handle;
                                data.TextProp2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        PositionalLeaderClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps.StyleHandle = handle;
                                // A positional leader keeps its second block in TextProps2, and it
                                // is updated together with TextProps.
                                data.TextProps2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        Entities.RevisionMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                // A revision mark's note text gets the same style as its main
                                // text.
                                data.TextProp.StyleHandle = handle;
                                data.NoteProp.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        SectionClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                // Sections, views and view labels each carry two text property
                                // blocks, and this setter updates both.
                                data.TextProps1.StyleHandle = handle;
                                data.TextProps2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        ViewClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps1.StyleHandle = handle;
                                data.TextProps2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        ViewLabelClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                data.TextProps1.StyleHandle = handle;
                                data.TextProps2.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                            return;
                        }
                    }
                    {
                        FragmentMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            // A fragment mark stores the style by name instead of by handle, so no
                            // handle lookup is needed here. This block also has no inner return
                            // and reaches the end of the try.
                            data.TextStyle = st[(int)varData];
                            XDataClass.XDataUpdate(obj_id, data);
                        }
                    }
                }
                catch { }
                finally { Utils.RegenEntity(obj_id); }
                return;
            }
            // For a circle, the style is written only if the entity carries positional mark data
            // and the chosen name resolves to a handle.
            if (ac.EntityName == "AcDbCircle")
            {
                var obj = (AcadCircle)ac;
                var obj_id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(obj.ObjectID));
                try
                {
                    {
                        PositionalMarkClass data;
                        if (XDataClass.XDataRead(obj_id, out data))
                        {
                            if (SupportClass.GetTextStylesHandle(st[(int)varData], ref handle))
                            {
                                // The positional mark's single text property takes the new handle
                                // before XDataUpdate saves it.
                                data.TextProp.StyleHandle = handle;
                                XDataClass.XDataUpdate(obj_id, data);
                            }
                        }
                    }
                }
                catch { return; }
                finally { Utils.RegenEntity(obj_id); }
            }
        }

        /// <summary>
        ///     Закрытие интерфейса
        /// </summary>
        public void Disconnect()
        {
            // Dropping the sink ends the link Connect set up with the palette.
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// These explicit implementations forward to the public methods above. The interface
        /// members not listed here are met directly by the public methods with matching signatures.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);

        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

        #endregion

        #region IDynamicEnumProperty Members

        /// <summary>
        /// The list calls use the same index-based methods, so names and data stay paired by
        /// position in items.
        /// </summary>
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName) => GetPropValueName(index, out valueName);

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData) => GetPropValueData(index, ref varData);

        #endregion

        #region ICategorizeProperties Members

        /// <summary>
        /// Category naming forwards to the public method, which ignores propcat and lcid.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);

        #endregion
    }
}
