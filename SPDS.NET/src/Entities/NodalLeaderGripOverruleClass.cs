/*
 * Replaces the standard grips of a nodal-leader polyline with five custom grips: node offset,
 * arrow start, arrow end, mirror and alignment. It also applies the moves of the grips whose types
 * are handled here. GetGripPoints places the grips from the polyline vertices, the stored radii
 * and scale, and the entities from NodalLeaderClass.GetEntities. MoveGripPointsAt either moves the
 * first two vertices or rewrites the leader's XData, depending on each grip's PointType. Both
 * methods fall back to the base overrule when the polyline isn't a readable nodal leader.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class NodalLeaderGripOverruleClass : GripOverrule
    {
        static public NodalLeaderGripOverruleClass Instance = new NodalLeaderGripOverruleClass();

        public override void GetGripPoints( Entity entity , GripDataCollection grips , double curViewUnitSize , int gripSize , Vector3d curViewDir , GetGripPointsFlags bitFlags )
        {
            // The direct cast means this overrule must only receive polylines.
            Polyline plineNL = (Polyline)entity;
            NodalLeaderClass nl = new NodalLeaderClass();
            if (plineNL.NumberOfVertices > 0 && XDataClass.IsEntHasXData(plineNL, XDataClass.XDataKeyNodalLeader) && XDataClass.XDataRead(plineNL, out nl))
            {
                int i = 0;
                List<Entity> ents;
                nl.GetEntities(plineNL, out ents);
                // Relies on GetEntities ordering: node outline, arrow line, three text lines, then
                // the shelf polyline.
                Polyline offsetNL = (Polyline)ents[i]; i++;
                Line arrowNL = (Line)ents[i];
                // The offset grip sits at the start point shifted by RadiusH and RadiusV times
                // Scale. MoveGripPointsAt reverses this calculation to get new radii from where
                // the grip is dropped.
                NodalLeaderMoveGripClass offsetGrip = new NodalLeaderMoveGripClass(new Point3d(plineNL.StartPoint.X + nl.RadiusH * nl.Scale, plineNL.StartPoint.Y + nl.RadiusV * nl.Scale, 0), 0, GripTypeEnum.OffsetStart);
                grips.Add(offsetGrip);
                NodalLeaderMoveGripClass moveStartGrip = new NodalLeaderMoveGripClass(plineNL.StartPoint, arrowNL.Angle, GripTypeEnum.MainStart);
                grips.Add( moveStartGrip );
                NodalLeaderMoveGripClass moveEndGrip = new NodalLeaderMoveGripClass(plineNL.EndPoint, arrowNL.Angle, GripTypeEnum.MainEnd);
                grips.Add( moveEndGrip );
                i++;
                DBText line1NL = (DBText)ents[i];
                // The height of the first text line's extents is used as the vertical gap for the
                // alignment grip placed above the shelf end.
                double espSpace = line1NL.GeometricExtents.MaxPoint.Y - line1NL.GeometricExtents.MinPoint.Y;
                i++;
                DBText line2NL = (DBText)ents[i]; i++;
                DBText line3NL = (DBText)ents[i]; i++;
                Polyline lineNL = (Polyline)ents[i];
                // The mirror grip sits on the shelf's end point, and the alignment grip sits one
                // text height above it.
                NodalLeaderMirrorGripClass mirrorNL = new NodalLeaderMirrorGripClass(lineNL.EndPoint, 0, GripTypeEnum.Mirror);
                grips.Add(mirrorNL);
                Point3d pnt1 = new Point3d(lineNL.EndPoint.X, lineNL.EndPoint.Y + espSpace, 0);
                NodalLeaderAlignmentGripClass alignNL = new NodalLeaderAlignmentGripClass(pnt1, 0, GripTypeEnum.Alignment);
                grips.Add(alignNL);
                i++;
                // Returning here keeps the base grips from being added, so only the custom grips
                // are shown.
                return;
            }
            base.GetGripPoints( entity , grips , curViewUnitSize , gripSize , curViewDir , bitFlags );
        }

        public override void MoveGripPointsAt( Entity _ent , GripDataCollection grips , Vector3d offset , MoveGripPointsFlags bitFlags )
        {
            if (grips.Count == 0)
                return;
            Polyline plineNL = (Polyline)_ent;
            NodalLeaderClass nl = new NodalLeaderClass();
            // Only the first grip's type is checked, and the loop then casts every grip, so the
            // collection is expected to hold nodal-leader grips only.
            NodalLeaderGripClass grip = grips[0] as NodalLeaderGripClass;
            if (grip != null)
            {
                if (plineNL.NumberOfVertices > 0 && XDataClass.IsEntHasXData(plineNL, XDataClass.XDataKeyNodalLeader) && XDataClass.XDataRead(plineNL, out nl))
                {
                    foreach (NodalLeaderGripClass loopgrip in grips)
                    {
                        NodalLeaderGripClass g = loopgrip;
                        switch (g.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                // MainStart moves vertices 0 and 1 together, which translates the
                                // arrow segment. MainEnd below moves only vertex 1.
                                plineNL.SetPointAt(0, SupportClass.Point3dTo2d(plineNL.GetPoint3dAt(0) + offset));
                                plineNL.SetPointAt(1, SupportClass.Point3dTo2d(plineNL.GetPoint3dAt(1) + offset));
                                break;
                            case GripTypeEnum.MainEnd:
                                plineNL.SetPointAt(1, SupportClass.Point3dTo2d(plineNL.GetPoint3dAt(1) + offset));
                                break;
                            case GripTypeEnum.OffsetStart:
                                // The radii are absolute distances divided by Scale. For example,
                                // with the start at (0,0) and Scale 2, a grip dropped at (6,-4)
                                // gives RadiusH 3 and RadiusV 2.
                                Point3d newOffsetPosition = g.GripPoint + offset;
                                double distH = Math.Abs(plineNL.StartPoint.X - newOffsetPosition.X);
                                double distV = Math.Abs(plineNL.StartPoint.Y - newOffsetPosition.Y);
                                nl.RadiusH = distH / nl.Scale;
                                nl.RadiusV = distV / nl.Scale;
                                XDataClass.XDataUpdate(ref plineNL, nl);
                                break;
                            // Moving the mirror grip by any amount toggles the orientation; the
                            // offset itself is ignored.
                            case GripTypeEnum.Mirror:
                                if (nl.Orientation == OrientationSideEnum.Left)
                                    nl.Orientation = OrientationSideEnum.Rigth;
                                else
                                    nl.Orientation = OrientationSideEnum.Left;
                                XDataClass.XDataUpdate( ref plineNL, nl );
                                break;
                            // MainMid is accepted but changes nothing.
                            case GripTypeEnum.MainMid:
                                break;
                        }
                    }
                }
                // Once the first grip is a nodal-leader grip, the base overrule is skipped even if
                // the XData can't be read.
                return;
            }
            base.MoveGripPointsAt( _ent , grips , offset , bitFlags );
        }
    }
}
