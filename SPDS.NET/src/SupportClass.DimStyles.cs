/*
 * Helpers on the SupportClass partial class for AutoCAD drawings: linetype and dimension style
 * lookups, creation of two dimension styles, rescaling of single dimensions, a routine that fits
 * arcs to the overlapping spans of two polylines, a vertex-average center, and UCS-to-WCS
 * conversion. CreateDimStyles writes the linear and angular styles once per drawing. RescaleDim
 * later multiplies the same base sizes on individual dimensions, so the two sets of numbers must
 * be kept in step. UpdateInitStyles relies on the linear style already existing and writes its
 * name into locked grid styles inside the caller's transaction. UcsToWcs builds its matrix through
 * GetUcsMatrix, which asks IsPaperSpace whether the paper-space UCS applies.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Styles;
using Exception = System.Exception;

namespace SPDS.NET
{
    /// <summary>
    /// Supporting class for commands
    /// </summary>
    public static partial class SupportClass
    {
        /// <summary>
        /// Evaluated once, when the class is first used. It is true only when IsCivilApplication()
        /// returns true and the host version is exactly 22.0, and it is not re-checked later.
        /// </summary>
        public static bool IsCivil2018 = IsCivilApplication() && Application.Version.Major == 22 && Application.Version.Minor == 0;

        /// <summary>
        /// Scans the linetype table record by record and returns the first record whose name
        /// matches under ordinal, case-ignoring comparison, so "dashed" matches "DASHED". Returns
        /// ObjectId.Null when no name matches. It only reads through an open-close transaction and
        /// takes no document lock.
        /// </summary>
        public static ObjectId GetLineTypeId(Document doc, string linetypename)
        {
            ObjectId linetypeid = ObjectId.Null;
            using (OpenCloseTransaction ltr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                LinetypeTable table = (LinetypeTable)ltr.GetObject(doc.Database.LinetypeTableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                {
                    LinetypeTableRecord ltt = (LinetypeTableRecord)ltr.GetObject(id, OpenMode.ForRead);
                    if (string.Compare(ltt.Name, linetypename, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        linetypeid = id;
                        break;
                    }
                }
                ltr.Commit();
            }
            return linetypeid;
        }        

        /// <summary>
        /// Adds the linear style ConstantClass.DimStyleName and the angular style
        /// ConstantClass.DimAngularStyleName, each only when no style of that name exists. Repeated
        /// calls therefore leave existing styles and their edited settings untouched. Returns at
        /// once when the document has no database.
        /// </summary>
        public static void CreateDimStyles(Document doc)
        {
            if (doc.Database == null)
                return;
            // The lock is needed because the dimension style table is opened for write and new
            // records are added to it.
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    BlockTable bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);
                    DimStyleTable dt = (DimStyleTable)tr.GetObject(doc.Database.DimStyleTableId, OpenMode.ForWrite);
                    // Fetched once and shared, since both new styles take this text style id as
                    // Dimtxsty.
                    ObjectId stid = GetTextStyleId(ConstantClass.TextStyleName);
                    if (!dt.Has(ConstantClass.DimStyleName))
                    {
                        //устанавливаем стрелку - засечку
                        string dimblk = "DIMBLK";
                        string oblique = "_OBLIQUE";
                        // The current DIMBLK value is kept so it can be put back once the style
                        // has its arrowhead.
                        string oldblk = Application.GetSystemVariable(dimblk).ToString();
                        // Setting DIMBLK to the oblique arrowhead makes AutoCAD define a block of
                        // that name in the block table. The bt[oblique] lookup below relies on
                        // that block being present.
                        Application.SetSystemVariable(dimblk, oblique);

                        //создаем стиль размеров для линейных
                        DimStyleTableRecord dtr = new DimStyleTableRecord
                        {
                            Name = ConstantClass.DimStyleName,

                            Dimexe = 1.25,
                            Dimexo = 0.625,
                            Dimfrac = 0,
                            Dimgap = 0.625,
                            Dimjogang = 0.785398163397448,
                            Dimjust = 0,
                            Dimldrblk = ObjectId.Null,
                            Dimlfac = 1.0,
                            Dimlim = false,
                            Dimlunit = 2,
                            Dimlwd = LineWeight.ByLayer,
                            Dimdli = 3.75,
                            Dimdle = 2.0,
                            Dimdec = 0,
                            Dimclrt = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimalt = false,
                            Dimaltd = 3,
                            Dimaltf = 0.03937007874016,
                            Dimaltrnd = 0.0,
                            Dimalttd = 3,
                            Dimalttz = 0,
                            Dimaltu = 3,
                            Dimlwe = LineWeight.ByLayer,
                            Dimaltz = 0,
                            Dimasz = 2.5,
                            Dimatfit = 3,
                            Dimaunit = 1,
                            Dimazin = 2,
                            Dimcen = 2.5,
                            Dimclrd = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimclre = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimarcsym = 0,
                            Dimrnd = 0.0,
                            Dimsah = false,
                            Dimscale = 1.0,
                            Dimtsz = 0,
                            Dimtvp = 0,
                            Dimtxsty = stid,
                            Dimtxt = 2.5,
                            Dimtxtdirection = false,
                            Dimtzin = 8,
                            Dimupt = false,
                            Dimzin = 8,
                            DimfxlenOn = false,
                            Dimfxlen = 1.0,
                            Dimblk = bt[oblique],
                            Dimblk1 = ObjectId.Null,
                            Dimblk2 = ObjectId.Null,
                            Dimtp = 0.0,
                            Dimadec = 0,
                            Dimtolj = 0,
                            Dimtoh = false,
                            Dimsd1 = false,
                            Dimsd2 = false,
                            Dimse1 = false,
                            Dimse2 = false,
                            Dimsoxd = false,
                            Dimtad = 1,
                            Dimtol = false,
                            Dimtdec = 0,
                            Dimtfill = 1,
                            Dimtfillclr = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimtih = false,
                            Dimtix = false,
                            Dimtm = 0,
                            Dimtmove = 1,
                            Dimtofl = true,
                            Dimtfac = 1,
                            Annotative = AnnotativeStates.NotApplicable
                        };
                        // The record is added to the table and then registered with the
                        // transaction, so it is written on Commit and discarded if the transaction
                        // ends without one.
                        dt.Add(dtr);
                        tr.AddNewlyCreatedDBObject(dtr, true);
                        // Restoring DIMBLK comes after the style already holds the arrowhead id.
                        // Any failure while writing the variable back is swallowed, so the new
                        // style is still committed.
                        try
                        {
                            // An empty previous value is written back as the default arrowhead.
                            Application.SetSystemVariable(dimblk, string.IsNullOrEmpty(oldblk) ? "." : oldblk);
                        }
                        catch { }
                    }
                    // The angular style repeats the linear style's values field for field except
                    // Dimblk. Its Dimblk is ObjectId.Null, so angular dimensions use the default
                    // arrowhead instead of the oblique tick, and DIMBLK is not touched here.
                    if (!dt.Has(ConstantClass.DimAngularStyleName))
                    {
                        //создаем стиль размеров для угловых
                        DimStyleTableRecord dtr = new DimStyleTableRecord
                        {
                            Name = ConstantClass.DimAngularStyleName,

                            Dimexe = 1.25,
                            Dimexo = 0.625,
                            Dimfrac = 0,
                            Dimgap = 0.625,
                            Dimjogang = 0.785398163397448,
                            Dimjust = 0,
                            Dimldrblk = ObjectId.Null,
                            Dimlfac = 1.0,
                            Dimlim = false,
                            Dimlunit = 2,
                            Dimlwd = LineWeight.ByLayer,
                            Dimdli = 3.75,
                            Dimdle = 2.0,
                            Dimdec = 0,
                            Dimclrt = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimalt = false,
                            Dimaltd = 3,
                            Dimaltf = 0.03937007874016,
                            Dimaltrnd = 0.0,
                            Dimalttd = 3,
                            Dimalttz = 0,
                            Dimaltu = 3,
                            Dimlwe = LineWeight.ByLayer,
                            Dimaltz = 0,
                            Dimasz = 2.5,
                            Dimatfit = 3,
                            Dimaunit = 1,
                            Dimazin = 2,
                            Dimcen = 2.5,
                            Dimclrd = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimclre = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimarcsym = 0,
                            Dimrnd = 0.0,
                            Dimsah = false,
                            Dimscale = 1,
                            Dimtsz = 0.0,
                            Dimtvp = 0.0,
                            Dimtxsty = stid,
                            Dimtxt = 2.5,
                            Dimtxtdirection = false,
                            Dimtzin = 8, 
                            Dimupt = false,
                            Dimzin = 8, 
                            DimfxlenOn = false,
                            Dimfxlen = 1.0,
                            Dimblk = ObjectId.Null,
                            Dimblk1 = ObjectId.Null,
                            Dimblk2 = ObjectId.Null,
                            Dimtp = 0.0,
                            Dimadec = 0,
                            Dimtolj = 0,
                            Dimtoh = false,
                            Dimsd1 = false,
                            Dimsd2 = false,
                            Dimse1 = false,
                            Dimse2 = false,
                            Dimsoxd = false,
                            Dimtad = 1,
                            Dimtol = false,
                            Dimtdec = 0,
                            Dimtfill = 1,
                            Dimtfillclr = Color.FromColorIndex(ColorMethod.ByBlock, 0),
                            Dimtih = false,
                            Dimtix = false,
                            Dimtm = 0,
                            Dimtmove = 1, 
                            Dimtofl = true, 
                            Dimtfac = 1,
                            Annotative = AnnotativeStates.NotApplicable
                        };
                        dt.Add(dtr);
                        tr.AddNewlyCreatedDBObject(dtr, true);
                    }
                    // One commit writes whichever of the two styles were created; when neither was
                    // missing, nothing changes.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Применить средний мастшаб для размерного стиля
        /// </summary>
        /// <param name="dim">Ссылка на Avalable Aligned Dimension</param>
        /// <param name="scale">Масштаб</param>
        public static void RescaleDim(this AlignedDimension dim, double scale)
        {
            // Each size is the linear style's base value multiplied by scale and set as an
            // override on this one dimension, which must be open for write. For scale 2, Dimtxt
            // and Dimasz become 5.0 and Dimexo 1.25.
            dim.Dimexe = 1.25 * scale;
            dim.Dimexo = 0.625 * scale;
            dim.Dimgap = 0.625 * scale;
            // The jog angle is an angle, not a length, so it is reset to the style's value without
            // scaling.
            dim.Dimjogang = 0.785398163397448;
            dim.Dimdli = 3.75 * scale;
            dim.Dimdle = 2.0 * scale;
            dim.Dimaltf = 0.03937007874016 * scale;
            dim.Dimasz = 2.5 * scale;
            dim.Dimcen = 2.5 * scale;
            dim.Dimtxt = 2.5 * scale;
        }

        /// <summary>
        /// Sets the same scaled overrides on an angular dimension. These numbers must match the
        /// AlignedDimension overload and CreateDimStyles for both kinds of dimension to look alike
        /// at one scale.
        /// </summary>
        public static void RescaleDim(this Point3AngularDimension dim, double scale)
        {
            dim.Dimexe = 1.25 * scale;
            dim.Dimexo = 0.625 * scale;
            dim.Dimgap = 0.625 * scale;
            dim.Dimjogang = 0.785398163397448;
            dim.Dimdli = 3.75 * scale;
            dim.Dimdle = 2.0 * scale;
            dim.Dimaltf = 0.03937007874016 * scale;
            dim.Dimasz = 2.5 * scale;
            dim.Dimcen = 2.5 * scale;
            dim.Dimtxt = 2.5 * scale;
        }

        /// <summary>
        /// Получить id размерного стиля по имени
        /// </summary>
        /// <param name="db">База данных</param>
        /// <param name="dimstylename">Имя размерного стиля</param>
        /// <returns>Id размерного стиля</returns>
        public static ObjectId GetDimStyleId(Database db, string dimstylename)
        {
            // Stays Null only when the table has no records at all.
            ObjectId dimstyleid = ObjectId.Null;
            using (OpenCloseTransaction ltr = db.TransactionManager.StartOpenCloseTransaction())
            {
                DimStyleTable table = (DimStyleTable)ltr.GetObject(db.DimStyleTableId, OpenMode.ForRead);
                foreach (ObjectId id in table)
                {
                    DimStyleTableRecord dim = (DimStyleTableRecord)ltr.GetObject(id, OpenMode.ForRead);
                    // The first record seen becomes the fallback, so a name that is not found
                    // returns the table's first style rather than Null.
                    if (dimstyleid == ObjectId.Null)
                        dimstyleid = id;
                    // Names are compared exactly and case-sensitively, unlike the case-ignoring
                    // linetype lookup.
                    if (dim.Name == dimstylename)
                    {
                        dimstyleid = id;
                        break;
                    }
                }
                ltr.Commit();
            }
            return dimstyleid;
        }

        /// <summary>
        /// Обновить размерный стиль в стилях, зафиксированных в чертежах
        /// </summary>
        /// <param name="db">База данных</param>
        /// <param name="trans">Транзакция</param>
        public static void UpdateInitStyles(Database db, Transaction trans)
        {
            // Uses the caller's transaction and does not commit it, so the caller decides whether
            // the written style data is kept.
            DimStyleTable dt = (DimStyleTable)trans.GetObject(db.DimStyleTableId, OpenMode.ForRead);
            DimStyleTableRecord dimrecord = null;
            foreach (ObjectId id in dt)
            {
                DimStyleTableRecord dim = (DimStyleTableRecord)trans.GetObject(id, OpenMode.ForRead);
                // Exact, case-sensitive match on the linear style name. When the drawing lacks
                // that style, the method does nothing.
                if (dim.Name.Equals(ConstantClass.DimStyleName))
                {
                    dimrecord = dim;
                    break;
                }
            }
            if (dimrecord != null)
            {
                // Only items of this collection that are locked axis grid styles are rewritten;
                // all others are skipped.
                var collection = MainClass.GetStylesByDoc(null);
                foreach (BaseStyleClass bstyle in collection.Items)
                {
                    // Line and arc grids are separate style types, so each is cast to its own
                    // class. The name written always equals ConstantClass.DimStyleName, because
                    // dimrecord was matched on it.
                    if (bstyle.StyleType == EntityTypeEnum.AxisLineGrid && bstyle.Locked)
                    {
                        AxisLineGridStyleClass mstyle = (AxisLineGridStyleClass)bstyle;
                        mstyle.DimStyleName = dimrecord.Name;
                        XDataClass.Styles.WriteStyle(db, trans, mstyle, false);
                    }
                    if (bstyle.StyleType == EntityTypeEnum.AxisArcGrid && bstyle.Locked)
                    {
                        AxisArcGridStyleClass mstyle = (AxisArcGridStyleClass)bstyle;
                        mstyle.DimStyleName = dimrecord.Name;
                        XDataClass.Styles.WriteStyle(db, trans, mstyle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Получить две срединных линии между входящими полилиниями
        /// </summary>
        /// <param name="_pline1">Первая полилиния</param>
        /// <param name="_pline2">Вторая полилиния</param>
        /// <param name="b1">Ширина для первой полилинии</param>
        /// <param name="b2">Ширина для второй полилинии</param>
        /// <returns>Выходной список</returns>
        public static List<Polyline> GetMinMidLines(Polyline _pline1, Polyline _pline2, double b1, double b2)
        {
            // Returns two polylines of two vertices each, one on each input, spanning the stretch
            // where the inputs overlap. Each carries a bulge that makes it an arc through the
            // middle of that stretch. b1 and b2 only set the sign of each bulge, not its size. The
            // new polylines are in no database and belong to the caller.
            var temporary = new List<Polyline>(); 

            Point3d _p1 = _pline1.StartPoint;
            Point3d _p2 = _pline1.EndPoint;
            Point3d _p3 = _pline2.StartPoint;
            Point3d _p4 = _pline2.EndPoint;
            // Projects the second polyline's ends onto the first, with extension allowed, to find
            // where the second one starts and ends along the first.
            Point3d _p5 = _pline1.GetClosestPointTo(_p3, true);
            Point3d _p6 = _pline1.GetClosestPointTo(_p4, true);

            double _l1 = _pline1.GetDistAtPoint(_p1); double _l2 = _pline1.GetDistAtPoint(_p5);
            double _l3 = _pline1.GetDistAtPoint(_p2); double _l4 = _pline1.GetDistAtPoint(_p6);

            // _l1 is the first polyline's start, so fp moves forward to the second polyline's
            // projected start when that lies further along. lp likewise pulls back to the
            // projected end when that comes first. With a first polyline 100 long and projections
            // at 20 and 90, fp sits at 20 and lp at 90.
            Point3d fp = _l1 < _l2 ? _p5 : _p1;       //try to fix near points
            Point3d lp = _l4 < _l3 ? _p6 : _p2;       //try to fix near points

            // Without extension, these are the matching span ends on the second polyline itself.
            Point3d _p7 = _pline2.GetClosestPointTo(fp, false);
            Point3d _p8 = _pline2.GetClosestPointTo(lp, false);

            double _p1d = _pline1.GetDistAtPoint(fp); double _p2d = _pline1.GetDistAtPoint(lp);
            double _p3d = _pline2.GetDistAtPoint(_p7); double _p4d = _pline2.GetDistAtPoint(_p8);

            // Points halfway along each clipped span, measured by length on the curve rather than
            // on the chord.
            var _p9 = _pline1.GetPointAtDist((_p1d + _p2d) / 2.0);
            var _p10 = _pline2.GetPointAtDist((_p3d + _p4d) / 2.0);

            // Temporary chords between the span ends, disposed after use; they only supply lengths
            // and chord midpoints.
            using (var _l5 = new Line(fp, lp))
            {
                using (var _l6 = new Line(_p7, _p8))
                {
                    var _p11 = _l5.GetPointAtDist(_l5.Length / 2.0);
                    var _p12 = _l6.GetPointAtDist(_l6.Length / 2.0);

                    // The distance from curve midpoint to chord midpoint is the sagitta of each
                    // span, and it is zero when the span is straight.
                    double f1 = _p9.DistanceTo(_p11);
                    double f2 = _p10.DistanceTo(_p12);

                    // A negative width flips the bulge sign, which puts the arc on the other side
                    // of its chord.
                    int f3 = 1;
                    if (b1 < 0) f3 = -1;
                    int f4 = 1;
                    if (b2 < 0) f4 = -1;

                    var _pa = new Polyline();
                    // Bulge is the sagitta divided by half the chord. A chord of 10 with sagitta 1
                    // gives 0.2, or -0.2 when b1 is negative. Only X and Y are used, so the
                    // results lie at zero elevation.
                    _pa.AddVertexAt(0, new Point2d(fp.X, fp.Y), 2.0 * f1 * f3 / _l5.Length, 0, 0);
                    // The end vertex has bulge 0 because no segment follows it.
                    _pa.AddVertexAt(1, new Point2d(lp.X, lp.Y), 0, 0, 0);
                    var _pb = new Polyline();
                    _pb.AddVertexAt(0, new Point2d(_p7.X, _p7.Y), 2.0 * f2 * f4 / _l6.Length, 0, 0);
                    _pb.AddVertexAt(1, new Point2d(_p8.X, _p8.Y), 0, 0, 0);

                    temporary.Add(_pa);
                    temporary.Add(_pb);
                }
            }
            return temporary;
        }

        /// <summary>
        /// Вычисление центра полилинии
        /// На основе расчета центроида
        /// </summary>
        /// <param name="pline">Полилиния</param>
        /// <returns>Точка - центроид</returns>
        public static Point2d GetPlineCentroid(Polyline pline)
        {
            // Averages vertex coordinates, so every vertex counts equally whatever the segment
            // lengths or bulges; corners (0,0), (2,0), (2,2), (0,2) give (1,1). With no vertices,
            // both sums are divided by zero and the result is NaN.
            int vertexCount = pline.NumberOfVertices;
            double sumx = 0;
            double sumy = 0;
            for (int counter = 0; counter < vertexCount; counter++)
            {
                var pp = pline.GetPoint2dAt(counter);
                sumx = sumx + pp.X;
                sumy = sumy + pp.Y;
            }
            return new Point2d(sumx / vertexCount, sumy / vertexCount);
        }
        
        /// <summary>
        /// Преобразование координат UCS в координаты WCS
        /// </summary>
        /// <param name="pt">Координаты исходной точки</param>
        /// <returns>Координаты выходной точки</returns>
        public static Point3d UcsToWcs(Point3d pt)
        {
            // Uses the working database's UCS, model or paper as GetUcsMatrix decides, regardless
            // of where the point came from.
            Matrix3d trans = GetUcsMatrix(HostApplicationServices.WorkingDatabase);
            return pt.TransformBy(trans);
        }

        /// <summary>
        /// Is given database in paper space
        /// </summary>
        /// <param name="db">Database</param>
        /// <returns>Result</returns>
        public static bool IsPaperSpace(Database db)
        {
            // TileMode set means the Model tab is active, so paper space cannot be current.
            if (db.TileMode)
                return false;
            // The current viewport comes from the active document's editor, so the answer fits db
            // only when db belongs to that document. On a layout, the result is true when the
            // paper space viewport itself is current rather than a model-space viewport.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            return db.PaperSpaceVportId == ed.CurrentViewportObjectId;
        }

        /// <summary>
        /// Получить матрицу UCS для базы данных
        /// </summary>
        /// <param name="db">База данных</param>
        public static Matrix3d GetUcsMatrix(Database db)
        { 
            // The paper-space UCS is used when IsPaperSpace reports it; otherwise the model-space
            // UCS.
            Point3d org;
            Vector3d dx, dy;
            if (IsPaperSpace(db))
            {
                org = db.Pucsorg;
                dx = db.Pucsxdir;
                dy = db.Pucsydir;
            }
            else
            {
                org = db.Ucsorg;
                dx = db.Ucsxdir;
                dy = db.Ucsydir;
            }
            // The z axis is the cross product of the stored x and y directions, completing a
            // right-handed system.
            Vector3d dz = dx.CrossProduct(dy);
            // Maps world axes onto the UCS axes, so a point given in UCS coordinates comes out in
            // WCS. With the UCS origin at (10,0,0) and world-aligned axes, (1,2,0) becomes
            // (11,2,0).
            return Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, org, dx, dy, dz);
        }
    }
}
