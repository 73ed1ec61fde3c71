/*
 * Declares two numbered enumerations. ObjectTypeEnum lists 34 drawing object kinds with values 0
 * to 33, each tagged with a description string. PropertyUnitTypeEnum lists ten kinds of property
 * value with values 0 to 9.
 */
namespace SPDS.NET.Entities
{
    /// <summary>
    /// Explicit values fix each member's integer, so adding or reordering members leaves existing
    /// numbers unchanged. Each description tag matches its member name except two: BasicInscription
    /// is tagged BasicNotes and DeadJoin is tagged DeadJoint. For these two, the tag and the name
    /// cannot be used in place of each other.
    /// </summary>
    public enum ObjectTypeEnum
    {
        [ObjectTypeEnumDescription("AllocationRange")] AllocationRange = 0,
        [ObjectTypeEnumDescription("AreaMark")] AreaMark = 1,
        [ObjectTypeEnumDescription("BasicNotes")] BasicInscription = 2,
        [ObjectTypeEnumDescription("BoundingForm")] BoundingForm = 3,
        [ObjectTypeEnumDescription("Breaking")] Breaking = 4,
        [ObjectTypeEnumDescription("ChainLeader")] ChainLeader = 5,
        [ObjectTypeEnumDescription("CrestedLeader")] CrestedLeader = 6,
        [ObjectTypeEnumDescription("DeadJoint")] DeadJoin = 7,
        [ObjectTypeEnumDescription("DipMark")] DipMark = 8,
        [ObjectTypeEnumDescription("EndMarker")] EndMarker = 9,
        [ObjectTypeEnumDescription("Format")] Format = 10,
        [ObjectTypeEnumDescription("FragmentMark")] FragmentMark = 11,
        [ObjectTypeEnumDescription("HoleFilling")] HoleFilling = 12,
        [ObjectTypeEnumDescription("LevelMark")] LevelMark = 13,
        [ObjectTypeEnumDescription("LevelMarkOnPlan")] LevelMarkOnPlan = 14,
        [ObjectTypeEnumDescription("LineConstructionMark")] LineConstructionMark = 15,
        [ObjectTypeEnumDescription("MultiTextLeader")] MultiTextLeader = 16,
        [ObjectTypeEnumDescription("NodalLeader")] NodalLeader = 17,
        [ObjectTypeEnumDescription("NodalSecantLeader")] NodalSecantLeader = 18,
        [ObjectTypeEnumDescription("NodeMark")] NodeMark = 19,
        [ObjectTypeEnumDescription("OrthogonalGridPlan")] OrthogonalGridPlan = 20,
        [ObjectTypeEnumDescription("PolarGridPlan")] PolarGridPlan = 21,
        [ObjectTypeEnumDescription("PositionalLeader")] PositionalLeader = 22,
        [ObjectTypeEnumDescription("PositionalMark")] PositionalMark = 23,
        [ObjectTypeEnumDescription("RegisterTable")] RegisterTable = 24,
        [ObjectTypeEnumDescription("RevisionMark")] RevisionMark = 25,
        [ObjectTypeEnumDescription("Section")] Section = 26,
        [ObjectTypeEnumDescription("SeparateAxis")] SeparateAxis = 27,
        [ObjectTypeEnumDescription("TechnicalNotes")] TechnicalNotes = 28,
        [ObjectTypeEnumDescription("View")] View = 29,
        [ObjectTypeEnumDescription("ViewLabel")] ViewLabel = 30,
        [ObjectTypeEnumDescription("WeldAssembly")] WeldAssembly = 31,
        [ObjectTypeEnumDescription("WeldJoint")] WeldJoint = 32,
        [ObjectTypeEnumDescription("WeldLeg")] WeldLeg = 33
    }

    // Types of values for the objects
    public enum PropertyUnitTypeEnum
    {
        /// <summary>
        /// Values run from 0 to 9 with no gaps, so Linear, at 0, is also the enum's default value.
        /// </summary>
        Linear = 0,
        Nimeric = 1,
        Angular = 2,
        Area = 3,
        Volume = 4,
        String = 5,
        Bool = 6,
        Color = 7,
        LineType = 8,
        LineWeight = 9
    }
}
