/*
 * Adds a text-prefix property to AutoCAD's Properties palette for the second label of axis
 * objects, which are lightweight polylines carrying axis-line or axis-arc xdata, and reads and
 * writes the Prefix of the record's Text2. The property is offered only when the record's Marker2
 * flag is set, and the getter returns a value only in that case. The palette calls
 * IsPropertyEnabled, then GetCurrentValueData, then SetCurrentValueData on edit. Each call
 * re-opens the polyline by its COM object id inside an OpenCloseTransaction under a document lock
 * and lets XDataClass read, and for writes update, the matching record.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;
using SPDS.NET;

namespace SPDS.NET.Props
{
    [Guid("1540DEF0-9177-4540-AD80-40DF370C73A0"),
    ProgId("SPDS.Property.NamePrefix2"),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class SPDSPropNamePrefix2Class :
        IDynamicProperty2,
        ICategorizeProperties
    {
        #region Constructors, Destructors, and Helpers

        /// <summary>
        /// Kept only between Connect and Disconnect; nothing here sends change notifications
        /// through it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public SPDSPropNamePrefix2Class()
        { }

        #endregion

        #region IDynamicProperty Members

        /// <summary>
        /// Matches the class's Guid attribute, so the palette ties this property to the registered
        /// COM class.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("1540DEF0-9177-4540-AD80-40DF370C73A0");
        }

        public void GetDisplayName(out string szName)
        {
            // The label is looked up in the loaded language resources.
            szName = MainClass.lang.Props.Prefix2;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // The value is a COM string, like the Text2 prefix it carries.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Sets 1 only for a single pick-first polyline whose axis-line or axis-arc record reads
        /// successfully and has Marker2 set. For example, an axis with Marker2 false stays disabled
        /// even though its xdata is valid.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;
            Document Doc = Application.DocumentManager.MdiActiveDocument;
            if (Doc == null)
                return;
            Database Db = Doc.Database;
            Editor ed = Doc.Editor;
            // The pick-first set must hold exactly one object; an empty or multiple selection
            // returns with 0.
            PromptSelectionResult ers = ed.SelectImplied();
            if ((ers.Value == null) || (ers.Status != PromptStatus.OK) || (ers.Value.Count != 1))
                return;
            // Get selected object
            AcadEntity acadObject = (AcadEntity)pUnk;
            // If selected polyline
            if (acadObject.EntityName == "AcDbPolyline")
            {
                // The numeric ObjectID from the COM wrapper is converted to an ObjectId below to
                // open the managed Polyline.
                AcadLWPolyline acadPolyline = (AcadLWPolyline)acadObject;
                try
                {
                    // The document is locked because the palette calls in outside a command
                    // context.
                    using (DocumentLock docLock = Doc.LockDocument())
                    {
                        using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                        {
                            ObjectId acPolyId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            Polyline acPoly = (Polyline)acTrans.GetObject(acPolyId, OpenMode.ForRead);
                            // Manage axis object properties
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass orig;
                                // Both the successful read and Marker2 are required; if the read
                                // fails, the flag is never tested.
                                if (XDataClass.XDataRead(acPoly, out orig) && orig.Marker2 == true)
                                    bEnabled = 1;
                            }
                            // Evaluated independently of the line branch, so either record type
                            // can enable the property.
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass orig;
                                if (XDataClass.XDataRead(acPoly, out orig) && orig.Marker2 == true)
                                    bEnabled = 1;
                            }

                            // Only reads happen here; the commit just closes the transaction
                            // normally.
                            acTrans.Commit();
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any exception while opening or reading leaves the property disabled.
                    bEnabled = 0;
                }
            }
        }

        public void GetDescription(out string szName)
        {
            // No description is given.
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Reported as always writable; visibility is controlled by IsPropertyEnabled.
            bReadonly = 0;
        }
        /// <summary>
        /// The value is shown as it is, without a display name.
        /// </summary>
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // All dispids map to category 0, which GetCategoryName names the same way regardless
            // of its arguments.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The category label comes from the language resources, ignoring propcat and lcid.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(Object pSink)
        {
            // Throws if the sink does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// A null pUnk returns null; no document or an unsuitable selection leaves pVarData
        /// unchanged. When Marker2 is false, nothing is assigned, so the value the caller passed in
        /// stays.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document Doc = Application.DocumentManager.MdiActiveDocument;
            if (Doc == null)
                return;
            Database Db = Doc.Database;
            Editor ed = Doc.Editor;
            PromptSelectionResult ers = ed.SelectImplied();
            if ((ers.Value == null) || (ers.Status != PromptStatus.OK) || (ers.Value.Count != 1))
                return;
            // Get selected object
            AcadEntity acadObject = (AcadEntity)pUnk;
            // If selected polyline
            if (acadObject.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadPolyline = (AcadLWPolyline)acadObject;
                try
                {
                    using (DocumentLock docLock = Doc.LockDocument())
                    {
                        using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                        {
                            ObjectId acPolyId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            Polyline acPoly = (Polyline)acTrans.GetObject(acPolyId, OpenMode.ForWrite);
                            // Manage axis object properties
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass axisLine;
                                XDataClass.XDataRead(acPoly, out axisLine);
                                // The second text is reported only when Marker2 marks it as in
                                // use.
                                if (axisLine.Marker2)
                                    pVarData = axisLine.Text2.Prefix;
                            }
                            // Runs after the line branch, so if both keys were present the arc's
                            // prefix would win.
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axisArc;
                                XDataClass.XDataRead(acPoly, out axisArc);
                                if (axisArc.Marker2)
                                    pVarData = axisArc.Text2.Prefix;
                            }
                            acTrans.Commit();
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any exception yields null for the palette.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// The explicit interface methods delegate to the public ones so the logic lives in one
        /// place.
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

        /// <summary>
        /// Skips the selection and Marker2 checks used by the getters and writes varData.ToString()
        /// into Text2.Prefix of each axis record found. It then stores the record, commits and
        /// repaints. Exceptions are swallowed, so a failed edit changes nothing and reports
        /// nothing.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;
            // Get selected object
            AcadEntity acadObject = (AcadEntity)pUnk;
            // If selected polyline
            if (acadObject.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadPolyline = (AcadLWPolyline)acadObject;
                try
                {
                    Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock acDocLock = acDoc.LockDocument())
                    {
                        Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
                        using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                        {
                            ObjectId acPolyId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            // Opened for write because the xdata is replaced below.
                            Polyline acPoly = (Polyline)acTrans.GetObject(acPolyId, OpenMode.ForWrite);
                            // Manage axis object properties
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass axisLine;
                                XDataClass.XDataRead(acPoly, out axisLine);
                                axisLine.Text2.Prefix = varData.ToString();
                                // XDataUpdate receives the polyline by ref together with the
                                // edited record and rewrites its xdata from that record.
                                XDataClass.XDataUpdate(ref acPoly, axisLine);
                            }
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axisArc;
                                XDataClass.XDataRead(acPoly, out axisArc);
                                axisArc.Text2.Prefix = varData.ToString();
                                XDataClass.XDataUpdate(ref acPoly, axisArc);
                            }

                            // The commit makes the xdata change permanent; disposing without it
                            // would abort the change.
                            acTrans.Commit();
                        }
                    }
                    // Repaints once the lock is released, so the new prefix shows on the axis.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch (System.Exception)
                {
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #endregion

        #region ICategorizeProperties Members

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid,
            out string categoryName)
        {
            // Keeps the interface's category name identical to the public method's.
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
