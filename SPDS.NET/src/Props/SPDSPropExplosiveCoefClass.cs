/*
 * Exposes the explosion category of area markers as a string property in AutoCAD's Properties
 * palette through the COM IDynamicProperty2 interface. The palette asks IsPropertyEnabled whether
 * to show it, GetCurrentValueData for the text to display and SetCurrentValueData when the user
 * picks a value. Each of these turns the COM entity into an ObjectId, reads AreaMarkerClass XData
 * and maps between its RoomCategory number and localised labels; writes go back through
 * XDataUpdate and end in a regen. Connect and Disconnect store and clear the palette's
 * notification sink around its use of the property.
 */
using System;
using System.Runtime.InteropServices;
using static SPDS.NET.MainClass;
using acadInterop = Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute and the value GetGUID returns are the same, so the COM registration and
    /// the property's reported identity agree.
    /// </summary>
    [ComVisible(true)]
    [ProgId("SPDS.Property.ExplosiveCoef")]
    [Guid("93BE1D0C-460D-47DC-ABFC-0FC681F14398")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropExplosiveCoefClass : IDynamicProperty2, ICategorizeProperties
    {
        #region IDynamicProperty2 Members
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("93BE1D0C-460D-47DC-ABFC-0FC681F14398");
        }
        public void GetDisplayName(out string szName)
        {
            // Display name and category text come from the localised lang object imported from
            // MainClass.
            szName = lang.AreaMarker.ExplosiveType;
        }
        public void GetCurrentValueType(out UInt16 varType)
        {
            // Reported as a BSTR, so the palette shows and hands back the value as text.
            varType = (UInt16)VarEnum.VT_BSTR; // String //
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled; it becomes enabled only when there is an active document and the
            // object is a lightweight polyline whose XData includes the AreaMark type.
            bEnabled = 0; // False //
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
                return;
            AcadEntity obj = (AcadEntity) pUnk;
            if (pUnk != null && obj.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline AcLwPl = (AcadLWPolyline)obj;
                // The COM ObjectID is turned into an ObjectId so XDataClass can look the entity
                // up.
                ObjectId oId = new ObjectId((IntPtr)AcLwPl.ObjectID);
                bEnabled = XDataClass.IsEntHasAnyXData(oId, new EntityTypeEnum[] { EntityTypeEnum.AreaMark }) ? 1 : 0;
            }
        }
        public void GetDescription(out string szName)
        {
            szName = "";
        }
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0; // False //
        }
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property id maps to category 0, and GetCategoryName names any category
            // lang.Props.App.
            propcat = 0; //No category //
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = lang.Props.App;
        }
        public void Connect(object pSink)
        {
            // Keeps the palette's notification sink until Disconnect clears it.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null; // No Data //
                return;
            }
                
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Without an active document the method returns, leaving pVarData as the palette
            // passed it.
            if (acDoc == null)
                return;
            AcadEntity obj = (AcadEntity) pUnk;
            if (pUnk != null && obj.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline AcLwPl = (AcadLWPolyline)obj;
                ObjectId oId = new ObjectId((IntPtr)AcLwPl.ObjectID);
                try
                {
                    if (XDataClass.XDataRead(oId, out AreaMarkerClass ac))
                    {
                        // Starts as an empty string, so a category outside the listed cases shows
                        // blank.
                        pVarData = "";
                        // RoomCategory is read through ExplosiveCoefTypeEnum; A and B map to
                        // labels 1 and 2, V1 to V4 to labels 3 to 6, G to 7 and D to 8.
                        switch ((ExplosiveCoefTypeEnum)ac.RoomCategory)
                        {
                            case ExplosiveCoefTypeEnum.A:
                                pVarData = lang.AreaMarker.ExplosiveType1;
                                break;
                            case ExplosiveCoefTypeEnum.B:
                                pVarData = lang.AreaMarker.ExplosiveType2;
                                break;
                            case ExplosiveCoefTypeEnum.D:
                                pVarData = lang.AreaMarker.ExplosiveType8;
                                break;
                            case ExplosiveCoefTypeEnum.G:
                                pVarData = lang.AreaMarker.ExplosiveType7;
                                break;
                            case ExplosiveCoefTypeEnum.V1:
                                pVarData = lang.AreaMarker.ExplosiveType3;
                                break;
                            case ExplosiveCoefTypeEnum.V2:
                                pVarData = lang.AreaMarker.ExplosiveType4;
                                break;
                            case ExplosiveCoefTypeEnum.V3:
                                pVarData = lang.AreaMarker.ExplosiveType5;
                                break;
                            case ExplosiveCoefTypeEnum.V4:
                                pVarData = lang.AreaMarker.ExplosiveType6;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch
                {
                    // Any failure while reading shows no value instead of letting the exception
                    // reach the palette.
                    pVarData = null; // No Data //
                }
            }
        }
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            // Unlike the read methods, no active-document check is made before writing.
            AcadEntity obj = (AcadEntity) pUnk;
            if (pUnk != null && obj.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline AcLwPl = (AcadLWPolyline)obj;
                ObjectId oId = new ObjectId((IntPtr)AcLwPl.ObjectID);
                try
                {
                    if (XDataClass.XDataRead(oId, out AreaMarkerClass ac))
                    {
                        // The palette passes the text it shows (a string, VT_BSTR). The label is
                        // matched back to its category, stored in RoomCategory, which
                        // GetCurrentValueData reads; other text changes nothing.
                        int i = Array.FindIndex(new[] { lang.AreaMarker.ExplosiveType1, lang.AreaMarker.ExplosiveType2, lang.AreaMarker.ExplosiveType3, lang.AreaMarker.ExplosiveType4,
                            lang.AreaMarker.ExplosiveType5, lang.AreaMarker.ExplosiveType6, lang.AreaMarker.ExplosiveType7, lang.AreaMarker.ExplosiveType8 },
                            s => string.Equals(s, varData as string, StringComparison.OrdinalIgnoreCase));
                        if (i < 0) return;
                        // The label's position plus one becomes the stored number: the third label
                        // (index 2) stores 3.
                        ac.RoomCategory = (RoomCategoryEnum)(i + 1);
                        XDataClass.XDataUpdate(oId, ac);
                    }
                }
                catch (System.Exception)
                {
                    
                }
                finally
                {
                    // Runs even when no label matched and the try returned early, or when an
                    // exception was swallowed, so the entity is regenerated after every attempt on
                    // a polyline.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(oId);
                }
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
        #endregion

        #region Members
        private IDynamicPropertyNotify2 m_pSink;
        #endregion
    }
}
