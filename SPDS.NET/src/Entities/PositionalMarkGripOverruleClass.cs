/*
 * Supplies and handles the grips of positional mark circles. For a circle with readable mark data,
 * GetGripPoints adds a center move grip, one add grip whose place depends on the mark shape, and a
 * move grip and a remove grip for each stored point. The stored points are offsets from the circle
 * center. MoveGripPointsAt moves the center for the center grip, or shifts the matching stored
 * offset for a point grip and writes the data back. Entities without mark data get the base grips
 * and the base move.
 */
using System;
using System.Collections.Generic;
using m = SPDS.NET;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Geometry;
using Assoc = Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    public class PositionalMarkGripOverruleClass : GripOverrule
    {
        public static PositionalMarkGripOverruleClass Instance = new PositionalMarkGripOverruleClass();
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The direct cast throws for any entity that is not a Circle.
            Circle _ent = (Circle)entity;
            PositionalMarkClass posmark = new PositionalMarkClass();
            if (XDataClass.IsEntHasXData(_ent, XDataClass.XDataKeyPosMark))
                if (XDataClass.XDataRead(_ent, out posmark))
                {
                    // MainStart marks the center grip, for which MoveGripPointsAt moves the circle
                    // itself.
                    PositionalMarkMoveGripClass center = new PositionalMarkMoveGripClass(_ent.Center, 0, GripTypeEnum.MainStart);
                    grips.Add(center);
                    //Add grip
                    Point3d cen = _ent.Center;
                    Point3d point = new Point3d();
                    // With Size 10 and center (0, 0): Circle gives (-5, 0) rotated 45 degrees
                    // about the center, about (-3.54, -3.54); Square gives (-5, -5); Rhomb gives
                    // (-5, 0). Any other shape leaves the point at (0, 0, 0).
                    switch (posmark.Shape)
                    {
                        case m.PositionalMarkShapeEnum.Circle:
                            point = m.SupportClass.Point3dIncrease(cen, -posmark.Size / 2, 0, 0);
                            point = point.TransformBy(Matrix3d.Rotation(Math.PI / 4, Vector3d.ZAxis, cen));//rotate position
                            break;
                        case m.PositionalMarkShapeEnum.Square:
                            point = m.SupportClass.Point3dIncrease(cen, -posmark.Size / 2, -posmark.Size / 2, 0);
                            break;
                        case m.PositionalMarkShapeEnum.Rhomb:
                            point = m.SupportClass.Point3dIncrease(cen, -posmark.Size / 2, 0, 0);
                            break;
                    }
                    PositionalMarkAddGripClass add = new PositionalMarkAddGripClass(point, 0, GripTypeEnum.Add);
                    grips.Add(add);

                    // Stored points are kept relative to the center, so moving the center carries
                    // them along without any rewrite of the data.
                    foreach (Point3d pnt in posmark.Points.ConvertAll(v => _ent.Center + v))
                    {
                        PositionalMarkMoveGripClass Move = new PositionalMarkMoveGripClass(pnt, 0, GripTypeEnum.MainMid);
                        grips.Add(Move);
                        //Remove grip
                        PositionalMarkRemoveGripClass Remove = new PositionalMarkRemoveGripClass(m.SupportClass.Point3dIncrease(pnt, -2, 0, 0), Math.PI, GripTypeEnum.Remove);
                        grips.Add(Remove);
                    }
                    // Returning here keeps the circle's base grips from being added.
                    return;
                }
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }
        /// <summary>
        /// Nothing here updates GripPoint, so a point grip is found by comparing it with the
        /// current center plus each stored offset.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0) return;//ошибка при использовании objectarx
            Circle circle = (Circle)_ent;
            PositionalMarkClass posmark = new PositionalMarkClass();
            // Only the first grip's type decides whether this overrule handles the move. If that
            // grip is of another type, the base move runs.
            PositionalMarkGripClass grip = grips[0] as PositionalMarkGripClass;
            if (grip != null)
            {
                if (XDataClass.XDataRead(circle, out posmark))
                {
                    // A grip here that is not a PositionalMarkGripClass throws an
                    // InvalidCastException in the foreach.
                    foreach (PositionalMarkGripClass _grip in grips)
                    {
                        // Add and Remove grips have no case, so dragging them changes nothing
                        // here.
                        switch (_grip.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                circle.Center += offset;
                                break;
                            case GripTypeEnum.MainMid:
                                for (int i = 0; i < posmark.Points.Count; i++)
                                {
                                    // X and Y are compared with exact equality. With center (2, 3)
                                    // and offset (4, 1), only a grip at exactly (6, 4) matches,
                                    // and the offset then grows by the drag vector.
                                    if ((circle.Center + posmark.Points[i]).X == _grip.GripPoint.X)
                                        if ((circle.Center + posmark.Points[i]).Y == _grip.GripPoint.Y)
                                        {
                                            posmark.Points[i] = posmark.Points[i] + offset;
                                            XDataClass.XDataUpdate(ref circle, posmark);
                                            // Only the first matching point is moved for each
                                            // grip.
                                            break;
                                        }
                                }
                                break;
                        }
                    }
                }
                return;
            }
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }

    }
}
