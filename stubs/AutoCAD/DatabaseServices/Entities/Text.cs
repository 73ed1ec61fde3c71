// Stand-in for AutoCAD's database entities: points and texts (DBPoint, DBText, MText, AttributeDefinition,
// AttributeReference, AttributeCollection). Text extents are estimated: a character is Height wide.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBPoint : Entity
    {
        Point3d p;
        public DBPoint() { }
        public DBPoint(Point3d position) { p = position; }
        public virtual Point3d Position { get => p; set => p = value; }
        internal override IEnumerable<Point3d> BoundPoints() { yield return p; }
        protected internal override void SubTransformBy(Matrix3d m) => p = p.TransformBy(m);
        internal override void Io(Rec r) { base.Io(r); r.X("position", ref p); }
    }

    internal static class TextBox
    {
        /// <summary>Horizontal (0 left, 0.5 center, 1 right) and vertical (0 base, 0.5 middle, 1 top) share of an alignment.</summary>
        internal static (double h, double v) Share(AttachmentPoint a)
        {
            var i = (int)a;
            if (i >= 1 && i <= 9) return (((i - 1) % 3) / 2.0, 1 - ((i - 1) / 3) / 2.0); // Top/Middle/Bottom x Left/Center/Right
            var n = a.ToString();
            var h = n.EndsWith("Center") || n.EndsWith("Mid") ? 0.5 : n.EndsWith("Right") ? 1 : 0;
            var v = n.StartsWith("Top") ? 1 : n.StartsWith("Middle") || n == "BaseMid" ? 0.5 : 0;
            return (h, v);
        }
        /// <summary>Corners of a w x h box whose alignment point is at p, rotated in the XY plane.</summary>
        internal static Point3d[] Corners(Point3d p, double w, double h, double rot, AttachmentPoint a)
        {
            var s = Share(a); var x = new Vector3d(Math.Cos(rot), Math.Sin(rot), 0); var y = new Vector3d(-Math.Sin(rot), Math.Cos(rot), 0);
            var o = p - x * (s.h * w) - y * (s.v * h);
            return new[] { o, o + x * w, o + x * w + y * h, o + y * h };
        }
        internal static IEnumerable<Seg> Outline(Point3d[] c) => Enumerable.Range(0, 4).Select(i => Seg.Line(c[i], c[(i + 1) % 4], 1));
        internal static double Angle(Matrix3d m, double rot) { var d = G.TV(m, new Vector3d(Math.Cos(rot), Math.Sin(rot), 0)); return G.Norm(Math.Atan2(d.Y, d.X)); }
        internal static double Scale(Matrix3d m, double rot) => G.TV(m, new Vector3d(-Math.Sin(rot), Math.Cos(rot), 0)).Length;
    }

    public class DBText : Entity
    {
        string text = ""; Point3d pos, align; double height = 2.5, rotation, widthFactor = 1; ObjectId styleId; string styleName = "Standard";
        AttachmentPoint justify = AttachmentPoint.BaseLeft;
        public DBText() { }
        public virtual string TextString { get => text; set => text = value ?? ""; }
        bool Left => justify == AttachmentPoint.BaseLeft || justify == AttachmentPoint.BaseAlign || justify == AttachmentPoint.BaseFit;
        internal double Width => text.Length * height * widthFactor;
        Vector3d Shift { get { var s = TextBox.Share(justify); return new Vector3d(Math.Cos(rotation), Math.Sin(rotation), 0) * (s.h * Width) + new Vector3d(-Math.Sin(rotation), Math.Cos(rotation), 0) * (s.v * height); } }
        /// <summary>The insertion point; for other than left justification it follows the alignment point.</summary>
        public virtual Point3d Position { get => Left ? pos : align - Shift; set { if (Left) pos = value; else align = value + Shift; } }
        /// <summary>
        /// In this stub, Position for other than left justification is computed from the alignment
        /// point on every read, so setting AlignmentPoint moves the text at once; AutoCAD
        /// recomputes Position from the alignment point only when AdjustAlignment runs.
        /// </summary>
        public virtual Point3d AlignmentPoint { get => align; set => align = value; }
        public virtual double Height { get => height; set => height = value; }
        public virtual double Rotation { get => rotation; set => rotation = value; }
        public virtual AttachmentPoint Justify
        {
            get => justify;
            set { var p = Position; justify = value; if (!Left) align = p + Shift; }
        }
        public virtual ObjectId TextStyleId { get => styleId.IsNull ? Tables.Find(Database, db => db.TextStyleTableId, styleName) : styleId; set { styleId = value; styleName = Tables.Name(value) ?? styleName; } }
        public virtual string TextStyleName => styleId.IsNull ? styleName : Tables.Name(styleId) ?? styleName;
        internal Point3d[] Box => TextBox.Corners(Position, Width, height, rotation, AttachmentPoint.BaseLeft);
        internal override IEnumerable<Point3d> BoundPoints() => Box;
        internal override IEnumerable<Seg> Segs() => TextBox.Outline(Box);
        /// <summary>
        /// A non-uniform matrix is not rejected here: height scales by the length of the
        /// transformed y direction and the width factor stays as it is, whereas AutoCAD refuses to
        /// scale text non-uniformly.
        /// </summary>
        protected internal override void SubTransformBy(Matrix3d m)
        {
            var p = Position.TransformBy(m); var a = align.TransformBy(m);
            height *= TextBox.Scale(m, rotation); rotation = TextBox.Angle(m, rotation);
            pos = p; align = a;
        }
        /// <summary>
        /// The text explodes to the four lines of its estimated box, not to the outlines of its
        /// characters as AutoCAD would draw them.
        /// </summary>
        protected internal override void SubExplode(DBObjectCollection set) { foreach (var s in Segs()) { var l = new Line(s.Start, s.End); l.SetPropertiesFrom(this); set.Add(l); } }
        internal override void Io(Rec r)
        {
            base.Io(r); r.X("text", ref text); r.X("position", ref pos); r.X("align", ref align); r.X("height", ref height);
            r.X("rotation", ref rotation); r.X("widthfactor", ref widthFactor); r.X("justify", ref justify);
            r.Id("style", ref styleId, ref styleName, db => db.TextStyleTableId);
        }
    }

    public class MText : Entity
    {
        string contents = ""; Point3d loc; double th = 2.5, width, defHeight, rotation; ObjectId styleId; string styleName = "Standard";
        AttachmentPoint attach = (AttachmentPoint)1; // top left
        public MText() { }
        public virtual string Contents { get => contents; set => contents = value ?? ""; }
        /// <summary>The text without its formatting codes.</summary>
        public virtual string Text
        {
            get
            {
                var s = Regex.Replace(contents, @"\\[Pp]", "\n");
                s = Regex.Replace(s, @"\\[fFHhWwQqTtCcAa][^;]*;", "");
                s = Regex.Replace(s, @"\\[LlOoKk]", "");
                s = Regex.Replace(s, @"\\S([^;]*)[/#^]([^;]*);", "$1/$2");
                s = s.Replace("\\~", " ").Replace("\\{", "\u0001").Replace("\\}", "\u0002").Replace("{", "").Replace("}", "");
                return s.Replace("\\\\", "\\").Replace("\u0001", "{").Replace("\u0002", "}");
            }
        }
        public virtual Point3d Location { get => loc; set => loc = value; }
        public virtual double TextHeight { get => th; set => th = value; }
        public virtual double Width { get => width; set => width = value; }
        /// <summary>The defined height, or the estimated height of the text when none is set.</summary>
        public virtual double Height { get => defHeight > 0 ? defHeight : ActualHeight; set => defHeight = value; }
        public virtual double Rotation { get => rotation; set => rotation = value; }
        public virtual ObjectId TextStyleId { get => styleId.IsNull ? Tables.Find(Database, db => db.TextStyleTableId, styleName) : styleId; set { styleId = value; styleName = Tables.Name(value) ?? styleName; } }
        public virtual AttachmentPoint Attachment { get => attach; set => attach = value; }
        /// <summary>
        /// Lines wrap by character count, taking each character as TextHeight wide, and never at
        /// word breaks as AutoCAD does; for example, Width 10 with TextHeight 2.5 fits 4 characters
        /// per line, so a 9-character line counts as 3 lines of 4.
        /// </summary>
        IEnumerable<int> LineLengths => Text.Split('\n').SelectMany(l => width > 0 && l.Length * th > width ? Enumerable.Repeat((int)Math.Floor(width / th), (int)Math.Ceiling(l.Length * th / width)) : new[] { l.Length });
        internal double ActualWidth => width > 0 ? Math.Min(width, LineLengths.Max() * th) : LineLengths.Max() * th;
        internal double ActualHeight { get { var n = LineLengths.Count(); return n * th + (n - 1) * th * 2 / 3; } }
        Point3d[] Box => TextBox.Corners(loc, ActualWidth, ActualHeight, rotation, attach);
        internal override IEnumerable<Point3d> BoundPoints() => Box;
        internal override IEnumerable<Seg> Segs() => TextBox.Outline(Box);
        protected internal override void SubTransformBy(Matrix3d m)
        {
            var k = TextBox.Scale(m, rotation); loc = loc.TransformBy(m); th *= k; width *= k; defHeight *= k; rotation = TextBox.Angle(m, rotation);
        }
        /// <summary>
        /// Lines break only at paragraph breaks here, so text that Width wraps stays in one DBText,
        /// and each DBText is stacked 5/3 of TextHeight below the previous one; AutoCAD also splits
        /// the lines that wrapping produces.
        /// </summary>
        protected internal override void SubExplode(DBObjectCollection set)
        {
            var lines = Text.Split('\n'); var dy = th * 5 / 3;
            var y = new Vector3d(-Math.Sin(rotation), Math.Cos(rotation), 0); var top = Box[3];
            for (var i = 0; i < lines.Length; i++)
            {
                var t = new DBText { TextString = lines[i], Height = th, Rotation = rotation, Position = top - y * (th + i * dy) };
                t.SetPropertiesFrom(this); if (!styleId.IsNull) t.TextStyleId = styleId; set.Add(t);
            }
        }
        internal override void Io(Rec r)
        {
            base.Io(r); r.X("contents", ref contents); r.X("location", ref loc); r.X("textheight", ref th); r.X("width", ref width);
            r.X("height", ref defHeight); r.X("rotation", ref rotation); r.X("attachment", ref attach);
            r.Id("style", ref styleId, ref styleName, db => db.TextStyleTableId);
        }
    }

    public class AttributeDefinition : DBText
    {
        string tag = ""; bool constant;
        public AttributeDefinition() { }
        public virtual string Tag { get => tag; set => tag = value ?? ""; }
        public virtual bool Constant { get => constant; set => constant = value; }
        internal override void Io(Rec r) { base.Io(r); r.X("tag", ref tag); r.X("constant", ref constant); }
    }

    public class AttributeReference : DBText
    {
        string tag = ""; bool isMText; MText mtext;
        public AttributeReference() { }
        public virtual string Tag { get => tag; set => tag = value ?? ""; }
        public virtual bool IsMTextAttribute { get => isMText; set { isMText = value; if (value && mtext == null) mtext = new MText { Contents = TextString, Location = Position, TextHeight = Height, Rotation = Rotation }; } }
        public virtual MText MTextAttribute { get => mtext; set { mtext = value; isMText = value != null; } }
        /// <summary>Brings the attribute's single-line text in line with its multiline text.</summary>
        public virtual void UpdateMTextAttribute()
        {
            if (!isMText || mtext == null) return;
            TextString = mtext.Contents; Height = mtext.TextHeight; Rotation = mtext.Rotation; mtext.Location = Position;
        }
        /// <summary>Takes the definition's text, tag and properties, placed by the block's transform.</summary>
        public virtual void SetAttributeFromBlock(AttributeDefinition attDef, Matrix3d blkXform)
        {
            var r = attDef.Save(); r.V.Remove("tag"); r.V.Remove("constant");
            base.Io(r); SetPropertiesFrom(attDef);
            tag = attDef.Tag;
            SubTransformBy(blkXform);
        }
        protected internal override void SubTransformBy(Matrix3d m) { base.SubTransformBy(m); mtext?.SubTransformBy(m); }
        internal override void Io(Rec r)
        {
            base.Io(r); r.X("tag", ref tag); r.X("ismtext", ref isMText);
            if (!r.Reading) { if (mtext != null) r.Put("mtext", mtext.Contents); }
            else if (r.Has("mtext")) { mtext = new MText { Location = Position, TextHeight = Height, Rotation = Rotation }; mtext.Contents = r.Get("mtext", ""); }
        }
    }

    /// <summary>The attributes of a block reference, as the ids of AttributeReference objects it owns.</summary>
    public class AttributeCollection : RXObject, IEnumerable
    {
        internal readonly List<ObjectId> Ids = new List<ObjectId>();
        readonly BlockReference owner;
        internal AttributeCollection(BlockReference owner) { this.owner = owner; }
        public virtual ObjectId AppendAttribute(AttributeReference a)
        {
            // This stub adds the attribute to the database inside this call, whereas with AutoCAD
            // the caller also hands the new attribute to the transaction with
            // AddNewlyCreatedDBObject.
            var db = owner.Database ?? throw new InvalidOperationException("eNoDatabase: the block reference must be in a database");
            var id = db.AddObject(a, owner.ObjectId);
            Ids.Add(id);
            return id;
        }
        public virtual IEnumerator GetEnumerator() => Ids.ToList().GetEnumerator();
    }
}
