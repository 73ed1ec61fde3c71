/*
 * Bundles the plug-in's per-topic text tables behind one object, so callers reach any label
 * through a single instance, such as lang.Props or lang.Errors. The constructor takes one
 * LanguageEnum and passes it unchanged to every sub-table it builds, and each sub-table picks its
 * strings from that value. All tables are built eagerly in the constructor and are then only read
 * through get-only properties, so the object does not change after construction. Two extra
 * properties are second names that return a table that already exists rather than building a new
 * one.
 */
namespace SPDS.NET.Language
{
    /// <summary>
    /// All text tables of the plug-in in one language (MainClass.lang). Every table is built with
    /// the same LanguageEnum, so one instance never mixes languages; build a new instance to switch.
    /// Without an argument the language is RUS, the default of LanguageEnum.
    /// </summary>
    public class LanguageClass : AbstractLanguage.IAbstractLanguage
    {
        /// <summary>
        /// Builds 40 sub-tables one after another, each from the same _li, and records the Language
        /// value as well. Every call to this constructor builds all of them again. If any sub-table
        /// constructor throws, construction stops and no instance is returned.
        /// </summary>
        public LanguageClass(LanguageEnum _li = LanguageEnum.RUS)
        {
            // Kept so callers can ask which language an instance was built for without looking
            // inside any sub-table.
            Language = _li;
            // Props holds the shared property labels. Its constructor only turns _li into an
            // integer index. An enum value outside the range its lists cover does not fail here;
            // it fails when a label is first read.
            Props = new LanguagePropClass(_li);
            Common = new LanguageCommonClass(_li);
            Styles = new LanguageStylesClass(_li);
            Axis = new LanguageAxisClass(_li);
            AreaMarker = new LanguageAreaMarkerClass(_li);
            EndMark = new LanguageEndMarkerClass(_li);
            WeldAssembly = new LanguageWeldAssemblyClass(_li);
            WeldJoint = new LanguageWeldJointClass(_li);
            WeldLeg = new LanguageWeldLegClass(_li);
            DeadJoint = new LanguageDeadJointClass(_li);
            PosLeader = new LanguagePositionalLeaderClass(_li);
            CrestedLeader = new LanguageCrestedLeaderClass(_li);
            ChainLeader = new LanguageChainLeaderClass(_li);
            NodalLeader = new LanguageNodalLeaderClass(_li);
            NodalSecantLeader = new LanguageNodalSecantLeaderClass(_li);
            MultiTextLeader = new LanguageMultiTextLeaderClass(_li);
            BoundingForm = new LanguageBoundingFormClass(_li);
            Break = new LanguageBreakClass(_li);
            PositionalMark = new LanguagePositionalMarkClass(_li);
            DipKey = new LanguageDipKeyClass(_li);
            HoleFilling = new LanguageHoleFillingClass(_li);
            TableCreator = new LanguageTableCreatorClass(_li);
            TableSave = new LanguageTableSaveClass(_li);
            TechnicalSpec = new LanguageTechnicalSpec(_li);
            LevelMark = new LanguageLevelMarkClass(_li);
            LevelPlanMark = new LanguageLevelPlanMarkClass(_li);
            Format = new LanguageFormatClass(_li);
            BasicInscription = new LanguageBasicInscriptionClass(_li);
            FindForm = new LanguageFindFormClass(_li);
            SelectForm = new LanguageSelectFormClass(_li);
            CLine = new LanguageConstructionLineMarkClass(_li);
            Fragment = new LanguageFragmentMarkClass(_li);
            AllocationRange = new LanguageAllocationRangeClass(_li);
            RevisionMark = new LanguageRevisionMarkClass(_li);
            View = new LanguageViewClass(_li);
            Forms = new LanguageFormsClass(_li);
            Section = new LanguageSectionClass(_li);
            NodeMark = new LanguageNodeMarkClass(_li);
            Errors = new LanguageErrorsClass(_li);
            Fields = new LanguageFieldClass(_li);
        }

        /// <summary>
        /// None of these properties has a setter, so the references are fixed for the life of the
        /// instance. Code that keeps a sub-table it got earlier keeps that table's language, even
        /// after the caller moves on to a different LanguageClass instance.
        /// </summary>
        public LanguageEnum Language { get; }
        public LanguagePropClass Props { get; }
        public LanguageCommonClass Common { get; }
        public LanguageStylesClass Styles { get; }
        public LanguageAxisClass Axis { get; }
        public LanguageAreaMarkerClass AreaMarker { get; }
        public LanguageEndMarkerClass EndMark { get; }
        public LanguageWeldAssemblyClass WeldAssembly { get; }
        public LanguageWeldJointClass WeldJoint { get; }
        public LanguageWeldLegClass WeldLeg { get; }
        public LanguageDeadJointClass DeadJoint { get; }
        public LanguagePositionalLeaderClass PosLeader { get; }
        /// <summary>Same table as PosLeader.</summary>
        public LanguagePositionalLeaderClass PositionalLeader => PosLeader;
        public LanguageCrestedLeaderClass CrestedLeader { get; }
        public LanguageChainLeaderClass ChainLeader { get; }
        public LanguageNodalLeaderClass NodalLeader { get; }
        public LanguageNodalSecantLeaderClass NodalSecantLeader { get; }
        public LanguageMultiTextLeaderClass MultiTextLeader { get; }
        /// <summary>Same table as MultiTextLeader.</summary>
        public LanguageMultiTextLeaderClass MTextLeader => MultiTextLeader;
        public LanguageBoundingFormClass BoundingForm { get; }
        public LanguageBreakClass Break { get; }
        public LanguagePositionalMarkClass PositionalMark { get; }
        public LanguageDipKeyClass DipKey { get; }
        public LanguageHoleFillingClass HoleFilling { get; }
        public LanguageTableCreatorClass TableCreator { get; }
        /// <summary>
        /// Unlike the tables around them, these two are internal, so only code inside this assembly
        /// can reach them through this class.
        /// </summary>
        internal LanguageTableSaveClass TableSave { get; }
        internal LanguageTechnicalSpec TechnicalSpec { get; }
        public LanguageLevelMarkClass LevelMark { get; }
        public LanguageLevelPlanMarkClass LevelPlanMark { get; }
        public LanguageFormatClass Format { get; }
        public LanguageBasicInscriptionClass BasicInscription { get; }
        public LanguageFindFormClass FindForm { get; }
        public LanguageSelectFormClass SelectForm { get; }
        public LanguageConstructionLineMarkClass CLine { get; }
        public LanguageFragmentMarkClass Fragment { get; }
        public LanguageAllocationRangeClass AllocationRange { get; }
        public LanguageRevisionMarkClass RevisionMark { get; }
        public LanguageViewClass View { get; }
        public LanguageFormsClass Forms { get; }
        public LanguageSectionClass Section { get; }
        public LanguageNodeMarkClass NodeMark { get; }
        public LanguageErrorsClass Errors { get; }
        public LanguageFieldClass Fields { get; }
    }
}
