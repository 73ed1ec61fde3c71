/*
 * Pairs a selection mode with an object-type descriptor and collects the matching drawing
 * entities. GetEnts picks a DXF entity-type filter from the descriptor's Type and runs
 * Editor.SelectAll over the whole drawing. It then opens each hit for reading through the caller's
 * transaction and keeps only those that SupportClass.IsEntityTableObject accepts. The returned
 * entities come from that transaction, so the caller has to use them before committing or
 * disposing it. ToString labels the pairing with the object's name and the localized All text.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    internal class SelectedObjectClass
    {
        /// <summary>
        /// Defaults to an empty descriptor so Object is never null after the parameterless
        /// constructor, though its Name and Props are then null and its Type is the enum default.
        /// </summary>
        private BaseObjectClass p_obj = new BaseObjectClass();

        public SelectedObjectClass()
        {

        }

        /// <summary>
        /// Stores the given descriptor reference itself, so later changes to _obj are visible
        /// through Object.
        /// </summary>
        public SelectedObjectClass(SelectionEnum _sels, BaseObjectClass _obj)
        {
            this.SelectionType = _sels;
            p_obj = _obj;
        }

        public SelectionEnum SelectionType { get; set; }

        public BaseObjectClass Object { get { return p_obj; } }

        /// <summary>
        /// Returns a new list on every call; it is empty when the type has no filter, when the
        /// selection fails or when it finds nothing, and only SelectionEnum.All adds entities.
        /// </summary>
        public List<Entity> GetEnts(Transaction _trans, Editor _ed)
        {
            var _col = new List<Entity>();

            // Both filters match on the DXF start code, the entity type name: lightweight
            // polylines for most object types and circles for HoleFilling and PositionalMark.
            var _typed_value_leader = new TypedValue((int)DxfCode.Start, "LWPOLYLINE");
            var _typed_value_hole = new TypedValue((int)DxfCode.Start, "CIRCLE");

            // Stays null for any type value not listed below, which makes the method return an
            // empty list before it touches the editor.
            SelectionFilter _sfilter = null;
            switch (this.Object.Type)
            {
                case Tables.ObjectTypeEnum.AllocationRange:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.AreaMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.BasicInscription:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.BoundingForm:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.Breaking:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.ChainLeader:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.CrestedLeader:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.DeadJoin:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.DipMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.EndMarker:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.Format:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.FragmentMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                // HoleFilling and PositionalMark are the only types here that search for circles
                // rather than polylines.
                case Tables.ObjectTypeEnum.HoleFilling:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_hole });
                    break;
                case Tables.ObjectTypeEnum.LevelMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.LevelMarkOnPlan:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.LineConstructionMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.MultiTextLeader:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.NodalLeader:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.NodalSecantLeader:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.NodeMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.PositionalLeader:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.PositionalMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_hole });
                    break;
                case Tables.ObjectTypeEnum.RevisionMark:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.Section:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.SeparateAxis:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.View:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.ViewLabel:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.WeldAssembly:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.WeldJoint:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
                case Tables.ObjectTypeEnum.WeldLeg:
                    _sfilter = new SelectionFilter(new TypedValue[] { _typed_value_leader });
                    break;
            }

            if (_sfilter == null)
            {
                return new List<Entity>();
            }

            // SelectAll scans the entire drawing without prompting the user, and any non-OK status
            // yields an empty list.
            var _sr = _ed.SelectAll(_sfilter);
            if (_sr.Status != PromptStatus.OK)
            {
                return new List<Entity>();
            }

            // The IDs are copied into an array so the selection set can be disposed once they have
            // been read.
            var _ids = _sr.Value.GetObjectIds();
            if (_ids == null || _ids.Length == 0)
            {
                _sr.Value?.Dispose();
                return new List<Entity>();
            }

            foreach (var _id in _ids)
            {
                switch (this.SelectionType)
                {
                    case SelectionEnum.All:
                        // Opened read-only with openErased false and forceOpenOnLockedLayer true,
                        // so entities on locked layers are still read; the DXF filter limits hits
                        // to polylines or circles, so the cast to Entity holds.
                        var ent = (Entity)_trans.GetObject(_id, OpenMode.ForRead, false, true);
                        // Every polyline or circle in the drawing passes the DXF filter, so this
                        // check narrows the hits to those that SupportClass.IsEntityTableObject
                        // accepts for this object's type.
                        if (SupportClass.IsEntityTableObject(ent, (ObjectTypeEnum)this.Object.Type) == true)
                        {
                            _col.Add(ent);
                        }
                        break;
                    case SelectionEnum.Select:
                        break;
                }
            }

            // Releases the selection set after all IDs are processed; the entities themselves stay
            // open in _trans.
            _sr.Value?.Dispose();
            return _col;
        }

        /// <summary>
        /// For All the label reads the object name, a colon and then the localized All text; any
        /// other selection type falls back to object.ToString, which gives the class's full type
        /// name.
        /// </summary>
        public override string ToString()
        {
            switch (this.SelectionType)
            {
                case SelectionEnum.All:
                    return this.Object.Name + ": " + MainClass.lang.TableCreator.All;
            }

            return base.ToString();
        }
    }
}
