/*
 * Gives each kind of drawing object a fixed integer, grouped by the section comments, with two
 * host classes at 100 and 101. The values are explicit, so a member's number, not its position in
 * the list, decides which kind an integer stands for.
 */
namespace SPDS.NET
{
    public enum EntityTypeEnum
    {
        None = 0,

        // Оси

        AxisLine = 1,

        AxisArc = 2,

        // Выноски

        PositionalLeader = 3,

        MultiTextLeader = 4,

        ConstructionMarkLine = 5,

        NodalLeader = 6,

        CrestedLeader = 7,

        ChainLeader = 8,

        NodalSecantLeader = 9,

        // ОбМ

        LevelMark = 10,

        LevelPlanMark = 11,

        NodeMark = 12,

        DipKey = 13,

        HoleFilling = 14,

        // Вид с разрезом

        Section = 15,

        View = 16,

        ViewLabel = 17,

        // Обрамляющая форма

        BoundingForm = 18,

        // Формат

        Format = 19,

        BasicNotes = 20,

        RegisterTable = 21,

        TechnicalNotes = 22,

        // Сварка

        WeldJoint = 23,

        WeldLeg = 24,

        WeldAssembly = 25,

        // Мёртвые стыки

        DeadJoint = 26,

        // Обрыв

        Breaking = 27,

        // Концевой маркер

        EndMarker = 28,

        // Отметка площади

        AreaMark = 29,

        // Маркер фрагмента

        FragmentMark = 30,

        RevisionMark = 31,

        PositionalMark = 32,

        /// <summary>
        /// No member takes 33 or 34, and the grid kinds follow at 36 and 37. XDataTypeEnum places
        /// AxisLineGrid and AxisArcGrid at 33 and 34, so a numeric cast between the two types does
        /// not carry the grid kinds across.
        /// </summary>
        AllocationRange = 35,

        AxisLineGrid = 36,

        AxisArcGrid = 37,

        // Классы AutoCAD, несущие объекты (Props.EntityClass2Str)

        AcDbPolyline = 100,

        AcDbCircle = 101
    }
}
