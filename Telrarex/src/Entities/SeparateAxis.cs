using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Telrarex.Entities
{
    /// <summary>
    /// Axis of the older product: an MLeader (straight axis) or a polyline (arc axis).
    /// Geometry: MLeader - FirstPoint/SecondPoint are the first vertices of its first two leader lines, Bulge 0;
    /// polyline - vertices 0 and 1 and the bulge of segment 0.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 NumberOfMarkers   [5] 1040 OrientationMarkerOffsetSecond
    ///   [6..8] 1000 OrientationMarkerPrefixSecond, OrientationMarkerNameSecond, OrientationMarkerSuffixSecond
    ///   [9..11], [12..14], [15..17] 1000 AxisPrefixN, AxisNameN, AxisSuffixN for N = 1, 2, 3
    ///   [18] 1000 TextStyleName    [19] 1070 MarkerDecorationOrientation2   [20..22] 1070 MarkerDecoration1..3
    /// </summary>
    public class SeparateAxis : EntityWrapper
    {
        public SeparateAxis(MLeader ml) : base(ml)
        {
            var pts = LeaderStarts(ml);
            FirstPoint = pts[0];
            SecondPoint = pts[1];
        }

        public SeparateAxis(Polyline pl) : base(pl)
        {
            FirstPoint = pl.GetPoint3dAt(0);
            SecondPoint = pl.GetPoint3dAt(1);
            Bulge = pl.GetBulgeAt(0);
        }

        public Point3d FirstPoint { get; }
        public Point3d SecondPoint { get; }
        public double Bulge { get; }
        public int NumberOfMarkers => I(4);
        public double OrientationMarkerOffsetSecond => D(5);
        public string OrientationMarkerPrefixSecond => S(6);
        public string OrientationMarkerNameSecond => S(7);
        public string OrientationMarkerSuffixSecond => S(8);
        public string AxisPrefix1 => S(9);
        public string AxisName1 => S(10);
        public string AxisSuffix1 => S(11);
        public string AxisPrefix2 => S(12);
        public string AxisName2 => S(13);
        public string AxisSuffix2 => S(14);
        public string AxisPrefix3 => S(15);
        public string AxisName3 => S(16);
        public string AxisSuffix3 => S(17);
        public string TextStyleName => S(18);
        public int MarkerDecorationOrientation2 => I(19);
        public int MarkerDecoration1 => I(20);
        public int MarkerDecoration2 => I(21);
        public int MarkerDecoration3 => I(22);
    }
}
