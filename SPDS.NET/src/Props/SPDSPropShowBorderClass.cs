/*
 * Exposes a boolean property in AutoCAD's Properties palette that reads and writes the ShowBorder
 * flag stored in the extended data of area-mark lightweight polylines. IsPropertyEnabled turns the
 * row on only for polylines with AreaMark xdata. GetCurrentValueData reads the flag through
 * XDataRead, and SetCurrentValueData writes it back through XDataUpdate and then regenerates the
 * entity. Connect and Disconnect keep the palette's notification sink.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [Guid("CA12C8C0-12B8-4A23-9C70-C789D1AC6331")]
    [ProgId("SPDS.Property.ShowBorder")]
    [ClassInterface(ClassInterfaceType.None)]
     [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropShowBorderClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink received through Connect; Disconnect sets it back to null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("CA12C8C0-12B8-4A23-9C70-C789D1AC6331");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.AreaMarker.ShowBorder;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BOOL declares the value as a boolean; the read path returns
            // AreaMarkerClass.ShowBorder as a .NET bool.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Reports 1 only when a document is active, the entity is a lightweight polyline and it
        /// carries AreaMark xdata; anything else leaves 0.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null) return;

            var doc = Application.DocumentManager.MdiActiveDocument; if (doc == null) return;

            var ent = (AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                var aLWPline = (AcadLWPolyline)ent;
                // Converts the COM object's numeric ID into a managed ObjectId for the XDataClass
                // helpers.
                var aLWPlineId = new ObjectId((IntPtr)aLWPline.ObjectID);

                var enTps = new[]
                {
                    EntityTypeEnum.AreaMark,
                };

                bEnabled = XDataClass.IsEntHasAnyXData(aLWPlineId, enTps) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName) => szName = "";

        public void IsPropertyReadOnly(out int bReadonly) => bReadonly = 0;

        public void GetCurrentValueName(out string szName) => szName = null;

        /// <summary>
        /// Every dispid maps to category 0, and GetCategoryName names the application for any
        /// category.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat) => propcat = 0;

        public void GetCategoryName(int propcat, uint lcid, out string categoryName) => categoryName = MainClass.lang.Props.App;

        public void Connect(object pSink) => m_pSink = (IDynamicPropertyNotify2) pSink;

        /// <summary>
        /// Sets pVarData to null for a null entity or when the read throws. It leaves pVarData
        /// unchanged with no active document, a non-polyline entity or no AreaMarkerClass xdata.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            var doc = Application.DocumentManager.MdiActiveDocument; if (doc == null) return;

            var ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;
            var aLWPline = (AcadLWPolyline)ent;
            var aLWPlineId = new ObjectId((IntPtr)aLWPline.ObjectID);

            try
            {
                if (XDataClass.XDataRead(aLWPlineId, out AreaMarkerClass areaMark))
                {
                    pVarData = areaMark.ShowBorder;
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            var ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            var aLWPline = (AcadLWPolyline)ent;
            var aLWPlineId = new ObjectId((IntPtr)aLWPline.ObjectID);

            try
            {
                if (XDataClass.XDataRead(aLWPlineId, out AreaMarkerClass areaMark))
                {
                    // Convert.ToBoolean accepts a bool as is and parses strings such as "True" or
                    // "false"; a null value yields false, so the flag is cleared.
                    areaMark.ShowBorder = Convert.ToBoolean(varData);
                    XDataClass.XDataUpdate(aLWPlineId, areaMark);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Runs after the polyline check even when the read or update throws, so the entity
                // is redrawn from its stored data.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(aLWPlineId);
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region Interface Implementations

        /// <summary>
        /// These explicit members forward to the public methods so both call paths share one
        /// implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);

        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

         void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);

        #endregion
    }
}
