/*
 * Adds a "border layer" choice to the AutoCAD Properties palette for lightweight polylines that
 * carry area-mark extended data, shown as a drop-down of the drawing's layer names.
 * IsPropertyEnabled decides whether the property applies and, when it does, reloads the layer list
 * into _items. The enum methods show that list and hand out positions in it as values.
 * GetCurrentValueData turns the stored layer name into a position, and SetCurrentValueData turns a
 * chosen position back into a layer handle and name saved in the XData. Both value methods
 * therefore depend on IsPropertyEnabled having filled _items first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using static SPDS.NET.SupportClass;
using static SPDS.NET.XDataClass;
using static SPDS.NET.MainClass;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows;

namespace SPDS.NET.Props
{
    /// <inheritdoc />
    /// <summary>
    /// Слой рамки контура.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.BorderLayer")]
    [Guid("68AC8FE8-D13E-4F57-ADBB-EE44E5CC3613")]
    [ComVisible(true)]
    public class SPDSPropBorderLayerClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Position of the stored border layer name within _items, as last computed by
        /// GetCurrentValueData; FindIndex gives -1 when the name is not in the list.
        /// </summary>
        private int _index;
        /// <summary>
        /// Layer names offered in the drop-down, reloaded by IsPropertyEnabled; a position in this
        /// list is the value passed to and from the palette.
        /// </summary>
        private List<string> _items;

        /// <inheritdoc />
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("68AC8FE8-D13E-4F57-ADBB-EE44E5CC3613");
        }

        /// <inheritdoc />
        public void GetDisplayName(out string szName)
        {
            szName = lang.Styles.BorderLayerName;
        }

        /// <inheritdoc />
        public void GetCurrentValueType(out ushort varType)
        {
            // The value exchanged with the palette is an int position into _items, supplied
            // through GetPropValueData, not a plain scalar.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        /// <inheritdoc />
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so each early return (no object, no active document, another entity
            // type) hides the property.
            bEnabled = 0;
            if (pUnk == null) return;
            var doc = Acap.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                // The COM ObjectID is wrapped as a managed ObjectId so the XData helpers can read
                // the entity.
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                try
                {
                    bEnabled =
                        XDataClass.IsEntHasAnyXData(id,
                            new[] { EntityTypeEnum.AreaMark }) ? 1 : 0;
                    // The list is reloaded each time the property is enabled, so positions match
                    // the current layer table when the value is then read or set.
                    if (bEnabled == 1)
                        _items = GetActiveDocumentLayers(true);
                }
                catch
                {
                    // A failure while reading XData or layers hides the property instead of
                    // propagating.
                    bEnabled = 0;
                }
            }
        }

        /// <inheritdoc />
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// <inheritdoc />
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        /// <inheritdoc />
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        /// <inheritdoc />
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid goes to category 0, and GetCategoryName returns the same name for any
            // category.
            propcat = 0;
        }

        /// <inheritdoc />
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = lang.Props.App;
        }

        /// <inheritdoc />
        public void Connect(object pSink)
        {
        }

        /// <inheritdoc />
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            var doc = Acap.DocumentManager.MdiActiveDocument;
            // Without an active document pVarData is returned unchanged.
            if (doc == null) return;
            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                try
                {
                    if (XDataClass.XDataRead<AreaMarkerClass>(id, out var am))
                    {
                        // Match is exact and case-sensitive: with _items {"0","Walls","Marks"} and
                        // a stored name "Walls", _index is 1 and the palette selects "Walls"; a
                        // name absent from the list yields -1.
                        _index = _items.FindIndex(i => string.Equals(i, am.BorderLayer.Name));
                        pVarData = _index;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <inheritdoc />
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                try
                {
                    if (XDataClass.XDataRead<AreaMarkerClass>(id, out var am))
                    {
                        // varData is the position produced by GetPropValueData; position 0 is
                        // handled separately from the named entries.
                        if ((int)varData == 0)
                        {
                            // Position 0 stores handle 0 together with the localized current-layer
                            // text instead of a looked-up layer.
                            am.BorderLayer.Handle = 0;
                            am.BorderLayer.Name = lang.Common.CurrentLayer;
                            XDataClass.XDataUpdate(id, am);
                        }
                        else
                        {
                            long handle = 0;
                            // Other positions resolve the listed name to a layer handle; if
                            // GetLayerHandle reports failure the XData is left as it was.
                            if (GetLayerHandle(_items[(int)varData], ref handle))
                            {
                                am.BorderLayer.Handle = handle;
                                am.BorderLayer.Name = _items[(int)varData];
                                XDataClass.XDataUpdate(id, am);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Regenerates in finally so the entity redraws even when the update threw and
                    // the exception was swallowed.
                    Utils.RegenEntity(id);
                }
            }
        }

        /// <inheritdoc />
        public void Disconnect()
        {
        }

        // Specialized methods for IdynamicEnumProperty
        /// <inheritdoc />
        public void GetNumPropertyValues(out int numValues)
        {
            // Reports zero entries while _items has not yet been loaded.
            numValues = _items?.Count ?? 0;
        }

        /// <inheritdoc />
        public void GetPropValueName(int index, out string valueName)
        {
            valueName = _items[index];
        }

        /// <inheritdoc />
        public void GetPropValueData(int index, ref object varData)
        {
            // The position itself is the value, which SetCurrentValueData later reads back as an
            // int.
            varData = index;
        }

        /// <summary>
        /// The explicit interface members below forward to the public methods so both call paths
        /// give the same results.
        /// </summary>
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

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        /// <inheritdoc />
        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }
    }
}
