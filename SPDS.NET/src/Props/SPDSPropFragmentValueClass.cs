/*
 * Exposes the fragment value stored in a polyline's extended data as an editable text row in the
 * AutoCAD Properties palette, through the OPM dynamic property COM interfaces. The palette calls
 * IsPropertyEnabled to decide whether to show the row for the selected object, GetCurrentValueData
 * to fill it, and SetCurrentValueData to store an edit. Each of these three methods turns the COM
 * entity into an ObjectId and reads or writes a FragmentMarkClass record through XDataClass. The
 * value therefore lives only in the entity's extended data, and this class keeps no copy of it
 * between calls.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Значение фрагмента
    /// </summary>
    [ComVisible(true), 
    ClassInterface(ClassInterfaceType.None), 
    Guid("A3E22B29-500B-49D8-8F86-136CCA7ECD1B"),
    ProgId("SPDS.Property.FragmentValue"),
    System.Runtime.InteropServices.ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropFragmentValueClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Holds the notification sink passed to Connect until Disconnect sets it back to null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Returns the same GUID as the class's Guid attribute.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("A3E22B29-500B-49D8-8F86-136CCA7ECD1B");
        }
        public void GetDisplayName(out string szName)
        {
            // The label is read from MainClass.lang on each call, so it follows whichever language
            // object is loaded at that moment.
            szName = MainClass.lang.Fragment.FragmentValue;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BSTR;
        }
        /// <summary>
        /// The result starts as hidden, so every early return leaves the row hidden. The row is
        /// shown only for a lightweight polyline that carries fragment mark extended data.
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
            // The COM ObjectID is a raw handle value. Wrapping it in an IntPtr gives the managed
            // ObjectId that XDataClass works with.
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(pline.ObjectID));
            //только для полилиний
            bEnabled = XDataClass.IsEntHasAnyXData(id, new EntityTypeEnum[] { EntityTypeEnum.FragmentMark }) == true ? 0x0001 : 0x0000;
        }
        public void GetDescription(out string szName)
        {
            szName = "";
        }
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0x0000;
        }
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }
        /// <summary>
        /// Every dispid maps to category 0, and GetCategoryName returns one name for any category
        /// and locale, so the row always sits under the application's group.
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
        /// A null selection yields null. A missing document, a non-polyline entity or a failed read
        /// returns without touching pVarData, so the caller's incoming value stays.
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
            // Any exception raised while reading the extended data is swallowed and reported as a
            // null value.
            try
            {
                FragmentMarkClass fragmark;
                if (XDataClass.XDataRead<FragmentMarkClass>(id, out fragmark))
                    pVarData = fragmark.FragmentValue;
            }
            catch { pVarData = null; }
        }
        /// <summary>
        /// Reads the whole fragment mark record, replaces only FragmentValue with the text form of
        /// varData, and writes the record back. Nothing is written if the read fails.
        /// </summary>
        public void SetCurrentValueData(Object pUnk, Object varData)
        {
            if (pUnk == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            //только для полилиний
            if (ent.EntityName != "AcDbPolyline") return;
            //кастуем к pline
            AcadLWPolyline pline = (AcadLWPolyline)ent;
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId(new IntPtr(pline.ObjectID));
            try
            {
                FragmentMarkClass fragmark;
                if (XDataClass.XDataRead<FragmentMarkClass>(id, out fragmark))
                {
                    // A null varData throws here, and the catch below then skips the update.
                    fragmark.FragmentValue = varData.ToString();
                    XDataClass.XDataUpdate<FragmentMarkClass>(id, fragmark);
                }
            }
            catch (Exception)
            {
                // Returning from the catch still runs the finally block, so the entity is
                // regenerated whether or not the write succeeded.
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
        /// The explicit interface members only forward to the public methods above, so behaviour
        /// changes belong in those methods.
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
