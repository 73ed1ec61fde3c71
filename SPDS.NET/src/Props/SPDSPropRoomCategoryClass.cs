/*
 * Offers an area marker's room category as a drop-down row in AutoCAD's Properties palette through
 * the OPM dynamic-property COM interfaces. IsPropertyEnabled enables the row for lightweight
 * polylines with area-mark XData, and its first such call builds the eight localized category
 * names. The palette then lists these names through GetNumPropertyValues and GetPropValueName,
 * each using its position as its value. GetCurrentValueData translates the stored RoomCategoryEnum
 * into that position with an explicit switch. SetCurrentValueData translates a chosen position
 * back, rewrites the XData and regenerates the polyline.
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
    /// <summary>
    /// GetGUID returns the same GUID as this attribute, and the palette identifies the property by
    /// it.
    /// </summary>
    [ComVisible(true)]
    [Guid("3773B67F-1151-42F1-B0CF-830C51A6DDA0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.RoomCategory")]
    public class SPDSPropRoomCategoryClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink held between Connect and Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// The eight category names are built once, by the first IsPropertyEnabled call for a
        /// polyline, and are not rebuilt, so they keep the language strings of that moment. The
        /// field is null before that call.
        /// </summary>
        private string[] items;


        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("3773B67F-1151-42F1-B0CF-830C51A6DDA0");
        }

        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.AreaMarker.RoomCategory;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED marks the value as one of the choices listed by the
            // IDynamicEnumProperty methods.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {

            // Disabled is the default for a null object, no active document or a non-polyline
            // entity.
            bEnabled = 0;
            if (pUnk == null) return;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
                ObjectId acObj = new ObjectId((IntPtr)(acadLWPoly.ObjectID));
                if (items == null)
                {
                    // This order fixes the indices A=0, B=1, D=2, G=3, V1=4, V2=5, V3=6 and V4=7,
                    // the same numbers both switch statements below use.
                    items = new[]
                    {
                        MainClass.lang.AreaMarker.RoomCategoryA,
                        MainClass.lang.AreaMarker.RoomCategoryB,
                        MainClass.lang.AreaMarker.RoomCategoryD,
                        MainClass.lang.AreaMarker.RoomCategoryG,
                        MainClass.lang.AreaMarker.RoomCategoryV1,
                        MainClass.lang.AreaMarker.RoomCategoryV2,
                        MainClass.lang.AreaMarker.RoomCategoryV3,
                        MainClass.lang.AreaMarker.RoomCategoryV4
                    };
                }
                // Only polylines carrying area-mark XData get the row.
                bEnabled = XDataClass.IsEntHasAnyXData(acObj, EntityTypeEnum.AreaMark) ? 1 : 0;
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
        public void GetNumPropertyValues(out int numValues)
        {
            // The count is 0 until IsPropertyEnabled has built the list.
            numValues = items?.Length ?? 0;
        }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData) => GetPropValueData(index, ref varData);
        public void GetPropValueData(int index, ref object valueData)
        {
            // Each choice's value is its position; for example, picking the V1 entry yields 4.
            valueData = index;
        }
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName) => GetPropValueName(index, out valueName);
        public void GetPropValueName(int i, out string valueName)
        {
            // Relies on items having been built, and valid i runs from 0 to 7.
            valueName = items[i];
        }
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, which GetCategoryName names after the application.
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
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                // A null object gives a null value instead of leaving the variant unchanged.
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
                    if (XDataClass.XDataRead<AreaMarkerClass>(acObj, out AreaMarkerClass fMark))
                    {
                        // The empty string remains if the stored category matches none of the
                        // cases below.
                        pVarData = "";
                        // For example, a stored RoomCategoryEnum.G yields 3, which the palette
                        // shows as items[3], the RoomCategoryG name.
                        switch (fMark.RoomCategory)
                        {
                            case RoomCategoryEnum.A:
                                pVarData = 0;
                                break;
                            case RoomCategoryEnum.B:
                                pVarData = 1;
                                break;
                            case RoomCategoryEnum.D:
                                pVarData = 2;
                                break;
                            case RoomCategoryEnum.G:
                                pVarData = 3;
                                break;
                            case RoomCategoryEnum.V1:
                                pVarData = 4;
                                break;
                            case RoomCategoryEnum.V2:
                                pVarData = 5;
                                break;
                            case RoomCategoryEnum.V3:
                                pVarData = 6;
                                break;
                            case RoomCategoryEnum.V4:
                                pVarData = 7;
                                break;
                        }
                    }
                }
                catch
                {
                    // Any failure while reading reports null to the palette.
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
                    if (XDataClass.XDataRead<AreaMarkerClass>(acObj, out AreaMarkerClass fMark))
                    {
                        // A non-int variant throws here and is caught. An int outside 0 to 7
                        // matches no case, so the category stays unchanged but the XData is still
                        // rewritten.
                        switch ((int)varData)
                        {
                            case 0:
                                fMark.RoomCategory = RoomCategoryEnum.A;
                                break;
                            case 1:
                                fMark.RoomCategory = RoomCategoryEnum.B;
                                break;
                            case 2:
                                fMark.RoomCategory = RoomCategoryEnum.D;
                                break;
                            case 3:
                                fMark.RoomCategory = RoomCategoryEnum.G;
                                break;
                            case 4:
                                fMark.RoomCategory = RoomCategoryEnum.V1;
                                break;
                            case 5:
                                fMark.RoomCategory = RoomCategoryEnum.V2;
                                break;
                            case 6:
                                fMark.RoomCategory = RoomCategoryEnum.V3;
                                break;
                            case 7:
                                fMark.RoomCategory = RoomCategoryEnum.V4;
                                break;
                        }
                        XDataClass.XDataUpdate(acObj, fMark);
                    }

                }
                catch (Exception e)
                {
                    return;
                }
                finally
                {
                    // Runs after success, after missing XData and after a caught exception, so the
                    // polyline is redrawn in each of these cases.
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
