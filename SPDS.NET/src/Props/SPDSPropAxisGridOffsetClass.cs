/*
 * Adds one of four axis-grid marker offsets to the AutoCAD Properties palette for lightweight
 * polylines that carry line-grid or arc-grid extended data. Each instance is fixed at construction
 * to a grid type and a marker side. Those two fields choose the display name, the field read in
 * GetCurrentValueData and the field written in SetCurrentValueData. Both data methods build a
 * database ObjectId from the COM entity and try the line-grid record before the arc-grid record.
 * Values are doubles, matching VT_R8, and writes end by regenerating the entity.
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
    [ProgId("SPDS.Property.AxisGridOffset")]
    [Guid("BE98629A-EEBA-4612-862D-B8B0608CD5BA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SPDSPropAxisGridOffsetClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Together with _side, this field selects the offset: Digital picks the Digt fields, and
        /// any other value picks the Alph fields.
        /// </summary>
        private readonly AxisGridTypeEnum _axisGridTypeEnum;
        /// <summary>
        /// Begin picks the BeginOffset fields, and any other side is treated as the end.
        /// </summary>
        private readonly AxisMarkerSideEnum _side;

        public SPDSPropAxisGridOffsetClass(AxisGridTypeEnum typeEnum,AxisMarkerSideEnum side)
        {
            _axisGridTypeEnum = typeEnum;
            _side = side;
        }

        /// <summary>
        /// Every instance reports this one GUID whatever its type and side, and it repeats the
        /// class's Guid attribute.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        { propGUID = new Guid("BE98629A-EEBA-4612-862D-B8B0608CD5BA"); }

        public void GetDisplayName(out string szName)
        {
            // For example, side Begin with type Digital yields BeginOffsetDigt, while side End
            // with a non-Digital type yields EndOffsetAlph.
            if (_side == AxisMarkerSideEnum.Begin) szName = _axisGridTypeEnum == AxisGridTypeEnum.Digital ? MainClass.lang.Axis.BeginOffsetDigt : MainClass.lang.Axis.BeginOffsetAlph;
            else szName = _axisGridTypeEnum == AxisGridTypeEnum.Digital ? MainClass.lang.Axis.EndOffsetDigt : MainClass.lang.Axis.EndOffsetAlph;
        }


        public void GetCurrentValueType(out ushort varType)
        { varType = (ushort)VarEnum.VT_R8; }

        /// <summary>
        /// The row is enabled only for a polyline in an active document whose extended data marks
        /// it as a line grid or arc grid. Every failed guard keeps the initial False.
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
            Autodesk.AutoCAD.DatabaseServices.ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)lwPolyline.ObjectID);
            EntityTypeEnum[] types = { EntityTypeEnum.AxisLineGrid, EntityTypeEnum.AxisArcGrid };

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
        /// pVarData is left untouched when there is no active document, when the entity is not a
        /// polyline, or when neither grid record can be read. It is set to null only for a null
        /// object or a thrown exception.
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
                if (id.XDataRead(out AxisLineGridClass lineGrid))
                {
                    // This uses the same side-then-type selection as GetDisplayName, so the value
                    // matches the row's label. For example, Begin with Digital returns
                    // lineGrid.BeginOffsetDigt.
                    if(_side == AxisMarkerSideEnum.Begin) pVarData = _axisGridTypeEnum == AxisGridTypeEnum.Digital ? lineGrid.BeginOffsetDigt : lineGrid.BeginOffsetAlph;
                    else pVarData = _axisGridTypeEnum == AxisGridTypeEnum.Digital ? lineGrid.EndOffsetDigt : lineGrid.EndOffsetAlph;
                    return;
                }

                // This is reached only when the line-grid read fails, so a polyline with a
                // line-grid record is always served from that record.
                if (id.XDataRead(out AxisArcGridClass arcGrid))
                {
                    if (_side == AxisMarkerSideEnum.Begin) pVarData = _axisGridTypeEnum == AxisGridTypeEnum.Digital ? arcGrid.BeginOffsetDigt : arcGrid.BeginOffsetAlph;
                    else pVarData = _axisGridTypeEnum == AxisGridTypeEnum.Digital ? arcGrid.EndOffsetDigt : arcGrid.EndOffsetAlph;
                }

            }
            catch { pVarData = null; }
        }

        /// <summary>
        /// Casting varData to double assumes a boxed double, as VT_R8 declares. Another type
        /// throws, the catch returns quietly, and no record is updated.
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
                if (id.XDataRead(out AxisLineGridClass lineGrid))
                {
                    // Exactly one of the four offset fields changes, chosen by the same
                    // side-then-type test used for reading, so an edit lands on the field the
                    // palette displayed.
                    if (_side == AxisMarkerSideEnum.Begin)
                    {
                        if (_axisGridTypeEnum == AxisGridTypeEnum.Digital) lineGrid.BeginOffsetDigt = (double)varData;
                        else lineGrid.BeginOffsetAlph = (double) varData;
                    }
                    else
                    {
                        if (_axisGridTypeEnum == AxisGridTypeEnum.Digital) lineGrid.EndOffsetDigt = (double)varData;
                        else lineGrid.EndOffsetAlph = (double)varData;
                    }

                    // Only the record type that was read is written back, and the return keeps the
                    // arc-grid branch from running afterwards.
                    id.XDataUpdate(lineGrid);
                    return;
                }

                if (id.XDataRead(out AxisArcGridClass arcGrid))
                {
                    if (_side == AxisMarkerSideEnum.Begin)
                    {
                        if (_axisGridTypeEnum == AxisGridTypeEnum.Digital) arcGrid.BeginOffsetDigt = (double)varData;
                        else arcGrid.BeginOffsetAlph = (double)varData;
                    }
                    else
                    {
                        if (_axisGridTypeEnum == AxisGridTypeEnum.Digital) arcGrid.EndOffsetDigt = (double)varData;
                        else arcGrid.EndOffsetAlph = (double)varData;
                    }

                    id.XDataUpdate(arcGrid);
                }

                return;
            }
            catch (Exception)
            { return; }
            finally 
            { 
                // This runs after every path past the guards, including the catch and the case
                // where no grid record exists, so RegenEntity is called each time.
                Utils.RegenEntity(id);
            }
        }

        public void Disconnect()
        { }

        #region IDynamicProperty2 & ICategorizeProperties

        /// <summary>
        /// These members only forward to the public methods, so behavior changes belong there.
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
