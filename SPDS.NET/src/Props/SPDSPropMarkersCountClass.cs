/*
 * Exposes, as a dynamic property in the AutoCAD Properties palette, how many markers are drawn for
 * a lightweight polyline whose extended data holds an axis line or axis arc record.
 * IsPropertyEnabled shows the property only for a single implied selection that carries readable
 * axis data. GetCurrentValueData turns the stored marker flags into a count. SetCurrentValueData
 * turns an entered count back into flags and writes the record back. The count last read is kept
 * in oldc, so a read must come before a write for an out-of-range entry to fall back to it.
 */
using System;
using System.Runtime.InteropServices;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("39C1FFB8-11C3-48EA-9D61-A6D61D9EC214")]
    [ProgId("SPDS.Property.MarkersCount")]
    [ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2))]

    public class SPDSPropMarkersCountClass
        : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2
         , Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
    {
        /// <summary>
        /// Standard COM HRESULT for "not implemented", raised by GetCurrentValueName.
        /// </summary>
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>
        /// Notification sink handed over in Connect and released in Disconnect.
        /// </summary>
        private Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Marker count from the most recent GetCurrentValueData call, which SetCurrentValueData
        /// substitutes for an entry outside 1 to 3. It stays 0 until a read has found axis data.
        /// </summary>
        private int oldc;

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // The same value as the Guid attribute on the class.
            propGUID = new Guid("39C1FFB8-11C3-48EA-9D61-A6D61D9EC214");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.MarkerCount;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early return below hides the property.
            bEnabled = 0;

            if (pUnk == null)
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Database db = doc.Database;
            Editor ed = doc.Editor;
            // The implied (pickfirst) selection must hold exactly one object. With several objects
            // selected, the property is hidden.
            PromptSelectionResult rs = ed.SelectImplied();
            if (rs.Value == null || rs.Status != PromptStatus.OK || rs.Value.Count != 1)
                return;

            AcadEntity acadEnt = (AcadEntity)pUnk;
            // Only lightweight polylines are examined, and any other entity type leaves the
            // property disabled.
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acadEnt;
                try
                {
                    Polyline aplPoly;
                    // The palette calls in outside a command, so the document is locked here
                    // before its database is touched.
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction trans = new OpenCloseTransaction())
                        {
                            // Builds the managed id from the COM entity's ObjectID so that the
                            // same polyline can be opened through the transaction.
                            ObjectId id = new ObjectId(pl.ObjectID);
                            aplPoly = (Polyline)trans.GetObject(id, OpenMode.ForRead);
                            AxisLineClass axLine;
                            // The key check and a successful read are both required, so a record
                            // that fails to parse leaves the property disabled. Either record type
                            // enables it.
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(aplPoly, out axLine))
                            {
                                bEnabled = 1;
                            }
                            AxisArcClass axArc;
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(aplPoly, out axArc))
                            {
                                bEnabled = 1;
                            }
                            trans.Commit();
                        }
                    }
                }
                catch
                {
                    // Any failure while opening or reading hides the property instead of surfacing
                    // an error.
                    bEnabled = 0;
                }
            }
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            // Reports through E_NOTIMPL that no separate display name is given; the value itself
            // comes from GetCurrentValueData.
            throw new COMException(null, E_NOTIMPL);
        }

        #endregion IDynamicProperty2 Members

        #region ICategorizeProperties Members

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property of this class maps to category 0, which GetCategoryName names after
            // the application.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        #endregion ICategorizeProperties Members

        public void Connect(object pSink)
        {
            m_pSink = (Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionResult rs = ed.SelectImplied();
            if (rs.Value == null || rs.Status != PromptStatus.OK || rs.Value.Count != 1)
                return;

            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acadEnt;
                try
                {
                    Polyline aplPoly;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction trans = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId(pl.ObjectID);
                            aplPoly = (Polyline)trans.GetObject(id, OpenMode.ForWrite);
                            // The line and arc branches are independent. If a polyline held both
                            // records, the arc count would be read second and would replace the
                            // line count in pVarData and oldc.
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass axLine;
                                XDataClass.XDataRead(aplPoly, out axLine);
                                int c = 1;
                                // Marker 1 is always drawn and each further enabled marker adds
                                // one; with Marker2 off and Marker3 on the count reads as 2 even
                                // though SetCurrentValueData would store the first two.
                                c += axLine.Marker2 ? 1 : 0;
                                c += axLine.Marker3 ? 1 : 0;
                                // Remembered so that SetCurrentValueData can restore this count
                                // when the user enters something outside the range.
                                oldc = c;
                                pVarData = c;
                            }
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axArc;
                                XDataClass.XDataRead(aplPoly, out axArc);
                                // Every arc marker is an optional flag, so the count runs from 0
                                // to 3. For example, Marker1 and Marker3 on with Marker2 off gives
                                // 2.
                                int c = 0;
                                c += axArc.Marker1 ? 1 : 0;
                                c += axArc.Marker2 ? 1 : 0;
                                c += axArc.Marker3 ? 1 : 0;
                                oldc = c;
                                pVarData = c;
                            }

                            trans.Commit();
                        }
                    }
                }
                catch
                {
                    // A read failure leaves the palette field blank.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acadEnt;
                try
                {
                    Polyline aplPoly;
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        Database db = Application.DocumentManager.MdiActiveDocument.Database;
                        using (OpenCloseTransaction trans = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId(pl.ObjectID);
                            aplPoly = (Polyline)trans.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass axLine;
                                XDataClass.XDataRead(aplPoly, out axLine);
                                // Convert.ToInt32 rounds a fractional entry to the nearest
                                // integer, with halves going to the even one, so 2.6 becomes 3 and
                                // 2.5 becomes 2. A non-numeric entry throws and is swallowed by
                                // the catch below.
                                int c = Convert.ToInt32(varData);
                                // An out-of-range entry falls back to the last count read. For
                                // example, typing 5 after a read of 2 turns Marker2 on and Marker3
                                // off.
                                if (c < 1 || c > 3)
                                    c = oldc;
                                // Marker 1 is not a stored flag for lines, so only Marker2 and
                                // Marker3 are set, and they are filled in order from the lowest.
                                if (c == 1)
                                {
                                    axLine.Marker2 = false;
                                    axLine.Marker3 = false;
                                }
                                if (c == 2)
                                {
                                    axLine.Marker2 = true;
                                    axLine.Marker3 = false;
                                }
                                if (c == 3)
                                {
                                    axLine.Marker2 = true;
                                    axLine.Marker3 = true;
                                }
                                // The record is passed back to XDataUpdate even when no branch
                                // above matched.
                                XDataClass.XDataUpdate(ref aplPoly, axLine);
                            }
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axArc;
                                XDataClass.XDataRead(aplPoly, out axArc);
                                int c = Convert.ToInt32(varData);
                                // For arcs, oldc may be 0 when no markers were on at read time. An
                                // entry of 0 or 4 then keeps c at 0, no branch matches, and the
                                // flags are rewritten unchanged.
                                if (c < 1 || c > 3)
                                    c = oldc;
                                // Every valid count turns Marker1 on and fills the markers in
                                // order, so no count leaves Marker2 or Marker3 on without the ones
                                // before it.
                                if (c == 1)
                                {
                                    axArc.Marker1 = true;
                                    axArc.Marker2 = false;
                                    axArc.Marker3 = false;
                                }
                                if (c == 2)
                                {
                                    axArc.Marker1 = true;
                                    axArc.Marker2 = true;
                                    axArc.Marker3 = false;
                                }
                                if (c == 3)
                                {
                                    axArc.Marker1 = true;
                                    axArc.Marker2 = true;
                                    axArc.Marker3 = true;
                                }
                                XDataClass.XDataUpdate(ref aplPoly, axArc);
                            }
                            trans.Commit();
                        }
                    }
                    // Flushes pending graphics so the edit is shown at once; a failure earlier
                    // skips this step.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch
                {
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
