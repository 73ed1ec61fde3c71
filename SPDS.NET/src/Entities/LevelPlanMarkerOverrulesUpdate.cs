/*
 * Grip support for level plan marks. The overrule asks the builder where the text lands. It then
 * places a move grip at the text start, an edit grip at its right end, a plus grip above its
 * top-left corner, and a move grip and a minus grip for each node. Move and plus grips run
 * LevelPlanMarkerMoveJig through the shared Drag method, the minus grip removes a node, and the
 * edit grip opens the mark dialog. On success each writes xdata, regenerates the entity and asks
 * for new grip points, so the grips match the changed nodes.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    //
    // GRIP
    //
    public class LevelPlanMarkerGripOverrule : GripOverrule
    {
        public static LevelPlanMarkerGripOverrule Instance = new LevelPlanMarkerGripOverrule();
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            const double distX = 1;
            const double distY = 1;

            // The entity must be a Polyline; any other type throws here.
            var pline = (Polyline)entity;

            // Polylines with no vertices or no level plan mark xdata get the default grips.
            if (pline.NumberOfVertices > 0 && XDataClass.XDataRead(pline, out LevelPlanMarkerClass lvlPlMark))
            {
                var textIndex = 0;

                // Grip size in pixels times drawing units per pixel, tripled. The minus grip
                // therefore stays the same on-screen distance from its node at any zoom.
                var factor = 3 * gripSize * curViewUnitSize;

                using (LevelPlanMarkerBuilder builder = new LevelPlanMarkerBuilder(lvlPlMark, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = builder.GetEntities(pline);

                    // The builder adds the text first, so index 0 is the DBText already placed at
                    // the polyline's start point.
                    var textField = (DBText)ents[textIndex];
                    var maxPoint = textField.GeometricExtents.MaxPoint;
                    var minPoint = textField.GeometricExtents.MinPoint;
                    var fieldHeight = System.Math.Abs(minPoint.Y - maxPoint.Y);

                    // Index -1 tells the jig to move the whole mark.
                    grips.Add(new LevelPlanMarkerMoveGrip(textField.Position, 0, GripTypeEnum.MainStart, -1));
                    // The edit grip sits at the text's right end: its position plus the extents
                    // width along X.
                    grips.Add(new LevelPlanMarkEditGrip(SupportClass.Point3dIncrease(textField.Position, System.Math.Abs(minPoint.X - maxPoint.X), 0, 0)));
                    textIndex++;

                    if (lvlPlMark.BorderType == BorderTypeEnum.Bottom || lvlPlMark.BorderType == BorderTypeEnum.Frame) 
                        textIndex++;

                    // distX and distY put the plus grip one drawing unit left of and above the
                    // text's top-left corner.
                    grips.Add(new LevelPlanMarkerAddGrip(new Point3d(textField.Position.X - distX, textField.Position.Y + fieldHeight + distY, textField.Position.Z), GripTypeEnum.Add));

                    for (int i = 0; i < lvlPlMark.Nodes.Count; i++)
                    {
                        var v = pline.GetPoint2dAt(0) + lvlPlMark.Nodes[i];
                        // Each node's move grip sits at vertex 0 plus the node vector and carries
                        // the node index for the jig.
                        grips.Add(new LevelPlanMarkerMoveGrip((pline.GetPoint2dAt(0) + lvlPlMark.Nodes[i]).Point2DTo3D(), 0, GripTypeEnum.MainMid, i));
                        // The minus grip is offset down and right of the node by factor, at Z 0.
                        grips.Add(new LevelPlanMarkerRemoveGrip(i, new Point3d(v.X  + factor, v.Y  - factor,0), GripTypeEnum.MainMid));

                        textIndex++;
                    }
                    
                }
                return;
            }

            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
    }


    public class LevelPlanMarkerGrip : GripData
    {
        /// <summary>
        /// PointType tells the jig which kind of edit to make.
        /// </summary>
        public LevelPlanMarkerGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            this.GripPoint = point;
            this.PointType = type;
        }
        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// Square, plus and minus grips are drawn filled and then outlined in the border colour.
        /// </summary>
        protected static void DrawShape(ViewportDraw wd, Point3dCollection pts)
        {
            // The points collection is disposed here, so each call needs a new collection.
            using (pts)
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                // The fill uses the current colour; the outline pass then switches to
                // ConstantClass.BorderColor and draws the same polygon again.
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
        }

        /// <summary>
        /// Drags with LevelPlanMarkerMoveJig inside a locked document and an open-close
        /// transaction. On OK the nodes edited by the jig are written with the polyline vertices it
        /// moved; a cancel aborts, so the polyline keeps its geometry.
        /// </summary>
        protected ReturnValue Drag(ObjectId entid, int index)
        {
            // Without readable mark data, the grip simply turns warm again.
            if (!XDataClass.XDataRead(entid, out LevelPlanMarkerClass mark))
                return ReturnValue.GripHotToWarm;
            using (Application.DocumentManager.MdiActiveDocument.LockDocument())
            using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // Anything that is not a polyline aborts the transaction and fails the grip.
                if (!(tr.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
                {
                    tr.Abort();
                    return ReturnValue.Failure;
                }
                using (var jig = new LevelPlanMarkerMoveJig(pline, mark, DatabaseHelper.GetConversionFactor(), PointType, GripPoint, index))
                {
                    if (jig.Editor.Drag(jig).Status != PromptStatus.OK)
                    {
                        tr.Abort();
                        return ReturnValue.GripHotToWarm;
                    }
                    // Only the nodes are taken from the jig; the rest of the mark is what was read
                    // from xdata. The jig changed the polyline's vertices directly, so committing
                    // keeps them.
                    mark.Nodes.Clear();
                    mark.Nodes.AddRange(jig.LevelPlanMarker.Nodes);
                    XDataClass.XDataUpdate(pline, mark);
                    // Regenerates the entity so the draw overrule shows the new nodes.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                    tr.Commit();
                    return ReturnValue.GetNewGripPoints;
                }
            }
        }
    }

    /// <summary>
    /// Moves the whole mark (index -1; the nodes stay where they are) or one node (its index).
    /// </summary>
    public class LevelPlanMarkerMoveGrip : LevelPlanMarkerGrip
    {
        private readonly double _angle;
        private readonly int _index;

        public LevelPlanMarkerMoveGrip(Point3d point, double angle, GripTypeEnum type, int index) : base(point, type)
        {
            _angle = angle;
            _index = index;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            DrawShape(wd, GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle));
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags) => Drag(entid, _index);
    }

    /// <summary>
    /// Plus grip: drags out a new node.
    /// </summary>
    public class LevelPlanMarkerAddGrip : LevelPlanMarkerGrip
    {
        public LevelPlanMarkerAddGrip(Point3d point, GripTypeEnum type) : base(point, type)
        {
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            DrawShape(wd, GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint));
            return true;
        }

        // Index -1: the jig appends the node on its first redraw.
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags) => Drag(entid, -1);
    }

    /// <summary>
    /// Minus grip next to a node: a click removes that node.
    /// </summary>
    public class LevelPlanMarkerRemoveGrip : LevelPlanMarkerGrip
    {
        private readonly int _index;

        public LevelPlanMarkerRemoveGrip(int index, Point3d point, GripTypeEnum type) : base(point, type)
        {
            _index = index;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            DrawShape(wd, GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint));
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // The index check skips a node list that has shrunk since the grips were made. New
            // grip points are requested either way.
            if (XDataClass.XDataRead(entid, out LevelPlanMarkerClass mark) && _index < mark.Nodes.Count)
            {
                mark.Nodes.RemoveAt(_index);
                XDataClass.XDataUpdate(entid, mark);
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
            }
            return ReturnValue.GetNewGripPoints;
        }
    }

    /// <summary>
    /// Opens the mark's dialog; the data is written back on OK.
    /// </summary>
    public class LevelPlanMarkEditGrip : LevelPlanMarkerGrip
    {
        public LevelPlanMarkEditGrip(Point3d point) : base(point, GripTypeEnum.None)
        {
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            DrawShape(wd, GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint));
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // A null id or unreadable data fails the grip.
            if (entid.IsNull || !XDataClass.XDataRead(entid, out LevelPlanMarkerClass mark))
                return ReturnValue.Failure;
            var dlg = new SPDS.NET.UI.Marks.LevelPlanMarkDialog(mark);
            if (Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
                return ReturnValue.GripHotToWarm;
            // The dialog's Mark, not the mark read above, is what gets written.
            XDataClass.XDataUpdate(entid, dlg.Mark);
            Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
            return ReturnValue.GetNewGripPoints;
        }
    }
}
