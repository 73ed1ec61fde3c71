using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Windows;

using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Класс единичного свойства "Толщина линии" для объекта "Ограничивающая форма"
    /// </summary>
    [Guid("9B529912-BBA7-418E-951D-03D7F5B6ACBE")]
    [ProgId("SPDS.Property.LineThink")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropLineThinkClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Held only so Disconnect can clear it; no change notification is sent through it in this
        /// class.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        /// <summary>
        /// ID свойства
        /// </summary>
        /// <param name="propGUID"></param>
        public void GetGUID(out Guid propGUID)
        {
            // Must match the class Guid attribute, or the palette will not tie the value back to
            // this registered property.
            propGUID = new Guid("9B529912-BBA7-418E-951D-03D7F5B6ACBE");
        }

        /// <summary>
        /// Наименование, отображаемое в редакторе
        /// </summary>
        /// <param name="szName"></param>
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.BoundingForm.LineWidth;
        }

        /// <summary>
        /// Определяет тип свойства
        /// </summary>
        /// <param name="varType"></param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 makes the palette show and return the value as a double, which
            // SetCurrentValueData casts directly.
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <summary>
        /// Определяет когда становится доступным свойство
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="bEnabled"></param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Default off, so a null object, no active drawing or an entity that is not a
            // lightweight polyline keeps the width hidden.
            bEnabled = 0;
            if (pUnk == null) return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;

                //наш полигон
                ObjectId plId = new ObjectId((IntPtr)pl.ObjectID);

                try
                {
                    BoundingFormClass bp;
                    if (XDataClass.XDataRead(plId, out bp))
                    {
                        // Only the waterproofing kind of bounding form has a line width here;
                        // every other kind keeps the property hidden.
                        switch (bp.FormType)
                        {
                            case BoundingFormTypeEnum.WaterProofing:
                                bEnabled = 1;
                                break;
                            default:
                                bEnabled = 0;
                                break;
                        }
                    }
                }
                catch
                {
                    // Data that cannot be read hides the property rather than passing the error to
                    // the palette.
                    bEnabled = 0;
                }
            }
        }
        /// <summary>
        /// Описание свойства
        /// </summary>
        /// <param name="szName"></param>
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// <summary>
        /// Доступно ли для редактирования (запись при выгрузке и копировании)
        /// </summary>
        /// <param name="bReadonly"></param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        /// <summary>
        /// Имя свойства
        /// </summary>
        /// <param name="szName"></param>
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        /// <summary>
        /// Дополнительные категории
        /// </summary>
        /// <param name="dispid"></param>
        /// <param name="propcat"></param>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        /// <summary>
        /// Создание категории
        /// </summary>
        /// <param name="propcat"></param>
        /// <param name="lcid"></param>
        /// <param name="categoryName"></param>
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Сообщает об изменении
        /// </summary>
        /// <param name="pSink"></param>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// значение свойства
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="pVarData"></param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null object clears the shown value before any cast can fail.
            if (pUnk == null) { pVarData = null; return; }

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;

                //наш полигон
                ObjectId plId = new ObjectId((IntPtr)pl.ObjectID);

                try
                {
                    BoundingFormClass wp;
                    if (XDataClass.XDataRead(plId, out wp))
                    {
                        // For kinds other than waterproofing the value is left as passed in.
                        switch (wp.FormType)
                        {
                            case BoundingFormTypeEnum.WaterProofing:
                                pVarData = wp.WP_LineWidth;
                                break;
                        }
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// сохранение свойства
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="varData"></param>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;

                //наш полигон
                ObjectId plId = new ObjectId((IntPtr)pl.ObjectID);


                try
                {
                    BoundingFormClass wp;
                    if (XDataClass.XDataRead(plId, out wp))
                    {
                        switch (wp.FormType)
                        {
                            case BoundingFormTypeEnum.WaterProofing:
                                // Assumes the palette passes a boxed double as declared by VT_R8;
                                // any other type throws and is swallowed below, leaving the width
                                // unchanged.
                                wp.WP_LineWidth = (double)varData;
                                break;
                        }
                        // Written back even when the kind is not waterproofing, in which case the
                        // data is stored unchanged.
                        XDataClass.XDataUpdate(plId, wp);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // Regenerates even after a failed read or cast, so the drawing matches the
                    // stored data.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(plId);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        //interface property

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

    }
}
