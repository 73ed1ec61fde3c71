/*
 * Replaces the grips of a weld leg polyline with three of its own, placed on the corners of the
 * hatch triangle that WeldLegBuilder makes. There is a move grip at the apex and a stretch grip at
 * the end of each leg. Polylines with three or fewer vertices, or without weld leg data, get the
 * default grips.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class WeldLegGripOverrule : GripOverrule
    {
        /// <summary>
        /// A single shared instance of the overrule.
        /// </summary>
        public static WeldLegGripOverrule Instance = new WeldLegGripOverrule();
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline polyline = (Polyline)entity;
            if (polyline.NumberOfVertices > 2 && XDataClass.XDataRead(polyline, out WeldLegClass leg))
            {
                using (WeldLegBuilder builder = new WeldLegBuilder(leg))
                {
                    List<Entity> entities = builder.GetEntities(polyline);
                    Hatch hatch = (Hatch)entities[0];
                    // Loop vertices 0, 1 and 2 are the apex and the two leg ends, in the order the
                    // builder added them.
                    Point3d pnt1 = hatch.GetLoopAt(0).Polyline[0].Vertex.Point2DTo3D();
                    Point3d pnt2 = hatch.GetLoopAt(0).Polyline[1].Vertex.Point2DTo3D();
                    Point3d pnt3 = hatch.GetLoopAt(0).Polyline[2].Vertex.Point2DTo3D();
                    grips.Add(new WeldLegMoveGrip(pnt1, 0, GripTypeEnum.MainStart));
                    using (Line line = new Line(pnt1, pnt2))
                        grips.Add(new WeldLegStretchGrip(polyline, pnt2, pnt1, line.Angle - Math.PI / 2, GripTypeEnum.MainMid)
                        {
                            Stretch = (spds, offset) =>
                            {
                                // Stretch adds the offset but never lets the length fall below 1;
                                // for example, length 3 with offset -5 gives 1. Length sets the
                                // value directly, with no lower bound.
                                spds.CathLen = Math.Max(spds.CathLen + offset, 1);
                            },
                            Length = (spds, len) =>
                            {
                                spds.CathLen = len;
                            }
                        });
                    // Both legs share one CathLen, so dragging either leg grip resizes both.
                    using (Line line = new Line(pnt1, pnt3))
                        grips.Add(new WeldLegStretchGrip(polyline, pnt3, pnt1, line.Angle - Math.PI / 2, GripTypeEnum.MainEnd)
                        {
                            Stretch = (spds, offset) =>
                            {
                                spds.CathLen = Math.Max(spds.CathLen + offset, 1);
                            },
                            Length = (spds, len) =>
                            {
                                spds.CathLen = len;
                            }
                        });
                    // Returning here keeps the default grips out.
                    return;
                }
            }
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }
}
