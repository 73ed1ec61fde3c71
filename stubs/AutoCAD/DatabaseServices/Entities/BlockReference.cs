// Stand-in for AutoCAD's database entities: BlockReference (an insert of a block table record, with its
// attributes) and Table (a grid of rows, columns and text cells placed like a block reference) with its cells,
// rows, columns, ranges and the table style.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        Point3d pos; double rot, sx = 1, sy = 1, sz = 1; ObjectId btr; string btrName;
        readonly AttributeCollection atts;
        protected BlockReference() { atts = new AttributeCollection(this); }
        public BlockReference(Point3d position, ObjectId blockTableRecord) : this() { pos = position; BlockTableRecord = blockTableRecord; }
        public virtual Point3d Position { get => pos; set => pos = value; }
        public virtual double Rotation { get => rot; set => rot = value; }
        public virtual Scale3d ScaleFactors { get => new Scale3d(sx, sy, sz); set { sx = value.X; sy = value.Y; sz = value.Z; } }
        public virtual ObjectId BlockTableRecord { get => btr; set { btr = value; btrName = Tables.Name(value) ?? btrName; } }
        public virtual AttributeCollection AttributeCollection => atts;
        internal Vector3d AxisX => new Vector3d(Math.Cos(rot), Math.Sin(rot), 0);
        internal Vector3d AxisY => new Vector3d(-Math.Sin(rot), Math.Cos(rot), 0);
        internal double SX => sx; internal double SY => sy;
        /// <summary>Block coordinates to world: scale, then rotation about Z, then the move to Position.</summary>
        public virtual Matrix3d BlockTransform
        {
            get => Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, pos, AxisX * sx, AxisY * sy, Vector3d.ZAxis * sz);
            set { pos = Point3d.Origin.TransformBy(value); Frame(G.TV(value, Vector3d.XAxis), G.TV(value, Vector3d.YAxis), G.TV(value, Vector3d.ZAxis)); }
        }
        void Frame(Vector3d x, Vector3d y, Vector3d z)
        {
            rot = G.Norm(Math.Atan2(x.Y, x.X)); sx = x.Length; sy = y.Length; sz = z.Length;
            if (G.Dot(G.Cross(x, y), z) < 0) sy = -sy; // a mirrored frame keeps X and flips Y
        }
        protected internal override void SubTransformBy(Matrix3d m)
        {
            var x = G.TV(m, AxisX * sx); var y = G.TV(m, AxisY * sy); var z = G.TV(m, Vector3d.ZAxis * sz);
            pos = pos.TransformBy(m); Frame(x, y, z);
            ForAttributes(OpenMode.ForWrite, a => a.SubTransformBy(m));
        }
        void ForAttributes(OpenMode mode, Action<AttributeReference> f)
        {
            if (atts.Ids.Count == 0 || Database == null) return;
            using (var tr = Database.TransactionManager.StartOpenCloseTransaction())
            {
                foreach (var id in atts.Ids) if (tr.GetObject(id, mode, false, true) is AttributeReference a) f(a);
                tr.Commit();
            }
        }
        /// <summary>The block's entities (without attribute definitions) copied and placed by BlockTransform, then the attributes as texts.</summary>
        internal virtual List<Entity> Content()
        {
            var res = new List<Entity>(); var db = btr.Database;
            if (!btr.IsNull && db != null)
                using (var tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    if (tr.GetObject(btr, OpenMode.ForRead) is BlockTableRecord rec)
                        foreach (ObjectId id in rec)
                            if (tr.GetObject(id, OpenMode.ForRead) is Entity e && !(e is AttributeDefinition))
                            { var c = (Entity)e.Clone(); c.SubTransformBy(BlockTransform); res.Add(c); }
                    tr.Commit();
                }
            ForAttributes(OpenMode.ForRead, a => { var t = new DBText(); t.Load(a.Save()); res.Add(t); });
            return res;
        }
        internal override IEnumerable<Seg> Segs() => Content().SelectMany(e => e.Segs());
        internal override IEnumerable<Point3d> BoundPoints() => Content().SelectMany(e => e.BoundPoints());
        protected internal override void SubExplode(DBObjectCollection set) { foreach (var e in Content()) set.Add(e); }
        internal override void Io(Rec r)
        {
            base.Io(r); r.X("position", ref pos); r.X("rotation", ref rot); r.X("sx", ref sx); r.X("sy", ref sy); r.X("sz", ref sz);
            if (!(this is Table)) r.Id("block", ref btr, ref btrName, db => db.BlockTableId);
        }
    }

    public class TableStyle : DBObject
    {
        double hm = 0.06, vm = 0.06, th = 0.18;
        public TableStyle() { }
        public virtual double HorizontalCellMargin { get => hm; set => hm = value; }
        public virtual double VerticalCellMargin { get => vm; set => vm = value; }
        /// <summary>
        /// The rowType argument is ignored, so one text height serves every row type. AutoCAD's
        /// TableStyle keeps a separate text height for each row type, set with SetTextHeight.
        /// </summary>
        public virtual double TextHeight(RowType rowType) => th;
    }

    internal sealed class CellData
    {
        internal string Text = "", Style = "", TsName; internal double TH, Rot; internal CellAlignment Align = CellAlignment.TopLeft;
        internal ObjectId Ts; internal double?[] Margins = new double?[3]; // top, bottom, horizontal
        internal CellData Copy() { var c = (CellData)MemberwiseClone(); c.Margins = (double?[])Margins.Clone(); return c; }
    }

    public class Table : BlockReference
    {
        internal List<double> RowH = new List<double>(), ColW = new List<double>();
        internal List<List<CellData>> Data = new List<List<CellData>>();
        internal List<int[]> Merged = new List<int[]>();
        bool breakEnabled; TableBreakOptions breakOptions; readonly Dictionary<int, double> breaks = new Dictionary<int, double>(); ObjectId style;
        /// <summary>A new table has one row and one column.</summary>
        public Table() { SetSize(1, 1); }
        public virtual bool BreakEnabled { get => breakEnabled; set => breakEnabled = value; }
        public virtual TableBreakOptions BreakOptions { get => breakOptions; set => breakOptions = value; }
        public virtual ObjectId TableStyle { get => style; set => style = value; }
        internal TableStyle Style
        {
            get
            {
                if (style.IsNull || style.Database == null) return new TableStyle();
                using (var tr = style.Database.TransactionManager.StartOpenCloseTransaction()) { var s = tr.GetObject(style, OpenMode.ForRead) as TableStyle; tr.Commit(); return s ?? new TableStyle(); }
            }
        }
        public virtual CellRange Cells => new CellRange(this, 0, 0, RowH.Count - 1, ColW.Count - 1);
        public virtual RowsCollection Rows => new RowsCollection(this);
        public virtual ColumnsCollection Columns => new ColumnsCollection(this);
        public virtual double Height { get => RowH.Sum(); set { var h = Height; if (h > 0) for (var i = 0; i < RowH.Count; i++) RowH[i] *= value / h; } }
        public virtual double Width { get => ColW.Sum(); set { var w = Width; if (w > 0) for (var i = 0; i < ColW.Count; i++) ColW[i] *= value / w; } }
        CellData NewCell() => new CellData { TH = Style.TextHeight(RowType.DataRow) };
        public virtual void SetSize(int rows, int cols)
        {
            if (rows < 1 || cols < 1) throw new ArgumentException("eInvalidInput: a table has at least one row and column");
            var h = RowH.Count > 0 ? RowH.Last() : Style.TextHeight(RowType.DataRow) + 2 * Style.VerticalCellMargin;
            var w = ColW.Count > 0 ? ColW.Last() : 10 * Style.TextHeight(RowType.DataRow);
            while (RowH.Count > rows) { RowH.RemoveAt(RowH.Count - 1); Data.RemoveAt(Data.Count - 1); }
            while (RowH.Count < rows) { RowH.Add(h); Data.Add(new List<CellData>()); }
            while (ColW.Count > cols) ColW.RemoveAt(ColW.Count - 1);
            while (ColW.Count < cols) ColW.Add(w);
            foreach (var row in Data) { while (row.Count > cols) row.RemoveAt(row.Count - 1); while (row.Count < cols) row.Add(NewCell()); }
        }
        public virtual void InsertRows(int row, double height, int nRows)
        {
            for (var k = 0; k < nRows; k++) { RowH.Insert(row, height); Data.Insert(row, Enumerable.Range(0, ColW.Count).Select(_ => NewCell()).ToList()); }
            foreach (var m in Merged) { if (m[0] >= row) m[0] += nRows; if (m[2] >= row) m[2] += nRows; }
        }
        public virtual void InsertColumns(int col, double width, int nCols)
        {
            for (var k = 0; k < nCols; k++) { ColW.Insert(col, width); foreach (var r in Data) r.Insert(col, NewCell()); }
            foreach (var m in Merged) { if (m[1] >= col) m[1] += nCols; if (m[3] >= col) m[3] += nCols; }
        }
        public virtual void SetRowHeight(double height) { for (var i = 0; i < RowH.Count; i++) RowH[i] = height; }
        public virtual void SetBreakHeight(int index, double height) => breaks[index] = height;
        public virtual void MergeCells(CellRange range) => Merged.Add(new[] { range.Top, range.Left, range.Bottom, range.Right });
        /// <summary>Grows each row to fit its texts (lines x text height plus the vertical margins).</summary>
        public virtual void GenerateLayout()
        {
            var st = Style;
            for (var r = 0; r < RowH.Count; r++)
                for (var c = 0; c < ColW.Count; c++)
                {
                    var d = Data[r][c]; if (d.Text.Length == 0) continue;
                    var lines = d.Text.Split('\n').Length;
                    var need = lines * d.TH + (lines - 1) * d.TH * 2 / 3 + (d.Margins[0] ?? st.VerticalCellMargin) + (d.Margins[1] ?? st.VerticalCellMargin);
                    if (Merged.All(m => !(r >= m[0] && r <= m[2] && c >= m[1] && c <= m[3]) || m[0] == m[2])) RowH[r] = Math.Max(RowH[r], need);
                }
        }
        /// <summary>Table coordinates (x right, y down from the top left corner) to world.</summary>
        internal Point3d W(double x, double y) => Position + AxisX * (x * SX) - AxisY * (y * SY);
        internal override IEnumerable<Point3d> BoundPoints() { if (RowH.Count == 0) yield break; yield return W(0, 0); yield return W(Width, 0); yield return W(Width, Height); yield return W(0, Height); }
        internal override IEnumerable<Seg> Segs()
        {
            double y = 0; for (var r = 0; r <= RowH.Count; r++) { yield return Seg.Line(W(0, y), W(Width, y), 1); if (r < RowH.Count) y += RowH[r]; }
            double x = 0; for (var c = 0; c <= ColW.Count; c++) { yield return Seg.Line(W(x, 0), W(x, Height), 1); if (c < ColW.Count) x += ColW[c]; }
        }
        internal override List<Entity> Content()
        {
            var res = Segs().Select(s => (Entity)new Line(s.Start, s.End)).ToList(); var st = Style;
            for (var r = 0; r < RowH.Count; r++)
                for (var c = 0; c < ColW.Count; c++)
                {
                    var d = Data[r][c]; if (d.Text.Length == 0) continue;
                    var sh = TextBox.Share((AttachmentPoint)(int)d.Align);
                    double x0 = ColW.Take(c).Sum(), y0 = RowH.Take(r).Sum(), hm = d.Margins[2] ?? st.HorizontalCellMargin, vm = d.Margins[0] ?? st.VerticalCellMargin;
                    var at = W(x0 + hm + sh.h * (ColW[c] - 2 * hm), y0 + vm + (1 - sh.v) * (RowH[r] - 2 * vm));
                    res.Add(new MText { Contents = d.Text, Location = at, TextHeight = d.TH * Math.Abs(SY), Rotation = Rotation + d.Rot, Attachment = (AttachmentPoint)(int)d.Align });
                }
            foreach (var e in res) e.SetPropertiesFrom(this);
            return res;
        }
        internal override void Io(Rec r)
        {
            base.Io(r);
            var rh = RowH.ToArray(); var cw = ColW.ToArray(); var mg = Merged.SelectMany(m => m.Select(i => (double)i)).ToArray();
            r.X("rows", ref rh); r.X("cols", ref cw); r.X("merged", ref mg); r.X("break", ref breakEnabled); r.X("breakoptions", ref breakOptions);
            if (!r.Reading) r.Put("tablestyle", style); else if (r.V.TryGetValue("tablestyle", out var o) && o is ObjectId sid) style = sid;
            if (r.Reading) { RowH = rh.ToList(); ColW = cw.ToList(); Merged = Enumerable.Range(0, mg.Length / 4).Select(i => mg.Skip(4 * i).Take(4).Select(x => (int)x).ToArray()).ToList(); Data = RowH.Select(_ => ColW.Select(__ => new CellData()).ToList()).ToList(); }
            for (var i = 0; i < RowH.Count; i++)
                for (var j = 0; j < ColW.Count; j++)
                {
                    var d = Data[i][j]; var k = "cell." + i + "." + j + ".";
                    var m = d.Margins.Select(x => x ?? double.NaN).ToArray();
                    r.X(k + "text", ref d.Text); r.X(k + "height", ref d.TH); r.X(k + "align", ref d.Align); r.X(k + "style", ref d.Style); r.X(k + "rotation", ref d.Rot); r.X(k + "margins", ref m);
                    r.Id(k + "textstyle", ref d.Ts, ref d.TsName, db => db.TextStyleTableId);
                    if (r.Reading) d.Margins = m.Select(x => double.IsNaN(x) ? (double?)null : x).ToArray();
                }
        }
    }

    /// <summary>
    /// In AutoCAD, a CellRange itself carries cell properties such as Alignment, TextHeight and
    /// Style. This stub's CellRange has none of them; they exist only on Cell, so rows and columns
    /// here offer nothing beyond Height or Width.
    /// </summary>
    public class CellRange : RXObject
    {
        internal readonly Table T; internal readonly int Top, Left, Bottom, Right;
        internal CellRange(Table t, int top, int left, int bottom, int right) { T = t; Top = top; Left = left; Bottom = bottom; Right = right; }
        public static CellRange Create(Table table, int topRow, int leftColumn, int bottomRow, int rightColumn) => new CellRange(table, topRow, leftColumn, bottomRow, rightColumn);
        public virtual Cell this[int row, int column] => new Cell(T, Top + row, Left + column);
    }

    public class Cell : CellRange
    {
        /// <summary>A cell; index -1 for the row or the column addresses the whole column or row.</summary>
        internal Cell(Table t, int r, int c) : base(t, Math.Max(r, 0), Math.Max(c, 0), r < 0 ? t.RowH.Count - 1 : r, c < 0 ? t.ColW.Count - 1 : c) { if (r < -1 || r >= t.RowH.Count || c < -1 || c >= t.ColW.Count || r + c == -2) throw new ArgumentOutOfRangeException("eInvalidIndex: cell " + r + "," + c); }
        /// <summary>
        /// D is the range's top-left cell. Apart from Style, which loops over all cells, the Cell
        /// members below read and write only that cell, so on a whole row or column (index -1) they
        /// touch only its first cell. AutoCAD applies a range's setting to each of its cells.
        /// </summary>
        internal CellData D => T.Data[Top][Left];
        IEnumerable<CellData> All => Enumerable.Range(Top, Bottom - Top + 1).SelectMany(i => Enumerable.Range(Left, Right - Left + 1).Select(j => T.Data[i][j]));
        public virtual CellBorders Borders => new CellBorders(D);
        public virtual CellContentsCollection Contents => new CellContentsCollection(D);
        public virtual string Style { get => D.Style; set { foreach (var d in All) d.Style = value ?? ""; } }
        /// <summary>
        /// parseOption is ignored here, and the value is stored only as its current-culture text in
        /// the cell's text. AutoCAD uses the parse option when it sets the cell's value.
        /// </summary>
        public virtual void SetValue(object value, ParseOption parseOption) => D.Text = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture) ?? "";
        public virtual string TextString { get => D.Text; set => D.Text = value ?? ""; }
        public virtual double TextHeight { get => D.TH; set => D.TH = value; }
        public virtual CellAlignment Alignment { get => D.Align; set => D.Align = value; }
        public virtual ObjectId TextStyleId { get => D.Ts; set { D.Ts = value; D.TsName = Tables.Name(value); } }
    }

    public class CellBorder
    {
        readonly CellData d; readonly int i;
        internal CellBorder(CellData d, int i) { this.d = d; this.i = i; }
        public virtual double? Margin { get => d.Margins[i]; set => d.Margins[i] = value; }
    }

    /// <summary>
    /// Only Top, Bottom and Horizontal exist here, whereas AutoCAD's CellBorders also has Left,
    /// Right and Vertical. The Horizontal margin stands for both the left and right margins when
    /// Table.Content places a cell's text.
    /// </summary>
    public class CellBorders
    {
        readonly CellData d;
        internal CellBorders(CellData d) { this.d = d; }
        public virtual CellBorder Top => new CellBorder(d, 0);
        public virtual CellBorder Bottom => new CellBorder(d, 1);
        public virtual CellBorder Horizontal => new CellBorder(d, 2);
    }

    public class CellContent
    {
        readonly CellData d;
        internal CellContent(CellData d) { this.d = d; }
        public virtual double Rotation { get => d.Rot; set => d.Rot = value; }
    }

    /// <summary>The contents of a cell: the stand-in keeps one text content per cell.</summary>
    public class CellContentsCollection : IEnumerable
    {
        readonly CellData d;
        internal CellContentsCollection(CellData d) { this.d = d; }
        public CellContent this[int index] => index == 0 ? new CellContent(d) : throw new ArgumentOutOfRangeException(nameof(index), "eInvalidIndex: a cell has one content");
        public IEnumerator GetEnumerator() { yield return new CellContent(d); }
    }

    public class Row : CellRange
    {
        internal Row(Table t, int r) : base(t, r, 0, r, t.ColW.Count - 1) { }
        public virtual double Height { get => T.RowH[Top]; set => T.RowH[Top] = value; }
    }

    public class Column : CellRange
    {
        internal Column(Table t, int c) : base(t, 0, c, t.RowH.Count - 1, c) { }
        public virtual double Width { get => T.ColW[Left]; set => T.ColW[Left] = value; }
    }

    public class RowsCollection : RXObject, IEnumerable
    {
        readonly Table t;
        internal RowsCollection(Table t) { this.t = t; }
        public Row this[int index] => index >= 0 && index < t.RowH.Count ? new Row(t, index) : throw new ArgumentOutOfRangeException(nameof(index));
        public IEnumerator GetEnumerator() { for (var i = 0; i < t.RowH.Count; i++) yield return new Row(t, i); }
    }

    public class ColumnsCollection : RXObject, IEnumerable
    {
        readonly Table t;
        internal ColumnsCollection(Table t) { this.t = t; }
        public Column this[int index] => index >= 0 && index < t.ColW.Count ? new Column(t, index) : throw new ArgumentOutOfRangeException(nameof(index));
        public IEnumerator GetEnumerator() { for (var i = 0; i < t.ColW.Count; i++) yield return new Column(t, i); }
    }
}
