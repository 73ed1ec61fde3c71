// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): the tolerance used by equality tests.
namespace Autodesk.AutoCAD.Geometry
{
    public partial struct Tolerance
    {
        readonly double equalPoint, equalVector;
        internal Tolerance(double equalVector, double equalPoint) { this.equalVector = equalVector; this.equalPoint = equalPoint; }
        public static Tolerance Global { get; set; } = new Tolerance(1e-12, 1e-10);
        public double EqualPoint => equalPoint;
        internal double EqualVector => equalVector;
    }
}
