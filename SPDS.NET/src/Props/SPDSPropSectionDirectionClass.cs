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
    /// The Guid attribute must match the value returned by GetGUID; the property manager groups
    /// properties by that GUID.
    /// </summary>
    [Guid("E39DAB7F-F645-478D-AE5D-EB2474C8A4EE"), ProgId("SPDS.Property.SectionDirection"), ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ADWM.IDynamicProperty2))]
    [ComVisible(true)]
    /// <summary>
    /// This class defines a property whose value is iniitalized and set 
    /// in the property manager and in the entity's XRecord.
    /// This class defines an enumerated-type property. A dynamic enum property must
    /// support the ADWM.IDynamicEnumProperty interface.
    /// </summary>
    public class SPDSPropSectionDirectionClass : ADWM.IDynamicProperty2, ADWM.IDynamicEnumProperty, ADWM.ICategorizeProperties
    {
        #region section "Protected Attributes"

        /// <summary>
        /// Also implements IDynamicEnumProperty, so the property manager shows a drop-down built
        /// from items.
        /// </summary>
        private ADWM.IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Holds the two localized direction names; index 0 is left to right and index 1 is right
        /// to left, and this order must match GetCurrentValueData and SetCurrentValueData.
        /// </summary>
        private string[] items;

        #endregion


        #region section "IDynamicEnumProperty Interface Implementation"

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
            propGUID = new System.Guid("E39DAB7F-F645-478D-AE5D-EB2474C8A4EE");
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
            szName = MainClass.lang.Props.SectionDirection;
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
            // VT_USERDEFINED together with IDynamicEnumProperty makes the cell a drop-down of
            // enumerated values.
            varType = (UInt16)VarEnum.VT_USERDEFINED;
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
            // Starts disabled for null objects, no active document or non-polyline entities.
            bEnabled = 0;
            if (pUnk == null) return;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadInterop.AcadEntity ent = (AcadInterop.AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadInterop.AcadLWPolyline pl = (AcadInterop.AcadLWPolyline)ent;
                var plId = new ObjectId(new IntPtr(pl.ObjectID));
                // items is filled here only when a polyline is seen, so the enum list stays empty
                // until IsPropertyEnabled has run once for one.
                if (items == null) items = new string[2];
                // Strings are reloaded on every call, so a language change is picked up the next
                // time the property is checked.
                items[0] = MainClass.lang.Props.LeftToRight;
                items[1] = MainClass.lang.Props.RightToLeft;
                // Enabled only for polylines carrying section extended data.
                bEnabled = XDataClass.IsEntHasAnyXData(plId, EntityTypeEnum.Section) ? 1 : 0;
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
        /// IDynamicEnumProperty Interface Implementation
        /// <description>
        /// Get the number of possible enumerations supported by this property. 
        /// The number returned will usually equal the number of string/variant 
        /// pairs memorized in your class. Only enumerated-type dynamic properties 
        /// need to support this interface.
        /// </description>
        /// </summary>
        /// <param name="numValues"></param>
        public void GetNumPropertyValues(out int numValues)
        {
            // Reports 0 values while items has not been filled yet, so the drop-down is empty
            // rather than failing.
            numValues = items?.Length ?? 0;
        }


        /// <summary>
        /// IDynamicEnumProperty Interface Implementation
        /// <description>
        /// Get the variant data supplied by this property (the data is sometimes opaque 
        /// to the caller), for a given enumerated value. The way that your class memorized 
        /// the string/variant pairs is irrelevant to the property manager system.
        /// </description>
        /// </summary>
        /// <param name="index"></param>
        /// <param name="valueData"></param>
        public void GetPropValueData(int index, ref object valueData)
        {
            // The value for each entry is its index, which SetCurrentValueData maps back to a
            // direction, for example 1 becomes RightToLeft.
            valueData = index;
        }


        /// <summary>
        /// IDynamicEnumProperty Interface Implementation
        /// <description>
        /// Get the display string supplied by this property. This display string will 
        /// show up in the combo box dropdown list that the property manager displays when 
        /// the user tries to change the variant value that this property supplies. 
        /// Be sure to associate valueName with the variant data you provide in the 
        /// GetPropValueData method.
        /// </description>
        /// </summary>
        /// <param name="i"></param>
        /// <param name="valueName"></param>
        public void GetPropValueName(int i, out string valueName)
        {
            // Relies on the property manager only asking for indices below GetNumPropertyValues;
            // an index outside 0..1 throws.
            valueName = items[i];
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
            // Unlike the other properties, pUnk is not checked for null here, and pVarData is left
            // as passed in when there is no document.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadInterop.AcadEntity ent = (AcadInterop.AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadInterop.AcadLWPolyline pl = (AcadInterop.AcadLWPolyline)ent;
                var plId = new ObjectId(new IntPtr(pl.ObjectID));
                try
                {
                    XData.SectionClass section;
                    if (XDataClass.XDataRead(plId, out section))
                    {
                        // Maps the direction to the drop-down index: LeftToRight gives 0 and every
                        // other value gives 1.
                        pVarData = section.Direction == LeftRightSideEnum.LeftToRight ? 0 : 1;
                    }
                }
                catch
                {
                    // A read failure shows as an empty value.
                    pVarData = null;
                }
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
                    XData.SectionClass section;
                    if (XDataClass.XDataRead(plId, out section))
                    {
                        // Any index other than 0 is stored as RightToLeft, the inverse of the
                        // mapping used when reading.
                        section.Direction = Convert.ToInt32(varData) == 0 ? LeftRightSideEnum.LeftToRight : LeftRightSideEnum.RightToLeft;
                        XDataClass.XDataUpdate(plId, section);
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
                    // Regenerates even after a failure so the section display matches the stored
                    // data.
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
