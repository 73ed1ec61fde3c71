/*
 * Routes grip requests for entities tagged with this program's registered application xdata to a
 * handler chosen by the entity's xdata type. Both overridden methods first handle entities with a
 * zero handle, then read the xdata type once and switch on it. Each matched type gets a newly
 * built handler of its own class, and a type with no case falls back to the default GripOverrule
 * behaviour. AutoCAD asks for grips through GetGripPoints and later passes the dragged grips to
 * MoveGripPointsAt. The two switches therefore send each type to the same handler family and must
 * be changed together.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Acts only as a dispatcher with no fields of its own. For matched types, the grips and their
    /// edits come from the per-type classes it creates.
    /// </summary>
    public class BaseGripOverruleClass : GripOverrule
    {
        public BaseGripOverruleClass()
        {
            // Limits the overrule to entities carrying xdata under the program's registered
            // application name. Entities without that xdata never reach GetGripPoints or
            // MoveGripPointsAt here, so the switches only ever see tagged entities.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        /// <summary>
        /// Public shared instance. Because it is a static field initializer, it runs the
        /// constructor, and so sets the xdata filter, before the class is first used.
        /// </summary>
        public static BaseGripOverruleClass Instance = new BaseGripOverruleClass();

        /// <summary>
        /// The view unit size, grip size, view direction and flags go unchanged to whichever
        /// handler is chosen, so each handler sees exactly what AutoCAD supplied for the current
        /// view.
        /// </summary>
        public override void GetGripPoints(Entity _ent, GripDataCollection grips, double curViewUnitSize, int gripSize,
                                  Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // A zero handle value marks an entity that has no database handle, such as one not yet
            // added to a drawing. Such an entity skips the xdata lookup and gets the standard
            // grips.
            if (_ent.Id.Handle.Value == 0)
            {
                base.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                // Returning here stops the switch from also running, which would otherwise call a
                // type handler after the default grips were already added.
                return;
            }
            // The xdata type alone picks the handler. For example, an entity whose xdata reads as
            // AxisArc goes to AxisArcGripOverruleClass, while one reading None matches no case and
            // takes the default branch.
            var entType = XDataClass.GetXDataType(_ent);
            // The switch has 30 cases. DeadJoint and BoundingForm have explode handlers in the
            // transform dispatcher but no case here, so they get default grips.
            switch (entType)
            {
                case (XDataTypeEnum.AxisLine):
                    // Each case builds a new handler for this one call, and MoveGripPointsAt
                    // builds its own. Any state a handler needs between the two calls therefore
                    // cannot live in its instance fields when reached through this dispatcher.
                    var axisLineGrip = new AxisLineGripOverruleClass();
                    axisLineGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.AxisArc):
                    var axisArcGrip = new AxisArcGripOverruleClass();
                    axisArcGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.AxisLineGrid):
                    var axisLinGridGrip = new AxisLineGridGripOverruleClass();
                    axisLinGridGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.AxisArcGrid):
                    var axisArcGridGrip = new AxisArcGridGripOverruleClass();
                    axisArcGridGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.PositionalLeader):
                    var posLeaderGrip = new PosLeaderGripOverruleClass();
                    posLeaderGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.MultiTextLeader):
                    var mTextLeaderGrip = new MTextLeaderGripOverruleClass();
                    mTextLeaderGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.ConstructionLine):
                    // Handler class names do not always follow the enum names. ConstructionLine
                    // maps to ConstructionMarkLineGripOverruleClass, so trace a type by its enum
                    // value rather than by name.
                    var constructionLineGrip = new ConstructionMarkLineGripOverruleClass();
                    constructionLineGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.NodalLeader):
                    var nodalLeaderGrip = new NodalLeaderGripOverruleClass();
                    nodalLeaderGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.CrestedLeader):
                    var crestedLeaderGrip = new CrestedLeaderGripOverruleClass();
                    crestedLeaderGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.ChainLeader):
                    var chainLeaderGrip = new ChainLeaderGripOverruleClass();
                    chainLeaderGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.NodalSecantLeader):
                    var nodalSecantLeaderGrip = new NodalSecantLeaderGripOverruleClass();
                    nodalSecantLeaderGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.LevelMark):
                    var levelMarkGrip = new LevelMarkGripOverruleClass();
                    levelMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.LevelPlanMark):
                    // LevelPlanMark uses LevelPlanMarkerGripOverruleClass here, while the explode
                    // dispatcher uses LevelPlanMarkTransformOverruleClass for the same type.
                    var levelPlanMarkGrip = new LevelPlanMarkerGripOverruleClass();
                    levelPlanMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.NodeMark):
                    var nodeMarkGrip = new NodeMarkGripOverruleClass();
                    nodeMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.DipKey):
                    var dipKeyGrip = new DipKeyGripOverruleClass();
                    dipKeyGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.HoleFilling):
                    var holeFillingGrip = new HoleFillingGripOverruleClass();
                    holeFillingGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.FragmentMark):
                    // FragmentMark maps to FragmentGripOverruleClass here and to
                    // FragmentMarkerTransformOverruleClass in the explode dispatcher.
                    var fragmentMarkGrip = new FragmentGripOverruleClass();
                    fragmentMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.AreaMark):
                    var areaMarkGrip = new AreaMarkerGripOverruleClass();
                    areaMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.PositionalMark):
                    var posMarkGrip = new PositionalMarkGripOverruleClass();
                    posMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.AllocationRange):
                    var allocMarkGrip = new AllocationRangeGripOverruleClass();
                    allocMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.RevisionMark):
                    var revMarkGrip = new RevisionMarkGripOverruleClass();
                    revMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.EndMarker):
                    var endMarkGrip = new EndMarkerGripOverruleClass();
                    endMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.Section):
                    var sectionMarkGrip = new SectionGripOverruleClass();
                    sectionMarkGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.View):
                    var viewGrip = new ViewGripOverruleClass();
                    viewGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.ViewLabel):
                    var viewLabelGrip = new ViewLabelGripOverruleClass();
                    viewLabelGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.WeldJoint):
                    var weldJointGrip = new WeldJointGripOverruleClass();
                    weldJointGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.WeldLeg):
                    var weldLegGrip = new WeldLegGripOverruleClass();
                    weldLegGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.WeldAssembly):
                    var weldAssemblyGrip = new WeldAssemblyGripOverruleClass();
                    weldAssemblyGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.Breaking):
                    // The Breaking enum value maps to the Break-named grip class, matching
                    // BreakTransformOverruleClass on the explode side.
                    var breakGrip = new BreakGripOverruleClass();
                    breakGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                case (XDataTypeEnum.Format):
                    var formatGrip = new FormatGripOverruleClass();
                    formatGrip.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
                default:
                    // Reached for any xdata type without a case, including None. This gives tagged
                    // entities with an unrecognised type the ordinary grips instead of no grips at
                    // all.
                    base.GetGripPoints(_ent, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
                    break;
            }
        }

        /// <summary>
        /// Called when grips are dragged. grips holds the grips being moved, taken from those
        /// GetGripPoints added for this entity, and offset is the drag vector to apply to them.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset,
                                     MoveGripPointsFlags bitFlags)
        {
            // Uses the same zero-handle test as GetGripPoints, so an entity that received default
            // grips is also moved by the default code.
            if (_ent.Id.Handle.Value == 0)
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                return;
            }
            // The type is read again from the entity's current xdata; the dispatcher keeps no
            // field carrying it over from GetGripPoints.
            var entType = XDataClass.GetXDataType(_ent);
            // The cases and their order match GetGripPoints one for one. A type added to only one
            // switch would have its grips built by one handler and moved by a different path.
            switch (entType)
            {
                case (XDataTypeEnum.AxisLine):
                    var axisLineGrip = new AxisLineGripOverruleClass();
                    axisLineGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.AxisArc):
                    var axisArcGrip = new AxisArcGripOverruleClass();
                    axisArcGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.AxisLineGrid):
                    var axisLinGridGrip = new AxisLineGridGripOverruleClass();
                    axisLinGridGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.AxisArcGrid):
                    var axisArcGridGrip = new AxisArcGridGripOverruleClass();
                    axisArcGridGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.PositionalLeader):
                    var posLeaderGrip = new PosLeaderGripOverruleClass();
                    posLeaderGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.MultiTextLeader):
                    var mTextLeaderGrip = new MTextLeaderGripOverruleClass();
                    mTextLeaderGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.ConstructionLine):
                    var constructionLineGrip = new ConstructionMarkLineGripOverruleClass();
                    constructionLineGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.NodalLeader):
                    var nodalLeaderGrip = new NodalLeaderGripOverruleClass();
                    nodalLeaderGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.CrestedLeader):
                    var crestedLeaderGrip = new CrestedLeaderGripOverruleClass();
                    crestedLeaderGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.ChainLeader):
                    var chainLeaderGrip = new ChainLeaderGripOverruleClass();
                    chainLeaderGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.NodalSecantLeader):
                    var nodalSecantLeaderGrip = new NodalSecantLeaderGripOverruleClass();
                    nodalSecantLeaderGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.LevelMark):
                    var levelMarkGrip = new LevelMarkGripOverruleClass();
                    levelMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.LevelPlanMark):
                    var levelPlanMarkGrip = new LevelPlanMarkerGripOverruleClass();
                    levelPlanMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.NodeMark):
                    var nodeMarkGrip = new NodeMarkGripOverruleClass();
                    nodeMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.DipKey):
                    var dipKeyGrip = new DipKeyGripOverruleClass();
                    dipKeyGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.HoleFilling):
                    var holeFillingGrip = new HoleFillingGripOverruleClass();
                    holeFillingGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.FragmentMark):
                    var fragmentMarkGrip = new FragmentGripOverruleClass();
                    fragmentMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.AreaMark):
                    var areaMarkGrip = new AreaMarkerGripOverruleClass();
                    areaMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.PositionalMark):
                    var posMarkGrip = new PositionalMarkGripOverruleClass();
                    posMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.AllocationRange):
                    var allocMarkGrip = new AllocationRangeGripOverruleClass();
                    allocMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.RevisionMark):
                    var revMarkGrip = new RevisionMarkGripOverruleClass();
                    revMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.EndMarker):
                    var endMarkGrip = new EndMarkerGripOverruleClass();
                    endMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.Section):
                    var sectionMarkGrip = new SectionGripOverruleClass();
                    sectionMarkGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.View):
                    var viewGrip = new ViewGripOverruleClass();
                    viewGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.ViewLabel):
                    var viewLabelGrip = new ViewLabelGripOverruleClass();
                    viewLabelGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.WeldJoint):
                    var weldJointGrip = new WeldJointGripOverruleClass();
                    weldJointGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.WeldLeg):
                    var weldLegGrip = new WeldLegGripOverruleClass();
                    weldLegGrip.MoveGripPointsAt(_ent, grips , offset, bitFlags);
                    break;
                case (XDataTypeEnum.WeldAssembly):
                    var weldAssemblyGrip = new WeldAssemblyGripOverruleClass();
                    weldAssemblyGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.Breaking):
                    var breakGrip = new BreakGripOverruleClass();
                    breakGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                case (XDataTypeEnum.Format):
                    var formatGrip = new FormatGripOverruleClass();
                    formatGrip.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
                default:
                    // Types with no case are moved by the default code, matching the default grips
                    // GetGripPoints gave them.
                    base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                    break;
            }
        }
    }
}
