/*
 * Drags one grip of an area marker and previews the result. Sampler stores each new point in Pnt1.
 * WorldDraw copies the marker and, depending on the grip type, moves the label (MainStart), moves
 * a polyline vertex (Point1) or repositions vertex _vertexNum (Add), then draws the rebuilt
 * entities. Vertex moves edit the polyline that was passed in, while label changes stay on the
 * copy. PointMonitor is subscribed in the constructor and released in Dispose.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    internal class AreaMarkerMoveJig : DrawJig, IDisposable
    {
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly AreaMarkerClass _am;
        private readonly int _vertexNum;
        private readonly GripTypeEnum _gripType;
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        internal Point3d BasePoint;
        private Point3d _position;

        public AreaMarkerMoveJig(Polyline pline, int vertexNum, AreaMarkerClass am, double cf, GripTypeEnum gripType)
        {
            _pline = pline;
            _vertexNum = vertexNum;
            _gripType = gripType;
            // Captured before any drag, so that the Point1 case can keep the label in place when
            // vertex 0 moves.
            BasePoint = _pline.GetPoint3dAt(_vertexNum);
            _am = am;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor
        {
            get { return _ed; }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            var res = prompts.AcquirePoint(jigOpts);
            if (res.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }


                _pnt1 = res.Value;
                Pnt1 = res.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                var am = new AreaMarkerClass(_am);
                using (var builder = new AreaMarkerBuilder(am, _cf))
                {
                    switch (_gripType)
                    {
                        case GripTypeEnum.MainStart:
                            // p2 is the current absolute leader end, which stays fixed while the
                            // label moves; the origin is used to mark that there is no leader.
                            var ld = am.MarkLeader;
                            var p2 = ld == new Vector2d()
                                ? new Point3d()
                                : _pline.GetPoint3dAt(0) + am.MarkOffset +
                                  new Vector3d(am.MarkLeader.X, am.MarkLeader.Y, 0);
                            // For Type2 and Type3 the cursor sets a point above the offset point.
                            // The offset is lowered by (OffsetHorizontal + first text height +
                            // 1.6) times the builder scale; for example, 2 and 2.5 at scale 1
                            // place it 6.1 below the cursor.
                            if (am.RoomMarkerType == RoomMarkerTypeEnum.Type2 ||
                                (am.RoomMarkerType == RoomMarkerTypeEnum.Type3))
                            {
                                var p1 = new Point3d(
                                    Pnt1.X,
                                    Pnt1.Y -
                                    ((am.Style.OffsetHorizontal + am.TextProp1.Height + 1.6) *
                                     builder.Scale),
                                    Pnt1.Z);
                                am.MarkOffset = _pline.GetPoint3dAt(0).GetVectorTo(p1);
                                // The leader is recomputed from the new label point so its end
                                // stays put; for example, an end at (10,10) and a label point at
                                // (4,6) give a leader of (6,4).
                                if (p2 != new Point3d())
                                {
                                    var v = p1.GetVectorTo(p2);
                                    am.MarkLeader = new Vector2d(v.X, v.Y);
                                }
                            }
                            else
                            {
                                am.MarkOffset = _pline.GetPoint3dAt(0).GetVectorTo(Pnt1);
                                if (p2 != new Point3d())
                                {
                                    var v = Pnt1.GetVectorTo(p2);
                                    am.MarkLeader = new Vector2d(v.X, v.Y);
                                }
                            }
                            break;
                        case GripTypeEnum.Point1:
                            _pline.SetPointAt(_vertexNum, SupportClass.Point3DTo2D(Pnt1));
                            // Moving vertex 0 moves the origin the offset is measured from, so the
                            // offset is recomputed to keep the label at its old absolute place,
                            // BasePoint plus the old offset.
                            if (_vertexNum == 0)
                            {
                                var bp = BasePoint + am.MarkOffset;
                                am.MarkOffset = _pline.GetPoint3dAt(0).GetVectorTo(bp);
                            }
                            break;
                        // The Add case only repositions vertex _vertexNum with SetPointAt, and the
                        // builder then draws from the changed polyline.
                        case GripTypeEnum.Add: 
                            _pline.SetPointAt(_vertexNum, SupportClass.Point3DTo2D(Pnt1));
                            break;
                    }
                    // Entities are built after the edits, so the preview shows the new offset,
                    // leader or vertex.
                    var ents = builder.GetEntities(_pline);
                    foreach (var ent in ents)
                    {
                        draw.Geometry.Draw(ent);
                    }
                }
            }
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
