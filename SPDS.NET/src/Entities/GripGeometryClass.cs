using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Outlines of the custom grip glyphs. Each glyph is laid out in the plane of the screen around
    /// the grip point, gripSizeInPixels screen pixels from its centre to its side, turned by angle
    /// (radians) where one is given. The caller draws the returned outlines (filled, then framed
    /// in ConstantClass.BorderColor) and disposes them.
    /// </summary>
    public static class GripGeometryClass
    {
        public static Point3dCollection GripSquare(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, double angle = 0)
            => Shape(wd, gripSizeInPixels, gripPoint, angle, -1, -1, 1, -1, 1, 1, -1, 1);

        public static Point3dCollection GripRectangle(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, double angle)
            => Shape(wd, gripSizeInPixels, gripPoint, angle, -1.4, -0.7, 1.4, -0.7, 1.4, 0.7, -1.4, 0.7);

        /// <summary>Triangle pointing in the direction of angle.</summary>
        public static Point3dCollection GripTriangle(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, double angle)
            => Shape(wd, gripSizeInPixels, gripPoint, angle, 1.2, 0, -0.8, 1, -0.8, -1);

        /// <summary>Drop-down glyph: a triangle pointing down under a bar.</summary>
        public static void GripTriangleDown(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, out Point3dCollection triangle, out Point3dCollection bar, double angle = 0)
        {
            triangle = Shape(wd, gripSizeInPixels, gripPoint, angle, -1, 0.4, 1, 0.4, 0, -1);
            bar = Shape(wd, gripSizeInPixels, gripPoint, angle, -1, 0.7, 1, 0.7, 1, 1, -1, 1);
        }

        /// <summary>Plus sign (add).</summary>
        public static Point3dCollection GripPlus(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint)
            => Shape(wd, gripSizeInPixels, gripPoint, 0, -0.3, 1, 0.3, 1, 0.3, 0.3, 1, 0.3, 1, -0.3, 0.3, -0.3, 0.3, -1, -0.3, -1, -0.3, -0.3, -1, -0.3, -1, 0.3, -0.3, 0.3);

        /// <summary>Minus sign (remove).</summary>
        public static Point3dCollection GripMinus(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint)
            => Shape(wd, gripSizeInPixels, gripPoint, 0, -1, -0.3, 1, -0.3, 1, 0.3, -1, 0.3);

        /// <summary>Two triangles facing away from a mirror line that runs along angle + 90°.</summary>
        public static void GripMirror(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, out Point3dCollection left, out Point3dCollection right, double angle = 0)
        {
            left = Shape(wd, gripSizeInPixels, gripPoint, angle, -0.2, -1, -0.2, 1, -1.2, 0);
            right = Shape(wd, gripSizeInPixels, gripPoint, angle, 0.2, -1, 1.2, 0, 0.2, 1);
        }

        /// <summary>Text-alignment glyph: three bars like lines of text.</summary>
        public static void GripAlignment(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, out Point3dCollection top, out Point3dCollection middle, out Point3dCollection bottom, double angle = 0)
        {
            top = Shape(wd, gripSizeInPixels, gripPoint, angle, -1, 0.6, 1, 0.6, 1, 1, -1, 1);
            middle = Shape(wd, gripSizeInPixels, gripPoint, angle, -0.6, -0.2, 0.6, -0.2, 0.6, 0.2, -0.6, 0.2);
            bottom = Shape(wd, gripSizeInPixels, gripPoint, angle, -1, -1, 1, -1, 1, -0.6, -1, -0.6);
        }

        /// <summary>Pencil (edit).</summary>
        public static Point3dCollection GripEdit(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint)
            => Shape(wd, gripSizeInPixels, gripPoint, 0, -1, -1, -0.3, -0.8, 1, 0.5, 0.5, 1, -0.8, -0.3);

        /// <summary>Fills points with the pencil outline.</summary>
        public static Point3dCollection GripEdit(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, ref Point3dCollection points)
        {
            if (points == null) points = new Point3dCollection();
            points.Clear();
            using (var pts = GripEdit(wd, entId, gripSizeInPixels, gripPoint))
                foreach (Point3d p in pts) points.Add(p);
            return points;
        }

        /// <summary>Double-headed arrow along angle.</summary>
        public static Point3dCollection GripMoveDirection(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, double angle)
            => Shape(wd, gripSizeInPixels, gripPoint, angle, -1.3, 0, -0.5, 0.6, -0.5, 0.2, 0.5, 0.2, 0.5, 0.6, 1.3, 0, 0.5, -0.6, 0.5, -0.2, -0.5, -0.2, -0.5, -0.6);

        /// <summary>Two curved arrows turning around the grip point.</summary>
        public static void GripRotate(ViewportDraw wd, ObjectId entId, int gripSizeInPixels, Point3d gripPoint, out Point3dCollection arrow1, out Point3dCollection arrow2)
        {
            arrow1 = Shape(wd, gripSizeInPixels, gripPoint, 0, ArcArrow(0));
            arrow2 = Shape(wd, gripSizeInPixels, gripPoint, 0, ArcArrow(Math.PI));
        }

        // A band between radii 0.7 and 1 from start+20° to start+150° with an arrow head at its end.
        private static double[] ArcArrow(double start)
        {
            const int n = 6;
            var xy = new double[(2 * (n + 1) + 1) * 2];
            int k = 0;
            for (int i = 0; i <= n; i++)
            {
                double a = start + Math.PI / 9 + i * (13 * Math.PI / 18) / n;
                xy[k++] = Math.Cos(a); xy[k++] = Math.Sin(a);
            }
            double end = start + Math.PI / 9 + 13 * Math.PI / 18;
            xy[k++] = 1.25 * Math.Cos(end + 0.35); xy[k++] = 1.25 * Math.Sin(end + 0.35);
            for (int i = n; i >= 0; i--)
            {
                double a = start + Math.PI / 9 + i * (13 * Math.PI / 18) / n;
                double r = i == n ? 0.45 : 0.7;
                xy[k++] = r * Math.Cos(a); xy[k++] = r * Math.Sin(a);
            }
            return xy;
        }

        /// <summary>
        /// Maps the glyph coordinates (x right, y up, one unit = gripSizeInPixels pixels), turned by
        /// angle, onto the screen plane through the grip point.
        /// </summary>
        private static Point3dCollection Shape(ViewportDraw wd, int gripSizeInPixels, Point3d gripPoint, double angle, params double[] xy)
        {
            var vp = wd.Viewport;
            double unit = gripSizeInPixels / vp.GetNumPixelsInUnitSquare(gripPoint).X;
            Vector3d xdir = Vector3d.XAxis.TransformBy(vp.EyeToWorldTransform).GetNormal() * unit;
            Vector3d ydir = Vector3d.YAxis.TransformBy(vp.EyeToWorldTransform).GetNormal() * unit;
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            var pts = new Point3dCollection();
            for (int i = 0; i + 1 < xy.Length; i += 2)
                pts.Add(gripPoint + xdir * (xy[i] * cos - xy[i + 1] * sin) + ydir * (xy[i] * sin + xy[i + 1] * cos));
            return pts;
        }
    }
}
