/*
 * Adds an editable string row to the AutoCAD Properties palette that shows and changes the Text2
 * field of a positional leader stored as extended data on a lightweight polyline. The palette asks
 * IsPropertyEnabled whether to show the row for the first selected object. It then fills the row
 * through GetCurrentValueData and sends edits to SetCurrentValueData. Both value methods turn the
 * COM entity into a managed ObjectId and go through XDataClass to read the PositionalLeaderClass
 * record and, when editing, write it back. Connect and Disconnect set and clear the palette's
 * notification sink, which is the only state an instance keeps.
 */
using System;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Property to property browser
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.Guid("CFF8693C-294F-483D-81C3-E240012E81A7"),
    System.Runtime.InteropServices.ProgId("SPDS.Property.TextBottomLine"),
    System.Runtime.InteropServices.ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2))]
    public class SPDSPropTextBottomLineClass : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2, Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
    {
        /// <summary>
        /// Property event callback
        /// </summary>
        private Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Property ID
        /// </summary>
        /// <param name="propGUID">GUID</param>
        public void GetGUID(out Guid propGUID)
        {
            // Same value as the Guid attribute on the class, so the ID the palette asks for and
            // the COM class ID agree; change both together or neither.
            propGUID = new Guid("CFF8693C-294F-483D-81C3-E240012E81A7");
        }

        /// <summary>
        /// Property display name
        /// </summary>
        /// <param name="szName">Name</param>
        public void GetDisplayName(out string szName)
        {
            // The label is read from MainClass.lang on every call, so it follows whatever string
            // table that object holds at the time.
            szName = MainClass.lang.Props.TextBottomLine;
        }

        /// <summary>
        /// Property value type
        /// </summary>
        /// <param name="varType">type</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR tells the palette the value is a string, which matches the Text2 string
            // handed back by GetCurrentValueData.
            varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Property is enabled or not
        /// </summary>
        /// <param name="pUnk">Interface pointer to the first selected object</param>
        /// <param name="bEnabled">TRUE, if the property can be enabled; otherwise, FALSE</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so each early return below hides the row: no selected object, no
            // active drawing, or an entity that is not a lightweight polyline.
            bEnabled = 0;
            if (pUnk == null) return;
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
                // Builds a managed ObjectId from the COM object's ID so the XDataClass helpers can
                // open the same entity.
                Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
                // The row appears only when the polyline carries positional-leader extended data;
                // plain polylines keep it hidden.
                bEnabled = XDataClass.IsEntHasAnyXData(objId, new EntityTypeEnum[] { EntityTypeEnum.PositionalLeader }) ? 1 : 0;
            }
            return;
        }

        /// <summary>
        /// Description
        /// </summary>
        /// <param name="szName"> description</param>
        public void GetDescription(out string szName)
        {
            // An empty description, so the palette shows no help text for this row.
            szName = "";
        }

        /// <summary>
        /// Property readonly or not
        /// </summary>
        /// <param name="bReadonly">ReadOnly</param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Zero keeps the row editable, so user edits reach SetCurrentValueData.
            bReadonly = 0;
        }

        /// <summary>
        /// Property value alias
        /// </summary>
        /// <param name="szName">alias name</param>
        public void GetCurrentValueName(out string szName)
        {
            // No alternate display name is supplied for the value.
            szName = null;
        }

        /// <summary>
        /// Get category
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, the single category whose label GetCategoryName
            // returns.
            propcat = 0;
        }

        /// <summary>
        /// Category name
        /// </summary>
        /// <param name="propcat">Property category</param>
        /// <param name="lcid">Locale identifier</param>
        /// <param name="categoryName">Label</param>
        public void GetCategoryName(int propcat, UInt32 lcid, out string categoryName)
        {
            // Returns the same label for any propcat and any lcid; the text comes from
            // MainClass.lang, not from the locale passed in.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Setup event
        /// </summary>
        /// <param name="pSink">Event>EventCallback</param>
        public void Connect(object pSink)
        {
            // Holds the palette's notification sink until Disconnect clears it; a sink of any
            // other type makes this cast throw.
            m_pSink = (Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2)pSink;
            return;
        }

        /// <summary>
        /// Get value
        /// </summary>
        /// <param name="pUnk">Object</param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                // No selected object: the row gets an empty value.
                pVarData = null;
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active drawing, or for a non-polyline on the next check, pVarData is left
            // exactly as the caller passed it.
            if (acadDoc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName != "AcDbPolyline") return;
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
            Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
            try
            {
                Entities.PositionalLeaderClass pL;
                // If the extended data does not read as a positional leader, pVarData is also left
                // untouched; only a thrown exception forces it to null.
                if (XDataClass.XDataRead(objId, out pL))
                {
                    pVarData = pL.Text2;
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        /// <summary>
        /// Set the variable
        /// </summary>
        /// <param name="pUnk">Object</param>
        /// <param name="varData">New value</param>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Unlike the getter, there is no active-document check here; only a null object and
            // non-polylines are turned away.
            if (pUnk == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName != "AcDbPolyline") return;
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
                Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
                try
                {
                    Entities.PositionalLeaderClass pL;
                    // Reads the whole leader object, changes Text2, then hands the full object to
                    // XDataUpdate to store it again on the entity.
                    if (XDataClass.XDataRead(objId, out pL))
                    {
                        // A null varData makes ToString throw; the empty catch absorbs it and
                        // nothing is written.
                        pL.Text2 = varData.ToString();
                        XDataClass.XDataUpdate(objId, pL);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs whether the update succeeded, failed or was skipped, so the entity is
                    // redrawn from whatever data it now holds.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId);
                }
            }

        /// <summary>
        /// Disconnection with callback
        /// </summary>
        public void Disconnect()
        {
            // Drops the sink reference kept since Connect.
            m_pSink = null;
        }
    }
}
