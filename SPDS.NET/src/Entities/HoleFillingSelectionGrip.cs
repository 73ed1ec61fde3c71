/*
 * Adds a triangle grip that opens a context menu for toggling the four quadrant flags of a
 * hole-filling symbol stored as XData on an entity. OnHotGrip reads the data, builds one menu item
 * per quadrant, checks each to match its flag, and shows the menu at the cursor. The entity id is
 * kept in _entid because the click handlers run after OnHotGrip has returned. Each handler reads
 * the data again, flips one flag, writes it back and regenerates the entity.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

// ReSharper disable once CheckNamespace;
namespace SPDS.NET.Entities
{
    public class HoleFillingSelectionGrip : HoleFillingGrip
    {
        private readonly double angle;
        /// <summary>
        /// Set by OnHotGrip and read by all four click handlers; a later hot grip on another entity
        /// replaces it.
        /// </summary>
        private ObjectId _entid;

        public HoleFillingSelectionGrip(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            angle = _angle;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            // A null id, or an entity whose data cannot be read, shows no menu.
            if (!entid.IsNull)
            {
                _entid = entid;
                HoleFillingClass hf;
                if (XDataClass.XDataRead(_entid, out hf))
                {
                    // A new menu is built on each hot grip, so its check marks come from the flags
                    // just read.
                    ContextMenuStrip ctxMenu = new ContextMenuStrip();
                    ctxMenu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    ToolStripMenuItem itemQ1 = new ToolStripMenuItem
                    {
                        Text = lang.HoleFilling.Q1,
                    };
                    if (hf.Quardant1)
                    {
                        itemQ1.Checked = true;
                    }
                    itemQ1.Click += item_q1_click;
                    ctxMenu.Items.Add(itemQ1);

                    ToolStripMenuItem itemQ2 = new ToolStripMenuItem
                    {
                        Text = lang.HoleFilling.Q2,
                    };
                    if (hf.Quardant2)
                    {
                        itemQ2.Checked = true;
                    }
                    itemQ2.Click += item_q2_click;
                    ctxMenu.Items.Add(itemQ2);

                    ToolStripMenuItem itemQ3 = new ToolStripMenuItem
                    {
                        Text = lang.HoleFilling.Q3,
                    };
                    if (hf.Quardant3)
                    {
                        itemQ3.Checked = true;
                    }
                    itemQ3.Click += item_q3_click;
                    ctxMenu.Items.Add(itemQ3);

                    ToolStripMenuItem itemQ4 = new ToolStripMenuItem
                    {
                        Text = lang.HoleFilling.Q4,
                    };
                    if (hf.Quardant4)
                    {
                        itemQ4.Checked = true;
                    }
                    itemQ4.Click += item_q4_click;
                    ctxMenu.Items.Add(itemQ4);

                    // The menu opens at the screen cursor position and the method returns at once;
                    // the toggling happens later, in the click handlers.
                    ctxMenu.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            // GripHotToWarm is returned on every path, since this method never moves the entity.
            return GripData.ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The triangle is built from GripPoint and angle, filled, then outlined in
            // ConstantClass.BorderColor; the using block disposes the collection.
            using (Point3dCollection triangle = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, this.GripPoint, angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(triangle);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(triangle);
            }
            return true;
        }

        private void item_q1_click(object sender, EventArgs e)
        {
            HoleFillingClass hf;
            // The data is read again at click time rather than reused from OnHotGrip, so the flag
            // flipped is the one currently stored; if the read fails, nothing changes.
            if (XDataClass.XDataRead(_entid, out hf))
            {
                hf.Quardant1 = !hf.Quardant1;
                XDataClass.XDataUpdate(_entid, hf);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Toggles the second quadrant flag the same way as item_q1_click.
        /// </summary>
        private void item_q2_click(object sender, EventArgs e)
        {
            HoleFillingClass hf;
            if (XDataClass.XDataRead(_entid, out hf))
            {
                hf.Quardant2 = !hf.Quardant2;
                XDataClass.XDataUpdate(_entid, hf);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Toggles the third quadrant flag the same way.
        /// </summary>
        private void item_q3_click(object sender, EventArgs e)
        {
            HoleFillingClass hf;
            if (XDataClass.XDataRead(_entid, out hf))
            {
                hf.Quardant3 = !hf.Quardant3;
                XDataClass.XDataUpdate(_entid, hf);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Toggles the fourth quadrant flag the same way.
        /// </summary>
        private void item_q4_click(object sender, EventArgs e)
        {
            HoleFillingClass hf;
            if (XDataClass.XDataRead(_entid, out hf))
            {
                hf.Quardant4 = !hf.Quardant4;
                XDataClass.XDataUpdate(_entid, hf);
                Utils.RegenEntity(_entid);
            }
        }
    }
}
