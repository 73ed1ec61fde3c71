/*
 * Exposes the weld method stored in a dead joint's extended data as a free-text row in the AutoCAD
 * Properties palette. The row is enabled only for lightweight polylines whose DeadJointClass has
 * ObjectType 0. GetCurrentValueData shows the stored WeldMethod, and SetCurrentValueData writes
 * typed text back through XDataClass and regenerates the entity. Each call turns the COM entity's
 * ObjectID into a managed ObjectId before touching xdata, and m_pSink holds the palette's sink
 * between Connect and Disconnect.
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
        Guid("EBD784BE-C48D-46F8-9EA4-B99B535B3F65"),
        ProgId("SPDS.Property.WeldMethod"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropWeldMethodClass:
      IDynamicProperty2,
      ICategorizeProperties
    {
        //Declare a member variable to hold a pointer to the interface 
        //IDynamicPropertyNotify or IDynamicPropertyNotify2 
        private IDynamicPropertyNotify2 m_pSink;

        // IDynamicProperty Members 
        public void GetGUID(out Guid propGUID)
        {
            // Kept identical to the Guid attribute on the class.
            propGUID = new Guid("EBD784BE-C48D-46F8-9EA4-B99B535B3F65");
        }
        public void GetDisplayName(out string szName)
        {
            szName = lang.DeadJoint.Method;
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
            // A text value, matching the string GetCurrentValueData hands back.
            varType = (ushort)VarEnum.VT_BSTR;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // A default of 0 means every early return hides the row.
            bEnabled = 0;
            if (pUnk == null) return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            // Guards the AcadLWPolyline cast; other entity kinds never show the row.
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline) ent;
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                // Parsed as (read && ObjectType == 0) ? 1 : 0. ObjectType 0 yields 1; ObjectType 2
                // or a failed read yields 0, and a failed read never evaluates dj.ObjectType.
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
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Returns the same label for any propcat; with MapPropertyToCategory returning 0, this
            // row joins the one shared group.
            categoryName = lang.Props.App;
        }

        //Implement the methods 
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null entity clears the value; the later early returns leave pVarData untouched.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline polyent = (AcadLWPolyline) ent;
            ObjectId polyid = new ObjectId((IntPtr)polyent.ObjectID);
            try
            {
                if (XDataClass.XDataRead(polyid, out DeadJointClass dj))
                {
                    // A null method is shown as empty text.
                    pVarData = dj.WeldMethod ?? "";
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
                if (XDataClass.XDataRead(polyid, out DeadJointClass dj))
                {
                    // ToString on a null varData throws, which the catch absorbs while the finally
                    // block still regenerates the entity.
                    dj.WeldMethod = varData.ToString();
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
                // Runs after either return and after a caught exception, so the polyline is
                // redrawn after every edit attempt.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(polyid);
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
