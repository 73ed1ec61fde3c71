/*
 * Supplies grips for boundary-form polylines. There is a square move grip on each vertex, plus one
 * triangular edit grip near the start point. Clicking the edit grip opens a context menu. From it
 * the user can open the edit dialog or switch the form type. Each menu action rereads the form
 * data from the entity's XData, changes it, writes it back and regenerates the entity so the draw
 * overrule repaints it. The edit grip remembers the entity id from OnHotGrip, because the menu
 * click handlers run later and receive no entity.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class BoundingFormGripOverrule : GripOverrule
    {
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var pline = (Polyline) entity;
            // Converts the grip size from pixels to drawing units. For example, a grip size of 5
            // at 0.2 units per pixel gives d = 1. The edit grip then sits 3 units left of and 0.3
            // units below the start point, at the same on-screen distance at any zoom.
            var d = gripSize*curViewUnitSize;
            for (var i = 0; i < pline.NumberOfVertices; i++)
            {
                // Each move grip carries its vertex index, so the move jig knows which vertex to
                // reposition. An angle of 0 draws the square unrotated.
                grips.Add(new BoundingFormMoveGrip(pline.GetPoint3dAt(i), i, 0, GripTypeEnum.MarkerMove));
            }
            // The Z coordinate is fixed at 0 rather than taken from the start point.
            grips.Add(new BoundingFormEditGrip(new Point3d(pline.StartPoint.X - 3*d, pline.StartPoint.Y - 0.3*d, 0)));
        }

        /// <summary>
        /// A single shared instance, created when the type is first used.
        /// </summary>
        public static BoundingFormGripOverrule Instance = new BoundingFormGripOverrule();
    }

    /// <summary>
    /// Common base for both grip kinds. It stores the grip point and a GripTypeEnum value, kept in
    /// PointType.
    /// </summary>
    public class BoundingFormGrip : GripData
    {
        public BoundingFormGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }

        public GripTypeEnum PointType { get; set; }
    }

    public class BoundingFormEditGrip : BoundingFormGrip
    {
        /// <summary>
        /// Set in OnHotGrip and read by every click handler. It stays null until the grip has been
        /// made hot with a non-null id.
        /// </summary>
        private ObjectId _entid;

        public BoundingFormEditGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None) : base(point, type) { }

        /// <summary>
        /// Builds and shows the context menu only when the entity has readable form data. The bf
        /// read here is used only to tick the current form type. The handlers read the data again
        /// when clicked.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!entid.IsNull)
            {
                _entid = entid;
                if (XDataClass.XDataRead(_entid, out BoundingFormClass bf))
                {
                    var menu = new ContextMenuStrip();
                    menu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
                    var menuStrip = new ToolStripMenuItem
                    {
                        Text = MainClass.lang.Common.EditMenu
                    };
                    menuStrip.Click += item_edit_click;
                    menu.Items.Add(menuStrip);
                    var boundingFormStrip = new ToolStripMenuItem
                    {
                        Text = MainClass.lang.BoundingForm.FormType
                    };
                    menu.Items.Add(boundingFormStrip);
                    var formTypeItem = new ToolStripMenuItem
                    {
                        Text = MainClass.lang.Props.BoundingFormEnum,
                        Checked = bf.FormType == BoundingFormTypeEnum.BoundingForm
                    };
                    formTypeItem.Click += item_BoundingForm_click;
                    boundingFormStrip.DropDownItems.Add(formTypeItem);
                    formTypeItem = new ToolStripMenuItem
                    {
                        Text = MainClass.lang.Props.WaterpProofingEnum,
                        Checked = bf.FormType == BoundingFormTypeEnum.WaterProofing
                    };
                    formTypeItem.Click += item_WaterProofing_click;
                    boundingFormStrip.DropDownItems.Add(formTypeItem);
                    formTypeItem = new ToolStripMenuItem
                    {
                        Text = MainClass.lang.Props.GroundBorderEnum,
                        Checked = bf.FormType == BoundingFormTypeEnum.GroundBorder
                    };
                    formTypeItem.Click += item_GroundBorder_click;
                    boundingFormStrip.DropDownItems.Add(formTypeItem);
                    formTypeItem = new ToolStripMenuItem
                    {
                        Text = MainClass.lang.Props.ThermoInsulationEnum,
                        Checked = bf.FormType == BoundingFormTypeEnum.ThermoInsulation
                    };
                    formTypeItem.Click += item_ThermoInsulation_click;
                    boundingFormStrip.DropDownItems.Add(formTypeItem);
                    formTypeItem = new ToolStripMenuItem
                    {
                        Text = MainClass.lang.Props.HatchStripEnum,
                        Checked = bf.FormType == BoundingFormTypeEnum.HatchStrip
                    };
                    formTypeItem.Click += item_HatchStrip_click;
                    boundingFormStrip.DropDownItems.Add(formTypeItem);
                    // The menu opens at the mouse position. Its handlers run after this method has
                    // returned.
                    menu.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            // The grip always drops back to warm, whether or not a menu was shown, so no grip drag
            // starts from this grip.
            return ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Draws the grip as a downward triangle, using the outer and inner outlines computed by
        /// GripTriangleDown. Both outlines are filled first, then stroked in the border colour, so
        /// the edge stays visible over the fill.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            Point3dCollection outerArea;
            Point3dCollection innerArea;
            GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out outerArea, out innerArea);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(outerArea);
            wd.Geometry.Polygon(innerArea);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(outerArea);
            wd.Geometry.Polygon(innerArea);
            // The point collections are disposed after drawing. The null-conditional calls allow
            // for an outline that was not produced.
            outerArea?.Dispose();
            innerArea?.Dispose();
            // Returning true tells the host that this grip has been drawn here.
            return true;
        }

        /// <summary>
        /// The dialog is given the form data read from XData. That bf, as the dialog leaves it, is
        /// written back only when the dialog closes with OK. Any other result leaves the stored
        /// data unchanged.
        /// </summary>
        private void item_edit_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(_entid, out BoundingFormClass bf)) return;
            using (var dialog = new UI.BoundingFormDialog(bf))
            {
                if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dialog) != DialogResult.OK) return;
                XDataClass.XDataUpdate(_entid, bf);
                // Regenerating makes the draw overrule rebuild the graphics from the updated
                // XData.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// The five form-type handlers share one pattern: read the XData, set FormType, write it
        /// back, regenerate. Each does nothing if the entity no longer carries readable form data.
        /// </summary>
        private void item_BoundingForm_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(_entid, out BoundingFormClass bf)) return;
            bf.FormType = BoundingFormTypeEnum.BoundingForm;
            XDataClass.XDataUpdate(_entid, bf);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }

        private void item_WaterProofing_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(_entid, out BoundingFormClass bf)) return;
            bf.FormType = BoundingFormTypeEnum.WaterProofing;
            XDataClass.XDataUpdate(_entid, bf);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }

        private void item_GroundBorder_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(_entid, out BoundingFormClass bf)) return;
            bf.FormType = BoundingFormTypeEnum.GroundBorder;
            XDataClass.XDataUpdate(_entid, bf);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }

        private void item_ThermoInsulation_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(_entid, out BoundingFormClass bf)) return;
            bf.FormType = BoundingFormTypeEnum.ThermoInsulation;
            XDataClass.XDataUpdate(_entid, bf);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }

        private void item_HatchStrip_click(object sender, EventArgs e)
        {
            if (!XDataClass.XDataRead(_entid, out BoundingFormClass bf)) return;
            bf.FormType = BoundingFormTypeEnum.HatchStrip;
            XDataClass.XDataUpdate(_entid, bf);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(_entid);
        }
    }
}
