/*
 * Adds a weld joint type drop-down to the AutoCAD Properties palette for lightweight polylines
 * that carry WeldJoint extended data. IsPropertyEnabled fills sixteen labels in items and decides
 * visibility with a presence check instead of reading the object, so it must run before
 * GetNumPropertyValues and GetPropValueName. An entry's value is its index. SetCurrentValueData
 * casts that index to WeldTypeEnum and stores it through XDataClass, and GetCurrentValueData
 * returns the stored JointType as the same int.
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
        Guid("23406D27-8324-4226-8066-EDEB6F1B771F"),
        ProgId("SPDS.Property.WeldJointType"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropWeldJointTypeClass:
      IDynamicProperty2,
      IDynamicEnumProperty,
      ICategorizeProperties
    {
        //Declare a member variable to hold a pointer to the interface 
        //IDynamicPropertyNotify or IDynamicPropertyNotify2 
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Null until the first IsPropertyEnabled call; afterwards it holds the sixteen labels,
        /// whose array positions become the stored joint type.
        /// </summary>
        private string[] items;
        // IDynamicProperty Members 
        public void GetGUID(out Guid propGUID)
        {
            // Kept identical to the class's Guid attribute.
            propGUID = new Guid("23406D27-8324-4226-8066-EDEB6F1B771F");
        }
        public void GetDisplayName(out string szName)
        {
            szName = lang.WeldJoint.JointType;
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
            // The reported type is VT_USERDEFINED, yet the values themselves are passed as boxed
            // ints.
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
            // The array is allocated once, but the labels are rewritten on every call, so they
            // follow the current lang strings.
            if (items == null) items = new string[16];
            // The labels run in four groups of four (angular factory, angular mounting, butt
            // factory, butt mounting). Within each group the order is solid visible, solid
            // invisible, discrete visible, discrete invisible, so index 8 is the butt factory
            // solid visible label.
            items[0] = lang.Props.AngularFactorySolidVisible;
            items[1] = lang.Props.AngularFactorySolidInvisible;
            items[2] = lang.Props.AngularFactoryDiscreteVisible;
            items[3] = lang.Props.AngularFactoryDiscreteInvisible;
            items[4] = lang.Props.AngularMountingSolidVisible;
            items[5] = lang.Props.AngularMountingSolidInvisible;
            items[6] = lang.Props.AngularMountingDiscreteVisible;
            items[7] = lang.Props.AngularMountingDiscreteInvisible;
            items[8] = lang.Props.ButtFactorySolidVisible;
            items[9] = lang.Props.ButtFactorySolidInvisible;
            items[10] = lang.Props.ButtFactoryDiscreteVisible;
            items[11] = lang.Props.ButtFactoryDiscreteInvisible;
            items[12] = lang.Props.ButtMountingSolidVisible;
            items[13] = lang.Props.ButtMountingSolidInvisible;
            items[14] = lang.Props.ButtMountingDiscreteVisible;
            items[15] = lang.Props.ButtMountingDiscreteInvisible;
            // Only checks that WeldJoint xdata exists, without deserializing it, so any polyline
            // carrying such data shows the row.
            bEnabled = XDataClass.IsEntHasAnyXData(polyid, EntityTypeEnum.WeldJoint) ? 1 : 0;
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
            // Reports 0 until IsPropertyEnabled has filled items, and 16 afterwards.
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // Zero-based with no offset: picking the ninth label (index 8) stores (WeldTypeEnum)8,
            // and GetCurrentValueData later returns 8, which selects that label again.
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // i must stay within 0..15, the range GetNumPropertyValues reports.
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // All properties map to category 0, and GetCategoryName ignores propcat, so the row
            // sits in the single shared group.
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
            // On early returns, and when no WeldJointClass is read, pVarData keeps its incoming
            // value.
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline) ent;
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                if (XDataClass.XDataRead(polyid, out WeldJointClass wj))
                {
                    pVarData = (int) wj.JointType;
                }
            }
            catch
            {
                // An exception during the read clears the cell.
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
                XDataClass.XDataRead(polyid, out WeldJointClass wj);
                // (int)varData unboxes and throws unless varData holds a boxed int; the catch then
                // skips the update.
                wj.JointType = (WeldTypeEnum)(int)varData;
                XDataClass.XDataUpdate<WeldJointClass>(polyid, wj);
                return;
            }
            catch(Exception)
            {
                return;
            }
            finally
            {
                // Regenerates the polyline on every exit from the try, including after a caught
                // exception, so the drawing shows the current joint type.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(polyid);
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
