using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Bounding form (hatched edge) of the older product; each BoundaryType uses its own group of sizes.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1070 Direction (SectionLookDirection)   [5] 1070 BoundaryType (BoundingFormType)
    ///   BoundingForm: [6] 1000 HatchPatternName   [7] 1040 HatchStripeHeight   [8] 1040 HatchStripeStep   [9] 1040 HatchStripeAngle
    ///   WaterProofing: [10] 1040 LineWidth   [11] 1040 StripeLength   [12] 1040 SpaceLength
    ///   GroundBorder: [13] 1040 GroundStripeHeight   [14] 1040 GroundStripeStep   [15] 1040 GroundStripeAngle
    ///   ThermoInsulation: [16] 1040 ElementHeight   [17] 1040 StepCoefficient   [18] 1040 BulgeCoefficient
    ///   HatchStrip: [19] 1040 StripeHeight   [20] 1040 StripeStep
    /// </summary>
    public class BoundingForm : EntityWrapper
    {
        public BoundingForm(Entity ent) : base(ent) { }

        public SectionLookDirection Direction => E<SectionLookDirection>(4);
        public BoundingFormType BoundaryType => E<BoundingFormType>(5);
        public string HatchPatternName => S(6);
        public double HatchStripeHeight => D(7);
        public double HatchStripeStep => D(8);
        public double HatchStripeAngle => D(9);
        public double LineWidth => D(10);
        public double StripeLength => D(11);
        public double SpaceLength => D(12);
        public double GroundStripeHeight => D(13);
        public double GroundStripeStep => D(14);
        public double GroundStripeAngle => D(15);
        public double ElementHeight => D(16);
        public double StepCoefficient => D(17);
        public double BulgeCoefficient => D(18);
        public double StripeHeight => D(19);
        public double StripeStep => D(20);
    }
}
