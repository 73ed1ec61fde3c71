/*
 * Adds a remove grip to each arrow of a crested leader. Clicking the grip reads the leader data
 * from the polyline's xdata and finds the arrow whose absolute position lines up with this grip.
 * It then deletes that arrow point and writes the data back in the same transaction. ViewportDraw
 * draws the grip as the single polygon built by GripGeometryClass.GripMinus, filled and then
 * outlined.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Class to init my AutoCAD Grip Overrule
    /// </summary>
    public class CrestedLeaderRemoveGripClass : CrestedLeaderGripClass
    {
        #region Private variables

        double angle;
        Polyline pline;

        #endregion

        #region Constructor

        /// <summary>
        /// Grip Constructor
        /// </summary>
        /// <param name="_point"></param>
        /// <param name="_angle"></param>
        /// <param name="_type"></param>
        public CrestedLeaderRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point,_type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;

        }
        #endregion

        #region Public overrides

        /// <summary>
        /// Grip Event OnHotGrip
        /// </summary>
        /// <param name="_entid"></param>
        /// <param name="contextFlags"></param>
        /// <returns></returns>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Entity ent;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);

                tr.Commit();
            }
            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                CrestedLeaderClass crestedLeader = new CrestedLeaderClass();
                if (XDataClass.XDataRead(pline, out crestedLeader))
                {
                    Editor edt = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                    // A second transaction reopens the polyline for write by its id, so the
                    // removal and the xdata update commit together.
                    using (OpenCloseTransaction tr = new OpenCloseTransaction())
                    {
                        var polyline = (Polyline)tr.GetObject(_entid, OpenMode.ForWrite);
                        // Arrow points are stored relative to the first vertex, so each is shifted
                        // by it before comparing; with vertex 0 at (100, 50) and a stored (10, 5),
                        // the arrow sits at (110, 55) and its grip at (108, 55).
                        for (int i = 0; i < crestedLeader.ArrowPoints.Count; i++)
                        {
                            // The grip is drawn 2 units to the left of its arrow point, so the
                            // arrow is found by matching X minus 2 against the grip. For example,
                            // an arrow at (10, 5) has its remove grip at (8, 5).
                            if ((polyline.GetPoint2dAt(0) + crestedLeader.ArrowPoints[i]).X - 2 == GripPoint.X)
                            {
                                // Both coordinates are compared with exact equality, so only a
                                // grip built from the same arithmetic matches; if none matches,
                                // nothing is removed.
                                if ((polyline.GetPoint2dAt(0) + crestedLeader.ArrowPoints[i]).Y == GripPoint.Y)
                                {
                                    // Only the first matching arrow is removed, and the immediate
                                    // return means the index shift from RemoveAt never reaches the
                                    // loop.
                                    crestedLeader.ArrowPoints.RemoveAt(i);
                                    XDataClass.XDataUpdate(ref polyline, crestedLeader);
                                    tr.Commit();

                                    return GripData.ReturnValue.GripHotToWarm;
                                }
                            }
                        }

                        // Reached when no arrow matched; the commit leaves the polyline unchanged.
                        tr.Commit();
                    }

                }
            }
            // Also returned when the entity isn't a polyline or its xdata can't be read.
            return GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Overrirde ViewportDraw
        /// </summary>
        /// <param name="_wd"></param>
        /// <param name="_entid"></param>
        /// <param name="_type"></param>
        /// <param name="_imageGripPoint"></param>
        /// <param name="_gripSizeInPixels"></param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pnts1 = new Point3dCollection();

            // The empty collection above is replaced by the one GripMinus builds from the grip
            // position and pixel size.
            pnts1 = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);

            // Fill pass first, then an outline pass in ConstantClass.BorderColor with filling
            // turned off.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pnts1);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pnts1);
            return true;
        }

        #endregion
    }
}
