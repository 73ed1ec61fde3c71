using Autodesk.AutoCAD.DatabaseServices;

namespace Telrarex.Entities
{
    /// <summary>
    /// Permanent joint (weld, solder or glue seam mark) of the older product, an MLeader.
    /// Xdata after the common [0]..[3] (see EntityWrapper):
    ///   [4] 1000 TextStyleName   [5] 1040 TextHeight   [6] 1070 JointType   [7] 1040 TextHeightSmall
    ///   [8] 1000 CountJoints   [9] 1070 Circulation (0/1)   [10] 1000 Designation   [11] 1000 CatetLenght
    ///   [12] 1000 JointLenght   [13] 1000 JointStepSize   [14] 1070 SubsidiarySignExternal   [15] 1070 SubsidiarySignInternal
    ///   [16] 1040 ArrowHeadSize   [17] 1070 ArrowHeadType   [18] 1000 StandardJoint   [19] 1000 ControlCategory
    ///   [20] 1070 AssemblyJoint (0/1)   [21] 1000 Type (welding method)   [22] 1000 IndexJoint
    ///   [23] 1070 RoughnessSignExternal   [24] 1070 RoughnessSignInternal   [25] 1000 RoughnessTextExt   [26] 1000 RoughnessTextInt
    ///   [27] 1070 KindJointSymbol   [28] 1070 isExternal (0/1: the mark is on the external side)
    /// </summary>
    public class DeadJoint : MLeaderWrapper
    {
        public DeadJoint(MLeader ml) : base(ml) { }

        public string TextStyleName => S(4);
        public double TextHeight => D(5);
        public int JointType => I(6);
        public double TextHeightSmall => D(7);
        public string CountJoints => S(8);
        public bool Circulation => B(9);
        public string Designation => S(10);
        public string CatetLenght => S(11);
        public string JointLenght => S(12);
        public string JointStepSize => S(13);
        public SubsidiarySign SubsidiarySignExternal => E<SubsidiarySign>(14);
        public SubsidiarySign SubsidiarySignInternal => E<SubsidiarySign>(15);
        public double ArrowHeadSize => D(16);
        public ArrowHeadType ArrowHeadType => E<ArrowHeadType>(17);
        public string StandardJoint => S(18);
        public string ControlCategory => S(19);
        public bool AssemblyJoint => B(20);
        public string Type => S(21);
        public string IndexJoint => S(22);
        public int RoughnessSignExternal => I(23);
        public int RoughnessSignInternal => I(24);
        public string RoughnessTextExt => S(25);
        public string RoughnessTextInt => S(26);
        public KindJointSymbol KindJointSymbol => E<KindJointSymbol>(27);
        // Not public: DeadJointClass reads it by reflection.
        bool isExternal => B(28);
    }
}
