/*
 * Exposes a room type as a pick-list property in the AutoCAD Properties palette, for lightweight
 * polylines that carry area-marker extended data. IsPropertyEnabled fills the list of four
 * localized names, which GetNumPropertyValues and GetPropValueName then read. GetPropValueData
 * returns each entry's index as its value. GetCurrentValueData maps the stored RoomTypeEnum to
 * that index, and SetCurrentValueData maps a chosen index back, rewrites the marker through
 * XDataClass and redraws the entity. The explicit interface members forward to the public methods
 * with the same arguments.
 */
using System;
using System.Runtime.InteropServices;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid given here is the same one that GetGUID returns, so the palette and the COM
    /// registration refer to one property.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IDynamicProperty2)), Guid("44279411-48E4-4D48-984C-22F81D4F55EA"), ProgId("SPDS.Property.RoomType"), ComVisible(true)]
    public class SPDSPropRoomTypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect; no other member of this class reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Names in index order: 0 Living, 1 Domestic, 2 Office, 3 Service. This order must match
        /// both switch statements below.
        /// </summary>
        private string[] items;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("44279411-48E4-4D48-984C-22F81D4F55EA");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.AreaMarker.RoomType;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED tells the palette the value is an enumeration whose entries come from
            // the IDynamicEnumProperty methods.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled and stays 0 for a null object, when there is no active document, or
            // for any entity that is not a lightweight polyline.
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            
            AcadEntity obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var pl = (AcadLWPolyline)obj;
                // Builds a managed ObjectId from the COM object's ObjectID so that XDataClass can
                // look the entity up in the drawing database.
                ObjectId id = new ObjectId((IntPtr)pl.ObjectID);
                
                // Filled only on the first call, so the names stay in the language that was active
                // at that moment.
                if (items == null)
                {
                    items = new string[] {
                        MainClass.lang.AreaMarker.RoomLiving,
                        MainClass.lang.AreaMarker.RoomDomestic,
                        MainClass.lang.AreaMarker.RoomOffice,
                        MainClass.lang.AreaMarker.RoomService
                    };
                }
                
                // Enabled only when the polyline already holds area-marker XData.
                bEnabled = XDataClass.IsEntHasAnyXData(id, new EntityTypeEnum[] { EntityTypeEnum.AreaMark }) ? 1 : 0;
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

        public void GetNumPropertyValues(out int numValues)
        {
            // Reports zero until IsPropertyEnabled has filled items.
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // The value is the index itself. For example, picking "Office" at index 2 later passes
            // 2 to SetCurrentValueData.
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // Expects items to be filled and i to be between 0 and items.Length - 1.
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid goes to category 0, which GetCategoryName names.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Returns the same application name whatever propcat or lcid is passed.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                // With no active document, pVarData is left as the caller passed it.
                return;
            }
            
            AcadEntity obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var pl = (AcadLWPolyline)obj;
                ObjectId id = new ObjectId((IntPtr)pl.ObjectID);
                
                try
                {
                    // When no marker can be read, or its RoomType matches none of the four cases,
                    // pVarData is left unchanged. Only an exception sets it to null.
                    if (XDataClass.XDataRead(id, out AreaMarkerClass areaMark))
                    {
                        switch (areaMark.RoomType)
                        {
                            case RoomTypeEnum.Living:
                                // Each value is the position of the matching name in items. For
                                // example, Office gives 2, which is items[2].
                                pVarData = 0;
                                break;
                            case RoomTypeEnum.Domestic:
                                pVarData = 1;
                                break;
                            case RoomTypeEnum.Office:
                                pVarData = 2;
                                break;
                            case RoomTypeEnum.Service:
                                pVarData = 3;
                                break;
                        }
                    }
                }
                catch
                {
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
            
            AcadEntity obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var pl = (AcadLWPolyline)obj;
                ObjectId id = new ObjectId((IntPtr)pl.ObjectID);
                
                try
                {
                    if (XDataClass.XDataRead(id, out AreaMarkerClass areaMark))
                    {
                        // varData is unboxed as an int. A value outside 0 to 3 leaves RoomType
                        // unchanged, but the marker is still written back. If the unboxing fails,
                        // the exception is caught below.
                        switch ((int)varData)
                        {
                            case 0:
                                areaMark.RoomType = RoomTypeEnum.Living;
                                break;
                            case 1:
                                areaMark.RoomType = RoomTypeEnum.Domestic;
                                break;
                            case 2:
                                areaMark.RoomType = RoomTypeEnum.Office;
                                break;
                            case 3:
                                areaMark.RoomType = RoomTypeEnum.Service;
                                break;
                        }
                        
                        // Writes the whole marker back, not only the room type.
                        XDataClass.XDataUpdate(id, areaMark);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Because this is in finally, the entity is regenerated even after a failed
                    // read or write, so the drawing shows the current data.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region Explicit interface implementation for Interface ' Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2'
        /// <summary>
        /// Explicit IDynamicProperty2 members that only forward to the public methods.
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
        #endregion

        #region Explicit interface implementation for Interface ' Autodesk.AutoCAD.Windows.OPM.IDynamicEnumProperty'
        /// <summary>
        /// Explicit IDynamicEnumProperty members that forward to the public index-based methods.
        /// </summary>
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }
        #endregion

        #region Explicit interface implementation for Interface ' Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties'
        /// <summary>
        /// Forwards to GetCategoryName, so the category name is the same through either path.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
        #endregion
    }
}
