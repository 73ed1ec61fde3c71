using System;
using System.Runtime.InteropServices;
using ADWM = Autodesk.AutoCAD.Windows.OPM;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using XData = SPDS.NET.Entities;
using AcadInterop = Autodesk.AutoCAD.Interop.Common;
using WinForms = System.Windows.Forms;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute must match the value returned by GetGUID, because the property manager
    /// groups properties by that GUID.
    /// </summary>
    [Guid("49D744E4-076C-4948-A3A1-5C7B30581305"), ProgId("SPDS.Property.Section"), ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ADWM.IDynamicProperty2))]
    [ComVisible(true)]
    /// <summary>
    /// This class defines a property whose value is iniitalized and set 
    /// in the property manager and in the entity's XRecord.
    /// </summary>
    public class SPDSPropSectionClass : ADWM.IDynamicProperty2, ADWM.ICategorizeProperties
    {
        #region section "Protected Attributes"

        private ADWM.IDynamicPropertyNotify2 m_pSink;

        #endregion


        #region section "IDynamicProperty2 Interface Implementation"

        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// Provides the unique GUID for this property.
        /// This method is called when the property manager needs the GUID of the property. 
        /// The property manager places this property into the same property group, 
        /// if any, as another property with the same GUID.
        /// </summary>
        /// <param name="propGUID"></param>
        public void GetGUID(out System.Guid propGUID)
        {
            // Same GUID as the class attribute; keep both in step.
            propGUID = new System.Guid("49D744E4-076C-4948-A3A1-5C7B30581305");
        }


        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// <description>
        /// This method is called when the property manager needs the display name for 
        /// this property. This display name will appear on the left column of the cell 
        /// in the property manager associated with this property.
        /// </description>
        /// </summary>
        /// <param name="szName"></param>
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.View2;
        }

        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// <description>
        /// This method is called when the property manager needs to know the variant type 
        /// of this property's current value. You should supply the variant type 
        /// representing the most appropriate type for your property. Refer to the topic 
        /// Determining the Best Variant Type for a Dynamic Property's Value for details..
        /// </description>
        /// </summary>
        /// <param name="varType"></param>
        public void GetCurrentValueType(out UInt16 varType)
        {
            // VT_BOOL makes the property manager show a true/false choice for the second-view
            // flag.
            varType = (UInt16)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// This method is called by the property manager to check if 
        /// this property should be enabled or not.
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="bEnabled"></param>
        public void IsPropertyEnabled(object pUnk,
            out int bEnabled)
        {
            // Starts disabled so that a null object, no active document or a non-polyline entity
            // leaves the cell disabled.
            bEnabled = 0;
            if (pUnk == null) return;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadInterop.AcadEntity ent = (AcadInterop.AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadInterop.AcadLWPolyline pl = (AcadInterop.AcadLWPolyline)ent;
                var plId = new ObjectId(new IntPtr(pl.ObjectID));
                // Enabled only for polylines carrying view label extended data.
                bEnabled = XDataClass.IsEntHasAnyXData(plId, EntityTypeEnum.ViewLabel) ? 1 : 0;
            }
        }

        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// <description>
        /// This method is called by the property manager when it needs the description 
        /// of this property.
        /// </description>
        /// </summary>
        /// <param name="szName"></param>
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// This method is called by the property manager to determine if this property 
        /// is read-only. If this property is enabled (see isPropertyEnabled) and read-only
        /// then the text in the property cell will be drawn grayed-out.
        /// </summary>
        /// <param name="bReadonly"></param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// <description>
        /// This method is called by the property manager when it needs the value 
        /// to display in the property cell for this property. The SzName should be the 
        /// human-readable string associated with the current value of this property. 
        /// This method is not called if you implement GetCurrentValueData (see below).
        /// </description>
        /// </summary>
        /// <param name="szName"></param>
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }


        /// <summary>
        /// ICategorizeProperties Interface Implementation
        /// Places this property into the category with the given identifier.
        /// </summary>
        /// <param name="dispid"></param>
        /// <param name="propcat"></param>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }


        /// <summary>
        /// ICategorizeProperties Interface Implementation
        /// Provides the name of the category this property is shown in.
        /// </summary>
        /// <param name="propcat"></param>
        /// <param name="lcid"></param>
        /// <param name="categoryName"></param>
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }


        /// <summary>
        /// Called by the property manager to pass its notification sink, pSink.
        /// </summary>
        /// <param name="pSink"></param>
        public void Connect(object pSink)
        {
            m_pSink = (ADWM.IDynamicPropertyNotify2)pSink;
        }



        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// <description>
        /// This method is called if GetCurrentValueName returns S_FALSE.
        /// You can supply pVarData to be something simple for the property 
        /// manager to display, or the same object that pUnk points to, or 
        /// anything in between, depending on your need. Call the UpdatePropertyAssociations 
        /// method on the IDynamicPropertyNotify2 interface to get the property manager 
        /// to call you back with GetCurrentValueData.
        /// </description>
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="pVarData"></param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active document pVarData is left as passed in.
            if (doc == null) return;

            AcadInterop.AcadEntity ent = (AcadInterop.AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadInterop.AcadLWPolyline pl = (AcadInterop.AcadLWPolyline)ent;
                var plId = new ObjectId(new IntPtr(pl.ObjectID));
                try
                {
                    XData.ViewLabelClass room;
                    // If the polyline has no view label data, pVarData is left unchanged.
                    if (XDataClass.XDataRead(plId, out room))
                    {
                        pVarData = room.View2;
                    }
                }
                catch
                {
                    // A read failure shows as an empty value rather than an error.
                    pVarData = null;
                }
                return;
            }
        }


        /// <summary>
        /// IDynamicProperty2 Interface Implementation
        /// <description>
        /// This method is called when the end user modifies the variant value that 
        /// this property provides in the property manager. You are responsible for 
        /// interpreting the new value, pVarData, updating the underlying object 
        /// in a manner consistent with your application's behavior, reinterpreting 
        /// the object's state, and then if necessary, calling IDynamicPropertyNotify2::UpdateProperty 
        /// to get the property manager to refresh this property's value. You also 
        /// need to call IDynamicPropertyNotify2::UpdatePropertyAssociations if updating 
        /// one property requires updating another one.
        /// </description>
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="varData"></param>
        public void SetCurrentValueData(object pUnk,
            object varData)
        {
            if (pUnk == null) return;
            AcadInterop.AcadEntity ent = (AcadInterop.AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadInterop.AcadLWPolyline pl = (AcadInterop.AcadLWPolyline)ent;
                var plId = new ObjectId(new IntPtr(pl.ObjectID));
                try
                {
                    XData.ViewLabelClass room;
                    if (XDataClass.XDataRead(plId, out room))
                    {
                        // Convert.ToBoolean accepts both a boxed bool and a numeric variant; for
                        // example, 0 gives false and any other number gives true.
                        room.View2 = Convert.ToBoolean(varData);
                        // Only the extended data changes here; no geometry is rebuilt, so no
                        // document lock or transaction is opened.
                        XDataClass.XDataUpdate(plId, room);
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures drop the edit silently; the finally block still regenerates the
                    // entity.
                    return;
                }
                finally
                {
                    // Regenerates even after a failure so the display reflects the stored data.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(plId);
                }
            }
        }
        #endregion

        /// <summary>
        /// Called by the property manager to terminate its notification sink, pSink.
        /// </summary>
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
