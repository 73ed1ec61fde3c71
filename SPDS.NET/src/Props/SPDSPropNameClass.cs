/*
 * Adds one editable text property to AutoCAD's Properties palette, using the OPM IDynamicProperty2
 * and ICategorizeProperties COM interfaces, for the name stored in a lightweight polyline's
 * extended data. The palette calls IsPropertyEnabled to decide whether the row shows for the
 * selected object. It calls GetCurrentValueData to fill the row and SetCurrentValueData when the
 * user edits it. Each of these turns the COM entity into an ObjectId and asks XDataClass for a
 * section, view or view-label record. A write goes back through XDataUpdate and ends by
 * regenerating the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
#pragma warning disable IDE0060, IDE0044, CS1591, IDE0059,IDE1006

namespace SPDS.NET.Props
{
    /// <summary>
    /// The COM attributes give the class its identity, expose only the implemented interfaces and
    /// make IDynamicProperty2 the interface callers receive by default.
    /// </summary>
    [Guid("1694980C-D3D8-4635-805D-9BC04A3F3C8E")]
    [ProgId("SPDS.Property.Name")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropNameClass : IDynamicProperty2, ICategorizeProperties
    {
        public SPDSPropNameClass() { }

        /// <summary>
        /// Holds the sink passed to Connect; it is null before Connect and again after Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink = null;
        
        /// <summary>
        /// This GUID repeats the class's Guid attribute as a separate literal, so changing one
        /// means changing the other to keep them equal.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("1694980C-D3D8-4635-805D-9BC04A3F3C8E");
        }

        /// <summary>
        /// The label comes from the current language table instead of a fixed string.
        /// </summary>
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.Symbol;
        }


        /// <summary>
        /// A BSTR type makes the palette treat the value as text, which matches the string names
        /// GetCurrentValueData returns.
        /// </summary>
        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BSTR;
        }


        /// <summary>
        /// These explicit interface members only forward to the public methods, so each behaviour
        /// is written once.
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

        void IDynamicProperty2.GetCurrentValueData(System.Object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        /// <summary>
        /// The result starts at 0 and becomes 1 only for a polyline carrying one of the listed
        /// record types; a null object or no open document leaves it at 0.
        /// </summary>
        public void IsPropertyEnabled(System.Object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;

            Document doc = AcAp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            // The entity name is checked before the narrower AcadLWPolyline cast, so that cast is
            // only tried on lightweight polylines.
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;
                // Rebuilds a managed ObjectId from the COM ObjectID number, since the XDataClass
                // helpers take ObjectIds.
                ObjectId id = new ObjectId((IntPtr)pline.ObjectID);

                // Enable/Disable property if such entitie exists in model
                EntityTypeEnum[] ents = { 
                    EntityTypeEnum.Section,
                    EntityTypeEnum.View,
                    EntityTypeEnum.ViewLabel,
                };

                // One matching type is enough, so a polyline tagged only as a view label still
                // gets 1.
                bEnabled = XDataClass.IsEntHasAnyXData(id, ents) ? 1 : 0;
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

        /// <summary>
        /// Every dispid maps to category 0, and GetCategoryName ignores both arguments, so the
        /// property always sits under the application category.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(System.Object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// A null object yields null, while no active document or a non-polyline returns without
        /// assigning, so pVarData keeps what the caller passed.
        /// </summary>
        public void GetCurrentValueData(System.Object pUnk, ref System.Object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = AcAp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;
                ObjectId id = new ObjectId((IntPtr)pline.ObjectID);

                try
                {
                    // The reads run in order and stop at the first hit, so a Section name takes
                    // precedence over View, and View over ViewLabel.
                    if (XDataClass.XDataRead(id, out SectionClass xdataSection))
                    {
                        pVarData = xdataSection.Name;
                    }
                    else if (XDataClass.XDataRead(id, out ViewClass xdataView))
                    {
                        pVarData = xdataView.Name;
                    }
                    else if (XDataClass.XDataRead(id, out ViewLabelClass xdataViewLabel))
                    {
                        pVarData = xdataViewLabel.Name;
                    }
                }
                catch
                {
                    // A failing read shows an empty value instead of throwing back into the
                    // palette.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Renames the first record type that reads, in the same order as GetCurrentValueData, and
        /// stores it again with XDataUpdate.
        /// </summary>
        public void SetCurrentValueData(System.Object pUnk, System.Object varData)
        {
            if (pUnk == null)
                return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;
                ObjectId id = new ObjectId((IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out SectionClass xdataSection))
                    {
                        // If varData is null, ToString throws here; the catch swallows it and the
                        // stored name stays as it was.
                        xdataSection.Name = varData.ToString();
                        XDataClass.XDataUpdate(id, xdataSection);
                    }
                    else if (XDataClass.XDataRead(id, out ViewClass xdataView))
                    {
                        xdataView.Name = varData.ToString();
                        XDataClass.XDataUpdate(id, xdataView);
                    }
                    else if (XDataClass.XDataRead(id, out ViewLabelClass xdataViewLabel))
                    {
                        xdataViewLabel.Name = varData.ToString();
                        XDataClass.XDataUpdate(id, xdataViewLabel);
                    }
                }
                catch (System.Exception)
                {
                    // ignored
                }
                finally
                {
                    // Runs after every attempt on a polyline, whether the update succeeded or not.
                    Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
