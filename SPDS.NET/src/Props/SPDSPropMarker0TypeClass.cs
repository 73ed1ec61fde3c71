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
    /// Класс единичного свойства "Тип маркера #0" для объекта "Осевая линия"
    /// </summary>
    [Guid("453A2FED-9AC9-41AB-A86E-12C4BD1FA38D")]
    [ProgId("SPDS.Property.Marker0Type")]
    [ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]

    public class SPDSPropMarker0TypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {        
		/// <summary>
		/// Held only so Disconnect can clear it; no change notification is sent through it in this
		/// class.
		/// </summary>
		private IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Stays null until IsPropertyEnabled runs for a polyline, so GetNumPropertyValues reports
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
            propGUID = new Guid("453A2FED-9AC9-41AB-A86E-12C4BD1FA38D");
        }

        /// <summary>
        /// Наименование, отображаемое в редакторе
        /// </summary>
        /// <param name="szName"></param>
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.MarkerType0;
        }

        /// <summary>
        /// Определяет тип свойства
        /// </summary>
        /// <param name="varType"></param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED lets the palette treat the value as an index into the list from
            // GetPropValueName.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        /// <summary>
        /// Определяет когда становится доступным свойство
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="bEnabled"></param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Default off, so a null object, no active drawing or an entity that is not a
            // lightweight polyline keeps the property hidden.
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
                    // Order is fixed: index 0 is Type1 and index 1 is Type2, matching how values
                    // are read and saved.
                    items = new string[2]
                    {
                        MainClass.lang.Props.Type1,
                        MainClass.lang.Props.Type2
                    };
                    AxisLineClass l;
                    // Axis line data is tried first and axis arc data only if that fails; a
                    // polyline with neither stays disabled.
                    if (XDataClass.XDataRead(plId, out l))
                    {
                        // Shown only when the start marker is switched on; with Marker0 false
                        // there is no marker type to choose.
                        bEnabled = l.Marker0 ? 1 : 0;
                    }
                    else
                    {
                        AxisArcClass a;
                        if (XDataClass.XDataRead(plId, out a))
                        {
                            bEnabled = a.Marker0 ? 1 : 0;
                        }
                    }
                }
                catch
                {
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
        /// Количество значений
        /// </summary>
        /// <param name="numValues"></param>
        public void GetNumPropertyValues(out int numValues)
        {
            numValues = items == null ? 0 : items.Length;
        }

        /// <summary>
        /// Значения данных
        /// </summary>
        /// <param name="i"></param>
        /// <param name="valueData"></param>
        public void GetPropValueData(int i, ref object valueData)
        {
            // The stored value is the position itself: 0 maps to Type1 and 1 to Type2.
            valueData = i;
        }

        /// <summary>
        /// Имя значения
        /// </summary>
        /// <param name="i"></param>
        /// <param name="valueName"></param>
        public void GetPropValueName(int i, out string valueName)
        {
            // Relies on IsPropertyEnabled having filled the list; an index outside 0..1 throws.
            valueName = items[i];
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
            // Unlike the setter this has no null check on pUnk, so the cast below is the first use
            // of it.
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
                    AxisLineClass l;

                    if (XDataClass.XDataRead(plId, out l))
                    {
                        // Any type other than Type1 is shown as index 1, so only two choices are
                        // distinguished.
                        pVarData = l.Marker0Type == MarkerTypeEnum.Type1 ? 0 : 1;
                    }
                    else
                    {
                        AxisArcClass a;

                        if (XDataClass.XDataRead(plId, out a))
                        {
                            pVarData = a.Marker0Type == MarkerTypeEnum.Type1 ? 0 : 1;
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
                    AxisLineClass l;

                    if (XDataClass.XDataRead(plId, out l))
                    {
                        // Convert.ToInt32 accepts any numeric boxing; every value except 0 becomes
                        // Type2, so 1 or 5 both give Type2.
                        l.Marker0Type = Convert.ToInt32(varData) == 0 ? MarkerTypeEnum.Type1 : MarkerTypeEnum.Type2;
                        XDataClass.XDataUpdate(plId, l);
                    }
                    else
                    {
                        AxisArcClass a;

                        if (XDataClass.XDataRead(plId, out a))
                        {
                            // Same mapping as for the axis line: 0 gives Type1, anything else
                            // Type2.
                            a.Marker0Type = Convert.ToInt32(varData) == 0 ? MarkerTypeEnum.Type1 : MarkerTypeEnum.Type2;
                            XDataClass.XDataUpdate(plId, a);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // Regenerates even when no data was found or writing failed, so the drawing
                    // matches the stored data.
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
