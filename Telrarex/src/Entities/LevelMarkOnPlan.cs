using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Level mark on plan of the older product (an MLeader; its leader lines point at the marked places).
    /// Xdata after the common [0]..[3] (see EntityWrapper): [4] 1010 ContentsPosition. Its text is the level ("+12.500").
    /// </summary>
    public class LevelMarkOnPlan : MLeaderWrapper
    {
        public LevelMarkOnPlan(MLeader ml) : base(ml) { }

        public Point3d ContentsPosition => P(4);
        public double Value => double.Parse(TextLines[0].Replace(',', '.'), CultureInfo.InvariantCulture);
    }
}
