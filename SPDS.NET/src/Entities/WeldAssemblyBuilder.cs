/*
 * Turns a weld-assembly outline polyline into solid-fill hatches by copying chosen runs of its
 * vertices and bulges into hatch loops, with one set of hatches per weld type. The draw overrule
 * and the move jig each create a builder with a WeldAssemblyClass and a conversion factor, call
 * GetEntities on the polyline and draw the list it returns. For the bolt-on-bolt type, the call
 * also writes two circle centers and radii back onto the WeldAssemblyClass it was given. Callers
 * that must not change their object therefore pass a copy.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
  /// <summary>
  /// Hatch builder for one WeldAssemblyClass. _ent, _ents and SetEntitiesProps are inherited, and
  /// _ents collects every hatch made here.
  /// </summary>
  public class WeldAssemblyBuilder : BaseEntityBuilder<WeldAssemblyClass>
  {
    /// <summary>
    /// Keeps the conversion factor in _cf as well as passing it to the base constructor.
    /// </summary>
    public WeldAssemblyBuilder(WeldAssemblyClass ent, double cf) : base(ent, cf) => _cf = cf;

    /// <summary>
    /// Each weld-type block below is tested in turn, but WeldType holds one value, so only one
    /// block adds hatches. Vertex indices are fixed per type, so the outline must have at least as
    /// many vertices as its type reads. For example, bolt-on-bolt needs seven uncrossed and eight
    /// crossed, the tee needs four and the plate-on-plate lap needs three.
    /// </summary>
    public List<Entity> GetEntities(Polyline pline)
    {
      // Reset for each vertex in the bolt-on-bolt loops. The other blocks read bulges straight
      // from the outline.
      double bulge = 0;
      const int step = 1;

      // A degenerate outline (NaN or near-zero length, or fewer than two vertices) returns _ents
      // as it is, and SetEntitiesProps is not applied.
      if (double.IsNaN(pline.Length) || Math.Abs(pline.Length) < Tolerance.Global.EqualPoint ||
          pline.NumberOfVertices < 2)
        return _ents;

      #region УГЛОВОЙ ЗАКРЫТЫЙ ШОВ (тип = 0)

      // Bolt-on-bolt lap: two circles from the vertex pairs 0-1 and 2-3, then one hatch for each
      // side that is switched on.
      if (_ent.WeldType == WeldAssemblyTypeEnum.LapBoltBolt)
      {
        // The circle is built only to read its center and radius into _ent. The using block
        // disposes of the temporary entity straight after.
        using (var circle = SupportClass.GetCircleBy2Points(pline, 0, 1))
        {
          _ent.Circle1Center = circle.Center;
          _ent.Circle1Radius = circle.Radius;
        }

        using (var circle = SupportClass.GetCircleBy2Points(pline, 2, 3))
        {
          _ent.Circle2Center = circle.Center;
          _ent.Circle2Radius = circle.Radius;
        }

        // Start and end vertex of the left run (stl, enl) and the right run (str, enr). Uncrossed,
        // left is 0..3 and right is 3..6, sharing vertex 3. Crossed, left is 4..7 and right is
        // 0..3.
        int stl;
        int enl;
        int str;
        int enr;
        if (!_ent.Crosseds)
        {
          stl = 0;
          enl = 3;
          str = 3;
          enr = 6;
        }
        else
        {
          stl = 4;
          enl = 7;
          str = 0;
          enr = 3;
        }

        if (_ent.LeftSide)
        {
          var pnts = new Point2dCollection();
          var bulges = new DoubleCollection();
          // Copies the run inclusively, and the run's last vertex gets bulge 0, so the edge
          // leaving it is straight. Uncrossed left gives points 0,1,2,3,0 with bulges
          // b0,b1,b2,0,b0.
          for (int i = stl; i <= enl; i += step)
          {
            bulge = 0;
            if (i < enl)
              bulge = pline.GetBulgeAt(i);

            pnts.Add(pline.GetPoint2dAt(i));
            bulges.Add(bulge);
          }

          // Only the uncrossed runs are closed back to their first vertex. Crossed runs are left for
          // AppendLoop to close itself.
          if (!_ent.Crosseds)
          {
            pnts.Add(pline.GetPoint2dAt(0));
            bulges.Add(pline.GetBulgeAt(0));
          }

          var hleft = new Hatch { PatternScale = 1 };
          hleft.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
          hleft.AppendLoop(0, pnts, bulges);
          _ents.Add(hleft);
        }

        // Same construction for the right run. When uncrossed it closes back to vertex str, giving
        // points 3,4,5,6,3 with bulges b3,b4,b5,0,b3.
        if (_ent.RightSide)
        {
          var pnts = new Point2dCollection();
          var bulges = new DoubleCollection();
          for (int i = str; i <= enr; i += step)
          {
            bulge = 0;
            if (i < enr)
              bulge = pline.GetBulgeAt(i);

            pnts.Add(pline.GetPoint2dAt(i));
            bulges.Add(bulge);
          }

          if (!_ent.Crosseds)
          {
            pnts.Add(pline.GetPoint2dAt(str));
            bulges.Add(pline.GetBulgeAt(str));
          }

          var hleft = new Hatch { PatternScale = 1 };
          hleft.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
          hleft.AppendLoop(0, pnts, bulges);
          _ents.Add(hleft);
        }
      }

      #endregion

      #region НАХЛЕСТ НА БОЛТАХ С ПЛАСТИНОЙ

      // Bolt-on-plate lap: the whole outline becomes one closed loop. Every vertex keeps its own
      // bulge, and vertex 0 is repeated at the end to close it.
      if (_ent.WeldType == WeldAssemblyTypeEnum.LapBoltPlate)
      {
        var pnts = new Point2dCollection();
        var bulges = new DoubleCollection();
        for (int i = 0; i < pline.NumberOfVertices; i += step)
        {
          pnts.Add(pline.GetPoint2dAt(i));
          bulges.Add(pline.GetBulgeAt(i));
        }

        pnts.Add(pline.GetPoint2dAt(0));
        bulges.Add(pline.GetBulgeAt(0));

        var hlap = new Hatch { PatternScale = 1 };
        hlap.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
        hlap.AppendLoop(0, pnts, bulges);
        _ents.Add(hlap);
      }

      #endregion

      #region УГЛОВОЕ СОЕДИНЕНИЕ ДВУХ ЛИСТОВ НАХЛЕСТОМ С КРОМКОЙ НА ОДНОЙ ДЕТАЛИ БЕЗ СКОСА

      // Plate-on-plate lap: a triangle from vertices 0-1-2 is always made, and an opposite
      // triangle from 4-5-6 only when OppositeSide is set. Vertex 3 is not read.
      if (_ent.WeldType == WeldAssemblyTypeEnum.LapPlatePlate)
      {
        var pnts = new Point2dCollection();
        var bulges = new DoubleCollection();
        using (var pline1 = new Polyline())
        using (var pline2 = new Polyline())
        {
          // pline1 is the triangle 0,1,2 closed by a copy of vertex 0, so this type reads vertices
          // 0 to 2.
          pline1.AddVertexAt(0, pline.GetPoint2dAt(0), pline.GetBulgeAt(0), 0, 0);
          pline1.AddVertexAt(1, pline.GetPoint2dAt(1), pline.GetBulgeAt(1), 0, 0);
          pline1.AddVertexAt(2, pline.GetPoint2dAt(2), pline.GetBulgeAt(2), 0, 0);
          pline1.AddVertexAt(3, pline.GetPoint2dAt(0), pline.GetBulgeAt(0), 0, 0);

          // The opposite-side triangle 4-5-6 is read only when the outline has more than six
          // vertices, since vertex 6 needs seven. When it is skipped, pline2 stays empty and no
          // second hatch is made.
          if (_ent.OppositeSide && pline.NumberOfVertices > 6)
          {
            pline2.AddVertexAt(0, pline.GetPoint2dAt(4), pline.GetBulgeAt(4), 0, 0);
            pline2.AddVertexAt(1, pline.GetPoint2dAt(5), pline.GetBulgeAt(5), 0, 0);
            pline2.AddVertexAt(2, pline.GetPoint2dAt(6), pline.GetBulgeAt(6), 0, 0);
            pline2.AddVertexAt(3, pline.GetPoint2dAt(4), pline.GetBulgeAt(4), 0, 0);
          }


          // The loop takes pline1's four vertices and then adds vertex 0 once more, so the
          // boundary points run 0,1,2,0,0.
          for (int i = 0; i < pline1.NumberOfVertices; i += step)
          {
            pnts.Add(pline1.GetPoint2dAt(i));
            bulges.Add(pline1.GetBulgeAt(i));
          }

          pnts.Add(pline1.GetPoint2dAt(0));
          bulges.Add(pline1.GetBulgeAt(0));

          var hlapcorner = new Hatch { PatternScale = 1 };
          hlapcorner.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
          hlapcorner.AppendLoop(0, pnts, bulges);
          _ents.Add(hlapcorner);

          if (pline2.NumberOfVertices > 0)
          {
            var pnts2 = new Point2dCollection();
            var bulges2 = new DoubleCollection();
            for (int i = 0; i < pline2.NumberOfVertices; i += step)
            {
              pnts2.Add(pline2.GetPoint2dAt(i));
              bulges2.Add(pline2.GetBulgeAt(i));
            }

            pnts2.Add(pline2.GetPoint2dAt(0));
            bulges2.Add(pline2.GetBulgeAt(0));

            var hlapcorner2 = new Hatch { PatternScale = 1 };
            hlapcorner2.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            hlapcorner2.AppendLoop(0, pnts2, bulges2);
            _ents.Add(hlapcorner2);
          }
        }
      }

      #endregion

      #region СТЫКОВОЕ СОЕДИНЕНИЕ ДВУХ ДЕТАЛЕЙ В ОДНОЙ ПЛОСКОСТИ ДЕТАЛЕЙ В ОДНОЙ ПЛОСКОСТИ

      // Butt joint: the whole outline becomes one closed loop, built the same way as the
      // bolt-on-plate case.
      if (_ent.WeldType == WeldAssemblyTypeEnum.ButtPlatePlate)
      {
        var pnts = new Point2dCollection();
        var bulges = new DoubleCollection();
        for (int i = 0; i < pline.NumberOfVertices; i += step)
        {
          pnts.Add(pline.GetPoint2dAt(i));
          bulges.Add(pline.GetBulgeAt(i));
        }

        pnts.Add(pline.GetPoint2dAt(0));
        bulges.Add(pline.GetBulgeAt(0));

        var hbutt = new Hatch { PatternScale = 1 };
        hbutt.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
        hbutt.AppendLoop(0, pnts, bulges);
        _ents.Add(hbutt);
      }

      #endregion

      #region ТАВРОВОЕ СОЕДИНЕНИЕ ДВУХ ЛИСТОВ ПЕРИПЕНДИКУЛЯРНО СТЫКОМ

      // Tee joint: unlike the other types, it builds new boundaries from vertices 0 to 3, their
      // midpoints and computed grip points, joined by arcs with a fixed bulge. If neither side is
      // set, no hatch is made.
      if (_ent.WeldType == WeldAssemblyTypeEnum.TavrPlatePlate)
      {
        var pnts = new Point2dCollection();
        var bulges = new DoubleCollection();

        var pnts2 = new Point2dCollection();
        var bulges2 = new DoubleCollection();

        Point2d pointRight = pline.GetPoint2dAt(1);
        Point2d pointLeft = pline.GetPoint2dAt(2);
        // pointCenter is the midpoint of the joint edge 1-2, and p5 and p6 are the midpoints of
        // edges 0-1 and 2-3. The midpoints are used only when both sides are filled without bevel.
        Point2d pointCenter = SupportClass.GetPoint2dMid(pline.GetPoint2dAt(1), pline.GetPoint2dAt(2));
        Point2d p5 = SupportClass.GetPoint2dMid(pline.GetPoint2dAt(0), pline.GetPoint2dAt(1));
        Point2d p6 = SupportClass.GetPoint2dMid(pline.GetPoint2dAt(2), pline.GetPoint2dAt(3));

        // Vertices 1 and 2 are the joint edge; LeftSide fills at vertex 1 (pointRight), as the
        // command and the grip take it, RightSide at vertex 2. Grip points are pushed along this
        // edge by a fraction of its length, then rotated about an end point by the edge angle,
        // plus PI for the right side.
        double len = pointRight.GetDistanceTo(pointLeft);

        double angleLine;
        // Angle of the edge from vertex 1 to vertex 2 in the XY plane, read from a temporary Line.
        // For example, vertex 1 at (0,0) and vertex 2 at (10,0) give 0, so the right grip is
        // turned by PI.
        using (var l = new Line(SupportClass.Point2DTo3D(pointRight), SupportClass.Point2DTo3D(pointLeft)))
        {
          angleLine = l.Angle;
        }

        Point2d gripRight = new Point2d();
        Point2d gripLeft = new Point2d();

        // Without bevel the offset is 0.4 of the edge length for one side and 0.2 when both sides
        // are set, and with bevel it is the full length. For len = 10 that gives 4, 2 and 10.
        if (!_ent.Bevel)
        {
          if (!_ent.LeftSide && _ent.RightSide)
          {
            gripLeft = SupportClass.Point2dIncrease(pointLeft, len * 0.4);
            gripLeft = gripLeft.TransformBy(Matrix2d.Rotation(angleLine, pointLeft));

            pnts.Add(pline.GetPoint2dAt(1));
            pnts.Add(gripLeft);
            pnts.Add(pline.GetPoint2dAt(3));
            pnts.Add(pline.GetPoint2dAt(1));

            // Each bulge applies to the segment that starts at the same index, so only the segment
            // from gripLeft to vertex 3 is an arc. A bulge is the tangent of a quarter of the
            // arc's included angle, and a positive value bends counterclockwise.
            bulges.Add(0);
            bulges.Add(0.19634954084936207);
            bulges.Add(0);
            bulges.Add(0);

            var h1 = new Hatch { PatternScale = 1 };
            h1.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            h1.AppendLoop(0, pnts, bulges);
            _ents.Add(h1);
          }

          // Left side only: the triangle 0, gripRight, 2, whose only arc is the first segment,
          // from vertex 0 to gripRight.
          if (_ent.LeftSide && !_ent.RightSide)
          {
            gripRight = SupportClass.Point2dIncrease(pointRight, len * 0.4);
            gripRight = gripRight.TransformBy(Matrix2d.Rotation(angleLine + Math.PI, pointRight));

            pnts.Add(pline.GetPoint2dAt(0));
            pnts.Add(gripRight);
            pnts.Add(pline.GetPoint2dAt(2));
            pnts.Add(pline.GetPoint2dAt(0));
            bulges.Add(0.19634954084936207);
            bulges.Add(0);
            bulges.Add(0);
            bulges.Add(0);

            var h2 = new Hatch { PatternScale = 1 };
            h2.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            h2.AppendLoop(0, pnts, bulges);
            _ents.Add(h2);
          }

          // Both sides share one loop: center, p5, gripRight, gripLeft, p6 and back to center. The
          // arcs run p5 to gripRight and gripLeft to p6, using the shorter 0.2 offset.
          if (_ent.LeftSide && _ent.RightSide)
          {
            gripLeft = SupportClass.Point2dIncrease(pointLeft, len * 0.2);
            gripLeft = gripLeft.TransformBy(Matrix2d.Rotation(angleLine, pointLeft));
            gripRight = SupportClass.Point2dIncrease(pointRight, len * 0.2);
            gripRight = gripRight.TransformBy(Matrix2d.Rotation(angleLine + Math.PI, pointRight));
            pnts.Add(pointCenter);
            pnts.Add(p5);
            pnts.Add(gripRight);
            pnts.Add(gripLeft);
            pnts.Add(p6);
            pnts.Add(pointCenter);
            bulges.Add(0);
            bulges.Add(0.19634954084936207);
            bulges.Add(0);
            bulges.Add(0.19634954084936207);
            bulges.Add(0);
            bulges.Add(0);

            var h1 = new Hatch { PatternScale = 1 };
            h1.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            h1.AppendLoop(0, pnts, bulges);
            _ents.Add(h1);
          }
        }
        else
        {
          // With bevel each side is its own hatch, so both can be added. The right side uses
          // vertices 3 and 2 and gripLeft, with an arc from gripLeft back to vertex 3.
          if (_ent.RightSide)
          {
            gripLeft = SupportClass.Point2dIncrease(pointLeft, len);
            gripLeft = gripLeft.TransformBy(Matrix2d.Rotation(angleLine, pointLeft));

            pnts.Add(pline.GetPoint2dAt(3));
            pnts.Add(pline.GetPoint2dAt(2));
            pnts.Add(gripLeft);
            pnts.Add(pline.GetPoint2dAt(3));
            bulges.Add(0);
            bulges.Add(0);
            bulges.Add(0.19634954084936207);
            bulges.Add(0);

            var h1 = new Hatch { PatternScale = 1 };
            h1.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            h1.AppendLoop(0, pnts, bulges);
            _ents.Add(h1);
          }

          if (_ent.LeftSide)
          {
            gripRight = SupportClass.Point2dIncrease(pointRight, len);
            gripRight = gripRight.TransformBy(Matrix2d.Rotation(angleLine + Math.PI, pointRight));

            // The left side fills separate collections because pnts may already hold the
            // right-side loop. Its arc runs from gripRight back to vertex 0 with the bulge
            // negated, so it bends clockwise.
            pnts2.Add(pline.GetPoint2dAt(0));
            pnts2.Add(pline.GetPoint2dAt(1));
            pnts2.Add(gripRight);
            pnts2.Add(pline.GetPoint2dAt(0));
            bulges2.Add(0);
            bulges2.Add(0);
            bulges2.Add(-0.19634954084936207);
            bulges2.Add(0);

            var h2 = new Hatch { PatternScale = 1 };
            h2.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            h2.AppendLoop(0, pnts2, bulges2);
            _ents.Add(h2);
          }
        }
      }

      #endregion

      #region УГЛОВОЕ СОЕДИНЕНИЕ ДВУХ ЛИСТОВ ПРИ ПОМОЩИ КРАЙКИ БЕЗ СКОСОВ

      // Corner joint without bevel: the whole outline becomes one closed loop, with vertex 0
      // repeated at the end.
      if (_ent.WeldType == WeldAssemblyTypeEnum.AngularPlatePlateNoBevel)
      {
        var pnts = new Point2dCollection();
        var bulges = new DoubleCollection();
        for (int i = 0; i < pline.NumberOfVertices; i += step)
        {
          pnts.Add(pline.GetPoint2dAt(i));
          bulges.Add(pline.GetBulgeAt(i));
        }

        pnts.Add(pline.GetPoint2dAt(0));
        bulges.Add(pline.GetBulgeAt(0));

        var hangular = new Hatch { PatternScale = 1 };
        hangular.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
        hangular.AppendLoop(0, pnts, bulges);
        _ents.Add(hangular);
      }

      #endregion

      #region УГЛОВОЕ СОЕДИНЕНИЕ ДВУХ ЛИСТОВ ПРИ ПОМОЩИ КРАЙКИ СО СКОСОМ

      // Corner joint with bevel: built exactly like the case above, from every vertex plus a
      // repeat of vertex 0.
      if (_ent.WeldType == WeldAssemblyTypeEnum.AngularPlatePlateBevel)
      {
        var pnts = new Point2dCollection();
        var bulges = new DoubleCollection();
        for (int i = 0; i < pline.NumberOfVertices; i += step)
        {
          pnts.Add(pline.GetPoint2dAt(i));
          bulges.Add(pline.GetBulgeAt(i));
        }

        pnts.Add(pline.GetPoint2dAt(0));
        bulges.Add(pline.GetBulgeAt(0));

        var hcorner = new Hatch { PatternScale = 1 };
        hcorner.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
        hcorner.AppendLoop(0, pnts, bulges);
        _ents.Add(hcorner);
      }

      #endregion

      // Applies properties taken from the outline and the entity style to everything in _ents. It
      // runs for every type, even when no block added a hatch.
      SetEntitiesProps(pline, _ent.Style);

      return _ents;
    }
  }
}
