/*
 * Sends explode requests for entities tagged with this program's registered application xdata to a
 * handler chosen by the entity's xdata type, but only while the EXPLODE command runs. Explode
 * first reads the active document's current command, then the entity's xdata type. It then hands
 * the entity and the output collection to a newly built handler for that type, which adds the
 * parts to the collection. Entities whose type reads None go to the default explode instead.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Keeps no state of its own; each Explode call builds only the one handler it needs.
    /// </summary>
    public class BaseTransformOverruleClass : TransformOverrule
    {
        public BaseTransformOverruleClass()
        {
            // Restricts the overrule to entities carrying xdata under the program's registered
            // application name, so the xdata type read in Explode comes from that application's
            // data.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        /// <summary>
        /// Public shared instance. The static initializer runs the constructor, and so sets the
        /// xdata filter, before the class is first used.
        /// </summary>
        public static BaseTransformOverruleClass Instance = new BaseTransformOverruleClass();

        /// <summary>
        /// Explode also runs when other commands need an entity's component parts, not only when
        /// the user explodes it. The command check keeps the custom breakdown for the EXPLODE
        /// command alone. Under any other command the default explode fills _ents.
        /// </summary>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            // The command name is taken from whichever document is active at the moment of the
            // call.
            var doc = Application.DocumentManager.MdiActiveDocument;
            // The string match is exact and case-sensitive. With EXPLODE running, a View-typed
            // entity goes to ViewTransformOverruleClass; with any other command name, control goes
            // to the else branch.
            if (doc.CommandInProgress == "EXPLODE")
            {
                var entType = XDataClass.GetXDataType(_ent);
                // None means the entity carries the application's xdata but no recognised type, so
                // the default explode fills the collection. The switch below still runs
                // afterwards, but it has no None case and adds nothing more.
                if (entType == XDataTypeEnum.None)
                {
                    base.Explode(_ent, _ents);
                }
                // The switch covers 32 types. Unlike the grip dispatcher, it includes DeadJoint
                // and BoundingForm.
                switch (entType)
                {
                    case (XDataTypeEnum.AxisLine):
                        // Each handler is built for this single call and receives the same _ents
                        // collection, so the parts it adds are what the explode returns.
                        var axisLineEntity = new AxisLineTransformOverruleClass();
                        axisLineEntity.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.AxisArc):
                        var axisArcEntity = new AxisArcTransformOverruleClass();
                        axisArcEntity.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.AxisLineGrid):
                        var axisLineGridEnt = new AxisLineGridTransformOverruleClass();
                        axisLineGridEnt.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.AxisArcGrid):
                        var axisArcGridEnt = new AxisArcGridTransformOverruleClass();
                        axisArcGridEnt.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.PositionalLeader):
                        var posLeaderTrans = new PosLeaderTransformOverruleClass();
                        posLeaderTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.MultiTextLeader):
                        var mTextLeaderTrans = new MTextLeaderTransformOverruleClass();
                        mTextLeaderTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.ConstructionLine):
                        var constructionLineTrans = new ConstructionMarkLineTransformOverruleClass();
                        constructionLineTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.NodalLeader):
                        var nodalLeaderTrans = new NodalLeaderTransformOverruleClass();
                        nodalLeaderTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.CrestedLeader):
                        var crestedLeaderTrans = new CrestedLeaderTransformOverruleClass();
                        crestedLeaderTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.ChainLeader):
                        var chainLeaderTrans = new ChainLeaderTransformOverruleClass();
                        chainLeaderTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.NodalSecantLeader):
                        var nodalSecantLeaderTrans = new NodalSecantLeaderTransformOverruleClass();
                        nodalSecantLeaderTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.LevelMark):
                        var levelMarkTrans = new LevelMarkTransformOverruleClass();
                        levelMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.LevelPlanMark):
                        var levelPlanMarkTrans = new LevelPlanMarkTransformOverruleClass();
                        levelPlanMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.NodeMark):
                        var nodeMarkTrans = new NodeMarkTransformOverruleClass();
                        nodeMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.DipKey):
                        var dipKeyTrans = new DipKeyTransformOverruleClass();
                        dipKeyTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.HoleFilling):
                        var holeFillingTrans = new HoleFillingTransformOverruleClass();
                        holeFillingTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.FragmentMark):
                        var fragmentTrans = new FragmentMarkerTransformOverruleClass();
                        fragmentTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.AreaMark):
                        var areaMarkTrans = new AreaMarkerTransformOverruleClass();
                        areaMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.PositionalMark):
                        var posMarkTrans = new PositionalMarkTransformOverruleClass();
                        posMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.AllocationRange):
                        var allocMarkTrans = new AllocationRangeTransformOverruleClass();
                        allocMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.RevisionMark):
                        var revisionMarkTrans = new RevisionMarkTransformOverruleClass();
                        revisionMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.EndMarker):
                        var endMarkTrans = new EndMarkerTransformOverruleClass();
                        endMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.DeadJoint):
                        var deadJointTrans = new DeadJointTransformOverruleClass();
                        deadJointTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.Section):
                        var sectionMarkTrans = new SectionTransformOverruleClass();
                        sectionMarkTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.View):
                        var viewTrans = new ViewTransformOverruleClass();
                        viewTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.ViewLabel):
                        var viewLabelTrans = new ViewLabelTransformOverruleClass();
                        viewLabelTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.BoundingForm):
                        // Hands off to BoundingFormTransformOverruleClass, whose own Explode
                        // repeats the EXPLODE and bounding-form xdata checks before building the
                        // parts.
                        var boundingFormTrans = new BoundingFormTransformOverruleClass();
                        boundingFormTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.Format):
                        var formatTransEx = new FormatTransformOverruleClass();
                        formatTransEx.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.WeldJoint):
                        var weldJointTrans = new WeldJointTransformOverruleClass();
                        weldJointTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.WeldLeg):
                        var weldLegTrans = new WeldLegTransformOverruleClass();
                        weldLegTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.WeldAssembly):
                        var weldAssemblyTrans = new WeldAssemblyTransformOverruleClass();
                        weldAssemblyTrans.Explode(_ent, _ents);
                        break;
                    case (XDataTypeEnum.Breaking):
                        var breakingTrans = new BreakTransformOverruleClass();
                        breakingTrans.Explode(_ent, _ents);
                        break;
                }
            }
            else
            {
                base.Explode(_ent, _ents);
            }
        }
    }
}
