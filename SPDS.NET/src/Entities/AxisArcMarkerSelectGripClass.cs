/*
 * Provides two grips for a polyline that carries arc axis data in its xdata. When a grip goes hot,
 * it reads the axis record from the polyline, builds a WinForms context menu whose items reflect
 * that record, and shows the menu next to the grip on screen. Each menu item's click handler locks
 * the document and reopens the polyline for write in a new OpenCloseTransaction. It then rereads
 * the record, changes one field and writes the record back with XDataUpdate. The handlers reach
 * the polyline through the pline field, which OnHotGrip fills, so a menu can only act after
 * OnHotGrip has run on the same grip instance.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;
    using SPDS.NET.Language;
    using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
    using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
    /// <summary>
    /// Класс выбора типа маркера арочной оси
    /// </summary>
    public class AxisArcMarker1SelectGripClass : AxisArcGripClass
    {
        /// <summary>
        /// Stores the grip location and kind; GripPoint is used later both to draw the grip and to
        /// place the context menu on screen.
        /// </summary>
        public AxisArcMarker1SelectGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Returns Retain on every path, so the grip stays active whether or not a menu appears; no
        /// menu is shown if the entity is not a Polyline or its axis data cannot be read.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            Entity ent;
            Database dwg = Application.DocumentManager.MdiActiveDocument.Database;
            // The entity is opened read-only only to test its type and read its xdata; any change
            // is made later by the click handlers in their own write transactions.
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                ent = tr.GetObject(_entid, OpenMode.ForRead) as Entity;
                tr.Commit();
            }
            if (ent is Polyline pline)
            {
                // Kept so the click handlers can reopen the same object by its ObjectId; they run
                // after this method has returned.
                this.pline = pline;
                AxisArcClass ad = new AxisArcClass();
                if (XDataClass.XDataRead(this.pline, out ad))
                {
                    System.Windows.Forms.ContextMenuStrip cm = new System.Windows.Forms.ContextMenuStrip();

                    // The show-marker-0 item and its separator appear only while Marker0 is false;
                    // its handler toggles the flag, so choosing it from here always sets Marker0
                    // to true.
                    if (!ad.Marker0)
                    {
                        System.Windows.Forms.ToolStripMenuItem item_marker0visibility = new System.Windows.Forms.ToolStripMenuItem();
                        item_marker0visibility.Text = lang.Axis.Marker0Show;
                        item_marker0visibility.Click += new System.EventHandler(item_marker0visibility_click);
                        cm.Items.Add(item_marker0visibility);

                        cm.Items.Add(new System.Windows.Forms.ToolStripSeparator());
                    }

                    System.Windows.Forms.ToolStripMenuItem item_addmarker = new System.Windows.Forms.ToolStripMenuItem();
                    item_addmarker.Text = lang.Axis.AddMarker;
                    item_addmarker.Click += new System.EventHandler(item_addmarker_click);
                    // Markers are added in order, Marker2 first and then Marker3, so once Marker3
                    // is set there is nothing left to add. For example, with Marker2 true and
                    // Marker3 false the item is enabled and a click sets Marker3.
                    if (ad.Marker3)
                    {
                        item_addmarker.Enabled = false;
                    }
                    cm.Items.Add(item_addmarker);

                    System.Windows.Forms.ToolStripMenuItem item_deletemarker = new System.Windows.Forms.ToolStripMenuItem();
                    item_deletemarker.Text = lang.Axis.DeleteLastMarker;
                    item_deletemarker.Click += new System.EventHandler(item_deletemarker_click);
                    // Delete works back from the last marker added, so it is disabled unless at
                    // least Marker2 is set.
                    if (!ad.Marker2)
                    {
                        item_deletemarker.Enabled = false;
                    }
                    cm.Items.Add(item_deletemarker);

                    System.Windows.Forms.ToolStripMenuItem item_set = new System.Windows.Forms.ToolStripMenuItem();
                    item_set.Text = lang.Axis.MarkerType;

                    System.Windows.Forms.ToolStripMenuItem type1 = new System.Windows.Forms.ToolStripMenuItem();
                    type1.Text = lang.Axis.Type1;
                    type1.Click += new System.EventHandler(item_type1_click);
                    // A Type1 value of 0 checks the first sub-item and a value of 1 checks the
                    // second; any other value leaves both unchecked.
                    if (ad.Type1 == 0)
                    {
                        type1.Checked = true;
                    }
                    item_set.DropDownItems.Add(type1);
                    System.Windows.Forms.ToolStripMenuItem type2 = new System.Windows.Forms.ToolStripMenuItem();
                    type2.Text = lang.Axis.Type2;
                    type2.Click += new System.EventHandler(item_type2_click);
                    if (ad.Type1 == 1)
                    {
                        type2.Checked = true;
                    }
                    item_set.DropDownItems.Add(type2);

                    cm.Items.Add(item_set);

                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    // Converts the grip's world point to screen coordinates for the current
                    // viewport, which is read from CVPORT. It then shifts the point by the
                    // document window's device-independent location plus a fixed 15 by 38 offset.
                    System.Windows.Point dcs_ref = doc.Editor.PointToScreen(GripPoint, System.Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    dcs_ref.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);

                    // Convert.ToInt32 rounds the double coordinates to the nearest integer, with
                    // halves going to the even value, for example 120.5 becomes 120; both Show
                    // calls receive the same rounded position.
                    cm.Show(System.Convert.ToInt32(dcs_ref.X), System.Convert.ToInt32(dcs_ref.Y));
                    int x = System.Convert.ToInt32(dcs_ref.X);
                    int y = System.Convert.ToInt32(dcs_ref.Y);
                    cm.Show(new System.Drawing.Point(x, y));
                }
            }
            return GripData.ReturnValue.Retain;
        }


        /// <summary>
        /// GripTriangleDown builds two point lists around GripPoint, sized from the grip size in
        /// pixels. Each list is drawn twice, first filled in the current color and then as an
        /// outline in BorderColor. Returning true reports that the grip drew itself.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, System.Nullable<Point3d> _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection upperTriangle = new Point3dCollection();
            Point3dCollection lowerTriangle = new Point3dCollection();
            GripGeometryClass.GripTriangleDown(_wd, _entid, _gripSizeInPixels, GripPoint, out upperTriangle, out lowerTriangle);

            // The fill is drawn before the outline so the border color lies on top of the filled
            // area.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(upperTriangle);
            _wd.Geometry.Polygon(lowerTriangle);
            // FillNever must be set before the second pair of Polygon calls, or the border pass
            // would paint over the fill instead of outlining it.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(upperTriangle);
            _wd.Geometry.Polygon(lowerTriangle);
            return true;
        }
        /// <summary>
        /// Flips Marker0 and writes the whole record back to the polyline.
        /// </summary>
        private void item_marker0visibility_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            // The handler runs from a menu event rather than inside a command, so the document has
            // to be locked before the polyline is opened for write.
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    // Reads only when the axis arc xdata key is present; if the key is missing or
                    // the read fails, the transaction still commits without changing anything.
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc))
                    {
                        if (XDataClass.XDataRead(pl, out ad))
                        {
                            if (!ad.Marker0)
                            {
                                ad.Marker0 = true;
                            }
                            else
                            {
                                ad.Marker0 = false;
                            }
                            XDataClass.XDataUpdate(ref pl, ad);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Removes the marker added last: Marker3 if it is set, otherwise Marker2. If neither is
        /// set, the unchanged record is still written back, although the menu item is disabled in
        /// that state.
        /// </summary>
        private void item_deletemarker_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.XDataRead(pl, out ad))
                    {
                        if (ad.Marker3)
                        {
                            ad.Marker3 = false;
                        }
                        else if (ad.Marker2)
                        {
                            ad.Marker2 = false;
                        }
                        XDataClass.XDataUpdate(ref pl, ad);
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Fills the next free slot, Marker2 before Marker3. If both are already set, the record is
        /// rewritten unchanged, which matches the add item being disabled once Marker3 is true.
        /// </summary>
        private void item_addmarker_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc))
                    {
                        if (XDataClass.XDataRead(pl, out ad))
                        {
                            if (!ad.Marker2)
                            {
                                ad.Marker2 = true;
                            }
                            else if (!ad.Marker3)
                            {
                                ad.Marker3 = true;
                            }
                            XDataClass.XDataUpdate(ref pl, ad);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Selects the first marker type by storing 0 in Type1, the value that OnHotGrip checks to
        /// tick the first sub-item.
        /// </summary>
        private void item_type1_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    // The key test runs on the polyline cached by OnHotGrip, while the read and
                    // update run on pl, which is opened for write here; both refer to the same
                    // ObjectId.
                    if (XDataClass.IsEntHasXData(this.pline, XDataClass.XDataKeyAxisArc))
                    {
                        if (XDataClass.XDataRead(pl, out ad))
                        {
                            ad.Type1 = 0;
                            XDataClass.XDataUpdate(ref pl, ad);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Selects the second marker type by storing 1 in Type1.
        /// </summary>
        private void item_type2_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc))
                    {
                        if (XDataClass.XDataRead(pl, out ad))
                        {
                            ad.Type1 = 1;
                            XDataClass.XDataUpdate(ref pl, ad);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Null until OnHotGrip meets a Polyline; every click handler reads its ObjectId to reopen
        /// the entity.
        /// </summary>
        private Polyline pline;
    }
    /// <summary>
    /// Grip for the second marker position. Its menu sets Type2 and, while Marker3 is not set, can
    /// clear Marker2; it keeps its own pline field, filled the same way as in the first grip.
    /// </summary>
    public class AxisArcMarker2SelectGripClass : AxisArcGripClass
    {
        public AxisArcMarker2SelectGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Builds the menu only when the entity is a Polyline whose axis xdata can be read, and
        /// returns Retain in every case.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            Entity ent;
            Database dwg = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                ent = tr.GetObject(_entid, OpenMode.ForRead) as Entity;
                tr.Commit();
            }
            if (ent is Polyline pline)
            {
                this.pline = pline;
                AxisArcClass ad = new AxisArcClass();
                if (XDataClass.XDataRead(this.pline, out ad))
                {
                    System.Windows.Forms.ContextMenuStrip cm = new System.Windows.Forms.ContextMenuStrip();
                    System.Windows.Forms.ToolStripMenuItem item_set = new System.Windows.Forms.ToolStripMenuItem();
                    item_set.Text = lang.Axis.MarkerType;
                    System.Windows.Forms.ToolStripMenuItem type1 = new System.Windows.Forms.ToolStripMenuItem();
                    type1.Text = lang.Axis.Type1;
                    type1.Click += new System.EventHandler(item_type1_click);
                    // Type2 uses the same encoding as Type1: 0 checks the first sub-item, 1 checks
                    // the second, and other values check neither.
                    if (ad.Type2 == 0)
                    {
                        type1.Checked = true;
                    }
                    item_set.DropDownItems.Add(type1);
                    System.Windows.Forms.ToolStripMenuItem type2 = new System.Windows.Forms.ToolStripMenuItem();
                    type2.Text = lang.Axis.Type2;
                    type2.Click += new System.EventHandler(item_type2_click);
                    if (ad.Type2 == 1)
                    {
                        type2.Checked = true;
                    }
                    item_set.DropDownItems.Add(type2);
                    cm.Items.Add(item_set);
                    
                    // Marker2 can be removed here only while Marker3 is unset, so Marker3 never
                    // remains without Marker2; otherwise removal goes through the delete-last item
                    // of the first grip.
                    if (!ad.Marker3)
                    {
                        System.Windows.Forms.ToolStripMenuItem item_deletemarker = new System.Windows.Forms.ToolStripMenuItem();
                        item_deletemarker.Text = lang.Axis.DeleteMarker;
                        item_deletemarker.Click += new System.EventHandler(item_markerdelete_click);
                        cm.Items.Add(item_deletemarker);
                    }
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    // Places the menu with the same conversion as the first grip: the viewport
                    // point goes to screen coordinates, then the window location and the fixed 15
                    // by 38 offset are added.
                    System.Windows.Point dcs_ref = doc.Editor.PointToScreen(GripPoint, System.Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    dcs_ref.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    cm.Show(System.Convert.ToInt32(dcs_ref.X), System.Convert.ToInt32(dcs_ref.Y));
                    int x = System.Convert.ToInt32(dcs_ref.X);
                    int y = System.Convert.ToInt32(dcs_ref.Y);
                    cm.Show(new System.Drawing.Point(x, y));
                }
            }

            return GripData.ReturnValue.Retain;
        }

        /// <summary>
        /// Draws the same filled pair of triangles with a BorderColor outline as the first grip,
        /// using this grip's GripPoint.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, System.Nullable<Point3d> _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection upperTriangle = new Point3dCollection();
            Point3dCollection lowerTriangle = new Point3dCollection();
            GripGeometryClass.GripTriangleDown(_wd, _entid, _gripSizeInPixels, GripPoint, out upperTriangle, out lowerTriangle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(upperTriangle);
            _wd.Geometry.Polygon(lowerTriangle);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(upperTriangle);
            _wd.Geometry.Polygon(lowerTriangle);
            return true;
        }
        /// <summary>
        /// Stores 0 in Type2, the second marker's type, and leaves Type1 unchanged.
        /// </summary>
        private void item_type1_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    // As in the first grip, the xdata key test uses the cached polyline while the
                    // update goes to the copy opened for write.
                    if (XDataClass.IsEntHasXData(this.pline, XDataClass.XDataKeyAxisArc))
                    {
                        if (XDataClass.XDataRead(pl, out ad))
                        {
                            ad.Type2 = 0;
                            XDataClass.XDataUpdate(ref pl, ad);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Stores 1 in Type2, selecting the second marker type for this position.
        /// </summary>
        private void item_type2_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc))
                    {
                        if (XDataClass.XDataRead(pl, out ad))
                        {
                            ad.Type2 = 1;
                            XDataClass.XDataUpdate(ref pl, ad);
                        }
                    }
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Clears Marker2 whenever the axis data is present and readable, whatever its current
        /// value; the menu offers this only while Marker3 is false.
        /// </summary>
        private void item_markerdelete_click(object sender, System.EventArgs e)
        {
            AxisArcClass ad = new AxisArcClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database dwg = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Polyline pl = tr.GetObject(this.pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisArc))
                    {
                        if (XDataClass.XDataRead(pl, out ad))
                        {
                            ad.Marker2 = false;
                            XDataClass.XDataUpdate(ref pl, ad);
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Filled by OnHotGrip and read by each handler of this grip to reopen the polyline for
        /// write.
        /// </summary>
        private Polyline pline;
    }
}
