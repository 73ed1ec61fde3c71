/*
 * Supplies custom grips for a nodal secant leader, which is stored as a polyline carrying leader
 * XData. GetGripPoints reads that XData, rebuilds the leader's entity list and places five grips:
 * the two main-line ends, the shelf end, text alignment and mirror. MoveGripPointsAt edits
 * polyline vertices 0 to 2 according to each dragged grip's PointType. The mirror and alignment
 * grips do not move geometry; on a hot click they rewrite the Orientation or TextAlignment stored
 * in the XData. Each grip class draws its own marker through GripGeometryClass, filled first and
 * then outlined in the border colour.
 */
using System;
using System.Collections.Generic;


using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

using ViewportDraw = Autodesk.AutoCAD.GraphicsInterface.ViewportDraw;
using FillType = Autodesk.AutoCAD.GraphicsInterface.FillType;

using CLC = SPDS.NET.Language.LanguageClass; 

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс GRIP'ов выноски
    /// </summary>
    public class NodalSecantLeaderGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// The overrule holds no per-entity fields, so this one shared object can serve every
        /// leader polyline.
        /// </summary>
        public static NodalSecantLeaderGripOverruleClass Instance = new NodalSecantLeaderGripOverruleClass();


        /// <summary>
        /// Объявление Grip'ов объекта
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The cast assumes the overrule is only applied to polylines; any other entity type
            // throws here.
            Polyline pline = (Polyline)entity;
            NodalSecantLeaderClass blockSL = new NodalSecantLeaderClass();
            // The main line runs from vertex 0 to vertex 1; its Angle turns the two end grips to
            // match the leader's slope.
            Line mainline = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));

            // Custom grips are used only when the polyline has vertices, carries the leader XData
            // key and that data parses; otherwise the default polyline grips are shown.
            if (pline.NumberOfVertices > 0 && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyNodalSecantLeader) && XDataClass.XDataRead(pline, out blockSL))
            {
                // j walks the list filled by GetEntities, whose fixed order decides which index is
                // the shelf, the text and the alignment line.
                int j = 0;

                //Список примитивов
                List<Entity> ents = new List<Entity>();

                // The entities are rebuilt from the XData only to read the shelf, text and
                // alignment positions for placing grips.
                blockSL.GetEntities(pline, out ents);

                //Устанавливаем GRIP

                NodalSecantLeaderMoveGripClass p1_grip = new NodalSecantLeaderMoveGripClass(pline.GetPoint3dAt(0), mainline.Angle, GripTypeEnum.MainStart);
                grips.Add(p1_grip);

                // Vertex 1 is both the end of the main line and the start of the shelf, so this
                // grip moves both.
                NodalSecantLeaderMoveGripClass p2_grip = new NodalSecantLeaderMoveGripClass(pline.GetPoint3dAt(1), mainline.Angle, GripTypeEnum.MainEnd);
                grips.Add(p2_grip);
                
                // After these four increments j is 4, so the shelf is expected as the fifth entity
                // of the list.
                j++; //Main
                j++; //Outside
                j++; //Border
                j++; //Under Main Line

                Polyline shelf = (Polyline)ents[j];
                // The shelf grip sits at the shelf's end point and is drawn unrotated (angle 0).
                NodalSecantLeaderMoveGripClass p3_grip = new NodalSecantLeaderMoveGripClass(shelf.EndPoint, 0, GripTypeEnum.MainMid);
                grips.Add(p3_grip);
                j++; //Shelf

                {
                    // With j now 5, the sixth entity must be a DBText; its extents give the text
                    // height used to lift the alignment grip.
                    DBText text = (DBText)ents[j];
                    Point3d p_min = text.GeometricExtents.MinPoint;
                    Point3d p_max = text.GeometricExtents.MaxPoint;

                    // Four more increments bring j to 9, skipping text, mantle, fixation point and
                    // structure entities to reach the alignment line.
                    j++; //text
                    j++; //MantlePS
                    j++; //FixationPoint
                    j++; //StructureKR

                    Polyline alignment = (Polyline)ents[j];
                    // The alignment grip is raised above the alignment line's end by the text's
                    // extent height. For example, with text extents from Y 2 to Y 5 and the line
                    // ending at (20, 10), the grip is placed at (20, 13).
                    NodalSecantLeaderAlignmentGripClass algn_grip = new NodalSecantLeaderAlignmentGripClass(new Point3d(alignment.EndPoint.X, alignment.EndPoint.Y + (p_max.Y - p_min.Y), 0), System.Math.PI, GripTypeEnum.Alignment);
                    grips.Add(algn_grip);

                    // The mirror grip sits exactly at the alignment line's end, below the
                    // alignment grip, so the two do not overlap.
                    NodalSecantLeaderMirrorGripClass mirr_grip = new NodalSecantLeaderMirrorGripClass(alignment.EndPoint, System.Math.PI, GripTypeEnum.Mirror);
                    grips.Add(mirr_grip);

                    j++; //AlignmentLine
                }

            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        /// <summary>
        /// Converts drags on leader grips into vertex edits on the polyline; grips that are not
        /// leader grips fall through to the default behaviour.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
                return;

            Polyline pline = (Polyline)_ent;
            NodalSecantLeaderClass blockSL = new NodalSecantLeaderClass();
            // Only the first grip is type-checked; if it is a leader grip, the whole collection is
            // treated as leader grips in the loop below.
            NodalSecantLeaderGripClass grp1 = grips[0] as NodalSecantLeaderGripClass;

            if (grp1 != null)
            {
                // When the XData check fails, nothing is moved, yet the method still returns
                // without calling the base, so the drag has no effect.
                if (pline.NumberOfVertices > 0 && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyNodalSecantLeader) && XDataClass.XDataRead(pline, out blockSL))
                {
                    foreach (NodalSecantLeaderGripClass grip in grips)
                    {
                        GripTypeEnum gripType = grip.PointType;

                        switch (gripType)
                        {
                            case GripTypeEnum.MainStart:
                                // Dragging the start grip moves only vertex 0, so the leader's tip
                                // moves while the shelf stays put.
                                pline.SetPointAt(0, SupportClass.Point3dTo2d(pline.GetPoint3dAt(0) +  offset));
                                break;
                            case GripTypeEnum.MainEnd:
                                // Vertices 1 and 2 are shifted by the same offset, so the shelf
                                // keeps its length and direction while the main line's end moves.
                                pline.SetPointAt(1, SupportClass.Point3dTo2d(pline.GetPoint3dAt(1) + offset));
                                pline.SetPointAt(2, SupportClass.Point3dTo2d(pline.GetPoint3dAt(2) + offset));
                                break;
                            // The shelf-end drag changes only the shelf length; its direction is
                            // forced back onto the main line's angle, measured from vertex 1.
                            case GripTypeEnum.MainMid:
                                Line mainline = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
                                Point2d p_next = SupportClass.Point3dTo2d(pline.GetPoint3dAt(2) + offset);

                                // The new length is the distance from vertex 1 to the dragged
                                // shelf end, so dragging sideways also lengthens the shelf.
                                double dist = p_next.GetDistanceTo(pline.GetPoint2dAt(1));

                                Point3d p_start = pline.GetPoint3dAt(1);
                                // A horizontal segment of that length is built first and then
                                // rotated. For example, with the main line from (0,0) to (10,0),
                                // vertex 2 at (15,0) and an offset of (2,3), the distance is the
                                // square root of 58, about 7.62, and vertex 2 becomes (17.62, 0).
                                Point3d p_end = new Point3d(p_start.X + dist, p_start.Y, 0);
                                Line line = new Line(p_start, p_end);

                                //Поворачиваем в соответствии с углом основной линии выноски
                                line.TransformBy(Matrix3d.Rotation(mainline.Angle, Vector3d.ZAxis, p_start));
                                
                                // With a vertical main line from (0,0) to (0,10), vertex 2 at
                                // (0,15) and an offset of (3,0), the length is about 5.83, and
                                // after the 90-degree rotation vertex 2 lands at (0, 15.83).
                                pline.SetPointAt(2, SupportClass.Point3dTo2d(line.EndPoint));
                                break;
                        }
                    }

                }

                // Returning here keeps the base overrule from applying the same offset to the
                // polyline a second time.
                return;
            }
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }

    }

    /// <summary>
    /// Base grip for the leader: stores the grip position and the PointType that MoveGripPointsAt
    /// switches on.
    /// </summary>
    public class NodalSecantLeaderGripClass : GripData
    {
        public NodalSecantLeaderGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base()
        {
            GripPoint = _point;
            PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }


        /// <summary>
        /// Returns the plane coordinate system of the entity behind entityId, or the world XY
        /// system when the id is null or the entity is neither planar nor a wipeout.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

            if (!entityId.IsNull)
            {
                // An OpenCloseTransaction is used so the lookup works without any top transaction
                // being active.
                using (OpenCloseTransaction OCT = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)OCT.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        if (ent.IsPlanar == true)
                        {
                            Plane entPlane = ent.GetPlane();
                            Plane plane = new Plane(entPlane.PointOnPlane, entPlane.Normal);
                            ecs = plane.GetCoordinateSystem();
                        }
                        // A wipeout's own Orientation is checked after the planar test and
                        // overrides its result when both apply.
                        if (ent is Wipeout)
                        {
                            var wpCS = (ent as Wipeout).Orientation;
                            Plane plane = new Plane(wpCS.Origin, wpCS.Zaxis.GetNormal());
                            ecs = plane.GetCoordinateSystem();
                        }
                    }
                    // Nothing is modified here; the commit just ends the read cleanly.
                    OCT.Commit();
                }
            }
            return ecs;
        }
    }

    /// <summary>
    /// Класс GRIP'а (перемещение секанс угловой)
    /// </summary>
    public class NodalSecantLeaderMoveGripClass : NodalSecantLeaderGripClass
    {
        /// <summary>
        /// Rotation in radians passed to GripSquare, so the square follows the main line's slope.
        /// </summary>
        private double angle;

        /// <summary>
        /// Конструктор GRIP'а; Вводим данные и тип данных
        /// </summary>
        public NodalSecantLeaderMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) 
            : base(_point, _type)
        {
            // Repeats the assignments already made by the base constructor; the value stored here
            // is the same.
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection tr = new Point3dCollection();
            // GripSquare builds the square's corner points from the grip size in pixels, the grip
            // position and the stored angle.
            tr = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
            // The filled pass uses whatever colour the traits currently hold; the border colour is
            // set only for the outline pass that follows.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(tr);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(tr);

            // Returning true tells AutoCAD the grip has been drawn, so the default grip glyph is
            // not drawn.
            return true;
        }
    }

    /// <summary>
    /// Класс GRIP'а (перемещение секанс угловой)
    /// </summary>
    public class NodalSecantLeaderMoveMidGripClass : NodalSecantLeaderGripClass
    {
        /// <summary>
        /// Конструктор GRIP'а; Вводим данные и тип данных
        /// </summary>
        public NodalSecantLeaderMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) 
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Дополнительные манипуляции с GRIP'ком
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // Stays 0 when the entity is not exactly a Polyline, which leaves the rectangle
            // unrotated plus the quarter turn below.
            double angle = 0;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (OpenCloseTransaction OCT = new OpenCloseTransaction())
            {
                Entity ent = (Entity)OCT.GetObject(_entid, OpenMode.ForRead);

                // The exact type comparison means a subclass of Polyline does not match and keeps
                // angle 0.
                if(Equals(typeof(Polyline), ent.GetType()))
                {
                    Polyline pline = (Polyline)ent;
                    // The angle is read fresh from the database on every redraw, so the marker
                    // follows the current slope of the main line.
                    Line mainline = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
                    angle = mainline.Angle;
                }

                OCT.Commit();
            }


            Point3dCollection tr = new Point3dCollection();
            // The extra half turn lays the rectangle across the main line instead of along it.
            tr = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle + (0.5 * System.Math.PI));
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(tr);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(tr);

            return true;
        }
    }

    /// <summary>
    /// Класс GRIP'а (отражение выноски)
    /// </summary>
    public class NodalSecantLeaderMirrorGripClass : NodalSecantLeaderGripClass
    {
        /// <summary>
        /// Set by the constructor but not read by ViewportDraw, which uses GripMirror's own
        /// geometry.
        /// </summary>
        private double angle;

        /// <summary>
        /// Holds the polyline from the last hot click.
        /// </summary>
        private Polyline pline;

        /// <summary>
        /// Конструктор GRIP'а; Вводим данные и тип данных
        /// </summary>
        public NodalSecantLeaderMirrorGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) 
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Дополнительные манипуляции с GRIP'ком после нажатия на него
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            // The entity is opened only to test its type and read its XData; the following
            // transaction performs the write.
            Entity ent;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            
            using (OpenCloseTransaction OCT = new OpenCloseTransaction())
            {
                ent = (Entity)OCT.GetObject(_entid, OpenMode.ForWrite);
                OCT.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;

                NodalSecantLeaderClass blockSL = new NodalSecantLeaderClass();

                // Orientation is changed only when the XData parses; otherwise the click leaves
                // the entity unchanged.
                if(XDataClass.XDataRead(pline, out blockSL))
                {
                    Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                    using (OpenCloseTransaction OCT = new OpenCloseTransaction())
                    {
                        // The polyline is reopened for write in a new transaction so XDataUpdate
                        // can replace its XData.
                        Polyline ent_pline = (Polyline)OCT.GetObject(_entid, OpenMode.ForWrite);

                        // Toggles the side: Left becomes Rigth, and any other value becomes Left.
                        if (blockSL.Orientation == OrientationSideEnum.Left)
                        {
                            blockSL.Orientation = OrientationSideEnum.Rigth;
                        }
                        else
                        {
                            blockSL.Orientation = OrientationSideEnum.Left;
                        }

                        // Only the XData changes here; the leader's geometry is redrawn from it by
                        // code that reads this data.
                        XDataClass.XDataUpdate(ref ent_pline, blockSL);

                        OCT.Commit();
                    }
                }
            }

            // Asking for new grip points makes AutoCAD call GetGripPoints again, so the grips are
            // placed for the mirrored layout.
            return ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// Дополнительные манипуляции с GRIP'ком
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection tr = new Point3dCollection();
            Point3dCollection ol = new Point3dCollection();

            // GripMirror fills two point sets, and both are drawn filled and then outlined.
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out tr, out ol);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(tr);
            _wd.Geometry.Polygon(ol);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(tr);
            _wd.Geometry.Polygon(ol);

            return true;
        }
    }


    /// <summary>
    /// Класс GRIP'а (выравнивание текста)
    /// </summary>
    public class NodalSecantLeaderAlignmentGripClass : NodalSecantLeaderGripClass
    {
        /// <summary>
        /// Set by the constructor but not read; GripAlignment sets the marker's shape.
        /// </summary>
        private double angle;

        /// <summary>
        /// The hot-click handler stores the polyline here because the menu's click handlers run
        /// later and use its ObjectId.
        /// </summary>
        private Polyline pline;

        /// <summary>
        /// Конструктор GRIP'а; Вводим данные и тип данных
        /// </summary>
        public NodalSecantLeaderAlignmentGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) 
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Дополнительные манипуляции с GRIP'ком после нажатия на него
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            // Menu captions are taken from the NodalSecantLeader strings of this language object.
            CLC locale = new CLC();

            Entity ent;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (OpenCloseTransaction OCT = new OpenCloseTransaction())
            {
                ent = (Entity)OCT.GetObject(_entid, OpenMode.ForWrite);
                OCT.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;

                NodalSecantLeaderClass blockSL = new NodalSecantLeaderClass();

                // The menu is shown only when the XData parses, so there is always a current
                // alignment to check against.
                if (XDataClass.XDataRead(pline, out blockSL))
                {
                    // Three items, left, center and right, each with its own click handler; the
                    // item that matches the stored TextAlignment is checked.
                    System.Windows.Forms.ContextMenuStrip cms = new System.Windows.Forms.ContextMenuStrip();

                    System.Windows.Forms.ToolStripMenuItem itm_left = new System.Windows.Forms.ToolStripMenuItem();
                    itm_left.Text = locale.NodalSecantLeader.AlignLeft;

                    if (blockSL.TextAlignment == AlignmentSideEnum.Left)
                    {
                        itm_left.Checked = true;
                    }

                    // The handler runs after OnHotGrip has returned, from a Windows Forms event,
                    // which is why it locks the document itself.
                    itm_left.Click += new EventHandler(item_alignleft_click);
                    cms.Items.Add(itm_left);

                    System.Windows.Forms.ToolStripMenuItem itm_center = new System.Windows.Forms.ToolStripMenuItem();
                    itm_center.Text = locale.NodalSecantLeader.AlignCenter;

                    if (blockSL.TextAlignment == AlignmentSideEnum.Center)
                    {
                        itm_center.Checked = true;
                    }

                    itm_center.Click += new EventHandler(item_aligncenter_click);
                    cms.Items.Add(itm_center);

                    System.Windows.Forms.ToolStripMenuItem itm_right = new System.Windows.Forms.ToolStripMenuItem();
                    itm_right.Text = locale.NodalSecantLeader.AlignRight;

                    if (blockSL.TextAlignment == AlignmentSideEnum.Rigth)
                    {
                        itm_right.Checked = true;
                    }

                    itm_right.Click += new EventHandler(item_alignright_click);
                    cms.Items.Add(itm_right);


                    Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    // Converts the grip's world position to a point in the current viewport
                    // (CVPORT) as the starting place for the menu.
                    var tempLocation = doc.Editor.PointToScreen(GripPoint, System.Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));
                    // Shifts that point by the document window's device-independent location plus
                    // fixed amounts, so the menu opens near the grip on screen.
                    tempLocation.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);

                    cms.Show(System.Convert.ToInt32(tempLocation.X), System.Convert.ToInt32(tempLocation.Y));
                    int xx = System.Convert.ToInt32(tempLocation.X);
                    int yy = System.Convert.ToInt32(tempLocation.Y);
                    cms.Show(new System.Drawing.Point(xx, yy));
                }
            }

            // The grip drops back to warm straight away; the alignment change happens only when a
            // menu item is clicked.
            return ReturnValue.GripHotToWarm;
        }


        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection tr = new Point3dCollection();
            Point3dCollection cr = new Point3dCollection();
            Point3dCollection br = new Point3dCollection();

            // GripAlignment fills three point sets, which are drawn filled and then outlined in
            // the border colour.
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out tr, out cr, out br);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(tr);
            _wd.Geometry.Polygon(cr);
            _wd.Geometry.Polygon(br);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(tr);
            _wd.Geometry.Polygon(cr);
            _wd.Geometry.Polygon(br);

            return true;
        }

        /// <summary>
        /// Sets the stored text alignment to Left, which depends on the pline field set by the
        /// preceding OnHotGrip.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            NodalSecantLeaderClass blockSL = new NodalSecantLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            //Блокируем документ
            using (DocumentLock documentLock = doc.LockDocument())
            {
                using (OpenCloseTransaction OCT = new OpenCloseTransaction())
                {
                    // Called from a menu event outside any command, so the document lock above is
                    // needed before opening the entity for write.
                    Polyline ent_pline = (Polyline)OCT.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    // The XData is checked and read again because the entity may have changed
                    // since the menu was opened.
                    if (XDataClass.IsEntHasXData(ent_pline, XDataClass.XDataKeyNodalSecantLeader) && XDataClass.XDataRead(ent_pline, out blockSL))
                    {
                        blockSL.TextAlignment = AlignmentSideEnum.Left;
                        XDataClass.XDataUpdate(ref ent_pline, blockSL);
                    }

                    OCT.Commit();
                }
            }
        }


        /// <summary>
        /// Same flow as the left handler, but stores Center.
        /// </summary>
        private void item_aligncenter_click(object sender, EventArgs e)
        {
            NodalSecantLeaderClass blockSL = new NodalSecantLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            //Блокируем документ
            using (DocumentLock documentLock = doc.LockDocument())
            {
                using (OpenCloseTransaction OCT = new OpenCloseTransaction())
                {
                    Polyline ent_pline = (Polyline)OCT.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(ent_pline, XDataClass.XDataKeyNodalSecantLeader) && XDataClass.XDataRead(ent_pline, out blockSL))
                    {
                        blockSL.TextAlignment = AlignmentSideEnum.Center;
                        XDataClass.XDataUpdate(ref ent_pline, blockSL);
                    }

                    OCT.Commit();
                }
            }
        }

        /// <summary>
        /// Same flow as the left handler, but stores Rigth.
        /// </summary>
        private void item_alignright_click(object sender, EventArgs e)
        {
            NodalSecantLeaderClass blockSL = new NodalSecantLeaderClass();

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Autodesk.AutoCAD.EditorInput.Editor ed = doc.Editor;

            //Блокируем документ
            using (DocumentLock documentLock = doc.LockDocument())
            {
                using (OpenCloseTransaction OCT = new OpenCloseTransaction())
                {
                    Polyline ent_pline = (Polyline)OCT.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    if (XDataClass.IsEntHasXData(ent_pline, XDataClass.XDataKeyNodalSecantLeader) && XDataClass.XDataRead(ent_pline, out blockSL))
                    {
                        blockSL.TextAlignment = AlignmentSideEnum.Rigth;
                        XDataClass.XDataUpdate(ref ent_pline, blockSL);
                    }

                    OCT.Commit();
                }
            }
        }
    }
}
