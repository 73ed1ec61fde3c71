/*
 * Adds a vertex to an area marker polyline from a grip that sits at a segment midpoint. When the
 * grip goes hot, the marker's point list is read from the polyline's extended data. The user then
 * picks a point, with a rubber band drawn from the grip. The point is inserted into the list next
 * to the matching segment, and a new total area is computed. Both are written back through
 * XDataUpdate. Returning GetNewGripPoints makes AutoCAD ask for the grips again, so they reflect
 * the added vertex.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Language;
using System.Linq;

namespace SPDS.NET.Entities
{
    public class AreaMarkerAddGripClass : AreaMarkerGripClass
    {
        private double angle;
        private Polyline pline;

        public AreaMarkerAddGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            this.GripPoint = _point;
            this.PointType = _type;
            this.angle = _angle;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass language = new LanguageClass();
            Entity ent;
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                // The entity is only used here to test its type and read its marker data; the edit
                // happens in the second transaction, which opens the polyline again and commits
                // after the extended data is updated.
                ent = trans.GetObject(_entid, OpenMode.ForWrite) as Entity;
                trans.Commit();
            }
            if (ent is Polyline)
            {
                pline = ent as Polyline;
                AreaMarkerClass am = new AreaMarkerClass();
                if (XDataClass.XDataRead(pline, out am))
                {
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (Application.DocumentManager.MdiActiveDocument.LockDocument())
                    using (OpenCloseTransaction open = new OpenCloseTransaction())
                    {
                        Polyline _pline = open.GetObject(_entid, OpenMode.ForWrite) as Polyline;
                        PromptPointOptions ppo = new PromptPointOptions(language.AreaMarker.AddVertex)
                        {
                            AllowNone = false,
                            BasePoint = this.GripPoint,
                            UseBasePoint = true,
                            UseDashedLine = true
                        };
                        PromptPointResult ppr = ed.GetPoint(ppo);
                        // A cancelled pick, or any other non-OK status, leaves the marker
                        // unchanged and cools the grip instead of requesting new grips.
                        if (ppr.Status != PromptStatus.OK)
                        {
                            return GripData.ReturnValue.GripHotToWarm;
                        }
                        // The first consecutive pair whose midpoint lies within
                        // ConstantClass.Approx of the grip gets the new point between them: with
                        // A(0,0), B(10,0), C(10,10) and the grip at (5,0), i is 0 and the list
                        // becomes A, P, B, C.
                        for (int i = 0; i < am.Points.Count - 1; i++)
                        {
                            Point3d point1 = am.Points[i];
                            Point3d point2 = am.Points[i + 1];
                            Point3d pointmid = SupportClass.GetPoint3dMid(point1, point2);
                            if (GripPoint.DistanceTo(pointmid) < ConstantClass.Approx)
                            {
                                am.Points.Insert(i + 1, ppr.Value);
                                break;
                            }
                        }

                        // The closing segment from the last point back to the first is not covered
                        // by the loop, so it is checked here: with the grip at (5,5), the midpoint
                        // of C and A, P is appended, giving A, B, C, P.
                        Point3d pointstart = am.Points.First();
                        Point3d pointend = am.Points.Last();
                        Point3d pointm = SupportClass.GetPoint3dMid(pointstart, pointend);
                        if (GripPoint.DistanceTo(pointm) < ConstantClass.Approx)
                        {
                            am.Points.Add(ppr.Value);
                        }
                        // This polyline is never added to the database; it only supplies Area,
                        // stored as an invariant-culture string so the decimal separator does not
                        // depend on locale.
                        Polyline newpline = new Polyline();
                        foreach (Point3d point in am.Points)
                        {
                            newpline.AddVertexAt(newpline.NumberOfVertices, SupportClass.Point3dTo2d(point), 0, 0, 0);
                        }
                        am.TotalArea = newpline.Area.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        XDataClass.XDataUpdate(ref _pline, am);
                        open.Commit();
                    }
                }
            }
            return GripData.ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// The plus-shaped outline from GripPlus is drawn twice: first filled with the current
        /// traits, then unfilled in BorderColor, so the border sits on top of the fill.
        /// </summary>
        public override bool ViewportDraw(Autodesk.AutoCAD.GraphicsInterface.ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection collection = new Point3dCollection();
            collection = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, this.GripPoint);
            _wd.SubEntityTraits.FillType = Autodesk.AutoCAD.GraphicsInterface.FillType.FillAlways;
            _wd.Geometry.Polygon(collection);
            _wd.SubEntityTraits.FillType = Autodesk.AutoCAD.GraphicsInterface.FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(collection);
            return true;
        }
    }
}
