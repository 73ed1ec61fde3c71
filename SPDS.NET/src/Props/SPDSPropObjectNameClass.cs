/*
 * Exposes the object name stored in an area marker's extended data as an editable text property in
 * the AutoCAD Properties palette. IsPropertyEnabled shows the row only for a lightweight polyline
 * that XDataClass reports as carrying AreaMark data. GetCurrentValueData reads the name from an
 * AreaMarkerClass record, and SetCurrentValueData writes it back. Both convert the COM entity into
 * a managed ObjectId first. The row's label comes from the area marker language strings, while its
 * category name comes from the shared property strings.
 */
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM registration for the property. The same GUID is returned by GetGUID, and the two must
    /// stay equal.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("70599FE9-E454-44C1-BFEE-1BFB131B6B8D"), ProgId("SPDS.Property.ObjectName"), ComDefaultInterface(typeof(IDynamicProperty2)), ComVisible(true)]
    public class SPDSPropObjectNameClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Sink held between Connect and Disconnect, and null otherwise.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("70599FE9-E454-44C1-BFEE-1BFB131B6B8D");
        }

        public void GetDisplayName(out string szName)
        {
            // The label is taken from the area marker strings rather than the Props strings that
            // the category name uses.
            szName = MainClass.lang.AreaMarker.ObjectName;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // BSTR type: the palette passes the edited name as a string, which the setter casts
            // directly.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Returns 0 for a null entity, no active document or an entity that is not "AcDbPolyline".
        /// For a polyline it returns 1 only if IsEntHasAnyXData reports AreaMark data.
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
                // Converts the COM ObjectID into the managed ObjectId expected by XDataClass.
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)acEnt.ObjectID);
                bEnabled = (XDataClass.IsEntHasAnyXData(id, new EntityTypeEnum[] { EntityTypeEnum.AreaMark }) ? 1 : 0);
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
        /// Every dispid maps to category 0, and the category name ignores the category and locale.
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
        /// The cast throws if the sink does not implement IDynamicPropertyNotify2.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// A null entity sets null, and no active document returns leaving the variant as passed
        /// in. A polyline whose AreaMarkerClass read fails also keeps the incoming variant, while
        /// an exception during the read sets it to null.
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
                    if (XDataClass.XDataRead(id, out AreaMarkerClass xdClass))
                    {
                        pVarData = xdClass.ObjectName;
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
        /// No active-document check here. The record is read first so XDataUpdate receives the
        /// other stored fields unchanged alongside the new name.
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
                    if (XDataClass.XDataRead(id, out AreaMarkerClass xdClass))
                    {
                        // A direct cast, not ToString: a null varData stores null, and a
                        // non-string value throws InvalidCastException, which the catch swallows
                        // without writing.
                        xdClass.ObjectName = (string)varData;
                        XDataClass.XDataUpdate(id, xdClass);
                    }
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    // Regeneration runs in finally, so it happens on every path, including after a
                    // failed cast or when no area marker record was read.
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
