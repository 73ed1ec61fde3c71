/*
 * Stores, reads, updates and deletes per-entity data for the SPDS.NET drawing objects in AutoCAD.
 * The data lives as Xrecords in each entity's extension dictionary, under a string key chosen
 * either by the entity class (XDataKey) or by its EntityTypeEnum value (XEnumKey); both tables
 * hold the same set of key strings. A record normally holds one text value: the entity class
 * produces it with ToXDataString and parses it back with FromXDataString after splitting on '|'.
 * The two axis grid types may hold several text values that start with "spdsnetalg". XDataWrite
 * adds such a record, sets the entity's own xdata to the application name and then calls
 * XDataAppWrite, which adds a second record under XDataKeyApp with an integer type code that
 * GetXDataType reads back. Parsed objects go into the static Entities cache, which is keyed by
 * ObjectId and shared by all open drawings, and most writing methods lock the active document
 * before opening anything.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;

namespace SPDS.NET
{
    /// <summary>
    /// General class for processing xdata
    /// </summary>
    public static class XDataClass
    {
        /// <summary>
        /// Keys of the xdata records by entity class
        /// </summary>
        private static readonly Dictionary<Type, string> XDataKey = new Dictionary<Type, string>
        {
            { typeof(AxisLineClass), "spds.net.axisline" },
            { typeof(AxisArcClass), "spds.net.axisarc" },
            { typeof(AxisArcGridClass), "spds.net.axisarcgrid" },
            { typeof(AxisLineGridClass), "spds.net.axislinegrid" },
            { typeof(PositionalLeaderClass), "spds.net.posleader" },
            { typeof(CrestedLeaderClass), "spds.net.crestedleader" },
            { typeof(NodalLeaderClass), "spds.net.nodalleader" },
            { typeof(ConstructionMarkLineClass), "spds.net.constrline" },
            { typeof(MultiTextLeaderClass), "spds.net.mtextleader" },
            { typeof(EndMarkerClass), "spds.net.endmarker" },
            { typeof(NodeMarkClass), "spds.net.nodemark" },
            { typeof(DipKeyClass), "spds.net.dipkey" },
            { typeof(LevelPlanMarkerClass), "spds.net.levelplanmark" },
            { typeof(ChainLeaderClass), "spds.net.chainleader" },
            { typeof(PositionalMarkClass), "spds.net.posmark" },
            { typeof(AreaMarkerClass), "spds.net.areamerker" },
            { typeof(FragmentMarkClass), "spds.net.fragment" },
            { typeof(HoleFillingClass), "spds.net.holefilling" },
            { typeof(LevelMarkClass), "spds.net.levelmark" },
            { typeof(NodalSecantLeaderClass), "spds.net.nodalsecantleader" },
            { typeof(SectionClass), "spds.net.section" },
            { typeof(RevisionMarkClass), "spds.net.revisionmark" },
            { typeof(AllocationRangeClass), "spds.net.allocationrange" },
            { typeof(FormatClass), "spds.net.format" },
            { typeof(BoundingFormClass), "spds.net.boundingform" },
            { typeof(ViewLabelClass), "spds.net.viewlabel" },
            { typeof(ViewClass), "spds.net.view" },
            { typeof(WeldLegClass), "spds.net.weldleg" },
            { typeof(WeldJointClass), "spds.net.weldjoint" },
            { typeof(BasicNotesClass), "spds.net.basicnotes" },
            { typeof(BreakClass), "spds.net.break" },
            { typeof(WeldAssemblyClass), "spds.net.weldassembly" },
            { typeof(DeadJointClass), "spds.net.deadjoint" },
        };
        /// <summary>
        /// Key of the record that holds the xdata type of the object
        /// </summary>
        internal const string XDataKeyApp = "spds.net.app";
        /// <summary>
        /// Keys of the records by entity class, as XDataWrite and XDataRead use them
        /// </summary>
        internal static string XDataKeyAxisLine => XDataKey[typeof(AxisLineClass)];
        /// <summary>
        /// Each of these properties indexes XDataKey directly, so a class missing from that table
        /// would throw KeyNotFoundException on first access. Every class named in these properties
        /// has an entry, and GetXDataKey is the lookup that instead returns an empty string for
        /// unknown classes.
        /// </summary>
        internal static string XDataKeyAxisArc => XDataKey[typeof(AxisArcClass)];
        internal static string XDataKeyAxisArcGrid => XDataKey[typeof(AxisArcGridClass)];
        internal static string XDataKeyAxisLineGrid => XDataKey[typeof(AxisLineGridClass)];
        internal static string XDataKeyPosLeader => XDataKey[typeof(PositionalLeaderClass)];
        internal static string XDataKeyNodalLeader => XDataKey[typeof(NodalLeaderClass)];
        internal static string XDataKeyMTLeader => XDataKey[typeof(MultiTextLeaderClass)];
        internal static string XDataKeyEndMarker => XDataKey[typeof(EndMarkerClass)];
        internal static string XDataKeyDipKey => XDataKey[typeof(DipKeyClass)];
        internal static string XDataKeyLevelPlanMark => XDataKey[typeof(LevelPlanMarkerClass)];
        internal static string XDataKeyAreaMarker => XDataKey[typeof(AreaMarkerClass)];
        internal static string XDataKeyFragment => XDataKey[typeof(FragmentMarkClass)];
        internal static string XDataKeyHoleFilling => XDataKey[typeof(HoleFillingClass)];
        internal static string XDataKeyLevelMark => XDataKey[typeof(LevelMarkClass)];
        internal static string XDataKeyNodalSecantLeader => XDataKey[typeof(NodalSecantLeaderClass)];
        internal static string XDataKeyFormat => XDataKey[typeof(FormatClass)];
        internal static string XDataKeyWeldLeg => XDataKey[typeof(WeldLegClass)];
        internal static string XDataKeyWeldJoint => XDataKey[typeof(WeldJointClass)];
        internal static string XDataKeyWeldAssembly => XDataKey[typeof(WeldAssemblyClass)];
        internal static string XDataKeyCrestedLeader => XDataKey[typeof(CrestedLeaderClass)];
        internal static string XDataKeyConstrLine => XDataKey[typeof(ConstructionMarkLineClass)];
        internal static string XDataKeyNodeMark => XDataKey[typeof(NodeMarkClass)];
        internal static string XDataKeyChainLeader => XDataKey[typeof(ChainLeaderClass)];
        internal static string XDataKeyPosMark => XDataKey[typeof(PositionalMarkClass)];
        internal static string XDataKeySection => XDataKey[typeof(SectionClass)];
        internal static string XDataKeyRevisionMark => XDataKey[typeof(RevisionMarkClass)];
        internal static string XDataKeyAllocationRange => XDataKey[typeof(AllocationRangeClass)];
        internal static string XDataKeyBoundingForm => XDataKey[typeof(BoundingFormClass)];
        internal static string XDataKeyViewLabel => XDataKey[typeof(ViewLabelClass)];
        internal static string XDataKeyView => XDataKey[typeof(ViewClass)];
        internal static string XDataKeyBreak => XDataKey[typeof(BreakClass)];
        internal static string XDataKeyDeadJoint => XDataKey[typeof(DeadJointClass)];

        /// <summary>
        /// Keys of the xdata records by entity type
        /// </summary>
        private static readonly Dictionary<EntityTypeEnum, string> XEnumKey = new Dictionary<EntityTypeEnum, string>
        {
            { EntityTypeEnum.AxisLine, "spds.net.axisline" },
            { EntityTypeEnum.AxisArc, "spds.net.axisarc" },
            { EntityTypeEnum.AxisArcGrid, "spds.net.axisarcgrid" },
            { EntityTypeEnum.AxisLineGrid, "spds.net.axislinegrid" },
            { EntityTypeEnum.PositionalLeader, "spds.net.posleader" },
            { EntityTypeEnum.CrestedLeader, "spds.net.crestedleader" },
            { EntityTypeEnum.NodalLeader, "spds.net.nodalleader" },
            { EntityTypeEnum.ConstructionMarkLine, "spds.net.constrline" },
            { EntityTypeEnum.MultiTextLeader, "spds.net.mtextleader" },
            { EntityTypeEnum.EndMarker, "spds.net.endmarker" },
            { EntityTypeEnum.NodeMark, "spds.net.nodemark" },
            { EntityTypeEnum.DipKey, "spds.net.dipkey" },
            { EntityTypeEnum.LevelPlanMark, "spds.net.levelplanmark" },
            { EntityTypeEnum.ChainLeader, "spds.net.chainleader" },
            { EntityTypeEnum.PositionalMark, "spds.net.posmark" },
            { EntityTypeEnum.AreaMark, "spds.net.areamerker" },
            { EntityTypeEnum.FragmentMark, "spds.net.fragment" },
            { EntityTypeEnum.HoleFilling, "spds.net.holefilling" },
            { EntityTypeEnum.LevelMark, "spds.net.levelmark" },
            { EntityTypeEnum.NodalSecantLeader, "spds.net.nodalsecantleader" },
            { EntityTypeEnum.Section, "spds.net.section" },
            { EntityTypeEnum.RevisionMark, "spds.net.revisionmark" },
            { EntityTypeEnum.AllocationRange, "spds.net.allocationrange" },
            { EntityTypeEnum.Format, "spds.net.format" },
            { EntityTypeEnum.BoundingForm, "spds.net.boundingform" },
            { EntityTypeEnum.ViewLabel, "spds.net.viewlabel" },
            { EntityTypeEnum.View, "spds.net.view" },
            { EntityTypeEnum.WeldLeg, "spds.net.weldleg" },
            { EntityTypeEnum.WeldJoint, "spds.net.weldjoint" },
            { EntityTypeEnum.BasicNotes, "spds.net.basicnotes" },
            { EntityTypeEnum.Breaking, "spds.net.break" },
            { EntityTypeEnum.WeldAssembly, "spds.net.weldassembly" },
            { EntityTypeEnum.DeadJoint, "spds.net.deadjoint" },
        };

        /// <summary>
        /// Таблица стилей
        /// </summary>
        public static readonly StylesClass Styles = new StylesClass();
        
        /// <summary>
        /// Кэш Xdata-данных примитивов
        /// </summary>
        private static readonly Dictionary<ObjectId, BaseEntityClass> Entities = new Dictionary<ObjectId, BaseEntityClass>();
        /// <summary>
        /// Adds the entity data to the cache
        /// </summary>
        public static void CacheEntity(ObjectId id, BaseEntityClass ent)
        {
            // The indexer adds a new entry or replaces an existing one, so caching a second object
            // for the same id overwrites the first. Entries leave the cache only through
            // RemoveCache.
            Entities[id] = ent;
        }
        /// <summary>
        /// Returns the ids of cached objects that belong to the given document.
        /// </summary>
        public static List<ObjectId> CacheEntities(Document doc)
        {
            // The cache is static and shared by every open document, so entries are filtered by
            // comparing each id's Database with this document's database. Ids from other drawings
            // are left out of the result.
            return Entities.Where(i => i.Key.Database == doc.Database)
                .Select(i => i.Key).ToList();
        }
        /// <summary>
        /// The read overloads return a cached object before looking at the database. An entry left
        /// here after its Xrecord changes keeps being returned by them. Removing an id that is not
        /// cached does nothing.
        /// </summary>
        public static void RemoveCache(ObjectId id)
        {
            Entities.Remove(id);
        }
        /// <summary>
        /// Get the xData key string associated with the T
        /// </summary>
        public static string GetXDataKey<T>() where T : class
        {
            // The lookup matches the exact type T only, so a class derived from a registered class
            // is not found. Unregistered types give string.Empty rather than throwing;
            // XDataRead<T>(ObjectId, out T) tests for that empty result and returns false.
            return !XDataKey.TryGetValue(typeof(T), out string key) ? string.Empty : key;
        }
        /// <summary>
        /// Проверка на наличие самого расширения Xdata для объекта
        /// </summary>
        /// <param name="ent">Объект</param>
        /// <param name="xdatakey">ключ XData</param>
        internal static bool IsEntHasXData(this DBObject ent, string xdatakey)
        {
            // A null object, or one that is not open for read, is reported as having no data
            // instead of being read.
            if (ent == null) return false;
            if (!ent.IsReadEnabled) return false;
            // Without an extension dictionary no key can exist, so the transaction below is
            // skipped entirely.
            if (ent.ExtensionDictionary.IsNull) return false;
            // An open-close transaction is used only to read the dictionary. The entity itself is
            // used as the caller already opened it.
            using (var tr = ent.Database.TransactionManager.StartOpenCloseTransaction())
            {
                try
                {
                    var id = ent.ExtensionDictionary;
                    var dict = (DBDictionary)tr.GetObject(id, OpenMode.ForRead);
                    return dict.Contains(xdatakey);
                }
                catch
                {
                    // Any failure while opening or reading the dictionary counts as "no data"
                    // rather than reaching the caller.
                    return false;
                }
                finally
                {
                    // The finally block runs after the return inside try as well, so the
                    // transaction is committed on every path before it is disposed.
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Checking whether the entity has xdata of any of the specified types
        /// </summary>
        /// <param name="id">id of the entity</param>
        /// <param name="xk">array of entity types</param>
        internal static bool IsEntHasAnyXData(this ObjectId id, params EntityTypeEnum[] xk)
        {
            // Checks whether the entity holds a record for any of the given entity types. It tries
            // the cache first, then the extension dictionary.
            if (id.IsNull) return false;
            // A null or empty type list means "any known type": every key of XEnumKey is tested.
            var keys = xk == null || xk.Length == 0 ? XEnumKey.Keys.ToArray() : xk;
            // A cache hit decides the answer only when the cached object's EntityType is among the
            // requested types. A miss, or a cached object of another type, falls through to the
            // dictionary check below.
            if (Entities.TryGetValue(id, out BaseEntityClass ent) && keys.Contains(ent.EntityType)) return true;
            using (var tr = id.Database.TransactionManager.StartOpenCloseTransaction())
            {
                try
                {
                    var result = false;

                    var obj = tr.GetObject(id, OpenMode.ForRead);
                    if (!obj.ExtensionDictionary.IsNull)
                    {
                        var dict = (DBDictionary)tr.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
                        // The loop stops at the first key found. For example, with types {Section,
                        // View}, "spds.net.view" is tested only when "spds.net.section" is absent.
                        for (int i = 0; !result && i < keys.Length; i++)
                        {
                            // A requested EntityTypeEnum value with no entry in XEnumKey makes
                            // this indexer throw. The catch below then turns the whole call into
                            // false.
                            result = dict.Contains(XEnumKey[keys[i]]);
                        }
                    }
                    return result;
                }
                catch
                {
                    // Any exception, including one from an unknown type or an unreadable object,
                    // yields false.
                    return false;
                }
                finally
                {
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Объект является прилипанием?
        /// </summary>
        /// <param name="_ent">Объект</param>
        /// <param name="_key">Ключ</param>
        internal static bool IsEntIsTelrarex(this Autodesk.AutoCAD.DatabaseServices.Entity _ent, string _key)
        {
            // Only the xdata registered under the "Telrarex" application name is fetched. The null
            // test below covers entities that carry none.
            var satellite = _ent.GetXDataForApplication("Telrarex");
            // Type code 1000 is an xdata ASCII string. The entity matches when any such string
            // under the "Telrarex" application equals the key.
            return satellite != null && satellite.Cast<TypedValue>().Any(tv => tv.TypeCode == 1000 && tv.Value.ToString() == _key);
        }
        /// <summary>
        /// Получить тип xData
        /// </summary>
        /// <param name="ent"></param>
        /// <returns></returns>
        internal static XDataTypeEnum GetXDataType(this Autodesk.AutoCAD.DatabaseServices.Entity ent)
        {
            // An entity that has not been added to a database has a null Id, and so has no
            // dictionary to read; it gets None.
            if (ent==null||ent.Id.IsNull) return XDataTypeEnum.None;
            var id = ent.ExtensionDictionary;
            if (!id.IsNull)
            {
                // The transaction comes from the database of the entity's Id, and only the
                // dictionary and the type record are opened in it.
                using (var tr = ent.Id.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var dict = tr.GetObject(id, OpenMode.ForRead) as DBDictionary;
                    // The 'as' cast plus the Contains test mean that a non-dictionary object, or a
                    // dictionary without the application record, ends in None instead of an
                    // exception.
                    if (dict != null && dict.Contains(XDataKeyApp))
                    {
                        var xRecId = dict.GetAt(XDataKeyApp);
                        if (xRecId != ObjectId.Null)
                        {
                            var xrec = tr.GetObject(xRecId, OpenMode.ForRead) as Xrecord;
                            if (xrec != null)
                            {
                                // Returning here skips Commit. Leaving the using block disposes
                                // the transaction, and since only reads were made nothing is lost.
                                return GetXDataType(xrec);
                            }
                        }
                    }
                    tr.Commit();
                }
            }
            return XDataTypeEnum.None;
        }
        /// <summary>
        /// Получить тип xData
        /// </summary>
        /// <param name="rec"></param>
        /// <returns></returns>
        internal static XDataTypeEnum GetXDataType(Xrecord rec)
        {
            // Reads the type code stored by XDataAppWrite from the record's data. The first group
            // code 90 value (a 32-bit integer) is the one used.
            var data = rec.Data;
            // A record with no data, or with no code 90 value, gives None.
            if (data != null)
            {
                var iter = data.GetEnumerator();
                while (iter.MoveNext())
                {
                    // Group code 90 is DxfCode.Int32, the code XDataAppWrite uses when writing the
                    // type. Later code 90 values are never reached.
                    if (iter.Current.TypeCode == 90)
                    {
                        try
                        {
                            // The unboxing cast needs the value to be a boxed int, or it throws
                            // and the catch gives None. Any int converts to the enum, even one
                            // XDataTypeEnum does not define.
                            return (XDataTypeEnum)(int)iter.Current.Value;
                        }
                        catch
                        {
                            return XDataTypeEnum.None;
                        }
                    }
                }
            }
            return XDataTypeEnum.None;
        }
        /// <summary>
        /// Запись расширения объекта
        /// </summary>
        /// <param name="xdatatype">Тип записываемого объекта</param>
        internal static void XDataAppWrite(this Autodesk.AutoCAD.DatabaseServices.Entity ent, XDataTypeEnum xdatatype)
        {
            // When the application record already exists nothing is written, so the type stored
            // first stays and later calls cannot change it.
            if (IsEntHasXData( ent, XDataKeyApp)) return;
            if (!ent.IsReadEnabled) ent.UpgradeOpen();
            // The record needs a dictionary to live in, so one is created on the entity when it
            // has none.
            if (ent.ExtensionDictionary.IsNull) ent.CreateExtensionDictionary();
            var id = ent.ExtensionDictionary;
            using (var tr = ent.Database.TransactionManager.StartOpenCloseTransaction())
            {

                // The record holds a single Int32 value, the cast enum value, which
                // GetXDataType(Xrecord) finds again by its group code 90.
                var xrec = new Xrecord
                {
                    Data = new ResultBuffer(new TypedValue((int)DxfCode.Int32, (int)xdatatype))
                };
                using (xrec)
                {
                    var io = (DBDictionary)tr.GetObject(id, OpenMode.ForRead);
                    // SetAt changes the dictionary, so the dictionary, opened for read just above,
                    // is used for writing only inside this scope.
                    using (new UpgradeOpen(io))
                    {
                        io.SetAt(XDataKeyApp, xrec);
                    }
                    // The new record has to be added to the transaction after SetAt has given it
                    // an owner, so the transaction commits it together with the dictionary change.
                    tr.AddNewlyCreatedDBObject(xrec, true);
                }
                tr.Commit();
            }
        }
        /// <summary>
        /// Чтение XDATA-расширения
        /// </summary>
        /// <param name="entId"></param>
        /// <param name="xkey"></param>
        /// <returns></returns>
        internal static string[] XDataRead(this ObjectId entId, string xkey)
        {
            // The same empty array is returned for a null id, a missing dictionary, a missing key
            // or a record without data, so callers cannot tell these cases apart.
            var str = Array.Empty<string>();
            if (entId == ObjectId.Null) return str;
            using (var tr = entId.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var ent = tr.GetObject(entId, OpenMode.ForRead);
                // An object without an extension dictionary cannot hold the key, and the
                // transaction is committed before the early return.
                if (ent.ExtensionDictionary == ObjectId.Null)
                {
                    tr.Commit();
                    return str;
                }
                var dict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                if (dict.Contains(xkey))
                {
                    var data = dict.GetAt(xkey);
                    var xRecord = tr.GetObject(data, OpenMode.ForRead) as Xrecord;
                    var values = xRecord?.Data;
                    if (values != null)
                    {
                        // The axis grid records are the only ones that may carry several text
                        // values, so they are read differently from all other keys.
                        if (xkey == GetXDataKey<AxisLineGridClass>() || xkey == GetXDataKey<AxisArcGridClass>())
                        {
                            // Only group code 1 (text) values that start with "spdsnetalg" are
                            // kept, compared by ordinal, so other text values in the record are
                            // ignored.
                            var res = values.Cast<TypedValue>().Where(v => v.TypeCode == 1 &&
                                                                           v.Value.ToString()
                                                                               .StartsWith("spdsnetalg",
                                                                                   StringComparison.Ordinal))
                                .Select(v => v.Value.ToString()).ToArray();
                            // Two or more matching strings are returned whole, one string per
                            // element. A single match is split on '|' into fields, and no match
                            // gives an empty array. For example, one value "spdsnetalg|1|2"
                            // becomes {"spdsnetalg", "1", "2"}.
                            str = res.Length > 1 ? res : res.Length == 1 ? res[0].Split('|') : Array.Empty<string>();
                        }
                        else
                        {
                            // Every other key uses only the first text value and splits it on '|'.
                            // For example, "a|b|c" gives three fields, and any later text values
                            // are ignored.
                            str = values.Cast<TypedValue>().FirstOrDefault(v => v.TypeCode == 1).Value.ToString()
                                .Split('|');
                        }
                    }
                }
                tr.Commit();
                return str;
            }
        }
        /// <summary>
        /// Получить объект по xdata-расширению
        /// </summary>
        /// <param name="id">Id примитива</param>
        /// <returns></returns>
        internal static EntityTypeEnum XDataEntityType(ObjectId id)
        {
            // Finds the entity type from whichever known key appears in the extension dictionary.
            // It returns None for a null id, a missing dictionary or no known key.
            if (id == ObjectId.Null) return EntityTypeEnum.None;
            using (var tr = id.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var ent = tr.GetObject(id, OpenMode.ForRead);
                var xk = EntityTypeEnum.None;
                if (!ent.ExtensionDictionary.IsNull)
                {
                    var dict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                    // The first key found ends the search, so an entity that carries records for
                    // two types reports only one of them. Which one depends on the dictionary's
                    // enumeration order.
                    foreach (var pair in XEnumKey)
                    {
                        if (!dict.Contains(pair.Value)) continue;
                        xk = pair.Key;
                        break;
                    }
                }
                tr.Commit();
                return xk;
            }
        }

        /// <summary>
        /// Get the strings associated with the type of objects
        /// </summary>
        internal static string[] XDataRead<T>(this ObjectId entId) where T : BaseEntityClass
        {
            // Unlike the string overload, this one returns null, not an empty array, when there is
            // no id, dictionary, record or data.
            if (entId == ObjectId.Null) return null;
            using (var tr = entId.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var ent = tr.GetObject(entId, OpenMode.ForRead);
                if (ent.ExtensionDictionary == ObjectId.Null)
                {
                    tr.Commit();
                    return null;
                }
                // The key comes from the exact type T through GetXDataKey.
                var key = GetXDataKey<T>();
                var dict = (DBDictionary)tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead);
                if (dict.Contains(key))
                {
                    var data = dict.GetAt(key);
                    var xRecord = tr.GetObject(data, OpenMode.ForRead) as Xrecord;
                    var values = xRecord?.Data;
                    if (values != null)
                    {
                        string[] str;
                        // The same grid versus single-string split as in XDataRead(ObjectId,
                        // string) applies here.
                        if (key == GetXDataKey<AxisLineGridClass>() || key == GetXDataKey<AxisArcGridClass>())
                        {
                            var res = values.Cast<TypedValue>().Where(v => v.TypeCode == 1 &&
                                                                           v.Value.ToString()
                                                                               .StartsWith("spdsnetalg",
                                                                                   StringComparison.Ordinal))
                                .Select(v => v.Value.ToString()).ToArray();
                            str = res.Length > 1 ? res : res.Length == 1 ? res[0].Split('|') : Array.Empty<string>();
                        }
                        else
                        {
                            str = values.Cast<TypedValue>().FirstOrDefault(v => v.TypeCode == 1).Value.ToString()
                                .Split('|');
                        }
                        // The transaction is committed before each return, both here and after the
                        // if blocks.
                        tr.Commit();
                        return str;
                    }
                }
                tr.Commit();
                return null;
            }
        }
        /// <summary>
        /// Read an object of the type T from the xrecord keyed to a dictionary in an entities XDATA
        /// </summary>
        /// <param name="entId">The entity to read XDATA from</param>
        internal static bool XDataRead<T>(this ObjectId entId, out T obj) where T : BaseEntityClass, new()
        {
            // obj is null on every false path except the one where a parsed object is not Correct.
            obj = null;
            if (entId == ObjectId.Null) return false;
            // A cached object is returned only when it is of type T. A cached object of another
            // type falls through to a fresh read of the record for T.
            if (Entities.TryGetValue(entId, out BaseEntityClass ob) && ob is T ent)
            {
                obj = ent;
                return true;
            }
            using (var tr = entId.Database.TransactionManager.StartOpenCloseTransaction())
            {
                try
                {
                    var entity = tr.GetObject(entId, OpenMode.ForRead);
                    // These early returns happen inside try, so the finally block still commits
                    // the transaction.
                    if (entity.ExtensionDictionary == ObjectId.Null) return false;
                    var key = GetXDataKey<T>();
                    // A type T with no entry in XDataKey has no record to read and returns false
                    // at once.
                    if (string.IsNullOrEmpty(key)) return false;
                    var dict = (DBDictionary)tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead);
                    if (!dict.Contains(key)) return false;
                    var data = dict.GetAt(key);
                    // XDataCreate turns the record into a new T. A record without any text value
                    // gives a default TypedValue whose Value is null, so its ToString throws and
                    // the catch below returns false.
                    obj = XDataCreate<T>(tr.GetObject(data, OpenMode.ForRead) as Xrecord);
                    // When FromXDataString leaves Correct false, the parsed object is still
                    // returned through obj, but the method returns false and caches nothing.
                    if (obj == null || !obj.Correct) return false;
                    // Only objects that parsed correctly are cached, so later reads of this id
                    // return this same instance without opening the database.
                    XDataClass.CacheEntity(entId, obj);
                    return true;
                }
                catch(System.Exception)
                {
                    // Any exception while opening or parsing gives false, and obj stays null
                    // unless XDataCreate had already returned.
                    return false;
                }
                finally
                {
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Builds a T from a record without opening any database object, so it works on a record
        /// the caller already holds.
        /// </summary>
        public static T XDataCreate<T>(Xrecord xrecord) where T : BaseEntityClass, new()
        {
            var values = xrecord?.Data;
            // A null record or a record without data gives null instead of an empty object.
            if (values == null) return null;
            string[] str;
            // Grid types are recognised by exact type equality here, whereas the other readers
            // compare key strings; both select the same two classes.
            if (typeof(T) == typeof(AxisArcGridClass) || typeof(T) == typeof(AxisLineGridClass))
            {
                var res = values.Cast<TypedValue>().Where(v => v.TypeCode == 1 &&
                                                               v.Value.ToString()
                                                                   .StartsWith("spdsnetalg", StringComparison.Ordinal))
                    .Select(v => v.Value.ToString()).ToArray();
                // For example, two matching strings give a two-element array, one matching string
                // is split on '|', and none gives an empty array passed on to FromXDataString.
                str = res.Length > 1 ? res : res.Length == 1 ? res[0].Split('|') : Array.Empty<string>();
            }
            else
            {
                str = values.Cast<TypedValue>().FirstOrDefault(v => v.TypeCode == 1).Value.ToString().Split('|');
            }

            // new T() is allowed by the new() constraint, and FromXDataString then fills the
            // object from the fields.
            var obj = new T();
            obj.FromXDataString(str);
            return obj;
        }
        /// <summary>
        /// Чтение XDATA-расширения объекта
        /// </summary>
        internal static bool XDataRead<T>(this Entity entity, out T obj) where T : BaseEntityClass, new()
        {
            obj = null;
            if (entity == null) return false;
            if (entity.Id == ObjectId.Null) return false;
            // As in the ObjectId overload, the cache answers only when it holds an object of type
            // T for this entity.
            if (Entities.TryGetValue(entity.Id, out BaseEntityClass ob) && ob is T ent)
            {
                obj = ent;
                return true;
            }
            if (!entity.IsReadEnabled) entity.UpgradeOpen();

            var str = Array.Empty<string>();
            // The entity is used as the caller opened it. Only its dictionary and record are
            // opened in this transaction.
            using (var tr = entity.Id.Database.TransactionManager.StartOpenCloseTransaction())
            {
                if (entity.ExtensionDictionary == ObjectId.Null)
                {
                    tr.Commit();
                    return false;
                }
                var key = GetXDataKey<T>();
                var dict = (DBDictionary)tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead);
                if (dict.Contains(key))
                {
                    var data = dict.GetAt(key);
                    var xRecord = tr.GetObject(data, OpenMode.ForRead) as Xrecord;
                    var values = xRecord?.Data;
                    if (values != null)
                    {
                        if (key == GetXDataKey<AxisLineGridClass>() || key == GetXDataKey<AxisArcGridClass>())
                        {
                            var res = values.Cast<TypedValue>().Where(v => v.TypeCode == 1 &&
                                                                           v.Value.ToString()
                                                                               .StartsWith("spdsnetalg",
                                                                                   StringComparison.Ordinal))
                                .Select(v => v.Value.ToString()).ToArray();
                            str = res.Length > 1 ? res : res.Length == 1 ? res[0].Split('|') : Array.Empty<string>();
                        }
                        else
                        {
                            str = values.Cast<TypedValue>().FirstOrDefault(v => v.TypeCode == 1).Value.ToString().Split('|');
                        }
                    }
                }
                tr.Commit();
            }
            // Array.Empty returns one shared instance, so this reference test is true only when
            // str was reassigned. A grid record with no matching strings is assigned that same
            // empty instance and also counts as not found, while a split always yields a new
            // array.
            if (str != Array.Empty<string>())
            {
                obj = new T();
                obj.FromXDataString(str);
                // Only a correct object is cached. An incorrect one still comes back through obj
                // together with a false result.
                if (obj.Correct) XDataClass.CacheEntity(entity.Id, obj);
                return obj.Correct;
            }
            return false;
        }
        /// <summary>
        /// Запись расширения объекта
        /// </summary>
        internal static void XDataWrite<T>(this Entity entity, T obj) where T : BaseEntityClass
        {
            // Adds the record for T, sets the entity's own xdata to the application name, and
            // stores the type code; a record that already exists is left unchanged.
            var key = GetXDataKey<T>();
            // When the record for this key already exists, the method returns at once. Changes to
            // an existing record go through the XDataUpdate overloads instead.
            if (IsEntHasXData(entity, key)) return;
            // Creating the extension dictionary requires write access, so an entity open only for
            // read is opened for write around that one call.
            if (entity.ExtensionDictionary.IsNull)
            {
                if (!entity.IsWriteEnabled)
                {
                    using (new UpgradeOpen(entity))
                    {
                        entity.CreateExtensionDictionary();
                    }
                }
                else
                {
                    entity.CreateExtensionDictionary();
                }
            }
            var id = entity.ExtensionDictionary;
            // The active document is locked for the dictionary and xdata writes that follow.
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (var tr = entity.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var dict = (DBDictionary)tr.GetObject(id, OpenMode.ForRead);

                    // The record holds one group code 1 (DxfCode.Text) value produced by
                    // ToXDataString. That is the code every reader in this class filters on.
                    var xrec = new Xrecord
                    {
                        Data = new ResultBuffer(new TypedValue((int)DxfCode.Text,
                            obj.ToXDataString()))
                    };
                    using (xrec)
                    {
                        using (new UpgradeOpen(dict))
                        {
                            dict.SetAt(key, xrec);
                        }
                        // The record is added to the transaction only after SetAt has placed it in
                        // the dictionary.
                        tr.AddNewlyCreatedDBObject(xrec, true);
                    }
                    // The entity's own xdata is set to the registered application name followed by
                    // that same name as a string. Whether the entity is open for write decides
                    // whether the assignment is wrapped in UpgradeOpen.
                    if (!entity.IsWriteEnabled)
                    {
                        using (new UpgradeOpen(entity))
                        {
                            entity.XData = new ResultBuffer(new TypedValue((int) DxfCode.ExtendedDataRegAppName,
                                    ConstantClass.RegAppName), new TypedValue((int) DxfCode.ExtendedDataAsciiString,
                                    ConstantClass.RegAppName));
                        }
                    }
                    else
                    {
                        entity.XData = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName,
                                ConstantClass.RegAppName), new TypedValue((int)DxfCode.ExtendedDataAsciiString,
                                ConstantClass.RegAppName));
                    }
                    tr.Commit();
                }
                // The EntityTypeEnum of obj is translated to the matching XDataTypeEnum value. A
                // type with no case here keeps None, and None is still written as the type code.
                var type = XDataTypeEnum.None;
                switch (obj.EntityType)
                {
                    case EntityTypeEnum.AxisLine:
                        type = XDataTypeEnum.AxisLine;
                        break;
                    case EntityTypeEnum.AxisArc:
                        type = XDataTypeEnum.AxisArc;
                        break;
                    case EntityTypeEnum.PositionalLeader:
                        type = XDataTypeEnum.PositionalLeader;
                        break;
                    case EntityTypeEnum.MultiTextLeader:
                        type = XDataTypeEnum.MultiTextLeader;
                        break;
                    case EntityTypeEnum.ConstructionMarkLine:
                        type = XDataTypeEnum.ConstructionLine;
                        break;
                    case EntityTypeEnum.NodalLeader:
                        type = XDataTypeEnum.NodalLeader;
                        break;
                    case EntityTypeEnum.CrestedLeader:
                        type = XDataTypeEnum.CrestedLeader;
                        break;
                    case EntityTypeEnum.ChainLeader:
                        type = XDataTypeEnum.ChainLeader;
                        break;
                    case EntityTypeEnum.NodalSecantLeader:
                        type = XDataTypeEnum.NodalSecantLeader;
                        break;
                    case EntityTypeEnum.LevelMark:
                        type = XDataTypeEnum.LevelMark;
                        break;
                    case EntityTypeEnum.LevelPlanMark:
                        type = XDataTypeEnum.LevelPlanMark;
                        break;
                    case EntityTypeEnum.NodeMark:
                        type = XDataTypeEnum.NodeMark;
                        break;
                    case EntityTypeEnum.DipKey:
                        type = XDataTypeEnum.DipKey;
                        break;
                    case EntityTypeEnum.HoleFilling:
                        type = XDataTypeEnum.HoleFilling;
                        break;
                    case EntityTypeEnum.Section:
                        type = XDataTypeEnum.Section;
                        break;
                    case EntityTypeEnum.View:
                        type = XDataTypeEnum.View;
                        break;
                    case EntityTypeEnum.ViewLabel:
                        type = XDataTypeEnum.ViewLabel;
                        break;
                    case EntityTypeEnum.BoundingForm:
                        type = XDataTypeEnum.BoundingForm;
                        break;
                    case EntityTypeEnum.Format:
                        type = XDataTypeEnum.Format;
                        break;
                    case EntityTypeEnum.BasicNotes:
                        // The names differ on this one pair: BasicNotes is stored as
                        // XDataTypeEnum.BasicInscription.
                        type = XDataTypeEnum.BasicInscription;
                        break;
                    case EntityTypeEnum.RegisterTable:
                        type = XDataTypeEnum.RegisterTable;
                        break;
                    case EntityTypeEnum.TechnicalNotes:
                        type = XDataTypeEnum.TechnicalNotes;
                        break;
                    case EntityTypeEnum.WeldJoint:
                        type = XDataTypeEnum.WeldJoint;
                        break;
                    case EntityTypeEnum.WeldLeg:
                        type = XDataTypeEnum.WeldLeg;
                        break;
                    case EntityTypeEnum.WeldAssembly:
                        type = XDataTypeEnum.WeldAssembly;
                        break;
                    case EntityTypeEnum.DeadJoint:
                        type = XDataTypeEnum.DeadJoint;
                        break;
                    case EntityTypeEnum.Breaking:
                        type = XDataTypeEnum.Breaking;
                        break;
                    case EntityTypeEnum.EndMarker:
                        type = XDataTypeEnum.EndMarker;
                        break;
                    case EntityTypeEnum.AreaMark:
                        type = XDataTypeEnum.AreaMark;
                        break;
                    case EntityTypeEnum.FragmentMark:
                        type = XDataTypeEnum.FragmentMark;
                        break;
                    case EntityTypeEnum.RevisionMark:
                        type = XDataTypeEnum.RevisionMark;
                        break;
                    case EntityTypeEnum.PositionalMark:
                        type = XDataTypeEnum.PositionalMark;
                        break;
                    case EntityTypeEnum.AllocationRange:
                        type = XDataTypeEnum.AllocationRange;
                        break;
                    case EntityTypeEnum.AxisLineGrid:
                        type = XDataTypeEnum.AxisLineGrid;
                        break;
                    case EntityTypeEnum.AxisArcGrid:
                        type = XDataTypeEnum.AxisArcGrid;
                        break;
                }
                // XDataAppWrite runs after the data record has been committed. It writes nothing
                // if a type record already exists, so an entity keeps the type stored by its first
                // write.
                XDataAppWrite(entity, type);
            }
        }

        // правка уже записанных данных
        /// <summary>
        /// Update the associated xrecord data with the data of obj
        /// </summary>
        /// <param name="entity">The entity to update xdata on</param>
        internal static void XDataUpdate<T>(this Entity entity, T obj) where T : BaseEntityClass
        {
            // Replaces the text value in the existing record for T and keeps every non-text value.
            var key = GetXDataKey<T>();
            if (entity == null) return;
            if (obj == null) return;
            if (!entity.IsReadEnabled) entity.UpgradeOpen();
            // A missing dictionary is created, but a record is changed only when the key already
            // exists, so on an entity never written by XDataWrite the call leaves just an empty
            // dictionary.
            if (entity.ExtensionDictionary == ObjectId.Null)
            {
                if (!entity.IsWriteEnabled)
                {
                    using (new UpgradeOpen(entity))
                    {
                        entity.CreateExtensionDictionary();
                    }
                }
                else
                {
                    entity.CreateExtensionDictionary();
                }
            }
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // A full transaction is used here, not an open-close one as in the readers.
                using (var tr = entity.Database.TransactionManager.StartTransaction())
                {
 
                    if (tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead) is DBDictionary dict)
                    {
                        if (dict.Contains(key))
                        {
                            var data = dict.GetAt(key);
                            if (tr.GetObject(data, OpenMode.ForRead) is Xrecord xrec)
                            {
                                // The old buffer is disposed when this block ends, after its
                                // non-text values have been copied into the new buffer.
                                using (var rb = xrec.Data)
                                {
                                    // The new buffer starts with the fresh text and then appends
                                    // every non-text value of the old one, in order. For example,
                                    // old {Text "a|b", Int32 5} becomes {Text "c|d", Int32 5}.
                                    var newrb = new ResultBuffer(new TypedValue((int)DxfCode.Text,
                                        obj.ToXDataString()));
                                    if (rb != null)
                                    {
                                        // All text values are dropped, so a grid record that held
                                        // several "spdsnetalg" strings ends up with the single
                                        // string from ToXDataString.
                                        foreach (var val in rb.Cast<TypedValue>().Where(v =>
                                            v.TypeCode != (int) DxfCode.Text))
                                        {
                                            newrb.Add(val);
                                        }
                                    }
                                    using (new UpgradeOpen(xrec))
                                    {
                                        xrec.Data = newrb;
                                    }
                                }
                            }
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>Update the xdata of an entity held by the caller in a variable (callers pass it by ref)</summary>
        internal static void XDataUpdate<TE, T>(ref TE entity, T obj) where TE : Entity where T : BaseEntityClass => entity.XDataUpdate(obj);
        /// <summary>
        /// Изменить расширение XData-данными
        /// </summary>
        /// <param name="entId">Id примитива</param>
        /// <param name="obj">Объект с новыми XData-данными</param>
        internal static void XDataUpdate<T>(this ObjectId entId, T obj) where T : BaseEntityClass
        {
            // Does the same replacement as the Entity overload, but opens the entity by id inside
            // its own transaction.
            if (entId == ObjectId.Null) return;
            var key = GetXDataKey<T>();
            // The lock uses DocumentLockMode.ProtectedAutoWrite on the active document.
            using (Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
            {
                using (var tr = entId.Database.TransactionManager.StartTransaction())
                {
                    // The entity is opened for read and moved to write only while a missing
                    // extension dictionary is created.
                    var entity = tr.GetObject(entId, OpenMode.ForRead);
                    if (entity.ExtensionDictionary == ObjectId.Null)
                    {
                        using (new UpgradeOpen(entity))
                        {
                            entity.CreateExtensionDictionary();
                        }
                    }
                    if (tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead) is DBDictionary dict)
                    {
                        if (dict.Contains(key))
                        {
                            var data = dict.GetAt(key);
                            if (tr.GetObject(data, OpenMode.ForRead) is Xrecord xrec)
                            {
                                using (var rb = xrec.Data)
                                {
                                    // As in the Entity overload, the fresh text goes first and
                                    // every non-text value of the old record follows it.
                                    var newRb = new ResultBuffer(new TypedValue((int)DxfCode.Text, obj.ToXDataString()));
                                    if (rb != null)
                                    {
                                        foreach (var val in rb.Cast<TypedValue>().Where(v => v.TypeCode != (int)DxfCode.Text))
                                        {
                                            newRb.Add(val);
                                        }
                                    }
                                    // Passing false keeps undo recording on for the record, so the
                                    // data change is recorded for undo.
                                    xrec.DisableUndoRecording(false);
                                    using (new UpgradeOpen(xrec))
                                    {
                                        xrec.Data = newRb;
                                    }
                                }
                            }
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Изменить объект по расширению XData
        /// </summary>
        /// <param name="entId">Id объекта</param>
        /// <param name="xdata">Новые данные расширения</param>
        internal static void XDataUpdate2018<T>(ObjectId entId, string[] xdata) where T : BaseEntityClass
        {
            // Replaces the record for T with a new Xrecord built from ready-made fields instead of
            // from an object.
            if (entId == ObjectId.Null) return;
            var key = GetXDataKey<T>();
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (var tr = entId.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var entity = tr.GetObject(entId, OpenMode.ForRead);
                    if (entity.ExtensionDictionary == ObjectId.Null)
                    {
                        using (new UpgradeOpen(entity))
                        {
                            entity.CreateExtensionDictionary();
                        }
                    }
                    if (tr.GetObject(entity.ExtensionDictionary, OpenMode.ForRead) is DBDictionary dict)
                    {
                        if (dict.Contains(key))
                        {
                            var data = dict.GetAt(key);
                            var xrec = tr.GetObject(data, OpenMode.ForRead) as Xrecord;
                            var rb = xrec?.Data;
                            var newRb = new ResultBuffer();
                            // Grid types get one text value per element. For example,
                            // {"spdsnetalg1", "spdsnetalg2"} becomes two text values.
                            if (typeof(T) == typeof(AxisLineGridClass) || typeof(T) == typeof(AxisArcGridClass))
                            {
                                foreach (var str in xdata)
                                {
                                    newRb.Add(new TypedValue((int)DxfCode.Text, str));
                                }
                            }
                            else
                            {
                                // Every other type gets one text value made by joining the fields
                                // with '|'. For example, {"a", "b", "c"} becomes "a|b|c", the same
                                // form that the readers split apart.
                                newRb.Add(new TypedValue((int) DxfCode.Text,
                                    string.Join("|", xdata)));
                            }
                            // The non-text values of the old record, such as integers, are carried
                            // over after the new text.
                            if (rb != null)
                            {
                                foreach (var val in rb.Cast<TypedValue>().Where(v => v.TypeCode != (int) DxfCode.Text))
                                {
                                    newRb.Add(val);
                                }
                            }
                            xrec?.Dispose();
                            // A new Xrecord takes the old one's place under the same key. The
                            // entry is removed and set again, and the new record is then added to
                            // the transaction.
                            xrec = new Xrecord() {Data = newRb};
                            // The dictionary is opened for write before Remove and SetAt, which
                            // both change it.
                            dict.UpgradeOpen();
                            dict.Remove(key);
                            dict.SetAt(key, xrec);
                            tr.AddNewlyCreatedDBObject(xrec, true);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        //удалить из расширения объект
        /// <summary>
        /// Delete an xrecord of the type T keyed to a dictionary in an entities XDATA
        /// </summary>
        /// <param name="entId">The entity to delete XDATA from</param>
        internal static void XDataDelete<T>(ObjectId entId) where T : BaseEntityClass
        {
            // Removes the record for T and, when it was the last data record, also removes the
            // type record.
            if (entId == ObjectId.Null) return;
            var key = GetXDataKey<T>();
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                using (var tr = entId.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var ent = tr.GetObject(entId, OpenMode.ForRead);
                    // Without an extension dictionary there is nothing to delete, and the
                    // transaction is aborted, having opened nothing for write.
                    if (ent.ExtensionDictionary == ObjectId.Null)
                    {
                        tr.Abort();
                        return;
                    }

                    if (tr.GetObject(ent.ExtensionDictionary, OpenMode.ForRead) is DBDictionary dict)
                    {
                        if (dict.Contains(key))
                        {
                            // The record is opened for write and erased before its dictionary
                            // entry is removed.
                            using (var xrecord = (Xrecord) tr.GetObject(dict[key], OpenMode.ForWrite))
                            {
                                xrecord.Erase();
                            }

                            using (new UpgradeOpen(dict))
                            {
                                dict.Remove(key);
                                // When the application type record is the only entry left, it is
                                // removed too. For example, {section, app} loses section and then
                                // app, while {section, view, app} keeps app after section is
                                // removed.
                                if (dict.Count == 1 &&
                                    dict.Contains(XDataKeyApp))
                                {
                                    dict.Remove(XDataKeyApp);
                                }
                            }
                        }
                    }

                    tr.Commit();
                }
            }
        }
    }
}
