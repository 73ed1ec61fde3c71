/*
 * Provides the remove grip of a positional leader; clicking it deletes from the leader's stored
 * data the arrow point that the grip stands for. OnHotGrip reads the leader data from the polyline
 * and looks for the stored arrow offset whose position, taken relative to the polyline's second
 * vertex, lines up with the grip point. It removes that one entry and writes the data back.
 * ViewportDraw draws the polygon from GripGeometryClass.GripMinus, filled and then outlined.
 */
using System;

using System.Drawing;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Point = System.Windows.Point;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;


namespace SPDS.NET.Entities
{
    public class PosLeaderRemoveGripClass : PosLeaderGripClass
    {
        private double angle;
        /// <summary>
        /// Holds the polyline found in OnHotGrip; the removal itself reopens the entity through
        /// _entid.
        /// </summary>
        private Polyline pline;
        public PosLeaderRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType= _type;
            angle = _angle;
        }
        /// <summary>
        /// The first transaction only identifies the entity and reads its data. The removal uses a
        /// second transaction that opens the same id for write.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Language.LanguageClass language = new Language.LanguageClass();
            Entity _ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
            {
                _ent = acTrans.GetObject(_entid, OpenMode.ForWrite) as Entity;
                acTrans.Commit();
            }
            if (_ent is Polyline)
            {
                pline = _ent as Polyline;
                PositionalLeaderClass positionalLeader = new PositionalLeaderClass();
                if (XDataClass.XDataRead(pline, out positionalLeader))
                {
                    //удалить точку
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (OpenCloseTransaction acTrans = new OpenCloseTransaction())
                    {
                        Polyline polyline = acTrans.GetObject(_entid, OpenMode.ForWrite) as Polyline;//если не открыть на запись то не обновится объект
                        // Vertex 1 at (10, 5) with stored offset (3, 4) puts the arrow at (13, 9),
                        // so only a grip at exactly (11, 9) removes it.
                        for (int i = 0; i < positionalLeader.ArrowPoints.Count; i++)
                        {
                            // The remove grip sits 2 units left of its arrow point (vertex 1 plus
                            // the stored offset), so the arrow at (X, Y) matches a grip at (X−2, Y).
                            // The comparison is exact floating-point equality.
                            if (((polyline.GetPoint2dAt(1) + positionalLeader.ArrowPoints[i]).X - 2) == GripPoint.X)
                            {
                                if ((polyline.GetPoint2dAt(1) + positionalLeader.ArrowPoints[i]).Y == GripPoint.Y)
                                {
                                    // Only the first match is removed. The method returns at once,
                                    // so the loop never indexes into the shortened list.
                                    positionalLeader.ArrowPoints.RemoveAt(i);
                                    XDataClass.XDataUpdate(ref polyline, positionalLeader);
                                    acTrans.Commit();
                                    return GripData.ReturnValue.GripHotToWarm;//cancel command after using
                                }
                            }
                        }
                        // When no offset matches, the data is left unchanged and the commit only
                        // closes the opened polyline.
                        acTrans.Commit();
                    }
                }
            }
            return GripData.ReturnValue.GripHotToWarm;//cancel command after using
        }
        /// <summary>
        /// Filled pass first, then an outline in ConstantClass.BorderColor over the same points.
        /// </summary>
        public override Boolean ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection Points = new Point3dCollection();
            Points = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(Points);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(Points);

            return true;
        }

    }
}
