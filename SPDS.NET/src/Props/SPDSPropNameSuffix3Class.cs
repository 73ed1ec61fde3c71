/*
 * Shows the suffix of an axis polyline's third name as a string property in AutoCAD's Properties
 * palette, through the OPM IDynamicProperty2 COM interface. The host asks IsPropertyEnabled
 * whether the row is active, reads through GetCurrentValueData and writes through
 * SetCurrentValueData. Each of these turns pUnk into a managed Polyline inside a document lock and
 * an OpenCloseTransaction, and then works on the axis-line or axis-arc record stored in its XData.
 * Reading and enabling need a single preselected object and a set Marker3 flag, while writing
 * updates Text3.Suffix in every record present without checking either condition.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.OPM;
using System;
using System.Runtime.InteropServices;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Color = Autodesk.AutoCAD.Colors.Color;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using Geo = Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Props
{
    // УФ: Наименование третье {C205B68F-E234-4367-ACC0-09DF54714175}
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C205B68F-E234-4367-ACC0-09DF54714175")]
    [ProgId("SPDS.Property.NameSuffix3")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropNameSuffix3Class : IDynamicProperty2,
        ICategorizeProperties
    {
        /// <summary>
        /// Assigned in Connect and reset in Disconnect; nothing here raises notifications through
        /// it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        #region [» Implementation of IDynamicProperty2 «]

        /// <summary>
        /// Returns the same value as the Guid attribute on the class, keeping the interface's
        /// reported identity in line with the COM registration.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            // для COM библиотека
            propGUID = new Guid("C205B68F-E234-4367-ACC0-09DF54714175");
        }
        public void GetDisplayName(out string szName)
        {
            // The label comes from the language table on every call.
            szName = MainClass.lang.Props.Index3; // "Наименование третьей_";
        }
        public void GetCurrentValueType(out UInt16 varType)
        {
            // The value type is a BSTR string, which fits the Suffix string read and the ToString
            // text written.
            varType = (UInt16)VarEnum.VT_BSTR;
        }
        public void IsPropertyEnabled(
            object pUnk, out int bEnabled)
        {
            // Defaults to disabled, so each early exit below leaves the row inactive.
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }

            // Get the active drawing document
            Document doc = acadApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                // With no drawing open there is no editor to query, so the property stays
                // disabled.
                return;
            }
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Look for implied selection
            PromptSelectionResult psr = ed.SelectImplied();

            // Проверка (знак равно '=') - один ли выбран объект
            if (psr.Value == null || psr.Status != PromptStatus.OK || psr.Value.Count != 1)
            {
                // The pickfirst set must hold exactly one object; selecting three entities gives
                // Count 3 and keeps the row disabled.
                return;
            }

            // Cast without a type check; anything whose EntityName is not AcDbPolyline is left
            // disabled.
            AcadEntity obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)obj;
                try
                {
                    AcDb.Polyline acPoly;
                    // Lock the document
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        // Both using blocks dispose the transaction and the lock even if an
                        // exception goes to the catch.
                        using (AcDb.OpenCloseTransaction otrans = new AcDb.OpenCloseTransaction())
                        {
                            // Builds a managed ObjectId from the COM entity's ObjectID so it can
                            // be opened.
                            AcDb.ObjectId id = new AcDb.ObjectId((IntPtr)polyline.ObjectID);

                            // Open the selected object for read
                            acPoly = (AcDb.Polyline)otrans.GetObject(id, AcDb.OpenMode.ForRead);

                            if (acPoly.IsEntHasXData(XDataClass.XDataKeyAxisLine))
                            {
                                acPoly.XDataRead(out Entities.AxisLineClass AxisLine);
                                // Раздел данных по выноске в XData
                                if (AxisLine.Marker3)
                                {
                                    // делаем активным
                                    bEnabled = 1;
                                }
                            }

                            // Tested separately from the line record, so a set Marker3 in either
                            // record enables the row.
                            if (acPoly.IsEntHasXData(XDataClass.XDataKeyAxisArc))
                            {
                                acPoly.XDataRead(out Entities.AxisArcClass AxisArc);
                                // Раздел данных по выноске в XData
                                if (AxisArc.Marker3)
                                {
                                    // делаем активным
                                    bEnabled = 1;
                                }
                            }

                            // The object was only read; Commit just closes it.
                            otrans.Commit();
                        }
                    }
                }
                catch
                {
                    // Errors while opening or decoding XData disable the row rather than surfacing
                    // to the host.
                    bEnabled = 0;
                }
            }
        }
        public void GetDescription(out string szName)
        {
            // Leaves the description empty.
            szName = "";
        }
        public void IsPropertyReadOnly(
            out int bReadonly)
        {
            // Reported as writable at all times; enablement is decided by IsPropertyEnabled.
            bReadonly = 0;
        }
        public void GetCurrentValueName(out string szName)
        {
            // Throws a COM error with a not-implemented code; the value is delivered only by
            // GetCurrentValueData.
            throw new COMException("Not implemented", unchecked((int)0x80004001));
        }
        #endregion

        #region [» Implementation of ICategorizeProperties «]
        public void MapPropertyToCategory(int dispid,
            out int propcat)
        {
            // All dispids go to category 0.
            propcat = 0;
        }
        public void GetCategoryName(int propcat,
            uint lcid, out string categoryName)
        {
            // propcat and lcid are ignored; the label comes from the language table.
            categoryName = MainClass.lang.Props.App; // Приложение;
        }
        #endregion

        #region [» Implementation of Others  «]
        public void Connect(object pSink)
        {
            // The cast fails with an exception if pSink is not an IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        public void GetCurrentValueData(object pUnk,
            ref object pVarData)
        {
            if (pUnk == null)
            {
                // Only this exit sets the output to null; later early returns keep the caller's
                // pVarData.
                pVarData = null;
                return;
            }

            // Get the active drawing document
            Document doc = acadApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Look for implied selection
            PromptSelectionResult psr = ed.SelectImplied();

            // Проверка (знак равно '=') - один ли выбран объект
            if (psr.Value == null || psr.Status != PromptStatus.OK || psr.Value.Count != 1)
            {
                return;
            }

            AcadEntity obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)obj;
                try
                {
                    AcDb.Polyline acPoly;
                    // Lock the document
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (AcDb.OpenCloseTransaction otrans = new AcDb.OpenCloseTransaction())
                        {
                            AcDb.ObjectId id = new AcDb.ObjectId((IntPtr)polyline.ObjectID);

                            // Open the selected object for read
                            acPoly = (AcDb.Polyline)otrans.GetObject(id, AcDb.OpenMode.ForRead);

                            if (acPoly.IsEntHasXData(XDataClass.XDataKeyAxisLine))
                            {
                                // Раздел данных по выноске в XData
                                acPoly.XDataRead(out Entities.AxisLineClass AxisLine);
                                // When Marker3 is clear, pVarData keeps its incoming value.
                                if (AxisLine.Marker3)
                                {
                                    // вывод
                                    pVarData = AxisLine.Text3.Suffix;
                                }
                            }

                            // Because this runs after the line check, an arc record with Marker3
                            // set replaces a line suffix read just before.
                            if (acPoly.IsEntHasXData(XDataClass.XDataKeyAxisArc))
                            {
                                // Раздел данных по выноске в XData
                                acPoly.XDataRead(out Entities.AxisArcClass AxisArc);
                                if (AxisArc.Marker3)
                                {
                                    // вывод
                                    pVarData = AxisArc.Text3.Suffix;
                                }
                            }

                            otrans.Commit();
                        }
                    }
                }
                catch
                {
                    // A read failure yields a null value.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
            {
                // Writing skips the selection check used when reading and acts on the entity
                // behind pUnk.
                return;
            }

            AcadEntity obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)obj;
                try
                {
                    AcDb.Polyline acPoly;
                    // doc is not checked for null; if no drawing is active, LockDocument throws
                    // and the empty catch absorbs it.
                    Document doc = acadApp.DocumentManager.MdiActiveDocument;
                    // Lock the document
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        Database db = acadApp.DocumentManager.MdiActiveDocument.Database;
                        using (AcDb.OpenCloseTransaction otrans = new AcDb.OpenCloseTransaction())
                        {
                            AcDb.ObjectId id = new AcDb.ObjectId((IntPtr)polyline.ObjectID);

                            // Open the selected object for write
                            acPoly = (AcDb.Polyline)otrans.GetObject(id, AcDb.OpenMode.ForWrite);

                            if (acPoly.IsEntHasXData(XDataClass.XDataKeyAxisLine))
                            {
                                // Раздел данных по выноске в XData
                                acPoly.XDataRead(out Entities.AxisLineClass AxisLine);
                                // The suffix is written even when Marker3 is clear; a null varData
                                // throws here, and the uncommitted transaction then discards
                                // everything.
                                AxisLine.Text3.Suffix = varData.ToString();
                                // acPoly is passed by ref along with the edited record.
                                XDataClass.XDataUpdate(ref acPoly, AxisLine);
                            }

                            // If both records exist, each receives the same suffix text.
                            if (acPoly.IsEntHasXData(XDataClass.XDataKeyAxisArc))
                            {
                                // Раздел данных по выноске в XData
                                acPoly.XDataRead(out Entities.AxisArcClass AxisArc);
                                AxisArc.Text3.Suffix = varData.ToString();
                                XDataClass.XDataUpdate(ref acPoly, AxisArc);
                            }

                            // Disposing the OpenCloseTransaction without this Commit would throw
                            // the XData edit away.
                            otrans.Commit();
                        }
                    }
                    // Runs only after a successful write and after the lock is released.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics(); // перерисовка на экране
                }
                catch { }
            }
        }
        public void Disconnect()
        {
            // Releases the sink reference stored by Connect.
            m_pSink = null;
        }
        #endregion
    }
}
