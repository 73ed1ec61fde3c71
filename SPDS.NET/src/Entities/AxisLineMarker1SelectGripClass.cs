/*
 * Adds a right-click-style menu to an axis line's grip, letting the user show the first marker,
 * add or remove the extra markers and pick the marker type. The settings are kept in the
 * polyline's extended data as an AxisLineClass. OnHotGrip reads that data to build and place the
 * menu and saves the polyline in the pline field. Each menu handler later reopens that polyline
 * inside a document lock, changes one setting and writes the data back, so OnHotGrip must run
 * before any handler. ViewportDraw draws the grip itself as two filled, outlined triangles.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using System.Drawing;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// SelectGripClass для Marker1
    /// </summary>
    public class AxisLineMarker1SelectGripClass : AxisLineGripClass
    {
        /// <summary>
        /// Set only by OnHotGrip and read by every click handler; the handlers use only its
        /// ObjectId, so they work on the entity of the most recent hot grip.
        /// </summary>
        private Polyline pline;

        public AxisLineMarker1SelectGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }


        /// <summary>
        /// Builds the menu only when the entity is a Polyline whose extended data reads
        /// successfully; otherwise nothing is shown. It returns GotoDialog in every case.
        /// </summary>
        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip(ObjectId _entid, Autodesk.AutoCAD.DatabaseServices.GripData.Context contextFlags)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Entity ent;
            AxisLineClass axis = new AxisLineClass();
            bool hasAxisData = false;
            using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
            {
                // The entity is opened for write but committed straight away; its extended data
                // is read while it is open, and later only its ObjectId is used; every handler
                // reopens it inside a document lock.
                ent = (Entity)acTrans.GetObject(_entid, OpenMode.ForWrite);
                // XDataRead fills axis through its out parameter, and its boolean result alone
                // decides whether a menu is built.
                if (ent is Polyline) hasAxisData = XDataClass.XDataRead((Polyline)ent, out axis);
                acTrans.Commit();
            }
            // For a non-polyline entity, pline keeps its previous value and no menu appears.
            if (ent is Polyline)
            {
                // Stored before the extended-data check, so pline is updated even when no menu
                // follows.
                pline = (Polyline)ent;
                if (hasAxisData)
                {
                    ContextMenuStrip cm = new ContextMenuStrip();
                    // The show item and its separator appear only while Marker0 is false; once it
                    // is true the menu offers no way to reach the toggle handler.
                    if (!axis.Marker0)
                    {
                        ToolStripMenuItem item_marker0 = new ToolStripMenuItem();
                        item_marker0.Text = MainClass.lang.Axis.Marker0Show;
                        item_marker0.Click += new EventHandler(item_marker0visibility_click);
                        cm.Items.Add(item_marker0);

                        cm.Items.Add(new ToolStripSeparator());
                    }
                    ToolStripMenuItem item_addmarker = new ToolStripMenuItem();
                    item_addmarker.Text = MainClass.lang.Axis.AddMarker;
                    item_addmarker.Click += new EventHandler(item_addmarker_click);
                    // Add is disabled once Marker3 is set, because item_addmarker_click fills
                    // Marker2 first and then Marker3, so Marker3 set means both extra markers are
                    // present.
                    if (axis.Marker3)
                    {
                        item_addmarker.Enabled = false;
                    }
                    cm.Items.Add(item_addmarker);
                    ToolStripMenuItem item_deletemarker = new ToolStripMenuItem();
                    item_deletemarker.Text = MainClass.lang.Axis.DeleteLastMarker;
                    item_deletemarker.Click += new EventHandler(item_deletemarker_click);
                    // Delete is disabled while Marker2 is false, since item_deletemarker_click
                    // removes Marker3 first and then Marker2. For example, with only Marker2 set,
                    // add is enabled and delete is enabled.
                    if (!axis.Marker2)
                    {
                        item_deletemarker.Enabled = false;
                    }
                    cm.Items.Add(item_deletemarker);

                    ToolStripMenuItem item_marker1type = new ToolStripMenuItem();
                    item_marker1type.Text = MainClass.lang.Axis.MarkerType;
                    ToolStripMenuItem item_type1 = new ToolStripMenuItem();
                    item_type1.Text = MainClass.lang.Axis.Type1;
                    item_type1.Click += new EventHandler(item_type1_click);
                    // Type1 of 0 checks the first subitem and 1 checks the second; any other value
                    // leaves both unchecked.
                    if (axis.Type1 == 0)
                    {
                        item_type1.Checked = true;
                    }
                    item_marker1type.DropDownItems.Add(item_type1);
                    ToolStripMenuItem item_type2 = new ToolStripMenuItem();
                    item_type2.Text = MainClass.lang.Axis.Type2;
                    item_type2.Click += new EventHandler(item_type2_click);
                    if (axis.Type1 == 1)
                    {
                        item_type2.Checked = true;
                    }
                    item_marker1type.DropDownItems.Add(item_type2);
                    cm.Items.Add(item_marker1type);

                    var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                    // The grip's world point is converted to screen space for the viewport number
                    // held in the CVPORT system variable, which GetSystemVariable returns as an
                    // object, hence the Int16 conversion.
                    var loc = doc.Editor.PointToScreen(GripPoint,
                              Convert.ToInt16(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("CVPORT")));
                    // Moves the point by the document window's device-independent position plus
                    // fixed pixel offsets, so the menu opens near the grip instead of relative to
                    // the window's corner.
                    loc.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    cm.Show(Convert.ToInt32(loc.X), Convert.ToInt32(loc.Y));
                    int x = Convert.ToInt32(loc.X);
                    int y = Convert.ToInt32(loc.Y);
                    cm.Show(new Point(x, y));
                }
            }
            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GotoDialog;
        }


        /// <summary>
        /// Unlike the other axis grips, this one passes angle 0, so the triangles do not turn with
        /// the axis line.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, Autodesk.AutoCAD.DatabaseServices.GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection trianglefirst = new Point3dCollection();
            Point3dCollection triangleDown = new Point3dCollection();
            
            // GripTriangleDown returns both outlines through out parameters; the empty collections
            // created above are replaced by it.
            GripGeometryClass.GripTriangleDown(_wd, _entid, _gripSizeInPixels, GripPoint, out trianglefirst, out triangleDown, 0);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(trianglefirst);
            _wd.Geometry.Polygon(triangleDown);

            // The outline pass comes after the fill so the BorderColor edge is drawn over the
            // filled shapes.
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(trianglefirst);
            _wd.Geometry.Polygon(triangleDown);
            return true;
        }


        /// <summary>
        /// Flips Marker0: false becomes true and true becomes false. Nothing changes unless the
        /// polyline carries the axis-line key and its data reads successfully.
        /// </summary>
        private void item_marker0visibility_click(object sender, EventArgs e)
        {
            AxisLineClass axis = new AxisLineClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline ent = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(ent, XDataClass.XDataKeyAxisLine))
                    {
                        if (XDataClass.XDataRead(ent, out axis))
                        {
                            if (!axis.Marker0)//если маркер не видимый 
                            {
                                axis.Marker0 = true;
                            }

                            else  // маркер видимый
                            {
                                axis.Marker0 = false;
                            }
                            // Writes the changed AxisLineClass back into the open polyline, before
                            // the Commit below saves it.
                            XDataClass.XDataUpdate(ref ent, axis);
                        }

                    }
                    // Commits even when the data was missing or unchanged, which only closes the
                    // open entity.
                    acTrans.Commit();
                }
            }

        }

        /// <summary>
        /// Removes the most recently added extra marker: Marker3 if set, else Marker2.
        /// </summary>
        private void item_deletemarker_click(object sender, EventArgs e)
        {
            AxisLineClass axis = new AxisLineClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline ent = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);

                    // This handler does not check for the axis-line key first; it relies only on
                    // XDataRead's result.
                    if (XDataClass.XDataRead(ent, out axis))
                    {
                        // With neither Marker2 nor Marker3 set, the data is written back
                        // unchanged.
                        if (axis.Marker3)
                        {
                            axis.Marker3 = false;
                        }
                        else if (axis.Marker2)
                        {
                            axis.Marker2 = false;
                        }
                        XDataClass.XDataUpdate(ref ent, axis);
                    }

                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Adds the next extra marker in order. Marker2 false sets Marker2; Marker2 true and
        /// Marker3 false sets Marker3; both true leaves the data as it was.
        /// </summary>
        private void item_addmarker_click(object sender, EventArgs e)
        {

            AxisLineClass axis = new AxisLineClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline ent = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(ent, XDataClass.XDataKeyAxisLine))
                    {
                        if (XDataClass.XDataRead(ent, out axis))
                        {
                            if (!axis.Marker2)
                            {
                                axis.Marker2 = true;
                            }
                            else if (!axis.Marker3)
                            {
                                axis.Marker3 = true;
                            }
                            XDataClass.XDataUpdate(ref ent, axis);
                        }

                    }
                    acTrans.Commit();
                }
            }

        }

        /// <summary>
        /// Selects the first marker type by storing 0 in Type1, the value OnHotGrip shows as
        /// checked for the first subitem.
        /// </summary>
        private void item_type1_click(object sender, EventArgs e)
        {
            AxisLineClass axis = new AxisLineClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline ent = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    // The key check, the read and the update all use the freshly opened ent.
                    if (XDataClass.IsEntHasXData(ent, XDataClass.XDataKeyAxisLine))
                    {
                        if (XDataClass.XDataRead(ent, out axis))
                        {
                            // Type1 is overwritten whatever its previous value, so choosing an
                            // already checked type rewrites the same data.
                            axis.Type1 = 0;
                            XDataClass.XDataUpdate(ref ent, axis);
                        }
                    }
                    acTrans.Commit();
                }
            }
        }

        /// <summary>
        /// Selects the second marker type by storing 1 in Type1; the flow otherwise matches
        /// item_type1_click.
        /// </summary>
        private void item_type2_click(object sender, EventArgs e)
        {
            AxisLineClass axis = new AxisLineClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                {
                    Polyline ent = (Polyline)acTrans.GetObject(pline.ObjectId, OpenMode.ForWrite);
                    if (XDataClass.IsEntHasXData(ent, XDataClass.XDataKeyAxisLine))
                    {
                        if (XDataClass.XDataRead(ent, out axis))
                        {
                            axis.Type1 = 1;
                            XDataClass.XDataUpdate(ref ent, axis);
                        }
                    }
                    acTrans.Commit();
                }
            }
        }
    }
}
