/*
 * Shows and edits a fragment mark's radius as a numeric row in AutoCAD's Properties palette, using
 * the OPM dynamic-property COM interfaces. IsPropertyEnabled turns the row on only for lightweight
 * polylines that carry fragment-mark XData. GetCurrentValueData reads the FragmentMarkClass from
 * that XData and returns its Radius. SetCurrentValueData stores an edited radius back and
 * regenerates the entity, while Connect and Disconnect hold the palette's notification sink.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [Guid("4D061F95-9B5B-4239-8C66-7ECFFA52696C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.FragmentRadius")]
    public class SPDSPropFragmentRadiusClass : IDynamicProperty2, ICategorizeProperties
    {
        private IDynamicPropertyNotify2 m_pSink;


        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("4D061F95-9B5B-4239-8C66-7ECFFA52696C");
        }

        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.FragmentRadius;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 makes the palette exchange the value as a double, which matches the cast in
            // SetCurrentValueData.
            varType = (ushort)VarEnum.VT_R8;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {

            // Stays 0 for a null object, when there is no active document, or for any entity other
            // than a lightweight polyline.
            bEnabled = 0;
            if (pUnk == null) return;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
                // The managed ObjectId built from the COM ObjectID is the key the XData helpers
                // work with.
                ObjectId acObj = new ObjectId((IntPtr)(acadLWPoly.ObjectID));
                bEnabled = XDataClass.IsEntHasAnyXData(acObj, EntityTypeEnum.FragmentMark) ? 1 : 0;
            }
        }
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
            => GetCategoryName(propcat, lcid, out categoryName);
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                // A null object gives a null value rather than leaving the caller's variant
                // unchanged.
                pVarData = null;
                return;
            }
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
                ObjectId acObj = new ObjectId((IntPtr)(acadLWPoly.ObjectID));
                try
                {
                    // Without readable fragment-mark XData, the variant keeps whatever it held on
                    // entry.
                    if (XDataClass.XDataRead<FragmentMarkClass>(acObj, out FragmentMarkClass fMark))
                    {
                        pVarData = fMark.Radius;
                    }
                }
                catch
                {
                    pVarData = null;
                    return;
                }
            }
        }
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
                ObjectId acObj = new ObjectId((IntPtr)(acadLWPoly.ObjectID));
                try
                {
                    if (XDataClass.XDataRead<FragmentMarkClass>(acObj, out FragmentMarkClass fMark))
                    {
                        // The value must be a boxed double, and any other type throws, is caught,
                        // and leaves the stored radius as it was. For example, an edit of 2.5 sets
                        // Radius to 2.5 and rewrites the XData.
                        fMark.Radius = (double)varData;
                        XDataClass.XDataUpdate(acObj, fMark);
                    }

                }
                catch (Exception e)
                {
                    return;
                }
                finally
                {
                    // Regenerates even after a caught exception or when no XData was found, so the
                    // drawing reflects whatever is stored.
                    Utils.RegenEntity(acObj);
                }
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
    }

}
