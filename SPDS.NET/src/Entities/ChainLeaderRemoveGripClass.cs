/*
 * Gives a chain-leader grip that deletes one arrow. On a click it finds the stored arrow whose
 * position matches the grip and rewrites the polyline's XData without it. OnHotGrip reads the
 * ChainLeaderClass data in one transaction and edits it in a second, and ViewportDraw paints the
 * marker built by GripGeometryClass.GripMinus.
 */
using System.Windows;
using System.Windows.Forms;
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
    public class ChainLeaderRemoveGripClass : ChainLeaderGripClass
    {
        private double angle;
        private Polyline pline;

        // видимый курсор в точке
        public ChainLeaderRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) :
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
            using (OpenCloseTransaction tactiv = new OpenCloseTransaction())
            {
                ent = tactiv.GetObject(_entid, OpenMode.ForWrite) as Entity;
                
                tactiv.Commit();
            }

            if (ent is Polyline)
            {
                pline = ent as Polyline;
                ChainLeaderClass cl = new ChainLeaderClass();
                // The arrow list is read from the polyline reopened for reading, and
                // the update is written through a freshly opened copy.
                bool read;
                using (OpenCloseTransaction tread = new OpenCloseTransaction())
                {
                    pline = tread.GetObject(_entid, OpenMode.ForRead) as Polyline;
                    read = XDataClass.XDataRead(pline, out cl);
                    tread.Commit();
                }
                if (read)
                {
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    
                    using (OpenCloseTransaction tactiv = new OpenCloseTransaction())
                    {
                        Polyline pl = tactiv.GetObject(_entid, OpenMode.ForWrite) as Polyline;
                        // ArrowPoints holds distances along the polyline, and each one becomes a
                        // point through GetPointAtDist. An arrow matches when its point lies
                        // exactly 2 units right of the grip at the same Y; for example, an arrow
                        // at (12,5) matches a grip at (10,5). Only the first match is removed
                        // before the loop stops, so the indices that RemoveAt shifts are never
                        // visited.
                        for (int i = 0; i < cl.ArrowPoints.Count; i++)
                        {
                            Point3d ptarr = pl.GetPointAtDist(cl.ArrowPoints[i]);
                            if (ptarr.X - 2 == GripPoint.X && ptarr.Y == GripPoint.Y)
                            {
                                cl.ArrowPoints.RemoveAt(i);
                                XDataClass.XDataUpdate(ref pl, cl);
                                break;
                            }
                        }
                        // If no arrow matches, the commit leaves the XData as it was.
                        tactiv.Commit();
                    }
                }
            }
            // A redraw is requested whether or not an arrow was removed.
            return ReturnValue.ReDraw;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type,
            Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection ptcoll01 = new Point3dCollection();
            // The empty collection is replaced by the points GripMinus returns for this grip size;
            // they are filled first, then outlined in the border color.
            ptcoll01 = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(ptcoll01);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(ptcoll01);
            return true;
        }
        
    }
}
