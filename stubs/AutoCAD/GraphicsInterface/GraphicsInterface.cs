// Stand-in for Autodesk.AutoCAD.GraphicsInterface: drawables, the draw contexts and their geometry and traits.
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum FillType { FillAlways = 1, FillNever = 2, FillByAci = 3, kFillAlways = FillAlways, kFillNever = FillNever, kFillTypeSolid = FillAlways, kFillTypeNone = FillNever }

    /// <summary>Anything that can be drawn; drawing goes through the drawable overrules, then falls back to the Sub* methods.</summary>
    public abstract partial class Drawable : RXObject
    {
        public virtual ObjectId Id => ObjectId.Null;
        public bool WorldDraw(WorldDraw wd) => Overrule.Dispatch<DrawableOverrule, bool>(this, o => o.WorldDraw(this, wd), () => SubWorldDraw(wd));
        public void ViewportDraw(ViewportDraw vd) => Overrule.Dispatch<DrawableOverrule, bool>(this, o => { o.ViewportDraw(this, vd); return true; }, () => { SubViewportDraw(vd); return true; });
        /// <summary>Default: the drawable draws itself as one primitive.</summary>
        protected internal virtual bool SubWorldDraw(WorldDraw wd) => wd.Geometry.Draw(this);
        /// <summary>Default: a drawable that its world draw left to the viewport draws itself as one primitive there.</summary>
        protected internal virtual void SubViewportDraw(ViewportDraw vd) => vd.Geometry.Draw(this);
    }

    public abstract class Glyph : Drawable { public abstract void SetLocation(Point3d dcsPoint); }

    public abstract class Context : RXObject
    {
        public virtual Database Database { get; }
        public virtual bool IsPlotGeneration { get; }
    }

    public abstract class CommonDraw : RXObject
    {
        public virtual Geometry Geometry { get; }
        public virtual SubEntityTraits SubEntityTraits { get; }
        public virtual Context Context { get; }
        /// <summary>
        /// Never set here, so it is always false; in AutoCAD it turns true when the user cancels a
        /// regeneration.
        /// </summary>
        public virtual bool RegenAbort { get; }
        public virtual bool IsDragging { get; }
    }

    public abstract class WorldDraw : CommonDraw { public virtual EntityColor GetBackgroundColor() => Internal.DisplaySettings.Background(Context?.Database); }

    public abstract class ViewportDraw : CommonDraw
    {
        public virtual Viewport Viewport { get; }
        public virtual EntityColor GetBackgroundColor() => Internal.DisplaySettings.Background(Context?.Database);
    }

    /// <summary>The view the drawing is seen in: a plan view of the stand-in's view window.</summary>
    public class Viewport : RXObject
    {
        /// <summary>
        /// Always a plain shift to the view centre with no rotation, unlike AutoCAD, where the
        /// transform follows the viewport's own view direction and twist.
        /// </summary>
        public virtual Matrix3d EyeToWorldTransform => Matrix3d.Displacement(Internal.DisplaySettings.ViewCenter - Point3d.Origin);
        public virtual Point2d GetNumPixelsInUnitSquare(Point3d point)
        {
            // The point argument is ignored and both components are equal here, whereas AutoCAD
            // measures them for the actual viewport at that point.
            var s = Internal.DisplaySettings.ScreenPixels / Internal.DisplaySettings.ViewWidth;
            return new Point2d(s, s);
        }
    }

    public abstract class Geometry : RXObject
    {
        public abstract bool Polygon(Point3dCollection points);
        public abstract bool WorldLine(Point3d startPoint, Point3d endPoint);
        public abstract bool Draw(Drawable value);
        public abstract bool Ray(Point3d point1, Point3d point2);
    }

    public abstract class WorldGeometry : Geometry { }

    public abstract class SubEntityTraits : RXObject
    {
        public abstract short Color { get; set; }
        public abstract EntityColor TrueColor { get; set; }
        public abstract ObjectId Layer { get; set; }
        public abstract ObjectId LineType { get; set; }
        public abstract double LineTypeScale { get; set; }
        public abstract LineWeight LineWeight { get; set; }
        public abstract FillType FillType { get; set; }
        public abstract FillType? Fill { get; set; }
    }

    public class DrawableOverrule : Overrule
    {
        public virtual bool WorldDraw(Drawable drawable, WorldDraw wd) => Next<DrawableOverrule, bool>(drawable, o => o.WorldDraw(drawable, wd), () => drawable.SubWorldDraw(wd));
        public virtual void ViewportDraw(Drawable drawable, ViewportDraw vd) => Next<DrawableOverrule, bool>(drawable, o => { o.ViewportDraw(drawable, vd); return true; }, () => { drawable.SubViewportDraw(vd); return true; });
    }
}
