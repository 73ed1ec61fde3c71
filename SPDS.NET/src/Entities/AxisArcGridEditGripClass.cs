using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Linq;
using System.Windows.Forms;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Redefine Grip Point object and Grip Point jig object.
    /// Sub-class of AxisArcGridGripClass; it overrides ViewportDraw and OnHotGrip methods.
    /// This grip point will show logo-type instead of general rectangular icon that AutoCAD provides.
    /// </summary>
    public class AxisArcGridEditGripClass : AxisArcGridGripClass
    {
        /// <summary>
        /// Holds the polyline read in OnHotGrip so XDataUpdate can take it by ref; it is reassigned
        /// on every hot grip.
        /// </summary>
        Polyline pline;
        double angle;
        /// <summary>
        /// Class constructor, with passing of 3 arguments
        /// </summary>
        /// <param name="_point">Point location where grip point will be show</param>
        /// <param name="_angle">Angle which will define logo type direction</param>
        /// <param name="_type">Grip point type</param>
        public AxisArcGridEditGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            // Assigned again after the base constructor so this class sets the point and type
            // itself, whatever the base does with them.
            this.GripPoint = _point;
            this.PointType = _type;
            // Stored for the logo direction; ViewportDraw below does not pass it on, so the drawn
            // shape gets no angle from it.
            angle = _angle;
        }

        // Grip logo type draw
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // Filled by GripEdit; the same collection is drawn twice below, first as the fill and
            // then as the outline.
            Point3dCollection pts = new Point3dCollection();
            // This is a custom method which will return poins collection for logo type drawing
            GripGeometryClass.GripEdit(_wd, _entid, _gripSizeInPixels, GripPoint, ref pts);

            // Set fill mode to ON and draw inner part of the icon
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);

            // Set fill mode to 0F (OFF)
            _wd.SubEntityTraits.FillType = FillType.FillNever;

            // Set border color inherited from parent definition plus redraw closing polygon
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            // The second pass with fill off draws the border over the filled shape, so the border
            // colour stays visible on top of the fill.
            _wd.Geometry.Polygon(pts);

            return true;
        }

        /// <summary>
        /// Opens the spacing dialog for the circular grid polyline; the grip is handed back as warm
        /// whether or not the dialog is accepted.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // Current space is opened for write, but nothing is added to it here.
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);

                if (ent is Polyline)
                {
                    pline = (Polyline)ent;
                    AxisArcGridClass _AxisArcGrid = new AxisArcGridClass();
                    // Only a polyline whose grid XData can be read gets the dialog; any other
                    // entity just goes back to warm.
                    if (XDataClass.XDataRead(pline, out _AxisArcGrid))
                    {
                        // The dialog starts from the stored polar and radial spacing, with the
                        // polyline start point as its base point.
                        UI.AxisArcGridDialog dialog = new UI.AxisArcGridDialog(ed, _AxisArcGrid.GridPolar, _AxisArcGrid.GridRadial, pline.StartPoint);
                        if (AcApp.ShowModalDialog(dialog) == DialogResult.OK)
                        {
                            Point3d ipt = dialog.basepoint;
                            // The dialog's horizontal value becomes the polar spacing and its
                            // vertical value the radial spacing.
                            _AxisArcGrid.GridPolar = dialog.GridHor;
                            _AxisArcGrid.GridRadial = dialog.GridVert;
                            _AxisArcGrid.InsertionPointX = ipt.X;
                            _AxisArcGrid.InsertionPointY = ipt.Y;
                            _AxisArcGrid.InsertionPointZ = ipt.Z;

                            // XData has to be written before the graphics are flagged as modified,
                            // so the regen redraws the grid from the new values.
                            XDataClass.XDataUpdate(ref pline, _AxisArcGrid);
                            pline.RecordGraphicsModified(true);
                            ed.Regen();

                        }
                    }
                }

                // Commit runs even when the dialog is cancelled; in that case only a read has been
                // made.
                tr.Commit();

            }
            return ReturnValue.GripHotToWarm;
        }
    }
}
