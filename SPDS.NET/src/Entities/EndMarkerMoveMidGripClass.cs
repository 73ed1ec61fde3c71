/*
 * Draws the mid-segment grip of a polyline as a rectangle aligned with the segment it sits on. The
 * grip stores only its point, so the segment is found each time it is drawn by comparing segment
 * midpoints with GripPoint.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;


namespace SPDS.NET.Entities {
    public class EndMarkerMoveMidGripClass : EndMarkerGripClass {
        public EndMarkerMoveMidGripClass(Autodesk.AutoCAD.Geometry.Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type) {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Returns true whether or not a matching segment was found, so nothing is drawn for a grip
        /// that matches no midpoint.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, Autodesk.AutoCAD.DatabaseServices.ObjectId _entid, DrawType _type, Autodesk.AutoCAD.Geometry.Point3d? _imageGripPoint, int _gripSizeInPixels) {

            double angle = 0;

            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction()) {
                Entity ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                // The exact type test leaves out any class derived from Polyline.
                if (typeof(Autodesk.AutoCAD.DatabaseServices.Polyline) == ent.GetType()) {
                    Autodesk.AutoCAD.DatabaseServices.Polyline pline = (Autodesk.AutoCAD.DatabaseServices.Polyline)ent;

                    // For each pair of vertex points along the polyline...
                    for (int i = 0; i < pline.NumberOfVertices - 1; i++) {
                        Autodesk.AutoCAD.Geometry.Point3d pt1 = pline.GetPoint3dAt(i);
                        Autodesk.AutoCAD.Geometry.Point3d pt2 = pline.GetPoint3dAt((i + 1));
                        Autodesk.AutoCAD.DatabaseServices.Line l = new Autodesk.AutoCAD.DatabaseServices.Line(pt1, pt2);
                        // Line.Angle gives the segment's direction, used to turn the rectangle; a
                        // segment from (0,0) to (10,0) gives 0, so the rectangle lies along the X
                        // axis.
                        angle = l.Angle;
                        // Midpoint of the straight chord between the two vertices; an arc bulge on
                        // the segment does not move it. For (0,0) and (10,0) it is (5,0).
                        Autodesk.AutoCAD.Geometry.Point3d midpoint = new Autodesk.AutoCAD.Geometry.Point3d((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2, (pt1.Z + pt2.Z) / 2);
                        // Tolerance match, since the stored grip point may differ slightly from
                        // the recomputed midpoint. If several segments share that midpoint, a
                        // rectangle is drawn for each.
                        if (midpoint.DistanceTo(GripPoint) <= ConstantClass.Approx) {
                            Autodesk.AutoCAD.Geometry.Point3dCollection PtsCol = new Autodesk.AutoCAD.Geometry.Point3dCollection();
                            PtsCol = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
                            _wd.SubEntityTraits.FillType = FillType.FillAlways;
                            _wd.Geometry.Polygon(PtsCol);
                            _wd.SubEntityTraits.FillType = FillType.FillNever;
                            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                            _wd.Geometry.Polygon(PtsCol);
                        }
                    }
                }
                tr.Commit();
            }

            return true;

        }
    }
}
