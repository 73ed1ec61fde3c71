/*
 * Holds the settings of an allocation range mark and turns them into drawing geometry.
 * AllocationRangeClass keeps the style, the two edge lengths, the direction, the annotative flag
 * and the user scale. It writes these to a '|'-separated xdata string and reads them back from an
 * array of prefixed strings. AllocationRangeBuilder takes a polyline whose vertex 1 is the centre
 * point. UpdateEdges moves vertices 0 and 2 to the stored edge lengths, and GetEntities draws a
 * circle, leader lines, solid arrowheads and end ticks from those vertices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Telrarex.Entities;
using SPDS.NET.Interfaces;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Constructors and FromXDataString report failure by setting the inherited Correct flag to
    /// false instead of throwing, so callers must check Correct before using the object.
    /// </summary>
    [PropCategory("allocation")]
    public class AllocationRangeClass : BaseEntityClass, IAnnotative
    {
        #region constructors

        /// <summary>
        /// Defaults come from the document's default style, and the object is marked valid.
        /// </summary>
        public AllocationRangeClass()
        {
            init();
            Correct = true;
        }

        /// <summary>
        /// FirstEdge and SecondEdge are read through their rounding getters, so the copy holds
        /// values rounded to two decimals, not the source's raw values.
        /// </summary>
        public AllocationRangeClass(AllocationRangeClass copy)
            : base(copy)
        {
            Style = copy.Style;
            FirstEdge = copy.FirstEdge;
            SecondEdge = copy.SecondEdge;
            Direction = copy.Direction;
            Anno = copy.Anno;
            UserScale = copy.UserScale;
        }

        /// <summary>
        /// The style is matched by exact, case-sensitive name. If no style matches, the default
        /// style set by init stays in place.
        /// </summary>
        public AllocationRangeClass(AllocationRange ent)
            //Конструктор для совместимости с прежней версией Telrarex
        {
            try
            {
                init();
                List<AllocationRangeStyleClass> astyles = MainClass.GetStylesByDoc(null).GetAllocationRangeStyles();
                AllocationRangeStyleClass setStyle = astyles.FirstOrDefault(s => String.Equals(s.Name, ent.StyleName, StringComparison.Ordinal));
                if (setStyle != null)
                    ChangeStyle(setStyle);

                // Must come after ChangeStyle, which would otherwise overwrite UserScale with the
                // style's value.
                UserScale = ent.OverallScale;
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }
        //Функция инициализации элемента по умолчанию
        private void init()
        {
            // Later steps read Style.Anno and Style.UserScale, so the default style has to be
            // assigned first; both edges start at 10 and Direction at 0.
            EntityType = EntityTypeEnum.AllocationRange;
            Style = (AllocationRangeStyleClass) MainClass.GetStylesByDoc(null).GetDefaultStyle(EntityType);
            FirstEdge = 10;
            SecondEdge = 10;
            Direction = 0;
            Anno = Style.Anno;
            UserScale = Style.UserScale;
        }
        #endregion

        #region PublicProps

        [PropName("firstedge")]
        [Description("")]
        [PropCategory("allocation")]
        [Browsable(true)]
        public double FirstEdge
        {
            // Only the getter rounds: a stored 10.456 reads back as 10.46, and ToXDataString
            // writes the rounded value.
            get { return Math.Round(p_firstedge, 2); }
            set { p_firstedge = value; }
        }

        [PropName("secondedge")]
        [Description("")]
        [PropCategory("allocation")]
        [Browsable(true)]
        public double SecondEdge
        {
            get { return Math.Round(p_secondedge, 2); }
            set { p_secondedge = value; }
        }

        [Browsable(false)]
        public double Direction { get; set; }

        [PropName("anno")]
        [Description("")]
        [PropCategory("allocation")]
        [Browsable(true)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Anno { get; set; }

        [PropName("uscale")]
        [Description("")]
        [PropCategory("allocation")]
        [Browsable(true)]
        public double UserScale { get; set; }

        #endregion
        #region AccessProps

        [Browsable(false)]
        public AllocationRangeStyleClass Style { get; set; }

        #endregion
        #region Private_PublicMethods

        /// <summary>
        /// Resets Anno and UserScale to the style's values, dropping per-entity overrides; set them
        /// again afterwards to keep them.
        /// </summary>
        public void ChangeStyle(AllocationRangeStyleClass style)
        {
            Style = style;
            Anno = style.Anno;
            UserScale = style.UserScale;
        }

        /// <summary>
        /// The builder is given the database conversion factor, which it multiplies further by the
        /// user and annotation scales.
        /// </summary>
        public void GetEntities(Polyline pline, out List<Entity> ents)
        {
            ents = new AllocationRangeBuilder(this, Helpers.DatabaseHelper.GetConversionFactor()).GetEntities(pline);
        }

        /// <summary>
        /// Fields not present in data keep their current values, because init is not called here.
        /// </summary>
        public override void FromXDataString(string[] data)
        {
            try
            {
                EntityType = EntityTypeEnum.AllocationRange;
                const int prelength = 2;
               
                // Strings of two characters or fewer are skipped, and unknown prefixes fall
                // through the switch unchanged.
                foreach (string str in data)
                    if (str.Length > prelength)
                        switch (str.Substring(0, prelength))
                        {
                            //Версия
                            case "xd":
                                break;
                            //ID
                            case "si":
                                // For example, "si42" looks up the allocation range style with ID
                                // 42.
                                long recordallocationrange = System.Convert.ToInt64(str.Substring(prelength, str.Length - prelength), CultureInfo.InvariantCulture);
                                Style = (AllocationRangeStyleClass) MainClass.GetStylesByDoc(null).GetStyle(EntityTypeEnum.AllocationRange, recordallocationrange);
                                break;
                            case "fe":
                                FirstEdge = System.Convert.ToDouble(str.Substring(prelength, str.Length - prelength), CultureInfo.InvariantCulture);
                                break;
                            case "se":
                                SecondEdge = System.Convert.ToDouble(str.Substring(prelength, str.Length - prelength), CultureInfo.InvariantCulture);
                                break;
                            case "dr":
                                Direction = System.Convert.ToDouble(str.Substring(prelength, str.Length - prelength), CultureInfo.InvariantCulture);
                                break;
                            case "an":
                                // Accepts the "True"/"False" text written by ToXDataString.
                                Anno = System.Convert.ToBoolean(str.Substring(prelength, str.Length - prelength), CultureInfo.InvariantCulture);
                                break;
                            case "us":
                                UserScale = System.Convert.ToDouble(str.Substring(prelength, str.Length - prelength), CultureInfo.InvariantCulture);
                                break;
                        }

                // Reached only if every field parsed; after an exception, the fields already set
                // stay set but Correct is false.
                Correct = true;
            }
            catch
            {
                Correct = false;
            }
        }

        /// <summary>
        /// With style ID 42, edges 10 and 12, direction 0, Anno true and scale 1, the text after
        /// the xd tag is "|si42|fe10|se12|dr0|anTrue|us1".
        /// </summary>
        public override string ToXDataString(string delim = null)
        {
            StringBuilder str = new StringBuilder(); 
            str.Append("xd"); 
            str.Append(((int)XDataTypeEnum.AllocationRange).ToString(CultureInfo.InvariantCulture));
            str.Append("|si"); 
            str.Append(Style.ID.ToString(CultureInfo.InvariantCulture));        
            str.Append("|fe"); 
            str.Append(FirstEdge.ToString(CultureInfo.InvariantCulture));              
            str.Append("|se"); 
            str.Append(SecondEdge.ToString(CultureInfo.InvariantCulture));                    
            str.Append("|dr"); 
            str.Append(Direction.ToString(CultureInfo.InvariantCulture));
            str.Append("|an"); 
            str.Append(Anno.ToString(CultureInfo.InvariantCulture));
            str.Append("|us"); 
            str.Append(UserScale.ToString(CultureInfo.InvariantCulture));
            return str.ToString();
        }

        #endregion

        #region private Fields

        private double p_firstedge;
        private double p_secondedge;

        #endregion
    }
    
    /// <summary>
    /// Builds the entities for one AllocationRangeClass instance and appends them to the inherited
    /// _ents list.
    /// </summary>
    public class AllocationRangeBuilder: BaseEntityBuilder<AllocationRangeClass>
    {
        public AllocationRangeBuilder(AllocationRangeClass ent, double cf)
            : base(ent, cf)
        {   
            // For example, cf 2 and UserScale 1.5 give 3; with Anno set and an overall scale of
            // 100, the result is 300.
            _cf = cf * ent.UserScale;

            if (ent.Anno)
                _cf *= SupportClass.GetOverallScale();
        }
        
        /// <summary>
        /// The polyline needs at least three vertices. Vertex 1 is the pivot, and vertices 0 and 2
        /// keep their directions from it but are moved to distances FirstEdge and SecondEdge.
        /// </summary>
        public static void UpdateEdges(Polyline pline, AllocationRangeClass ent)
        {
            if (pline == null)
                throw new ArgumentNullException(nameof(pline));
            if (ent == null)
                throw new ArgumentNullException(nameof(ent));
            Point3d ptLeft = pline.GetPoint3dAt(0);
            Point3d ptCenter = pline.GetPoint3dAt(1);
            Point3d ptRight = pline.GetPoint3dAt(2);
            using (Line lnMaster = new Line(ptCenter, ptLeft))
            {
                using (Line lnSlave = new Line(ptCenter, ptRight))
                {
                    using (Line lnPlFirstEdge = new Line(ptCenter, SupportClass.Point3dIncrease(ptCenter, ent.FirstEdge, 0, 0)))
                    {
                        using (Line lnPlSecondEdge = new Line(ptCenter, SupportClass.Point3dIncrease(ptCenter, ent.SecondEdge, 0, 0)))
                        {
                            // A segment of the edge length is laid along +X from the centre and
                            // rotated to the angle of centre→left. With centre (0,0), left (0,5)
                            // and FirstEdge 10, the angle is π/2 and vertex 0 becomes (0,10).
                            lnPlFirstEdge.TransformBy(Matrix3d.Rotation(lnMaster.Angle, Vector3d.ZAxis, ptCenter));
                            lnPlSecondEdge.TransformBy(Matrix3d.Rotation(lnSlave.Angle, Vector3d.ZAxis, ptCenter));
                            pline.SetPointAt(0, SupportClass.Point3DTo2D(lnPlFirstEdge.EndPoint));
                            pline.SetPointAt(2, SupportClass.Point3DTo2D(lnPlSecondEdge.EndPoint));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vertex 1 is the centre point and vertex 0 is the first edge's end. The second edge's end
        /// is vertex 2 only when the polyline has exactly three vertices.
        /// </summary>
        public List<Entity> GetEntities(Polyline pline)
        {
            Point3d ptLeft = pline.GetPoint3dAt(1);
            Point3d ptRight = pline.GetPoint3dAt(0);
            Point3d ptEdge = ptRight;
            // With two vertices, ptEdge equals ptRight, so a positive SecondEdge redraws the same
            // leader over the first.
            if (pline.NumberOfVertices == 3)
                ptEdge = pline.GetPoint3dAt(2);
            // The centre circle's radius is PointRadius times Scale; the leader lines start on
            // this circle's boundary.
            _ents.Add(new Circle(ptLeft, Vector3d.ZAxis, _ent.Style.PointRadius * Scale));
            if (_ent.FirstEdge > 0)
            {
                Vector3d vector2 = ptLeft.GetVectorTo(ptRight).GetNormal();
                Line line2 = new Line(ptLeft + vector2 * _ent.Style.PointRadius * Scale, ptRight);
                _ents.Add(line2);
                // The arrowhead needs room: with radius 1, arrow size 3 and the endpoint 5 from
                // the centre, the line is 4 long, 4 − 1 = 3 is not greater than 3, and no arrow is
                // drawn.
                if (line2.Length - _ent.Style.PointRadius * Scale > _ent.Style.ArrowSize * Scale)
                {
                    using (Polyline polyline = new Polyline())
                    {
                        polyline.AddVertexAt(0, SupportClass.Point3DTo2D(ptRight), 0.0, 0.0, 0.0);
                        // Builds a closed triangle pointing along +X with its tip at the endpoint.
                        // For arrow size 3 at (10,0), the vertices are (10,0), (7,0.5), (7,−0.5),
                        // (10,0).
                        polyline.AddVertexAt(1, new Point2d(ptRight.X - _ent.Style.ArrowSize * Scale, ptRight.Y + _ent.Style.ArrowSize * Scale / 6.0), 0.0, 0.0, 0.0);
                        polyline.AddVertexAt(2, new Point2d(ptRight.X - _ent.Style.ArrowSize * Scale, ptRight.Y - _ent.Style.ArrowSize * Scale / 6.0), 0.0, 0.0, 0.0);
                        polyline.AddVertexAt(3, SupportClass.Point3DTo2D(ptRight), 0.0, 0.0, 0.0);
                        // Rotating by the line's angle about the tip turns the triangle so its
                        // base faces the centre.
                        polyline.TransformBy(Matrix3d.Rotation(line2.Angle, Vector3d.ZAxis, ptRight));
                        Point2dCollection boundaryVertices = new Point2dCollection();
                        for (int i = 0; i < polyline.NumberOfVertices; i++)
                        {
                            boundaryVertices.Add(polyline.GetPoint2dAt(i));
                        }
                        // One zero bulge for each of the four boundary vertices keeps every hatch
                        // edge straight.
                        DoubleCollection bulges = new DoubleCollection();
                        bulges.Add(0.0);
                        bulges.Add(0.0);
                        bulges.Add(0.0);
                        bulges.Add(0.0);
                        Hatch hatch = new Hatch
                        {
                            PatternScale = 1.0
                        };
                        hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        hatch.AppendLoop(HatchLoopTypes.Outermost, boundaryVertices, bulges);
                        _ents.Add(hatch);
                    }
                }
                Line line3 = new Line
                {
                    StartPoint = new Point3d(ptRight.X - _ent.Style.EdgeLength * Scale / 2.0, ptRight.Y, ptRight.Z),
                    EndPoint = new Point3d(ptRight.X + _ent.Style.EdgeLength * Scale / 2.0, ptRight.Y, ptRight.Z)
                };
                // Turning the horizontal tick by the line angle minus π/2 makes it perpendicular
                // to the leader, centred on the endpoint.
                line3.TransformBy(Matrix3d.Rotation(line2.Angle - 1.5707963267948966, Vector3d.ZAxis, ptRight));
                _ents.Add(line3);
            }

            // Same construction as the first edge, toward ptEdge.
            if (_ent.SecondEdge > 0)
            {
                Vector3d vector4 = ptLeft.GetVectorTo(ptEdge).GetNormal();
                Line line5 = new Line(ptLeft + vector4 * _ent.Style.PointRadius * Scale, ptEdge);
                _ents.Add(line5);
                if (line5.Length - _ent.Style.PointRadius * Scale > _ent.Style.ArrowSize * Scale)
                {
                    using (Polyline polyline2 = new Polyline())
                    {
                        polyline2.AddVertexAt(0, SupportClass.Point3DTo2D(ptEdge), 0.0, 0.0, 0.0);
                        polyline2.AddVertexAt(1, new Point2d(ptEdge.X - _ent.Style.ArrowSize * Scale, ptEdge.Y + _ent.Style.ArrowSize * Scale / 6.0), 0.0, 0.0, 0.0);
                        polyline2.AddVertexAt(2, new Point2d(ptEdge.X - _ent.Style.ArrowSize * Scale, ptEdge.Y - _ent.Style.ArrowSize * Scale / 6.0), 0.0, 0.0, 0.0);
                        polyline2.AddVertexAt(3, SupportClass.Point3DTo2D(ptEdge), 0.0, 0.0, 0.0);
                        polyline2.TransformBy(Matrix3d.Rotation(line5.Angle, Vector3d.ZAxis, ptEdge));
                        Point2dCollection boundaryVertices2 = new Point2dCollection();
                        for (int i = 0; i < polyline2.NumberOfVertices; i++)
                        {
                            boundaryVertices2.Add(polyline2.GetPoint2dAt(i));
                        }
                        DoubleCollection bulges2 = new DoubleCollection();
                        bulges2.Add(0.0);
                        bulges2.Add(0.0);
                        bulges2.Add(0.0);
                        bulges2.Add(0.0);
                        Hatch hatch2 = new Hatch
                        {
                            PatternScale = 1.0
                        };
                        hatch2.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                        hatch2.AppendLoop(HatchLoopTypes.Outermost, boundaryVertices2, bulges2);
                        _ents.Add(hatch2);
                    }
                }
                Line line6 = new Line
                {
                    StartPoint = new Point3d(ptEdge.X - _ent.Style.EdgeLength * Scale / 2.0, ptEdge.Y, ptEdge.Z),
                    EndPoint = new Point3d(ptEdge.X + _ent.Style.EdgeLength * Scale / 2.0, ptEdge.Y, ptEdge.Z)
                };
                line6.TransformBy(Matrix3d.Rotation(line5.Angle - 1.5707963267948966, Vector3d.ZAxis, ptEdge));
                _ents.Add(line6);
            }
            // Runs after every shape has been added, so the shared properties reach all of them.
            SetEntitiesProps(pline, _ent.Style);
            return _ents;
        }
    }
}
