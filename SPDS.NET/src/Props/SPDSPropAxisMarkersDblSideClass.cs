/*
 * Presents the "markers on both sides" flag of an axis line or axis arc as a Yes/No dropdown in
 * the properties palette. IsPropertyEnabled fills the two localized choice names and shows the
 * property only on polylines that carry axis XData. The palette then asks for the value count, the
 * index values and the names to build the list. The current flag is reported as 0 or 1. A chosen
 * index is written back as a boolean into the XData of whichever axis record the entity has, after
 * which the entity is regenerated.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [Guid("55CF0A4D-FB8E-4133-BDC0-DB1669186638")]
    [ProgId("SPDS.Property.AxisMarkersDblSide")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    public class SPDSPropAxisMarkersDblSideClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// The two choice captions; index 0 is No and index 1 is Yes, and this order must match the
        /// 0/1 values used for reading and writing.
        /// </summary>
        private readonly string[] items = new string[2];

        private int index;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("55CF0A4D-FB8E-4133-BDC0-DB1669186638");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Axis.MarkerDblSide;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED together with IDynamicEnumProperty makes the palette offer the
            // captions from GetPropValueName as a dropdown instead of a text field.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;
            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
            // The captions are filled here instead of in the constructor, so GetPropValueName
            // returns null until this method has run for some entity.
            items[0] = MainClass.lang.Props.No;
            items[1] = MainClass.lang.Props.Yes;
            EntityTypeEnum[] ents = { EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };
            bEnabled = XDataClass.IsEntHasAnyXData(objId, ents) ? 1 : 0;
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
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
                return;

            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId dimId = new ObjectId((IntPtr)polyline.ObjectID);

            try
            {
                // The axis-line record is preferred; the arc record is read only when no line
                // record exists.
                if (XDataClass.XDataRead(dimId, out AxisLineClass axl))
                {
                    if (axl.MarkersDblSide)
                    {
                        index = 1;
                        // The reported value is the dropdown index: true gives 1 (Yes) and false
                        // gives 0 (No).
                        pVarData = 1;
                    }
                    else
                    {
                        index = 0;
                        pVarData = 0;
                    }
                }
                else if (XDataClass.XDataRead(dimId, out AxisArcClass axa))
                {
                    if (axa.MarkersDblSide)
                    {
                        index = 1;
                        pVarData = 1;
                    }
                    else
                    {
                        index = 0;
                        pVarData = 0;
                    }
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        public void GetNumPropertyValues(out int numValues)
        {
            // Always 2, because the array is created with a fixed size and is never replaced.
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueData(int i, ref object valueData)
        {
            // The value of each choice is its own index, so picking Yes sends 1 back to
            // SetCurrentValueData.
            valueData = i;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // There is no bounds check, so i must be 0 or 1.
            valueName = items[i];
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;
            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId textId = new ObjectId((IntPtr)polyline.ObjectID);

            try
            {
                if (XDataClass.XDataRead(textId, out AxisLineClass axl))
                {
                    // Any non-zero value means true, so 1 turns double-sided markers on and 0
                    // turns them off.
                    axl.MarkersDblSide = Convert.ToInt32(varData) != 0;
                    XDataClass.XDataUpdate(textId, axl);
                }
                else if (XDataClass.XDataRead(textId, out AxisArcClass axa))
                {
                    axa.MarkersDblSide = Convert.ToInt32(varData) != 0;
                    XDataClass.XDataUpdate(textId, axa);
                }
            }
            catch
            {
            }
            finally
            {
                // The refresh runs whether or not an axis record was found or the update failed.
                Utils.RegenEntity(textId);
            }
        }

        public void Disconnect()
        {
        }
    }
}
