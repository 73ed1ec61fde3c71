/*
 * Draws break polylines. For a polyline whose break XData can be read, it rebuilds the
 * sub-polylines from the stored BreakClass data and draws those in place of the stored polyline.
 * Before the outlines are drawn, a solid hatch in the viewport background colour is built between
 * them. The hatch's shape depends on the vertex count of the first sub-polyline (3, 5 or 8) and,
 * for 8, on whether there are four sub-polylines. The hatch is skipped while dragging, and the
 * traits colour is saved and put back around each change so later drawing keeps its colour.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using System.Collections.Generic;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Drawable overrule for break polylines; the static Instance gives one shared object to
    /// register.
    /// </summary>
    public class BreakDrawOverruleClass : DrawableOverrule
    {
        public static BreakDrawOverruleClass Instance = new BreakDrawOverruleClass();

        public BreakDrawOverruleClass()
        {
            // Restricts the overrule to objects carrying XData under the application's registered
            // name, so other polylines are not handled here.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        /// <summary>
        /// Returns true once the break has been drawn; anything that is not a polyline with
        /// readable break data goes to the base drawing.
        /// </summary>
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if (_d is Polyline polyline)
                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyBreak))
                {
                    // The fresh BreakClass is replaced by the one XDataRead fills; if reading
                    // fails, the polyline falls through to the base drawing.
                    var breakClass = new BreakClass();
                    if (XDataClass.XDataRead(polyline, out breakClass))
                    {
                        // The code below indexes entities directly, so the count and order that
                        // GetEntities produces decide which branch runs and which pieces form the
                        // fill.
                        breakClass.GetEntities(polyline, out var entities);
                        // restoreColor is put back after the switch, whatever colour a branch left
                        // in the traits.
                        var restoreColor = _wd.SubEntityTraits.TrueColor;
                        var backgroundColor = SupportClass.GetBackgroundColor(_wd);

                        // Only 3, 5 and 8 vertices get a background hatch; any other count goes
                        // straight to drawing the outlines.
                        switch (((Polyline)entities[0]).NumberOfVertices)
                        {
                            // Builds one closed loop: the top sub-polyline forward, then the
                            // second one backward, then back to the first top point.
                            case 3:
                                {
                                    var pointsCollectionTop = new Point2dCollection();
                                    var bulgesTop = new DoubleCollection();
                                    var pointsCollectionBottom = new List<Point2d>();
                                    var bulgesBottom = new List<double>();
                                    var polylineTop = (Polyline)entities[0];
                                    for (var i = 0; i < polylineTop.NumberOfVertices; i++)
                                    {
                                        pointsCollectionTop.Add(polylineTop.GetPoint2dAt(i));
                                        bulgesTop.Add(polylineTop.GetBulgeAt(i));
                                    }
                                    // An open polyline's last bulge belongs to no segment;
                                    // dropping it lets the next bulge, the first of the reversed
                                    // bottom list, serve the edge from the last top vertex to the
                                    // last bottom vertex.
                                    bulgesTop.RemoveAt(bulgesTop.Count - 1);
                                    var polylineBottom = (Polyline)entities[1];
                                    for (var i = 0; i < polylineBottom.NumberOfVertices; i++)
                                    {
                                        pointsCollectionBottom.Add(polylineBottom.GetPoint2dAt(i));
                                        // Bulges are negated because the bottom run is walked in
                                        // reverse, and reversing a segment flips the sign of its
                                        // bulge.
                                        bulgesBottom.Add(-polylineBottom.GetBulgeAt(i));
                                    }
                                    // Example with three vertices each: T0, T1, T2, then B2, B1,
                                    // B0, then T0 again gives a seven-point loop with six bulges.
                                    pointsCollectionBottom.Reverse();
                                    pointsCollectionBottom.Add(pointsCollectionTop[0]);
                                    bulgesBottom.Reverse();
                                    // This zero is the bulge of the B0 to T0 edge, so the closing
                                    // edge is straight.
                                    bulgesBottom.Add(0);
                                    pointsCollectionTop.AddRange(pointsCollectionBottom.ToArray());
                                    bulgesTop.AddRange(bulgesBottom.ToArray());

                                    // The solid hatch fills the loop in the background colour,
                                    // covering whatever lies between the two outlines.
                                    var hatch = new Hatch();
                                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                    hatch.Color = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue);
                                    hatch.AppendLoop(HatchLoopTypes.Default, pointsCollectionTop, bulgesTop);
                                    // While dragging, no fill is drawn; only the outlines after
                                    // the switch appear.
                                    if (!_wd.IsDragging)
                                    {
                                        _wd.SubEntityTraits.TrueColor = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue).EntityColor;
                                        hatch.WorldDraw(_wd);
                                        // Resets the fill trait before the outlines are drawn.
                                        _wd.SubEntityTraits.Fill = null;
                                    }
                                    break;
                                }

                            // Same loop as the 3-vertex case, but the second edge is entities[2];
                            // entities[1] takes no part in the fill and is only drawn as an
                            // outline after the switch.
                            case 5:
                                {
                                    var pointsCollectionTop = new Point2dCollection();
                                    var bulgesTop = new DoubleCollection();
                                    var pointsCollectionBottom = new List<Point2d>();
                                    var bulgesBottom = new List<double>();
                                    var polylineTop = (Polyline)entities[0];
                                    for (var i = 0; i < polylineTop.NumberOfVertices; i++)
                                    {
                                        pointsCollectionTop.Add(polylineTop.GetPoint2dAt(i));
                                        bulgesTop.Add(polylineTop.GetBulgeAt(i));
                                    }
                                    bulgesTop.RemoveAt(bulgesTop.Count - 1);
                                    var polylineBottom = (Polyline)entities[2];
                                    for (var i = 0; i < polylineBottom.NumberOfVertices; i++)
                                    {
                                        pointsCollectionBottom.Add(polylineBottom.GetPoint2dAt(i));
                                        bulgesBottom.Add(-polylineBottom.GetBulgeAt(i));
                                    }
                                    pointsCollectionBottom.Reverse();
                                    pointsCollectionBottom.Add(pointsCollectionTop[0]);
                                    bulgesBottom.Reverse();
                                    bulgesBottom.Add(0);
                                    pointsCollectionTop.AddRange(pointsCollectionBottom.ToArray());
                                    bulgesTop.AddRange(bulgesBottom.ToArray());

                                    var hatch = new Hatch();
                                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                    hatch.Color = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue);
                                    hatch.AppendLoop(HatchLoopTypes.Default, pointsCollectionTop, bulgesTop);
                                    if (!_wd.IsDragging)
                                    {
                                        _wd.SubEntityTraits.TrueColor = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue).EntityColor;
                                        hatch.WorldDraw(_wd);
                                        _wd.SubEntityTraits.Fill = null;
                                    }
                                    break;
                                }

                            // Eight vertices with a count other than four: the loop uses only the
                            // inner vertices, leaving out the first and last point of each
                            // sub-polyline.
                            case 8 when entities.Count != 4:
                                {
                                    var pointsCollection = new Point2dCollection();
                                    var bulges = new DoubleCollection();
                                    var pointsCollectionBottom = new List<Point2d>();
                                    var bulgesBottom = new List<double>();
                                    var polylineTop = (Polyline)entities[0];
                                    if (polylineTop.NumberOfVertices > 2)
                                    {
                                        // Example: eight vertices give indices 1 to 6, so six
                                        // points and, after the last bulge is removed, five
                                        // bulges.
                                        for (var i = 1; i < polylineTop.NumberOfVertices - 1; i++)
                                        {
                                            pointsCollection.Add(polylineTop.GetPoint2dAt(i));
                                            bulges.Add(polylineTop.GetBulgeAt(i));
                                        }
                                        bulges.RemoveAt(bulges.Count - 1);
                                    }
                                    else
                                    {
                                        // A two-vertex sub-polyline has no inner vertices, so both
                                        // of its points are used, each paired with the bulge at
                                        // vertex 0.
                                        pointsCollection.Add(polylineTop.GetPoint2dAt(0));
                                        pointsCollection.Add(polylineTop.GetPoint2dAt(1));
                                        bulges.Add(polylineTop.GetBulgeAt(0));
                                        bulges.Add(polylineTop.GetBulgeAt(0));
                                    }

                                    var polylineBottom = (Polyline)entities[1];
                                    if (polylineBottom.NumberOfVertices > 2)
                                    {
                                        for (var i = 1; i < polylineBottom.NumberOfVertices - 1; i++)
                                        {
                                            pointsCollectionBottom.Add(polylineBottom.GetPoint2dAt(i));
                                            bulgesBottom.Add(-polylineBottom.GetBulgeAt(i));
                                        }
                                    }
                                    else
                                    {
                                        pointsCollectionBottom.Add(polylineBottom.GetPoint2dAt(0));
                                        pointsCollectionBottom.Add(polylineBottom.GetPoint2dAt(1));
                                        bulgesBottom.Add(polylineBottom.GetBulgeAt(0));
                                        bulgesBottom.Add(polylineBottom.GetBulgeAt(0));
                                    }
                                    pointsCollectionBottom.Reverse();
                                    // The loop closes on the first inner top vertex, not vertex 0,
                                    // because vertex 0 was left out.
                                    pointsCollectionBottom.Add(pointsCollection[0]);
                                    bulgesBottom.Reverse();
                                    bulgesBottom.Add(0);
                                    pointsCollection.AddRange(pointsCollectionBottom.ToArray());
                                    bulges.AddRange(bulgesBottom.ToArray());

                                    var hatch = new Hatch();
                                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                    hatch.Color = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue);
                                    hatch.AppendLoop(HatchLoopTypes.Default, pointsCollection, bulges);
                                    if (!_wd.IsDragging)
                                    {
                                        _wd.SubEntityTraits.TrueColor = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue).EntityColor;
                                        hatch.WorldDraw(_wd);
                                        _wd.SubEntityTraits.Fill = null;
                                    }
                                }
                                break;

                            // Four sub-polylines: an outer loop through four offset corner points
                            // and an inner loop chaining points from all four outlines, both in
                            // one hatch.
                            case 8 when entities.Count == 4:
                                {
                                    // Fill type and colour are saved here and restored at the end
                                    // of this case, in addition to the restore after the switch.
                                    var oldType = _wd.SubEntityTraits.FillType;
                                    var oldColor = _wd.SubEntityTraits.TrueColor;
                                    _wd.SubEntityTraits.FillType = FillType.FillAlways;
                                    _wd.SubEntityTraits.TrueColor = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue).EntityColor;
                                    var polylineBottom1 = new List<Point3d>();
                                    var polylineTop = (Polyline)entities[0];
                                    // Inner vertices of entities[0], reversed so the inner loop
                                    // starts at its far end.
                                    for (var i = 1; i < polylineTop.NumberOfVertices - 1; i++)
                                    {
                                        polylineBottom1.Add(polylineTop.GetPoint3dAt(i));
                                    }
                                    polylineBottom1.Reverse();
                                    // point1 and point2 shift the first and last inner top vertex,
                                    // passing -D_Hor with D_Ver and D_Hor with D_Ver; point3 and
                                    // point4 below do the same on entities[2] with -D_Ver.
                                    var point1 = SupportClass.Point2dIncrease(polylineTop.GetPoint2dAt(1), -breakClass.D_Hor, breakClass.D_Ver);
                                    var point2 = SupportClass.Point2dIncrease(polylineTop.GetPoint2dAt(polylineTop.NumberOfVertices - 2), breakClass.D_Hor, breakClass.D_Ver);

                                    var polylineTop1 = new List<Point3d>();
                                    var polylineTop2 = (Polyline)entities[1];
                                    for (var i = 1; i < polylineTop2.NumberOfVertices - 1; i++)
                                    {
                                        polylineTop1.Add(polylineTop2.GetPoint3dAt(i));
                                    }

                                    var polylineBottom2 = new List<Point3d>();
                                    var polylineBottom = (Polyline)entities[2];
                                    for (var i = 1; i < polylineBottom.NumberOfVertices - 1; i++)
                                    {
                                        polylineBottom2.Add(polylineBottom.GetPoint3dAt(i));
                                    }

                                    var point3 = SupportClass.Point2dIncrease(polylineBottom.GetPoint2dAt(1), -breakClass.D_Hor, -breakClass.D_Ver);
                                    var point4 = SupportClass.Point2dIncrease(polylineBottom.GetPoint2dAt(polylineBottom.NumberOfVertices - 2), breakClass.D_Hor, -breakClass.D_Ver);

                                    var polylineTop3 = new List<Point3d>();
                                    // All vertices of entities[3] are kept, in reverse order,
                                    // unlike the other three, which give only inner vertices.
                                    var polylineTop4 = (Polyline)entities[3];
                                    for (var i = 0; i < polylineTop4.NumberOfVertices; i++)
                                    {
                                        polylineTop3.Add(polylineTop4.GetPoint3dAt(i));
                                    }
                                    polylineTop3.Reverse();

                                    // The order point1, point2, point4, point3, point1 goes round
                                    // the four corners without crossing and returns to the start;
                                    // all five bulges are zero, so every edge is straight.
                                    var pointsCollectionOut = new Point2dCollection();
                                    var bulgesOut = new DoubleCollection();
                                    pointsCollectionOut.Add(point1);
                                    pointsCollectionOut.Add(point2);
                                    pointsCollectionOut.Add(point4);
                                    pointsCollectionOut.Add(point3);
                                    pointsCollectionOut.Add(point1);
                                    bulgesOut.Add(0);
                                    bulgesOut.Add(0);
                                    bulgesOut.Add(0);
                                    bulgesOut.Add(0);
                                    bulgesOut.Add(0);

                                    // Every inner point gets a zero bulge, so curved segments of
                                    // the source outlines become straight in the fill.
                                    var pointsCollectionIn = new Point2dCollection();
                                    var bulgesIn = new DoubleCollection();
                                    foreach (var point in polylineBottom1)
                                    {
                                        pointsCollectionIn.Add(SupportClass.Point3dTo2d(point));
                                        bulgesIn.Add(0);
                                    }
                                    foreach (var point in polylineTop1)
                                    {
                                        pointsCollectionIn.Add(SupportClass.Point3dTo2d(point));
                                        bulgesIn.Add(0);
                                    }
                                    foreach (var point in polylineBottom2)
                                    {
                                        pointsCollectionIn.Add(SupportClass.Point3dTo2d(point));
                                        bulgesIn.Add(0);
                                    }
                                    foreach (var point in polylineTop3)
                                    {
                                        pointsCollectionIn.Add(SupportClass.Point3dTo2d(point));
                                        bulgesIn.Add(0);
                                    }

                                    var hatch = new Hatch();
                                    hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
                                    hatch.Color = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue);
                                    hatch.AppendLoop(HatchLoopTypes.Default, pointsCollectionOut, bulgesOut);
                                    // Both loops go into one hatch, so the filled area is bounded
                                    // by the outer corners and the inner chain together.
                                    hatch.AppendLoop(HatchLoopTypes.Default, pointsCollectionIn, bulgesIn);
                                    if (!_wd.IsDragging)
                                    {
                                        _wd.SubEntityTraits.TrueColor = Color.FromRgb(backgroundColor.Red, backgroundColor.Green, backgroundColor.Blue).EntityColor;
                                        hatch.WorldDraw(_wd);
                                        _wd.SubEntityTraits.Fill = null;
                                    }
                                    _wd.SubEntityTraits.FillType = oldType;
                                    _wd.SubEntityTraits.TrueColor = oldColor;
                                    break;
                                }
                        }

                        // Puts back the colour from before the switch, then uses the break
                        // polyline's own colour for its sub-polylines.
                        _wd.SubEntityTraits.TrueColor = restoreColor;
                        var oldcolor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = polyline.EntityColor;
                        // Only sub-polylines with more than two vertices are drawn; two-vertex
                        // ones, which the 8-vertex branch may still use for the fill, stay
                        // invisible.
                        foreach (var entity in entities)
                        {
                            if (entity is Polyline polyline1)
                                if (polyline1.NumberOfVertices > 2)
                                    entity.WorldDraw(_wd);
                        }

                        _wd.SubEntityTraits.TrueColor = oldcolor;

                        // Returning true without calling the base method leaves the stored
                        // polyline itself undrawn; only the sub-polylines and the hatch appear.
                        return true;
                    }
                }

            return base.WorldDraw(_d, _wd);
        }
    }
}
