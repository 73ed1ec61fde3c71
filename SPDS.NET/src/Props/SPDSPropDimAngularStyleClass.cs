/*
 * Exposes the angular dimension style of an arc axis grid as a drop-down in the AutoCAD Properties
 * palette through the OPM dynamic-property COM interfaces. IsPropertyEnabled runs for a selected
 * object. For a lightweight polyline it rebuilds the items array from every dimension style in the
 * drawing, and it enables the property only when that polyline carries AxisArcGrid XData. The
 * palette then works with positions in that array: GetCurrentValueData turns the stored style name
 * into its index, GetPropValueName turns an index back into a name, and SetCurrentValueData writes
 * the chosen name into the XData and regenerates the entity. Both value methods depend on items
 * having been filled by an earlier IsPropertyEnabled call.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    [Guid("8FDF05E4-FCE5-41F5-B261-6CB5F6E67A41")]
    [ProgId("SPDS.Property.DimAngularStyle")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropDimAngularStyleClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink passed to Connect; it is held until Disconnect sets it back to null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Position in items of the style last matched by GetCurrentValueData.
        /// </summary>
        private int index;

        /// <summary>
        /// Dimension style names in the order SupportClass.GetAllDimStyles returns them, so each
        /// position is the value the palette sends and receives. It is rebuilt on each
        /// IsPropertyEnabled call for a polyline and is null before the first one.
        /// </summary>
        private string[] items;

        /// <summary>
        /// The explicit interface members only forward to the public methods of the same name, so
        /// both routes share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        public void GetGUID(out Guid propGUID)
        {
            // Returns the same GUID as the Guid attribute on the class.
            propGUID = new Guid("8FDF05E4-FCE5-41F5-B261-6CB5F6E67A41");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Styles.DimAngularStyle;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts as disabled, so every early return hides the property.
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (mdiActiveDocument == null)
            {
                return;
            }
            AcadEntity acadEntity = (AcadEntity)pUnk;
            // Only lightweight polylines are considered; any other entity leaves the property
            // disabled and items unchanged.
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline aNet = (AcadLWPolyline)acadEntity;
                ObjectId ent = new ObjectId((IntPtr)aNet.ObjectID);
                List<DimStyle> allDimStyles = SupportClass.GetAllDimStyles();
                // The name list is refreshed before the XData check, so it reflects the drawing's
                // current dimension styles even when the property ends up disabled.
                items = new string[allDimStyles.Count];
                for (int i = 0; i < allDimStyles.Count; i++)
                {
                    items[i] = allDimStyles[i].Name;
                }
                // Enabled only for polylines that carry arc grid XData; line grid XData alone does
                // not enable this property.
                bEnabled = (XDataClass.IsEntHasAnyXData(ent, new EntityTypeEnum[] { EntityTypeEnum.AxisArcGrid }) ? 1 : 0);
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

        public void GetNumPropertyValues(out int numValues)
        {
            // Zero until IsPropertyEnabled has built the list.
            numValues = ((items != null) ? items.Length : 0);
        }

        public void GetPropValueData(int i, ref object valueData)
        {
            // The data for each choice is its index, which is the form GetCurrentValueData returns
            // and SetCurrentValueData expects.
            valueData = i;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property goes into category 0, and GetCategoryName gives it the application's
            // localized label whatever propcat or lcid is passed.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (mdiActiveDocument == null)
            {
                return;
            }
            AcadEntity acadEntity = (AcadEntity)pUnk;
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline aNet = (AcadLWPolyline)acadEntity;
                ObjectId ent = new ObjectId((IntPtr)aNet.ObjectID);
                try
                {
                    AxisArcGridClass data;
                    // Looks the stored DimAngularStyleName up in items. For example, with items
                    // ["Standard", "ISO-25"] and a stored name "ISO-25", the loop stops at i = 1
                    // and the palette receives 1. If no name matches, pVarData keeps the value
                    // passed in.
                    if (XDataClass.XDataRead<AxisArcGridClass>(ent, out data))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == data.DimAngularStyleName)
                            {
                                index = i;
                                pVarData = i;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure while reading the XData or walking items reports no value.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
            {
                return;
            }
            AcadEntity acadEntity = (AcadEntity)pUnk;
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline aNet = (AcadLWPolyline)acadEntity;
                ObjectId entity = new ObjectId((IntPtr)aNet.ObjectID);
                try
                {
                    AxisArcGridClass objData;
                    if (XDataClass.XDataRead<AxisArcGridClass>(entity, out objData))
                    {
                        // varData is the index chosen in the drop-down, so items must still hold
                        // the list that produced that index.
                        objData.DimAngularStyleName = items[(int)varData];
                        XDataClass.XDataUpdate<AxisArcGridClass>(entity, objData);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs whether the update succeeded or an exception was swallowed, so the
                    // entity is redrawn from whatever XData it now holds.
                    Utils.RegenEntity(entity);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
