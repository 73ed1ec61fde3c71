using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Common base of the readers of the older objects. Every such object carries one xdata record of the
    /// application "Telrarex", read here by position:
    ///   [0] 1001 "Telrarex"   [1] 1000 kind key (what XDataClass.IsEntIsTelrarex looks for)
    ///   [2] 1000 StyleName    [3] 1040 OverallScale
    ///   [4]... the kind's own values, listed at the top of each reader.
    /// Value codes: 1000 string, 1040 real, 1070 integer (enums as their number, flags as 0/1), 1010 point.
    /// A missing or malformed entry throws; the converting constructors catch that and report Correct false.
    /// </summary>
    public abstract class EntityWrapper
    {
        protected readonly Entity Entity;
        readonly TypedValue[] _data;
        readonly int _shift;

        protected EntityWrapper(Entity ent)
        {
            Entity = ent ?? throw new ArgumentNullException(nameof(ent));
            var rb = ent.GetXDataForApplication("Telrarex");
            _data = rb == null ? new TypedValue[0] : rb.AsArray();
            // Positions count the 1001 entry as [0] whether or not the buffer starts with it.
            _shift = _data.Length > 0 && _data[0].TypeCode == 1001 ? 0 : 1;
        }

        public string StyleName => S(2);
        public double OverallScale => D(3);

        protected object X(int i)
        {
            int k = i - _shift;
            if (k < 0 || k >= _data.Length) throw new InvalidOperationException("Telrarex xdata has no entry " + i);
            return _data[k].Value;
        }
        protected string S(int i) => Convert.ToString(X(i), CultureInfo.InvariantCulture);
        protected double D(int i) => Convert.ToDouble(X(i), CultureInfo.InvariantCulture);
        protected int I(int i) => Convert.ToInt32(X(i), CultureInfo.InvariantCulture);
        protected bool B(int i) => I(i) != 0;
        protected Point3d P(int i) => (Point3d)X(i);
        protected T E<T>(int i) where T : struct => (T)Enum.ToObject(typeof(T), I(i));

        /// <summary>First vertex of every leader line, leaders and their lines in the MLeader's order.</summary>
        protected static List<Point3d> LeaderStarts(MLeader ml)
        {
            var pts = new List<Point3d>();
            foreach (int l in ml.GetLeaderIndexes())
                foreach (int line in ml.GetLeaderLineIndexes(l)) pts.Add(ml.GetFirstVertex(line));
            return pts;
        }
    }

    /// <summary>
    /// Reader of an older object drawn as an MLeader: the leader lines are its geometry.
    /// </summary>
    public abstract class MLeaderWrapper : EntityWrapper
    {
        protected MLeaderWrapper(MLeader ml) : base(ml) { }

        public MLeader BaseEntity => (MLeader)Entity;

        /// <summary>The lines of the MLeader's text, one per paragraph; none when it has no text.</summary>
        protected string[] TextLines => BaseEntity.MText?.Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None) ?? new string[0];
    }

    /// <summary>
    /// Reader of an older leader whose record holds an arrow, a rotated two-line text and its position:
    ///   [4] 1070 ArrowHeadType   [5] 1040 ContentsRotation   [6] 1040 ArrowHeadSize   [7] 1070 TextAlignment (TextAlignmentType)
    ///   [8] 1000 MainText   [9] 1000 SecondaryText   [10] 1010 ContentsPosition
    /// </summary>
    public abstract class TextLeaderWrapper : MLeaderWrapper
    {
        protected TextLeaderWrapper(MLeader ml) : base(ml) { }

        public ArrowHeadType ArrowHeadType => E<ArrowHeadType>(4);
        public double ContentsRotation => D(5);
        public double ArrowHeadSize => D(6);
        public TextAlignmentType TextAlignment => E<TextAlignmentType>(7);
        public string MainText => S(8);
        public string SecondaryText => S(9);
        public Point3d ContentsPosition => P(10);
    }

    /// <summary>
    /// Reader of an older view, section or label mark, named by a prefix, number and sheet:
    ///   [4] 1000 TextStyleName   [5] 1040 TextHeight   [6] 1040 TextHeightSmall   [7] 1000 Prefix   [8] 1000 Number   [9] 1000 SheetNumber
    /// </summary>
    public abstract class NamedMarkWrapper : EntityWrapper
    {
        protected NamedMarkWrapper(Entity ent) : base(ent) { }

        public string TextStyleName => S(4);
        public double TextHeight => D(5);
        public double TextHeightSmall => D(6);
        public string Prefix => S(7);
        public string Number => S(8);
        public string SheetNumber => S(9);
    }
}
