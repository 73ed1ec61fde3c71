using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace SPDS.NET
{
    public static partial class SupportClass
    {
        #region Points and vectors
        public static Point2d Point3DTo2D(this Point3d p) => new Point2d(p.X, p.Y);
        public static Point2d Point3dTo2d(this Point3d p) => new Point2d(p.X, p.Y);
        public static Point3d Point2DTo3D(this Point2d p) => new Point3d(p.X, p.Y, 0.0);
        /// <summary>
        /// A missing point gives the origin.
        /// </summary>
        public static Point3d Point3DnTo3D(Point3d? p) => p ?? Point3d.Origin;
        public static Point2d Point2dIncrease(this Point3d p, double dx, double dy = 0.0) => new Point2d(p.X + dx, p.Y + dy);
        public static Point2d Point2dIncrease(this Point2d p, double dx, double dy = 0.0) => new Point2d(p.X + dx, p.Y + dy);
        public static Point3d Point3dIncrease(this Point3d p, double dx, double dy = 0.0, double dz = 0.0) => new Point3d(p.X + dx, p.Y + dy, p.Z + dz);
        public static Point3d ToPoint(this Vector3d v) => new Point3d(v.X, v.Y, v.Z);
        public static double ToRadian(double degrees) => degrees * Math.PI / 180.0;
        public static double ToDegree(double radians) => radians * 180.0 / Math.PI;
        public static Point3d GetMidPoint3D(this Line line) => GetPoint3dMid(line.StartPoint, line.EndPoint);
        public static Point2d GetMidPoint2D(this Line line) => GetPoint2dMid(line.StartPoint, line.EndPoint);
        /// <summary>
        /// Turns the line round in place and returns it.
        /// </summary>
        public static Line Reverse(this Line line) { line.ReverseCurve(); return line; }
        public static bool IsLinesParallels(this Line l1, Line l2) => (l1.EndPoint - l1.StartPoint).GetNormal().CrossProduct((l2.EndPoint - l2.StartPoint).GetNormal()).Length < 1e-9;
        /// <summary>
        /// True when the path p1 → p2 → p3 turns clockwise (seen from +Z).
        /// </summary>
        public static bool Clockwise(this Point3d p1, Point3d p2, Point3d p3) => (p2 - p1).CrossProduct(p3 - p1).Z < 0;
        /// <summary>
        /// Angle from v1 to v2, positive when v2 lies clockwise of v1, negative otherwise.
        /// </summary>
        public static double GetClockwiseAngle(Vector3d v1, Vector3d v2) => v1.CrossProduct(v2).Z > 0 ? -v1.GetAngleTo(v2) : v1.GetAngleTo(v2);
        /// <summary>
        /// Bulge of the arc's sweep, negative for a clockwise run.
        /// </summary>
        public static double GetBulge(this Arc arc, bool clockwise = false)
        {
            double sweep = arc.EndAngle - arc.StartAngle;
            if (sweep < 0) sweep += 2 * Math.PI;
            return (clockwise ? -1 : 1) * Math.Tan(sweep / 4.0);
        }
        /// <summary>
        /// Side of the line (start → end) on which the point lies; a point on the line counts as right.
        /// Right is the counter-clockwise side, as GetNormal turns the right normal (+90°) and the builders read it.
        /// </summary>
        public static OrientationSideEnum GetSide(this Point3d pt, Line line) =>
            (line.EndPoint - line.StartPoint).CrossProduct(pt - line.StartPoint).Z < 0 ? OrientationSideEnum.Left : OrientationSideEnum.Rigth;
        /// <summary>
        /// Side of the polyline, taken at the segment nearest to the point, in the polyline's direction.
        /// </summary>
        public static OrientationSideEnum GetSide(this Point3d pt, Polyline pline)
        {
            Point3d cp = pline.GetClosestPointTo(pt, false);
            int i = SegmentAt(pline, cp);
            Vector3d dir = pline.GetSegmentType(i) == SegmentType.Arc ? pline.GetArcSegmentAt(i).GetTangent(cp).Direction : pline.GetLineSegmentAt(i).Direction;
            return dir.CrossProduct(pt - cp).Z < 0 ? OrientationSideEnum.Left : OrientationSideEnum.Rigth;
        }
        /// <summary>
        /// Index of the polyline segment that holds the point cp lying on it.
        /// </summary>
        private static int SegmentAt(Polyline pl, Point3d cp) =>
            Math.Max(0, Math.Min(pl.Closed ? pl.NumberOfVertices - 1 : pl.NumberOfVertices - 2, (int)Math.Floor(pl.GetParameterAtPoint(cp))));
        public static bool IsPointOnPline(Polyline pline, Point3d pt) => pline.GetClosestPointTo(pt, false).DistanceTo(pt) < ConstantClass.Approx;
        public static Point3d GetClosestPointTo(Curve curve, Point3d pt, bool extend) => curve.GetClosestPointTo(pt, extend);
        /// <summary>
        /// The straight piece of a line or polyline under the picked point; null on an arc segment or another entity.
        /// </summary>
        public static Line GetLineSegmentByPoint(Entity ent, Point3d pick)
        {
            if (ent is Line l) return new Line(l.StartPoint, l.EndPoint);
            if (!(ent is Polyline pl) || pl.NumberOfVertices < 2) return null;
            int i = SegmentAt(pl, pl.GetClosestPointTo(pick, false));
            if (pl.GetSegmentType(i) != SegmentType.Line) return null;
            LineSegment3d seg = pl.GetLineSegmentAt(i);
            return new Line(seg.StartPoint, seg.EndPoint);
        }
        /// <summary>
        /// The two outer tangents of two circles, each from its point on c1 to its point on c2.
        /// Empty when one circle lies inside the other.
        /// </summary>
        public static List<Line> GetCirclesTangent(Circle c1, Circle c2)
        {
            var lines = new List<Line>();
            Vector3d d = c2.Center - c1.Center;
            double len = d.Length;
            if (len <= Math.Abs(c1.Radius - c2.Radius) || len < ConstantClass.Approx) return lines;
            double a = Math.Acos((c1.Radius - c2.Radius) / len);
            foreach (double s in new[] { a, -a })
            {
                Vector3d n = d.GetNormal().RotateBy(s, Vector3d.ZAxis);
                lines.Add(new Line(c1.Center + n * c1.Radius, c2.Center + n * c2.Radius));
            }
            return lines;
        }
        /// <summary>
        /// Size of a text's extents (width along X, height along Y).
        /// </summary>
        public static System.Windows.Size GetTextSize(Entity text)
        {
            Extents3d ext = text.GeometricExtents;
            return new System.Windows.Size(ext.MaxPoint.X - ext.MinPoint.X, ext.MaxPoint.Y - ext.MinPoint.Y);
        }
        public static Extents3d GetBlockExtents(this DBText text) => text.GeometricExtents;
        public static double GetAngleStepValue(this AngleStepEnum step)
        {
            switch (step)
            {
                case AngleStepEnum.Angle_15: return ToRadian(15);
                case AngleStepEnum.Angle_30: return ToRadian(30);
                case AngleStepEnum.Angle_45: return ToRadian(45);
                case AngleStepEnum.Angle_90: return ToRadian(90);
                default: return 0.0;
            }
        }
        /// <summary>
        /// Lap joint: the fillet on the crossing pts[0] of the two plate outlines, a triangle whose
        /// legs run along each plate's edge away from the other plate, as long as a fifth of ln.
        /// </summary>
        public static List<Polyline> GetPlinesForWeldAssembly3(Polyline pl1, Polyline pl2, LineSegment3d ln, List<Point3d> pts)
        {
            var result = new List<Polyline>();
            Point3d p = pts[0];
            double leg = ln.Length / 5.0;
            Point3d? a = EdgePointOutside(pl1, pl2, p, leg), b = EdgePointOutside(pl2, pl1, p, leg);
            if (a == null || b == null) return result;
            var pline = new Polyline();
            pline.AddVertexAt(0, p.Point3DTo2D(), 0, 0, 0);
            pline.AddVertexAt(1, a.Value.Point3DTo2D(), 0, 0, 0);
            pline.AddVertexAt(2, b.Value.Point3DTo2D(), 0, 0, 0);
            pline.AddVertexAt(3, p.Point3DTo2D(), 0, 0, 0);
            result.Add(pline);
            return result;
        }
        /// <summary>
        /// The point at distance leg from p along the edge of plate that passes through p, on the
        /// side that lies outside the other plate.
        /// </summary>
        private static Point3d? EdgePointOutside(Polyline plate, Polyline other, Point3d p, double leg)
        {
            double d = plate.GetDistAtPoint(plate.GetClosestPointTo(p, false));
            foreach (double at in new[] { d + leg, d - leg, d - leg + plate.Length, d + leg - plate.Length })
            {
                if (at < 0 || at > plate.Length) continue;
                Point3d q = plate.GetPointAtDist(at);
                if (!IsInside(other, q)) return q;
            }
            return null;
        }
        /// <summary>
        /// Even-odd test of a point against the polygon of a polyline's vertices.
        /// </summary>
        private static bool IsInside(Polyline pl, Point3d q)
        {
            bool inside = false;
            for (int i = 0, j = pl.NumberOfVertices - 1; i < pl.NumberOfVertices; j = i++)
            {
                Point2d a = pl.GetPoint2dAt(i), b = pl.GetPoint2dAt(j);
                if ((a.Y > q.Y) != (b.Y > q.Y) && q.X < (b.X - a.X) * (q.Y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
            }
            return inside;
        }
        #endregion

        #region Drawing: layers, text styles, dimension styles
        /// <summary>
        /// Name of the annotation scales context collection.
        /// </summary>
        private const string annoScalesDict = "ACDB_ANNOTATIONSCALES";

        private static Database ActiveDb => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database ?? HostApplicationServices.WorkingDatabase;

        /// <summary>
        /// Name → id of every record of a symbol table (erased ones left out), in table order.
        /// </summary>
        private static List<KeyValuePair<string, ObjectId>> GetRecords(Database db, ObjectId tableId)
        {
            var list = new List<KeyValuePair<string, ObjectId>>();
            if (db == null) return list;
            using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
            {
                var table = (SymbolTable)tr.GetObject(tableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                {
                    var rec = (SymbolTableRecord)tr.GetObject(id, OpenMode.ForRead);
                    if (!rec.IsErased) list.Add(new KeyValuePair<string, ObjectId>(rec.Name, id));
                }
                tr.Commit();
            }
            return list;
        }
        private static ObjectId FindRecord(ObjectId tableId, string name, Database db = null)
        {
            db = db ?? ActiveDb;
            return string.IsNullOrEmpty(name) || db == null ? ObjectId.Null
                : GetRecords(db, tableId).FirstOrDefault(r => string.Equals(r.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        }
        private static ObjectId IdFromHandle(long handle)
        {
            Database db = ActiveDb;
            return handle != 0 && db != null && db.TryGetObjectId(new Handle(handle), out ObjectId id) && !id.IsErased ? id : ObjectId.Null;
        }
        private static string RecordName(ObjectId id)
        {
            if (id.IsNull) return null;
            using (OpenCloseTransaction tr = id.Database.TransactionManager.StartOpenCloseTransaction())
            {
                string name = (tr.GetObject(id, OpenMode.ForRead) as SymbolTableRecord)?.Name;
                tr.Commit();
                return name;
            }
        }

        public static ObjectId GetLayerIdByName(this string name) => FindRecord(ActiveDb?.LayerTableId ?? ObjectId.Null, name);
        public static bool GetLayerHandle(string name, ref long handle)
        {
            ObjectId id = GetLayerIdByName(name);
            if (id.IsNull) return false;
            handle = id.Handle.Value;
            return true;
        }
        public static string GetLayerNameByHandle(long handle) => RecordName(IdFromHandle(handle));
        /// <summary>
        /// Colour of the layer with this handle; ByLayer when there is no such layer.
        /// </summary>
        public static Color GetLayerColor(this long handle)
        {
            ObjectId id = IdFromHandle(handle);
            if (id.IsNull) return Color.FromColorIndex(ColorMethod.ByLayer, 256);
            using (OpenCloseTransaction tr = id.Database.TransactionManager.StartOpenCloseTransaction())
            {
                Color c = ((LayerTableRecord)tr.GetObject(id, OpenMode.ForRead)).Color;
                tr.Commit();
                return c;
            }
        }
        public static Color GetCurrentLayerColor() => GetLayerColor(ActiveDb.Clayer.Handle.Value);
        /// <summary>
        /// Names of the drawing's layers; with withCurrent the "current layer" entry comes first.
        /// </summary>
        public static List<string> GetActiveDocumentLayers(bool withCurrent)
        {
            var list = withCurrent ? new List<string> { MainClass.lang.Common.CurrentLayer } : new List<string>();
            Database db = ActiveDb;
            if (db != null) list.AddRange(GetRecords(db, db.LayerTableId).Select(r => r.Key));
            return list;
        }
        /// <summary>
        /// Puts the entity on the named layer when the drawing has it; otherwise the layer stays.
        /// </summary>
        public static void SetLayer(this Entity ent, string layerName)
        {
            Database db = ent.Database ?? ActiveDb;
            ObjectId id = db == null ? ObjectId.Null : FindRecord(db.LayerTableId, layerName, db);
            if (!id.IsNull) ent.LayerId = id;
        }
        /// <summary>
        /// Colours every entity with the owner's colour, or with the style colour when the owner's is ByBlock.
        /// </summary>
        public static void SetColor(IEnumerable<Entity> ents, Color ownerColor, Color styleColor)
        {
            Color c = ownerColor.ColorMethod == ColorMethod.ByBlock ? styleColor : ownerColor;
            foreach (Entity e in ents) e.Color = c;
        }

        public static ObjectId GetTextStyleId(string name) => FindRecord(ActiveDb?.TextStyleTableId ?? ObjectId.Null, name);
        public static List<string> GetActiveDocumentTextStyles()
        {
            Database db = ActiveDb;
            return db == null ? new List<string>() : GetRecords(db, db.TextStyleTableId).Select(r => r.Key).ToList();
        }
        public static bool GetTextStylesHandle(string name, ref long handle)
        {
            ObjectId id = GetTextStyleId(name);
            if (id.IsNull) return false;
            handle = id.Handle.Value;
            return true;
        }
        /// <summary>
        /// Name of the style that the properties' handle names; the stored name when the handle is stale.
        /// </summary>
        public static string GetTextStyleNameFromHandle(this TextPropClass props) => RecordName(IdFromHandle(props.StyleHandle)) ?? props.Name;
        /// <summary>
        /// The style of the properties (by handle, else by name); ObjectId.Null when neither is in the drawing.
        /// </summary>
        private static ObjectId TextStyleOf(TextPropClass props)
        {
            ObjectId id = IdFromHandle(props.StyleHandle);
            return id.IsNull ? GetTextStyleId(props.Name) : id;
        }
        /// <summary>
        /// Gives the text the style of the properties, if the drawing has it.
        /// </summary>
        public static ObjectId GetTextStyleIDFromHandle(this TextPropClass props, DBText text)
        {
            ObjectId id = TextStyleOf(props);
            if (!id.IsNull) text.TextStyleId = id;
            return id;
        }
        public static ObjectId GetTextStyleIDFromHandle(this TextPropClass props, MText text)
        {
            ObjectId id = TextStyleOf(props);
            if (!id.IsNull) text.TextStyleId = id;
            return id;
        }

        public static List<DimStyle> GetAllDimStyles()
        {
            Database db = ActiveDb;
            return db == null ? new List<DimStyle>() : GetRecords(db, db.DimStyleTableId).Select(r => new DimStyle { Name = r.Key, Id = r.Value }).ToList();
        }
        /// <summary>
        /// The named dimension style, else the drawing's first one (null in an empty table).
        /// </summary>
        public static DimStyle GetDimStyleByName(string name)
        {
            List<DimStyle> all = GetAllDimStyles();
            return all.FirstOrDefault(d => d.Name == name) ?? all.FirstOrDefault();
        }
        public static void LoadLineType(Document doc, string name)
        {
            try { doc.Database.LoadLineTypeFile(name, ConstantClass.FilePathsClass.LineTypeFile); }
            catch (System.Exception) { /* not in the file: the caller keeps ObjectId.Null */ }
        }
        /// <summary>
        /// Square metres per square drawing unit come from this factor squared.
        /// </summary>
        public static double GetAreaConversionFactor() => UnitsConverter.GetConversionFactor(ActiveDb.Insunits, UnitsValue.Meters);
        public static void RegenEntity(this ObjectId id) => Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
        #endregion

        #region Other
        /// <summary>
        /// Format string for a number with this many decimals, e.g. 2 gives "0.00".
        /// </summary>
        public static string GetPrecision(int decimals) => decimals > 0 ? "0." + new string('0', decimals) : "0";
        /// <summary>
        /// The pattern name written in the enum member's Description.
        /// </summary>
        public static string HatchNameFromBoundingForm(BoundingFormHatchPatternEnum pattern) =>
            (typeof(BoundingFormHatchPatternEnum).GetField(pattern.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute)?.Description ?? pattern.ToString();
        public static string GetHelpFileName() => Path.Combine(Path.GetDirectoryName(typeof(SupportClass).Assembly.Location) ?? "", "SPDSExtension.chm");
        /// <summary>
        /// True inside a Civil host, recognised by a loaded module whose name says so.
        /// </summary>
        public static bool IsCivilApplication() => AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name.IndexOf("Civil", StringComparison.OrdinalIgnoreCase) >= 0);
        /// <summary>
        /// The user fields (code → value) that fill attributes of the same tag.
        /// </summary>
        public static List<DictionaryEntry> GetCustomProperties() =>
            (FieldXmlDataClass.Read()?.Fields ?? new List<FieldClass>()).Select(f => new DictionaryEntry(f.Code, f.Value)).ToList();
        /// <summary>
        /// Display name of an object kind, as the style manager names it.
        /// </summary>
        public static string GetSpdsEntityName<T>() where T : BaseEntityClass
        {
            var s = MainClass.lang.Styles;
            switch (typeof(T).Name)
            {
                case nameof(AxisLineClass): case nameof(AxisArcClass): return s.AxisStyle;
                case nameof(AxisLineGridClass): return s.AxisLineGridStyle;
                case nameof(AxisArcGridClass): return s.AxisArcGridStyle;
                case nameof(PositionalLeaderClass): return s.PositionalLeader;
                case nameof(MultiTextLeaderClass): return s.MTextLeader;
                case nameof(ConstructionMarkLineClass): return s.ConstructionLineMark;
                case nameof(NodalLeaderClass): return s.NodalLeader;
                case nameof(CrestedLeaderClass): return s.CrestedLeader;
                case nameof(ChainLeaderClass): return s.ChainLeader;
                case nameof(NodalSecantLeaderClass): return s.NodalSecantLeader;
                case nameof(LevelMarkClass): return s.LevelMark;
                case nameof(LevelPlanMarkerClass): return s.LevelPlanMark;
                case nameof(NodeMarkClass): return s.NodeMark;
                case nameof(DipKeyClass): return s.DipKey;
                case nameof(HoleFillingClass): return s.HoleFilling;
                case nameof(SectionClass): return s.Section;
                case nameof(ViewClass): return s.View;
                case nameof(ViewLabelClass): return s.ViewLabel;
                case nameof(BoundingFormClass): return s.BoundingForm;
                case nameof(FormatClass): return s.Format;
                case nameof(BasicNotesClass): return s.BasicInscription;
                case nameof(WeldJointClass): return s.WeldJoint;
                case nameof(WeldLegClass): return s.WeldLeg;
                case nameof(WeldAssemblyClass): return s.WeldAssembly;
                case nameof(DeadJointClass): return s.DeadJoin;
                case nameof(BreakClass): return s.Breaking;
                case nameof(FragmentMarkClass): return s.FragmentMark;
                case nameof(AreaMarkerClass): return s.AreaMark;
                case nameof(PositionalMarkClass): return s.PositionalMark;
                case nameof(AllocationRangeClass): return s.AllocationRange;
                case nameof(RevisionMarkClass): return s.RevisionMark;
                case nameof(EndMarkerClass): return s.EndMarker;
                default: return typeof(T).Name;
            }
        }
        public static IAutoNumerator GetAutoNumerator(string start) => new AutoNumerator(start);

        /// <summary>
        /// Continues a name: trailing digits count up ("A9" → "A10"), a trailing letter of the axis
        /// alphabets steps to the next one and carries over ("Я" → "АА"); anything else gets "1" added.
        /// </summary>
        private sealed class AutoNumerator : IAutoNumerator
        {
            private string _current;
            public AutoNumerator(string start) { _current = start ?? ""; }
            public string NextNumber => _current = Next(_current);

            private static string Next(string s)
            {
                int d = s.Length;
                while (d > 0 && char.IsDigit(s[d - 1])) d--;
                if (d < s.Length) return s.Substring(0, d) + (long.Parse(s.Substring(d)) + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (s.Length == 0) return "1";
                List<char> abc = Styles.AxisStyleClass.LettersRU.Contains(s[s.Length - 1]) ? Styles.AxisStyleClass.LettersRU
                    : Styles.AxisStyleClass.LettersEN.Contains(s[s.Length - 1]) ? Styles.AxisStyleClass.LettersEN : null;
                if (abc == null) return s + "1";
                int i = abc.IndexOf(s[s.Length - 1]);
                string head = s.Substring(0, s.Length - 1);
                if (i < abc.Count - 1) return head + abc[i + 1];
                bool carry = head.Length > 0 && abc.Contains(head[head.Length - 1]);
                return (carry ? Next(head) : head + abc[0]) + abc[0];
            }
        }
        #endregion
    }
}
