/*
 * Exposes a begin offset stored on axis entities as an editable floating-point row in AutoCAD's
 * Properties palette, through the OPM IDynamicProperty2 interface. The host first calls
 * IsPropertyEnabled to ask whether the selected object qualifies: a lightweight polyline carrying
 * axis-line or axis-arc XData. GetCurrentValueData reads the offset out of that XData.
 * SetCurrentValueData writes an edited value back with XDataUpdate, then regenerates the entity so
 * the drawing shows the change. Display and category names come from the shared language table on
 * the main class.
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
    /// The COM class Guid must stay equal to the one GetGUID returns, because both identify the
    /// same property to the host.
    /// </summary>
    [Guid("88D4581E-618A-4A79-B4A1-90AB043D67B2")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SPDS.Property.AxisBegOffset")]
    public class SPDSPropAxisBegOffsetClass : IDynamicProperty2, ICategorizeProperties
    {
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("88D4581E-618A-4A79-B4A1-90AB043D67B2");
        }

        public void GetDisplayName(out string szName)
        {
            szName = SPDSApp.lang.Axis.BeginOffset;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts at 0 so that every early return below leaves the property hidden. Only a
            // polyline whose XData matches one of the two axis types turns it on.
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
                // The COM ObjectID is turned into a managed ObjectId because the XData helpers
                // take an ObjectId.
                var id = new ObjectId(new IntPtr(polyline.ObjectID));
                EntityTypeEnum[] types = { EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };
                bEnabled = XDataClass.IsEntHasAnyXData(id, types) ? 1 : 0;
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

        /// <summary>
        /// Every dispid maps to category 0, and GetCategoryName ignores its argument, so the
        /// property always sits under the application's own category.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = SPDSApp.lang.Props.App;
        }

        /// <summary>
        /// No sink field exists in this class, so Connect keeps nothing and Disconnect has nothing
        /// to release.
        /// </summary>
        public void Connect(object pSink)
        {
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            // With no active document the method returns without touching pVarData, unlike the
            // null-object case above, which clears it.
            if (doc == null)
                return;
            var entity = (AcadDbEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                var polyline = (AcadLWPolyline)entity;
                var id = new ObjectId(new IntPtr(polyline.ObjectID));
                try
                {
                    AxisLineClass axisLine;
                    // Line XData is tried first, and a successful read returns at once, so arc
                    // XData is consulted only when the line read fails. An object with neither
                    // leaves pVarData as the caller passed it.
                    if (XDataClass.XDataRead(id, out axisLine))
                    {
                        pVarData = axisLine.BeginOffset;
                        return;
                    }
                    AxisArcClass axisArc;
                    if (XDataClass.XDataRead(id, out axisArc))
                    {
                        pVarData = axisArc.BeginOffset;
                    }
                }
                catch
                {
                    // Any read failure clears the value instead of letting the exception reach the
                    // COM host.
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
                    AxisLineClass axisLine;
                    if (XDataClass.XDataRead(id, out axisLine))
                    {
                        // The unboxing cast needs varData to arrive as a boxed double, matching
                        // the VT_R8 type advertised above. Any other boxed type throws, the empty
                        // catch swallows it, and the XData stays unchanged.
                        axisLine.BeginOffset = (double)varData;
                        XDataClass.XDataUpdate(id, axisLine);
                        return;
                    }
                    AxisArcClass axisArc;
                    if (XDataClass.XDataRead(id, out axisArc))
                    {
                        axisArc.BeginOffset = (double)varData;
                        XDataClass.XDataUpdate(id, axisArc);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even when nothing was written or an exception was swallowed, so the
                    // entity is always redrawn from whatever XData it now holds.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// These explicit interface members forward to the public methods, so COM calls and direct
        /// .NET calls share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);

        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);
    }
}
