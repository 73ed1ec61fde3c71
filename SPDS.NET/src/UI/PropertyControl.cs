/*
 * Pushes edits made in the property grid back onto the one drawing entity that is currently
 * selected in the active AutoCAD document. The handler wired up by InitializeComponent locks the
 * document and opens an OpenCloseTransaction. It checks that the implied selection holds exactly
 * one object, then switches on the EntityType of the grid's selected object. Each case opens that
 * entity for write and refreshes the object's style id through MainClass.allstyles.UpdateStyleID.
 * It then writes the object's values into the entity's extended data with XDataClass.XDataUpdate
 * and marks the entity for redraw; a few cases also change geometry first. After the transaction
 * commits and the lock is released, the screen graphics are flushed.
 */
using System.Windows.Forms;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;

namespace SPDS.NET.UI
{
    public partial class PropertyControl : UserControl
    {
        /// <summary>
        /// Builds the grid through the designer's InitializeComponent, which also subscribes
        /// pg_props_PropertyValueChanged; until it runs, pg_props is null and grid edits reach no
        /// handler.
        /// </summary>
        public PropertyControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Runs after every committed edit in pg_props. Preconditions: SelectedObject must be a
        /// BaseEntityClass, and the concrete class for its EntityType must match the drawing
        /// entity's type (Polyline or Circle). If either does not hold, a cast throws inside the
        /// using blocks and the transaction is disposed without commit.
        /// </summary>
        internal void pg_props_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Always works on the active MDI document, so the edit goes to whichever drawing has
            // focus when the value changes.
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Editor ed = acDoc.Editor;
            // Writing to the database from a modeless control, outside a command, requires a
            // document lock. The nested usings dispose the transaction before the lock is
            // released.
            using (DocumentLock docLock = acDoc.LockDocument()) {
            // With an OpenCloseTransaction, objects obtained through GetObject are opened and
            // closed directly rather than tracked in the undo-style transaction stack. Changes are
            // kept only if Commit is reached.
            using (OpenCloseTransaction tr = new OpenCloseTransaction()) {
            // SelectImplied returns the pickfirst (grips) selection already made by the user. When
            // nothing is selected, Value is null, which the next test guards against.
            PromptSelectionResult selres = ed.SelectImplied();
            // Only a selection of exactly one object is edited. For example, with two entities
            // gripped Count is 2, so nothing is changed, yet the transaction below is still
            // committed.
            if (selres.Value!=null&&selres.Value.Count==1){ 
            // Nothing checks that the grid's object describes selres.Value[0]. The code assumes
            // the grid was filled from the same single selection.
            BaseEntityClass curbec = (BaseEntityClass)pg_props.SelectedObject;
            EntityTypeEnum enttype = curbec.EntityType;
            switch (enttype) {
                case EntityTypeEnum.AxisLine:{
                    // Pattern shared by most cases: open the selected entity for write and cast
                    // the grid object to its concrete class. The style id is refreshed before
                    // XDataUpdate, so the extended data written afterwards carries the updated id.
                    // RecordGraphicsModified(true) then flags the entity so it is regenerated on
                    // screen.
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    AxisLineClass axisLine = (AxisLineClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref axisLine);
                    XDataClass.XDataUpdate(ref oPoly, axisLine);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.AxisArc:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    AxisArcClass axisArc = (AxisArcClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref axisArc);
                    XDataClass.XDataUpdate(ref oPoly, axisArc);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.AxisLineGrid:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    AxisLineGridClass axisLineGrid = (AxisLineGridClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref axisLineGrid);
                    // Axis grids also move their polyline. Vertex 0 goes to the insertion point
                    // and vertex 1 goes 120 units to its right; for example, an insertion point of
                    // (10, 5) gives vertices (10, 5) and (130, 5). The polyline needs at least two
                    // vertices, or SetPointAt throws.
                    oPoly.SetPointAt(0, new Point2d(axisLineGrid.InsertionPointX, axisLineGrid.InsertionPointY));
                    oPoly.SetPointAt(1, new Point2d(axisLineGrid.InsertionPointX+120, axisLineGrid.InsertionPointY));
                    XDataClass.XDataUpdate(ref oPoly, axisLineGrid);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.AxisArcGrid:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    AxisArcGridClass axisArcGrid = (AxisArcGridClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref axisArcGrid);
                    // Same two-vertex placement as the line grid: vertex 1 stays 120 units along X
                    // from the insertion point, whatever the grid's other properties.
                    oPoly.SetPointAt(0, new Point2d(axisArcGrid.InsertionPointX, axisArcGrid.InsertionPointY));
                    oPoly.SetPointAt(1, new Point2d(axisArcGrid.InsertionPointX + 120, axisArcGrid.InsertionPointY));
                    XDataClass.XDataUpdate(ref oPoly, axisArcGrid);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                // From here, each leader and mark case only refreshes the style id and extended
                // data. The entity's vertices are left as they are.
                case EntityTypeEnum.PositionalLeader:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    PositionalLeaderClass posLeader = (PositionalLeaderClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref posLeader);
                    XDataClass.XDataUpdate(ref oPoly, posLeader);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.MultiTextLeader:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    MultiTextLeaderClass multiLeader = (MultiTextLeaderClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref multiLeader);
                    XDataClass.XDataUpdate(ref oPoly, multiLeader);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.ConstructionMarkLine:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    ConstructionMarkLineClass consLine = (ConstructionMarkLineClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref consLine);
                    XDataClass.XDataUpdate(ref oPoly, consLine);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.NodalLeader: {
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    NodalLeaderClass nodalLeader = (NodalLeaderClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref nodalLeader);
                    XDataClass.XDataUpdate(ref oPoly, nodalLeader);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.CrestedLeader:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    CrestedLeaderClass crestLeader = (CrestedLeaderClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref crestLeader);
                    XDataClass.XDataUpdate(ref oPoly, crestLeader);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.ChainLeader:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    ChainLeaderClass chainLeader = (ChainLeaderClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref chainLeader);
                    XDataClass.XDataUpdate(ref oPoly, chainLeader);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.NodalSecantLeader:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    NodalSecantLeaderClass nodSecLeader = (NodalSecantLeaderClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref nodSecLeader);
                    XDataClass.XDataUpdate(ref oPoly, nodSecLeader);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.LevelMark:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    LevelMarkClass levelMark = (LevelMarkClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref levelMark);
                    XDataClass.XDataUpdate(ref oPoly, levelMark);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.LevelPlanMark:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    LevelPlanMarkerClass levelPlanMark = (LevelPlanMarkerClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref levelPlanMark);
                    XDataClass.XDataUpdate(ref oPoly, levelPlanMark);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.NodeMark:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    NodeMarkClass markClass = (NodeMarkClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref markClass);
                    XDataClass.XDataUpdate(ref oPoly, markClass);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.DipKey:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    DipKeyClass dipKey = (DipKeyClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref dipKey);
                    XDataClass.XDataUpdate(ref oPoly, dipKey);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.HoleFilling: {
                    // Hole fillings are Circles, not Polylines, and the only case whose geometry
                    // comes straight from a property. The diameter is copied before style and
                    // extended data are refreshed, so a Diameter of 20 gives the circle a radius
                    // of 10.
                    Circle oCircle = (Circle)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    HoleFillingClass holeFill = (HoleFillingClass)curbec;
                    oCircle.Diameter = holeFill.Diameter;
                    MainClass.allstyles.UpdateStyleID(ref holeFill);
                    XDataClass.XDataUpdate(ref oCircle, holeFill);
                    oCircle.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.FragmentMark:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    FragmentMarkClass fragmMark = (FragmentMarkClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref fragmMark);
                    XDataClass.XDataUpdate(ref oPoly, fragmMark);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.Section:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    SectionClass section = (SectionClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref section);
                    XDataClass.XDataUpdate(ref oPoly, section);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.View:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    ViewClass view = (ViewClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref view);
                    XDataClass.XDataUpdate(ref oPoly, view);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.ViewLabel:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    ViewLabelClass viewLabel = (ViewLabelClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref viewLabel);
                    XDataClass.XDataUpdate(ref oPoly, viewLabel);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.AllocationRange:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite); 
                    AllocationRangeClass allocationRange = (AllocationRangeClass)curbec;
                    // The opened polyline is handed to the object before the style id and extended
                    // data are refreshed, so any change UpdateEdges makes to it is part of the
                    // same committed transaction.
                    allocationRange.UpdateEdges(ref oPoly);
                    MainClass.allstyles.UpdateStyleID(ref allocationRange);
                    XDataClass.XDataUpdate(ref oPoly, allocationRange);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.BoundingForm:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    BoundingFormClass boundingForm = (BoundingFormClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref boundingForm);
                    XDataClass.XDataUpdate(ref oPoly, boundingForm);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.Format:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    FormatClass format = (FormatClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref format);
                    XDataClass.XDataUpdate(ref oPoly, format);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                // Weld joint, weld leg and weld assembly each follow the plain pattern, with no
                // geometry update of their own.
                case EntityTypeEnum.WeldJoint:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    WeldJointClass weldJoint = (WeldJointClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref weldJoint);
                    XDataClass.XDataUpdate(ref oPoly, weldJoint);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.WeldLeg:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    WeldLegClass weldLeg = (WeldLegClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref weldLeg);
                    XDataClass.XDataUpdate(ref oPoly, weldLeg);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.WeldAssembly:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    WeldAssemblyClass weldAssembly = (WeldAssemblyClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref weldAssembly);
                    XDataClass.XDataUpdate(ref oPoly, weldAssembly);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.Breaking:{
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    BreakClass brk = (BreakClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref brk);
                    XDataClass.XDataUpdate(ref oPoly, brk);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.AreaMark:
                {
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    AreaMarkerClass areaMark = (AreaMarkerClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref areaMark);
                    XDataClass.XDataUpdate(ref oPoly, areaMark);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.PositionalMark:
                {
                    // Positional marks are also Circles but, unlike hole fillings, keep their
                    // current geometry; only style id and extended data change.
                    Circle oCircle = (Circle)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    PositionalMarkClass posMark = (PositionalMarkClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref posMark);
                    XDataClass.XDataUpdate(ref oCircle, posMark);
                    oCircle.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.RevisionMark:
                {
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    RevisionMarkClass revisionMark = (RevisionMarkClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref revisionMark);
                    XDataClass.XDataUpdate(ref oPoly, revisionMark);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                case EntityTypeEnum.EndMarker:
                {
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    EndMarkerClass endMarker = (EndMarkerClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref endMarker);
                    XDataClass.XDataUpdate(ref oPoly, endMarker);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
                // Last handled type. Any EntityType without a case leaves the entity untouched,
                // but control still reaches Commit below.
                case EntityTypeEnum.DeadJoint:
                {
                    Polyline oPoly = (Polyline)tr.GetObject(selres.Value[0].ObjectId, OpenMode.ForWrite);
                    DeadJointClass deadJoint = (DeadJointClass)curbec;
                    MainClass.allstyles.UpdateStyleID(ref deadJoint);
                    XDataClass.XDataUpdate(ref oPoly, deadJoint);
                    oPoly.RecordGraphicsModified(true);
                    break;
                }
            }
            }
            // Commit sits outside the selection test, so it also runs when nothing was changed.
            // Without it, disposing the transaction would discard every write made above.
            tr.Commit();
            }
            }
            // Called after the transaction and lock are released so that entities flagged with
            // RecordGraphicsModified are redrawn at once, instead of waiting for the next
            // regeneration.
            Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
        }
    }
}
