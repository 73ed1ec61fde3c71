using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM-visible boolean property for a lap weld's opposite side; Guid attribute and GetGUID must
    /// agree.
    /// </summary>
    [Guid("D2A13209-C632-4AEE-A260-E1097859231D")]
    [ProgId("SPDS.Property.OppositeSide")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropOppositeSideClass : IDynamicProperty2, ICategorizeProperties
    {
        // hang on to the OPM notifier
        private IDynamicPropertyNotify2 m_pSink;
        
        // the GUID is what makes this instance based and not attached to
        // a particlar class of entity - so we have one class for one entity
        // and one for many with different GUIDs
        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the class Guid attribute.
            propGUID = new Guid("D2A13209-C632-4AEE-A260-E1097859231D");
        }

        // this is the name displayed in the property grid
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.WeldAssembly.OppositeSide;
        }

        // this tells the proerty grid that the value is actually an boolean
        public void GetCurrentValueType(out ushort varType)
        {            
            // Boolean type, so the grid shows a true/false choice and SetCurrentValueData converts
            // with Convert.ToBoolean.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;

            if (acadEntity.EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline poly = (AcadLWPolyline)acadEntity;

            Autodesk.AutoCAD.DatabaseServices.ObjectId plineId =
                new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)poly.ObjectID);
            try
            {
                // Enabled only for lap plate-to-plate welds; other weld types have extended data
                // but no opposite side.
                if (XDataClass.XDataRead<WeldAssemblyClass>(plineId, out WeldAssemblyClass weldAssy) &&
                    weldAssy.WeldType == WeldAssemblyTypeEnum.LapPlatePlate)
                {
                    bEnabled = 1;
                }
            }
            catch
            {
                // A failed read hides the property instead of surfacing the error.
                bEnabled = 0;
            }
        }

        // none implemented
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        // none implemented
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        // none implemented
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        // nothing to do here
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        // this gives the name of the category
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        // connect to the OPM for us to notify about property changes
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        // get the current value given the entity
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;

            if (acadEntity.EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline poly = (AcadLWPolyline)acadEntity;

            Autodesk.AutoCAD.DatabaseServices.ObjectId plineId =
                new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)poly.ObjectID);

            try
            {
                // No weld type check here, so the value is read for any weld assembly even though
                // only lap welds show it.
                if (XDataClass.XDataRead<WeldAssemblyClass>(plineId, out WeldAssemblyClass weldAssy))
                    pVarData = weldAssy.OppositeSide;
            }
            catch
            {
                pVarData = null;
            }
        }

        // given an entity and a value for it, set the data for the XDATA
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;
            
            if (acadEntity.EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline poly = (AcadLWPolyline)acadEntity;

            Autodesk.AutoCAD.DatabaseServices.ObjectId plineId =
                new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)poly.ObjectID);

            try
            {
                if (XDataClass.XDataRead<WeldAssemblyClass>(plineId, out WeldAssemblyClass weldAssy))
                {
                    // Unlike the enabled check, any weld type is written here; a value that cannot
                    // convert throws and is ignored.
                    weldAssy.OppositeSide = Convert.ToBoolean(varData);
                    XDataClass.XDataUpdate<WeldAssemblyClass>(plineId, weldAssy);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Redraws the entity whatever the outcome of the update.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineId);
            }
        }

        // need to kill our extern here
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
