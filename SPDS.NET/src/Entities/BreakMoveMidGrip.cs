/*
 * Handles the rectangular middle grips of a break-line polyline. These grips change the stored
 * D_Hor, D_Ver or hatch height. Each grip knows a base point and a direction, and its position is
 * the base point moved along that direction by a given height. OnHotGrip reads the BreakClass from
 * extended data and runs a BreakMoveJig that is also given that direction and base point. It then
 * projects the dragged point onto the grip's direction to get a new distance and writes the result
 * back to the entity in the same transaction.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using System;
using Autodesk.AutoCAD.Colors;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public class BreakMoveMidGrip : BreakGrip
    {
        private readonly double _angle;
        /// <summary>
        /// Set only by the second constructor; the first one leaves BasePoint at the origin and
        /// Direction as the zero vector.
        /// </summary>
        public readonly Point3d BasePoint;
        public readonly Vector3d Direction;

        public BreakMoveMidGrip(Point3d point, double angle, GripTypeEnum type) : base(point, type)
        {
            _angle = angle;
        }

        /// <summary>
        /// Example: basePoint (10,0), dir (0,1) and height 5 put the grip at (10,5).
        /// </summary>
        public BreakMoveMidGrip(Point3d basePoint, Vector3d dir, double height, double angle, GripTypeEnum type) :
            base(basePoint+dir*height, type)
        {
            _angle = angle;
            BasePoint = basePoint;
            Direction = dir;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // A grip without an entity is not drawn, and false is returned.
            if (entid.IsNull) return false;

            using (var pl = GripGeometryClass.GripRectangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pl);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pl);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            BreakClass brkd;
            if (XDataClass.XDataRead(entid, out brkd))
            {
                double scale = DatabaseHelper.GetConversionFactor();
                var doc = Application.DocumentManager.MdiActiveDocument;
                using (doc.LockDocument())
                {
                    using (var tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        try
                        {
                            var pl = tr.GetObject(entid, OpenMode.ForRead, false, true) as Polyline;
                            if (pl == null)
                            {
                                tr.Abort();
                                return ReturnValue.NoUpdate;
                            }

                            // Direction and MidPoint let the jig limit its preview to the grip's
                            // axis, in the same way as the mask cases below.
                            var brkJig = new
                                    BreakMoveJig(pl, brkd, scale, GripPoint, PointType){Direction = Direction, MidPoint = BasePoint};
                            using (brkJig)
                            {
                                var res = brkJig.Editor.Drag(brkJig);
                                if (res.Status != PromptStatus.OK)
                                {
                                    tr.Abort();
                                    return ReturnValue.Selected;
                                }

                                var delta = GripPoint.GetVectorTo(brkJig.Pnt1);

                                switch (PointType)
                                {
                                    case GripTypeEnum.Mask1:
                                    case GripTypeEnum.Mask2:
                                        // The 1000-unit line only fixes the axis; projecting with
                                        // extend true uses the whole infinite line. Example:
                                        // BasePoint (0,0), Direction (1,0), drop at (35,7)
                                        // projects to (35,0), so D_Hor becomes 35.
                                        using (var ln = new Line(GripPoint, GripPoint + Direction * 1000))
                                        {
                                            var p = ln.GetClosestPointTo(brkJig.Pnt1, true);
                                            var vect = BasePoint.GetVectorTo(p);
                                            // A drop that projects to the other side of BasePoint
                                            // gives an opposite vector and leaves the value
                                            // unchanged, so the distance cannot turn negative.
                                            if (vect.IsCodirectionalTo(Direction))
                                            {
                                                brkd.D_Hor = vect.Length;
                                            }
                                        }
                                        break;
                                    case GripTypeEnum.Mask3:
                                    case GripTypeEnum.Mask4:
                                        using (var ln = new Line(GripPoint, GripPoint + Direction * 1000))
                                        {
                                            var p = ln.GetClosestPointTo(brkJig.Pnt1, true);
                                            var vect = BasePoint.GetVectorTo(p);
                                            if (vect.IsCodirectionalTo(Direction))
                                            {
                                                // Same projection as the Mask1/Mask2 case, but the
                                                // distance is stored as D_Ver.
                                                brkd.D_Ver = vect.Length;
                                            }
                                        }
                                        break;
                                    case GripTypeEnum.SecondMid:
                                        using (var brptr = new BreakBuilder(brkd, scale, new EntityColor(255, 255, 255)))
                                        {
                                            using (var lns = brptr.GetLines(pl))
                                            {
                                                if (brkd.FormLine == BreakLinesEnum.Second ||
                                                    brkd.FormLine == BreakLinesEnum.Both)
                                                {
                                                    // The start of the second line moved by the drag
                                                    // offset gives the new hatch height, measured from
                                                    // the polyline start; the angle stays the same.
                                                    var mid = lns.Pl2.StartPoint + delta;
                                                    brkd.HatchHeight = pl.StartPoint.DistanceTo(mid);
                                                }
                                                else
                                                {
                                                    // Without a second line, height and angle both come
                                                    // from the jig's start point. The angle is unsigned,
                                                    // between 0 and π.
                                                    brkd.HatchHeight = pl.StartPoint.DistanceTo(brkJig._startPoint1);
                                                    brkd.HatchAngle =
                                                        pl.StartPoint.GetVectorTo(pl.EndPoint)
                                                            .GetAngleTo(pl.StartPoint.GetVectorTo(brkJig._startPoint1));
                                                }
                                            }
                                        }
                                        break;
                                }

                                // Saving, regenerating and committing happen in this order; any
                                // exception is caught below and rolls the transaction back.
                                XDataClass.XDataUpdate(pl, brkd);
                                Utils.RegenEntity(entid);
                                tr.Commit();
                                return ReturnValue.Cancel;
                            }
                        }
                        catch (Exception)
                        {
                            tr.Abort();
                            return ReturnValue.NoUpdate;
                        }
                    }
                }
            }
            else
            {
                return ReturnValue.Selected;
            }
        }
    }
}
