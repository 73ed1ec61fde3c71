/*
 * Interactively places a leader in two stages chosen by Current. At 1 the cursor sizes a rounded
 * marker around the fixed first point; otherwise it places the leader end and decides the side.
 * Sampler stores each new cursor point in _pnt2 and pnt22. WorldDraw redraws from them and writes
 * the resulting radii, orientation and alignment into the shared NodalLeaderClass, keeping the
 * leader line in pline. Current is internal and only read here, so the stage is switched from
 * outside. Dispose must be called to unhook the editor's point monitor added in the constructor.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using System;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;


namespace SPDS.NET.Entities
{
    public sealed class NodalLeaderJig : DrawJig, IDisposable
    {
        /// <summary>
        /// _pnt1 is the marker center and stays fixed. Every prompt is based on it and all geometry
        /// is measured from it.
        /// </summary>
        private readonly Point3d _pnt1;
        private Point3d _pnt2;
        /// <summary>
        /// The jig-acquired point of the last accepted sample; it decides the left/right side,
        /// while _pnt2 positions the geometry.
        /// </summary>
        internal Point3d pnt22;

        private readonly NodalLeaderClass _nl;
        internal Polyline pline;
        private readonly Editor _ed;

        private Point3d _position;
        private readonly double _cf;

        /// <summary>
        /// Stage selector: 1 means sizing the marker, and any other value means placing the leader
        /// end.
        /// </summary>
        internal int Current = 1;

        public NodalLeaderJig(NodalLeaderClass nl, Point3d p1)
        {
            _pnt1 = p1;
            _nl = nl;
            _cf = DatabaseHelper.GetConversionFactor();
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Subscribed here and removed in Dispose; without Dispose the handler stays attached
            // to the editor.
            _ed.PointMonitor += ed_PointMonitor;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            if (Current == 1)
            {
                var jigOpts = new JigPromptPointOptions(MainClass.lang.NodalLeader.PickSize)
                {
                    BasePoint = _pnt1,
                    UseBasePoint = true,
                    UserInputControls = (UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted)
                };

                var dres = prompts.AcquirePoint(jigOpts);

                // A point equal to the previous one within tolerance returns NoChange, so no
                // redraw happens. Because _pnt2 starts at the origin, a first pick at the origin
                // also counts as unchanged. Non-OK results, such as an empty response, leave the
                // points untouched and still return OK.
                if (dres.Status == PromptStatus.OK)
                {
                    if (_pnt2.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                    {
                        return SamplerStatus.NoChange;
                    }

                    _pnt2 = dres.Value;
                    pnt22 = dres.Value;
                }
            }
            else
            {
                // Same handling as the sizing stage; only the prompt text differs.
                var jigOpts = new JigPromptPointOptions(MainClass.lang.NodalLeader.PickPoint2)
                {
                    BasePoint = _pnt1,
                    UseBasePoint = true,
                    UserInputControls = (UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted)
                };

                var dres = prompts.AcquirePoint(jigOpts);

                if (dres.Status == PromptStatus.OK)
                {
                    if (_pnt2.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                    {
                        return SamplerStatus.NoChange;
                    }

                    _pnt2 = dres.Value;
                    pnt22 = dres.Value;
                }
            }

            return SamplerStatus.OK;
        }


        /// <summary>
        /// Draws the marker as a slot outline centered on _pnt1, with overall half-width RadiusH
        /// and half-height RadiusV, both scaled by _cf. The smaller radius rounds the two short
        /// ends with semicircles (bulge -1), and the straight sides lie between them. The fifth
        /// vertex repeats the first because the polyline is not closed.
        /// </summary>
        private bool DrawCircle(WorldDraw draw)
        {
            using (Polyline pl = new Polyline() { Color = _nl.Style.Color })
            {
                SupportClass.SetLayer(pl, _nl.Style.LayerName);
                if (_nl.RadiusH >= _nl.RadiusV)
                {
                    // Example: RadiusH 3, RadiusV 1, _cf 1 and center (0,0) give vertices (-2,-1),
                    // (-2,1), (2,1), (2,-1), (-2,-1). The arcs from the first and third vertices
                    // bulge out to x = -3 and x = 3.
                    pl.AddVertexAt(0, new Point2d(_pnt1.X - (_nl.RadiusH * _cf) + (_nl.RadiusV * _cf), _pnt1.Y - (_nl.RadiusV * _cf)), -1, 0, 0);
                    pl.AddVertexAt(1, new Point2d(_pnt1.X - (_nl.RadiusH * _cf) + (_nl.RadiusV * _cf), _pnt1.Y + (_nl.RadiusV * _cf)), 0, 0, 0);
                    pl.AddVertexAt(2, new Point2d(_pnt1.X + (_nl.RadiusH * _cf) - (_nl.RadiusV * _cf), _pnt1.Y + (_nl.RadiusV * _cf)), -1, 0, 0);
                    pl.AddVertexAt(3, new Point2d(_pnt1.X + (_nl.RadiusH * _cf) - (_nl.RadiusV * _cf), _pnt1.Y - (_nl.RadiusV * _cf)), 0, 0, 0);
                    pl.AddVertexAt(4, new Point2d(_pnt1.X - (_nl.RadiusH * _cf) + (_nl.RadiusV * _cf), _pnt1.Y - (_nl.RadiusV * _cf)), 0, 0, 0);
                }
                else
                {
                    // For a taller marker the arcs move to the top and bottom, with RadiusH as
                    // their radius.
                    pl.AddVertexAt(0, new Point2d(_pnt1.X - (_nl.RadiusH * _cf), _pnt1.Y - (_nl.RadiusV * _cf) + (_nl.RadiusH * _cf)), 0, 0, 0);
                    pl.AddVertexAt(1, new Point2d(_pnt1.X - (_nl.RadiusH * _cf), _pnt1.Y + (_nl.RadiusV * _cf) - (_nl.RadiusH * _cf)), -1, 0, 0);
                    pl.AddVertexAt(2, new Point2d(_pnt1.X + (_nl.RadiusH * _cf), _pnt1.Y + (_nl.RadiusV * _cf) - (_nl.RadiusH * _cf)), 0, 0, 0);
                    pl.AddVertexAt(3, new Point2d(_pnt1.X + (_nl.RadiusH * _cf), _pnt1.Y - (_nl.RadiusV * _cf) + (_nl.RadiusH * _cf)), -1, 0, 0);
                    pl.AddVertexAt(4, new Point2d(_pnt1.X - (_nl.RadiusH * _cf), _pnt1.Y - (_nl.RadiusV * _cf) + (_nl.RadiusH * _cf)), 0, 0, 0);
                }

                draw.Geometry.Draw(pl);
            }

            return true;
        }


        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                if (this.Current == 1)
                {
                    // In the size stage, the drag point sets the half-width and half-height from
                    // its offset to the center, divided by the conversion factor they are drawn
                    // with.
                    _nl.RadiusH = Math.Abs(_pnt1.X - _pnt2.X) / _cf;
                    _nl.RadiusV = Math.Abs(_pnt1.Y - _pnt2.Y) / _cf;
                    return DrawCircle(draw);
                }
                else
                {
                    // pline is created once and kept across samples, so its two vertices can be
                    // moved with SetPointAt instead of being rebuilt each frame.
                    if (pline == null)
                    {
                        pline = new Polyline() { Color = _nl.Style.Color };
                        SupportClass.SetLayer(pline, _nl.Style.LayerName);
                    }
                    using (var nlb = new NodalLeaderBuilder(_nl, _cf))
                    {
                        using (Polyline ml = nlb.GetMarkerLine(_pnt1))
                        {
                            using (Line line = new Line(_pnt1, _pnt2))
                            {
                                using (Point3dCollection pts = new Point3dCollection())
                                {
                                    draw.Geometry.Draw(line);
                                    draw.Geometry.Draw(ml);

                                    // The leader starts where the center-to-cursor line crosses
                                    // the marker outline; only the first intersection is used.
                                    ml.IntersectWith(line, Intersect.OnBothOperands, pts, IntPtr.Zero, IntPtr.Zero);

                                    if (pts.Count == 0) // нет пересечения
                                    {
                                        // With the cursor inside the marker there is no crossing,
                                        // so the leader line is discarded and only the marker is
                                        // drawn. The next sample outside the marker recreates the
                                        // line.
                                        pline.Dispose();
                                        pline = null;
                                        return DrawCircle(draw);
                                    }

                                    if (pline.NumberOfVertices == 0)
                                    {
                                        pline.AddVertexAt(0, SupportClass.Point3DTo2D(pts[0]), 0, 0, 0);
                                        pline.AddVertexAt(1, SupportClass.Point3DTo2D(_pnt2), 0, 0, 0);
                                    }
                                    else
                                    {
                                        pline.SetPointAt(0, SupportClass.Point3DTo2D(pts[0]));
                                        pline.SetPointAt(1, SupportClass.Point3DTo2D(_pnt2));
                                    }
                                }
                            }

                            #region Определяем сторону
                            // The side from before this sample is saved so a change can be
                            // detected below.
                            OrientationSideEnum tmpOrientation = _nl.Orientation;

                            using (Line line = new Line(_pnt1, pnt22))
                            {
                                // Line.Angle gives the angle in the range 0 to 2π. The first and
                                // fourth quadrants mean Right and the others Left, while within
                                // tolerance of straight up or down the previous side is kept.
                                // Example: a cursor up and to the left at 3π/4 gives Left.
                                double ang = line.Angle;
                                if (Math.Abs(ang - (Math.PI / 2)) > Tolerance.Global.EqualPoint)
                                {
                                    if (Math.Abs(ang - (3 * Math.PI / 2)) > Tolerance.Global.EqualPoint)
                                    {
                                        if ((ang >= 0 && ang < (Math.PI / 2))
                                            || (ang >= (3 * Math.PI / 2) && ang <= (2 * Math.PI)))
                                        {
                                            _nl.Orientation = OrientationSideEnum.Rigth;
                                        }
                                        else
                                        {
                                            _nl.Orientation = OrientationSideEnum.Left;
                                        }
                                    }
                                }
                            }

                            // если меняется сторона, то меняем и выравнивание
                            if (tmpOrientation != _nl.Orientation)
                            {
                                // Only Left and Right are swapped; Center stays the same on either
                                // side.
                                if (_nl.TextAlignment != AlignmentSideEnum.Center)
                                {
                                    _nl.TextAlignment = (_nl.TextAlignment == AlignmentSideEnum.Left)
                                        ? AlignmentSideEnum.Rigth
                                        : AlignmentSideEnum.Left;
                                }
                            }



                            #endregion


                            // Entities are built from pline, so the leader and its text follow the
                            // current end point. Text whose string is "null" is left undrawn, and
                            // drawing stops if regeneration is aborted.
                            var list = nlb.GetEntities(pline);
                            for (int i = 0; !draw.RegenAbort && i < list.Count; i++)
                            {
                                if (!((list[i] is DBText) && (((DBText)list[i]).TextString.Equals("null"))))
                                {
                                    draw.Geometry.Draw(list[i]);
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }


        public void Dispose()
        {
            // Only unhooks the point monitor added in the constructor.
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
