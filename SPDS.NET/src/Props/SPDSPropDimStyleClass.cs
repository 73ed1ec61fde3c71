/*
 * Offers the dimension style used by a line or arc axis grid as a drop-down in the Properties
 * palette. Whenever a lightweight polyline is selected, IsPropertyEnabled rebuilds items from
 * every dimension style in the drawing. It enables the property only if that polyline carries
 * AxisLineGrid or AxisArcGrid XData. Values travel as positions in items: GetCurrentValueData
 * looks the grid's stored DimStyleName up in the array, and SetCurrentValueData writes the name at
 * the chosen position back into the XData and then regenerates the entity. Line grid data is
 * checked before arc grid data in both directions, and the value methods need items filled by an
 * earlier IsPropertyEnabled call.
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
    [Guid("46622B13-04EF-45DF-A6FA-A923D5CA1C8C")]
    [ProgId("SPDS.Property.DimStyle")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropDimStyleClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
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
        /// Dimension style names in the order SupportClass.GetAllDimStyles returns them. It is
        /// rebuilt on each IsPropertyEnabled call for a polyline and is null before the first one.
        /// </summary>
        private string[] items;

        /// <summary>
        /// The explicit interface members only forward to the public methods of the same name.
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
            propGUID = new Guid("46622B13-04EF-45DF-A6FA-A923D5CA1C8C");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Styles.DimStyle;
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
            // Only lightweight polylines are considered; other entities leave the property
            // disabled and items unchanged.
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline aNet = (AcadLWPolyline)acadEntity;
                ObjectId ent = new ObjectId((IntPtr)aNet.ObjectID);
                List<DimStyle> allDimStyles = SupportClass.GetAllDimStyles();
                // The list is refreshed before the XData check, so it is current even when the
                // property ends up disabled.
                items = new string[allDimStyles.Count];
                for (int i = 0; i < allDimStyles.Count; i++)
                {
                    items[i] = allDimStyles[i].Name;
                }
                // Either grid kind enables this property.
                bEnabled = (XDataClass.IsEntHasAnyXData(ent, new EntityTypeEnum[] { EntityTypeEnum.AxisLineGrid, EntityTypeEnum.AxisArcGrid }) ? 1 : 0);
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
            // Each choice's data is its index in items, matching what GetCurrentValueData returns.
            valueData = i;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property goes into category 0, named with the application's localized label
            // whatever propcat or lcid is passed.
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
                    AxisLineGridClass data;
                    // If line grid data exists and its style is found, the index is returned at
                    // once. For example, items ["Standard", "Annotative"] with a stored name
                    // "Annotative" gives 1.
                    if (XDataClass.XDataRead<AxisLineGridClass>(ent, out data))
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (items[i] == data.DimStyleName)
                            {
                                index = i;
                                pVarData = i;
                                return;
                            }
                        }
                    }
                    // Reached when there is no line grid data or its style name matched nothing in
                    // items. The arc grid XData is then tried; if it is absent or its name is not
                    // found, pVarData keeps its incoming value.
                    AxisArcGridClass grid;
                    if (!XDataClass.XDataRead<AxisArcGridClass>(ent, out grid))
                    {
                        return;
                    }
                    for (int j = 0; j < items.Length; j++)
                    {
                        if (items[j] == grid.DimStyleName)
                        {
                            index = j;
                            pVarData = j;
                            break;
                        }
                    }
                }
                catch
                {
                    // A failed read, or items still null, reports no value.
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
                    AxisLineGridClass data;
                    if (XDataClass.XDataRead<AxisLineGridClass>(entity, out data))
                    {
                        // varData is an index into the same items list the palette was given. A
                        // line grid is updated, and the method returns without touching arc grid
                        // data.
                        data.DimStyleName = items[(int)varData];
                        XDataClass.XDataUpdate<AxisLineGridClass>(entity, data);
                        return;
                    }
                    AxisArcGridClass grid;
                    if (XDataClass.XDataRead<AxisArcGridClass>(entity, out grid))
                    {
                        grid.DimStyleName = items[(int)varData];
                        XDataClass.XDataUpdate<AxisArcGridClass>(entity, grid);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even after a swallowed exception or a skipped update, so the entity is
                    // always redrawn from its current XData.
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
