/*
 * Adds an end-offset value to the AutoCAD Properties palette for lightweight polylines that carry
 * axis-line or axis-arc extended data. The palette calls IsPropertyEnabled to decide whether to
 * show the row, reads the value through GetCurrentValueData and writes edits through
 * SetCurrentValueData. Both data methods build a database ObjectId from the COM entity and try the
 * axis-line record before the axis-arc record. Values travel as doubles, matching the VT_R8 type
 * that GetCurrentValueType reports. Each write ends by regenerating the entity.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Constants;
using SPDS.NET.Entities;
using Utils = Autodesk.AutoCAD.Internal.Utils;

namespace SPDS.NET.Props
{
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.AxisEndOffset")]
    [Guid("40D040E4-38ED-4A35-A4EF-82B50693BAD0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SPDSPropAxisEndOffsetClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Returns the same GUID as the class's Guid attribute, so the two must be changed
        /// together.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        { propGUID = new Guid("40D040E4-38ED-4A35-A4EF-82B50693BAD0"); }

        public void GetDisplayName(out string szName)
        { szName = MainClass.lang.Axis.EndOffset; }


        public void GetCurrentValueType(out ushort varType)
        { varType = (ushort)VarEnum.VT_R8; }

        /// <summary>
        /// The row is enabled only when every guard passes: a non-null object, an active document,
        /// the polyline entity name, and extended data of one of the two axis types. Any failed
        /// guard leaves the initial False.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = (int)BoolEnum.False;

            #region Check

            if (pUnk == null) return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != EntityNameStrings.Polyline) return;

            #endregion

            AcadLWPolyline lwPolyline = (AcadLWPolyline)ent;
            // Turns the COM ObjectID into a database ObjectId so the extended-data helpers can
            // work with the entity.
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)lwPolyline.ObjectID);
            EntityTypeEnum[] types = { EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };

            bEnabled = id.IsEntHasAnyXData(types) ? (int)BoolEnum.True : (int)BoolEnum.False;
        }

        public void GetDescription(out string szName)
        { szName = @""; }


        public void IsPropertyReadOnly(out int bReadonly)
        { bReadonly = (int)BoolEnum.False; }


        public void GetCurrentValueName(out string szName)
        { szName = null; }


        public void MapPropertyToCategory(int dispid, out int propcat)
        { propcat = (int)PropCategoryEnum.App; }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        { categoryName = MainClass.lang.Props.App; }


        public void Connect(object pSink)
        { }

        /// <summary>
        /// When there is no active document or the entity is not a polyline, the method returns
        /// without touching pVarData. Only a null object or a thrown exception sets it to null.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            #region Check

            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName != EntityNameStrings.Polyline) return;

            #endregion

            AcadLWPolyline lwPolyline = (AcadLWPolyline)ent;
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)lwPolyline.ObjectID);

            try
            {
                // An entity with axis-line data answers here and returns, so the axis-arc read
                // runs only when the line read fails.
                if (id.XDataRead(out AxisLineClass line))
                {
                    pVarData = line.EndOffset;
                    return;
                }

                if (id.XDataRead(out AxisArcClass arc))
                {
                    pVarData = arc.EndOffset;
                }

            }
            catch { pVarData = null; }
        }

        /// <summary>
        /// The unboxing casts expect varData to be a boxed double, as VT_R8 declares. Any other
        /// value throws, the catch swallows the exception, and no record is updated.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            #region Check

            if (pUnk == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            if (ent.EntityName != EntityNameStrings.Polyline) return;

            #endregion

            AcadLWPolyline lwPolyline = (AcadLWPolyline)ent;
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)lwPolyline.ObjectID);

            try
            {
                if (id.XDataRead(out AxisLineClass line))
                {
                    line.EndOffset = (double)varData;
                    // Only the record type that was read is written back, and the return keeps the
                    // arc branch from also running.
                    id.XDataUpdate(line);
                    return;
                }

                if (id.XDataRead(out AxisArcClass arc))
                {
                    arc.EndOffset = (double)varData;
                    id.XDataUpdate(arc);
                }

                return;
            }
            catch (Exception)
            { return; }
            finally
            {
                // This runs on every exit after the guards, including the catch path and the case
                // where neither record was found, so RegenEntity is called even when nothing
                // changed.
                Utils.RegenEntity(id);
            }
        }

        public void Disconnect()
        { }

        #region IDynamicProperty2 & ICategorizeProperties

        /// <summary>
        /// The explicit interface members only forward to the public methods, so behavior is kept
        /// in one place.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        { GetDisplayName(out name); }

        void IDynamicProperty2.GetDescription(out string description)
        { GetDescription(out description); }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        { GetCurrentValueName(out name); }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        { GetCurrentValueData(pUnk, ref varData); }


        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        { GetCategoryName(propcat, lcid, out categoryName); }


        #endregion
    }
}
