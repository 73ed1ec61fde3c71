// Stand-in for the overruled entity operations of Autodesk.AutoCAD.DatabaseServices.Entity (transform, explode,
// grips, object snaps): each goes through the applicable overrules, then to the entity's own Sub* method.
using System;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Entity
    {
        public void TransformBy(Matrix3d transform) => Overrule.Dispatch<TransformOverrule, bool>(this, o => { o.TransformBy(this, transform); return true; }, () => { SubTransformBy(transform); return true; });
        public void Explode(DBObjectCollection entitySet) => Overrule.Dispatch<TransformOverrule, bool>(this, o => { o.Explode(this, entitySet); return true; }, () => { SubExplode(entitySet); return true; });
        public void GetGripPoints(GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
            => Overrule.Dispatch<GripOverrule, bool>(this, o => { o.GetGripPoints(this, grips, curViewUnitSize, gripSize, curViewDir, bitFlags); return true; },
                () => { SubGetGripPoints(grips, curViewUnitSize, gripSize, curViewDir, bitFlags); return true; });
        public void MoveGripPointsAt(GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
            => Overrule.Dispatch<GripOverrule, bool>(this, o => { o.MoveGripPointsAt(this, grips, offset, bitFlags); return true; }, () => { SubMoveGripPointsAt(grips, offset, bitFlags); return true; });
        public void GetObjectSnapPoints(ObjectSnapModes snapMode, IntPtr gsSelectionMark, Point3d pickPoint, Point3d lastPoint, Matrix3d viewTransform, Point3dCollection snapPoints, IntegerCollection geometryIds, Matrix3d insertionMat)
            => Overrule.Dispatch<OsnapOverrule, bool>(this, o => { o.GetObjectSnapPoints(this, snapMode, gsSelectionMark, pickPoint, lastPoint, viewTransform, snapPoints, geometryIds, insertionMat); return true; },
                () => { SubGetObjectSnapPoints(snapMode, gsSelectionMark, pickPoint, lastPoint, viewTransform, snapPoints, geometryIds, insertionMat); return true; });
        internal bool IsContentSnappable() => Overrule.Dispatch<OsnapOverrule, bool>(this, o => o.IsContentSnappable(this), SubIsContentSnappable);
        /// <summary>
        /// AutoCAD's default answers true for any entity; the Sub method here answers false for an
        /// entity with a null id, so such an entity is dragged itself.
        /// </summary>
        internal bool CloneMeForDragging() => Overrule.Dispatch<TransformOverrule, bool>(this, o => o.CloneMeForDragging(this), SubCloneMeForDragging);

        /// <summary>
        /// Empty in this base class, so an entity type that does not override it is left unmoved by
        /// TransformBy, unlike AutoCAD's own entities, which transform their geometry.
        /// </summary>
        protected internal virtual void SubTransformBy(Matrix3d m) { }
        protected internal virtual void SubExplode(DBObjectCollection set) { }
        protected internal virtual void SubGetGripPoints(GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags) { }
        protected internal virtual void SubMoveGripPointsAt(GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags) { }
        protected internal virtual void SubGetObjectSnapPoints(ObjectSnapModes snapMode, IntPtr gsSelectionMark, Point3d pickPoint, Point3d lastPoint, Matrix3d viewTransform, Point3dCollection snapPoints, IntegerCollection geometryIds, Matrix3d insertionMat) { }
        /// <summary>Only a block reference has content (its block's entities) to snap to.</summary>
        internal bool SubIsContentSnappable() => this is BlockReference;
        /// <summary>An entity is dragged as a clone unless it is not in a database yet (then it is dragged itself).</summary>
        internal bool SubCloneMeForDragging() => !ObjectId.IsNull;
    }
}
