/*
 * Numbers the same drawing object kinds as EntityTypeEnum, 0 to 35 without gaps. It uses the names
 * ConstructionLine and BasicInscription where EntityTypeEnum uses ConstructionMarkLine and
 * BasicNotes, and the host class values 100 and 101 have no member here.
 */
namespace SPDS.NET
{
    public enum XDataTypeEnum
    {
        None = 0,

        AxisLine = 1,

        AxisArc = 2,

        PositionalLeader = 3,

        MultiTextLeader = 4,

        ConstructionLine = 5,

        NodalLeader = 6,

        CrestedLeader = 7,

        ChainLeader = 8,

        NodalSecantLeader = 9,

        LevelMark = 10,

        LevelPlanMark = 11,

        NodeMark = 12,

        DipKey = 13,

        HoleFilling = 14,

        Section = 15,

        View = 16,

        ViewLabel = 17,

        BoundingForm = 18,

        Format = 19,

        BasicInscription = 20,

        RegisterTable = 21,

        TechnicalNotes = 22,

        WeldJoint = 23,

        WeldLeg = 24,

        WeldAssembly = 25,

        DeadJoint = 26,

        Breaking = 27,

        EndMarker = 28,

        AreaMark = 29,

        FragmentMark = 30,

        RevisionMark = 31,

        PositionalMark = 32,

        /// <summary>
        /// The two grid kinds take 33 and 34 here, while EntityTypeEnum gives them 36 and 37, so
        /// only their names line up across the two types.
        /// </summary>
        AxisLineGrid = 33,

        AxisArcGrid = 34,

        AllocationRange = 35,
    }
}
