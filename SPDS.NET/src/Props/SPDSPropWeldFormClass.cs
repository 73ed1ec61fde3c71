/*
 * Adds a weld-form drop-down to the AutoCAD Properties palette, shown only for lightweight
 * polylines whose WeldAssemblyClass xdata has WeldType ButtPlatePlate. IsPropertyEnabled fills the
 * items labels, so it has to run before the palette asks GetNumPropertyValues or GetPropValueName
 * for the list. Each entry carries an integer from GetPropValueData. SetCurrentValueData stores
 * that integer as WeldPPType through XDataClass, and GetCurrentValueData returns WeldPPType as the
 * same integer so the palette can match it to an entry.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using static SPDS.NET.MainClass;

namespace SPDS.NET.Props
{
    // Defines the CLSID used to identify this object in the registry 
    // Defines the ProgID that appears in the registry 
    // Defines the default interface 
    // Lets .NET generate IUnknown, IDispath, and IDual (as appropriate)
    [
        Guid("52B9BCBD-F35E-4A71-867D-CF35746785F6"),
        ProgId("SPDS.Property.WeldForm"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropWeldFormClass :
      IDynamicProperty2,
      IDynamicEnumProperty,
      ICategorizeProperties
    {

        //Declare a member variable to hold a pointer to the interface 
        //IDynamicPropertyNotify or IDynamicPropertyNotify2 
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Filled in IsPropertyEnabled and read by GetNumPropertyValues and GetPropValueName; the
        /// array position of each label plus one is the integer stored as the weld form.
        /// </summary>
        private string[] items;

        // IDynamicProperty Members 
        public void GetGUID(out Guid propGUID)
        {
            // Kept identical to the class's Guid attribute.
            propGUID = new Guid("52B9BCBD-F35E-4A71-867D-CF35746785F6");
        }
        public void GetDisplayName(out string szName)
        {
            szName = lang.WeldAssembly.WeldForm;
        }
        /*   VT_EMPTY       = 0,
             VT_I2          = 2,
             VT_I4          = 3,
             VT_R4          = 4,
             VT_R8          = 5,
             VT_CY          = 6,
             VT_DATE        = 7,
             VT_BSTR        = 8,
             VT_BOOL        = 11,
             VT_I1          = 16,
             VT_UI1         = 17,
             VT_UI2         = 18,
             VT_UI4         = 19,
             VT_I8          = 20,
             VT_UI8         = 21,
             VT_INT         = 22,
             VT_UINT        = 23,
             VT_COLOR       = 29
        */
        public void GetCurrentValueType(out ushort varType)
        {
            // Reports VT_USERDEFINED, while the actual values travel as boxed ints through
            // GetPropValueData, GetCurrentValueData and SetCurrentValueData.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null) return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline) ent;
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                // The array is allocated once, but the labels are reassigned on every call, so
                // they always come from the current lang strings.
                if (items == null) items = new string[4];
                items[0] = lang.WeldAssembly.OneSideBevel;
                items[1] = lang.WeldAssembly.TwoSideBevel;
                items[2] = lang.WeldAssembly.OneSideNoBevel;
                items[3] = lang.WeldAssembly.TwoSideNoBevel;
                // The labels are filled before this read, so the list has its four entries even
                // when the row ends up hidden.
                if (XDataClass.XDataRead(polyid, out WeldAssemblyClass wa)
                    && wa.WeldType == WeldAssemblyTypeEnum.ButtPlatePlate)
                {
                    bEnabled = 1;
                }
            }
            catch
            {
                bEnabled = 0;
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
            // Before IsPropertyEnabled has run, items is null, and the list reports zero entries.
            numValues = items?.Length ?? 0;
        }

        /// <summary>
        /// Picking the third label (index 2) hands 3 to SetCurrentValueData, which stores it as
        /// WeldAssemblyFormEnum value 3.
        /// </summary>
        public void GetPropValueData(int index, ref object valueData)
        {
            // The value for each entry is its index plus one, as WeldAssemblyFormEnum starts at 1.
            valueData = index + 1;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // i is expected in 0..3, the range announced by GetNumPropertyValues.
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property lands in category 0, and GetCategoryName returns one label whatever
            // propcat is.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = lang.Props.App;
        }

        //Implement the methods 
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Early returns here leave pVarData as the caller passed it.
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline)ent;
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                if (XDataClass.XDataRead(polyid, out WeldAssemblyClass wa))
                {
                    // Returned as an int so it equals the GetPropValueData value of the matching
                    // entry; WeldPPType 3 selects index 2.
                    pVarData = (int) wa.WeldPPType;
                }
            }
            catch
            {
                // Any exception during the read clears the cell.
                pVarData = null;
            }
            return;
        }
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline)ent;
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                //Cjange data
                if (XDataClass.XDataRead(polyid, out WeldAssemblyClass wa))
                {
                    // The (int) unboxing only succeeds when varData holds a boxed int. Any other
                    // type throws and is caught, and nothing is written.
                    wa.WeldPPType = (WeldAssemblyFormEnum)(int)varData;
                    XDataClass.XDataUpdate<WeldAssemblyClass>(polyid, wa);
                }
                return;
            }
            catch(Exception)
            {
                return;
            }
            finally
            {
                // Runs after both returns and after a caught exception, so the polyline is
                // regenerated whether or not the xdata changed.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(polyid);
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
