/*
 * Puts the X coordinate of a level mark's base point into AutoCAD's Properties palette as an
 * editable double, using the OPM IDynamicProperty2 interface. IsPropertyEnabled shows the row only
 * for lightweight polylines whose XData is of the LevelMark type. GetCurrentValueData loads a
 * LevelMarkClass from that XData and returns Point0_X. SetCurrentValueData changes the same field,
 * writes the object back with XDataUpdate and regenerates the polyline. The host's notification
 * sink is held between Connect and Disconnect.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcadDbEntity = Autodesk.AutoCAD.Interop.Common.AcadEntity;
using SPDSApp = SPDS.NET.MainClass;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Must match the Guid that GetGUID returns, since both name the same property.
    /// </summary>
    [Guid("3C46F691-6130-4DF8-94ED-D016D9BDBA57")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SPDS.Property.BasePointX")]
    public class SPDSPropBasePointXClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink handed over in Connect and released in Disconnect. It is null before
        /// the first Connect and after Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("3C46F691-6130-4DF8-94ED-D016D9BDBA57");
        }

        public void GetDisplayName(out string szName)
        {
            szName = SPDSApp.lang.LevelMark.BasePointX;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // A default of 0 means every early return hides the property.
            bEnabled = 0;
            if (pUnk == null)
                return;
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var entity = (AcadDbEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                var polyline = (AcadLWPolyline)entity;
                var id = new ObjectId(new IntPtr(polyline.ObjectID));
                // Only LevelMark XData enables the row. A polyline with other XData, or none,
                // stays hidden.
                bEnabled = XDataClass.IsEntHasAnyXData(id, new[] { EntityTypeEnum.LevelMark }) ? 1 : 0;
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
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Category 0 for every dispid, paired with a category name that ignores propcat,
            // places the row in the application's category.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = SPDSApp.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            // The cast throws InvalidCastException if the host passes an object that does not
            // implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            // A missing active document leaves pVarData exactly as passed in.
            if (doc == null)
                return;
            var entity = (AcadDbEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                var polyline = (AcadLWPolyline)entity;
                var id = new ObjectId(new IntPtr(polyline.ObjectID));
                try
                {
                    LevelMarkClass levelMark;
                    // If the polyline has no LevelMark XData, pVarData keeps whatever value the
                    // caller supplied.
                    if (XDataClass.XDataRead(id, out levelMark))
                    {
                        pVarData = levelMark.Point0_X;
                    }
                }
                catch
                {
                    // A failed XData read reports no value rather than raising into the COM host.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;
            var entity = (AcadDbEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                var polyline = (AcadLWPolyline)entity;
                var id = new ObjectId(new IntPtr(polyline.ObjectID));
                try
                {
                    LevelMarkClass levelMark;
                    if (XDataClass.XDataRead(id, out levelMark))
                    {
                        // Requires a boxed double, as promised by VT_R8. Any other boxed type
                        // throws into the empty catch, and the stored X is left as it was.
                        levelMark.Point0_X = (double)varData;
                        XDataClass.XDataUpdate(id, levelMark);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The polyline is regenerated even if the read failed or nothing changed, so
                    // the display follows the stored XData.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// Explicit interface members forward to the public methods so both call paths run the same
        /// code.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);

        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);
    }
}
