/*
 * Shows the node number stored in the extended data of nodal leaders, nodal secant leaders and
 * node marks as one editable text row in the AutoCAD Properties palette. IsPropertyEnabled decides
 * whether a lightweight polyline shows the row. GetCurrentValueData and SetCurrentValueData then
 * probe the three record classes in a fixed order, NodalLeaderClass, then NodalSecantLeaderClass,
 * then NodeMarkClass, and act on the first one that reads. Every call turns the COM entity into a
 * managed ObjectId and goes through XDataClass. Each write is followed by a regeneration of the
 * entity.
 */
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM class identity. GetGUID must return this same GUID.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("1B43F998-CABD-4406-871D-1DFA80E23593"), ProgId("SPDS.Property.NodeNumber"), ComDefaultInterface(typeof(IDynamicProperty2)), ComVisible(true)]
    public class SPDSPropNodeNumberClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Set in Connect and cleared to null in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("1B43F998-CABD-4406-871D-1DFA80E23593");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.NodeNumber;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // The value is exchanged as a BSTR, so the palette edits node numbers as text rather
            // than as integers.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Defaults to 0 and returns early for a null entity, no active document, or a name other
        /// than "AcDbPolyline". For a polyline the flag follows IsEntHasAnyXData over the three
        /// record types below.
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
                // The COM ObjectID is wrapped in a managed ObjectId for the XDataClass helpers.
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)acEnt.ObjectID);
                EntityTypeEnum[] types = new EntityTypeEnum[]
                {
                    EntityTypeEnum.NodalLeader,
                    EntityTypeEnum.NodalSecantLeader,
                    EntityTypeEnum.NodeMark
                };
                bEnabled = (XDataClass.IsEntHasAnyXData(id, types) ? 1 : 0);
            }
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// <summary>
        /// 0 leaves the row editable, which lets palette edits reach SetCurrentValueData.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        /// <summary>
        /// Category 0 for every dispid. GetCategoryName returns the application name for any
        /// category or locale, so this row is grouped with the other application properties.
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
        /// A sink that is not an IDynamicPropertyNotify2 makes this cast throw.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Null entity gives null, and no active document returns without touching the variant. The
        /// reads stop at the first class that succeeds. For example, a polyline with only node mark
        /// data fails the first two reads and shows the NodeMarkClass number. If none match the
        /// variant is left as passed in, and an exception sets it to null.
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
                        pVarData = xdClass.NodeNumber;
                        return;
                    }
                    if (XDataClass.XDataRead(id, out NodalSecantLeaderClass xdSecClass))
                    {
                        pVarData = xdSecClass.NodeNumber;
                        return;
                    }
                    if (XDataClass.XDataRead(id, out NodeMarkClass xdNodeClass))
                    {
                        pVarData = xdNodeClass.NodeNumber;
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
        /// This method has no active-document check, unlike the getter.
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
                    // The else-if order matches the getter, so the record that gets updated is the
                    // same one whose number was displayed. Only one record is written per call.
                    if (XDataClass.XDataRead(id, out NodalLeaderClass xdClass))
                    {
                        xdClass.NodeNumber = varData.ToString();
                        XDataClass.XDataUpdate(id, xdClass);
                    }
                    else if (XDataClass.XDataRead(id, out NodalSecantLeaderClass xdSecClass))
                    {
                        xdSecClass.NodeNumber = varData.ToString();
                        XDataClass.XDataUpdate(id, xdSecClass);
                    }
                    else if (XDataClass.XDataRead(id, out NodeMarkClass xdNodeClass))
                    {
                        // ToString throws on a null varData. The catch below then returns without
                        // writing.
                        xdNodeClass.NodeNumber = varData.ToString();
                        XDataClass.XDataUpdate(id, xdNodeClass);
                    }
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    // Regeneration sits in finally so it also runs when the catch returns early or
                    // when no record matched.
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
