using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Enumerated property with two choices; the chosen index is stored as a boolean in the key's
    /// extended data.
    /// </summary>
    [Guid("A097138E-B70F-42A5-909A-4813874E147E")]
    [ProgId("SPDS.Property.OnPlan")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropOnPlanClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        // hang on to the OPM notifier
        private IDynamicPropertyNotify2 m_pSink;

        // String array holding the enum property values
        private string[] items;

        // the GUID is what makes this instance based and not attached to
        // a particlar class of entity - so we have one class for one entity
        // and one for many with different GUIDs
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("A097138E-B70F-42A5-909A-4813874E147E");
        }

        // this is the name displayed in the property grid
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.OnPlan;
        }

        // this tells the property grid the type of the enumerated value
        public void GetCurrentValueType(out ushort varType)
        {            
            // Value type 29 is the enum type the grid expects for this property; GetPropValueData
            // supplies plain indices to match.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null)
                return;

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
            // The item list is built here, not in a constructor, so GetNumPropertyValues reports 0
            // until this method has run once.
            if (items == null)
                items = new string[2];

            // Index order matters: 0 means No and 1 means Yes, matching the 1/0 written and read
            // for OnPlan below.
            items[0] = MainClass.lang.Props.No;
            items[1] = MainClass.lang.Props.Yes;
            // The property appears only on polylines carrying key extended data.
            bEnabled = XDataClass.IsEntHasAnyXData(plineId, EntityTypeEnum.DipKey) ? 1 : 0;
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

        // return the number of items in our array
        public void GetNumPropertyValues(out int numValues)
        {
            // Returns 0 when the list has not been built yet, so the grid offers no choices rather
            // than failing.
            numValues = items?.Length ?? 0;
        }

        // this gives the value given the index for the sting
        // this gets us the data to place (possibly)
        public void GetPropValueData(int i, ref object valueData)
        {
            // The value of each choice is its index, so 0 and 1 map directly onto false and true.
            valueData = i;
        }

        // this gives us the index given the string
        public void GetPropValueName(int i, out string valueName)
        {
            // Throws if called before IsPropertyEnabled has built the list or with an index
            // outside 0..1.
            valueName = items[i];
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
            // Unlike the other properties there is no null check on pUnk here, so a null entity
            // fails at the cast.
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
                // Stored boolean is reported as index 1 for Yes and 0 for No.
                if (XDataClass.XDataRead<DipKeyClass>(plineId, out DipKeyClass dipKey))
                    pVarData = dipKey.OnPlan ? 1 : 0;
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
                if (XDataClass.XDataRead<DipKeyClass>(plineId, out DipKeyClass dipKey))
                {
                    // Any non-zero index counts as Yes.
                    dipKey.OnPlan = Convert.ToInt32(varData) != 0;
                    XDataClass.XDataUpdate<DipKeyClass>(plineId, dipKey);
                }
            }
            catch (Exception) { 
            }
            finally
            {
                // Redraws the entity even when the read or update failed.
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
