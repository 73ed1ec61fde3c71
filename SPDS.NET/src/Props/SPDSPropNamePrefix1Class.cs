/*
 * Adds a text-prefix property to AutoCAD's Properties palette for axis objects, which are
 * lightweight polylines carrying axis-line or axis-arc xdata, and reads and writes the Prefix of
 * the record's Text1. The palette calls IsPropertyEnabled to decide whether to offer the property,
 * GetCurrentValueData to fill it and SetCurrentValueData when the user edits it. Each of these
 * re-opens the polyline from the COM object's id inside an OpenCloseTransaction under a document
 * lock and uses the xdata key to choose the record type read through XDataClass. Writes change
 * only the prefix and store the whole record back with XDataUpdate.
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
    [Guid("F6A7F088-B211-4A79-80B2-B7073EE083CB"),
    ProgId("SPDS.Property.NamePrefix1"),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class SPDSPropNamePrefix1Class :
        IDynamicProperty2,
        ICategorizeProperties
    {
        #region Constructors, Destructors, and Helpers

        /// <summary>
        /// Set by Connect and cleared by Disconnect; no member of this class sends notifications
        /// through it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public SPDSPropNamePrefix1Class()
        { }

        #endregion

        #region IDynamicProperty Members

        /// <summary>
        /// Gives the same GUID as the class's Guid attribute, so the palette matches this property
        /// to the registered COM class.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("F6A7F088-B211-4A79-80B2-B7073EE083CB");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the loaded language resources rather than a fixed string.
            szName = MainClass.lang.Props.Prefix1;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declares a COM string, matching the string Prefix returned and stored below.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Sets 1 only when exactly one object is pick-first selected, it is a lightweight
        /// polyline, and its axis-line or axis-arc xdata reads successfully; every early return and
        /// any exception leave 0.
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
            // SelectImplied gives the pick-first set; for example, two selected axes give Count 2,
            // so the method returns with 0.
            PromptSelectionResult ers = ed.SelectImplied();
            if ((ers.Value == null) || (ers.Status != PromptStatus.OK) || (ers.Value.Count != 1))
                return;
            // Get selected object
            AcadEntity acadObject = (AcadEntity)pUnk;
            // If selected polyline
            if (acadObject.EntityName == "AcDbPolyline")
            {
                // The COM wrapper exposes only a numeric object id, which is turned into an
                // ObjectId below to open the managed Polyline.
                AcadLWPolyline acadPolyline = (AcadLWPolyline)acadObject;
                try
                {
                    // The database is locked before the entity is opened, because the palette
                    // calls in outside any command.
                    using (DocumentLock docLock = Doc.LockDocument())
                    {
                        // OpenCloseTransaction opens and closes objects directly instead of going
                        // through the database's transaction manager.
                        using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                        {
                            ObjectId acPolyId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            Polyline acPoly = (Polyline)acTrans.GetObject(acPolyId, OpenMode.ForRead);
                            // Manage axis object properties
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass orig;
                                // A key alone is not enough; the record must also parse into an
                                // AxisLineClass.
                                if (XDataClass.XDataRead(acPoly, out orig))
                                    bEnabled = 1;
                            }
                            // This check runs whether or not the line check matched, so a
                            // successful read of either record enables the property.
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass orig;
                                if (XDataClass.XDataRead(acPoly, out orig))
                                    bEnabled = 1;
                            }

                            // Nothing is changed here, so the commit only ends the transaction
                            // normally.
                            acTrans.Commit();
                        }
                    }
                }
                catch (System.Exception)
                {
                    // Any failure, such as a cast or an open error, keeps the property disabled.
                    bEnabled = 0;
                }
            }
        }

        /// <summary>
        /// No description text is supplied.
        /// </summary>
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always editable; whether the field appears at all depends on IsPropertyEnabled.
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
            // Every dispid goes to category 0, and GetCategoryName gives one name whatever
            // category it is asked about.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The category label also comes from the language resources, for both propcat and
            // lcid.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(Object pSink)
        {
            // The cast throws if the palette passes an object that does not implement
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Uses the same selection checks as IsPropertyEnabled. A null pUnk returns null, but with
        /// no document or the wrong selection pVarData is left as the caller passed it.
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
                                pVarData = axisLine.Text1.Prefix;
                            }
                            // Checked after the line record, so if a polyline carried both keys
                            // the arc's prefix would be the one returned.
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axisArc;
                                XDataClass.XDataRead(acPoly, out axisArc);
                                pVarData = axisArc.Text1.Prefix;
                            }
                            acTrans.Commit();
                        }
                    }
                }
                catch (System.Exception)
                {
                    // On any exception the palette receives null.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// The explicit interface members forward to the public methods, so palette calls and
        /// direct calls share one body.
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
        /// Unlike the getters, this does not check the pick-first selection. It stores
        /// varData.ToString() as Text1.Prefix in each axis record present, writes the record back
        /// and repaints. Exceptions are swallowed, so a failed edit leaves the drawing unchanged
        /// without a message.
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
                            // Opened for write because XDataUpdate changes the polyline's xdata.
                            Polyline acPoly = (Polyline)acTrans.GetObject(acPolyId, OpenMode.ForWrite);
                            // Manage axis object properties
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass axisLine;
                                XDataClass.XDataRead(acPoly, out axisLine);
                                axisLine.Text1.Prefix = varData.ToString();
                                // The whole record is written back, so its other fields are stored
                                // again with the values just read.
                                XDataClass.XDataUpdate(ref acPoly, axisLine);
                            }
                            if (XDataClass.IsEntHasXData(acPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axisArc;
                                XDataClass.XDataRead(acPoly, out axisArc);
                                axisArc.Text1.Prefix = varData.ToString();
                                XDataClass.XDataUpdate(ref acPoly, axisArc);
                            }

                            // Without this commit, disposing the transaction would discard the
                            // xdata change.
                            acTrans.Commit();
                        }
                    }
                    // Called after the lock and transaction are released, so the axis is redrawn
                    // with its new prefix.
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
            // Forwards to the public GetCategoryName so both entry points give the same name.
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
