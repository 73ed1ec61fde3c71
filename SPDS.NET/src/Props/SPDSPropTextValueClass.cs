/*
 * Presents one text value as a single Properties palette row, shared by three kinds of marks kept
 * in XData. A lightweight polyline is matched first as a revision mark and then as an area mark,
 * and a circle is matched as a positional mark. Showing and saving use the same order, so a
 * polyline that reads as a revision mark is never treated as an area mark. The palette calls
 * IsPropertyEnabled to decide whether the row appears, GetCurrentValueData to fill it, and
 * SetCurrentValueData after an edit. An edit reads the matching record, replaces TextValue, writes
 * the record back and regenerates the entity.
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
    [Guid("5400F049-A056-4B1D-BBA5-C2F4BD5A437D")]
    [ProgId("SPDS.Property.TextValue")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropTextValueClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink stored by Connect and cleared by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out System.Guid propGUID)
        {
            propGUID = new System.Guid("5400F049-A056-4B1D-BBA5-C2F4BD5A437D");
        }

        public void GetDisplayName( out string szName)
        {
            // The label comes from the PositionalMark section of the language table, even though
            // revision and area marks show the same row.
            szName = MainClass.lang.PositionalMark.TextValue;
        }

        public void GetCurrentValueType( out ushort varType)
        {
            // VT_BSTR makes the row a text field, and edited values arrive as strings.
            varType = (ushort) VarEnum.VT_BSTR;
        }

        public void IsPropertyEnabled(
            Object pUnk, out int bEnabled)
        {
            // Start from disabled so that every early return, and any entity type other than
            // polyline or circle, hides the row.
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

            if (pEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pLWpoly = (AcadLWPolyline) pEnt;
                ObjectId id = new ObjectId((IntPtr) (pLWpoly.ObjectID));
                // A polyline qualifies if it carries either revision-mark or area-mark XData;
                // passing both types lets one check cover both kinds.
                EntityTypeEnum[] types = new[]
                {
                    EntityTypeEnum.RevisionMark, EntityTypeEnum.AreaMark
                };
                bEnabled = XDataClass.IsEntHasAnyXData(id, types) ? 1 : 0;
            }
            else if (pEnt.EntityName == "AcDbCircle")
            {
                AcadCircle pCircle = (AcadCircle)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pCircle.ObjectID));
                // A circle qualifies only with positional-mark XData, so a plain circle keeps the
                // row hidden.
                bEnabled = XDataClass.IsEntHasAnyXData(id, EntityTypeEnum.PositionalMark) ? 1 : 0;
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
                    RevisionMarkClass rdata;
                    // The revision mark is tried first. When it reads, its text is shown and the
                    // area-mark read is skipped.
                    if (XDataClass.XDataRead(id, out rdata))
                    {
                        pVarData = rdata.TextValue;
                    }
                    else
                    {
                        AreaMarkerClass adata;
                        // If neither record reads, pVarData keeps whatever value the palette
                        // passed in.
                        if (XDataClass.XDataRead(id, out adata))
                        {
                            // A null or empty area-mark text becomes string.Empty, so the palette
                            // always gets a string here. For example, a null TextValue shows as
                            // "". Revision-mark text is passed through unchanged.
                            pVarData = !string.IsNullOrEmpty(adata.TextValue) ? adata.TextValue : string.Empty;
                        }
                    }
                }
                catch
                {
                    // Any exception from the reads shows an empty value instead of reaching the
                    // palette.
                    pVarData = null;
                }
            }
            else if (pEnt.EntityName == "AcDbCircle")
            {
                AcadCircle pCircle = (AcadCircle)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pCircle.ObjectID));
                try
                {
                    PositionalMarkClass data;
                    if (XDataClass.XDataRead(id, out data))
                    {
                        // Positional-mark text is passed through as stored.
                        pVarData = data.TextValue;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// No active-document check is made here; the edited value is stored as varData.ToString().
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
                    RevisionMarkClass rxData;
                    // The same revision-then-area order as the getter sends the edit to the record
                    // that was displayed.
                    if (XDataClass.XDataRead(id, out rxData))
                    {
                        rxData.TextValue = varData.ToString();
                        XDataClass.XDataUpdate(id, rxData);
                    }
                    else
                    {
                        AreaMarkerClass axData;
                        if (XDataClass.XDataRead(id, out axData))
                        {
                            axData.TextValue = varData.ToString();
                            XDataClass.XDataUpdate(id, axData);
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // The regeneration sits in finally, so the polyline is redrawn even when no
                    // record read or the update threw.
                    Utils.RegenEntity(id);
                }
            }
            else if (pEnt.EntityName == "AcDbCircle")
            {
                AcadCircle pCircle = (AcadCircle)pEnt;
                ObjectId id = new ObjectId((IntPtr)(pCircle.ObjectID));

                // Process Exceptions
                try
                {
                    PositionalMarkClass xData;
                    // Read-modify-write keeps the positional mark's other fields and replaces only
                    // its text.
                    if (XDataClass.XDataRead(id, out xData))
                    {
                        xData.TextValue = varData.ToString();
                        XDataClass.XDataUpdate(id, xData);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // The circle is regenerated whether or not the update succeeded.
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
