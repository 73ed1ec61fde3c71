/*
 * Adds a double-valued entry to the AutoCAD Properties palette for the stripe length stored in a
 * lightweight polyline's extended data, for WaterProofing bounding forms. The palette calls
 * IsPropertyEnabled to decide whether to show it, GetCurrentValueData to fill it and
 * SetCurrentValueData when the user edits it. Each of these three turns the COM entity into an
 * ObjectId, loads a BoundingFormClass through XDataClass.XDataRead and checks FormType before
 * touching WP_LineLenght. After an edit, the record is written back with XDataClass.XDataUpdate
 * whenever it was read, and the polyline is regenerated.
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
    /// SPDSPropHatchLengthClass
    /// </summary>
    [Guid("D443BC98-50D7-428B-BC90-8951BDAA856F")]
    [ProgId("SPDS.Property.HatchLength")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropHatchLengthClass : IDynamicProperty2, ICategorizeProperties
    {

        /// <summary>
        /// Notification sink handed over by the palette in Connect and released in Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;

        // IDynamicProperty2 methods

        /// IDynamicProperty2::GetGUID
        public void GetGUID(out Guid propGUID)
        {
            // Returns the same GUID as the class's Guid attribute, which identifies this property
            // to the palette.
            propGUID = new Guid("D443BC98-50D7-428B-BC90-8951BDAA856F");
        }

        /// IDynamicProperty2::GetDisplayName

        public void GetDisplayName(out string szName)
        {
            // The label comes from the current language table in MainClass.lang, so it follows the
            // UI language.
            szName = MainClass.lang.BoundingForm.HatchStripeLength;
        }

        /// IDynamicProperty2::GetCurrentValueType

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares a double, matching the boxed double from GetCurrentValueData and the
            // cast in SetCurrentValueData.
            varType = (ushort)VarEnum.VT_R8;
        }

        /// IDynamicProperty2::IsPropertyEnabled
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so that every early return hides the property: no entity, no active
            // document, not a lightweight polyline, or no bounding-form xdata.
            bEnabled = 0;
            if (pUnk == null)
                return;
            var acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
                return;

            var thisEnt = (AcadEntity)pUnk;
            // A lightweight polyline reports the entity name "AcDbPolyline"; any other entity
            // returns here with the property disabled.
            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            // The COM ObjectID is the native object pointer, and wrapping it gives the managed
            // ObjectId that XDataClass works with.
            ObjectId plineId = new ObjectId((System.IntPtr)pline.ObjectID);
            try
            {

                // When XDataRead returns false, bEnabled keeps its initial 0.
                if (XDataClass.XDataRead(plineId, out BoundingFormClass plineClass))
                {
                    if (plineClass.FormType == BoundingFormTypeEnum.WaterProofing)
                    {
                        bEnabled = 1;
                    }
                    else
                    {
                        bEnabled = 0;
                    }
                }
                
            }
            catch
            {
                // Any failure while reading xdata hides the property instead of reaching the
                // palette.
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
            // Every property maps to category 0, which GetCategoryName names.
            propcat = 0;
        }

        /// ICategorizeProperties::GetCategoryName
        
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The name is the same for any propcat or lcid.
            categoryName = MainClass.lang.Props.App;
        }

        /// IDynamicProperty2::Connect

        public void Connect(object pSink)
        {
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
            // Without an active document, pVarData is left as the palette passed it.
            if (acDoc == null)
                return;

            var thisEnt = (AcadEntity)pUnk;
            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            var plineId = new ObjectId((System.IntPtr)pline.ObjectID);
           
            try
            {
                if (XDataClass.XDataRead(plineId, out BoundingFormClass plineClass))
                {
                    // For other form types pVarData is left unchanged, because the length is read
                    // only for WaterProofing.
                    if (plineClass.FormType == BoundingFormTypeEnum.WaterProofing)
                    {
                        // For example, a WP_LineLenght of 5.0 is returned as a boxed double 5.0.
                        pVarData = plineClass.WP_LineLenght;                        
                    }            

                }
            }
            catch
            {
                pVarData = null;
            }
        }

        /// IDynamicProperty2::SetCurrentValueData
        // set value from property inspector to object Ent
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
            {         
                return;
            }            
            
            var thisEnt = (AcadEntity)pUnk;

            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            ObjectId plineId = new ObjectId((System.IntPtr)pline.ObjectID);

            try
            {
                if (XDataClass.XDataRead(plineId, out BoundingFormClass plineClass))
                {
                    if (plineClass.FormType == BoundingFormTypeEnum.WaterProofing)
                    {
                        // The value must be a boxed double; any other boxed type throws
                        // InvalidCastException, which the catch below swallows.
                        plineClass.WP_LineLenght = (double)varData;
                    }
                    // The record is written back whenever it was read, so forms of other types are
                    // rewritten unchanged.
                    XDataClass.XDataUpdate(plineId, plineClass);
                    
                    
                    
                }
                return;
            }
            catch (System.Exception)
            {
                // Errors are not passed to the palette, and the finally block still runs.
                return;
            }
            finally
            {
                // Regeneration runs on every path past the ObjectId, including missing xdata and
                // failed writes, so the drawing shows the polyline's current state.
                Utils.RegenEntity(plineId);
            }
            
        }

        /// IDynamicProperty2::Disconnect

        public void Disconnect()
        {
            // Drops the sink reference taken in Connect.
            m_pSink = null;
        }
    }
}
