/*
 * Grip drawn as a minus sign that, when made hot, turns off the second arrow of a view whose data
 * lives in a polyline's XData. OnHotGrip opens the grip's entity, reads the view data, clears
 * SecondArrow and writes the data back. ViewportDraw paints the minus shape filled and then
 * outlined in the border colour.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    public class ViewRemoveGripClass : ViewGripClass
    {
        /// <summary>
        /// Holds the last polyline seen by OnHotGrip and stays set between calls.
        /// </summary>
        Polyline pline = null;

        public ViewRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Entity ds5;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            using (var trans = new OpenCloseTransaction())
            {
                ds5 = (Entity)trans.GetObject(_entid, OpenMode.ForRead);
                if (ds5 is Polyline)
                {
                    pline = (Polyline)ds5;
                    ViewClass view = new ViewClass();
                    // The update happens only when the view key is present, the read succeeds and
                    // the polyline has at least two vertices.
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyView))
                        if (XDataClass.XDataRead(pline, out view))
                            if (pline.NumberOfVertices > 1)
                            {
                                view.SecondArrow = false;
                                XDataClass.XDataUpdate(ref pline, view);
                            }

                    trans.Commit();
                }
            }

            // The grip goes back to warm whether or not anything was changed.
            return GripData.ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pts = new Point3dCollection();
            // The minus outline is filled first, then drawn again unfilled in BorderColor to give
            // it an edge.
            pts = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }
    }
}
