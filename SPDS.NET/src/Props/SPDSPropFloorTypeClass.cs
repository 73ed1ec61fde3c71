/*
 * Exposes the floor covering type of an area mark as an editable text field in the AutoCAD
 * Properties palette, available for lightweight polylines that carry area-mark extended data.
 * Reading takes the FloorType string from the AreaMarkerClass XData. Writing stores the entered
 * string back into that XData and regenerates the entity. Connect and Disconnect keep the
 * notification sink supplied by the palette.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using static SPDS.NET.XDataClass;
using static SPDS.NET.MainClass;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <inheritdoc />
    /// <summary>
    /// Тип покрытия пола.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.FloorType")]
    [Guid("21BA2A63-C93F-4EE8-A32A-A133FA8B0EED")]
    [ComVisible(true)]
    public class SPDSPropFloorTypeClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink received in Connect and released in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <inheritdoc />
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("21BA2A63-C93F-4EE8-A32A-A133FA8B0EED");
        }

        /// <inheritdoc />
        public void GetDisplayName(out string szName)
        {
            szName = lang.AreaMarker.FloorType;
        }

        /// <inheritdoc />
        public void GetCurrentValueType(out ushort varType)
        {
            // The value travels as a string; SetCurrentValueData casts varData to string.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <inheritdoc />
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so each early return or non-polyline entity hides the property.
            bEnabled = 0;
            if (pUnk == null) return;
            var doc = Acap.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                // Enabled only when the polyline holds XData of the AreaMark type.
                bEnabled =
                    XDataClass.IsEntHasAnyXData(id,
                        new[] { EntityTypeEnum.AreaMark }) ? 1 : 0;
            }
        }

        /// <inheritdoc />
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// <inheritdoc />
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        /// <inheritdoc />
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        /// <inheritdoc />
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        /// <inheritdoc />
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = lang.Props.App;
        }

        /// <inheritdoc />
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <inheritdoc />
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // With no object the displayed value is cleared.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            var doc = Acap.DocumentManager.MdiActiveDocument;
            // Without an active document pVarData is returned unchanged.
            if (doc == null) return;
            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                try
                {
                    // If the XData cannot be read, pVarData keeps whatever the caller passed in.
                    if (XDataClass.XDataRead<AreaMarkerClass>(id, out var am))
                        pVarData = am.FloorType;
                }
                catch
                {
                    // A read failure clears the displayed value.
                    pVarData = null;
                }
            }
        }

        /// <inheritdoc />
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                try
                {
                    if (XDataClass.XDataRead<AreaMarkerClass>(id, out var am))
                    {
                        // A null varData stores null; a non-string value throws, is caught below,
                        // and leaves the XData unchanged.
                        am.FloorType = (string)varData;
                        XDataClass.XDataUpdate(id, am);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Regenerates in finally so the entity redraws even after a swallowed
                    // exception.
                    Utils.RegenEntity(id);
                }
            }
        }

        /// <inheritdoc />
        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members forward to the public methods so both call paths give the
        /// same results.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        /// <inheritdoc />
        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }
    }
}
