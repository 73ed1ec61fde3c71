/*
 * Exposes two string rows in AutoCAD's Properties palette that read and edit text fields stored in
 * axis-line or axis-arc extended data on lightweight polylines. Each class implements
 * IDynamicProperty2 and ICategorizeProperties. The palette calls IsPropertyEnabled to decide
 * whether a row applies, GetCurrentValueData to fill it and SetCurrentValueData to write an edit
 * back. The enable and read paths need exactly one object in the implied selection of the active
 * document; they lock the document, open the polyline in an OpenCloseTransaction and decode its
 * xdata through XDataClass. The first class handles the prefix of Text3, gated by Marker3, and the
 * second handles the suffix of Text1.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using SPDS.NET.Entities;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute and the value GetGUID returns are the same literal, so changing one
    /// without the other would give the COM class and the reported property identity different
    /// GUIDs.
    /// </summary>
    [Guid("20070048-B071-40F3-AEA5-57CECD366C24")]
    [ProgId("SPDS.Property.NamePrefix3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropNamePrefix3Class : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Holds the notification sink the palette hands to Connect; Disconnect sets it back to
        /// null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("20070048-B071-40F3-AEA5-57CECD366C24");
        }

        public void GetDisplayName(out string szName)
        {
            // The row label comes from the localized string table, so it follows whatever language
            // MainClass.lang holds when the palette asks.
            szName = MainClass.lang.Props.Prefix3;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declares the value as a BSTR, matching the string that GetCurrentValueData returns
            // and SetCurrentValueData stores.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts as disabled, so every early return below leaves the row hidden.
            bEnabled = 0;
            if (pUnk == null)
                return;
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            if (_doc == null)
                return;
            Database _db = _doc.Database;
            Editor _ed = _doc.Editor;
            // Reads the pickfirst set. With zero objects selected, or two or more, the method
            // returns and the row stays disabled.
            PromptSelectionResult res = _ed.SelectImplied();
            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1)
                return;

            AcadEntity pAcadEntity = (AcadEntity)pUnk;

            // Only lightweight polylines are examined; any other entity type leaves bEnabled at 0.
            if (pAcadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pAcadLWPolyline = (AcadLWPolyline)pAcadEntity;
                try
                {
                    Polyline pLine = null;
                    // The document is locked before the database object is opened, and the
                    // OpenCloseTransaction opens and closes the polyline directly.
                    using (DocumentLock docLock = _doc.LockDocument())
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            // Converts the COM object id into a managed ObjectId. The polyline is
                            // opened only for reading, since this method never changes it.
                            pLine = (Polyline)tr.GetObject(new ObjectId(pAcadLWPolyline.ObjectID), OpenMode.ForRead);
                            AxisLineClass G;
                            // Both xdata kinds are checked independently, so a polyline that
                            // carries either record with Marker3 set enables the row.
                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisLine))
                            {
                                if (XDataClass.XDataRead(pLine, out G))
                                {
                                    // The row is shown only when the third marker is on. A
                                    // polyline whose axis-line data reads successfully but has
                                    // Marker3 false stays disabled.
                                    if (G.Marker3)
                                        bEnabled = 1;
                                }
                            }
                            AxisArcClass G2;
                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisArc))
                            {
                                if (XDataClass.XDataRead(pLine, out G2))
                                {
                                    if (G2.Marker3)
                                        bEnabled = 1;
                                }
                            }
                            // Committing a transaction that only read ends it normally; nothing is
                            // written.
                            tr.Commit();
                        }
                }
                catch { bEnabled = 0; }
            }
        }
        public void GetDescription(out string szName)
        {
            // An empty description gives the palette no help text for this row.
            szName = "";
        }
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always reports the row as editable. Whether an edit has any effect is decided inside
            // SetCurrentValueData.
            bReadonly = 0;
        }
        public void GetCurrentValueName(out string szName)
        {
            // The COMException carries its HResult back to the COM caller as the method's result,
            // so no display name is supplied and the shown value comes only from
            // GetCurrentValueData.
            szName = null;
            // E_NOTIMPL
            throw new COMException("GetCurrentValueName", unchecked((int)0x80004001));
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, so all rows of this class share one group.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Returns the same category name whatever propcat or lcid is passed.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// The explicit interface members forward to the public methods, so COM calls and direct
        /// calls run the same code.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        public void Connect(object pSink)
        {
            // The cast throws if the sink passed in does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null object clears the value. The later early returns leave pVarData as it came
            // in, because it is passed by ref.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            if (_doc == null)
                return;
            Database _db = _doc.Database;
            Editor _ed = _doc.Editor;
            PromptSelectionResult res = _ed.SelectImplied();
            // Uses the same single-selection rule as IsPropertyEnabled.
            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1)
                return;
            AcadEntity pAcadEntity = (AcadEntity)pUnk;
            if (pAcadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pAcadLWPolyline = (AcadLWPolyline)pAcadEntity;
                try
                {
                    Polyline pLine = null;
                    using (DocumentLock docLock = _doc.LockDocument())
                    using (OpenCloseTransaction tr = new OpenCloseTransaction())
                    {
                        pLine = (Polyline)tr.GetObject(new ObjectId(pAcadLWPolyline.ObjectID), OpenMode.ForRead);
                        // When both records exist, the arc block runs second and its prefix
                        // replaces the line prefix. For example, line prefix "A" and arc prefix
                        // "B" would display "B".
                        if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisLine))
                        {
                            XDataClass.XDataRead(pLine, out AxisLineClass G);
                            // If Marker3 is off, pVarData is left unchanged rather than cleared.
                            if (G.Marker3)
                                pVarData = G.Text3.Prefix;
                        }
                        if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisArc))
                        {
                            XDataClass.XDataRead(pLine, out AxisArcClass G2);
                            if (G2.Marker3)
                                pVarData = G2.Text3.Prefix;
                        }
                        tr.Commit();
                    }
                }
                catch { pVarData = null; }
            }
        }

        /// <summary>
        /// Unlike the read path, this method does not check the implied selection or whether an
        /// active document exists. A failure anywhere inside the try block is caught and the edit
        /// is dropped.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity pAcadEntity = (AcadEntity)pUnk;
            if (pAcadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pAcadLWPolyline = (AcadLWPolyline)pAcadEntity;
                try
                {
                    Polyline pLine = null;
                    Document _doc = Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock docLock = _doc.LockDocument())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Database _db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            // Opened for write because XDataUpdate rewrites the polyline's
                            // extended data.
                            pLine = (Polyline)tr.GetObject(new ObjectId(pAcadLWPolyline.ObjectID), OpenMode.ForWrite);

                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisLine))
                            {
                                XDataClass.XDataRead(pLine, out AxisLineClass G);
                                // The new text is whatever varData.ToString() returns. A null
                                // varData throws here, the catch absorbs it, and the transaction
                                // is disposed without committing.
                                G.Text3.Prefix = varData.ToString();
                                // The whole decoded record, with only the prefix changed, is
                                // written back, so the other fields round-trip through read and
                                // update.
                                XDataClass.XDataUpdate(ref pLine, G);
                            }
                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisArc))
                            {
                                XDataClass.XDataRead(pLine, out AxisArcClass G2);
                                G2.Text3.Prefix = varData.ToString();
                                // The setter does not check Marker3, so both records are updated
                                // when both exist, even though the row is only enabled when a
                                // marker is set.
                                XDataClass.XDataUpdate(ref pLine, G2);
                            }
                            tr.Commit();
                        }
                    }
                    // Runs after the transaction and lock are released so the updated polyline is
                    // redrawn.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch { }
            }
        }
        public void Disconnect()
        {
            // Clearing the sink ends the link set up in Connect.
            m_pSink = null;
        }
    }

    /// <summary>
    /// As in the first class, this attribute GUID must stay identical to the literal returned by
    /// GetGUID.
    /// </summary>
    [Guid("0E0F959F-E432-4ABB-9B56-F9B3F8075D89")]
    [ProgId("SPDS.Property.NameSuffix1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropNameSuffix1Class : IDynamicProperty2, ICategorizeProperties
    {
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("0E0F959F-E432-4ABB-9B56-F9B3F8075D89");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the Index1 string, while the value handled below is the suffix
            // of Text1.
            szName = MainClass.lang.Props.Index1;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Uses the same selection and entity checks as the first class but checks no marker. The
        /// row is enabled whenever either xdata record reads successfully.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            if (_doc == null)
                return;
            Database _db = _doc.Database;
            Editor _ed = _doc.Editor;
            PromptSelectionResult res = _ed.SelectImplied();
            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1)
                return;

            AcadEntity pAcadEntity = (AcadEntity)pUnk;

            if (pAcadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pAcadLWPolyline = (AcadLWPolyline)pAcadEntity;
                try
                {
                    Polyline pLine = null;
                    using (DocumentLock docLock = _doc.LockDocument())
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            pLine = (Polyline)tr.GetObject(new ObjectId(pAcadLWPolyline.ObjectID), OpenMode.ForRead);
                            AxisLineClass G;
                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisLine))
                            {
                                if (XDataClass.XDataRead(pLine, out G))
                                {
                                    // Any successful decode of axis-line data is enough; the
                                    // record's contents are not inspected.
                                    bEnabled = 1;
                                }
                            }
                            AxisArcClass G2;
                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisArc))
                            {
                                if (XDataClass.XDataRead(pLine, out G2))
                                {
                                    bEnabled = 1;
                                }
                            }
                            tr.Commit();
                        }
                }
                catch { bEnabled = 0; }
            }
        }
        /// <summary>
        /// An empty description gives the palette no help text for this row.
        /// </summary>
        public void GetDescription(out string szName)
        {
            szName = "";
        }
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always reports the row as editable.
            bReadonly = 0;
        }
        public void GetCurrentValueName(out string szName)
        {
            // Returns E_NOTIMPL the same way as the first class, so the value comes only from
            // GetCurrentValueData.
            szName = null;
            // E_NOTIMPL
            throw new COMException("GetCurrentValueName", unchecked((int)0x80004001));
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Uses the same category name as the first class, so both rows appear in one group.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Forwards to the public method so COM and direct calls share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        public void Connect(object pSink)
        {
            // Stores the sink; the cast throws if the argument is not an IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Reads Text1.Suffix with no marker check. A null object clears the value, while a missing
        /// document or a selection that is not exactly one object leaves it unchanged.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document _doc = Application.DocumentManager.MdiActiveDocument;
            if (_doc == null)
                return;
            Database _db = _doc.Database;
            Editor _ed = _doc.Editor;
            PromptSelectionResult res = _ed.SelectImplied();
            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1)
                return;
            AcadEntity pAcadEntity = (AcadEntity)pUnk;
            if (pAcadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pAcadLWPolyline = (AcadLWPolyline)pAcadEntity;
                try
                {
                    Polyline pLine = null;
                    using (DocumentLock docLock = _doc.LockDocument())
                    using (OpenCloseTransaction tr = new OpenCloseTransaction())
                    {
                        pLine = (Polyline)tr.GetObject(new ObjectId(pAcadLWPolyline.ObjectID), OpenMode.ForRead);
                        if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisLine))
                        {
                            XDataClass.XDataRead(pLine, out AxisLineClass G);
                            // The suffix is assigned whenever axis-line data is present, even if
                            // it is empty.
                            pVarData = G.Text1.Suffix;
                        }
                        // If the polyline carries both records, the arc suffix is read last and
                        // replaces the line suffix.
                        if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisArc))
                        {
                            XDataClass.XDataRead(pLine, out AxisArcClass G2);
                            pVarData = G2.Text1.Suffix;
                        }
                        // The transaction only read the polyline, so committing it writes nothing.
                        tr.Commit();
                    }
                }
                catch { pVarData = null; }
            }
        }

        /// <summary>
        /// Applies the edited suffix to every axis record present, with no selection check. Any
        /// exception is swallowed, leaving the edit unapplied.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity pAcadEntity = (AcadEntity)pUnk;
            if (pAcadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pAcadLWPolyline = (AcadLWPolyline)pAcadEntity;
                try
                {
                    Polyline pLine = null;
                    Document _doc = Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock docLock = _doc.LockDocument())
                    {
                        Database _db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            // Opened for write so that XDataUpdate can replace the extended data
                            // in place.
                            pLine = (Polyline)tr.GetObject(new ObjectId(pAcadLWPolyline.ObjectID), OpenMode.ForWrite);

                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisLine))
                            {
                                XDataClass.XDataRead(pLine, out AxisLineClass G);
                                // A null varData throws on ToString; the catch absorbs it, and no
                                // commit happens.
                                G.Text1.Suffix = varData.ToString();
                                XDataClass.XDataUpdate(ref pLine, G);
                            }
                            if (XDataClass.IsEntHasXData(pLine, XDataClass.XDataKeyAxisArc))
                            {
                                XDataClass.XDataRead(pLine, out AxisArcClass G2);
                                G2.Text1.Suffix = varData.ToString();
                                // Writes back the full arc record, so fields other than
                                // Text1.Suffix are preserved as they were decoded.
                                XDataClass.XDataUpdate(ref pLine, G2);
                            }
                            tr.Commit();
                        }
                    }
                    // Redraws after the lock is released so the changed suffix becomes visible.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch { }
            }
        }

        public void Disconnect()
        {
            // Drops the sink stored by Connect.
            m_pSink = null;
        }
    }
}
