/*
 * Exposes a sheet-number text property in AutoCAD's Properties palette for lightweight polylines
 * that carry this application's extended data. The palette asks IsPropertyEnabled whether the row
 * applies to a picked entity, reads the value through GetCurrentValueData and writes edits through
 * SetCurrentValueData. Both value paths turn the COM entity into an ObjectId, then try each
 * supported entity kind's xdata reader in a fixed order and use the first one that succeeds.
 * Connect and Disconnect hold and clear the notification sink the palette hands over.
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
    [Guid("54D746DE-909B-4242-B7F9-4BD629A141E0")]
    [ProgId("SPDS.Property.SheetNumber")]
    [ClassInterface(ClassInterfaceType.None)]
     [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropSheetNumberClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink received through Connect; Disconnect sets it back to null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Returns the same GUID as the class's Guid attribute, so the property's identity matches
        /// the CLSID it is exposed under.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("54D746DE-909B-4242-B7F9-4BD629A141E0");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.SheetNumber;
        }

        /// <summary>
        /// Declared as a BSTR, so the value handed back is a string: Section, View and ViewLabel
        /// supply their Sheet field, the other kinds their SheetNumber.
        /// </summary>
        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Starts at 0 and reports 1 only when a document is active, the entity is a lightweight
        /// polyline and XDataClass finds xdata of one of the six listed kinds on it.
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
                // Converts the COM object's numeric ID into a managed ObjectId so the XDataClass
                // helpers can find the entity.
                var aLWPlineId = new ObjectId((IntPtr)aLWPline.ObjectID);

                var enTps = new[]
                {
                    EntityTypeEnum.NodalLeader,
                    EntityTypeEnum.NodalSecantLeader,
                    EntityTypeEnum.NodeMark,
                    EntityTypeEnum.Section,
                    EntityTypeEnum.View,
                    EntityTypeEnum.ViewLabel
                };

                bEnabled = XDataClass.IsEntHasAnyXData(aLWPlineId, enTps) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName) => szName = "";

        /// <summary>
        /// 0 marks the value as editable, which lets palette edits reach SetCurrentValueData.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly) => bReadonly = 0;

        public void GetCurrentValueName(out string szName) => szName = null;

        /// <summary>
        /// Every dispid maps to category 0, and GetCategoryName returns the application's name for
        /// any category, so the row is grouped under that one heading.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat) => propcat = 0;

        public void GetCategoryName(int propcat, uint lcid, out string categoryName) => categoryName = MainClass.lang.Props.App;

        /// <summary>
        /// A sink that is not an IDynamicPropertyNotify2 makes this cast throw.
        /// </summary>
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
                // The readers run in a fixed order and the first that returns true supplies the
                // value. For a polyline carrying NodeMark data, the first two reads return false
                // and the third returns nodeMark.SheetNumber. If no reader matches, pVarData keeps
                // its incoming value.
                if (XDataClass.XDataRead(aLWPlineId, out NodalLeaderClass nodalLead))
                {
                    pVarData = nodalLead.SheetNumber;
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out NodalSecantLeaderClass nodalSec))
                {
                    pVarData = nodalSec.SheetNumber;
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out NodeMarkClass nodeMark))
                {
                    pVarData = nodeMark.SheetNumber;
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out SectionClass sect))
                {
                    pVarData = sect.Sheet;
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out ViewClass view))
                {
                    pVarData = view.Sheet;
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out ViewLabelClass viewLabel))
                {
                    pVarData = viewLabel.Sheet;
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        /// <summary>
        /// Uses the same reader order as GetCurrentValueData, writes the new text into the first
        /// kind found and saves it with XDataUpdate. varData.ToString() turns any value into a
        /// string; a null value throws inside the try and is swallowed.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            var ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline")
                return;

            var aLWPline = (AcadLWPolyline)ent;
            var aLWPlineId = new ObjectId((IntPtr)aLWPline.ObjectID);

            try
            {
                if (XDataClass.XDataRead(aLWPlineId, out NodalLeaderClass nodalLead))
                {
                    nodalLead.SheetNumber = varData.ToString();
                    XDataClass.XDataUpdate(aLWPlineId, nodalLead);
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out NodalSecantLeaderClass nodalSec))
                {
                    nodalSec.SheetNumber = varData.ToString();
                    XDataClass.XDataUpdate(aLWPlineId, nodalSec);
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out NodeMarkClass nodeMark))
                {
                    nodeMark.SheetNumber = varData.ToString();
                    XDataClass.XDataUpdate(aLWPlineId, nodeMark);
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out SectionClass sect))
                {
                    sect.Sheet = varData.ToString();
                    XDataClass.XDataUpdate(aLWPlineId, sect);
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out ViewClass view))
                {
                    view.Sheet = varData.ToString();
                    XDataClass.XDataUpdate(aLWPlineId, view);
                    return;
                }

                if (XDataClass.XDataRead(aLWPlineId, out ViewLabelClass viewLabel))
                {
                    viewLabel.Sheet = varData.ToString();
                    XDataClass.XDataUpdate(aLWPlineId, viewLabel);
                }

            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Runs on every path past the polyline check, failures included, so the entity is
                // redrawn from whatever xdata it now holds.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(aLWPlineId);
            }
            
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region Interface Implementations

        /// <summary>
        /// These explicit members forward to the public methods, so calls through the interface and
        /// direct calls share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);

        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

         void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);

        #endregion
    }
}
