/*
 * Adds one editable number to the AutoCAD Properties palette: for a single selected lightweight
 * polyline or circle that carries this program's XData, it shows and edits an offset stored in
 * that XData. The palette calls IsPropertyEnabled to decide whether the row appears,
 * GetCurrentValueData to read the value and SetCurrentValueData to write it. Each of these casts
 * the COM entity it is given and opens the matching managed object by its object id under a
 * document lock and an OpenCloseTransaction. It then reads or rewrites the record through
 * XDataClass. Polylines map to BeginOffset of an axis line or axis arc record, and circles map to
 * AxisOffset of a hole filling record.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM-visible so it can be handed to the property palette through IDynamicProperty2; the GUID
    /// in the attribute is repeated in GetGUID.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("A2369D00-0F1E-4B34-BDFE-20447B904CC2")]
    [ProgId("SPDS.Property.AxisOffset")]
    [ComVisible(true)]
    public class SPDSPropAxisOffsetClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink received in Connect and dropped in Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Returns the same GUID as the class attribute, so the two strings must stay equal.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("A2369D00-0F1E-4B34-BDFE-20447B904CC2");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the current language table, so the palette row follows the UI
            // language.
            szName = MainClass.lang.Props.StartOffset;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Values exchanged through GetCurrentValueData and SetCurrentValueData are doubles.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled. Only a found and readable XData record below turns the row on, and
            // every early return leaves it off.
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            Database db = doc.Database;
            Editor ed = doc.Editor;
            // The row is shown only when exactly one entity is pre-selected. With none or several
            // selected, SelectImplied fails or reports a count other than one, and the property
            // stays disabled.
            PromptSelectionResult selectionRes = ed.SelectImplied();
            if (selectionRes.Value == null || selectionRes.Status != PromptStatus.OK || selectionRes.Value.Count != 1)
            {
                return;
            }
            AcadEntity entity = (AcadEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline lwpl = (AcadLWPolyline)entity;
                try
                {
                    Polyline pl;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            // Converts the COM object id into a managed ObjectId so the same
                            // entity can be opened through the transaction.
                            ObjectId id = new ObjectId((IntPtr)lwpl.ObjectID);
                            pl = (Polyline)tr.GetObject(id, OpenMode.ForRead);
                            AxisLineClass spdsdata;
                            // A polyline qualifies if it carries either an axis line or an axis
                            // arc record that reads back successfully. The key check comes first,
                            // so XDataRead is only tried for the matching record type.
                            if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(pl, out spdsdata))
                            {
                                bEnabled = 1;
                            }
                            AxisArcClass spdsdata1;
                            if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(pl, out spdsdata1))
                            {
                                bEnabled = 1;
                            }
                            tr.Commit();
                        }
                    }
                }
                catch
                {
                    // Any failure while opening or reading leaves the property disabled instead of
                    // raising into the palette.
                    bEnabled = 0;
                    return;
                }
            }
            if (entity.EntityName == "AcDbCircle")
            {
                AcadCircle circle = (AcadCircle)entity;
                try
                {
                    Circle circle1;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId((IntPtr)circle.ObjectID);
                            // Circles qualify only with a readable hole filling record.
                            circle1 = (Circle)tr.GetObject(id, OpenMode.ForWrite);
                            HoleFillingClass spdsdata;
                            if (XDataClass.IsEntHasXData(circle1, XDataClass.XDataKeyHoleFilling) && XDataClass.XDataRead(circle1, out spdsdata))
                            {
                                bEnabled = 1;
                            }
                            tr.Commit();
                        }
                    }
                }
                catch { bEnabled = 0; }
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
            // Throws a COMException carrying E_NOTIMPL instead of supplying a display string for
            // the value.
            throw new COMException("", unchecked((int)0x80004001));
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid goes to category 0, and GetCategoryName returns the application's name
            // for any category, so the row sits in one group named after the application.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // With no entity the value is cleared. The later early returns, for no active document
            // or a selection of other than one entity, leave pVarData as it was passed in.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            Database db = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionResult selectionRes = ed.SelectImplied();
            if (selectionRes.Value == null || selectionRes.Status != PromptStatus.OK || selectionRes.Value.Count != 1)
            {
                return;
            }
            AcadEntity entity = (AcadEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline lwpl = (AcadLWPolyline)entity;
                try
                {
                    Polyline pl;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId((IntPtr)lwpl.ObjectID);
                            pl = (Polyline)tr.GetObject(id, OpenMode.ForWrite);
                            // If a polyline carries both records, the axis arc check runs second,
                            // so its BeginOffset is the value shown.
                            if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass spdsdata;
                                XDataClass.XDataRead(pl, out spdsdata);
                                pVarData = spdsdata.BeginOffset;
                            }
                            if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass spdsdata;
                                XDataClass.XDataRead(pl, out spdsdata);
                                pVarData = spdsdata.BeginOffset;
                            }
                            tr.Commit();
                        }
                    }
                }
                catch
                {
                    // A failure reports no value for the polyline.
                    pVarData = null;
                    return;
                }
            }
            if (entity.EntityName == "AcDbCircle")
            {
                AcadCircle circle = (AcadCircle)entity;
                try
                {
                    Circle circle1;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId((IntPtr)circle.ObjectID);
                            circle1 = (Circle)tr.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(circle1, XDataClass.XDataKeyHoleFilling))
                            {
                                HoleFillingClass spdsdata;
                                XDataClass.XDataRead(circle1, out spdsdata);
                                // For circles the same palette row shows the hole filling record's
                                // AxisOffset rather than a begin offset.
                                pVarData = spdsdata.AxisOffset;
                            }
                            tr.Commit();
                        }
                    }
                    
                }
                catch { pVarData = null; }
            }
        }

        /// <summary>
        /// Writes the new offset into the entity's XData and redraws. Unlike the getter, it does
        /// not check the pre-selection. Any exception is swallowed, so a failed edit leaves the
        /// drawing unchanged without a message.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
            {
                return;
            }
            AcadEntity entity = (AcadEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline lwpl = (AcadLWPolyline)entity;
                try
                {
                    Polyline pl;
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId((IntPtr)lwpl.ObjectID);
                            pl = (Polyline)tr.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass spdsdata;
                                XDataClass.XDataRead(pl, out spdsdata);
                                // varData must be a boxed double. Any other type throws
                                // InvalidCastException here, and the catch below drops the edit.
                                spdsdata.BeginOffset = (double)varData;
                                XDataClass.XDataUpdate(ref pl, spdsdata);
                            }
                            // A polyline with both records gets the new value written into each of
                            // them.
                            if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass spdsdata;
                                XDataClass.XDataRead(pl, out spdsdata);
                                spdsdata.BeginOffset = (double)varData;
                                XDataClass.XDataUpdate(ref pl, spdsdata);
                            }
                            // Committing keeps the XData updates; disposing the transaction
                            // without it would undo them.
                            tr.Commit();
                        }
                    }
                    // Redraws after the lock is released so the changed offset becomes visible.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch
                {
                    return;
                }
            }
            if (entity.EntityName == "AcDbCircle")
            {
                AcadCircle circle = (AcadCircle)entity;
                try
                {
                    Circle circle1;
                    Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                        using (OpenCloseTransaction tr = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId((IntPtr)circle.ObjectID);
                            circle1 = (Circle)tr.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(circle1, XDataClass.XDataKeyHoleFilling))
                            {
                                HoleFillingClass spdsdata;
                                XDataClass.XDataRead(circle1, out spdsdata);
                                spdsdata.AxisOffset = (double)varData;
                                // Rewrites the hole filling record with the new AxisOffset,
                                // passing the circle by ref as the polyline branch does.
                                XDataClass.XDataUpdate(ref circle1, spdsdata);
                            }
                            tr.Commit();
                        }
                    }
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch { }
            }
        }

        public void Disconnect()
        {
            // Releases the sink taken in Connect.
            m_pSink = null;
        }
    }
}
