/*
 * Shows a free-text note as one Properties palette entry shared by two kinds of mark: it reads and
 * writes the Comments field of level marks and the Note field of revision marks. IsPropertyEnabled
 * shows the entry for a lightweight polyline that carries either LevelMark or RevisionMark
 * extended data. GetCurrentValueData and SetCurrentValueData both try the level mark first and
 * fall back to the revision mark, so for a given entity they pick the same field. Each change is
 * written through XDataClass and then the entity is regenerated.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using System.Windows.Forms.Design;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C71975D1-951F-466B-A4F5-B91DFAF7CED3")]
    [ProgId("SPDS.Property.Comments")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropCommentsClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink held only between Connect and Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("C71975D1-951F-466B-A4F5-B91DFAF7CED3");
        }
        public void GetDisplayName(out string szName)//Название свойства
        {
            szName = MainClass.lang.Props.Comments;
        }
        public void GetCurrentValueType(out ushort varType)//Тип свойства
        {
            varType = (ushort)VarEnum.VT_BSTR;//Строка
        }
        /// <summary>
        /// Gives 1 for a non-null polyline, in an open active document, that carries extended data
        /// of either listed type. Any failed check leaves 0.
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
            var id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pLine.ObjectID);
            // Passing both types lets one palette entry serve both level marks and revision marks.
            EntityTypeEnum[] EntityTypeEnums = new[] { EntityTypeEnum.LevelMark, EntityTypeEnum.RevisionMark };
            bEnabled = XDataClass.IsEntHasAnyXData(id, EntityTypeEnums) == true ? 1 : 0;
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
        /// The order of the two reads decides which field is used: level mark data is tried first,
        /// so an entity that reads as a level mark never reaches the revision mark branch. With
        /// neither kind of data, pVarData keeps the value it was passed with.
        /// </summary>
        public void GetCurrentValueData(System.Object pUnk, ref Object pVarData)//Данные возвращаемые свойством 
        {
            if (pUnk == null)
            {
                pVarData = null;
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
                if(XDataClass.XDataRead(id, out LevelMarkClass levelMark))
                {
                    pVarData = levelMark.Comments;
                }
                else if(XDataClass.XDataRead(id, out RevisionMarkClass revisionMark))
                {
                    pVarData = revisionMark.Note;
                }
            }
            catch
            {
                // If reading fails, null is reported and the exception does not reach the palette.
                pVarData = null;
            }
        }

        /// <summary>
        /// Writes the text, through ToString, to the same field that GetCurrentValueData read,
        /// using the same level-mark-first order. A polyline with neither kind of data is left
        /// unchanged.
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
                if(XDataClass.XDataRead(id, out LevelMarkClass levelMark))
                {
                    // A null varData throws here and is caught below, so both kinds of mark stay
                    // unchanged.
                    levelMark.Comments = varData.ToString();
                    XDataClass.XDataUpdate(id, levelMark);
                }
                else if(XDataClass.XDataRead(id, out RevisionMarkClass revisionMark))
                {
                    // This branch runs only when no LevelMark data could be read, which keeps the
                    // field choice the same as in GetCurrentValueData.
                    revisionMark.Note = varData.ToString();
                    XDataClass.XDataUpdate(id, revisionMark);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Regenerates the entity after every attempt that gets past the polyline check,
                // even when the write threw.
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
