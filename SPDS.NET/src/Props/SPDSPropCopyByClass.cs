/*
 * Shows the "copy by" text from a lightweight polyline's Format XData as an editable row in the
 * AutoCAD Properties palette, using the COM IDynamicProperty2 and ICategorizeProperties
 * interfaces. The palette calls IsPropertyEnabled to decide whether the row appears for the
 * selected object, GetCurrentValueData to fill it, and SetCurrentValueData after the user edits
 * it. Both the read and the write go through XDataClass. A write reads the whole FormatClass
 * record, replaces CopyBy, writes the record back and then regenerates the entity.
 */
using System;
using System.Runtime.InteropServices;

using SPDS.NET.Entities;

using Autodesk.AutoCAD.ApplicationServices;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.OPM;
using DynamicProperties = Autodesk.AutoCAD.Internal.DynamicProperties;

using acapp = Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute and the value GetGUID returns are the same literal, so the two must be
    /// changed together.
    /// </summary>
    [ComVisible(true)]
    [Guid("5AF6438C-AC89-477C-BB5E-EEA625594205")]
    [ProgId("SPDS.Property.CopyBy")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropCopyByClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink stored by Connect and cleared by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("5AF6438C-AC89-477C-BB5E-EEA625594205");
        }

        public void GetDisplayName( out string szName)
        {
            // The label comes from the language table in MainClass.lang, so it follows whichever
            // language is loaded.
            szName = MainClass.lang.Format.CopyBy;
        }

        public void GetCurrentValueType( out ushort varType)
        {
            // VT_BSTR declares a string value, so the row is edited as text and
            // SetCurrentValueData receives a string.
            varType = (ushort) VarEnum.VT_BSTR;
        }

        public void IsPropertyEnabled(
            Object pUnk, out int bEnabled)
        {
            // Start from disabled so that every early return (no object, no document, not a
            // polyline) hides the row.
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

            // Only lightweight polylines qualify; circles and every other entity type keep
            // bEnabled at 0.
            if (pEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pLWpoly = (AcadLWPolyline) pEnt;
                // Converts the COM ObjectID into a managed ObjectId, which is the form XDataClass
                // takes.
                ObjectId id = new ObjectId((IntPtr) (pLWpoly.ObjectID));
                // A plain polyline without Format XData gives 0, so the row appears only on
                // polylines this program has tagged.
                bEnabled = XDataClass.IsEntHasAnyXData(id, EntityTypeEnum.Format) ? 1 : 0;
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
            // Every dispid maps to category 0, and GetCategoryName names it.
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

            if (pEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pLWpoly = (AcadLWPolyline)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pLWpoly.ObjectID));
                try
                {
                    FormatClass data;
                    // When no Format record can be read, pVarData is left unchanged rather than
                    // set to null.
                    if(XDataClass.XDataRead(id, out data))
                    {
                        pVarData = data.CopyBy;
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

        /// <summary>
        /// Unlike the getter, this method does not check for an active document; only polylines are
        /// written.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Проверим, что есть объект
            if (pUnk == null)
                return;

            // Get the Entity.
            AcadEntity pEnt = (AcadEntity)pUnk;

            if (pEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pLWpoly = (AcadLWPolyline)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pLWpoly.ObjectID));

                // Process Exceptions
                try
                {
                    FormatClass xData;
                    // This is a read-modify-write. Reading the whole record keeps its other
                    // fields, and only CopyBy is replaced with the string form of varData.
                    if(XDataClass.XDataRead(id, out xData))
                    {
                        xData.CopyBy = varData.ToString();
                        XDataClass.XDataUpdate(id, xData);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // The regeneration sits in finally, so it runs even when no record was read or
                    // the update threw. The entity is redrawn from whatever XData it now holds.
                    Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// These explicit members forward to the public methods, so calls through the interface and
        /// direct calls share one implementation.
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
