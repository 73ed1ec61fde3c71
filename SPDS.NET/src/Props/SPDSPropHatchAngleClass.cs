/*
 * Lets the Properties palette show and edit the stripe angle of a bounding form that is stored in
 * a polyline's extended data as a BoundingFormClass record. The record's FormType selects which
 * field holds the angle: BF_Angle for BoundingForm and GB_Angle for GroundBorder.
 * IsPropertyEnabled, GetCurrentValueData and SetCurrentValueData each apply that same choice in
 * their own switch, so a form type added to only one of them would be shown, read or written
 * inconsistently. Reads and writes go through XDataClass, and a write ends with a regeneration of
 * the entity.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Угол полос штриховки
    /// </summary>
    [ComVisible(true), 
    ClassInterface(ClassInterfaceType.None), 
    Guid("48CA7DD1-4C29-4665-B287-20EEF681512E"),
    ProgId("SPDS.Property.HatchAngle"),
    System.Runtime.InteropServices.ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropHatchAngleClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Stores the sink given to Connect. Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Matches the GUID in the Guid attribute on the class.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("48CA7DD1-4C29-4665-B287-20EEF681512E");
        }
        public void GetDisplayName(out string szName)
        {
            // The caption comes from MainClass.lang at call time.
            szName = MainClass.lang.BoundingForm.HatchStripeAngle;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares the value to the palette as a double.
            varType = (ushort)VarEnum.VT_R8;
        }
        /// <summary>
        /// The row is shown only for a polyline whose bounding form record has FormType
        /// BoundingForm or GroundBorder. A missing record, any other form type or an exception
        /// leaves it hidden.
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
            try
            {
                BoundingFormClass formclass;
                if (XDataClass.XDataRead<BoundingFormClass>(id, out formclass))
                {
                    // For example, a record with FormType GroundBorder gives 1, while any type not
                    // listed falls to default and gives 0.
                    switch (formclass.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm: bEnabled = 0x0001; break;
                        case BoundingFormTypeEnum.GroundBorder: bEnabled = 0x0001; break;
                        default: bEnabled = 0x0000; break;
                    };
                }
                else
                    bEnabled = 0x0000;
            }
            catch
            {
                bEnabled = 0x0000;
            }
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
        /// All dispids go to category 0, and one category name is returned regardless of propcat
        /// and lcid.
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
        /// A null selection clears pVarData. A missing document or a non-polyline returns early
        /// with the caller's value left in place.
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
                BoundingFormClass formclass;
                // For a form type other than the two listed cases, no case matches and pVarData
                // keeps its incoming value.
                if (XDataClass.XDataRead<BoundingFormClass>(id, out formclass))
                    switch (formclass.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm: pVarData = formclass.BF_Angle; break;
                        case BoundingFormTypeEnum.GroundBorder: pVarData = formclass.GB_Angle; break;
                    }
            }
            catch
            {
                pVarData = null;
            }
        }
        /// <summary>
        /// Reads the record, stores the new angle into the field chosen by FormType, and writes the
        /// whole record back.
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
                BoundingFormClass formclass;
                if (XDataClass.XDataRead<BoundingFormClass>(id, out formclass))
                {
                    switch (formclass.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm:
                            // The unboxing cast succeeds only when varData holds a boxed double.
                            // Any other boxed type, or null, throws, and the catch then skips the
                            // write.
                            formclass.BF_Angle = (double)varData;
                            break;
                        case BoundingFormTypeEnum.GroundBorder:
                            formclass.GB_Angle = (double)varData;
                            break;
                    }
                    // The record is written back after the switch even when FormType matched no
                    // case; in that case it is stored unchanged.
                    XDataClass.XDataUpdate<BoundingFormClass>(id, formclass);
                }
            }
            catch (Exception)
            {
                // The finally block still runs after this return, so the entity is regenerated on
                // every path that reaches the try.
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
        /// These explicit implementations forward to the public methods of the same name.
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
