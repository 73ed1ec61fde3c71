using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Jigs
{
    /// <summary>
    /// Lengthens an object by the cursor's travel from the grip along the direction. The grip
    /// supplies Draw, which previews the object stretched by the current offset.
    /// </summary>
    public class StretchJig : OffsetJig
    {
        public DrawDelegate Draw;

        public delegate bool DrawDelegate(WorldDraw draw, double offset);

        public StretchJig(Polyline pline, Point3d gripPoint, Point3d basePoint, Vector3d direction)
            : base(pline, gripPoint, basePoint, direction)
        {
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            return Draw == null || Draw(draw, GetOffset());
        }
    }
}
