/*
 * Shows a bounding form's type as a drop-down entry in the AutoCAD Properties palette, using the
 * OPM COM interfaces. The palette first calls IsPropertyEnabled. It shows the entry only for a
 * lightweight polyline that carries BoundingForm extended data, and it also fills in the five
 * localized choice names. The enum members then report those names and their positions.
 * GetCurrentValueData reads the stored form type from extended data and returns its position;
 * SetCurrentValueData takes a chosen position back, stores it as the form type and regenerates the
 * entity. Since the choice list is built only in IsPropertyEnabled, the count and the names depend
 * on that call having run first.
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
    [Guid("9A3886B7-6D53-4684-85AD-05D28F113259")]
    [ProgId("SPDS.Property.BoundingFormStyle")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropBoundingFormStyleClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink given by Connect and dropped by Disconnect; it is held only between
        /// those two calls.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        private int index = 0;
        /// <summary>
        /// Localized names of the five form types, in the order 0 to 4 that GetCurrentValueData
        /// returns and SetCurrentValueData casts back. It stays null until IsPropertyEnabled first
        /// gets past the polyline check.
        /// </summary>
        string[] items;

        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("9A3886B7-6D53-4684-85AD-05D28F113259");
        }

        public void GetDisplayName(out string szName)//Название свойства
        {
            szName = MainClass.lang.BoundingForm.FormType;
        }

        public void GetCurrentValueType(out ushort varType)//Тип свойства
        {
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }
        /// <summary>
        /// Gives 1 only when every check passes: a non-null object, an open active document, an
        /// entity named AcDbPolyline, and BoundingForm extended data on it. Any early return leaves
        /// 0.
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
            // The COM ObjectID is turned into a managed ObjectId so that the extended-data helpers
            // work on the same entity.
            var id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pLine.ObjectID);
            // The array is created once and reused, but its five names are rewritten on each call
            // so that they follow the current MainClass.lang.
            if (items == null)
            {
                items = new string[5];
            }
            items[0] = MainClass.lang.Props.BoundingFormEnum;
            items[1] = MainClass.lang.Props.WaterpProofingEnum;
            items[2] = MainClass.lang.Props.GroundBorderEnum;
            items[3] = MainClass.lang.Props.ThermoInsulationEnum;
            items[4] = MainClass.lang.Props.HatchStripEnum;
            bEnabled = XDataClass.IsEntHasAnyXData(id, SPDS.NET.EntityTypeEnum.BoundingForm) == true ? 1 : 0;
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
        /// Gives 0 while items is still null, so the list stays empty until IsPropertyEnabled has
        /// filled it.
        /// </summary>
        public void GetNumPropertyValues(out int numValues) => numValues = items?.Length ?? 0;//Количество значений 

        /// <summary>
        /// Each choice's value is its position, so picking the fourth name sends 3 to
        /// SetCurrentValueData.
        /// </summary>
        public void GetPropValueData(int i, ref Object valueData) => valueData = i;

        /// <summary>
        /// Needs items to have been filled by IsPropertyEnabled. Here i runs from 0 to one less
        /// than the count given by GetNumPropertyValues.
        /// </summary>
        public void GetPropValueName(int i, out string valueName) => valueName = items[i];//Названия значений


        /// <summary>
        /// Every property here goes into category 0, and GetCategoryName gives the same localized
        /// name for any category number.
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
        /// Turns the stored form type into its list position; for example, WaterProofing gives 1,
        /// which the palette matches to items[1]. When no BoundingForm data can be read, pVarData
        /// keeps the value it was passed with.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref Object pVarData)//Данные возвращаемые свойством 
        {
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
                if (XDataClass.XDataRead(id, out BoundingFormClass CurrBoundingForm))
                {
                    switch (CurrBoundingForm.FormType)
                    {
                        case BoundingFormTypeEnum.BoundingForm:
                            index = 0;
                            pVarData = 0;
                            break;
                        case BoundingFormTypeEnum.WaterProofing:
                            index = 1;
                            pVarData = 1;
                            break;
                        case BoundingFormTypeEnum.GroundBorder:
                            index = 2;
                            pVarData = 2;
                            break;
                        case BoundingFormTypeEnum.ThermoInsulation:
                            index = 3;
                            pVarData = 3;
                            break;
                        case BoundingFormTypeEnum.HatchStrip:
                            index = 4;
                            pVarData = 4;
                            break;
                        // Any other stored type falls back to the first entry, position 0.
                        default:
                            index = 0;
                            pVarData = 0;
                            break;
                    }
                }
            }
            catch
            {
                // If reading fails, no value is reported and the exception does not reach the
                // palette.
                pVarData = null;
            }
        }

        /// <summary>
        /// Takes the position chosen from the list and stores it as the form type. The int cast
        /// needs the BoundingFormTypeEnum values to follow the same order as items: choosing
        /// position 4 stores the value 4, which GetCurrentValueData reads back as HatchStrip.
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
                // Only entities that already carry BoundingForm data are changed; any other entity
                // is left as it is.
                if (XDataClass.XDataRead(id, out BoundingFormClass CurrBoundingForm))
                {
                    CurrBoundingForm.FormType = (BoundingFormTypeEnum)(int)varData;
                    XDataClass.XDataUpdate(id, CurrBoundingForm);
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs whether the write succeeded, was skipped or threw, so the entity is
                // regenerated after every attempt that gets past the polyline check.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
        #region IDynamicProperty2
        /// <summary>
        /// These explicit members pass each call on to the public methods, so COM calls made
        /// through any of the interfaces share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);
        #endregion
        #region IDynamicEnumProperty
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName) => GetPropValueName(index, out valueName);
        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData) => GetPropValueData(index, ref varData);
        #endregion

        #region ICategorizeProperties
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) => GetCategoryName(propcat, lcid, out categoryName);
        #endregion
    }
}
