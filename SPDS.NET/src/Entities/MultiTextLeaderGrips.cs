/*
 * Builds and moves the grips of multi-text leaders, which are polylines carrying
 * MultiTextLeaderClass XData. GetGripPoints rebuilds the leader with MultiTextLeaderBuilder and
 * walks the returned entity list in its fixed order (main line, arrow parts, one text per entry,
 * then a further polyline) to place move, edit, alignment and mirror grips. MoveGripPointsAt
 * handles only the two main-line move grips, shifting polyline vertex 0 or 1. Polylines without
 * vertices fall back to AutoCAD's default grips.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class MTextLeaderGripOverrule : GripOverrule
    {
        public static MTextLeaderGripOverrule Instance = new MTextLeaderGripOverrule();

        public override void GetGripPoints(
            Entity entity,
            GripDataCollection grips,
            double curViewUnitSize,
            int gripSize,
            Vector3d curViewDir,
            GetGripPointsFlags bitFlags)
        {
            Polyline pline = (Polyline)entity;
            if (pline.NumberOfVertices > 0)
            {
                if (!XDataClass.XDataRead(pline, out MultiTextLeaderClass ac))
                    return;

                using (MultiTextLeaderBuilder builder = new MultiTextLeaderBuilder(ac, DatabaseHelper.GetConversionFactor()))
                {
                    // k indexes the builder's entity list and must advance by exactly the number
                    // of entities each part produces, or the casts below pick the wrong entity and
                    // throw.
                    int k = 0;
                    var entities = builder.GetEntities(pline);

                    //MAIN LINE////////////////////////////////
                    using (Line ln = new Line(pline.StartPoint, pline.EndPoint))
                    {
                        // The temporary Line only supplies the angle from the polyline's start to
                        // its end point, which orients both move grips.
                        Polyline mlLine = (Polyline)entities[k];
                        grips.Add(new MTextLeaderMoveGripClass(mlLine.StartPoint, ln.Angle, GripTypeEnum.MainStart));
                        grips.Add(new MTextLeaderMoveGripClass(mlLine.EndPoint, ln.Angle, GripTypeEnum.MainEnd));
                        // The edit grip sits 2 × builder.Scale to the left of the main line start,
                        // with Z forced to 0.
                        grips.Add(new MultiTextLeaderEditGrip(
                            new Point3d(mlLine.StartPoint.X - 2 * builder.Scale, mlLine.StartPoint.Y, 0),
                            GripTypeEnum.MarkerSelection));
                        k++;
                    }

                    //ARROW//////////////////////////////////////
                    switch (ac.ArrowType)
                    {
                        // Each arrow type skips as many entities as the builder emits for it; for
                        // example Point emits a dot and its centre, so k goes from 1 to 3, while
                        // None skips nothing.
                        case ArrowEnum.HalfArrow:
                            //ARROW
                            k++;
                            //UNDEFINED
                            k++;
                            break;
                        case ArrowEnum.Point:
                            //DOT
                            k++;
                            //DOT CENTER
                            k++;
                            break;
                        case ArrowEnum.Resection:
                            //HATCH
                            k++;
                            break;
                        case ArrowEnum.Angle:
                            //ARROW
                            k++;
                            break;
                        case ArrowEnum.Arrow:
                            //ARROW
                            k++;
                            //UNDEFINED
                            k++;
                            break;
                        case ArrowEnum.OpenArrow:
                            //ARROW
                            k++;
                            break;
                        case ArrowEnum.CloseArrow:
                            //ARROW
                            k++;
                            break;
                        case ArrowEnum.None:

                            break;

                    }

                    //MTEXT////////////////////////////////
                    DBText backText = (DBText)entities[k];
                    // Height of the first text's extents, used as the line step when placing the
                    // alignment grip.
                    double stepBetweenLines = backText.GeometricExtents.MaxPoint.Y - backText.GeometricExtents.MinPoint.Y;
                    // Skips one DBText per entry in ac.Texts; with k = 3 and two texts, the
                    // polyline read next is entities[5].
                    k += ac.Texts.Count;

                    //ALIGN GRIP/////////////////////////////
                    Polyline mlLine1 = (Polyline)entities[k];
                    // The Y offset given is step + text Y − line end Y, which added to the line
                    // end's Y comes to text Y + step; e.g. text at Y 10 with height 2.5 gives Y
                    // 12.5.
                    grips.Add(new MTextLeaderAlignmentGripClass(SupportClass.Point3dIncrease(mlLine1.EndPoint, 0, stepBetweenLines + backText.Position.Y - mlLine1.EndPoint.Y, 0), 0, GripTypeEnum.Alignment));
                    // Alignment and mirror grips are created with angle 0, so they are not turned
                    // with the main line.
                    grips.Add(new MTextLeaderMirrorGripClass(mlLine1.EndPoint, 0, GripTypeEnum.Mirror));
                    k++;
                }
            }
            else
            {
                // A polyline with no vertices gets the default grips.
                base.GetGripPoints(
                    entity,
                    grips,
                    curViewUnitSize,
                    gripSize,
                    curViewDir,
                    bitFlags);
            }
        }

        public override void MoveGripPointsAt(Entity ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
                if (grips.Count == 0)
                    return;

                Polyline pline = (Polyline)ent;
                // Only the type of the first grip decides whether this overrule handles the move;
                // otherwise the default grip move is applied.
                if (grips[0] is MTextLeaderGripClass mtlGrip)
                {
                    if (pline.NumberOfVertices > 0)
                    {
                        if (XDataClass.XDataRead(pline, out MultiTextLeaderClass ac))
                        {
                            MultiTextLeaderBuilder builder = new MultiTextLeaderBuilder(ac, DatabaseHelper.GetConversionFactor());
                            foreach (var gr in grips.Cast<MTextLeaderGripClass>())
                            {
                                // Grip types other than MainStart and MainEnd leave the polyline
                                // unchanged here.
                                switch (gr.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                    {
                                        var p = pline.GetPoint3dAt(0) + offset;
                                        // The move is applied only if the new point stays more
                                        // than ArrowSize × Scale from the other vertex; with
                                        // ArrowSize 3 and Scale 2, a drag bringing the ends within
                                        // 6 units is ignored and the vertex stays put.
                                        if (p.DistanceTo(pline.GetPoint3dAt(1)) > ac.ArrowSize * builder.Scale)
                                        {
                                            // SetPointAt takes a 2D point, so the moved 3D point
                                            // is converted first.
                                            pline.SetPointAt(0, SupportClass.Point3DTo2D(p));
                                        }

                                        break;
                                    }
                                    case GripTypeEnum.MainEnd:
                                    {
                                        var p = pline.GetPoint3dAt(1) + offset;
                                        if (p.DistanceTo(pline.GetPoint3dAt(0)) > ac.ArrowSize * builder.Scale)
                                        {
                                            pline.SetPointAt(1, SupportClass.Point3DTo2D(p));
                                        }

                                        break;
                                    }
                                }
                            }                           
                        }
                    }
                }
                else
                {
                    base.MoveGripPointsAt(ent, grips, offset, bitFlags);
                }   
        }
    }

    public class MTextLeaderGrip : GripData
    {
        /// <summary>
        /// Base leader grip: sets GripPoint and a type tag that defaults to None.
        /// </summary>
        public MTextLeaderGrip(
            Point3d point,
            GripTypeEnum type = GripTypeEnum.None)
        {
            GripPoint = point;
            PointType = type;
        }
        public GripTypeEnum PointType { get; set; }
    }
}
