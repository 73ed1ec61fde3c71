// Stand-in for the display pipeline: concrete WorldDraw/ViewportDraw whose geometry and trait calls become text lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>Draws a drawable (through its overrules) and returns one line per primitive or trait call.</summary>
    public class DrawRecorder
    {
        public static List<string> Record(Drawable d)
        {
            var rec = new Rec((d as DBObject)?.Database, false);
            if (!d.WorldDraw(rec.World)) d.ViewportDraw(rec.Viewport);
            return rec.Lines;
        }

        public static List<string> Record(Func<WorldDraw, bool> draw)
        {
            var rec = new Rec(HostApplicationServices.WorkingDatabase, true);
            draw(rec.World);
            return rec.Lines;
        }

        internal static string F(double v) => (Math.Round(v, 4) + 0.0).ToString("0.####", CultureInfo.InvariantCulture);
        internal static string F(Point3d p) => "(" + F(p.X) + "," + F(p.Y) + "," + F(p.Z) + ")";
        internal static string Name(ObjectId id)
        {
            if (id.IsNull) return "0";
            try { return (id.GetObject(OpenMode.ForRead) as SymbolTableRecord)?.Name ?? id.Handle.Value.ToString("X"); }
            catch (System.Exception) { return id.Handle.Value.ToString("X"); }
        }

        /// <summary>One recording: the shared line list and the draw contexts that write to it.</summary>
        internal sealed class Rec
        {
            internal readonly List<string> Lines = new List<string>();
            internal readonly HashSet<Drawable> Drawing = new HashSet<Drawable>();
            internal readonly RecWorldDraw World; internal readonly RecViewportDraw Viewport;
            internal Rec(Database db, bool dragging)
            {
                var ctx = new RecContext(db); var geo = new RecGeometry(this); var tr = new RecTraits(Lines);
                World = new RecWorldDraw(geo, tr, ctx, dragging); Viewport = new RecViewportDraw(geo, tr, ctx, dragging);
            }
        }

        internal sealed class RecContext : Context
        {
            private readonly Database db;
            internal RecContext(Database db) { this.db = db; }
            public override Database Database => db;
            /// <summary>
            /// Always false: a recording never counts as plot output, while AutoCAD's context
            /// reports true during plot generation.
            /// </summary>
            public override bool IsPlotGeneration => false;
        }

        internal sealed class RecWorldDraw : WorldDraw
        {
            private readonly Geometry g; private readonly SubEntityTraits t; private readonly Context c; private readonly bool drag;
            internal RecWorldDraw(Geometry g, SubEntityTraits t, Context c, bool drag) { this.g = g; this.t = t; this.c = c; this.drag = drag; }
            public override Geometry Geometry => g;
            public override SubEntityTraits SubEntityTraits => t;
            public override Context Context => c;
            public override bool IsDragging => drag;
        }

        internal sealed class RecViewportDraw : ViewportDraw
        {
            private readonly Geometry g; private readonly SubEntityTraits t; private readonly Context c; private readonly bool drag; private readonly Viewport vp = new Viewport();
            internal RecViewportDraw(Geometry g, SubEntityTraits t, Context c, bool drag) { this.g = g; this.t = t; this.c = c; this.drag = drag; }
            public override Geometry Geometry => g;
            public override SubEntityTraits SubEntityTraits => t;
            public override Context Context => c;
            public override bool IsDragging => drag;
            public override Viewport Viewport => vp;
        }

        internal sealed class RecGeometry : WorldGeometry
        {
            private readonly Rec rec;
            internal RecGeometry(Rec rec) { this.rec = rec; }
            public override bool Polygon(Point3dCollection points) { rec.Lines.Add("Polygon " + string.Join(" ", points.Cast<Point3d>().Select(F))); return true; }
            public override bool WorldLine(Point3d a, Point3d b) { rec.Lines.Add("WorldLine " + F(a) + " " + F(b)); return true; }
            public override bool Ray(Point3d a, Point3d b) { rec.Lines.Add("Ray " + F(a) + " " + F(b)); return true; }
            /// <summary>A drawable drawn again from inside its own draw is its own primitive: its geometry is written out.</summary>
            public override bool Draw(Drawable d)
            {
                if (d == null) return false;
                if (!rec.Drawing.Add(d)) { rec.Lines.Add(Internal.Describe.Of(d)); return true; }
                // Where AutoCAD's pipeline renders a nested drawable, this stub draws it again
                // through its overrules into the same line list, and writes a text description
                // only when that drawable is already being drawn.
                try { if (!d.WorldDraw(rec.World)) d.ViewportDraw(rec.Viewport); return true; }
                finally { rec.Drawing.Remove(d); }
            }
        }

        internal sealed class RecTraits : SubEntityTraits
        {
            private readonly List<string> lines;
            private short color = 256; private EntityColor trueColor; private ObjectId layer, linetype; private double ltScale = 1;
            private LineWeight weight; private FillType fillType = FillType.FillNever; private FillType? fill;
            internal RecTraits(List<string> lines) { this.lines = lines; }
            public override short Color { get => color; set { color = value; lines.Add("Color " + value); } }
            public override EntityColor TrueColor { get => trueColor; set { trueColor = value; lines.Add("TrueColor " + value); } }
            public override ObjectId Layer { get => layer; set { layer = value; lines.Add("Layer " + Name(value)); } }
            public override ObjectId LineType { get => linetype; set { linetype = value; lines.Add("LineType " + Name(value)); } }
            public override double LineTypeScale { get => ltScale; set { ltScale = value; lines.Add("LineTypeScale " + F(value)); } }
            public override LineWeight LineWeight { get => weight; set { weight = value; lines.Add("LineWeight " + value); } }
            public override FillType FillType { get => fillType; set { fillType = value; lines.Add("FillType " + Fill_(value)); } }
            public override FillType? Fill { get => fill; set { fill = value; lines.Add("Fill " + (value.HasValue ? Fill_(value.Value) : "none")); } }
            private static string Fill_(FillType f) => f == FillType.FillAlways ? "Always" : f == FillType.FillNever ? "Never" : "ByAci";
        }
    }
}
