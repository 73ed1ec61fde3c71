/*
 * Gives a chain-leader grip that, when clicked, pops up a three-item alignment menu beside the
 * grip and writes the chosen text alignment back into the polyline's XData. OnHotGrip opens the
 * picked entity, reads its ChainLeaderClass data, keeps the polyline in the pline field and shows
 * the menu. Each menu click handler later reopens that same polyline by its ObjectId, so OnHotGrip
 * must have run before any handler fires. ViewportDraw only paints the grip marker, made of three
 * polygons.
 */
using System;
using System.Drawing;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Language;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// A grip whose click changes the text alignment instead of moving geometry; GripPoint is both
    /// where the marker is drawn and where the menu is placed.
    /// </summary>
    public class ChainLeaderAlignmentGripClass : ChainLeaderGripClass
    {
        private double angle;
        /// <summary>
        /// Set by OnHotGrip and read by the three click handlers; it stays null until a hot-grip
        /// click on a polyline has happened.
        /// </summary>
        private Polyline pline;

        // видимый курсор в точке
        public ChainLeaderAlignmentGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) :
            base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            Entity ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            // Only the entity reference is taken here; the transaction commits at once, and the
            // object is used afterwards for the type test and the XData read.
            using (OpenCloseTransaction tactiv = new OpenCloseTransaction())
            {
                ent = tactiv.GetObject(_entid, OpenMode.ForWrite) as Entity;

                tactiv.Commit();
            }

            if (ent is Polyline)
            {
                pline = ent as Polyline;
                ChainLeaderClass cl = new ChainLeaderClass();
                // The menu is built only when the polyline carries readable chain-leader XData;
                // otherwise nothing is shown and the method still asks for a redraw.
                if (XDataClass.XDataRead(pline, out cl))
                {
                    System.Windows.Forms.ContextMenuStrip menu = new System.Windows.Forms.ContextMenuStrip();
                    System.Windows.Forms.ToolStripMenuItem item_left = new System.Windows.Forms.ToolStripMenuItem();
                    item_left.Text = lang.PosLeader.AlignLeft;
                    // Only the item that matches the stored alignment is checked, so the menu
                    // shows the current state; if the stored value matches none of the three, no
                    // item is checked.
                    if (cl.TextAlignment == AlignmentSideEnum.Left) { item_left.Checked = true; }
                    item_left.Click += item_alignleft_click;
                    menu.Items.Add(item_left);
                    System.Windows.Forms.ToolStripMenuItem item_center = new System.Windows.Forms.ToolStripMenuItem();
                    item_center.Text = lang.PosLeader.AlignCenter;
                    if (cl.TextAlignment == AlignmentSideEnum.Center) { item_center.Checked = true; }
                    item_center.Click += item_aligncenter_click;
                    menu.Items.Add(item_center);
                    System.Windows.Forms.ToolStripMenuItem item_right = new System.Windows.Forms.ToolStripMenuItem();
                    item_right.Text = lang.PosLeader.AlignRight;
                    if (cl.TextAlignment == AlignmentSideEnum.Rigth) { item_right.Checked = true; }
                    item_right.Click += item_alignright_click;
                    menu.Items.Add(item_right);
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    // The grip's world point is converted to screen coordinates for the viewport
                    // named by the CVPORT system variable. It is then shifted by the document
                    // window's device-independent location plus fixed offsets of 15 and 38 before
                    // the menu is shown there.
                    var ptCmd_CntPt = doc.Editor.PointToScreen(GripPoint, System.Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
                    ptCmd_CntPt.Offset(doc.Window.DeviceIndependentLocation.X + 15, doc.Window.DeviceIndependentLocation.Y + 38);
                    menu.Show(System.Convert.ToInt32(ptCmd_CntPt.X), System.Convert.ToInt32(ptCmd_CntPt.Y));

                    var x = System.Convert.ToInt32(ptCmd_CntPt.X);
                    var y = System.Convert.ToInt32(ptCmd_CntPt.Y);
                    menu.Show(new System.Drawing.Point(x, y));
                }
            }
            // ReDraw is returned in every case, including when the entity is not a polyline or its
            // data could not be read.
            return ReturnValue.ReDraw;
        }

        /// <summary>
        /// Fills the three polygons that GripGeometryClass.GripAlignment computes for the current
        /// grip size, then strokes the same outlines in ConstantClass.BorderColor; the fill pass
        /// uses whatever color the traits already held.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection ptcoll01 = new Point3dCollection();
            Point3dCollection ptcoll02 = new Point3dCollection();
            Point3dCollection ptcoll03 = new Point3dCollection();
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out ptcoll01, out ptcoll02, out ptcoll03);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(ptcoll01);
            _wd.Geometry.Polygon(ptcoll02);
            _wd.Geometry.Polygon(ptcoll03);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(ptcoll01);
            _wd.Geometry.Polygon(ptcoll02);
            _wd.Geometry.Polygon(ptcoll03);
            return true;
        }

        /// <summary>
        /// Runs from the Windows Forms menu click after OnHotGrip has returned, so it takes a
        /// document lock before opening the polyline stored in pline for write.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            ChainLeaderClass cl = new ChainLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tactiv = new OpenCloseTransaction())
                {
                    Polyline pl = tactiv.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    // Both the XData key check and a successful read are needed before the
                    // alignment changes; if either fails, the transaction commits with no change.
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(pl, out cl))
                        {
                            cl.TextAlignment = AlignmentSideEnum.Left;
                            XDataClass.XDataUpdate(ref pl, cl);
                        }
                    }
                    tactiv.Commit();
                }
            }
        }

        /// <summary>
        /// Same flow as the left handler, storing AlignmentSideEnum.Center.
        /// </summary>
        private void item_aligncenter_click(object sender, EventArgs e)
        {
            ChainLeaderClass cl = new ChainLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tactiv = new OpenCloseTransaction())
                {
                    Polyline pl = tactiv.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(pl, out cl))
                        {
                            cl.TextAlignment = AlignmentSideEnum.Center;
                            XDataClass.XDataUpdate(ref pl, cl);
                        }
                    }
                    tactiv.Commit();
                }
            }
        }

        /// <summary>
        /// Same flow as the left handler, storing AlignmentSideEnum.Rigth.
        /// </summary>
        private void item_alignright_click(object sender, EventArgs e)
        {
            ChainLeaderClass cl = new ChainLeaderClass();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (OpenCloseTransaction tactiv = new OpenCloseTransaction())
                {
                    Polyline pl = tactiv.GetObject(pline.ObjectId, OpenMode.ForWrite) as Polyline;
                    if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyChainLeader))
                    {
                        if (XDataClass.XDataRead(pl, out cl))
                        {
                            cl.TextAlignment = AlignmentSideEnum.Rigth;
                            XDataClass.XDataUpdate(ref pl, cl);
                        }
                    }
                    tactiv.Commit();
                }
            }
        }
    }
}
