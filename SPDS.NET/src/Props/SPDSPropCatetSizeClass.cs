/*
 * Shows a dead joint's leg size as an editable text entry in the AutoCAD Properties palette, using
 * the OPM COM interfaces. IsPropertyEnabled shows the entry only for a lightweight polyline that
 * carries DeadJoint extended data. GetCurrentValueData then reads LegSize from that data, and
 * SetCurrentValueData writes the edited text back and regenerates the entity. Every read and write
 * goes through XDataClass on an ObjectId built from the COM entity, so the object keeps no
 * property value between calls.
 */
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;

namespace SPDS.NET.Props
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("56606B4E-E2E2-4752-BE78-2A515579A88D")]
    [ProgId("SPDS.Property.CatetSize")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropCatetSizeClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink held only between Connect and Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("56606B4E-E2E2-4752-BE78-2A515579A88D");
        }

        public void GetDisplayName(out string szName)//Название свойства
        {
            szName = MainClass.lang.DeadJoint.Catetsize;
        }

        public void GetCurrentValueType(out ushort varType)//Тип свойства
        {
            varType = (ushort)VarEnum.VT_BSTR;//строка
        }
        /// <summary>
        /// Gives 1 only for a non-null object, in an open active document, that is an AcDbPolyline
        /// with DeadJoint extended data. Any failed check returns early and leaves 0.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)//Доступность для данного объекта 
        {
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline")
            {
                return;
            }
            AcadLWPolyline pLine = (AcadLWPolyline)ent;
            // Turns the COM ObjectID into a managed ObjectId for the extended-data helpers.
            var id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pLine.ObjectID);
            bEnabled = XDataClass.IsEntHasAnyXData(id, SPDS.NET.EntityTypeEnum.DeadJoint) == true ? 1 : 0;
        }
        public void GetDescription(out string szName)//Описание, выводимое в строке состояния 
        {
            szName = "";
        }
        public void IsPropertyReadOnly(out Int32 bReadonly)//Только для чтения 
        {
            bReadonly = 0;
        }
        public void GetCurrentValueName(out string szName)//Значение 
        {
            szName = null;
        }

        /// <summary>
        /// All properties here map to category 0, and the category name is the same localized text
        /// for any category number.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)//Категория свойства 
        {
            propcat = 0;
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)//Название категории 
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        /// <summary>
        /// Reads the leg size from the entity afresh on each call. If the object is not a polyline
        /// or has no DeadJoint data, pVarData keeps the value the palette passed in.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref Object pVarData)//Данные возвращаемые свойством 
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline")
            {
                return;
            }
            AcadLWPolyline pLine = (AcadLWPolyline)ent;
            var id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pLine.ObjectID);
            try
            {
                if (XDataClass.XDataRead(id, out DeadJointClass CurrDeadJoint))
                {
                    // A null leg size is shown as an empty string, which matches the string type
                    // given by GetCurrentValueType.
                    pVarData = CurrDeadJoint.LegSize ?? "";
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        /// <summary>
        /// Stores whatever value arrives as text through ToString. Entities without DeadJoint data
        /// are not changed.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)//Установка значения свойства 
        {
            if (pUnk == null)
            {
                return;
            }

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline")
            {
                return;
            }
            AcadLWPolyline pLine = (AcadLWPolyline)ent;
            var id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pLine.ObjectID);
            try
            {
                if (XDataClass.XDataRead(id, out DeadJointClass CurrDeadJoint))
                {
                    // A null varData throws here and is caught below, so the stored leg size stays
                    // unchanged.
                    CurrDeadJoint.LegSize = varData.ToString();
                    XDataClass.XDataUpdate(id, CurrDeadJoint);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Regenerates the entity after every attempt, including one that threw, so the
                // display follows the stored data.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
        #region IDynamicProperty2
        /// <summary>
        /// These explicit members pass each call on to the public methods, so both COM interfaces
        /// share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);
        #endregion
        #region ICategorizeProperties
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);
        #endregion
    }
}
