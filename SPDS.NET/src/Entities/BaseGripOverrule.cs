/*
 * Sends grip display and grip dragging for entities that carry the plug-in's registered xdata to a
 * handler for each kind of object. A single shared instance filters on the registered application
 * name. It reads the entity's type with XDataClass.GetXDataType and passes the call, with its
 * arguments unchanged, to the matching handler's Instance. Types without a case fall back to the
 * standard AutoCAD grip behaviour. Entities not yet in a database skip the lookup, and no
 * exception escapes either override.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using AcBr = Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using System.Windows.Interop;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Reflection;


namespace SPDS.NET.Entities
{
    /// <summary>
    /// Has no state of its own beyond the singleton; every decision comes from the entity's xdata
    /// type, read again on each call.
    /// </summary>
    class BaseGripOverrule : GripOverrule
    {
        /// <summary>
        /// This is the only instance, because the constructor is private. The handler classes are
        /// reached through their own Instance members, not through this object.
        /// </summary>
        public static BaseGripOverrule Instance = new BaseGripOverrule(ConstantClass.RegAppName);

        private BaseGripOverrule(string regAppName)
        {
            // Restricts this overrule to entities that hold xdata registered under the given
            // application name, so untagged entities never reach the methods below.
            SetXDataFilter(regAppName);
        }

        /// <summary>
        /// Fills the grips collection for one entity by handing it to the grip handler for its
        /// xdata type. The handler adds its grips directly to the collection passed in here.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            try
            {
                // An entity with a null ObjectId or a zero handle is not database-resident, so its
                // xdata type is not looked up and the standard grips are used.
                if (entity.ObjectId == ObjectId.Null || entity.Id.Handle.Value == 0)
                {
                    base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    return;
                }
                // The property is looked up by name on this object's runtime type. If no such
                // non-public instance property exists, the lookup yields null and the cleanup
                // below is skipped.
                var uosGripOverrule = GetType().GetProperty("EntityMap", BindingFlags.NonPublic | BindingFlags.Instance);
                // The cast also yields null when the property holds anything other than a
                // dictionary keyed by native pointer, which likewise skips the cleanup.
                var uosEntityMap = uosGripOverrule?.GetValue(this) as Dictionary<IntPtr, List<GripData>>;
                // The key is the entity's native object pointer, so grip data stored earlier for
                // that same native object is dropped before the handlers fill the grips again.
                if (uosEntityMap != null && uosEntityMap.ContainsKey(entity.UnmanagedObject))
                {
                    uosEntityMap.Remove(entity.UnmanagedObject);
                }

                // The xdata type alone selects the handler. Two entities of different AutoCAD
                // classes with the same type go to the same handler.
                var xType = XDataClass.GetXDataType(entity);

                // Each case passes all six arguments through unchanged. Adding a new xdata type
                // needs a case here and, if it should be draggable with custom logic, one in
                // MoveGripPointsAt as well.
                switch (xType)
                {
                    case XDataTypeEnum.AxisLine:
                        AxisLineGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.AxisArc:
                        AxisArcGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.AxisLineGrid:
                        AxisLineGridGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.AxisArcGrid:
                        AxisArcGridGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.BoundingForm:
                        BoundingFormGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.PositionalLeader:
                        PositionalLeaderGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.MultiTextLeader:
                        MultiTextLeaderGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.ConstructionLine:
                        ConstructionMarkLineGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.NodalLeader:
                        NodalLeaderGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.CrestedLeader:
                        CrestedLeaderGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.ChainLeader:
                        ChainLeaderGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.NodalSecantLeader:
                        NodalSecantLeaderGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.LevelMark:
                        LevelMarkGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.LevelPlanMark:
                        LevelPlanMarkerGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.NodeMark:
                        NodeMarkGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.DipKey:
                        DipKeyGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.HoleFilling:
                        HoleFillingGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.FragmentMark:
                        FragmentGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.AreaMark:
                        AreaMarkerGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.PositionalMark:
                        PositionalMarkGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.AllocationRange:
                        AllocationRangeGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.RevisionMark:
                        RevisionMarkGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.EndMarker:
                        EndMarkerGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.Section:
                        SectionGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.View:
                        ViewGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.ViewLabel:
                        ViewLabelGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.WeldJoint:
                        WeldJointGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.WeldLeg:
                        WeldLegGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.WeldAssembly:
                        WeldAssemblyGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.Breaking:
                        BreakGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.DeadJoint:
                        DeadJointGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.Format:
                        FormatGripOverruleClass.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    case XDataTypeEnum.BasicInscription:
                        BasicNotesGripOverrule.Instance.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                    // Tagged entities whose type has no case here, including any unrecognised
                    // type, get the ordinary grips of their AutoCAD class.
                    default:
                        base.GetGripPoints(entity, grips, curViewUnitSize, gripSize,
                            curViewDir, bitFlags);
                        break;
                }
            }
            catch(System.Exception)
            {
                // Any exception from reflection, the xdata lookup or a handler is swallowed. The
                // grips collection then keeps whatever was added before the failure, possibly
                // nothing, and the entity shows only those grips.
                return;
            }
        }

        /// <summary>
        /// Applies a grip drag of the given offset. Only AxisLineGrid, CrestedLeader, LevelMark,
        /// LevelPlanMark, Breaking, FragmentMark and Format have their own move handlers.
        /// </summary>
        public override void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset,
            MoveGripPointsFlags bitFlags)
        {
            try
            {
                // Takes the same non-database check as GetGripPoints, so objects not yet in a
                // database move with the standard behaviour.
                if (entity.ObjectId == ObjectId.Null || entity.Id.Handle.Value == 0)
                {
                    base.MoveGripPointsAt(entity, grips, offset, bitFlags);
                    return;
                }

                // The EntityMap cleanup done in GetGripPoints is not repeated here; only the type
                // lookup is done before dispatch.
                var xType = XDataClass.GetXDataType(entity);

                switch (xType)
                {
                    case XDataTypeEnum.AxisLineGrid:
                        AxisLineGridGripOverrule.Instance.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                    case XDataTypeEnum.CrestedLeader:
                        CrestedLeaderGripOverrule.Instance.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                    case XDataTypeEnum.LevelMark:
                        LevelMarkGripOverrule.Instance.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                    case XDataTypeEnum.LevelPlanMark:
                        LevelPlanMarkerGripOverrule.Instance.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                    case XDataTypeEnum.Breaking:
                        BreakGripOverrule.Instance.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                    case XDataTypeEnum.FragmentMark:
                        FragmentGripOverrule.Instance.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                    case XDataTypeEnum.Format:
                        FormatGripOverruleClass.Instance.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                    // Types that have custom grips but no case here, such as AxisLine or
                    // PositionalLeader, are moved by the base implementation of their AutoCAD
                    // class.
                    default:
                        base.MoveGripPointsAt(entity, grips, offset, bitFlags);
                        break;
                }
            }
            catch(System.Exception)
            {
                // As in GetGripPoints, a failure is swallowed, so a drag that throws leaves the
                // entity as the handler left it, with no error reported to the editor.
                return;
            }
        }
    }
}
