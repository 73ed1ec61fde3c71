/*
 * Flips the side that a chain leader is drawn to. When the grip goes hot, the polyline's leader
 * data is read in one transaction. If that data exists, a second transaction swaps the orientation
 * between Left and Rigth and writes the data back, with no prompt to the user. Either way, the
 * grips are then requested again.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;

namespace SPDS.NET.Entities
{
    public class ChainLeaderMirrorGripClass : ChainLeaderGripClass
    {
        private double angle;
        private Polyline pline;

        public ChainLeaderMirrorGripClass(Point3d _point,
                                          double _angle,
                                          GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            this.GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();

            Entity ent;
            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            // This instance is only written back when XDataRead returned true; otherwise it stays
            // unused.
            ChainLeaderClass leader = new ChainLeaderClass();
            bool hasLeaderData = false;
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                ent = (Entity)trans.GetObject(_entid, OpenMode.ForWrite);
                if (ent is Polyline)
                {
                    hasLeaderData = XDataClass.XDataRead((Polyline)ent, out leader);
                }
                trans.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;

                if (hasLeaderData)
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                    using (OpenCloseTransaction trans = new OpenCloseTransaction())
                    {
                        Polyline acPline = (Polyline)trans.GetObject(_entid, OpenMode.ForWrite);

                        // Any orientation other than Left, Rigth included, becomes Left, so
                        // repeated clicks alternate between the two sides.
                        if (leader.Orientation == OrientationSideEnum.Left)
                        {
                            leader.Orientation = OrientationSideEnum.Rigth;
                        }
                        else
                        {
                            leader.Orientation = OrientationSideEnum.Left;
                        }
                        XDataClass.XDataUpdate(ref acPline, leader);

                        trans.Commit();
                    }
                }
            }

            // This single return makes AutoCAD rebuild the grips after every click on this grip,
            // whether or not anything changed.
            return GripData.ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// GripMirror yields two polygons, the mirror symbol and its line; both are filled first
        /// and then outlined in ConstantClass.BorderColor, so each outline lies over the fills.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection mirrorPoints = new Point3dCollection();
            Point3dCollection mirrorLinePoints = new Point3dCollection();
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, this.GripPoint, out mirrorPoints, out mirrorLinePoints);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;

            _wd.Geometry.Polygon(mirrorPoints);
            _wd.Geometry.Polygon(mirrorLinePoints);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(mirrorPoints);
            _wd.Geometry.Polygon(mirrorLinePoints);

            return true;
        }
    }
}
