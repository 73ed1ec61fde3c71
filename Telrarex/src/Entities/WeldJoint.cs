using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Weld joint (seam drawn as strokes and crosses) of the older product.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 JointType (WeldJointType)   [5] 1040 SmallStripeHeight   [6] 1040 StripeStep   [7] 1040 SpaceLength
    ///   [8] 1040 ButtSeriesLength   [9] 1040 AngularSeriesLength   [10] 1040 SeriesInterval   [11] 1040 SmallCrossHeight
    ///   [12] 1040 SmallCrossStep   [13] 1040 LargeStripeHalfHeight   [14] 1040 LargeCrossHalfHeight   [15] 1040 LargeCrossStep
    /// </summary>
    public class WeldJoint : EntityWrapper
    {
        public WeldJoint(Entity ent) : base(ent) { }

        public WeldJointType JointType => E<WeldJointType>(4);
        public double SmallStripeHeight => D(5);
        public double StripeStep => D(6);
        public double SpaceLength => D(7);
        public double ButtSeriesLength => D(8);
        public double AngularSeriesLength => D(9);
        public double SeriesInterval => D(10);
        public double SmallCrossHeight => D(11);
        public double SmallCrossStep => D(12);
        public double LargeStripeHalfHeight => D(13);
        public double LargeCrossHalfHeight => D(14);
        public double LargeCrossStep => D(15);
    }
}
