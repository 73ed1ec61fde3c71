/*
 * Exposes a numeric "first edge" setting in the AutoCAD Properties palette for lightweight
 * polylines that carry allocation-range extended data. Reading returns the FirstEdge value stored
 * in the AllocationRangeClass XData. Writing sets the new value on that object and rebuilds the
 * polyline's edges through AllocationRangeBuilder.UpdateEdges inside a locked document and
 * transaction. It then saves the XData and regenerates the entity. Connect and Disconnect keep the
 * notification sink the palette hands in.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using Acap = Autodesk.AutoCAD.ApplicationServices.Application;
using static SPDS.NET.XDataClass;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows;
using static SPDS.NET.MainClass;

namespace SPDS.NET.Props
{
    /// <inheritdoc />
    /// <summary>
    /// Привязка первой грани помещения.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.FirstEdge")]
    [Guid("850C60E4-4B26-4E4D-9BA1-345E770C4A5C")]
    [ComVisible(true)]
    public class SPDSPropFirstEdgeClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink received in Connect and released in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <inheritdoc />
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("850C60E4-4B26-4E4D-9BA1-345E770C4A5C");
        }

        /// <inheritdoc />
        public void GetDisplayName(out string szName)
        {
            szName = lang.AllocationRange.FirstEdge;
        }

        /// <inheritdoc />
        public void GetCurrentValueType(out ushort varType)
        {
            // The value travels as a double; SetCurrentValueData unboxes varData as double, so it
            // must arrive as a boxed double.
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <inheritdoc />
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so every early return or non-polyline entity hides the property.
            bEnabled = 0;
            if (pUnk == null) return;
            var doc = Acap.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                // Enabled only when the polyline holds XData of the AllocationRange type.
                bEnabled =
                    XDataClass.IsEntHasAnyXData(id,
                        new[] { EntityTypeEnum.AllocationRange }) ? 1 : 0;
            }
        }

        /// <inheritdoc />
        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// <inheritdoc />
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        /// <inheritdoc />
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        /// <inheritdoc />
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        /// <inheritdoc />
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = lang.Props.App;
        }

        /// <inheritdoc />
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <inheritdoc />
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            var doc = Acap.DocumentManager.MdiActiveDocument;
            // Without an active document pVarData is returned unchanged.
            if (doc == null) return;
            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                try
                {
                    // If the XData cannot be read, pVarData keeps whatever the caller passed in.
                    if (XDataClass.XDataRead<AllocationRangeClass>(id, out var arc))
                        pVarData = arc.FirstEdge;
                }
                catch
                {
                    // A read failure clears the displayed value.
                    pVarData = null;
                }
            }
        }

        /// <inheritdoc />
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            var obj = (AcadEntity)pUnk;
            if (obj.EntityName == "AcDbPolyline")
            {
                var curPline = (AcadLWPolyline)obj;
                var id = new ObjectId((IntPtr)curPline.ObjectID);
                try
                {
                    var doc = Acap.DocumentManager.MdiActiveDocument;
                    if (XDataClass.XDataRead<AllocationRangeClass>(id, out var arc))
                    {
                        // A varData that is not a boxed double throws here, is caught below, and
                        // leaves both geometry and XData untouched.
                        arc.FirstEdge = (double)varData;
                        // Modifying the database from a palette callback requires a document lock,
                        // held only for the geometry change.
                        using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                        {
                            using (var t = doc.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                // Opens for write, skipping erased objects and forcing the open
                                // even when the polyline sits on a locked layer.
                                var pline = t.GetObject(id, OpenMode.ForWrite, false, true) as Polyline;
                                // Geometry is rebuilt from the updated arc before the XData is
                                // saved; if UpdateEdges throws, control jumps to the catch and the
                                // new FirstEdge is never stored, so the XData does not get ahead
                                // of the geometry.
                                AllocationRangeBuilder.UpdateEdges(pline, arc);
                                t.Commit();
                            }
                        }

                        // The XData update happens after the lock and transaction are released.
                        XDataClass.XDataUpdate(id, arc);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Regenerates in finally so the entity redraws whether or not the update
                    // succeeded.
                    Utils.RegenEntity(id);
                }
            }
        }

        /// <inheritdoc />
        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members forward to the public methods so both call paths behave
        /// the same.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        /// <inheritdoc />
        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }
    }
}
