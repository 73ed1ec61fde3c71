// Stand-in for AutoCAD's database entities: the enums, small structs and collections that the entities use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// ExtendThis (1) is not defined in this stub, though AutoCAD has it.
    /// </summary>
    public enum Intersect { OnBothOperands = 0, ExtendArgument = 2, ExtendBoth = 3 }
    public enum SegmentType { Line = 0, Arc = 1, Coincident = 2, Point = 3 }
    /// <summary>
    /// Only three line weights exist in this stub; AutoCAD also defines ByBlock,
    /// ByLineWeightDefault and the other widths.
    /// </summary>
    public enum LineWeight { ByLayer = -1, LineWeight015 = 15, LineWeight060 = 60 }
    public enum AttachmentPoint
    {
        BaseLeft = 0, BaseCenter = 1, BaseRight = 2, BaseAlign = 3, BottomAlign = 4, MiddleAlign = 5, TopAlign = 6,
        BaseFit = 7, BottomFit = 8, MiddleFit = 9, TopFit = 10, BaseMid = 11
    }
    public enum CellAlignment { TopLeft = 1, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6, BottomLeft = 7, BottomCenter = 8, BottomRight = 9 }
    /// <summary>
    /// This stub defines only PreDefined, while AutoCAD also has UserDefined (0) and CustomDefined
    /// (2).
    /// </summary>
    public enum HatchPatternType { PreDefined = 1 }
    [Flags] public enum HatchLoopTypes { Default = 0, Outermost = 16 }
    public enum TextAlignmentType { LeftAlignment = 0, CenterAlignment = 1, RightAlignment = 2 }
    public enum RowType { DataRow = 1 }
    [Flags] public enum TableBreakOptions { None = 0 }
    [Flags] public enum ParseOption { ParseOptionNone = 0 }

    /// <summary>A font by its face and style bits, as a text style keeps it.</summary>
    public struct FontDescriptor
    {
        readonly string face; readonly bool bold, italic; readonly int charset, pitch;
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        { face = typeFace; this.bold = bold; this.italic = italic; charset = characterSet; pitch = pitchAndFamily; }
        public override string ToString() => $"{face}|{bold}|{italic}|{charset}|{pitch}";
    }

    /// <summary>The plot style an entity names (by its name; empty = ByLayer).</summary>
    public struct PlotStyleDescriptor
    {
        internal string Name;
        public override string ToString() => Name ?? "ByLayer";
    }

    /// <summary>Editor conversion of line weights from and to their names.</summary>
    public class LineWeightConverter : EnumConverter
    {
        public LineWeightConverter() : base(typeof(LineWeight)) { }
    }

    public struct Extents3d
    {
        Point3d min, max; bool set;
        public Extents3d(Point3d min, Point3d max) { this.min = min; this.max = max; set = true; }
        public Point3d MinPoint => min;
        public Point3d MaxPoint => max;
        public void AddPoint(Point3d p)
        {
            if (!set) { min = max = p; set = true; return; }
            min = new Point3d(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y), Math.Min(min.Z, p.Z));
            max = new Point3d(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y), Math.Max(max.Z, p.Z));
        }
        public void AddExtents(Extents3d e) { if (!e.set) return; AddPoint(e.min); AddPoint(e.max); }
        internal bool IsSet => set;
        public static bool operator ==(Extents3d a, Extents3d b) => a.min == b.min && a.max == b.max;
        public static bool operator !=(Extents3d a, Extents3d b) => !(a == b);
        public override bool Equals(object o) => o is Extents3d e && e == this;
        public override int GetHashCode() => min.GetHashCode() ^ max.GetHashCode();
        public override string ToString() => $"({min},{max})";
    }

    /// <summary>A vertex of a hatch loop with the bulge of the edge that starts at it.</summary>
    public class BulgeVertex
    {
        public BulgeVertex(Point2d vertex, double bulge) { Vertex = vertex; Bulge = bulge; }
        public virtual Point2d Vertex { get; set; }
        internal double Bulge;
    }

    public class BulgeVertexCollection : DisposableWrapper, IEnumerable<BulgeVertex>
    {
        internal readonly List<BulgeVertex> Items = new List<BulgeVertex>();
        public virtual BulgeVertex this[int i] { get => Items[i]; set => Items[i] = value; }
        internal int Count => Items.Count;
        public virtual IEnumerator<BulgeVertex> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
