/*
 * Exposes a dead joint's joint size as an editable text row in the AutoCAD Properties palette, for
 * lightweight polylines that carry DeadJointClass extended data. The palette calls
 * IsPropertyEnabled to decide whether to show the row, GetCurrentValueData to fill it and
 * SetCurrentValueData when the user types a new value. Each of these turns the COM entity into a
 * managed ObjectId and reads or rewrites the stored object through XDataClass. m_pSink holds the
 * palette's sink between Connect and Disconnect.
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
        Guid("0F368F5D-4C91-459E-AD66-657C6CAE022E"),
        ProgId("SPDS.Property.JointSize"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropJointSizeClass:
      IDynamicProperty2,
      ICategorizeProperties
    {
        //Declare a member variable to hold a pointer to the interface 
        //IDynamicPropertyNotify or IDynamicPropertyNotify2 
        private IDynamicPropertyNotify2 m_pSink;

        // IDynamicProperty Members 
        public void GetGUID(out Guid propGUID)
        {
            // Kept identical to the class's Guid attribute above.
            propGUID = new Guid("0F368F5D-4C91-459E-AD66-657C6CAE022E");
        }
        public void GetDisplayName(out string szName)
        {
            szName = lang.DeadJoint.JointSize;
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
            // VT_BSTR makes the palette treat the value as plain text, which matches the string
            // that GetCurrentValueData returns.
            varType = (ushort)VarEnum.VT_BSTR;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early return below hides the row.
            bEnabled = 0;
            if (pUnk == null) return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            // Only lightweight polylines pass this check, which is what makes the AcadLWPolyline
            // cast below valid.
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline) ent;
            // Converts the COM object's ObjectID into a managed ObjectId, the form XDataClass
            // takes.
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                // The conditional binds last, so this reads as (read succeeded && ObjectType == 0)
                // ? 1 : 0. When the read fails, && stops before dj is touched. A DeadJointClass
                // with ObjectType 1 gives 0 and hides the row.
                bEnabled = XDataClass.XDataRead(polyid, out DeadJointClass dj) && dj.ObjectType == 0 ? 1 : 0;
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

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property maps to category 0, and GetCategoryName returns one label for any
            // propcat, so this row always sits in a single group.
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
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // On this and the following early returns, pVarData keeps whatever value the caller
            // passed in.
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline) ent;
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                if (XDataClass.XDataRead(polyid, out DeadJointClass dj))
                {
                    // A missing size is shown as an empty string rather than a null variant.
                    pVarData = dj.JointSize ?? "";
                }
            }
            catch
            {
                // A failed read clears the cell instead of leaving the incoming value.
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
                if (XDataClass.XDataRead(polyid, out DeadJointClass dj))
                {
                    // A null varData throws here; the catch absorbs it, and the entity is still
                    // regenerated.
                    dj.JointSize = varData.ToString();
                    XDataClass.XDataUpdate<DeadJointClass>(polyid, dj);
                }
                return;
            }
            catch(Exception)
            {
                return;
            }
            finally
            {
                // Runs on every exit from the try, including both returns and the case with no
                // xdata, so the polyline is redrawn after any edit attempt.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(polyid);
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
