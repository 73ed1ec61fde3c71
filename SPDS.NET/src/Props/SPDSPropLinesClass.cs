using System;
using System.Linq;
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
    /// Класс единичного свойства "Форма линии" для объекта "Линия высечки"
    /// </summary>
    [Guid("586392B6-7C17-4E40-ADE3-8DA924D2D3EC")]
    [ProgId("SPDS.Property.Lines")]    
    [ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]

    public class SPDSPropLinesClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {        
		/// <summary>
		/// Held only so Disconnect can clear it; no change notification is sent through it in this
		/// class.
		/// </summary>
		private IDynamicPropertyNotify2 m_pSink = null;

        /// <summary>
        /// Written by GetCurrentValueData with the position of the current line shape (0, 1 or 2)
        /// and not read anywhere in this class.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Stays null until IsPropertyEnabled has seen a polyline, so GetNumPropertyValues reports
        /// 0 choices before that.
        /// </summary>
        private string[] items;

        /// <summary>
        /// ID свойства
        /// </summary>
        /// <param name="propGUID"></param>
        public void GetGUID(out Guid propGUID)
        {
            // Must match the class Guid attribute, or the palette will not tie the value back to
            // this registered property.
            propGUID = new Guid("586392B6-7C17-4E40-ADE3-8DA924D2D3EC");
        }

        /// <summary>
        /// Наименование, отображаемое в редакторе
        /// </summary>
        /// <param name="szName"></param>
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Break.BreakLine;
        }

        /// <summary>
        /// Определяет тип свойства
        /// </summary>
        /// <param name="varType"></param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED lets the palette treat the value as an index into the list from
            // GetPropValueName, not as a raw number.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        /// <summary>
        /// Определяет когда становится доступным свойство
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="bEnabled"></param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Default off, so a null object, no active drawing or any entity that is not a
            // lightweight polyline keeps the property hidden.
            bEnabled = 0;
            if (pUnk == null) return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            // Only lightweight polylines can carry the break line data; any other entity is left
            // disabled.
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;

                //наш полигон
                ObjectId plId = new ObjectId((IntPtr)pl.ObjectID);

                // The list is rebuilt on every check so the names follow the current interface
                // language; the order must stay First, Second, Both to match the indices 0, 1, 2
                // used when reading and saving.
                items = new string[3] 
                        { 
                            MainClass.lang.Props.First, 
                            MainClass.lang.Props.Second,
                            MainClass.lang.Props.Both 
                        };

                //------ Проверяем является ли выбранный объект высечкой 
                BreakClass brol;
                // Enabled only when break data is attached and IsRec is false; with IsRec true the
                // line shape choice does not apply.
                if (XDataClass.XDataRead(plId, out brol) && !brol.IsRec) { bEnabled = 1; } else { bEnabled = 0; } 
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
        /// Количество значений
        /// </summary>
        /// <param name="numValues"></param>
        public void GetNumPropertyValues(out int numValues)
        {
            // A null list means no polyline has been checked yet, so zero choices are offered
            // instead of throwing.
            numValues = items == null ? 0 : items.Length;
        }

        /// <summary>
        /// Значения данных
        /// </summary>
        /// <param name="index"></param>
        /// <param name="valueData"></param>
        public void GetPropValueData(int index, ref object valueData)
        {
            // The stored value is the position itself: choice 2 gives 2, which SetCurrentValueData
            // maps to Both.
            valueData = index;
        }

        /// <summary>
        /// Имя значения
        /// </summary>
        /// <param name="i"></param>
        /// <param name="valueName"></param>
        public void GetPropValueName(int i, out string valueName)
        {
            // Relies on IsPropertyEnabled having filled the list; an index outside 0..2 throws.
            valueName = items[i];
        }

        /// <summary>
        /// Дополнительные категории
        /// </summary>
        /// <param name="dispid"></param>
        /// <param name="propcat"></param>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property of this class goes into category 0, named by GetCategoryName.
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
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            // With no active drawing the value is left as passed in, so the palette shows no
            // change.
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;

                //наш полигон
                ObjectId plId = new ObjectId((IntPtr)pl.ObjectID);

                try
                {
                    BreakClass br;
                    if (XDataClass.XDataRead(plId, out br))
                    {
                        // The numbers written here must match the order of the list built in
                        // IsPropertyEnabled: First 0, Second 1, Both 2.
                        switch (br.FormLine)
                        {
                            case BreakLinesEnum.First:
                                index = 0;
                                pVarData = 0;
                                break;
                            case BreakLinesEnum.Second:
                                index = 1;
                                pVarData = 1;
                                break;
                            case BreakLinesEnum.Both:
                                index = 2;
                                pVarData = 2;
                                break;
                        }
                    }
                }
                catch
                {
                    // A failed read clears the shown value instead of letting the exception reach
                    // the palette.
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
                    BreakClass br;
                    if (XDataClass.XDataRead(plId, out br))
                    {
                        // A value outside 0..2 leaves FormLine unchanged, but the data is still
                        // written back as read.
                        switch ((int)varData)
                        {
                            case 0:
                                br.FormLine = BreakLinesEnum.First;
                                break;
                            case 1:
                                br.FormLine = BreakLinesEnum.Second;
                                break;
                            case 2:
                                br.FormLine = BreakLinesEnum.Both;
                                break;
                        }
                        // The attached data is changed only through this write; changing the field
                        // alone does not touch the drawing.
                        XDataClass.XDataUpdate(plId, br);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // Regenerates even when the read or write fails, so the drawing always shows
                    // whatever data the polyline now holds.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(plId);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        //interface propery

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

        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }
        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
    }
}
