/*
 * Adds an editable double row to the AutoCAD Properties palette for the small text height of eight
 * kinds of annotation, each stored as extended data on a lightweight polyline. IsPropertyEnabled
 * shows the row when the polyline carries extended data of any of those eight types.
 * GetCurrentValueData and SetCurrentValueData then call XDataClass.XDataRead with each entity
 * class in the same fixed order and act on the first one that reads. Reading returns that class's
 * SmallTextHeight. Writing sets the height on a text-property member that differs by type and
 * stores the object with XDataUpdate. The notification sink from Connect is the only instance
 * state.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Property from property browser
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.Guid("AE4C1720-B7D6-4017-9E4B-6A72AD9891E5"),
    System.Runtime.InteropServices.ProgId("SPDS.Property.TextHeightSmall"),
    System.Runtime.InteropServices.ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2))]
    public class SPDSPropTextHeightSmallClass : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2, Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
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
            // Same value as the Guid attribute on the class; the two must be changed together so
            // the palette's property ID matches the COM class ID.
            propGUID = new Guid("AE4C1720-B7D6-4017-9E4B-6A72AD9891E5");
        }

        /// <summary>
        /// Property display name
        /// </summary>
        /// <param name="szName">Name</param>
        public void GetDisplayName(out string szName)
        {
            // The label is taken from MainClass.lang on each call rather than cached.
            szName = MainClass.lang.Props.SmallTextHeight;
        }

        /// <summary>
        /// Property value type
        /// </summary>
        /// <param name="varType">type</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares a double, which is why SetCurrentValueData unboxes varData with a
            // direct (double) cast.
            varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_R8;
        }

        /// <summary>
        /// Property is enabled or not
        /// </summary>
        /// <param name="pUnk">Interface pointer to the first selected object</param>
        /// <param name="bEnabled">TRUE, if the property can be enabled; otherwise, FALSE</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so each early return hides the row: no selected object, no active
            // drawing, or an entity that is not a lightweight polyline.
            bEnabled = 0;
            if (pUnk == null) return;
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
                // Converts the COM object's ID into a managed ObjectId that the XDataClass helpers
                // accept.
                Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
                // These eight types mirror the eight read attempts in the getter and setter; a
                // type listed here without a matching read branch would show a row that never gets
                // a value.
                EntityTypeEnum[] EntityTypes = new EntityTypeEnum[]
                {
                    EntityTypeEnum.LevelMark,
                    EntityTypeEnum.NodalLeader,
                    EntityTypeEnum.NodalSecantLeader,
                    EntityTypeEnum.NodeMark,
                    EntityTypeEnum.RevisionMark,
                    EntityTypeEnum.Section,
                    EntityTypeEnum.View,
                    EntityTypeEnum.ViewLabel
                };
                // One matching type is enough to enable the row; a polyline with none of them
                // keeps it hidden.
                bEnabled = XDataClass.IsEntHasAnyXData(objId, EntityTypes) ? 1 : 0;
            }
            return;
        }

        /// <summary>
        /// Description
        /// </summary>
        /// <param name="szName"> description</param>
        public void GetDescription(out string szName)
        {
            // An empty description, so no help text appears for this row.
            szName = "";
        }

        /// <summary>
        /// Property readonly or not
        /// </summary>
        /// <param name="bReadonly">ReadOnly</param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Zero keeps the value editable, letting edits reach SetCurrentValueData.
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
            // All dispids go to category 0, the only category GetCategoryName names.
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
            // The same label is returned for any propcat and lcid.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Setup event
        /// </summary>
        /// <param name="pSink">Event>EventCallback</param>
        public void Connect(object pSink)
        {
            // Keeps the palette's sink until Disconnect; a sink of another type makes this cast
            // throw.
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
                // No selected object: the row is given an empty value.
                pVarData = null;
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active drawing, or for a non-polyline on the next check, pVarData keeps
            // whatever the caller passed in.
            if (acadDoc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName != "AcDbPolyline") return;
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
            Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
            try
            {
                // Each class is tried in turn and the first successful read returns, so the order
                // decides which type wins if data could read as more than one.
                Entities.LevelMarkClass levelMark;
                if (XDataClass.XDataRead(objId, out levelMark))
                {
                    pVarData = levelMark.SmallTextHeight;
                    return;
                }
                Entities.NodalLeaderClass nodalLeader;
                if (XDataClass.XDataRead(objId, out nodalLeader))
                {
                    pVarData = nodalLeader.SmallTextHeight;
                    return;
                }
                Entities.NodalSecantLeaderClass nodalSecant;
                if (XDataClass.XDataRead(objId, out nodalSecant))
                {
                    pVarData = nodalSecant.SmallTextHeight;
                    return;
                }
                Entities.NodeMarkClass node;
                // Example: for a polyline with node-mark data, the level mark, nodal leader and
                // nodal secant reads fail, this fourth read succeeds, and node.SmallTextHeight is
                // returned without trying the last four.
                if (XDataClass.XDataRead(objId, out node))
                {
                    pVarData = node.SmallTextHeight;
                    return;
                }
                Entities.RevisionMarkClass revision;
                if (XDataClass.XDataRead(objId, out revision))
                {
                    pVarData = revision.SmallTextHeight;
                    return;
                }
                Entities.SectionClass section;
                if (XDataClass.XDataRead(objId, out section))
                {
                    pVarData = section.SmallTextHeight;
                    return;
                }
                Entities.ViewClass view;
                if (XDataClass.XDataRead(objId, out view))
                {
                    pVarData = view.SmallTextHeight;
                    return;
                }
                Entities.ViewLabelClass viewLabel;
                if (XDataClass.XDataRead(objId, out viewLabel))
                {
                    pVarData = viewLabel.SmallTextHeight;
                    return;
                }
            }
            catch
            {
                // Any exception from a read clears the value; if no read succeeded and nothing
                // threw, pVarData is left unchanged.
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
            // No active-document check is made here; only a null object and non-polylines are
            // rejected.
            if (pUnk == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName != "AcDbPolyline") return;
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
                Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
                // The candidates are tried in the same order as in the getter, so the setter edits
                // the same type the getter displayed.
                try
                {
                    Entities.LevelMarkClass levelMark;
                    if (XDataClass.XDataRead(objId, out levelMark))
                    {
                        // The (double) cast only unboxes a boxed double; any other boxed type
                        // throws InvalidCastException, which the empty catch swallows, and nothing
                        // is stored.
                        levelMark.TextProp2.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, levelMark);
                        // This return still runs the finally block, so the entity is regenerated
                        // after each successful write.
                        return;
                    }
                    Entities.NodalLeaderClass nodalLeader;
                    if (XDataClass.XDataRead(objId, out nodalLeader))
                    {
                        nodalLeader.TextProp2.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, nodalLeader);
                        return;
                    }
                    Entities.NodalSecantLeaderClass nodalSecant;
                    if (XDataClass.XDataRead(objId, out nodalSecant))
                    {
                        nodalSecant.TextProp2.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, nodalSecant);
                        return;
                    }
                    Entities.NodeMarkClass node;
                    if (XDataClass.XDataRead(objId, out node))
                    {
                        node.TextProp2.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, node);
                        return;
                    }
                    Entities.RevisionMarkClass revision;
                    if (XDataClass.XDataRead(objId, out revision))
                    {
                        // Revision marks store this height on NoteProp rather than TextProp2.
                        revision.NoteProp.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, revision);
                        return;
                    }
                    Entities.SectionClass section;
                    if (XDataClass.XDataRead(objId, out section))
                    {
                        // Sections, views and view labels keep the height on TextProps2.
                        section.TextProps2.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, section);
                        return;
                    }
                    Entities.ViewClass view;
                    if (XDataClass.XDataRead(objId, out view))
                    {
                        view.TextProps2.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, view);
                        return;
                    }
                    Entities.ViewLabelClass viewLabel;
                    if (XDataClass.XDataRead(objId, out viewLabel))
                    {
                        viewLabel.TextProps2.Height = (double)varData;
                        // The last candidate needs no return, since the try block ends here
                        // anyway.
                        XDataClass.XDataUpdate(objId, viewLabel);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Regenerates the entity on every path through the try, including the early
                    // returns and a swallowed exception, so the drawing reflects the stored
                    // height.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId);
                }
            }

        /// <summary>
        /// Disconnection with callback
        /// </summary>
        public void Disconnect()
        {
            // Releases the sink reference kept since Connect.
            m_pSink = null;
        }
    }
}
