/*
 * Lists 34 object kinds without explicit values, so each value is its position, 0 to 33, in a list
 * sorted alphabetically by name. The numbers do not match EntityTypeEnum: ObjectTypeEnum.AreaMark
 * is 1 while EntityTypeEnum.AreaMark is 29, so a numeric cast between the two does not keep the
 * kind. Each description holds the kind's name as a string.
 */
namespace SPDS.NET.Tables
{
    using Entities;

    /// <summary>
    /// Inserting a member anywhere except at the end renumbers every member after it, which changes
    /// what any stored or compared integer refers to.
    /// </summary>
    public enum ObjectTypeEnum
    {
        [ObjectTypeEnumDescription("AllocationRange")]
        AllocationRange,

        [ObjectTypeEnumDescription("AreaMark")]
        AreaMark,

        /// <summary>
        /// The name and description differ here: the description "BasicNotes" is spelled like
        /// EntityTypeEnum's member for this kind, while the name matches XDataTypeEnum's
        /// BasicInscription.
        /// </summary>
        [ObjectTypeEnumDescription("BasicNotes")]
        BasicInscription,

        [ObjectTypeEnumDescription("BoundingForm")]
        BoundingForm,

        [ObjectTypeEnumDescription("Breaking")]
        Breaking,

        [ObjectTypeEnumDescription("ChainLeader")]
        ChainLeader,

        [ObjectTypeEnumDescription("CrestedLeader")]
        CrestedLeader,

        /// <summary>
        /// The description "DeadJoint" matches the member name used in EntityTypeEnum and
        /// XDataTypeEnum, not this member's own name.
        /// </summary>
        [ObjectTypeEnumDescription("DeadJoint")]
        DeadJoin,

        [ObjectTypeEnumDescription("DipMark")]
        DipMark,

        [ObjectTypeEnumDescription("EndMarker")]
        EndMarker,

        [ObjectTypeEnumDescription("Format")]
        Format,

        [ObjectTypeEnumDescription("FragmentMark")]
        FragmentMark,

        [ObjectTypeEnumDescription("HoleFilling")]
        HoleFilling,

        [ObjectTypeEnumDescription("LevelMark")]
        LevelMark,

        [ObjectTypeEnumDescription("LevelMarkOnPlan")]
        LevelMarkOnPlan,

        [ObjectTypeEnumDescription("LineConstructionMark")]
        LineConstructionMark,

        [ObjectTypeEnumDescription("MultiTextLeader")]
        MultiTextLeader,

        [ObjectTypeEnumDescription("NodalLeader")]
        NodalLeader,

        [ObjectTypeEnumDescription("NodalSecantLeader")]
        NodalSecantLeader,

        [ObjectTypeEnumDescription("NodeMark")]
        NodeMark,

        [ObjectTypeEnumDescription("OrthogonalGridPlan")]
        OrthogonalGridPlan,

        [ObjectTypeEnumDescription("PolarGridPlan")]
        PolarGridPlan,

        [ObjectTypeEnumDescription("PositionalLeader")]
        PositionalLeader,

        [ObjectTypeEnumDescription("PositionalMark")]
        PositionalMark,

        [ObjectTypeEnumDescription("RegisterTable")]
        RegisterTable,

        [ObjectTypeEnumDescription("RevisionMark")]
        RevisionMark,

        [ObjectTypeEnumDescription("Section")]
        Section,

        [ObjectTypeEnumDescription("SeparateAxis")]
        SeparateAxis,

        [ObjectTypeEnumDescription("TechnicalNotes")]
        TechnicalNotes,

        [ObjectTypeEnumDescription("View")]
        View,

        [ObjectTypeEnumDescription("ViewLabel")]
        ViewLabel,

        [ObjectTypeEnumDescription("WeldAssembly")]
        WeldAssembly,

        [ObjectTypeEnumDescription("WeldJoint")]
        WeldJoint,

        [ObjectTypeEnumDescription("WeldLeg")]
        WeldLeg
    }
}
