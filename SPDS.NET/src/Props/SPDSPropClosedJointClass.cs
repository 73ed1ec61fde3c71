/*
 * Shows whether a dead joint is closed as a true/false entry in the AutoCAD Properties palette,
 * using the OPM COM interfaces. IsPropertyEnabled shows the entry only for a lightweight polyline
 * that carries DeadJoint extended data. GetCurrentValueData returns the stored Closed flag, and
 * SetCurrentValueData converts the palette value to a boolean, writes it back and regenerates the
 * entity. The property lives only in the entity's extended data, which XDataClass reads or writes
 * on each call.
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
    [Guid("358B1DED-B556-4F75-9B9E-ADE0DC3C7D65")]
    [ProgId("SPDS.Property.ClosedJoint")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropClosedJointClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink held only between Connect and Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("358B1DED-B556-4F75-9B9E-ADE0DC3C7D65");
        }

        public void GetDisplayName(out string szName)//Название свойства
        {
            szName = MainClass.lang.DeadJoint.Closed;
        }

        public void GetCurrentValueType(out ushort varType)//Тип свойства
        {
            // Matches the bool held in Closed, which GetCurrentValueData returns as it is.
            varType = (ushort)VarEnum.VT_BOOL;
        }
        /// <summary>
        /// Gives 1 only for a non-null AcDbPolyline, in an open active document, that carries
        /// DeadJoint extended data. Every failed check leaves 0.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)//Доступность для данного объекта 
        {
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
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
        /// Returns the stored Closed flag. If the entity is not a polyline or has no DeadJoint
        /// data, pVarData stays as the palette passed it; a failed read reports null.
        /// </summary>
        public void GetCurrentValueData(System.Object pUnk, ref Object pVarData)//Данные возвращаемые свойством 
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
                if (XDataClass.XDataRead(id, out DeadJointClass CurrentDeadJoint))
                {
                    pVarData = CurrentDeadJoint.Closed;
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        /// <summary>
        /// Checks for an active document as well as for the entity before writing, so nothing is
        /// changed when no drawing is active.
        /// </summary>
        public void SetCurrentValueData(System.Object pUnk, System.Object varData)//Установка значения свойства 
        {
            if (pUnk == null)
            {
                return;
            }
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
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
                if (XDataClass.XDataRead(id, out DeadJointClass CurrentDeadJoint))
                {
                    // Convert.ToBoolean takes a bool, a number (0 gives false and any other value
                    // true) or the strings True and False. Any other string throws, is caught
                    // below, and leaves the stored flag as it was.
                    CurrentDeadJoint.Closed = Convert.ToBoolean(varData);
                    XDataClass.XDataUpdate(id, CurrentDeadJoint);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Regenerates the entity after every attempt that gets past the checks, whether
                // the write succeeded or not.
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
