/*
 * Lets the Properties palette choose the layer on which a line or arc axis grid places its
 * dimensions. IsPropertyEnabled enables the property only for a lightweight polyline carrying
 * AxisLineGrid or AxisArcGrid XData. In that case it also loads the active document's layer names
 * into _items. The palette exchanges list positions: GetCurrentValueData finds the index of the
 * grid's stored DimLayer name, GetPropValueName maps an index back to a name, and
 * SetCurrentValueData stores the chosen layer's name and handle in the grid XData before
 * regenerating the entity. Position 0 is handled as the current layer, and line grid XData is
 * always tried before arc grid XData.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    [Guid("C054B895-AE01-4F34-B7A5-A38DD8B901F8")]
    [ProgId("SPDS.Property.DimLayer")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropDimLayerClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Index in _items of the stored layer, as found by the last GetCurrentValueData call; it
        /// is -1 when the name is not in the list.
        /// </summary>
        private int _index;

        /// <summary>
        /// Layer names offered in the drop-down, loaded only when the property is enabled.
        /// SetCurrentValueData reads position 0 as the current-layer choice rather than as a named
        /// layer.
        /// </summary>
        private List<string> _items;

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
            propGUID = new Guid("C054B895-AE01-4F34-B7A5-A38DD8B901F8");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Styles.DimLayerName;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts as disabled, so every early return or failure hides the property.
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
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline aNet = (AcadLWPolyline)acadEntity;
                ObjectId ent = new ObjectId((IntPtr)aNet.ObjectID);
                try
                {
                    // Either grid kind enables the property.
                    EntityTypeEnum[] entType = new EntityTypeEnum[]
                    {
                        EntityTypeEnum.AxisLineGrid,
                        EntityTypeEnum.AxisArcGrid
                    };
                    bEnabled = XDataClass.IsEntHasAnyXData(ent, entType) ? 1 : 0;
                    if (bEnabled == 1)
                    {
                        // The list is reloaded only for enabled grids, so a disabled selection
                        // keeps whatever list an earlier call loaded.
                        _items = SupportClass.GetActiveDocumentLayers(true);
                    }
                }
                catch
                {
                    // Any exception while checking the XData or loading layers leaves the property
                    // disabled.
                    bEnabled = 0;
                }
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

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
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

        /// <summary>
        /// No sink is kept; Connect and Disconnect do nothing for this property.
        /// </summary>
        public void Connect(object pSink)
        {
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                // A null object yields no value.
                pVarData = null;
                return;
            }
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
                    AxisLineGridClass ln;
                    // Line grid data takes precedence; when it is present, the arc grid XData is
                    // not read.
                    if (XDataClass.XDataRead<AxisLineGridClass>(ent, out ln))
                    {
                        // FindIndex compares names with string.Equals, which is exact and
                        // case-sensitive. It gives -1 when the stored layer is not in _items, and
                        // that -1 is what the palette receives.
                        _index = _items.FindIndex((string i) => string.Equals(i, ln.DimLayer.Name));
                        pVarData = _index;
                        return;
                    }
                    AxisArcGridClass arc;
                    if (XDataClass.XDataRead<AxisArcGridClass>(ent, out arc))
                    {
                        _index = _items.FindIndex((string i) => string.Equals(i, arc.DimLayer.Name));
                        pVarData = _index;
                    }
                }
                catch
                {
                    // Failures, including _items not yet loaded, report no value.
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
                    AxisLineGridClass lnGrid;
                    if (XDataClass.XDataRead<AxisLineGridClass>(entity, out lnGrid))
                    {
                        // Choice 0 stands for the current layer: the handle is cleared to 0 and
                        // the name is set to the localized current-layer label, with no layer
                        // lookup.
                        if ((int)varData == 0)
                        {
                            lnGrid.DimLayer.Handle = 0L;
                            lnGrid.DimLayer.Name = MainClass.lang.Common.CurrentLayer;
                            XDataClass.XDataUpdate<AxisLineGridClass>(entity, lnGrid);
                        }
                        else
                        {
                            long handle = 0L;
                            string layerName = _items[(int)varData];
                            // Any other choice is first resolved to a layer handle. If that lookup
                            // fails, the XData is left unchanged. Otherwise the handle and the
                            // name are stored together.
                            if (SupportClass.GetLayerHandle(layerName, ref handle))
                            {
                                lnGrid.DimLayer.Handle = handle;
                                lnGrid.DimLayer.Name = _items[(int)varData];
                                XDataClass.XDataUpdate<AxisLineGridClass>(entity, lnGrid);
                            }
                        }
                        // Stops after a line grid, so a polyline holding both kinds of XData has
                        // only its line grid changed.
                        return;
                    }
                    AxisArcGridClass arcGrid;
                    if (XDataClass.XDataRead<AxisArcGridClass>(entity, out arcGrid))
                    {
                        // Same rule as for the line grid: 0 selects the current layer, and any
                        // other index selects a named layer with its handle.
                        if ((int)varData == 0)
                        {
                            arcGrid.DimLayer.Handle = 0L;
                            arcGrid.DimLayer.Name = MainClass.lang.Common.CurrentLayer;
                            XDataClass.XDataUpdate<AxisArcGridClass>(entity, arcGrid);
                        }
                        else
                        {
                            long handle2 = 0L;
                            string layerName2 = _items[(int)varData];
                            if (SupportClass.GetLayerHandle(layerName2, ref handle2))
                            {
                                arcGrid.DimLayer.Handle = handle2;
                                arcGrid.DimLayer.Name = _items[(int)varData];
                                XDataClass.XDataUpdate<AxisArcGridClass>(entity, arcGrid);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs even after a swallowed exception or a skipped update, so the entity is
                    // always redrawn.
                    Utils.RegenEntity(entity);
                }
            }
        }

        public void Disconnect()
        {
        }

        public void GetNumPropertyValues(out int numValues)
        {
            // Zero until IsPropertyEnabled has loaded the layer list.
            numValues = ((_items != null) ? _items.Count : 0);
        }

        public void GetPropValueName(int index, out string valueName)
        {
            valueName = _items[index];
        }

        public void GetPropValueData(int index, ref object varData)
        {
            // Each choice's data is its index into _items, the same form SetCurrentValueData casts
            // back to int.
            varData = index;
        }
    }
}
