// Stand-in for Autodesk.AutoCAD.Internal: Utils (regen, selection, zoom), the TrueColorPicker control, and the
// stand-in's own display settings (view window, background colours kept by the native accore library) and entity descriptions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        /// <summary>Regenerates one entity: draws it again through its overrules; the host shows the lines as the last regen.</summary>
        public static void RegenEntity(ObjectId id)
        {
            // Unlike AutoCAD, which redraws the entity on screen, this stub only replays its draw
            // into text lines, and a null or erased id is skipped silently.
            if (id.IsNull || id.IsErased) return;
            using (var tr = id.Database.TransactionManager.StartOpenCloseTransaction())
                if (tr.GetObject(id, OpenMode.ForRead) is Entity e) Runtime.HostIO.LastRegen = DrawRecorder.Record(e);
        }

        /// <summary>
        /// Here it only pumps the Windows Forms message queue, rather than flushing AutoCAD's
        /// pending display updates.
        /// </summary>
        public static void FlushGraphics() => System.Windows.Forms.Application.DoEvents();

        public static void SelectObjects(ObjectId[] ids) => Application.DocumentManager.MdiActiveDocument?.Editor.SetImpliedSelection(ids);

        /// <summary>Fits the view window to the selected objects (or to everything in the current space).</summary>
        public static void ZoomObjects(bool selected)
        {
            var doc = Application.DocumentManager.MdiActiveDocument; if (doc == null) return;
            IEnumerable<ObjectId> ids;
            if (selected) { var r = doc.Editor.SelectImplied(); ids = r.Status == EditorInput.PromptStatus.OK ? r.Value.GetObjectIds() : new ObjectId[0]; }
            else using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                ids = ((BlockTableRecord)tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead)).Cast<ObjectId>().ToList();
            Extents3d? ext = null;
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                foreach (var id in ids)
                    if (tr.GetObject(id, OpenMode.ForRead) is Entity e && e.Bounds is Extents3d b) { if (ext is Extents3d x) { x.AddExtents(b); ext = x; } else ext = b; }
            if (ext is Extents3d v) DisplaySettings.Fit(v.MinPoint, v.MaxPoint);
        }
    }

    /// <summary>A drop-down of the index colours (plus ByLayer/ByBlock) that reports the chosen Color.</summary>
    public class TrueColorPicker : System.Windows.Forms.ComboBox
    {
        private readonly List<Color> colors = new List<Color> { Color.FromColorIndex(ColorMethod.ByLayer, 256), Color.FromColorIndex(ColorMethod.ByBlock, 0) };
        public event EventHandler SelectionChanged;
        public TrueColorPicker()
        {
            DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            for (short i = 1; i < 256; i++) colors.Add(Color.FromColorIndex(ColorMethod.ByAci, i));
            foreach (var c in colors) Items.Add(c.ToString());
            SelectedIndexChanged += (s, e) => SelectionChanged?.Invoke(this, e);
        }
        public virtual Color GetCurrentItemColor() => SelectedIndex < 0 ? null : colors[SelectedIndex];
        public virtual void SetCurrentByColor(Color c)
        {
            if (c == null) { SelectedIndex = -1; return; }
            int i = colors.FindIndex(x => x == c);
            if (i < 0) { colors.Add(c); Items.Add(c.ToString()); i = colors.Count - 1; }
            SelectedIndex = i;
        }
    }

    /// <summary>The stand-in's display: a plan view window and the background colours, which the native accore library holds.</summary>
    internal static class DisplaySettings
    {
        [DllImport("accore", EntryPoint = "standin_get_background")] static extern uint GetBg(int layout);
        internal static Point3d ViewCenter = Point3d.Origin;
        internal static double ViewWidth = 1000, ScreenPixels = 1000;
        internal static void Fit(Point3d min, Point3d max)
        {
            ViewCenter = new Point3d((min.X + max.X) / 2, (min.Y + max.Y) / 2, 0);
            ViewWidth = Math.Max(Math.Max(max.X - min.X, max.Y - min.Y), 1e-6);
        }
        internal static EntityColor Background(Database db)
        {
            uint c = GetBg(db != null && !db.TileMode ? 1 : 0);
            return new EntityColor((byte)(c & 0xFF), (byte)((c >> 8) & 0xFF), (byte)((c >> 16) & 0xFF));
        }
    }

    /// <summary>DBMOD of each database, kept by the native acdb24 library by database pointer (the value acdbSetDbmod writes).</summary>
    internal static class NativeDbmod
    {
        [DllImport("acdb24", EntryPoint = "standin_get_dbmod")] static extern int GetMod(IntPtr db);
        [DllImport("acdb24", EntryPoint = "acdbSetDbmod_x64")] static extern int SetMod(IntPtr db, int value);
        /// <summary>Sets the database's DBMOD flags.</summary>
        internal static void Set(Database db, int value) => SetMod(db.UnmanagedObject, value);
        /// <summary>The database's DBMOD flags.</summary>
        internal static int Get(Database db) => GetMod(db.UnmanagedObject);
    }

    /// <summary>Text description of an object's own geometry (for LIST and for a primitive drawn as itself).</summary>
    internal static class Describe
    {
        static string F(double v) => DrawRecorder.F(v);
        static string F(Point3d p) => DrawRecorder.F(p);
        internal static string Of(Drawable d)
        {
            var sb = new StringBuilder();
            switch (d)
            {
                case Polyline pl:
                    sb.Append("Polyline");
                    bool vary = Enumerable.Range(0, pl.NumberOfVertices).Any(i => pl.GetStartWidthAt(i) != pl.GetStartWidthAt(0) || pl.GetEndWidthAt(i) != pl.GetStartWidthAt(0));
                    for (int i = 0; i < pl.NumberOfVertices; i++) { sb.Append(' ').Append(F(pl.GetPoint3dAt(i))); var b = pl.GetBulgeAt(i); if (b != 0) sb.Append(" b=").Append(F(b)); if (vary) sb.Append(" w=").Append(F(pl.GetStartWidthAt(i))).Append("..").Append(F(pl.GetEndWidthAt(i))); }
                    if (pl.Closed) sb.Append(" closed");
                    if (!vary && pl.ConstantWidth != 0) sb.Append(" w=").Append(F(pl.ConstantWidth));
                    break;
                case Circle c: sb.Append("Circle ").Append(F(c.Center)).Append(" r=").Append(F(c.Radius)); break;
                case Arc a: sb.Append("Arc ").Append(F(a.StartPoint)).Append(' ').Append(F(a.EndPoint)).Append(" a=").Append(F(a.StartAngle)).Append("..").Append(F(a.EndAngle)); break;
                case Line l: sb.Append("Line ").Append(F(l.StartPoint)).Append(' ').Append(F(l.EndPoint)); break;
                case DBText t: sb.Append("Text ").Append(F(t.Position)).Append(" h=").Append(F(t.Height)).Append(" '").Append(t.TextString).Append('\''); break;
                case MText m: sb.Append("MText ").Append(F(m.Location)).Append(" h=").Append(F(m.TextHeight)).Append(" '").Append(m.Contents).Append('\''); break;
                case Table t:
                    sb.Append("Table ").Append(F(t.Position)).Append(' ').Append(t.RowH.Count).Append('x').Append(t.ColW.Count);
                    foreach (var row in t.Data) sb.Append(" [").Append(string.Join("|", row.Select(c => c.Text))).Append(']');
                    break;
                case BlockReference br:
                    sb.Append("BlockReference ").Append(Tables.Name(br.BlockTableRecord)).Append(' ').Append(F(br.Position)).Append(" rot=").Append(F(br.Rotation));
                    if (br.Database != null)
                        using (var tr = br.Database.TransactionManager.StartOpenCloseTransaction())
                            foreach (ObjectId id in br.AttributeCollection)
                                if (tr.GetObject(id, OpenMode.ForRead) is AttributeReference a) sb.Append(' ').Append(a.Tag).Append('=').Append(a.TextString);
                    break;
                case Hatch h:
                    sb.Append("Hatch");
                    foreach (var l in h.Loops) sb.Append(" loop").Append(string.Concat(l.Verts.Items.Select(v => " (" + F(v.Vertex.X) + "," + F(v.Vertex.Y) + ")" + (v.Bulge != 0 ? " b=" + F(v.Bulge) : ""))));
                    break;
                case Curve cv: sb.Append(cv.GetType().Name).Append(' ').Append(F(cv.StartPoint)).Append(' ').Append(F(cv.EndPoint)); break;
                default: sb.Append(d.GetType().Name); break;
            }
            if (d is Entity e && e.Color != null && e.Color.ColorMethod != ColorMethod.ByLayer) sb.Append(" color=").Append(e.Color);
            return sb.ToString();
        }
    }
}
