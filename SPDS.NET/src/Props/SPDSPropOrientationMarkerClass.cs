using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM-visible boolean property for the axis orientation marker; serves both straight and arc
    /// axes.
    /// </summary>
    [Guid("5690FA62-D447-4B4D-BF86-4AA790C0CF64")]
    [ProgId("SPDS.Property.OrientationMarker")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropOrientationMarkerClass : IDynamicProperty2, ICategorizeProperties
    {
        // hang on to the OPM notifier
        private IDynamicPropertyNotify2 m_pSink;

        // the GUID is what makes this instance based and not attached to
        // a particlar class of entity - so we have one class for one entity
        // and one for many with different GUIDs
        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the class Guid attribute.
            propGUID = new Guid("5690FA62-D447-4B4D-BF86-4AA790C0CF64");
        }

        // this is the name displayed in the property grid
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.Marker0;
        }

        // this tells the proerty grid that the value is actually an boolean
        public void GetCurrentValueType(out ushort varType)
        {            
            // Boolean type, matching the Marker0 flag on both axis data classes.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;

            if (acadEntity.EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline poly = (AcadLWPolyline)acadEntity;

            Autodesk.AutoCAD.DatabaseServices.ObjectId plineId =
                new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)poly.ObjectID);
            // Either axis kind enables the property; both store the same Marker0 flag.
            EntityTypeEnum[] plineType = new EntityTypeEnum[2] {
                EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };
            // Disabled unless the polyline carries axis line or axis arc extended data.
            bEnabled = XDataClass.IsEntHasAnyXData(plineId, plineType) ? 1 : 0;
        }

        // none implemented
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        // none implemented
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        // none implemented
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        // nothing to do here
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        // this gives the name of the category
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        // connect to the OPM for us to notify about property changes
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        // get the current value given the entity
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;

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
                // Straight axis data is tried first; return keeps an arc read from running once a
                // line was found.
                if (XDataClass.XDataRead<AxisLineClass>(plineId, out AxisLineClass axisLine))
                {
                    pVarData = axisLine.Marker0;
                    return;
                }

                // Reached only when no axis line data was read; if neither exists pVarData is
                // unchanged.
                if (XDataClass.XDataRead<AxisArcClass>(plineId, out AxisArcClass axisArc))
                    pVarData = axisArc.Marker0;
            }
            catch
            {
                pVarData = null;
            }
        }

        // given an entity and a value for it, set the data for the XDATA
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
                if (XDataClass.XDataRead<AxisLineClass>(plineId, out AxisLineClass axisLine))
                {
                    // Same order as the read: the straight axis wins, and return skips the arc
                    // branch so only one record is updated.
                    axisLine.Marker0 = Convert.ToBoolean(varData);
                    XDataClass.XDataUpdate<AxisLineClass>(plineId, axisLine);
                    return;
                }

                if (XDataClass.XDataRead<AxisArcClass>(plineId, out AxisArcClass axisArc))
                {
                    axisArc.Marker0 = Convert.ToBoolean(varData);
                    XDataClass.XDataUpdate<AxisArcClass>(plineId, axisArc);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Redraws the entity even when neither record was found or the conversion failed.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineId);
            }
        }

        // need to kill our extern here
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
