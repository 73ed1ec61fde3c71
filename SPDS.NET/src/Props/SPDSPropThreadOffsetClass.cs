/*
 * Exposes the numeric thread offset from a circle's hole-filling XData as an editable real-number
 * row in the AutoCAD Properties palette. The row appears only while the same record's Thread flag
 * is true, so its visibility follows the separate thread property. Turning Thread off hides the
 * offset without clearing the stored number. Reading returns ThreadOffset as stored. Writing reads
 * the whole record, replaces the offset, writes the record back and regenerates the circle.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Windows.OPM;


using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute and the value GetGUID returns are the same literal, so the two must be
    /// changed together.
    /// </summary>
    [ComVisible(true)]
    [Guid("4E94126C-BC8B-417E-A5FB-7D7AE06C5D87")]
    [ProgId("SPDS.Property.ThreadOffset")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropThreadOffsetClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink stored by Connect and cleared by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("4E94126C-BC8B-417E-A5FB-7D7AE06C5D87");
        }

        public void GetDisplayName( out string szName)
        {
            szName = MainClass.lang.Props.ThreadOffset;
        }

        public void GetCurrentValueType( out ushort varType)
        {
            // VT_R8 declares a double, which is the type SetCurrentValueData unboxes.
            varType = (ushort) VarEnum.VT_R8;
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

                HoleFillingClass data;
                // Both conditions must hold. A circle with no hole-filling record, or with Thread
                // false, gives 0; only a readable record with Thread true gives 1.
                if(XDataClass.XDataRead(id, out data) && data.Thread)
                    bEnabled = 1;
                else
                    bEnabled = 0;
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

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(
            int propcat, uint lcid, out string categoryName)
        {
            // The name ignores propcat and lcid and comes from the loaded language table.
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
            // With no active document the method returns and leaves pVarData as the palette passed
            // it.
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
                        // The offset is returned as a boxed double; if the record does not read,
                        // pVarData stays as it was passed in.
                        pVarData = data.ThreadOffset;
                    }
                }
                catch
                {
                    // Any exception from the read shows an empty value instead of reaching the
                    // palette.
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
                        // This unboxing cast needs a boxed double. A boxed int or a string throws
                        // InvalidCastException, which is caught below, and the stored offset stays
                        // unchanged. The value is not range-checked, so zero or a negative number
                        // is stored as given.
                        xData.ThreadOffset = (double)varData;
                        XDataClass.XDataUpdate(id, xData);
                    }
                }

                catch(System.Exception)
                {
                }
                finally
                {
                    // The regeneration sits in finally, so the circle is redrawn whether or not
                    // the update succeeded.
                    Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// These explicit members forward to the public methods, so interface calls and direct
        /// calls share one implementation.
        /// </summary>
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
