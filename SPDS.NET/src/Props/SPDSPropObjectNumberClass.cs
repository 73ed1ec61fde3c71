/*
 * Supplies one text property, the object number, to AutoCAD's property palette for lightweight
 * polylines that carry area-marker extended data. The palette calls IsPropertyEnabled to decide
 * whether to show the property. It calls GetCurrentValueData to read ObjectNumber from the
 * polyline's XData, and SetCurrentValueData to write an edited string back and regenerate the
 * entity. Connect and Disconnect hold and release the palette's notifier. Display and category
 * names come from MainClass.lang.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    [Guid("3DBC47EC-F1AD-4D22-A4A8-9AEB81D23B8E")]
    [ProgId("SPDS.Property.ObjectNumber")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropObjectNumberClass : IDynamicProperty2, ICategorizeProperties
    {
        // hang on to the OPM notifier
        private IDynamicPropertyNotify2 m_pSink;
        public void GetGUID(out Guid propGUID)
        {
            // Returns the same GUID as the class attribute, so keep the two in step when changing
            // either.
            propGUID = new Guid("3DBC47EC-F1AD-4D22-A4A8-9AEB81D23B8E");
        }
        // this is the name displayed in the property grid
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.AreaMarker.ObjectNumber;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR marks the value as a string, matching the string cast in
            // SetCurrentValueData.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early return below hides the property.
            bEnabled = 0;

            if (pUnk == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;

            // Only entities of class "AcDbPolyline" qualify; anything else leaves the property
            // disabled.
            if (acadEntity.EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline poly = (AcadLWPolyline)acadEntity;

            Autodesk.AutoCAD.DatabaseServices.ObjectId plineId =
                new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)poly.ObjectID);
            // Enabled only when the polyline carries area-mark XData, whatever its other contents.
            bEnabled = XDataClass.IsEntHasAnyXData(plineId, EntityTypeEnum.AreaMark) ? 1 : 0;
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Zero keeps the value editable, so the palette can call SetCurrentValueData.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property goes to category 0, whose name GetCategoryName supplies.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            // The cast throws if the sink does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // With no active document, pVarData is left as the caller passed it.
            if (doc == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;

            if (acadEntity.EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline poly = (AcadLWPolyline)acadEntity;

            Autodesk.AutoCAD.DatabaseServices.ObjectId plineId =
                new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)poly.ObjectID);

            try
            {
                // If the read returns false, pVarData stays unchanged; only an exception clears it
                // to null.
                if (XDataClass.XDataRead<AreaMarkerClass>(plineId, out AreaMarkerClass areaMark))
                    pVarData = areaMark.ObjectNumber;
            }
            catch
            {
                pVarData = null;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;

            if (acadEntity.EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline poly = (AcadLWPolyline)acadEntity;

            Autodesk.AutoCAD.DatabaseServices.ObjectId plineId =
                new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)poly.ObjectID);

            try
            {
                // Reads the stored marker first, so its other fields are carried into the update
                // unchanged.
                if (XDataClass.XDataRead<AreaMarkerClass>(plineId, out AreaMarkerClass areaMark))
                {
                    // A value that is not a string makes the cast throw; the catch swallows it and
                    // nothing is written.
                    areaMark.ObjectNumber = (string)varData;
                    XDataClass.XDataUpdate<AreaMarkerClass>(plineId, areaMark);
                }
            }
            catch (Exception) { }
            finally
            {
                // Runs in finally, so the entity is redrawn even when the read fails or the update
                // throws.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineId);
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
