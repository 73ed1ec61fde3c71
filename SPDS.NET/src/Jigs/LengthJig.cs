using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Jigs
{
    /// <summary>
    /// Sets a new length: the offset is the whole distance from the base point, previewed as a line
    /// from the base point in the object's colour and layer.
    /// </summary>
    public class LengthJig : OffsetJig
    {
        private readonly Line _line;

        public LengthJig(Polyline pline, Point3d gripPoint, Point3d basePoint, Vector3d direction)
            : base(pline, gripPoint, basePoint, direction)
        {
            _line = new Line(basePoint, gripPoint) { Color = pline.Color, LayerId = pline.LayerId };
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            _line.EndPoint = _basePoint + _direction * GetOffset();
            draw.Geometry.Draw(_line);
            return true;
        }

        public override void Dispose()
        {
            _line.Dispose();
        }
    }
}
