/*
 * Adds a double-valued Properties palette entry for the hatch step of a lightweight polyline that
 * carries BoundingFormClass extended data. The step lives in a different field for each form type:
 * BF_Step for BoundingForm, GB_Step for GroundBorder and HS_Step for HatchStrip. The property is
 * enabled only for those three types. IsPropertyEnabled, GetCurrentValueData and
 * SetCurrentValueData each resolve the COM entity to an ObjectId, read the record with
 * XDataClass.XDataRead and switch on FormType to pick the field. After an edit, the record is
 * written back with XDataClass.XDataUpdate and the polyline is regenerated.
 */
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// GetGUID returns this same GUID, which ties the registered COM class to the property the
    /// palette shows.
    /// </summary>
    [Guid("1BB4FD01-4E65-440F-B1A0-092BBFFC27F9")]
    [ProgId("SPDS.Property.HatchStep")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropHatchStepClass : IDynamicProperty2, ICategorizeProperties
    {

        /// <summary>
        /// Sink supplied by Connect and cleared by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;

        // IDynamicProperty2 methods

        /// IDynamicProperty2::GetGUID
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("1BB4FD01-4E65-440F-B1A0-092BBFFC27F9");
        }

        /// IDynamicProperty2::GetDisplayName

        public void GetDisplayName(out string szName)
        {
            // The label is taken from the current language table.
            szName = MainClass.lang.BoundingForm.HatchStripeStep;
        }

        /// IDynamicProperty2::GetCurrentValueType

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 tells the palette the value is a double, which matches the step fields read
            // and written below.
            varType = (ushort)VarEnum.VT_R8;
        }

        /// IDynamicProperty2::IsPropertyEnabled
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so that each early return hides the property.
            bEnabled = 0;
            if (pUnk == null)
                return;
            var acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
                return;

            var thisEnt = (AcadEntity)pUnk;
            // Only lightweight polylines, whose entity name is "AcDbPolyline", go on.
            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            // The COM ObjectID is the native pointer, and wrapping it gives the ObjectId that the
            // xdata helpers need.
            var plineId = new ObjectId((IntPtr)pline.ObjectID);
            try
            {
                if (XDataClass.XDataRead(plineId, out BoundingFormClass plineClass))
                {
                    // The three listed form types enable the property; any other FormType, such as
                    // WaterProofing, falls to default and stays disabled.
                    switch (plineClass.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm:
                            bEnabled = 1;
                            break;
                        case BoundingFormTypeEnum.GroundBorder:
                            bEnabled = 1;
                            break;
                        case BoundingFormTypeEnum.HatchStrip:
                            bEnabled = 1;
                            break;
                        default:
                            bEnabled = 0;
                            break;
                    }
                }
            }
            catch
            {
                // A read failure hides the property rather than raising an error in the palette.
                bEnabled = 0;
            }
        }

        /// IDynamicProperty2::GetDescription

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// IDynamicProperty2::IsPropertyReadOnly

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // 0 keeps the value editable.
            bReadonly = 0;
        }

        /// IDynamicProperty2::GetCurrentValueName

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        /// ICategorizeProperties::MapPropertyToCategory

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property goes to category 0.
            propcat = 0;
        }

        /// ICategorizeProperties::GetCategoryName
        
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The category name comes from the language table, whatever propcat or lcid is.
            categoryName = MainClass.lang.Props.App;
        }

        /// IDynamicProperty2::Connect

        public void Connect(object pSink)
        {
            // The cast throws if the sink object does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// IDynamicProperty2::GetCurrentValueData
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            var acDoc = Application.DocumentManager.MdiActiveDocument;
            // Without an active document, pVarData stays as passed in.
            if (acDoc == null)
                return;

            var thisEnt = (AcadEntity)pUnk;
            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            var plineId = new ObjectId((IntPtr)pline.ObjectID);
           
            try
            {
                if (XDataClass.XDataRead(plineId, out BoundingFormClass plineClass))
                {
                    // The field is chosen by FormType; for example, a GroundBorder record with
                    // GB_Step 2.5 returns 2.5. Other types leave pVarData unchanged.
                    switch (plineClass.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm:
                            pVarData = plineClass.BF_Step;
                            break;
                        case BoundingFormTypeEnum.GroundBorder:
                            pVarData = plineClass.GB_Step;
                            break;
                        case BoundingFormTypeEnum.HatchStrip:
                            pVarData = plineClass.HS_Step;
                            break;
                    }
                }
            }
            catch
            {
                // A failed read hands the palette a null value.
                pVarData = null;
            }
        }

        /// IDynamicProperty2::SetCurrentValueData
        // set value from property inspector to object Ent
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;            

            var thisEnt = (AcadEntity)pUnk;

            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            var plineId = new ObjectId((IntPtr)pline.ObjectID);

            try
            {
                // If no record is read, nothing is written, but the finally block still
                // regenerates.
                if (XDataClass.XDataRead(plineId, out BoundingFormClass plineClass))
                {
                    // This is the same switch as the getter, so an edit lands in the field that
                    // was displayed.
                    switch (plineClass.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm:
                            // varData must be a boxed double; any other boxed type throws
                            // InvalidCastException, which the catch swallows.
                            plineClass.BF_Step = (double)varData;
                            break;
                        case BoundingFormTypeEnum.GroundBorder:
                            plineClass.GB_Step = (double)varData;
                            break;
                        case BoundingFormTypeEnum.HatchStrip:
                            plineClass.HS_Step = (double)varData;
                            break;
                    }

                    // The write-back happens whenever the record was read, so other form types are
                    // stored back unchanged.
                    XDataClass.XDataUpdate(plineId, plineClass);
                }
                return;
            }
            catch (System.Exception)
            {
                // Exceptions are not passed to the palette, and the finally block still runs.
                return;
            }
            finally
            {
                // Runs on success, on missing xdata and on failure alike, so the polyline is
                // redrawn from its stored data.
                Utils.RegenEntity(plineId);
            }           
        }

        /// IDynamicProperty2::Disconnect

        public void Disconnect()
        {
            // Drops the sink taken in Connect.
            m_pSink = null;
        }
    }
}
