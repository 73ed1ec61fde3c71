/*
 * Adds a boolean annotative switch to AutoCAD's Properties palette for lightweight polylines and
 * circles that carry one of this application's extended-data records. The palette calls
 * IsPropertyEnabled to decide whether the row applies, GetCurrentValueData to fetch the value and
 * SetCurrentValueData when the user changes it. Reading tries each record class in turn through
 * XDataClass.XDataRead and returns the Anno flag of the first one found. Writing does the same
 * lookup, sets Anno, stores the record back with XDataUpdate and then regenerates the entity.
 * Connect and Disconnect keep and drop the palette's notification sink.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Entities;
using ACAP = Autodesk.AutoCAD.ApplicationServices;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM identity of the property, with the same GUID returned by GetGUID;
    /// ClassInterfaceType.None means COM clients reach the object only through IDynamicProperty2
    /// and ICategorizeProperties.
    /// </summary>
    [Guid("A3DAF066-5FDF-4711-AFAD-D7F5B88131E7")]
    [ProgId("SPDS.Property.Annotative")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropAnnotativeClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink handed over by the palette in Connect and released in Disconnect; it
        /// is null before Connect and after Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the Guid attribute on the class, so the id the palette
            // receives for this property matches the registered COM class.
            propGUID = new Guid("A3DAF066-5FDF-4711-AFAD-D7F5B88131E7");
        }

        public void GetDisplayName(out string szName)
        {
            // Label of the row, read from the current language table at each call, so it follows
            // whatever MainClass.lang holds when the palette asks.
            szName = MainClass.lang.Props.Anno;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declares the value as a boolean variant, matching the bool Anno that
            // GetCurrentValueData returns and the conversion SetCurrentValueData applies.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts at 0, so every early return below, and any entity type other than the two
            // handled, leaves the property off.
            bEnabled = 0;
            if (pUnk == null) return;

            // Without an active drawing there is nothing to read extended data from, so the
            // property stays off.
            ACAP.Document doc = ACAP.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            // Only lightweight polylines and circles are considered; the DXF class name picks
            // which list of record kinds to test.
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;
                // The COM object's ObjectID is turned into a managed ObjectId so the XDataClass
                // helpers can work on the same entity.
                ObjectId id = new ObjectId((IntPtr)pl.ObjectID);

                // Record kinds a polyline may carry; keep this list in step with the polyline
                // chains in GetCurrentValueData and SetCurrentValueData, or a kind could be
                // enabled but never read, or readable but never enabled.
                EntityTypeEnum[] plineTypes = new EntityTypeEnum[]
                {
                    EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc,
                    EntityTypeEnum.AxisLineGrid, EntityTypeEnum.AxisArcGrid,
                    EntityTypeEnum.AllocationRange, EntityTypeEnum.AreaMark,
                    EntityTypeEnum.BoundingForm, EntityTypeEnum.Breaking,
                    EntityTypeEnum.ChainLeader, EntityTypeEnum.ConstructionMarkLine,
                    EntityTypeEnum.CrestedLeader, EntityTypeEnum.DeadJoint,
                    EntityTypeEnum.DipKey, EntityTypeEnum.EndMarker,
                    EntityTypeEnum.FragmentMark, EntityTypeEnum.LevelMark,
                    EntityTypeEnum.LevelPlanMark, EntityTypeEnum.MultiTextLeader,
                    EntityTypeEnum.NodalLeader, EntityTypeEnum.NodalSecantLeader,
                    EntityTypeEnum.NodeMark, EntityTypeEnum.PositionalLeader,
                    EntityTypeEnum.RevisionMark, EntityTypeEnum.Section,
                    EntityTypeEnum.View, EntityTypeEnum.ViewLabel,
                    EntityTypeEnum.WeldJoint
                };

                // Enabled when IsEntHasAnyXData reports any listed kind on the entity, e.g. a
                // polyline carrying a Section record gives 1, a polyline with none of these
                // records gives 0.
                bEnabled = (XDataClass.IsEntHasAnyXData(id, plineTypes)) ? 1 : 0;
            }
            else if (ent.EntityName == "AcDbCircle")
            {
                AcadCircle circ = (AcadCircle)ent;
                ObjectId id = new ObjectId((IntPtr)circ.ObjectID);

                // Circle record kinds, matching the two-step circle chains in the value getter and
                // setter.
                EntityTypeEnum[] circleTypes =
                {
                    EntityTypeEnum.HoleFilling, EntityTypeEnum.PositionalMark
                };

                bEnabled = (XDataClass.IsEntHasAnyXData(id, circleTypes)) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always editable, so the palette may pass new values to SetCurrentValueData.
            bReadonly = 0;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, and GetCategoryName ignores propcat and lcid, so
            // the row always sits in the single category named by MainClass.lang.Props.App.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            // The cast throws InvalidCastException if the object passed does not implement
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null object yields a null value; the other exits without a match, including a
            // different entity type, leave pVarData as the caller passed it.
            if (pUnk == null) { pVarData = null; return; }

            ACAP.Document doc = ACAP.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active document the method returns without touching pVarData.
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;
                ObjectId id = new ObjectId((IntPtr)pl.ObjectID);

                // Any exception while reading is caught and reported as a null value instead of
                // reaching the palette.
                try
                {
                    // The first XDataRead that succeeds decides the value, so the order of this
                    // chain matters if an entity could satisfy two record classes; each branch
                    // returns the boolean Anno of the record read.
                    if (XDataClass.XDataRead(id, out AxisLineClass alcData)) { pVarData = alcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out AllocationRangeClass arcData)) { pVarData = arcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out AreaMarkerClass amcData)) { pVarData = amcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out AxisArcClass aacData)) { pVarData = aacData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out AxisLineGridClass algcData)) { pVarData = algcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out AxisArcGridClass aagcData)) { pVarData = aagcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out BoundingFormClass bfcData)) { pVarData = bfcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out BreakClass bcData)) { pVarData = bcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out ChainLeaderClass chlData)) { pVarData = chlData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out ConstructionMarkLineClass cmlcData)) { pVarData = cmlcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out CrestedLeaderClass clcData)) { pVarData = clcData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out DeadJointClass djData)) { pVarData = djData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out DipKeyClass dkData)) { pVarData = dkData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out EndMarkerClass emData)) { pVarData = emData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out FragmentMarkClass fmarkData)) { pVarData = fmarkData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out LevelMarkClass lmData)) { pVarData = lmData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out LevelPlanMarkerClass lmarkData)) { pVarData = lmarkData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out MultiTextLeaderClass mtlData)) { pVarData = mtlData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out NodalLeaderClass nlData)) { pVarData = nlData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out NodalSecantLeaderClass nslData)) { pVarData = nslData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out NodeMarkClass nmarkData)) { pVarData = nmarkData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out PositionalLeaderClass plData)) { pVarData = plData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out RevisionMarkClass rmData)) { pVarData = rmData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out SectionClass sData)) { pVarData = sData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out ViewClass vData)) { pVarData = vData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out ViewLabelClass vlData)) { pVarData = vlData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out WeldJointClass wjData)) { pVarData = wjData.Anno; return; }
                }
                catch { pVarData = null; return; }
            }
            else if (ent.EntityName == "AcDbCircle")
            {
                AcadCircle circ = (AcadCircle)ent;
                ObjectId id = new ObjectId((IntPtr)circ.ObjectID);

                try
                {
                    // Circles are checked for a hole-filling record first and a positional-mark
                    // record second, with the same first-match rule.
                    if (XDataClass.XDataRead(id, out HoleFillingClass hfData)) { pVarData = hfData.Anno; return; }
                    else if (XDataClass.XDataRead(id, out PositionalMarkClass pmData)) { pVarData = pmData.Anno; return; }
                }
                catch { pVarData = null; return; }
            }
        }


        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            ACAP.Document doc = ACAP.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity ent = (AcadEntity)pUnk;

            // Conversion happens before the entity is inspected: a bool passes through, null gives
            // false, a numeric 0 gives false and any other number true.
            bool isAnnotative = Convert.ToBoolean(varData);

            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)ent;
                // The finally block after the chain calls Utils.RegenEntity on this id on every
                // path through the try: after an update, when no record matched, and after a
                // caught exception.
                ObjectId id = new ObjectId((IntPtr)pl.ObjectID);

                try
                {
                    // Each branch reads the record, changes only Anno and writes the whole record
                    // back with XDataUpdate; the first kind found is the one updated, so at most
                    // one record changes per call.
                    if (XDataClass.XDataRead(id, out AxisLineClass alcData)) { alcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, alcData); return; }
                    else if (XDataClass.XDataRead(id, out AllocationRangeClass arcData)) { arcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, arcData); return; }
                    else if (XDataClass.XDataRead(id, out AreaMarkerClass amcData)) { amcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, amcData); return; }
                    else if (XDataClass.XDataRead(id, out AxisArcClass aacData)) { aacData.Anno = isAnnotative; XDataClass.XDataUpdate(id, aacData); return; }
                    else if (XDataClass.XDataRead(id, out AxisLineGridClass algcData)) { algcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, algcData); return; }
                    else if (XDataClass.XDataRead(id, out AxisArcGridClass aagcData)) { aagcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, aagcData); return; }
                    else if (XDataClass.XDataRead(id, out BoundingFormClass bfcData)) { bfcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, bfcData); return; }
                    else if (XDataClass.XDataRead(id, out BreakClass bcData)) { bcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, bcData); return; }
                    else if (XDataClass.XDataRead(id, out ChainLeaderClass chlData)) { chlData.Anno = isAnnotative; XDataClass.XDataUpdate(id, chlData); return; }
                    else if (XDataClass.XDataRead(id, out ConstructionMarkLineClass cmlcData)) { cmlcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, cmlcData); return; }
                    else if (XDataClass.XDataRead(id, out CrestedLeaderClass clcData)) { clcData.Anno = isAnnotative; XDataClass.XDataUpdate(id, clcData); return; }
                    else if (XDataClass.XDataRead(id, out DeadJointClass djData)) { djData.Anno = isAnnotative; XDataClass.XDataUpdate(id, djData); return; }
                    else if (XDataClass.XDataRead(id, out DipKeyClass dkData)) { dkData.Anno = isAnnotative; XDataClass.XDataUpdate(id, dkData); return; }
                    else if (XDataClass.XDataRead(id, out EndMarkerClass emData)) { emData.Anno = isAnnotative; XDataClass.XDataUpdate(id, emData); return; }
                    else if (XDataClass.XDataRead(id, out FragmentMarkClass fmarkData)) { fmarkData.Anno = isAnnotative; XDataClass.XDataUpdate(id, fmarkData); return; }
                    else if (XDataClass.XDataRead(id, out LevelMarkClass lmData)) { lmData.Anno = isAnnotative; XDataClass.XDataUpdate(id, lmData); return; }
                    else if (XDataClass.XDataRead(id, out LevelPlanMarkerClass lmarkData)) { lmarkData.Anno = isAnnotative; XDataClass.XDataUpdate(id, lmarkData); return; }
                    else if (XDataClass.XDataRead(id, out MultiTextLeaderClass mtlData)) { mtlData.Anno = isAnnotative; XDataClass.XDataUpdate(id, mtlData); return; }
                    else if (XDataClass.XDataRead(id, out NodalLeaderClass nlData)) { nlData.Anno = isAnnotative; XDataClass.XDataUpdate(id, nlData); return; }
                    else if (XDataClass.XDataRead(id, out NodalSecantLeaderClass nslData)) { nslData.Anno = isAnnotative; XDataClass.XDataUpdate(id, nslData); return; }
                    else if (XDataClass.XDataRead(id, out NodeMarkClass nmarkData)) { nmarkData.Anno = isAnnotative; XDataClass.XDataUpdate(id, nmarkData); return; }
                    else if (XDataClass.XDataRead(id, out PositionalLeaderClass plData)) { plData.Anno = isAnnotative; XDataClass.XDataUpdate(id, plData); return; }
                    else if (XDataClass.XDataRead(id, out RevisionMarkClass rmData)) { rmData.Anno = isAnnotative; XDataClass.XDataUpdate(id, rmData); return; }
                    else if (XDataClass.XDataRead(id, out SectionClass sData)) { sData.Anno = isAnnotative; XDataClass.XDataUpdate(id, sData); return; }
                    else if (XDataClass.XDataRead(id, out ViewClass vData)) { vData.Anno = isAnnotative; XDataClass.XDataUpdate(id, vData); return; }
                    else if (XDataClass.XDataRead(id, out ViewLabelClass vlData)) { vlData.Anno = isAnnotative; XDataClass.XDataUpdate(id, vlData); return; }
                    else if (XDataClass.XDataRead(id, out WeldJointClass wjData)) { wjData.Anno = isAnnotative; XDataClass.XDataUpdate(id, wjData); return; }
                }
                catch (Exception) { return; }
                finally { Utils.RegenEntity(id); }
            }
            else if (ent.EntityName == "AcDbCircle")
            {
                AcadCircle circ = (AcadCircle)ent;
                // Same rule as for polylines: Utils.RegenEntity runs in the finally block whatever
                // the outcome of the two-step lookup below.
                ObjectId id = new ObjectId((IntPtr)circ.ObjectID);

                try
                {
                    // Hole-filling is tried before positional-mark, so only the first matching
                    // record gets the new flag.
                    if (XDataClass.XDataRead(id, out HoleFillingClass hfData)) { hfData.Anno = isAnnotative; XDataClass.XDataUpdate(id, hfData); return; }
                    else if (XDataClass.XDataRead(id, out PositionalMarkClass pmData)) { pmData.Anno = isAnnotative; XDataClass.XDataUpdate(id, pmData); return; }
                }
                catch (Exception) { return; }
                finally { Utils.RegenEntity(id); }
            }
        }

        public void Disconnect()
        {
            // Drops the sink reference taken in Connect.
            m_pSink = null;
        }

        /// <summary>
        /// Explicit interface members forward to the public methods of the same name, so calls
        /// through IDynamicProperty2 or ICategorizeProperties run exactly the same logic.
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

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // The ref value is passed straight through, so whatever the public getter leaves in
            // it, including an untouched value, goes back to the caller.
            GetCurrentValueData(pUnk, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
    }
}
