/*
 * Keeps every style in one flat list, where a style is told apart by its entity type plus its ID,
 * and keeps a dictionary that holds one default style per entity type. Most lookups that take an
 * entity type first fold AxisArc into AxisLine, so arc axes share the line axis styles and their
 * default. The typed getters filter the list by StyleType and cast each match to its class.
 * CheckName, GetFreeName and GetNextId give a new style an unused name and ID before AddOrUpdate
 * stores it. GetStyle falls back to the default for the type when no stored style has the
 * requested ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SPDS.NET.Styles
{
    public sealed class StyleCollectionClass
    {
        /// <summary>
        /// Stores the style as the default for its own StyleType and replaces any earlier default
        /// of that type. The key is used as it stands, without the AxisArc-to-AxisLine folding that
        /// the lookups below apply.
        /// </summary>
        public void SetDefault(BaseStyleClass bs)
        {
            Defs[bs.StyleType] = bs;
        }

        /// <summary>
        /// True when a default exists for the type; an AxisArc query is checked under AxisLine.
        /// </summary>
        public bool HasDefault(EntityTypeEnum type)
        {
            return Defs.ContainsKey(type == EntityTypeEnum.AxisArc ? EntityTypeEnum.AxisLine : type);
        }

        public bool IsEmpty => Defs.Count == 0;

        /// <summary>
        /// Compares the style with the default stored under its own StyleType, using
        /// BaseStyleClass.Equals. Returns false when that type has no default.
        /// </summary>
        public bool IsDefault(BaseStyleClass style)
        {
            return Defs.TryGetValue(style.StyleType, out BaseStyleClass defStyle) && defStyle.Equals(style);
        }

        public BaseStyleClass GetDefaultStyle(EntityTypeEnum type)
        {
            // TryGetValue returns null, not an exception, when no default is stored, for example
            // when Defs is empty.
            EntityTypeEnum styleType = type == EntityTypeEnum.AxisArc ? EntityTypeEnum.AxisLine : type;
            return !Defs.TryGetValue(styleType, out BaseStyleClass res) ? null : res;
        }

        /// <summary>
        /// Precondition: a default must exist for the type (see HasDefault). Otherwise
        /// GetDefaultStyle returns null and reading ID from it throws NullReferenceException.
        /// </summary>
        public long GetDefaultStyleId(EntityTypeEnum type)
        {
            return GetDefaultStyle(type).ID;
        }

        /// <summary>
        /// Returns the first stored style with the folded type and the given ID. When none matches
        /// it returns that type's default, and the dictionary indexer throws KeyNotFoundException
        /// if the default is missing too. Example: asking for AxisArc with an unknown ID yields the
        /// AxisLine default.
        /// </summary>
        public BaseStyleClass GetStyle(EntityTypeEnum type, long id)
        {
            EntityTypeEnum targetType = type == EntityTypeEnum.AxisArc ? EntityTypeEnum.AxisLine : type;
            BaseStyleClass res = Items.FirstOrDefault(s => s.StyleType == targetType && s.ID == id);
            return res ?? Defs[targetType];
        }

        public List<string> GetStyleNames(EntityTypeEnum type)
        {
            EntityTypeEnum targetType = type == EntityTypeEnum.AxisArc ? EntityTypeEnum.AxisLine : type;
            // The names come from the collection returned by MainClass.GetStylesByDoc(null), not
            // from this instance's Items. They are filtered by the folded type and kept in list
            // order.
            return MainClass.GetStylesByDoc(null).Items.Where(b => b.StyleType == targetType).Select(b => b.Name).ToList();
        }

        public List<AxisStyleClass> GetAxisStyles()
        {
            // Every typed getter filters Items by one StyleType and casts with Cast<T>. Each
            // stored style must therefore be an instance of the class that matches its StyleType,
            // or ToList throws InvalidCastException. Each call returns a new list, so adding to it
            // leaves Items unchanged.
            return Items.Where(style => style.StyleType == EntityTypeEnum.AxisLine).Cast<AxisStyleClass>().ToList();
        }

        public List<AxisLineGridStyleClass> GetAxisLineGridStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.AxisLineGrid).Cast<AxisLineGridStyleClass>().ToList();
        }

        public List<AxisArcGridStyleClass> GetAxisArcGridStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.AxisArcGrid).Cast<AxisArcGridStyleClass>().ToList();
        }

        public List<PositionalLeaderStyleClass> GetPosLeadStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.PositionalLeader).Cast<PositionalLeaderStyleClass>().ToList();
        }

        public List<MultiTextLeaderStyleClass> GetMTextLeadStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.MultiTextLeader).Cast<MultiTextLeaderStyleClass>().ToList();
        }

        public List<ConstructionLineMarkStyleClass> GetCLineMarkStyles()
        {
            // Styles stored under ConstructionMarkLine are expected to be
            // ConstructionLineMarkStyleClass instances.
            return Items.Where(style => style.StyleType == EntityTypeEnum.ConstructionMarkLine).Cast<ConstructionLineMarkStyleClass>().ToList();
        }

        public List<NodalLeaderStyleClass> GetNodalLeaderStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.NodalLeader).Cast<NodalLeaderStyleClass>().ToList();
        }

        public List<CrestedLeaderStyleClass> GetCrestedLeaderStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.CrestedLeader).Cast<CrestedLeaderStyleClass>().ToList();
        }

        public List<ChainLeaderStyleClass> GetChainLeaderStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.ChainLeader).Cast<ChainLeaderStyleClass>().ToList();
        }

        public List<NodalSecantLeaderStyleClass> GetNodalSecantLeaderStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.NodalSecantLeader).Cast<NodalSecantLeaderStyleClass>().ToList();
        }

        public List<LevelPlanMarkStyleClass> GetLevelPlanMarkStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.LevelPlanMark).Cast<LevelPlanMarkStyleClass>().ToList();
        }

        public List<LevelMarkStyleClass> GetLevelMarkStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.LevelMark).Cast<LevelMarkStyleClass>().ToList();
        }

        public List<NodeMarkStyleClass> GetNodeMarkStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.NodeMark).Cast<NodeMarkStyleClass>().ToList();
        }

        public List<DipKeyStyleClass> GetDipKeyStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.DipKey).Cast<DipKeyStyleClass>().ToList();
        }

        public List<HoleFillingStyleClass> GetHoleFillingStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.HoleFilling).Cast<HoleFillingStyleClass>().ToList();
        }

        public List<SectionStyleClass> GetSectionStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.Section).Cast<SectionStyleClass>().ToList();
        }

        public List<ViewStyleClass> GetViewStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.View).Cast<ViewStyleClass>().ToList();
        }

        public List<ViewLabelStyleClass> GetViewLabelStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.ViewLabel).Cast<ViewLabelStyleClass>().ToList();
        }

        public List<BoundingFormStyleClass> GetBoundingFormStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.BoundingForm).Cast<BoundingFormStyleClass>().ToList();
        }

        public List<FormatStyleClass> GetFormatStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.Format).Cast<FormatStyleClass>().ToList();
        }

        public List<BasicInscriptionStyleClass> GetBasicInscriptionStyles()
        {
            // Styles stored under BasicNotes are returned as BasicInscriptionStyleClass.
            return Items.Where(style => style.StyleType == EntityTypeEnum.BasicNotes).Cast<BasicInscriptionStyleClass>().ToList();
        }

        public List<TechnicalNotesStyleClass> GetTechnicalNotesStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.TechnicalNotes).Cast<TechnicalNotesStyleClass>().ToList();
        }

        public List<WeldJointStyleClass> GetWeldJointStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.WeldJoint).Cast<WeldJointStyleClass>().ToList();
        }

        public List<WeldLegStyleClass> GetWeldLegStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.WeldLeg).Cast<WeldLegStyleClass>().ToList();
        }

        public List<WeldAssemblyStyleClass> GetWeldAssemblyStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.WeldAssembly).Cast<WeldAssemblyStyleClass>().ToList();
        }

        public List<DeadJointStyleClass> GetDeadJointStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.DeadJoint).Cast<DeadJointStyleClass>().ToList();
        }

        public List<BreakStyleClass> GetBreakStyles()
        {
            // Styles stored under Breaking are returned as BreakStyleClass.
            return Items.Where(style => style.StyleType == EntityTypeEnum.Breaking).Cast<BreakStyleClass>().ToList();
        }

        public List<FragmentMarkStyleClass> GetFragmentStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.FragmentMark).Cast<FragmentMarkStyleClass>().ToList();
        }

        public List<AreaMarkerStyleClass> GetAreaMarkerStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.AreaMark).Cast<AreaMarkerStyleClass>().ToList();
        }

        public List<PositionalMarkStyleClass> GetPositionalMarkStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.PositionalMark).Cast<PositionalMarkStyleClass>().ToList();
        }

        public List<AllocationRangeStyleClass> GetAllocationRangeStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.AllocationRange).Cast<AllocationRangeStyleClass>().ToList();
        }

        public List<RevisionMarkStyleClass> GetRevisionMarkStyles()
        {
            return Items.Where(style => style.StyleType == EntityTypeEnum.RevisionMark).Cast<RevisionMarkStyleClass>().ToList();
        }

        public List<EndMarkerStyleClass> GetEndMarkerStyles()
        {
            // The last typed getter follows the same filter-then-cast rule as the ones above.
            return Items.Where(style => style.StyleType == EntityTypeEnum.EndMarker).Cast<EndMarkerStyleClass>().ToList();
        }

        /// <summary>
        /// Holds the styles of all entity types in one list. For styles added through AddOrUpdate,
        /// the pair of StyleType and ID stays unique.
        /// </summary>
        public List<BaseStyleClass> Items { get; set; } = new List<BaseStyleClass>();

        /// <summary>
        /// Holds at most one default per entity type, because the type is the key. Both properties
        /// have public setters, so a caller can replace either container as a whole.
        /// </summary>
        public Dictionary<EntityTypeEnum, BaseStyleClass> Defs { get; set; } = new Dictionary<EntityTypeEnum, BaseStyleClass>();

        public bool CheckName(EntityTypeEnum type, string name)
        {
            EntityTypeEnum targetType = type == EntityTypeEnum.AxisArc ? EntityTypeEnum.AxisLine : type;
            // Matches names case-insensitively with an ordinal compare, and only among styles of
            // the folded type. So "Main" clashes with "MAIN", but the same name under another type
            // does not.
            return Items.Where(i => i.StyleType == targetType).Any(i => string.Compare(i.Name, name, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Appends " 1", " 2" and so on to the original name until CheckName finds no clash.
        /// Example: with "Axis" and "Axis 1" taken, it tries "Axis", then "Axis 1", and returns
        /// "Axis 2". Suffixes are never stacked.
        /// </summary>
        public string GetFreeName(EntityTypeEnum type, string name)
        {
            int j = 1;
            string res = name;
            while (CheckName(type, res))
            {
                res = name + " " + j.ToString();
                ++j;
            }
            return res;
        }

        public long GetNextId()
        {
            // Seeds the ID from the current time as a Windows file time, counted in 100-nanosecond
            // ticks since 1601 in UTC.
            long res = DateTime.Now.ToFileTimeUtc();
            // An empty list has no Max, and Max would throw on it, so the timestamp is returned
            // directly.
            if (Items.Count <= 0)
            {
                return res;
            }
            long n = Items.Max(i => i.ID);
            // Raises the ID past the largest ID across all types. Example: if the time gives 500
            // and the largest ID is 700, the result is 701; if the time gives 900, the result is
            // 900.
            return res <= n ? n + 1 : res;
        }

        public void AddOrUpdate(BaseStyleClass style)
        {
            // The identity key is StyleType plus ID. A match is replaced in place and keeps its
            // list position; otherwise the style is appended.
            int index = Items.FindIndex(i => i.StyleType == style.StyleType && i.ID == style.ID);
            if (index == -1)
            {
                Items.Add(style);
            }
            else
            {
                Items[index] = style;
            }
        }

        public void DeleteStyle(BaseStyleClass style)
        {
            // Removes every entry with the same StyleType and ID, not only the first. Defs is left
            // as it is, so a deleted default style still stays in Defs.
            Items.RemoveAll(i => i.StyleType == style.StyleType && i.ID == style.ID);
        }
    }
}
