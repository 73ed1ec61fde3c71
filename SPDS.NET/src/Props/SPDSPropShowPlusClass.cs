/*
 * Exposes a boolean property in AutoCAD's Properties palette that reads and writes the ShowPlus
 * flag kept in the extended data of level-mark and level-plan-mark lightweight polylines.
 * IsPropertyEnabled enables the row when xdata of either kind is present. The get and set paths
 * try the LevelMarkClass reader first, fall back to LevelPlanMarkerClass and use whichever
 * succeeds first. A set that gets past the polyline check ends by regenerating the polyline, even
 * after a failure.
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
    [Guid("B6699021-6A3D-48B9-8448-F81C9927C22E")]
    [ProgId("SPDS.Property.ShowPlus")]
    [ClassInterface(ClassInterfaceType.None)]
     [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropShowPlusClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink received through Connect; Disconnect sets it back to null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("B6699021-6A3D-48B9-8448-F81C9927C22E");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.ShowPlus;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BOOL declares the value as a boolean; both kinds return their ShowPlus field as a
            // .NET bool.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Starts at 0 and reports 1 only when a document is active, the entity is a lightweight
        /// polyline and it carries LevelMark or LevelPlanMark xdata.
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
                    EntityTypeEnum.LevelMark,
                    EntityTypeEnum.LevelPlanMark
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
        /// Sets pVarData to null for a null entity or when a reader throws; with no active document
        /// or a non-polyline entity it returns without touching pVarData.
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
                // A polyline with LevelPlanMark data fails this read and gets its flag from the
                // second one. With neither kind, pVarData keeps its incoming value.
                if (XDataClass.XDataRead(aLWPlineId, out LevelMarkClass lvlMark))
                {
                    pVarData = lvlMark.ShowPlus;
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out LevelPlanMarkerClass lvlPlan))
                {
                    pVarData = lvlPlan.ShowPlus;
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        /// <summary>
        /// Follows the same reader order as GetCurrentValueData, so only the first kind found is
        /// updated.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            var ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            var aLWPline = (AcadLWPolyline)ent;
            var aLWPlineId = new ObjectId((IntPtr)aLWPline.ObjectID);

            try
            {
                if (XDataClass.XDataRead(aLWPlineId, out LevelMarkClass lvlMark))
                {
                    // Convert.ToBoolean takes a bool as is and parses strings such as "True"; a
                    // null value yields false, and a string it cannot parse throws and is
                    // swallowed below.
                    lvlMark.ShowPlus = Convert.ToBoolean(varData);
                    XDataClass.XDataUpdate(aLWPlineId, lvlMark);
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out LevelPlanMarkerClass lvlPlan))
                {
                    lvlPlan.ShowPlus = Convert.ToBoolean(varData);
                    XDataClass.XDataUpdate(aLWPlineId, lvlPlan);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Runs after the polyline check on success or failure, so the entity is redrawn
                // from whatever its xdata now holds.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(aLWPlineId); 
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region Interface Implementations

        /// <summary>
        /// These explicit members forward to the public methods so calls through the interfaces
        /// reach the same code.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);

        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

         void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);

        #endregion
    }
}
