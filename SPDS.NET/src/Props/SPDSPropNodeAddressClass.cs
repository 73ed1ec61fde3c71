/*
 * Shows the node address held in the extended data of nodal leaders and nodal secant leaders as a
 * single editable text property in the AutoCAD Properties palette. IsPropertyEnabled shows the row
 * when a lightweight polyline carries either kind of record. The getter and setter then try
 * NodalLeaderClass first and NodalSecantLeaderClass second. Every step converts the COM entity
 * into a managed ObjectId and goes through XDataClass. The setter regenerates the entity after
 * each attempt so the drawing shows the edited address.
 */
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM registration for the property. The GUID must match the one returned by GetGUID.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("7E90BA52-C87C-4199-88D3-96ACA865DA02"), ProgId("SPDS.Property.NodeAddress"), ComDefaultInterface(typeof(IDynamicProperty2)), ComVisible(true)]
    public class SPDSPropNodeAddressClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Sink stored by Connect and released by Disconnect. It is null outside that pairing.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("7E90BA52-C87C-4199-88D3-96ACA865DA02");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.NodeAddress;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR means the palette edits the address as text, which the setter stores with
            // ToString.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Stays 0 for a null entity, for no active document and for anything other than an
        /// "AcDbPolyline". Otherwise the result is whatever IsEntHasAnyXData reports when checked
        /// against the two leader types below.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (mdiActiveDocument == null)
            {
                return;
            }
            Autodesk.AutoCAD.Interop.Common.AcadEntity entity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acEnt = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)entity;
                // Managed ObjectId built from the COM ObjectID so that the XDataClass calls can
                // address the entity.
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)acEnt.ObjectID);
                EntityTypeEnum[] types = new EntityTypeEnum[]
                {
                    EntityTypeEnum.NodalLeader,
                    EntityTypeEnum.NodalSecantLeader
                };
                bEnabled = (XDataClass.IsEntHasAnyXData(id, types) ? 1 : 0);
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
        /// All dispids map to category 0. GetCategoryName returns the same application category
        /// name for any category and locale.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Throws InvalidCastException if the palette passes a sink of any other type.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// A null entity yields null, and no active document leaves the variant as passed in. The
        /// nodal leader read comes first and returns at once, so an entity readable as both types
        /// shows the nodal leader's address. If neither read succeeds the variant is unchanged, and
        /// an exception clears it to null.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Document mdiActiveDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (mdiActiveDocument == null)
            {
                return;
            }
            Autodesk.AutoCAD.Interop.Common.AcadEntity entity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acEnt = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)entity;
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)acEnt.ObjectID);
                try
                {
                    if (XDataClass.XDataRead(id, out NodalLeaderClass xdClass))
                    {
                        pVarData = xdClass.NodeAddress;
                        return;
                    }
                    if (XDataClass.XDataRead(id, out NodalSecantLeaderClass xdSecClass))
                    {
                        pVarData = xdSecClass.NodeAddress;
                    }
                }
                catch
                {
                    pVarData = null;
                    return;
                }
            }
        }

        /// <summary>
        /// The else-if chain updates at most one record, in the same order the getter reads them,
        /// so the address written is the one the palette displayed. ToString on a null varData
        /// throws, and the catch swallows it.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
            {
                return;
            }
            Autodesk.AutoCAD.Interop.Common.AcadEntity entity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (entity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acEnt = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)entity;
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)acEnt.ObjectID);
                try
                {
                    if (XDataClass.XDataRead(id, out NodalLeaderClass xdClass))
                    {
                        xdClass.NodeAddress = varData.ToString();
                        XDataClass.XDataUpdate(id, xdClass);
                    }
                    else if (XDataClass.XDataRead(id, out NodalSecantLeaderClass xdSecClass))
                    {
                        xdSecClass.NodeAddress = varData.ToString();
                        XDataClass.XDataUpdate(id, xdSecClass);
                    }
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    // The finally block runs on every path through the try, including the return
                    // in the catch, so the entity is always regenerated after an edit attempt.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
