/*
 * Shows a polyline's end-marker type as a drop-down row in AutoCAD's Properties palette, using the
 * OPM dynamic-property COM interfaces. The palette calls IsPropertyEnabled for each selected
 * object. For a lightweight polyline that carries end-marker XData it answers 1, and as a side
 * effect it fills the list of localized end-type names that GetNumPropertyValues and
 * GetPropValueName later read. GetCurrentValueData reads the stored EndMarkerClass and returns its
 * end type as an int. SetCurrentValueData writes a chosen int back into the XData and regenerates
 * the entity, and the category callbacks place the row under the application's own category.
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
    /// The GUID in this attribute is the same value GetGUID returns, and the palette identifies the
    /// property by it.
    /// </summary>
    [ComVisible(true)]
    [Guid("DFE0BD75-526F-461F-A347-192644F9658B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.EndMarker")]
    public class SPDSPropEndMarkerClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink handed in by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// End-type index stored by the last successful GetCurrentValueData read.
        /// </summary>
        private int index;
        /// <summary>
        /// Localized end-type names, created on the first enabling check for a polyline. It stays
        /// null until then, so GetNumPropertyValues reports 0 before that check.
        /// </summary>
        private string[] items;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("DFE0BD75-526F-461F-A347-192644F9658B");
        }

        /// <summary>
        /// Each explicit interface member forwards to the matching public method, so both call
        /// paths give the same result.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.EndMark.EndType;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED marks the value as one of a set of choices, which the
            // IDynamicEnumProperty methods below supply.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {

            // Disabled is the default: a null object, no active document, a non-polyline entity or
            // an exception during the XData check all leave 0.
            bEnabled = 0;
            if (pUnk == null) return;
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
                // The COM ObjectID is turned into a managed ObjectId so the XData helpers can open
                // the entity.
                ObjectId acObj = new ObjectId((IntPtr)(acadLWPoly.ObjectID));
                try
                {
                    // The array is allocated once, but all 29 entries are refilled on every call,
                    // so the names follow the current language strings. Values travel as
                    // (int)EndType and are cast back on set, so position i must name the end type
                    // whose int value is i, and this order has to follow EndMarkerTypeEnum's
                    // numbering.
                    if (items == null) items = new string[29];
                    items[0] = MainClass.lang.EndMark.NoDraw;
                    items[1] = MainClass.lang.EndMark.HookLeft;
                    items[2] = MainClass.lang.EndMark.HookRight;
                    items[3] = MainClass.lang.EndMark.FoldLeft;
                    items[4] = MainClass.lang.EndMark.FoldRight;
                    items[5] = MainClass.lang.EndMark.Fold45Left;
                    items[6] = MainClass.lang.EndMark.Fold45Right;
                    items[7] = MainClass.lang.EndMark.FoldTo;
                    items[8] = MainClass.lang.EndMark.FoldOfType1;
                    items[9] = MainClass.lang.EndMark.FoldOfType2;
                    items[10] = MainClass.lang.EndMark.Plate;
                    items[11] = MainClass.lang.EndMark.Hoop;
                    items[12] = MainClass.lang.EndMark.AnchorStrain;
                    items[13] = MainClass.lang.EndMark.AnchorSealed;
                    items[14] = MainClass.lang.EndMark.Break;
                    items[15] = MainClass.lang.EndMark.Circle;
                    items[16] = MainClass.lang.EndMark.CircleFilled;
                    items[17] = MainClass.lang.EndMark.Square;
                    items[18] = MainClass.lang.EndMark.SquareFilled;
                    items[19] = MainClass.lang.EndMark.TriangleIn;
                    items[20] = MainClass.lang.EndMark.TriangleInFilled;
                    items[21] = MainClass.lang.EndMark.TriangleOut;
                    items[22] = MainClass.lang.EndMark.TriangleOutFilled;
                    items[23] = MainClass.lang.EndMark.Arrow45;
                    items[24] = MainClass.lang.EndMark.Arrow10;
                    items[25] = MainClass.lang.EndMark.ArrowSkewLeft;
                    items[26] = MainClass.lang.EndMark.ArrowSkewRight;
                    items[27] = MainClass.lang.EndMark.ArrowFilledNotch;
                    items[28] = MainClass.lang.EndMark.ArrowFilled;

                    // Only polylines whose XData is of the end-marker kind get the row.
                    bEnabled = XDataClass.IsEntHasAnyXData(acObj, EntityTypeEnum.EndMarker) ? 1 : 0;
                }
                catch
                {
                    bEnabled = 0;
                    return;
                }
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
        public void GetPropValueData(int i, ref object valueData)
        {
            // The value of choice i is i itself, the same int GetCurrentValueData returns, which
            // lets the palette match the current value to its name.
            valueData = i;
        }
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName) => GetPropValueName(index, out valueName);
        public void GetPropValueName(int i, out string valueName)
        {
            // Reads the list built by IsPropertyEnabled, where i runs from 0 to 28.
            valueName = items[i];
        }
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, and GetCategoryName returns the application name
            // for any category id, so the row sits under the application's category.
            propcat = 0;
        }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);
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
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
                ObjectId acObj = new ObjectId((IntPtr)(acadLWPoly.ObjectID));
                try
                {

                    // If the polyline has no readable end-marker XData, pVarData is left as it was
                    // passed in.
                    if (XDataClass.XDataRead<EndMarkerClass>(acObj, out EndMarkerClass endmark))
                    {
                        index = (int)endmark.EndType;
                        pVarData = (int)endmark.EndType;
                    }
                }
                catch
                {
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
                    if (XDataClass.XDataRead<EndMarkerClass>(acObj, out EndMarkerClass endmark))
                    {
                        // The palette hands back the int produced by GetPropValueData; for
                        // example, choosing item 3 stores (EndMarkerTypeEnum)3. A non-int value
                        // throws on unboxing and is caught below, leaving the XData as it was.
                        endmark.EndType = (EndMarkerTypeEnum)(int)varData;
                        XDataClass.XDataUpdate(acObj, endmark);
                    }

                }
                catch (Exception e)
                {
                    return;
                }
                finally
                {
                    // Runs after success, after missing XData and after a caught exception, so the
                    // polyline is redrawn whenever it got past the polyline check.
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
