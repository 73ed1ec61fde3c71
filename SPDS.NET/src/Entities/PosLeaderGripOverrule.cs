/*
 * Gives polylines that carry positional-leader data in XData their own grips, and applies grip
 * drags and grip clicks back to that data. GetGripPoints rebuilds the leader's drawn entities with
 * PositionalLeaderBuilder and walks that list by index to place the grips. MoveGripPointsAt reads
 * the same XData, moves polyline vertices or rewrites arrow vectors and text rotation, then writes
 * the XData back. The edit and add grips act when a grip goes hot: a context menu changes the
 * arrow type or opens the edit dialog, and the add grip asks for a point and stores it as a new
 * arrow vector. A polyline whose data cannot be read gets the default grip behaviour.
 */
#region

using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Language;
using SPDS.NET.UI.Leaders;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

#endregion

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip overrule for leader polylines. It keeps no per-entity state: every call re-reads the
    /// leader settings from the entity's XData.
    /// </summary>
    public class PosLeaderGripOverrule : GripOverrule
    {
        #region Static Fields

        /// <summary>
        /// Shared instance. Because nothing is cached between calls, one object can serve every
        /// polyline it is attached to.
        /// </summary>
        public static PosLeaderGripOverrule Instance = new PosLeaderGripOverrule();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Builds the grip list in a fixed order from the entity list that PositionalLeaderBuilder
        /// returns. The index j walks that list, so the steps skipped for each arrow type must
        /// match the order in which the builder emits entities, or the casts to Polyline read the
        /// wrong entries.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize,
            int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The overrule is expected to be attached to polylines only; a direct cast throws for
            // any other entity type.
            var curve = (Polyline)entity;
            PositionalLeaderClass plc;
            // An empty polyline or unreadable XData skips every custom grip and falls through to
            // the base implementation at the end.
            if (curve.NumberOfVertices > 0 && XDataClass.XDataRead(curve, out plc))
            {
                var j = 0;
                // TextRotation is stored in degrees, which is how the Rotating case in
                // MoveGripPointsAt writes it; the conversion here gives radians for
                // Matrix3d.Rotation.
                var rotAngle = plc.TextRotation * Math.PI / 180;
                // Grip size in pixels times the drawing units per pixel gives the grip size in
                // drawing units. The 3 * gs offsets below therefore keep side grips the same
                // distance from their anchor on screen at any zoom.
                var gs = gripSize * curViewUnitSize;

                // The builder is disposed after the grips are computed; only the points and angles
                // copied out of its entities outlive this block.
                using (var leader = new PositionalLeaderBuilder(plc, SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor()))
                {
                    var entities = leader.GetEntities(curve);
                    // A temporary line from the polyline's start to its end supplies the angle
                    // used to orient the two main move grips.
                    using (var curveExtents = new Line(curve.StartPoint, curve.EndPoint))
                    {
                        // Entry 0 is taken to be the main leader polyline. Its start and end carry
                        // the MainStart and MainEnd grips.
                        var curveM1 = (Polyline)entities[j];

                        grips.Add(new PosLeaderMoveGrip(curveM1.StartPoint, curveExtents.Angle,
                            GripTypeEnum.MainStart));
                        grips.Add(new PosLeaderMoveGrip(curveM1.EndPoint, curveExtents.Angle,
                            GripTypeEnum.MainEnd));
                        // The edit grip sits three grip sizes to the left of the start point,
                        // along world X.
                        grips.Add(new PosLeaderEditGrip(new Point3d(curveM1.StartPoint.X - 3 * gs, curveM1.StartPoint.Y, 0),
                            Math.PI, GripTypeEnum.MarkerSelection));

                        // The add grip goes to the inner side of the end point: left of it when
                        // Orientation is Rigth, right of it otherwise.
                        var posAdd =
                            plc.Orientation == OrientationSideEnum.Rigth
                                ? new PosLeaderAddGrip(
                                    new Point3d(curveM1.EndPoint.X - 3 * gs, curveM1.EndPoint.Y, 0), GripTypeEnum.Add)
                                : new PosLeaderAddGrip(
                                    new Point3d(curveM1.EndPoint.X + 3 * gs, curveM1.EndPoint.Y, 0), GripTypeEnum.Add);
                        grips.Add(posAdd);

                        j++;
                    }

                    // Steps over the entries that follow the main polyline for the first arrow.
                    // Example with HalfArrow: j goes 1 to 3, then the two increments below bring
                    // it to 5, so curveM2 is entries[5] and j ends at 6 after that block.
                    switch (plc.ArrowType)
                    {
                        case ArrowEnum.HalfArrow:
                        case ArrowEnum.Point:
                            j++;
                            j++;
                            break;

                        case ArrowEnum.Resection:
                        case ArrowEnum.Angle:
                            j++;
                            break;

                        case ArrowEnum.Arrow:
                            j++;
                            j++;
                            break;

                        case ArrowEnum.OpenArrow:
                        case ArrowEnum.CloseArrow:
                            j++;
                            break;

                        case ArrowEnum.None:
                            break;
                    }

                    // Steps over one more entry, and the increment after the text measurement
                    // steps over another, before the polyline used for the text grips.
                    j++;

                    // The text is measured at the leader's scaled height. An empty Text1 is
                    // replaced by a non-empty placeholder so the DBText has geometric extents to
                    // read.
                    var textExtents = new DBText
                    {
                        TextString = plc.Text1.Length == 0 ? "null" : plc.Text1,
                        Height = plc.TextProps.Height*leader.Scale
                    };
                    double textHeight;
                    using (var txt = textExtents)
                    {
                        // The text style must be applied before the extents are read; otherwise
                        // the height would be measured with the default style.
                        SupportClass.GetTextStyleIDFromHandle(plc.TextProps, txt);
                        textHeight = txt.GeometricExtents.MaxPoint.Y - txt.GeometricExtents.MinPoint.Y;
                    }
                    j++;

                    // The first two vertices of this polyline give the direction that the
                    // alignment, mirror and rotating grips use.
                    var curveM2 = (Polyline)entities[j];
                    using (var line = new Line(curveM2.GetPoint3dAt(0), curveM2.GetPoint3dAt(1)))
                    {
                        var angle = line.Angle;

                        // The alignment grip exists only when both text lines are non-empty. It is
                        // placed one text height from the polyline end, perpendicular to the shelf
                        // direction.
                        if (!string.IsNullOrEmpty(plc.Text1) && !string.IsNullOrEmpty(plc.Text2))
                        {
                            // Turning the line a quarter turn about its start makes its unit
                            // direction the perpendicular used to offset the grip.
                            line.TransformBy(Matrix3d.Rotation(Math.PI / 2, Vector3d.ZAxis, line.StartPoint));

                            var vect = line.StartPoint.GetVectorTo(line.EndPoint).GetNormal();

                            grips.Add(new PosLeaderAlignmentGrip(curveM2.EndPoint + vect * textHeight,
                                angle, GripTypeEnum.Alignment));
                        }

                        // The mirror grip starts three grip sizes along X from the end point and
                        // is turned by the text rotation. For the left orientation the angle is
                        // mirrored as 2π minus the rotation, matching the π minus angle rule used
                        // when rotating.
                        var vcEnd =
                            plc.Orientation == OrientationSideEnum.Rigth
                                ? SupportClass.Point3dIncrease(curveM2.EndPoint, 3 * gs, 0, 0).TransformBy(Matrix3d.Rotation(rotAngle, Vector3d.ZAxis,
                                    curveM2.EndPoint))
                                : SupportClass.Point3dIncrease(curveM2.EndPoint, -3 * gs, 0, 0).TransformBy(Matrix3d.Rotation(2 * Math.PI - rotAngle,
                                    Vector3d.ZAxis, curveM2.EndPoint));
                        grips.Add(new PosLeaderMirrorGrip(vcEnd, angle, GripTypeEnum.Mirror));
                        // The rotating grip sits on the end point itself. Dragging it is handled
                        // by the Rotating case in MoveGripPointsAt.
                        grips.Add(new PosLeaderMoveGrip(curveM2.EndPoint, angle, GripTypeEnum.Rotating));

                        j++;
                    }

                    // Running index for remove grips. The first extra arrow gets 0, the next 1,
                    // and so on, in the order the builder emits them.
                    var meas = 0;
                    // Entity lists longer than six are treated as containing extra arrows after
                    // the text block. Each pass adds a remove grip and a Point1 move grip at the
                    // start of one arrow polyline, then skips that arrow's symbol entries.
                    if (entities.Count > 6)
                    {
                        do
                        {
                            var curveMn = (Polyline)entities[j];
                            // The remove grip sits three grip sizes left of the arrow start and
                            // carries its index, so the grip knows which arrow to drop.
                            grips.Add(new PosLeaderRemoveGrip(new Point3d(curveMn.StartPoint.X - 3 * gs, curveMn.StartPoint.Y, 0),
                                meas++));
                            grips.Add(new PosLeaderMoveGrip(new Point3d(curveMn.StartPoint.X, curveMn.StartPoint.Y, 0),
                                Math.PI, GripTypeEnum.Point1));
                            j++;

                            // Uses the same per-type skip counts as the first arrow, so j stays on
                            // an arrow polyline at the top of each pass.
                            switch (plc.ArrowType)
                            {
                                case ArrowEnum.HalfArrow:
                                case ArrowEnum.Point:
                                    j++;
                                    j++;
                                    break;

                                case ArrowEnum.Resection:
                                case ArrowEnum.Angle:
                                    j++;
                                    break;

                                case ArrowEnum.Arrow:
                                    j++;
                                    j++;
                                    break;

                                case ArrowEnum.OpenArrow:
                                case ArrowEnum.CloseArrow:
                                    j++;
                                    break;

                                case ArrowEnum.None:
                                    break;
                            }
                        } while (j < entities.Count - 1);
                    }
                }

                // The base grips are not added when custom grips were produced.
                return;
            }
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        /// <summary>
        /// Applies a drag to every grip in the selection. The vertex changes are made directly on
        /// the open polyline; changes to arrow vectors and rotation go through XDataUpdate.
        /// </summary>
        public override void MoveGripPointsAt(Entity ent, GripDataCollection grips, Vector3d offset,
            MoveGripPointsFlags bitFlags)
        {
            // Nothing to move when no grip is selected.
            if (grips.Count == 0)
            {
                return;
            }

            var curve = (Polyline)ent;
            // Only the first grip decides whether this is a leader drag. The Cast in the loop then
            // requires every grip in the collection to be a PosLeaderGrip, and throws otherwise.
            var leaderGrip =
                grips[0] as PosLeaderGrip;

            if (leaderGrip != null)
            {
                PositionalLeaderClass plc;
                if (curve.NumberOfVertices > 0 && XDataClass.XDataRead(curve, out plc))
                {
                    // Vertex 1 is the origin for the stored arrow vectors. Each extra arrow tip is
                    // pt + ArrowPoints[i].
                    var pt = curve.GetPoint2dAt(1);
                        
                    var leader = new PositionalLeaderBuilder(plc, SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor());

                    // Grips are handled in collection order, and pt may change in the MainEnd
                    // case. A Point1 grip handled after that case therefore matches its tip
                    // against the moved vertex.
                    foreach (var grip in grips.Cast<PosLeaderGrip>())
                    {
                        switch (grip.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                var start = curve.GetPoint3dAt(0) + offset;
                                // The start is moved only while it stays farther than the scaled
                                // arrow size from vertex 1. For example, with ArrowSize 2.5 and
                                // Scale 1, a drag that would bring it within 2.5 units is ignored.
                                if (start.DistanceTo(curve.GetPoint3dAt(1)) > plc.ArrowSize * leader.Scale)
                                {
                                    curve.SetPointAt(0, SupportClass.Point3DTo2D(start));
                                }
                                break;

                            // Other grip types (MarkerSelection, Add, Alignment, Mirror) match no
                            // case, so dragging them changes nothing here.
                            case GripTypeEnum.MainEnd:
                                var end = curve.GetPoint3dAt(1) + offset;
                                if (end.DistanceTo(curve.GetPoint3dAt(0)) > plc.ArrowSize * leader.Scale)
                                {
                                    // The extra arrow tips are first turned into absolute points
                                    // around the old vertex 1, so that they stay where they are
                                    // when the vertex moves.
                                    var tempArrowPoints = new Point2d[plc.ArrowPoints.Count];
                                    for (var i = 0; i < plc.ArrowPoints.Count; i++)
                                    {
                                        tempArrowPoints[i] = pt + plc.ArrowPoints[i];
                                    }

                                    pt = SupportClass.Point3DTo2D(end);
                                    curve.SetPointAt(1, pt);

                                    // The absolute tips are turned back into vectors from the new
                                    // vertex. Example: old pt (10,0), vector (5,5), tip (15,5);
                                    // new pt (12,0) gives vector (3,5).
                                    for (var i = 0; i < plc.ArrowPoints.Count; i++)
                                    {
                                        plc.ArrowPoints[i] = pt.GetVectorTo(tempArrowPoints[i]);
                                    }

                                    // XData is rewritten only when there are arrow vectors to
                                    // update; the vertex itself was already set on the polyline.
                                    if (plc.ArrowPoints.Count > 0)
                                        XDataClass.XDataUpdate(curve, plc);
                                }

                                break;

                            case GripTypeEnum.Point1:
                                // Finds the arrow whose tip coincides with the dragged grip,
                                // comparing X and Y within the global point tolerance.
                                for (var i = 0; i < plc.ArrowPoints.Count; i++)
                                {
                                    var p = pt + (plc.ArrowPoints[i]);
                                    if (Math.Abs(p.X - grip.GripPoint.X) < Tolerance.Global.EqualPoint)
                                    {
                                        if (Math.Abs(p.Y - grip.GripPoint.Y) < Tolerance.Global.EqualPoint)
                                        {
                                            // The new vector runs from vertex 1 to the grip
                                            // position plus the drag offset. Z is dropped by the
                                            // 2D conversion.
                                            var v = pt.GetVectorTo(
                                                SupportClass.Point3DTo2D(SupportClass.Point2DTo3D(p) + offset));
                                            // A tip dragged to within the scaled arrow size of
                                            // vertex 1 is rejected and the old vector is kept.
                                            if (v.Length <= plc.ArrowSize*leader.Scale)
                                                break;

                                            // Only the first matching arrow is updated; the break
                                            // leaves the search after writing it.
                                            plc.ArrowPoints[i] = v;

                                            XDataClass.XDataUpdate(curve, plc);
                                            break;
                                        }
                                    }
                                }
                                break;

                            case GripTypeEnum.Rotating:
                                // The rotation comes from the line joining vertex 1 and the
                                // dragged grip position.
                                var pos = grip.GripPoint + offset;
                                using (var line = new Line(curve.GetPoint3dAt(1), pos))
                                {
                                    // The angle is stored in whole degrees. For Rigth orientation
                                    // a line at 30 degrees stores 30. For the other side the angle
                                    // is mirrored: a line at 150 degrees stores 180 − 150 = 30.
                                    plc.TextRotation = plc.Orientation == OrientationSideEnum.Rigth
                                        ? Math.Round(SupportClass.ToDegree(line.Angle))
                                        : Math.Round(SupportClass.ToDegree(Math.PI - line.Angle));
                                }
                                XDataClass.XDataUpdate(curve, plc);

                                break;
                        }
                    }
                }

                return;
            }
            // Grips that are not PosLeaderGrip fall back to default movement.
            base.MoveGripPointsAt(ent, grips, offset, bitFlags);
        }

        #endregion
    }

    /// <summary>
    /// Base grip that carries its point and a GripTypeEnum role. MoveGripPointsAt switches on
    /// PointType to decide what a drag changes.
    /// </summary>
    public class PosLeaderGrip : GripData
    {
        #region Constructors and Destructors

        public PosLeaderGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        #endregion

        #region Public Properties

        public GripTypeEnum PointType { get; set; }

        #endregion
    }

    /// <summary>
    /// Square grip used for moving points and for rotation.
    /// </summary>
    public class PosLeaderMoveGrip : PosLeaderGrip
    {
        #region Fields

        /// <summary>
        /// Rotation of the drawn square, taken from the geometry the grip belongs to.
        /// </summary>
        private readonly double _angle;

        #endregion

        #region Constructors and Destructors

        public PosLeaderMoveGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
            _angle = angle;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Draws a filled square turned by _angle, then its outline in the border colour. Returning
        /// true tells AutoCAD the grip has been drawn here.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            using (var polygon = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(polygon);
                // The fill is switched off before the outline pass, so the second Polygon call
                // draws only the border.
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(polygon);
            }

            return true;
        }

        #endregion
    }

    /// <summary>
    /// Triangle grip at the start of the leader. Making it hot opens a context menu that edits the
    /// leader or changes its arrow symbol.
    /// </summary>
    public class PosLeaderEditGrip : PosLeaderGrip
    {
        #region Fields

        private readonly double _angle;

        /// <summary>
        /// Remembered in OnHotGrip so the menu click handlers, which receive no entity, know which
        /// leader to change.
        /// </summary>
        private ObjectId _entid;

        #endregion

        #region Constructors and Destructors

        public PosLeaderEditGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
            _angle = angle;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Builds and shows the context menu at the cursor, then returns GripHotToWarm so the grip
        /// does not stay active while the menu is open.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var lang = new LanguageClass();
            if (!entid.IsNull)
            {
                _entid = entid;
                PositionalLeaderClass plc;
                // The menu is shown only when the leader data can be read; it needs the current
                // ArrowType to tick the matching item.
                if (XDataClass.XDataRead(_entid, out plc))
                {
                    var contextMenu = new System.Windows.Forms.ContextMenuStrip();
                    contextMenu.MouseLeave += SPDS.NET.Helpers.ContextMenuHelper.MouseLeaveHandler;

                    var tsmiRebuild = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = MainClass.lang.Common.EditMenu,
                    };
                    // Each handler re-reads the XData through _entid, so it works on the stored
                    // state at the moment of the click, not on the plc read here.
                    tsmiRebuild.Click += item_edit_click;
                    contextMenu.Items.Add(tsmiRebuild);

                    var tsmiSymbol = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.Props.SymbolType,
                    };
                    contextMenu.Items.Add(tsmiSymbol);

                    // The seven symbol items sit under the SymbolType submenu. The item whose
                    // ArrowType matches the current one is checked.
                    var tsmiHalfArrow = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.PosLeader.HalfArrow,
                        Checked = plc.ArrowType == ArrowEnum.HalfArrow
                    };
                    tsmiHalfArrow.Click += item_halfarrow_click;
                    tsmiSymbol.DropDownItems.Add(tsmiHalfArrow);

                    var tsmiPoint = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.PosLeader.Point,
                        Checked = plc.ArrowType == ArrowEnum.Point,
                    };
                    tsmiPoint.Click += item_point_click;
                    tsmiSymbol.DropDownItems.Add(tsmiPoint);

                    var tsmiResection = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.PosLeader.Resection,
                        Checked = plc.ArrowType == ArrowEnum.Resection,
                    };
                    tsmiResection.Click += item_resection_click;
                    tsmiSymbol.DropDownItems.Add(tsmiResection);

                    var tsmiAngle = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.PosLeader.Angle,
                        Checked = plc.ArrowType == ArrowEnum.Angle
                    };
                    tsmiAngle.Click += item_angle_click;
                    tsmiSymbol.DropDownItems.Add(tsmiAngle);

                    var tsmiArrow = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.PosLeader.Arrow,
                        Checked = plc.ArrowType == ArrowEnum.Arrow
                    };
                    tsmiArrow.Click += item_arrow_click;
                    tsmiSymbol.DropDownItems.Add(tsmiArrow);

                    var tsmiOpenArrow = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.PosLeader.OpenArrow,
                        Checked = plc.ArrowType == ArrowEnum.OpenArrow
                    };
                    tsmiOpenArrow.Click += item_openarrow_click;
                    tsmiSymbol.DropDownItems.Add(tsmiOpenArrow);

                    var tsmiClosedArrow = new System.Windows.Forms.ToolStripMenuItem
                    {
                        Text = lang.PosLeader.ClosedArrow,
                        Checked = plc.ArrowType == ArrowEnum.CloseArrow
                    };
                    tsmiClosedArrow.Click += item_closedarrow_click;
                    tsmiSymbol.DropDownItems.Add(tsmiClosedArrow);

                    contextMenu.Show(System.Windows.Forms.Cursor.Position.X, System.Windows.Forms.Cursor.Position.Y);
                }
            }

            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Draws the downward triangle grip: both shapes filled first, then both outlined in the
        /// border colour.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            Point3dCollection polygon;
            Point3dCollection triangle;
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out polygon, out triangle);

            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(polygon);
            wd.Geometry.Polygon(triangle);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(polygon);
            wd.Geometry.Polygon(triangle);

            // The point collections produced by GripTriangleDown are disposed once both passes
            // have drawn them.
            polygon?.Dispose();
            triangle?.Dispose();
            return true;
        }

        /// <summary>
        /// Opens the leader dialog on the stored settings. The data is written back and the entity
        /// regenerated only when the dialog returns OK.
        /// </summary>
        private void item_edit_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            var f = new PositionalLeaderCreateDialog(plc);
            if (Application.ShowModalDialog(f) == System.Windows.Forms.DialogResult.OK)
            {
                XDataClass.XDataUpdate(_entid, plc);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// All seven symbol handlers follow the same steps: read the XData, set ArrowType, write it
        /// back, and regenerate so the new symbol is drawn.
        /// </summary>
        private void item_halfarrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            plc.ArrowType = ArrowEnum.HalfArrow;
            XDataClass.XDataUpdate(_entid, plc);
            Utils.RegenEntity(_entid);
        }

        private void item_point_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            plc.ArrowType = ArrowEnum.Point;
            XDataClass.XDataUpdate(_entid, plc);
            Utils.RegenEntity(_entid);
        }

        private void item_resection_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            plc.ArrowType = ArrowEnum.Resection;
            XDataClass.XDataUpdate(_entid, plc);
            Utils.RegenEntity(_entid);
        }

        private void item_angle_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            plc.ArrowType = ArrowEnum.Angle;
            XDataClass.XDataUpdate(_entid, plc);
            Utils.RegenEntity(_entid);
        }

        private void item_arrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            plc.ArrowType = ArrowEnum.Arrow;
            XDataClass.XDataUpdate(_entid, plc);
            Utils.RegenEntity(_entid);
        }

        private void item_openarrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            plc.ArrowType = ArrowEnum.OpenArrow;
            XDataClass.XDataUpdate(_entid, plc);
            Utils.RegenEntity(_entid);
        }
        private void item_closedarrow_click(object sender, EventArgs e)
        {
            PositionalLeaderClass plc;
            if (!XDataClass.XDataRead(_entid, out plc)) return;

            plc.ArrowType = ArrowEnum.CloseArrow;
            XDataClass.XDataUpdate(_entid, plc);
            Utils.RegenEntity(_entid);
        }

        #endregion
    }

    /// <summary>
    /// Plus-shaped grip near the end point that adds one more arrow to the leader.
    /// </summary>
    public class PosLeaderAddGrip : PosLeaderGrip
    {
        #region Constructors and Destructors

        public PosLeaderAddGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Asks the user for a point and appends it to ArrowPoints as a vector from the polyline's
        /// end point.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var lang = new LanguageClass();
            PositionalLeaderClass plc;
            if (!entid.IsNull && XDataClass.XDataRead(entid, out plc))
            {
                Point3d pt;
                // An open-close transaction reads the end point without holding a regular
                // transaction open while the prompt runs.
                using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    var curve = (Polyline)tr.GetObject(entid, OpenMode.ForRead, false, true);
                    pt = curve.EndPoint;
                    tr.Commit();
                }

                // The dashed rubber band from the end point shows where the new arrow will run
                // while the user picks a point.
                PromptPointOptions ppoJig = new PromptPointOptions(lang.PosLeader.AddArrow)
                {
                    AllowNone = false,
                    BasePoint = pt,
                    UseBasePoint = true,
                    UseDashedLine = true
                };

                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                var ed = doc.Editor;
                var ppr = ed.GetPoint(ppoJig);

                // A cancelled or empty prompt leaves the data untouched and just releases the
                // grip.
                if (ppr.Status != PromptStatus.OK)
                        return ReturnValue.GripHotToWarm;

                // Only X and Y of the picked vector are kept. Example: end (10,0,0) and pick
                // (14,3,0) store (4,3).
                var v = pt.GetVectorTo(ppr.Value);
                plc.ArrowPoints.Add(new Vector2d(v.X, v.Y));
                XDataClass.XDataUpdate(entid, plc);
                Utils.RegenEntity(entid);
            }

            // Asks AutoCAD to call GetGripPoints again, so the remove and move grips for the new
            // arrow appear. This value is also returned when the XData could not be read.
            return ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// Draws the plus shape filled, then outlined in the border colour.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
            int gripSizeInPixels)
        {
            using (var polygon = GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(polygon);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(polygon);
            }

            return true;
        }

        #endregion
    }
}
