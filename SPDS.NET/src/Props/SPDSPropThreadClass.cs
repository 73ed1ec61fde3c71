/*
 * Shows a yes/no thread flag from a circle's hole-filling XData as a drop-down row in the AutoCAD
 * Properties palette. IDynamicProperty2 carries the value and IDynamicEnumProperty supplies the
 * list of choices. The list holds two localized labels, and each label's position is its value:
 * index 0 means No and index 1 means Yes. GetCurrentValueData turns the stored bool into 0 or 1,
 * and SetCurrentValueData turns the chosen index back into a bool and writes the whole record. The
 * labels are filled in IsPropertyEnabled, so the list is empty until that call has seen a circle.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Internal.PropertyInspector;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.OPM;
using DynamicProperties = Autodesk.AutoCAD.Internal.DynamicProperties;

using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute and the value GetGUID returns are the same literal, so the two must be
    /// changed together.
    /// </summary>
    [ComVisible(true)]
    [Guid("36BE36C9-E782-41E8-A229-C4AF4DA15CFB")]
    [ProgId("SPDS.Property.Thread")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropThreadClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink stored by Connect and cleared by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Holds the choice labels in value order. It is null until IsPropertyEnabled runs on a
        /// circle, so readers of it must allow for that.
        /// </summary>
        private string[] items;

        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("36BE36C9-E782-41E8-A229-C4AF4DA15CFB");
        }

        public void GetDisplayName( out string szName)
        {
            szName = MainClass.lang.Props.Thread;
        }

        public void GetCurrentValueType( out ushort varType)
        {
            // Reports a user-defined type; the choices shown come from GetNumPropertyValues,
            // GetPropValueName and GetPropValueData.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(
            Object pUnk, out int bEnabled)
        {
            // Start from disabled so that a missing object, a missing document or any non-circle
            // entity hides the row.
            bEnabled = 0;

            // Check that an object is selected
            if (pUnk == null)
                return;

            // Проверим, что есть активный документ
            Document pDoc = Core.Application.DocumentManager.MdiActiveDocument;
            if(pDoc == null)
                return;

            // Get the Entity.
            AcadEntity pEnt = (AcadEntity)pUnk;

            if (pEnt.EntityName == "AcDbCircle")
            {
                AcadCircle pCircle = (AcadCircle)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pCircle.ObjectID));
                // The array is created once and then reused. The labels are reassigned on every
                // call, so they track the currently loaded language.
                if (items == null) items = new string[2];
                items[0] = MainClass.lang.Props.No;
                items[1] = MainClass.lang.Props.Yes;
                // Only circles carrying hole-filling XData enable the row; the labels are set up
                // even when it stays disabled.
                bEnabled = XDataClass.IsEntHasAnyXData(id, EntityTypeEnum.HoleFilling) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }
        
        public void GetNumPropertyValues(out int numValues)
        {
            // Before IsPropertyEnabled has filled items, this reports 0 choices instead of
            // throwing.
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // Each choice's value is its own index. Picking "Yes" at index 1 yields 1, which
            // SetCurrentValueData stores as true.
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // Valid indexes are 0 and 1, and only after items has been filled.
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(
            int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            // Проверим, что есть активный документ
            Document pDoc = Core.Application.DocumentManager.MdiActiveDocument;
            if (pDoc == null)
                return;

            // Get the Entity.
            AcadEntity pEnt = (AcadEntity)pUnk;

            if (pEnt.EntityName == "AcDbCircle")
            {
                AcadCircle pCircle = (AcadCircle)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pCircle.ObjectID));
                try
                {
                    HoleFillingClass data;
                    if (XDataClass.XDataRead(id, out data))
                    {
                        // The bool is mapped to the same 0/1 numbering as the choice indexes, so
                        // true selects the Yes label.
                        pVarData = data.Thread ? 1 : 0;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Проверим, что есть объект
            if (pUnk == null)
                return;

            // Get the Entity.
            AcadEntity pEnt = (AcadEntity)pUnk;

            if (pEnt.EntityName == "AcDbCircle")
            {
                AcadCircle pCircle = (AcadCircle)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pCircle.ObjectID));

                // Process Exceptions
                try
                {
                    HoleFillingClass xData;
                    if(XDataClass.XDataRead(id, out xData))
                    {
                        // Convert.ToInt32 accepts the index in any convertible form. 0 gives false
                        // and any other number gives true; for example, 1 gives true. A value it
                        // cannot convert throws, is caught below, and leaves the record unchanged.
                        xData.Thread = Convert.ToInt32(varData) == 0 ? false : true;
                        XDataClass.XDataUpdate(id, xData);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // The regeneration sits in finally, so the circle is redrawn whether or not
                    // the write succeeded.
                    Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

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

        /// <summary>
        /// These explicit members forward to the public methods, covering both IDynamicProperty2
        /// and IDynamicEnumProperty calls.
        /// </summary>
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
