/*
 * Shows a true/false bevel flag for weld assemblies in AutoCAD's Properties palette through the
 * OPM IDynamicProperty2 interface. The row appears only when a lightweight polyline's XData reads
 * as a WeldAssemblyClass whose WeldType is TavrPlatePlate. GetCurrentValueData returns the Bevel
 * field. SetCurrentValueData converts the edited value to bool, saves it with XDataUpdate and
 * regenerates the polyline. Unlike the numeric axis and level-mark properties, the value travels
 * as VT_BOOL.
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
    /// Must equal the Guid returned by GetGUID so the host identifies one property.
    /// </summary>
    [Guid("262085C6-5133-4E9A-A3A3-31AE7E005318")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SPDS.Property.Bevel")]
    public class SPDSPropBevelClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Host notification sink, assigned in Connect and cleared in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("262085C6-5133-4E9A-A3A3-31AE7E005318");
        }

        public void GetDisplayName(out string szName)
        {
            szName = SPDSApp.lang.WeldAssembly.Bevel;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BOOL makes the palette present the value as a boolean choice instead of a number.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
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
                WeldAssemblyClass weldAssembly;
                // The && short-circuits, so WeldType is examined only after XDataRead has
                // succeeded and filled weldAssembly. Unlike the get and set methods, this read has
                // no try around it.
                bEnabled = XDataClass.XDataRead(id, out weldAssembly)
                    && weldAssembly.WeldType == WeldAssemblyTypeEnum.TavrPlatePlate ? 1 : 0;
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
            // One category for every dispid, and the category name ignores propcat, so the row is
            // grouped with the other application properties.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = SPDSApp.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            // The cast throws InvalidCastException if the sink is not an IDynamicPropertyNotify2.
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
            // No active document means pVarData is returned unchanged.
            if (doc == null)
                return;
            var entity = (AcadDbEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                var polyline = (AcadLWPolyline)entity;
                var id = new ObjectId(new IntPtr(polyline.ObjectID));
                try
                {
                    WeldAssemblyClass weldAssembly;
                    if (XDataClass.XDataRead(id, out weldAssembly))
                    {
                        // Bevel is returned whenever WeldAssembly XData reads, whatever the
                        // WeldType. The enabled check is what keeps other weld types from showing
                        // the row.
                        pVarData = weldAssembly.Bevel;
                    }
                }
                catch
                {
                    // On a read failure the value is cleared rather than letting an exception
                    // cross into COM.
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
                    WeldAssemblyClass weldAssembly;
                    if (XDataClass.XDataRead(id, out weldAssembly))
                    {
                        // Convert.ToBoolean accepts a boxed bool and also numbers, where any
                        // nonzero value such as -1 gives true and 0 gives false. The value
                        // therefore need not arrive as exactly bool, unlike the double casts in
                        // the numeric properties.
                        weldAssembly.Bevel = Convert.ToBoolean(varData);
                        XDataClass.XDataUpdate(id, weldAssembly);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Regeneration runs even after a swallowed exception or a failed read, keeping
                    // the drawing in step with the stored XData.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// These forward the interface calls to the public methods so COM and .NET callers share
        /// one code path.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);

        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);
    }
}
