/*
 * Puts the GOST text of a dead joint, kept in a polyline's extended data, into the AutoCAD
 * Properties palette as an editable string row using the OPM dynamic property interfaces.
 * IsPropertyEnabled shows the row only for polylines tagged as a dead joint. GetCurrentValueData
 * reads DeadJointClass.GOST, and SetCurrentValueData stores an edited string and regenerates the
 * entity. All three calls locate the entity the same way: the active document must exist, the COM
 * entity must be an AcDbPolyline, and its ObjectID is converted to an ObjectId for XDataClass.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// ГОСТ тупикового стыка
    /// </summary>
    [ComVisible(true), 
    ClassInterface(ClassInterfaceType.None), 
    Guid("4B04002F-8B09-40BF-9590-BA47B12E6CC8"),
    ProgId("SPDS.Property.GOST"),
    System.Runtime.InteropServices.ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropGOSTClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Assigned in Connect and reset to null in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Hands back the GUID that also appears in the class's Guid attribute.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("4B04002F-8B09-40BF-9590-BA47B12E6CC8");
        }
        public void GetDisplayName(out string szName)
        {
            // Taken from MainClass.lang every time, so the caption changes with the loaded
            // language object.
            szName = MainClass.lang.DeadJoint.GOST;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR tells the palette that the value is a string.
            varType = (ushort)VarEnum.VT_BSTR;
        }
        /// <summary>
        /// Defaults to 0 (hidden) before any check, so a null selection, no active document or a
        /// non-polyline all leave the row hidden.
        /// </summary>
        public void IsPropertyEnabled(Object pUnk, out int bEnabled)
        {
            //скрываем параметр
            bEnabled = 0x0000;
            //если нет выделенных объектов - выходим
            if (pUnk == null) return;
            //скрываем параметр, если не выделена AcDbPolyline
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;
            //кастуем к pline
            AcadLWPolyline pline = (AcadLWPolyline)ent;
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(pline.ObjectID));
            //только для полилиний
            bEnabled = XDataClass.IsEntHasAnyXData(id, new EntityTypeEnum[] { EntityTypeEnum.DeadJoint }) == true ? 0x0001 : 0x0000;
        }
        public void GetDescription(out string szName)
        {
            szName = "";
        }
        /// <summary>
        /// Returning 0 leaves the row editable.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0x0000;
        }
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }
        /// <summary>
        /// Category 0 is used for every dispid, and the category name ignores both propcat and
        /// lcid.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }
        public void Connect(Object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        /// <summary>
        /// If the document is missing, the entity is not a polyline or no dead joint record is
        /// found, pVarData is returned exactly as it came in. Only a null pUnk or an exception
        /// forces null.
        /// </summary>
        public void GetCurrentValueData(Object pUnk, ref Object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != "AcDbPolyline") return;
            //кастуем к pline
            AcadLWPolyline pline = (AcadLWPolyline)ent;
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(pline.ObjectID));
            try
            {
                DeadJointClass deadjoint;
                if (XDataClass.XDataRead<DeadJointClass>(id, out deadjoint))
                    pVarData = deadjoint.GOST;
            }
            catch { pVarData = null; }
        }
        /// <summary>
        /// Unlike the read path, nothing is written unless a DeadJointClass record is read first.
        /// The edit replaces only GOST and then writes the full record back with XDataUpdate.
        /// </summary>
        public void SetCurrentValueData(Object pUnk, Object varData)
        {
            if (pUnk == null) return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = (AcadEntity)pUnk;
            //только для полилиний
            if (ent.EntityName != "AcDbPolyline") return;
            //кастуем к pline
            AcadLWPolyline pline = (AcadLWPolyline)ent;
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(pline.ObjectID));

            try
            {
                DeadJointClass deadjoint;
                if (XDataClass.XDataRead<DeadJointClass>(id, out deadjoint))
                {
                    // ToString on a null varData throws, which the catch handles by leaving the
                    // stored GOST unchanged.
                    deadjoint.GOST = varData.ToString();
                    XDataClass.XDataUpdate<DeadJointClass>(id, deadjoint);
                }
            }
            catch (Exception)
            {
                // The finally block runs even after this return, so RegenEntity is called on both
                // success and failure once the ObjectId has been built.
                return;
            }
            finally
            {
                //обновляем
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// Each explicit interface method simply calls its public counterpart.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            this.GetDisplayName(out name);
        }
        void IDynamicProperty2.GetDescription(out string description)
        {
            this.GetDescription(out description);
        }
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            this.GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            this.GetCurrentValueData(pUnk, ref varData);
        }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            this.GetCategoryName(propcat, lcid, out categoryName);
        }

    }
}
