/*
 * Stores drawing styles in the Named Objects Dictionary of an AutoCAD drawing and reads them back,
 * with one Xrecord per style type and one '|'-separated text entry per style. ReadAllStyles walks
 * the type-to-key map and creates an instance of the mapped type for every text entry. It keeps
 * those that report Correct and marks as default any whose ID appears in the separate
 * default-styles record. WriteStyle and DeleteStyle rebuild a type's record entry by entry,
 * replacing or dropping the entries whose parsed ID matches the given style, and WriteDefStyles
 * rewrites the default-styles record the same way. Every method works inside the caller's
 * transaction, and the writing methods open the dictionary for write.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Styles;

namespace SPDS.NET
{
    public class StylesClass
    {
        #region CacheIDs
        /// <summary>
        /// Each key names one Named Objects Dictionary entry holding every saved style of one type.
        /// Changing a value makes ReadAllStyles stop finding styles already saved under the old
        /// key.
        /// </summary>
        internal static string XDataKeyAxis = "spds.net.axisstyle";
        internal static string XDataKeyAxisLineGrid = "spds.net.axislinegridstyle";
        internal static string XDataKeyAxisArcGrid = "spds.net.axisarcgridstyle";
        internal static string XDataKeyPosLead = "spds.net.posleadstyle";
        internal static string XDataMTextLead = "spds.net.mtextstyle";
        internal static string XDataConstructionMark = "spds.net.constructionmark";
        internal static string XDataNodalLeader = "spds.net.nodalleader";
        internal static string XDataCrestedLeader = "spds.net.crestedleader";
        internal static string XDataChainLeader = "spds.net.chainleader";
        internal static string XDataNodalSecantLeader = "spds.net.nodalsecantleader";
        internal static string XDataLevelMark = "spds.net.levelmark";
        internal static string XDataLevelPlanMark = "spds.net.levelplanmark";
        internal static string XDataNodeMark = "spds.net.nodemark";
        internal static string XDataDipKey = "spds.net.dipkey";
        internal static string XDataHoleFilling = "spds.net.holefilling";
        internal static string XDataSection = "spds.net.section";
        internal static string XDataView = "spds.net.view";
        internal static string XDataViewLable = "spds.net.viewlable";
        internal static string XDataBoundingForm = "spds.net.boundingform";
        internal static string XDataFormat = "spds.net.format";
        internal static string XDataBasicInscription = "spds.net.basicinscription";
        internal static string XDataTechNotes = "spds.net.technotes";
        internal static string XDataWeldJoint = "spds.net.weldjoint";
        internal static string XDataWeldLeg = "spds.net.weldleg";
        internal static string XDataWeldAssembly = "spds.net.weldassembly";
        internal static string XDataDeadJoint = "spds.net.deadjoint";
        internal static string XDataBreak = "spds.net.break";
        internal static string XDataFragment = "spds.net.fragment";
        internal static string XDataAreaMarker = "spds.net.areamarker";
        internal static string XDataPositionalMark = "spds.net.posmark";
        internal static string XDataAllocationRange = "spds.net.allocationrange";
        internal static string XDataRevisionMark = "spds.net.revisionmark";
        internal static string XDataEndMarker = "spds.net.endmarker";
        /// <summary>
        /// This key is not in the type map, so only the dedicated default-styles code reads or
        /// writes it, and ReadAllStyles never tries to build a style from it.
        /// </summary>
        internal static string XDataDefStyles = "spds.net.defstyles";
        #endregion

        /// <summary>
        /// Список типов стилей и их ID
        /// </summary>
        private static Dictionary<Type, string> _xdataKeys =
            new Dictionary<Type, string>
        {
            { typeof(AxisStyleClass), XDataKeyAxis },
            { typeof(AxisLineGridStyleClass), XDataKeyAxisLineGrid },
            { typeof(AxisArcGridStyleClass), XDataKeyAxisArcGrid },
            { typeof(PositionalLeaderStyleClass), XDataKeyPosLead },
            { typeof(MultiTextLeaderStyleClass), XDataMTextLead },
            { typeof(ConstructionLineMarkStyleClass), XDataConstructionMark },
            { typeof(NodalLeaderStyleClass), XDataNodalLeader },
            { typeof(CrestedLeaderStyleClass), XDataCrestedLeader },
            { typeof(ChainLeaderStyleClass), XDataChainLeader },
            { typeof(NodalSecantLeaderStyleClass), XDataNodalSecantLeader },
            { typeof(LevelMarkStyleClass), XDataLevelMark },
            { typeof(LevelPlanMarkStyleClass), XDataLevelPlanMark },
            { typeof(NodeMarkStyleClass), XDataNodeMark },
            { typeof(DipKeyStyleClass), XDataDipKey },
            { typeof(HoleFillingStyleClass), XDataHoleFilling },
            { typeof(SectionStyleClass), XDataSection },
            { typeof(ViewStyleClass), XDataView },
            { typeof(ViewLabelStyleClass), XDataViewLable },
            { typeof(BoundingFormStyleClass), XDataBoundingForm },
            { typeof(FormatStyleClass), XDataFormat },
            { typeof(BasicInscriptionStyleClass), XDataBasicInscription },
            { typeof(TechnicalNotesStyleClass), XDataTechNotes },
            { typeof(WeldJointStyleClass), XDataWeldJoint },
            { typeof(WeldLegStyleClass), XDataWeldLeg },
            { typeof(WeldAssemblyStyleClass), XDataWeldAssembly },
            { typeof(DeadJointStyleClass), XDataDeadJoint },
            { typeof(BreakStyleClass), XDataBreak },
            { typeof(FragmentMarkStyleClass), XDataFragment },
            { typeof(AreaMarkerStyleClass), XDataAreaMarker },
            { typeof(PositionalMarkStyleClass), XDataPositionalMark },
            { typeof(AllocationRangeStyleClass), XDataAllocationRange },
            { typeof(RevisionMarkStyleClass), XDataRevisionMark },
            { typeof(EndMarkerStyleClass), XDataEndMarker }
        };
        /// <summary>
        /// Поиск и чтение всех стилей в чертеже
        /// </summary>
        /// <param name="db">База данных</param>
        /// <param name="trans">Транзакция</param>
        public StyleCollectionClass ReadAllStyles(Database db, Transaction trans)
        {
            // Styles are gathered type by type in map order, and a type with no record in the
            // drawing simply contributes nothing.
            StyleCollectionClass styles = new StyleCollectionClass();
            // Each pass handles one mapped style type and its dictionary key.
            foreach (KeyValuePair<Type, string> p in _xdataKeys)
            {
                // The dictionary and the default-ID list are fetched again on every pass, so each
                // type is checked against the same default record.
                DBDictionary nod =
                    (DBDictionary)trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);

                // Default IDs come from a text entry such as "defstyles|12|34", which yields 12
                // and 34. The list stays empty when the record or that entry is absent.
                List<long> defstyles = new List<long>();
                if (nod.Contains(XDataDefStyles))
                {
                    ObjectId xrecordIdDef = nod.GetAt(XDataDefStyles);
                    using (Xrecord xRecord =
                        trans.GetObject(xrecordIdDef, OpenMode.ForRead) as Xrecord)
                    {
                        using (ResultBuffer rb = xRecord?.Data)
                        {
                            if (rb != null)
                            {
                                // Only the first text entry starting with "defstyles" is used, and
                                // a non-numeric field after the marker makes Convert.ToInt64
                                // throw.
                                TypedValue str = rb.Cast<TypedValue>()
                                    .FirstOrDefault(t => t.TypeCode == (int)DxfCode.Text &&
                                    t.Value.ToString().StartsWith("defstyles", StringComparison.Ordinal));
                                // A result equal to default(TypedValue) means FirstOrDefault found
                                // no matching entry.
                                if (str != default(TypedValue))
                                {
                                    string[] def = str.Value.ToString().Split('|');
                                    // The loop starts at 1 because index 0 is the "defstyles"
                                    // marker itself.
                                    for (int j = 1; j < def.Length; j++)
                                        defstyles.Add(
                                          Convert.ToInt64(def[j], CultureInfo.InvariantCulture));
                                }
                            }
                        }
                    }
                }

                // This is the type's own record, where each text entry is one serialized style and
                // other value types are ignored here.
                if (nod.Contains(p.Value))
                {
                    ObjectId xrecordId = nod.GetAt(p.Value);
                    using (Xrecord xRecord =
                        trans.GetObject(xrecordId, OpenMode.ForRead) as Xrecord)
                    {
                        using (ResultBuffer rb = xRecord?.Data)
                        {
                            if (rb != null)
                            {
                                foreach (TypedValue t in
                                    rb.Cast<TypedValue>()
                                    .Where(t => t.TypeCode == (int)DxfCode.Text))
                                {
                                    // The mapped type needs a public parameterless constructor.
                                    // The new instance is then filled from the '|'-split fields by
                                    // Init.
                                    BaseStyleClass style = (BaseStyleClass)Activator.CreateInstance(p.Key);
                                    style.Init(t.Value.ToString().Split('|'));
                                    // An entry that Init leaves not Correct is dropped silently,
                                    // so a malformed entry loses only that style and not the rest
                                    // of the record.
                                    if (style.Correct)
                                    {
                                        styles.Items.Add(style);
                                        // A style whose ID is in the default list is both added to
                                        // Items and passed to SetDefault.
                                        if (defstyles.Contains(style.ID))
                                        {
                                            styles.SetDefault(style);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return styles;
        }
        /// <summary>
        /// Запись стиля
        /// </summary>
        /// <param name="db">База данных</param>
        /// <param name="trans">Транзакция</param>
        /// <param name="style">Запись</param>
        public void WriteStyle<T>(Database db, Transaction trans, T style, bool def = false)
            where T : BaseStyleClass
        {
            // xRecord stays null when the type has no record yet, and the null check further down
            // then creates a fresh one.
            Xrecord xRecord = null;
            ResultBuffer resultBuffer;
            ResultBuffer resultBufferNew = new ResultBuffer();

            bool edit = false;

            // The lookup uses the exact runtime type, so a type missing from the map throws
            // KeyNotFoundException before anything is written.
            string styleId = _xdataKeys[style.GetType()];

            DBDictionary nod =
                (DBDictionary)trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
            // For an existing record, every entry is copied into resultBufferNew, and the new
            // serialization is swapped in where the ID matches.
            if (nod.Contains(styleId))
            {
                ObjectId xrecordId = nod.GetAt(styleId);
                xRecord = trans.GetObject(xrecordId, OpenMode.ForWrite) as Xrecord;
                resultBuffer = xRecord?.Data;
                if (resultBuffer != null)
                {
                    ResultBufferEnumerator rbe = resultBuffer.GetEnumerator();
                    while (rbe.MoveNext())
                    {
                        TypedValue tv = rbe.Current;
                        if (tv.TypeCode == (int)DxfCode.Text)
                        {
                            string val = tv.Value.ToString();
                            string[] datas = val.Split('|');
                            // Only text entries with at least three '|' fields count as serialized
                            // styles. Shorter text and non-text values pass through unchanged.
                            if (datas.Length > 2)
                            {
                                // The ID is the second field without its first two characters, so
                                // a second field whose text after two leading characters is 42
                                // gives ID 42. A second field shorter than two characters makes
                                // Substring throw, and non-digits make Convert.ToInt64 throw.
                                long id = Convert.ToInt64(
                                  datas[1].Substring(2, datas[1].Length - 2), CultureInfo.InvariantCulture);
                                if (id == style.ID)
                                {
                                    // Every entry carrying this ID is replaced, so duplicates of
                                    // one ID all end up with the same new text.
                                    resultBufferNew.Add(new TypedValue((int)DxfCode.Text, style.XDataString()));
                                    edit = true;
                                }
                                else
                                {
                                    resultBufferNew.Add(tv);
                                }
                            }
                            else
                            {
                                resultBufferNew.Add(tv);
                            }
                        }
                        else
                        {
                            resultBufferNew.Add(tv);
                        }
                    }
                }
                // When no entry matched, the style is new for this type and is appended after all
                // existing entries.
                if (!edit)
                {
                    TypedValue tv = new TypedValue((int)DxfCode.Text, style.XDataString());
                    resultBufferNew.Add(tv);
                }
                // The old buffer is released, and resultBufferNew is set to null so the final
                // cleanup does not dispose the buffer now held in resultBuffer.
                resultBuffer?.Dispose();
                resultBuffer = resultBufferNew;
                resultBufferNew = null;
                xRecord?.Dispose();
                // A new Xrecord receives the rebuilt data, and SetAt below puts it in the
                // dictionary under the same key.
                xRecord = new Xrecord();
            }
            else
            {
                // The first style of this type starts a record holding just its own entry.
                TypedValue tv = new TypedValue((int)DxfCode.Text, style.XDataString());
                resultBuffer = new ResultBuffer { tv };
            }
            if (xRecord == null)
            {
                xRecord = new Xrecord();
            }
            xRecord.Data = resultBuffer;
            // SetAt stores the record under the type key. AddNewlyCreatedDBObject then registers
            // it with the transaction so it commits or rolls back together with the other changes.
            nod.SetAt(styleId, xRecord);
            trans.AddNewlyCreatedDBObject(xRecord, true);
            xRecord?.Dispose();
            resultBuffer?.Dispose();
            resultBufferNew?.Dispose();
        }
        /// <summary>
        /// Запись стилей по умолчанию
        /// </summary>
        /// <param name="db">База данных</param>
        /// <param name="trans">Транзакция</param>
        /// <param name="styles">Стили</param>
        public void WriteDefStyles(Database db, Transaction trans, List<BaseStyleClass> styles)
        {
            Xrecord xRecord = null;
            ResultBuffer resultBuffer;
            ResultBuffer resultBufferNew = new ResultBuffer();

            bool edit = false;

            // All default style IDs, whatever their type, share this single record.
            string styleId = XDataDefStyles;

            DBDictionary nod =
                (DBDictionary)trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);

            // The default list is serialized here, so IDs 5 and 9 give "defstyles|5|9". An empty
            // list gives just "defstyles", which ReadAllStyles reads as no defaults.
            List<string> strings = new List<string> { "defstyles" };
            strings.AddRange(styles.Select(i => i.ID.ToString(CultureInfo.InvariantCulture)));
            string defstyles = string.Join("|", strings);

            // This is the same rebuild as in WriteStyle, but an entry matches when its first field
            // is exactly "defstyles" rather than when its ID matches.
            if (nod.Contains(styleId))
            {
                ObjectId xrecordId = nod.GetAt(styleId);
                xRecord = trans.GetObject(xrecordId, OpenMode.ForWrite) as Xrecord;
                resultBuffer = xRecord?.Data;
                if (resultBuffer != null)
                {
                    ResultBufferEnumerator rbe = resultBuffer.GetEnumerator();
                    while (rbe.MoveNext())
                    {
                        TypedValue tv = rbe.Current;
                        if (tv.TypeCode == (int)DxfCode.Text)
                        {
                            string val = tv.Value.ToString();
                            string[] datas = val.Split('|');
                            if (datas.Length > 0)
                            {
                                // The comparison is ordinal and on the whole first field, so an
                                // entry such as "defstyles2|…" is kept unchanged.
                                if (string.Equals(datas[0], "defstyles", StringComparison.Ordinal))
                                {
                                    // Every entry headed "defstyles" is overwritten with the same
                                    // list, and ReadAllStyles only reads the first of them.
                                    resultBufferNew.Add(new TypedValue((int)DxfCode.Text, defstyles));
                                    edit = true;
                                }
                                else
                                {
                                    resultBufferNew.Add(tv);
                                }
                            }
                            else
                            {
                                resultBufferNew.Add(tv);
                            }
                        }
                        else
                        {
                            resultBufferNew.Add(tv);
                        }
                    }
                }
                // When no default entry existed, the list is appended so the record ends up with
                // exactly one.
                if (!edit)
                {
                    TypedValue tv = new TypedValue((int)DxfCode.Text, defstyles);
                    resultBufferNew.Add(tv);
                }
                resultBuffer?.Dispose();
                resultBuffer = resultBufferNew;
                resultBufferNew = null;
                xRecord?.Dispose();
                xRecord = new Xrecord();
            }
            else
            {
                TypedValue tv = new TypedValue((int)DxfCode.Text, defstyles);
                resultBuffer = new ResultBuffer { tv };
            }
            if (xRecord == null)
            {
                xRecord = new Xrecord();
            }
            xRecord.Data = resultBuffer;
            // SetAt puts the rebuilt record under the fixed defaults key, and the transaction
            // registration below ties it to the caller's commit.
            nod.SetAt(styleId, xRecord);
            trans.AddNewlyCreatedDBObject(xRecord, true);
            xRecord?.Dispose();
            resultBuffer?.Dispose();
            resultBufferNew?.Dispose();
        }
        /// <summary>
        /// Удалить стиль
        /// </summary>
        /// <param name="db">База данных</param>
        /// <param name="trans">Транзакция</param>
        /// <param name="style">Запись</param>
        public void DeleteStyle<T>(Database db, Transaction trans, T style)
            where T : BaseStyleClass
        {
            // This uses the same exact-type lookup as WriteStyle, so an unmapped type throws here.
            string styleId = _xdataKeys[style.GetType()];

            DBDictionary nod =
                (DBDictionary)trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForWrite);
            // resultBuffer_delete collects every entry that should survive, and only entries
            // carrying the style's ID are left out.
            ResultBuffer resultBuffer_delete = new ResultBuffer();
            ResultBuffer resultBufferNew;
            Xrecord xRecord = null;
            if (nod.Contains(styleId))
            {
                ObjectId xrecordId = nod.GetAt(styleId);
                xRecord = trans.GetObject(xrecordId, OpenMode.ForWrite) as Xrecord;
                resultBufferNew = xRecord?.Data;
                if (resultBufferNew != null)
                {
                    ResultBufferEnumerator rbe = resultBufferNew.GetEnumerator();
                    while (rbe.MoveNext())
                    {
                        TypedValue tv = rbe.Current;
                        if (tv.TypeCode == (int)DxfCode.Text)
                        {
                            string val = tv.Value.ToString();
                            string[] datas = val.Split('|');
                            // Entries are parsed by the same rules as in WriteStyle: at least
                            // three fields, and the ID taken from the second field after its first
                            // two characters.
                            if (datas.Length > 2)
                            {
                                long id = Convert.ToInt64(datas[1].Substring(2, datas[1].Length - 2),
                                    CultureInfo.InvariantCulture);
                                // Leaving out every entry with a matching ID removes duplicates of
                                // that ID in one call.
                                if (id != style.ID)
                                {
                                    resultBuffer_delete.Add(tv);
                                }
                            }
                            else
                            {
                                resultBuffer_delete.Add(tv);
                            }
                        }
                        else
                        {
                            resultBuffer_delete.Add(tv);
                        }
                    }
                }
                // resultBuffer_delete is set to null so the cleanup at the end does not dispose
                // the surviving entries now held by resultBufferNew.
                resultBufferNew?.Dispose();
                resultBufferNew = resultBuffer_delete;
                resultBuffer_delete = null;
                xRecord?.Dispose();
                xRecord = new Xrecord();
            }
            else
            {
                // When no record exists for this type, there is nothing to delete.
                resultBuffer_delete.Dispose();
                // Returning here leaves the dictionary untouched when the type has no record.
                return;
            }
            if (styleId != "")
            {
                if (xRecord == null)
                {
                    xRecord = new Xrecord();
                }
                xRecord.Data = resultBufferNew;
                // The rebuilt record replaces the old one even if no entries remain, so the key
                // stays in the dictionary with an empty record.
                nod.SetAt(styleId, xRecord);
                // Add the new object to the transaction top-level
                trans.AddNewlyCreatedDBObject(xRecord, true);
            }
            // Dispose of the bulky objects
            resultBuffer_delete?.Dispose();
            xRecord?.Dispose();
        }
    }
}
