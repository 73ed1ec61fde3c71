/*
 * Shows the new text value stored in a level mark's extended data as one editable text row in the
 * AutoCAD Properties palette, through the OPM dynamic property interfaces. The palette asks
 * IsPropertyEnabled whether the selected entity qualifies. It then reads the value through
 * GetCurrentValueData and sends edits back through SetCurrentValueData. Each of these three turns
 * the COM entity into a managed ObjectId and uses XDataClass to test, read and rewrite the
 * LevelMarkClass record. Connect stores the notification sink and Disconnect clears it.
 */
using Autodesk.AutoCAD.Windows.OPM;
using System;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM registration for the property. GetGUID returns this same GUID, so the attribute and that
    /// method must change together.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("4141403F-ABA0-4F4B-A248-E10DC72AE0FE"), ProgId("SPDS.Property.NewValue"), ComDefaultInterface(typeof(IDynamicProperty2)), ComVisible(true)]
    public class SPDSPropNewValueClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink set by Connect and cleared by Disconnect. It is null before Connect
        /// and after Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("4141403F-ABA0-4F4B-A248-E10DC72AE0FE");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.NewValue;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR makes the palette show and edit the value as plain text, which is why the
            // setter turns the incoming value into a string.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Leaves the default 0, which hides the row, for a null entity, when no document is active
        /// and for any entity whose name is not "AcDbPolyline". It returns 1 only when XDataClass
        /// finds level mark data on the polyline.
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
                // Wraps the COM entity's numeric ObjectID in a managed ObjectId so the XDataClass
                // helpers, which take an ObjectId, reach the same database object.
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)acEnt.ObjectID);
                bEnabled = (XDataClass.IsEntHasAnyXData(id, new EntityTypeEnum[] { EntityTypeEnum.LevelMark }) ? 1 : 0);
            }
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// <summary>
        /// 0 keeps the row editable, so edits made in the palette are passed to
        /// SetCurrentValueData.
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
        /// Every dispid maps to category 0, and GetCategoryName ignores both the category and the
        /// locale, so the row always sits under the application's category name.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            // The cast throws InvalidCastException if the object passed in is not an
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Returns null for a null entity. With no active document it returns without assigning
        /// anything, so the variant keeps the value it came in with. The variant is also left
        /// unchanged when the polyline has no readable level mark record, and it is set to null if
        /// reading throws.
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
                    if (XDataClass.XDataRead(id, out SPDS.NET.Entities.LevelMarkClass xdClass))
                    {
                        pVarData = xdClass.NewTextValue;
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
        /// Unlike the getter, this method does not check for an active document. The record is read
        /// before the update so that XDataUpdate gets an object whose other fields still hold their
        /// stored values.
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
                    if (XDataClass.XDataRead(id, out SPDS.NET.Entities.LevelMarkClass xdClass))
                    {
                        // A null varData makes ToString throw. The catch swallows that exception
                        // and nothing is written.
                        xdClass.NewTextValue = varData.ToString();
                        XDataClass.XDataUpdate(id, xdClass);
                    }
                }
                catch (Exception)
                {
                    return;
                }
                finally
                {
                    // Runs after every attempt, including the return inside the catch, so the
                    // entity is regenerated even when the update failed or no level mark record
                    // was found.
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
