/*
 * Resolves a resource key to localized style text when the attribute is constructed and passes it
 * to DescriptionAttribute, so Description returns text from MainClass.lang.Styles as it stood at
 * that moment.
 */
using System.ComponentModel;

namespace SPDS.NET.Entities
{
    internal class ObjectTypeEnumDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Attribute constructors run when reflection reads the attribute, so the lookup uses
        /// whatever language MainClass.lang holds at that time, not at compile time.
        /// </summary>
        public ObjectTypeEnumDescriptionAttribute(string resourceId) : base(GetMessageFromResource(resourceId)) { }

        private static string GetMessageFromResource(string resourceId)
        {
            var _styles = MainClass.lang.Styles;

            // Keys are matched exactly and case-sensitively, and several differ from the Styles
            // property they map to, for example BasicNotes to BasicInscription and LevelMarkOnPlan
            // to LevelPlanMark, so each new key has to be paired with its property by hand.
            switch (resourceId)
            {
                case "AllocationRange": return _styles.AllocationRange;
                case "AreaMark": return _styles.AreaMark;
                case "BasicNotes": return _styles.BasicInscription;
                case "BoundingForm": return _styles.BoundingForm;
                case "Breaking": return _styles.Breaking;
                case "ChainLeader": return _styles.ChainLeader;
                case "CrestedLeader": return _styles.CrestedLeader;
                case "DeadJoint": return _styles.DeadJoin;
                case "DipMark": return _styles.DipKey;
                case "EndMarker": return _styles.EndMarker;
                case "Format": return _styles.Format;
                case "FragmentMark": return _styles.FragmentMark;
                case "HoleFilling": return _styles.HoleFilling;
                case "LevelMark": return _styles.LevelMark;
                case "LevelMarkOnPlan": return _styles.LevelPlanMark;
                case "LineConstructionMark": return _styles.ConstructionLineMark;
                case "MultiTextLeader": return _styles.MTextLeader;
                case "NodalLeader": return _styles.NodalLeader;
                case "NodalSecantLeader": return _styles.NodalSecantLeader;
                case "NodeMark": return _styles.NodeMark;
                case "OrthogonalGridPlan": return _styles.GridPlanOrtho;
                case "PolarGridPlan": return _styles.GridPlanPolar;
                case "PositionalLeader": return _styles.PositionalLeader;
                case "PositionalMark": return _styles.PositionalMark;
                case "RegisterTable": return _styles.RegisterTable;
                case "RevisionMark": return _styles.RevisionMark;
                case "Section": return _styles.Section;
                case "SeparateAxis": return _styles.AxisStyle;
                case "TechnicalNotes": return _styles.TechnicalNotes;
                case "View": return _styles.View;
                case "ViewLabel": return _styles.ViewLabel;
                case "WeldAssembly": return _styles.WeldAssembly;
                case "WeldJoint": return _styles.WeldJoint;
                case "WeldLeg": return _styles.WeldLeg;
                // An unknown key is returned unchanged as the description, so a missing mapping
                // shows the raw key instead of throwing; a null key also ends up here.
                default: return resourceId;
            }
        }
    }
}
