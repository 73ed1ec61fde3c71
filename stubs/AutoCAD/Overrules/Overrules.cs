// Stand-in for the DatabaseServices overrules (grip, transform, osnap, object) with their grip data, flags and snap modes.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    [Flags] public enum GetGripPointsFlags { None = 0, GripPointsOnly = 1, CheckAffectedGrips = 2 }
    [Flags] public enum MoveGripPointsFlags { None = 0, Polar = 1, Osnapped = 2 }
    [Flags] public enum ObjectSnapModes { ModeEnd = 1, ModeMid = 2, ModeCen = 4, ModeCenter = ModeCen, ModeNode = 8, ModeQuad = 16, ModeIns = 64, ModePerpendicular = 128, ModeTangent = 256, ModeNear = 512 }

    public class CustomObjectSnapMode : RXObject
    {
        /// <summary>Size of the snap glyph in pixels (the stand-in's AutoSnap marker size setting).</summary>
        public static int GlyphSize { get; internal set; } = 5;
    }

    public class GripData : RXObject
    {
        public enum ReturnValue { Ok, OK = Ok, Failure, NoRedrawGrip, GripHotToWarm, GetNewGripPoints, Cancel, DefaultProcessing, GetNewPosition, GoReturn, GotoDialog,
            GripHotOK, GripHotToNormal, GripModified, NoChange, NoUpdate, NotApplicable, OpenContextMenu, ReDraw, RetCancel, Retain, Retry, Selected, Unused }
        public enum DrawType { WarmGrip, HoverGrip, HotGrip, DragImageGrip }
        [Flags] public enum Context { None = 0, SharedGrip = 1, MultipleHotGrips = 2 }

        public virtual Point3d GripPoint { get; set; }
        /// <summary>Default grip image: a square of gripSizeInPixels around the grip point.</summary>
        public virtual bool ViewportDraw(GraphicsInterface.ViewportDraw worldDraw, ObjectId entityId, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
            => Box(worldDraw.Geometry, imageGripPoint ?? GripPoint, gripSizeInPixels / worldDraw.Viewport.GetNumPixelsInUnitSquare(imageGripPoint ?? GripPoint).X);
        public virtual bool WorldDraw(GraphicsInterface.WorldDraw worldDraw, ObjectId entityId, DrawType type, Point3d? imageGripPoint, double dGripSize)
            => Box(worldDraw.Geometry, imageGripPoint ?? GripPoint, dGripSize);
        /// <summary>Called when the grip is clicked; the default asks for the ordinary stretch.</summary>
        public virtual ReturnValue OnHotGrip(ObjectId entityId, Context contextFlags) => ReturnValue.DefaultProcessing;
        private static bool Box(GraphicsInterface.Geometry g, Point3d p, double size)
        {
            double h = size / 2;
            return g.Polygon(new Point3dCollection { new Point3d(p.X - h, p.Y - h, p.Z), new Point3d(p.X + h, p.Y - h, p.Z), new Point3d(p.X + h, p.Y + h, p.Z), new Point3d(p.X - h, p.Y + h, p.Z) });
        }
    }

    public class GripDataCollection : DisposableWrapper, IList<GripData>
    {
        private readonly List<GripData> items = new List<GripData>();
        public GripData this[int i] { get => items[i]; set => items[i] = value; }
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public void Add(GripData g) => items.Add(g);
        public void Insert(int i, GripData g) => items.Insert(i, g);
        public void RemoveAt(int i) => items.RemoveAt(i);
        public bool Remove(GripData g) => items.Remove(g);
        public void Clear() => items.Clear();
        public bool Contains(GripData g) => items.Contains(g);
        public int IndexOf(GripData g) => items.IndexOf(g);
        public void CopyTo(GripData[] a, int i) => items.CopyTo(a, i);
        public IEnumerator<GripData> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class GripOverrule : Overrule
    {
        public virtual void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
            => Next<GripOverrule, bool>(entity, o => { o.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags); return true; },
                () => { entity.SubGetGripPoints(grips, curViewUnitSize, gripSize, curViewDir, bitFlags); return true; });
        public virtual void MoveGripPointsAt(Entity entity, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
            => Next<GripOverrule, bool>(entity, o => { o.MoveGripPointsAt(entity, grips, offset, bitFlags); return true; },
                () => { entity.SubMoveGripPointsAt(grips, offset, bitFlags); return true; });
    }

    public class TransformOverrule : Overrule
    {
        public virtual void TransformBy(Entity entity, Matrix3d transform)
            => Next<TransformOverrule, bool>(entity, o => { o.TransformBy(entity, transform); return true; }, () => { entity.SubTransformBy(transform); return true; });
        public virtual void Explode(Entity entity, DBObjectCollection entitySet)
            => Next<TransformOverrule, bool>(entity, o => { o.Explode(entity, entitySet); return true; }, () => { entity.SubExplode(entitySet); return true; });
        public virtual bool CloneMeForDragging(Entity entity) => Next<TransformOverrule, bool>(entity, o => o.CloneMeForDragging(entity), entity.SubCloneMeForDragging);
    }

    public class OsnapOverrule : Overrule
    {
        public virtual void GetObjectSnapPoints(Entity entity, ObjectSnapModes snapMode, IntPtr gsSelectionMark, Point3d pickPoint, Point3d lastPoint, Matrix3d viewTransform, Point3dCollection snapPoints, IntegerCollection geometryIds, Matrix3d insertionMat)
            => Next<OsnapOverrule, bool>(entity, o => { o.GetObjectSnapPoints(entity, snapMode, gsSelectionMark, pickPoint, lastPoint, viewTransform, snapPoints, geometryIds, insertionMat); return true; },
                () => { entity.SubGetObjectSnapPoints(snapMode, gsSelectionMark, pickPoint, lastPoint, viewTransform, snapPoints, geometryIds, insertionMat); return true; });
        public virtual bool IsContentSnappable(Entity entity) => Next<OsnapOverrule, bool>(entity, o => o.IsContentSnappable(entity), entity.SubIsContentSnappable);
    }

    public class ObjectOverrule : Overrule
    {
        public virtual DBObject DeepClone(DBObject dbObject, DBObject ownerObject, IdMapping idMap, bool isPrimary)
            => Next<ObjectOverrule, DBObject>(dbObject, o => o.DeepClone(dbObject, ownerObject, idMap, isPrimary), () => dbObject.SubDeepClone(ownerObject, idMap, isPrimary));
    }

    public class DynamicDimensionData : DisposableWrapper
    {
        public DynamicDimensionData(Dimension dimension, bool editable, bool focal) { Dimension = dimension; Editable = editable; Focal = focal; }
        public virtual Dimension Dimension { get; }
        public virtual bool Editable { get; set; }
        public virtual bool Focal { get; set; }
    }

    public class DynamicDimensionDataCollection : DisposableWrapper, IEnumerable<DynamicDimensionData>
    {
        private readonly List<DynamicDimensionData> items = new List<DynamicDimensionData>();
        public int Add(DynamicDimensionData d) { items.Add(d); return items.Count - 1; }
        public IEnumerator<DynamicDimensionData> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        public DynamicDimensionData this[int i] => items[i];
        internal int Count => items.Count;
    }

    public class DynamicDimensionChangedEventArgs : EventArgs
    {
        public DynamicDimensionChangedEventArgs(int index, double value) { Index = index; Value = value; }
        public virtual int Index { get; }
        public virtual double Value { get; }
    }
}
