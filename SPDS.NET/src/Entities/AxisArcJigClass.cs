/*
 * Drag preview for an axis drawn as an arc. As the cursor moves, the second vertex and first bulge
 * of the supplied polyline are recomputed in place. This turns its first segment into an arc
 * centered on Point0, with radius equal to the distance from Point0 to Point1. The axis entities
 * generated from that polyline are then drawn. Sampler captures the cursor point, and WorldDraw
 * turns it into geometry. A point monitor on the editor records the computed cursor position.
 * Callers set Point0 and Point1 before dragging.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using SPDS.NET.Language;
using System;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class AxisArcJigClass : DrawJig
    {
        private Point3d pnt2;
        internal Point3d pnt22;
        private Point3d pos;
        private int p_curinput;
        private Polyline pline;
        private int axisNumber;
        public Point3d Point0;
        public Point3d Point1;
        private Editor _ed;
        public AxisArcJigClass(Polyline _pline, int _axisNumber)
        {
            pline = _pline;
            axisNumber = _axisNumber;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // From here on, every cursor move updates pos through ed_PointMonitor.
            _ed.PointMonitor += new PointMonitorEventHandler(ed_PointMonitor);
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            pos = e.Context.ComputedPoint;
        }

        public int CurrentInput
        {
            get
            {
                return this.p_curinput;
            }
            set
            {
                this.p_curinput = value;
            }
        }

        /// <summary>
        /// Only input step 0 acquires a point; it keeps the ortho-governed result in pnt2 and the
        /// monitor's computed point in pnt22. SamplerStatus.OK is returned on every path, including
        /// non-OK input, so the preview is redrawn on each sample.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            LanguageClass language = new LanguageClass();
            switch (p_curinput)
            {
                case 0:
                    {
                        JigPromptPointOptions _jppo = new JigPromptPointOptions(language.Axis.PickPoint2);
                        _jppo.UserInputControls = UserInputControls.GovernedByOrthoMode;
                        PromptPointResult ppr = prompts.AcquirePoint(_jppo);
                        if (ppr.Status == PromptStatus.OK)
                        {
                            this.pnt2 = ppr.Value;
                            this.pnt22 = pos;
                        }
                        return SamplerStatus.OK;
                    }
                default:
                    {
                        return SamplerStatus.OK;
                    }
            }
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                switch (p_curinput)
                {
                    case 0:
                        {
                            // A pick on top of Point1 would give two identical directions from the
                            // center, so pnt2 is moved off Point1 with Point3dIncrease using
                            // offsets 3, 3 and 0.
                            if (Point1.DistanceTo(pnt2) <= ConstantClass.Approx)
                            {
                                pnt2 = SupportClass.Point3dIncrease(Point1, 3, 3, 0.0);
                            }
                            double bulge = 0;

                            Line line1 = new Line(Point0, Point1);
                            Line line2 = new Line(Point0, pnt2);
                            double angle1 = line1.Angle + Math.PI / 2;
                            double angle2 = line2.Angle + Math.PI / 2;
                            // The two directions from Point0 are ordered by line angle, and each
                            // is turned a quarter turn; if the result spans more than π, they are
                            // swapped so the arc is built the other way round.
                            if (line1.Angle < line2.Angle)
                            {
                                angle1 = line1.Angle + Math.PI / 2;
                                angle2 = line2.Angle + Math.PI / 2;
                            }
                            else
                            {
                                angle1 = line2.Angle + Math.PI / 2;
                                angle2 = line1.Angle + Math.PI / 2;
                            }
                            double angledif = Math.Abs(angle1 - angle2);
                            if (angledif > Math.PI)
                            {
                                if (line1.Angle < line2.Angle)
                                {
                                    angle2 = line1.Angle + Math.PI / 2;
                                    angle1 = line2.Angle + Math.PI / 2;
                                }
                                else
                                {
                                    angle2 = line2.Angle + Math.PI / 2;
                                    angle1 = line1.Angle + Math.PI / 2;
                                }
                            }
                            // CircularArc3d measures its angles from its reference vector, so that
                            // vector's angle on the XY plane is added to give the absolute start
                            // and end angles that the Arc constructor expects.
                            CircularArc3d arc3d = new CircularArc3d(Point0, Vector3d.ZAxis, Vector3d.ZAxis, Point0.DistanceTo(Point1), angle1, angle2);
                            double newangle = arc3d.ReferenceVector.AngleOnPlane(new Plane(arc3d.Center, arc3d.Normal));
                            double angles = arc3d.StartAngle + newangle;
                            double anglee = arc3d.EndAngle + newangle;
                            Arc arc = new Arc(Point0, arc3d.Radius, angles, anglee);
                            Line line = new Line(arc.StartPoint, arc.EndPoint);
                            Line line3 = new Line(line.GetPointAtDist(line.Length / 2), arc.GetPointAtDist(arc.Length / 2));
                            // Bulge is twice the sagitta over the chord: line is the chord, and
                            // line3 runs from its midpoint to the arc's midpoint. A semicircle of
                            // radius 1 has chord 2 and sagitta 1, giving bulge 1.
                            bulge = line3.Length * 2 / line.Length;
                            pline.SetPointAt(1, SupportClass.Point3dTo2d(arc.EndPoint));
                            pline.SetBulgeAt(0, bulge);
                            // Vertex 0 is not moved; depending on the span test and the angle
                            // order, vertex 1 becomes the arc's end point with the positive bulge,
                            // or its start point with the bulge negated, reversing the direction
                            // the segment turns.
                            if (angledif > Math.PI)
                            {
                                if (line1.Angle < line2.Angle)
                                {
                                    pline.SetPointAt(1, SupportClass.Point3dTo2d(arc.StartPoint));
                                    pline.SetBulgeAt(0, -bulge);
                                }
                            }
                            else
                            {
                                if (line1.Angle > line2.Angle)
                                {
                                    pline.SetPointAt(1, SupportClass.Point3dTo2d(arc.StartPoint));
                                    pline.SetBulgeAt(0, -bulge);
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }

                // A fresh AxisArcClass, named after the axis number, generates the preview parts
                // from the edited polyline; unlike the draw overrule, it draws them without
                // setting any traits.
                List<Entity> EntityList = new List<Entity>();
                AxisArcClass axisArc = new AxisArcClass();
                axisArc.Text1.Name = axisNumber.ToString();
                axisArc.GetEntities(this.pline, out EntityList);
                foreach (Entity ent in EntityList)
                {
                    draw.Geometry.Draw(ent);
                }
            }
            return true;
        }
    }
}
