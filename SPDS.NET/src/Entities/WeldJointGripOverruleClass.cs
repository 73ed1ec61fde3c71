/*
 * Grip overrule for weld-joint polylines. GetGripPoints adds one grip per vertex, one midpoint
 * grip per straight segment and one mirror grip off the first vertex. MoveGripPointsAt moves
 * polyline vertices for grips of type WeldJointMoveGripClass according to their PointType.
 * Polylines without readable weld-joint data get the default grips and moves. Both methods cast
 * the entity straight to Polyline, so the overrule must only be registered for polylines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Reflection;

namespace SPDS.NET.Entities
{
    public class WeldJointGripOverruleClass : GripOverrule
    {
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The direct cast throws for any entity that is not a Polyline.
            Polyline _pline = (Polyline)entity;
            WeldJointClass _weldj = new WeldJointClass();
            if (_pline.NumberOfVertices > 1 && XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldJoint) && XDataClass.XDataRead(_pline, out _weldj))
            {
                // Reflection reads the non-public EntityMap property of the base class, a
                // dictionary keyed by native object pointer, and removes this polyline's entry
                // before the new grips are added.
                PropertyInfo pi = this.GetType().GetProperty("EntityMap", BindingFlags.Instance | BindingFlags.NonPublic);
                if (pi != null)
                {
                    Dictionary<IntPtr, List<GripData>> entityMap = pi.GetValue(this) as Dictionary<IntPtr, List<GripData>>;
                    if (entityMap.ContainsKey(_pline.UnmanagedObject))
                    {
                        entityMap.Remove(_pline.UnmanagedObject);
                    }
                }
                for (int i = 0; i < _pline.NumberOfVertices; i++)
                {
                    // Every vertex grip is tagged MainStart, including the last vertex's grip.
                    WeldJointMoveGripClass _grip = new WeldJointMoveGripClass(_pline.GetPoint3dAt(i), GripTypeEnum.MainStart);
                    grips.Add(_grip);
                }
                for (int i = 0; i < _pline.NumberOfVertices - 1; i++)
                {
                    Point3d _P1 = _pline.GetPoint3dAt(i);
                    Point3d _P2 = _pline.GetPoint3dAt(i + 1);
                    // Only straight segments, with a bulge of exactly 0, get a midpoint grip; arc
                    // segments get none.
                    if (_pline.GetBulgeAt(i) == 0)
                    {
                        Point3d _midpt = new Point3d((_P1.X + _P2.X) / 2, (_P1.Y + _P2.Y) / 2, (_P1.Z + _P2.Z) / 2);
                        WeldJointMoveMidGripClass _mgrip = new WeldJointMoveMidGripClass(_midpt, GripTypeEnum.MainMid);
                        grips.Add(_mgrip);
                    }
                }
                if (_pline.NumberOfVertices > 1)
                {
                    Point3d _P1 = _pline.GetPoint3dAt(0);
                    Point3d _P2 = _pline.GetPoint3dAt(1);
                    Line _line = new Line(_P1, _P2);
                    // The second point is built with Point3dIncrease, which gets 2 as its first
                    // offset argument, and is then rotated about the first vertex by the first
                    // segment's angle plus π/2 around the world Z axis. The mirror grip sits at
                    // the rotated end.
                    Line _line1 = new Line(_P1, SupportClass.Point3dIncrease(_P1, 2, 0, 0));
                    _line1.TransformBy(Matrix3d.Rotation(_line.Angle + Math.PI / 2, Vector3d.ZAxis, _line1.StartPoint));
                    WeldJointMirrorGripClass _mirror = new WeldJointMirrorGripClass(_line1.EndPoint, 0, GripTypeEnum.Mirror);
                    grips.Add(_mirror);
                }

            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // With no grips there is nothing to move, and the base is not called.
            if (grips.Count == 0)
            {
                return;
            }
            Polyline _pline = (Polyline)_ent;
            Line _line = new Line(_pline.GetPoint3dAt(0), _pline.GetPoint3dAt(1));
            WeldJointClass _weldj = new WeldJointClass();

            // Only the first grip is null-checked to choose between custom handling and the base
            // behavior.
            GripData _gd1 = grips[0];
            if (_gd1 != null)
            {
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyWeldJoint) && XDataClass.XDataRead(_pline, out _weldj) && _pline.NumberOfVertices > 1)
                {
                    foreach (GripData _g in grips)
                    {
                        if (_g is WeldJointMoveGripClass)
                        {
                            WeldJointMoveGripClass _grip = _g as WeldJointMoveGripClass;
                            switch (_grip.PointType)
                            {
                                case GripTypeEnum.MainStart:
                                    for (int i = 0; i < _pline.NumberOfVertices; i++)
                                    {
                                        // The vertex is found by exact X and Y equality with the
                                        // grip's stored point, not by tolerance. Only the first
                                        // matching vertex moves, so if two vertices coincide the
                                        // second one stays put.
                                        if (_pline.GetPoint3dAt(i).X == _grip.GripPoint.X && _pline.GetPoint3dAt(i).Y == _grip.GripPoint.Y)
                                        {
                                            // The new vertex is the grip point plus the drag
                                            // offset, converted to 2D; the offset's Z does not
                                            // reach the vertex.
                                            _pline.SetPointAt(i, (_grip.GripPoint + offset).Point3dTo2d());
                                            break;
                                        }
                                    }
                                    break;
                                case GripTypeEnum.MainMid:
                                    for (int i = 0; i < _pline.NumberOfVertices - 1; i++)
                                    {
                                        Point3d _P1 = _pline.GetPoint3dAt(i);
                                        Point3d _P2 = _pline.GetPoint3dAt(i + 1);
                                        Point3d _midpt = new Point3d((_P1.X + _P2.X) / 2, (_P1.Y + _P2.Y) / 2, (_P1.Z + _P2.Z) / 2);
                                        // A MainMid grip moves both ends of its segment by the
                                        // same offset. For example, the segment (0,0)-(4,0)
                                        // dragged by (0,3) becomes (0,3)-(4,3), and the
                                        // neighbouring segments stretch to follow.
                                        if (_midpt.DistanceTo(_grip.GripPoint) <= ConstantClass.Approx)
                                        {
                                            _pline.SetPointAt(i, (_P1 + offset).Point3dTo2d());
                                            _pline.SetPointAt(i + 1, (_P2 + offset).Point3dTo2d());
                                            break;
                                        }
                                    }
                                    break;
                                // Any other tag, such as Mirror, moves nothing here.
                                default:
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
                }
            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
        /// <summary>
        /// A shared instance for registering and removing the overrule.
        /// </summary>
        public static WeldJointGripOverruleClass Instance = new WeldJointGripOverruleClass();
    }
}
