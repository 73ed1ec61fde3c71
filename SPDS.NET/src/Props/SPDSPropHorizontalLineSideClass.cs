/*
 * Adds an enumerated Properties palette entry that picks the side of a leader's horizontal line.
 * It applies to lightweight polylines with xdata of five leader types: chain, crested, multi-text,
 * nodal and nodal secant. IsPropertyEnabled fills the two localized choice names in items and
 * enables the property when the polyline matches one of those types. The IDynamicEnumProperty
 * methods then list those names, each with its index as its value. GetCurrentValueData returns the
 * stored Orientation as an int, taken from the first leader type whose record reads.
 * SetCurrentValueData turns the chosen index back into OrientationSideEnum and applies it through
 * the leader's builder, or for nodal secant leaders by writing xdata alone, then regenerates the
 * polyline.
 */
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;

namespace SPDS.NET.Props
{
    [Guid("BB1406A7-7E8A-4064-A49A-574096D632F3")]
    [ProgId("SPDS.Property.HorizontalLineSide")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropHorizontalLineSideClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {

        /// <summary>
        /// Sink supplied by Connect and cleared by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Choice names for the drop-down: index 0 holds Props.Right2 and index 1 holds
        /// Props.Left2. The array is filled by IsPropertyEnabled.
        /// </summary>
        private string[] items;
      
        // IDynamicProperty2 methods

        /// IDynamicProperty2::GetGUID
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("BB1406A7-7E8A-4064-A49A-574096D632F3");
        }

        /// IDynamicProperty2::GetDisplayName

        public void GetDisplayName(out string szName)
        {
            // The label is taken from the current language table.
            szName = MainClass.lang.Props.LineOrientation;
        }

        /// IDynamicProperty2::GetCurrentValueType

        public void GetCurrentValueType(out ushort varType)
        {
            // The value is reported as VT_USERDEFINED, and the choices come from the
            // IDynamicEnumProperty methods below.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        /// IDynamicProperty2::IsPropertyEnabled
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so that each early return hides the property.
            bEnabled = 0;
            if (pUnk == null)
                return;
            var acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
                return;

            var thisEnt = (AcadEntity)pUnk;
            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            var plineId = new ObjectId((IntPtr)pline.ObjectID);
            // The array is allocated once and reused, but its names are reassigned on every call
            // so they follow the current language table.
            if (items == null)
            {
                items = new string[2];
            }
            items[0] = MainClass.lang.Props.Right2;
            items[1] = MainClass.lang.Props.Left2;
            // Only these five leader types show the property; xdata of any other type leaves it
            // disabled.
            EntityTypeEnum[] filter = { EntityTypeEnum.ChainLeader, EntityTypeEnum.CrestedLeader, EntityTypeEnum.MultiTextLeader, EntityTypeEnum.NodalLeader, EntityTypeEnum.NodalSecantLeader };
            // Enabled when IsEntHasAnyXData reports a match for the filter.
            bEnabled = XDataClass.IsEntHasAnyXData(plineId, filter) ? 1 : 0;
        }

        /// IDynamicProperty2::GetDescription

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        /// IDynamicProperty2::IsPropertyReadOnly

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        /// IDynamicProperty2::GetCurrentValueName

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        /// IDynamicEnumProperty::GetNumPropertyValues

        public void GetNumPropertyValues(out int numValues)
        {
            // Before IsPropertyEnabled has run, items is null and the palette sees zero choices.
            numValues = items==null? 0: items.Length;
        }

        //  IDynamicEnumProperty::GetPropValueData
        public void GetPropValueData(int i, ref object valueData)
        {
            // Each choice's value is its index; for example, choosing the second name sends 1 to
            // SetCurrentValueData.
            valueData = i;
        }

        /// IDynamicEnumProperty::GetPropValueName

        public void GetPropValueName(int i, out string valueName)
        {
            // Looks up the name by the same index into items.
            valueName = items[i];
        }
               
        /// ICategorizeProperties::MapPropertyToCategory

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property goes to category 0.
            propcat = 0;
        }

        /// ICategorizeProperties::GetCategoryName
        
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The category name comes from the language table, whatever propcat or lcid is.
            categoryName = MainClass.lang.Props.App;
        }

        /// IDynamicProperty2::Connect

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// IDynamicProperty2::GetCurrentValueData
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
           
            // Without an active document, pVarData stays as passed in.
            var acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
                return;

            var thisEnt = (AcadEntity)pUnk;
            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            var plineId = new ObjectId((IntPtr)pline.ObjectID);
            try
            {
                // Leader types are tried in this order and the first readable record wins. For
                // example, a chain leader whose Orientation converts to 1 yields boxed int 1,
                // which the palette matches to items[1].
                if (XDataClass.XDataRead(plineId, out ChainLeaderClass lc))
                {
                    pVarData = (int)(lc.Orientation);
                    return;
                }

                if (XDataClass.XDataRead(plineId, out CrestedLeaderClass clc))
                {
                    pVarData = (int)(clc.Orientation);
                    return;
                }

                if (XDataClass.XDataRead(plineId, out MultiTextLeaderClass mtlc))
                {
                    pVarData = (int)(mtlc.Orientation);
                    return;
                }

                if (XDataClass.XDataRead(plineId, out NodalLeaderClass nlc))
                {
                    pVarData = (int)(nlc.Orientation);
                    return;
                }

                if (XDataClass.XDataRead(plineId, out NodalSecantLeaderClass lc1))
                {
                    pVarData = (int)(lc1.Orientation);
                }
            }
            catch
            {
                // A failed read hands the palette a null value.
                pVarData = null;
            }
        }

        /// IDynamicProperty2::SetCurrentValueData
        // set value from property inspector to object Ent
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
            {                
                return;
            }            
            
            var thisEnt = (AcadEntity)pUnk;

            if (thisEnt.EntityName != "AcDbPolyline") return;
            var pline = (AcadLWPolyline)thisEnt;
            var plineId = new ObjectId((IntPtr)pline.ObjectID);
            try
            {
                // Unlike the getter, each leader type is checked in turn, with no early return
                // after a match.
                if (XDataClass.XDataRead(plineId, out ChainLeaderClass chainLeaderClass))
                {
                    // The builder gets the leader data and the conversion factor from
                    // DatabaseHelper, changes the side from the ObjectId, and is disposed when the
                    // block ends.
                    using (ChainLeaderBuilder chainLeaderBuilder = new ChainLeaderBuilder(chainLeaderClass, DatabaseHelper.GetConversionFactor()))
                    {
                        // varData is the boxed int index from GetPropValueData, so it is unboxed
                        // to int before being cast to the enum.
                        chainLeaderBuilder.ChangeOrientationSide(plineId, (OrientationSideEnum) (int) varData);
                    }
                }

                // Crested leaders change only when the chosen side differs from the stored one, so
                // picking the current side again does not mirror the geometry a second time.
                if (XDataClass.XDataRead(plineId, out CrestedLeaderClass crestedLeaderClass) && crestedLeaderClass.Orientation != (OrientationSideEnum)(int)varData)
                {
                    // Index 0 maps to Left and any nonzero index maps to Rigth.
                    crestedLeaderClass.Orientation = (int)varData != 0 ? OrientationSideEnum.Rigth : OrientationSideEnum.Left;
                    // Writing from the palette needs the document lock and a transaction; the
                    // using blocks release both, and the edits persist only through Commit.
                    using (var docLock = Application.DocumentManager.MdiActiveDocument.LockDocument())
                    {
                        using (Transaction acTrans =
                            Application.DocumentManager.MdiActiveDocument.TransactionManager
                                .StartTransaction())
                        {
                            // Opened for write, skipping erased objects (openErased false) but
                            // allowed on locked layers (forceOpenOnLockedLayer true).
                            Polyline ent = (Polyline) acTrans.GetObject(plineId, OpenMode.ForWrite, false, true);
                            CrestedLeaderBuilder crestedLeaderBuilder = new CrestedLeaderBuilder(crestedLeaderClass, DatabaseHelper.GetConversionFactor());
                            // The geometry is mirrored first, then the new orientation is stored
                            // on the same open entity, inside the same transaction.
                            crestedLeaderBuilder.MirrorOrientation(ent);
                            XDataClass.XDataUpdate(ent, crestedLeaderClass);
                            acTrans.Commit();
                        }
                    }

                }


                if (XDataClass.XDataRead(plineId, out MultiTextLeaderClass multiTextLeaderClass))
                {
                    using (MultiTextLeaderBuilder multiTextLeaderBuilder = new MultiTextLeaderBuilder(multiTextLeaderClass, DatabaseHelper.GetConversionFactor()))
                    {
                        multiTextLeaderBuilder.ChangeOrientationSide(plineId, (OrientationSideEnum)(int)varData);
                    }
                }

                if (XDataClass.XDataRead(plineId, out NodalLeaderClass nodalLeaderClass))
                {
                    using (NodalLeaderBuilder nodalLeaderBuilder = new NodalLeaderBuilder(nodalLeaderClass, DatabaseHelper.GetConversionFactor()))
                    {
                        nodalLeaderBuilder.ChangeOrientationSide(plineId, (OrientationSideEnum)(int)varData);
                    }
                }

                if (XDataClass.XDataRead(plineId, out NodalSecantLeaderClass nodalSecantLeaderClass))
                {
                    // Nodal secant leaders get only the new orientation in their xdata; no builder
                    // runs for this type, and the regeneration in finally redraws the polyline.
                    nodalSecantLeaderClass.Orientation = (OrientationSideEnum)(int)varData;
                    XDataClass.XDataUpdate(plineId,nodalSecantLeaderClass);
                }
                    
                return;
            }
            catch (System.Exception)
            {
                // Exceptions are not passed to the palette, and the finally block still runs.
                return;
            }
            finally
            {
                // Regenerates on every path past the ObjectId, whichever leader branch ran or
                // failed.
                Utils.RegenEntity(plineId);
            }
            
        }

        /// IDynamicProperty2::Disconnect

        public void Disconnect()
        {
            // Drops the sink reference taken in Connect.
            m_pSink = null;
        }
    }
}
