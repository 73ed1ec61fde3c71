using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.UI;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Class, handling Edit grip for AxisLineGrid entity
    /// </summary>
    public class AxisLineGridEditGripClass : AxisLineGridGripClass
    {
        /// <summary>
        /// This holds the polyline last opened by OnHotGrip; it is set only when the grip's entity
        /// is a Polyline.
        /// </summary>
        private Polyline pline;
        private double angle;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_point"> point of grip</param>
        /// <param name="_type"> type of grip</param>
        public AxisLineGridEditGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            // The angle is stored at construction; the drawing below does not read it.
            angle = _angle;
        }

        /// <summary>
        /// Overridden ViewportDraw method - used for drawing grips.
        /// </summary>
        /// <param name="_wd"> World Draw </param>
        /// <param name="_entid"> __entid</param>
        /// <param name="_type"> result type</param>
        /// <param name="_imageGripPoint"> point for image grip</param>
        /// <param name="_gripSizeInPixels"> size of grip</param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint,
                                          int _gripSizeInPixels)
        {
            Point3dCollection _ptc = new Point3dCollection();
            // The edit shape is returned through the ref collection, so that collection must be
            // created before the call.
            GripGeometryClass.GripEdit(_wd, _entid, _gripSizeInPixels, GripPoint, ref _ptc);
            // Fill then outline, in the same order as the other grips, so the border is drawn over
            // the fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_ptc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_ptc);
            return true;
        }
        /// <summary>
        /// Overridden OnHotGrip method - used for handling grips.
        /// </summary>
        /// <param name="_entid"> ID of entity</param>
        /// <param name="contextFlags"> the context in which the grip operation is currently </param>
        /// <returns></returns>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            //Get a reference to the AutoCAD drawing database and open 
            //a transaction within it to read the entity from the database
            Database db = AcApp.DocumentManager.MdiActiveDocument.Database;
            Editor ed = AcApp.DocumentManager.MdiActiveDocument.Editor;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                BlockTableRecord modelSpace = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

                // The entity is handled only when it is a Polyline; for any other type the method
                // does nothing and still returns a hot-to-warm result.
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                if (ent is Polyline)
                {
                    pline = (Polyline) ent;
                    AxisLineGridClass _axis = new AxisLineGridClass();
                    // The dialog opens only when the grid settings can be read from the polyline's
                    // extended data; otherwise the grip does nothing.
                    if (XDataClass.XDataRead(pline, out _axis))
                    {
                        // The dialog starts with the stored horizontal and vertical spacing and
                        // with the polyline's start point as the base point.
                        AxisLineGridDialog _dia = new AxisLineGridDialog(ed, _axis.GridHor, _axis.GridVert, pline.StartPoint);
                        // Settings change only on OK; Cancel or closing the dialog leaves the
                        // extended data as it was.
                        if (AcApp.ShowModalDialog(_dia) == System.Windows.Forms.DialogResult.OK)
                        {
                            // The chosen base point is stored as three separate coordinates in the
                            // grid data.
                            Point3d _ptInc = _dia.basepoint;
                            _axis.GridHor = _dia.GridHor;
                            _axis.GridVert = _dia.GridVert;
                            _axis.InsertionPointX = _ptInc.X;
                            _axis.InsertionPointY = _ptInc.Y;
                            _axis.InsertionPointZ = _ptInc.Z;

                            // The new settings are written back to the polyline's extended data
                            // before the graphics are flagged as changed, so the redraw uses the
                            // updated values.
                            XDataClass.XDataUpdate(ref pline, _axis);
                            // This marks the polyline's graphics as changed so that it is drawn
                            // again from the new data.
                            pline.RecordGraphicsModified(true);
                            // A regen refreshes the whole drawing so the grid is shown with the
                            // new spacing at once.
                            ed.Regen();
                        }
                    }
                }
                // The commit keeps the extended data changes; if the transaction ended without it,
                // they would be lost.
                tr.Commit();
            }
            // The grip goes back to warm right after the dialog, so this grip edits through the
            // dialog and not by dragging.
            return ReturnValue.GripHotToWarm;
        }
    }
}
