/*
 * Drags a construction line marking into place in two stages chosen by CurrentInput. In stage 0
 * the second point is picked with a rubber-band line from the fixed first point. In stage 1 a text
 * position is picked and projected onto the line through both points. That position becomes a
 * signed percentage StartOffset on the marking and is previewed with the texts from
 * ConstructionMarkLineBuilder. pnt2 and pnt3 are internal so code outside the jig can read the
 * picked points, and the jig never changes CurrentInput itself.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Collections.Generic;
using System.Windows.Forms.VisualStyles;
using System;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class ConstructionMarkLineJig : DrawJig
    {
        /// <summary>
        /// pnt1 is fixed by the constructor; pnt2 and pnt3 start at the origin until they are
        /// sampled.
        /// </summary>
        Point3d pnt1;
        internal Point3d pnt2, pnt3;


        private int p_curinput;

        /// <summary>
        /// Stage selector read by Sampler and WorldDraw; values other than 0 and 1 prompt for
        /// nothing and draw nothing.
        /// </summary>
        public int CurrentInput
        {
            get
            {
                return p_curinput;
            }
            set
            {
                p_curinput = value;
            }
        }

        private readonly ConstructionMarkLineClass _cl;
        /// <summary>
        /// Conversion factor read once when the jig is created and reused for every preview.
        /// </summary>
        private readonly double _cf;

        public ConstructionMarkLineJig(ConstructionMarkLineClass cl, Point3d p1)
        {
            pnt1 = p1;
            _cl = cl;
            _cf = SPDS.NET.Helpers.DatabaseHelper.GetConversionFactor();
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            switch (p_curinput)
            {
                case 0: // если jig позапускался 

                    // The base point makes the cursor trail a line from pnt1, and ortho mode
                    // constrains the pick.
                    var jpr = new JigPromptPointOptions(MainClass.lang.CLine.PickPoint2) { BasePoint = pnt1, UseBasePoint = true, UserInputControls = UserInputControls.GovernedByOrthoMode };

                    var pr = prompts.AcquirePoint(jpr);

                    if (pr.Status == PromptStatus.OK)
                    {
                        // A point within tolerance of the last one returns NoChange, so no redraw
                        // happens; a cancelled or failed prompt still returns OK with pnt2
                        // unchanged.
                        if (pr.Value.DistanceTo(pnt2) <= Tolerance.Global.EqualPoint) // проверяется пересечение конечной точки
                        {
                            return SamplerStatus.NoChange;
                        }
                        else
                        {
                            pnt2 = pr.Value;
                        }
                    }
                    return SamplerStatus.OK;
                case 1://если работаем с позицией

                    jpr = new JigPromptPointOptions(MainClass.lang.CLine.PickTextPosition);

                    pr = prompts.AcquirePoint(jpr);

                    if (pr.Status == PromptStatus.OK)
                    {
                        Point3d newpnt;
                        using (var l = new Line(pnt1, pnt2))
                        {
                            // The true argument extends the line, so the projected point may lie
                            // before pnt1 or beyond pnt2.
                            newpnt = l.GetClosestPointTo(pr.Value, true);
                        }

                        if (newpnt.DistanceTo(pnt3) <= Tolerance.Global.EqualPoint) // проверяется пересечение конечной точки
                        {
                            return SamplerStatus.NoChange;
                        }
                        else
                        {
                            pnt3 = newpnt;
                        }
                    }
                    return SamplerStatus.OK;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            //отрисовывать примитивы нужно только если в jig поступили координаты 
            if (draw.Geometry != null)
            {
                switch (p_curinput)
                {
                    case 0: // если вводим вторую точку

                        using (Line l = new Line(pnt1, pnt2))
                        {
                            draw.Geometry.Draw(l);
                        }

                        break;
                    case 1://если работаем с позицией

                        // The builder takes a Polyline, so a two-vertex one is built from pnt1 and
                        // pnt2 with Z dropped.
                        using (var p = new Polyline())
                        {
                            double startoffset;
                            p.AddVertexAt(0, SupportClass.Point3DTo2D(pnt1), 0, 0, 0);
                            p.AddVertexAt(1, SupportClass.Point3DTo2D(pnt2), 0, 0, 0);

                            using (Line l = new Line(pnt1, pnt2))
                            {
                                draw.Geometry.Draw(l);
                            }

                            var cpt = SupportClass.GetClosestPointTo(p, pnt3, true);
                            var vector1 = cpt.GetVectorTo(p.StartPoint);
                            var vector2 = cpt.GetVectorTo(p.EndPoint);
                            // The sign shows whether the point lies before the start. Example with
                            // pnt1 (0,0) and pnt2 (10,0): pnt3 (-5,0) gives vectors (5,0) and
                            // (15,0), both pointing from start to end, so the sign is -1 and
                            // StartOffset is -50. pnt3 (5,0) gives opposite vectors, so +1 and 50.
                            // pnt3 (15,0) gives vectors pointing back, so +1 and 150.
                            if (vector1.IsCodirectionalTo(vector2) && vector1.IsCodirectionalTo(p.StartPoint.GetVectorTo(p.EndPoint)))
                            {
                                startoffset = -1;
                            }
                            else
                            {
                                startoffset = 1;
                            }
                            // Written into the marking passed to the constructor, so the last
                            // previewed offset stays on it after the jig; the builder turns it
                            // back into the same point along the line.
                            _cl.StartOffset = startoffset * cpt.DistanceTo(p.StartPoint) / p.Length * 100;

                            List<Entity> new_ents;
                            using (var cb = new ConstructionMarkLineBuilder(_cl, _cf))
                            {
                                new_ents = cb.GetEntities(p);

                                for (int i = 0; i < new_ents.Count; i++)
                                {
                                    // Stops drawing as soon as AutoCAD asks for the regeneration
                                    // to end.
                                    if (draw.RegenAbort)
                                        return true;

                                    if (new_ents[i] is DBText && ((DBText)new_ents[i]).TextString.Equals("null"))
                                    {
                                        continue;
                                    }
                                    draw.Geometry.Draw(new_ents[i]);
                                }
                            }

                        }

                        break;
                }
            }

            return true;
        }
    }
}
