/*
 * Builds a catalog of 29 object-type descriptors, one subclass instance for each
 * Tables.ObjectTypeEnum member it covers, each named with a string from MainClass.lang.Styles.
 * Objects exposes that catalog, and the two GetObject overloads find a descriptor in it by numeric
 * ID or by display name.
 */
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET.Entities
{
    internal class TableCreatorDataClass
    {
        /// <summary>
        /// Filled once in the constructor; Objects hands out this same list, so callers that add or
        /// remove items change the catalog for every later lookup.
        /// </summary>
        private List<BaseObjectClass> p_objects;

        public TableCreatorDataClass()
        {
            // Names are read from MainClass.lang.Styles here, so a language change after
            // construction does not rename these entries. List order is the order callers
            // enumerate, and it decides which entry wins when two share an ID or a name. The
            // Styles strings match those the description attribute maps for the same enum members,
            // for example AxisStyle for SeparateAxis.
            p_objects = new List<BaseObjectClass> {
                new ObjectsNS.AllocationRangeObjectClass(Tables.ObjectTypeEnum.AllocationRange, MainClass.lang.Styles.AllocationRange),
                new ObjectsNS.AreaMarkObjectClass(Tables.ObjectTypeEnum.AreaMark, MainClass.lang.Styles.AreaMark),
                new ObjectsNS.AxisObjectClass(Tables.ObjectTypeEnum.SeparateAxis, MainClass.lang.Styles.AxisStyle),
                new ObjectsNS.BoundingFormObjectClass(Tables.ObjectTypeEnum.BoundingForm, MainClass.lang.Styles.BoundingForm),
                new ObjectsNS.BreakObjectClass(Tables.ObjectTypeEnum.Breaking, MainClass.lang.Styles.Breaking),
                new ObjectsNS.ChainLeaderObjectClass(Tables.ObjectTypeEnum.ChainLeader, MainClass.lang.Styles.ChainLeader),
                new ObjectsNS.ConstructionMarkLineObjectClass(Tables.ObjectTypeEnum.LineConstructionMark, MainClass.lang.Styles.ConstructionLineMark),
                new ObjectsNS.CrestedLeaderObjectClass(Tables.ObjectTypeEnum.CrestedLeader, MainClass.lang.Styles.CrestedLeader),
                new ObjectsNS.DeadJointObjectClass(Tables.ObjectTypeEnum.DeadJoin, MainClass.lang.Styles.DeadJoin),
                new ObjectsNS.DipKeyObjectClass(Tables.ObjectTypeEnum.DipMark, MainClass.lang.Styles.DipKey),
                new ObjectsNS.EndMarkerObjectClass(Tables.ObjectTypeEnum.EndMarker, MainClass.lang.Styles.EndMarker),
                new ObjectsNS.FormatObjectClass(Tables.ObjectTypeEnum.Format, MainClass.lang.Styles.Format),
                new ObjectsNS.FragmentMarkObjectClass(Tables.ObjectTypeEnum.FragmentMark, MainClass.lang.Styles.FragmentMark),
                new ObjectsNS.HoleFillingObjectClass(Tables.ObjectTypeEnum.HoleFilling, MainClass.lang.Styles.HoleFilling),
                new ObjectsNS.LevelMarkObjectClass(Tables.ObjectTypeEnum.LevelMark, MainClass.lang.Styles.LevelMark),
                new ObjectsNS.LevelPlanMarkObjectClass(Tables.ObjectTypeEnum.LevelMarkOnPlan, MainClass.lang.Styles.LevelPlanMark),
                new ObjectsNS.MultiTextLeaderObjectClass(Tables.ObjectTypeEnum.MultiTextLeader, MainClass.lang.Styles.MTextLeader),
                new ObjectsNS.NodalLeaderObjectClass(Tables.ObjectTypeEnum.NodalLeader, MainClass.lang.Styles.NodalLeader),
                new ObjectsNS.NodalSecantLeaderObjectClass(Tables.ObjectTypeEnum.NodalSecantLeader, MainClass.lang.Styles.NodalSecantLeader),
                new ObjectsNS.NodeMarkObjectClass(Tables.ObjectTypeEnum.NodeMark, MainClass.lang.Styles.NodeMark),
                new ObjectsNS.PositionalLeaderObjectClass(Tables.ObjectTypeEnum.PositionalLeader, MainClass.lang.Styles.PositionalLeader),
                new ObjectsNS.PositionalMarkObjectClass(Tables.ObjectTypeEnum.PositionalMark, MainClass.lang.Styles.PositionalMark),
                new ObjectsNS.RevisionMarkObjectClass(Tables.ObjectTypeEnum.RevisionMark, MainClass.lang.Styles.RevisionMark),
                new ObjectsNS.SectionObjectClass(Tables.ObjectTypeEnum.Section, MainClass.lang.Styles.Section),
                new ObjectsNS.ViewObjectClass(Tables.ObjectTypeEnum.View, MainClass.lang.Styles.View),
                new ObjectsNS.ViewLabelObjectClass(Tables.ObjectTypeEnum.ViewLabel, MainClass.lang.Styles.ViewLabel),
                new ObjectsNS.WeldAssemblyObjectClass(Tables.ObjectTypeEnum.WeldAssembly, MainClass.lang.Styles.WeldAssembly),
                new ObjectsNS.WeldJointObjectClass(Tables.ObjectTypeEnum.WeldJoint, MainClass.lang.Styles.WeldJoint),
                new ObjectsNS.WeldLegObjectClass(Tables.ObjectTypeEnum.WeldLeg, MainClass.lang.Styles.WeldLeg)
            };
        }

        public List<BaseObjectClass> Objects { get { return p_objects; } }

        /// <summary>
        /// Compares against each descriptor's ID, which the two-argument BaseObjectClass
        /// constructor sets to the enum member's numeric value, and returns the first match or
        /// null.
        /// </summary>
        public BaseObjectClass GetObject(int _id)
        {
            return (from o in Objects where o.ID == _id select o).FirstOrDefault();
        }

        /// <summary>
        /// Matches the localized display name exactly and case-sensitively, so a name from another
        /// language or with different casing returns null.
        /// </summary>
        public BaseObjectClass GetObject(string _name)
        {
            return (from o in Objects where o.Name == _name select o).FirstOrDefault();
        }
    }
}
