/*
 * Gives polylines carrying weld-assembly data a single grip and moves the whole assembly when that
 * grip is dragged. GetGripPoints reads the weld data and places one MainStart grip on a vertex
 * chosen by weld type. MoveGripPointsAt reads the data again and, for a MainStart grip, shifts
 * every vertex by the drag offset. Only vertices change on a move: the weld data read from XData
 * is not written back. Polylines with fewer than two vertices or without readable weld data get
 * the base grips.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class WeldAssemblyGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// One shared instance, created when the class is first used.
        /// </summary>
        public static WeldAssemblyGripOverruleClass Instance = new WeldAssemblyGripOverruleClass();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Autodesk.AutoCAD.Geometry.Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // The entity must be a Polyline, since the cast throws for any other type.
            Polyline pline = (Polyline)entity;
            WeldAssemblyClass _weld = new WeldAssemblyClass();
            // The vertex count is tested first, so the XData is read only for polylines with at
            // least two vertices.
            if (pline.NumberOfVertices > 1 && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyWeldAssembly) && XDataClass.XDataRead(pline, out _weld))
            {
                // Weld types not listed below get no grip at all, yet they still skip the base
                // grips because of the return after the switch.
                switch (_weld.WeldType)
                {
                    case WeldAssemblyTypeEnum.LapBoltBolt:
                        {
                            // LapBoltBolt, LapBoltPlate, ButtPlatePlate and AngularPlatePlateBevel
                            // put the grip on vertex 0.
                            WeldAssemblyMoveGripClass _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
                            grips.Add(_gripW0);                          
                            break;
                        }
                    case WeldAssemblyTypeEnum.LapBoltPlate:
                        {
                            WeldAssemblyMoveGripClass _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
                            grips.Add(_gripW0);                           
                            break;
                        }
                    case WeldAssemblyTypeEnum.LapPlatePlate:
                        {
                            // LapPlatePlate and AngularPlatePlateNoBevel use vertex 1 instead.
                            WeldAssemblyMoveGripClass _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(1), 0, GripTypeEnum.MainStart);
                            grips.Add(_gripW0);                          
                            break;
                        }
                    case WeldAssemblyTypeEnum.ButtPlatePlate:
                        {
                            WeldAssemblyMoveGripClass _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
                            grips.Add(_gripW0);                            
                            break;
                        }
                    case WeldAssemblyTypeEnum.TavrPlatePlate:
                        {
                            WeldAssemblyMoveGripClass _gripW0;
                            // For TavrPlatePlate the grip sits on vertex 1 when LeftSide is set
                            // and on vertex 2 otherwise.
                            if (_weld.LeftSide)
                            {
                                _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(1), 0, GripTypeEnum.MainStart);                              
                            }
                            else
                            {
                                // Reading vertex 2 needs at least three vertices, one more than
                                // the check above requires.
                                _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(2), 0, GripTypeEnum.MainStart);                             
                            }
                            grips.Add(_gripW0);
                            break;
                        }
                    case WeldAssemblyTypeEnum.AngularPlatePlateNoBevel:
                        {
                            WeldAssemblyMoveGripClass _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(1), 0, GripTypeEnum.MainStart);
                            grips.Add(_gripW0);                         
                            break;
                        }
                    case WeldAssemblyTypeEnum.AngularPlatePlateBevel:
                        {
                            WeldAssemblyMoveGripClass _gripW0 = new WeldAssemblyMoveGripClass(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
                            grips.Add(_gripW0);                            
                            break;
                        }
                }
                // Returning skips the base grips, so the polyline shows only the grip added here.
                return;
            }
            // Polylines that are not weld assemblies keep their standard vertex grips.
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // With no grips there is nothing to move, and the base call is skipped too.
            if (grips.Count == 0)
                return;
            Polyline pline = (Polyline)_ent;
            WeldAssemblyClass _weld = new WeldAssemblyClass();
            // Only the first grip decides between this handler and the base. If it is not a
            // WeldAssemblyGripClass, the whole collection goes to the base move.
            WeldAssemblyGripClass gripNew = grips[0] as WeldAssemblyGripClass;
            if (gripNew != null)
            {
                // When the weld data is missing or unreadable the method still returns without
                // moving anything, since the base call lies outside this branch.
                if (pline.NumberOfVertices > 1 && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyWeldAssembly) && XDataClass.XDataRead(pline, out _weld))
                {
                    // Every grip must be a WeldAssemblyGripClass, as the loop casts each one.
                    foreach (WeldAssemblyGripClass gripTable in grips)
                    {
                        // All seven weld types handle their grip the same way: the per-type switch
                        // only selects which branch runs, and a type outside these seven moves
                        // nothing.
                        switch (_weld.WeldType)
                        {
                            case WeldAssemblyTypeEnum.LapBoltBolt:
                                switch (gripTable.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        {
                                // A MainStart grip translates every vertex by the same offset, so
                                // the assembly moves without changing shape. For example, offset
                                // (2,3,0) takes vertices (0,0) and (10,0) to (2,3) and (12,3).
                                for (int i = 0; i < pline.NumberOfVertices; i++)
                                        {
                                            pline.SetPointAt(i, SupportClass.Point3dTo2d(pline.GetPoint3dAt(i) + offset));
                                        }
                                break;
                                        }
                                    // Any other grip type ends the whole method, so grips after it
                                    // in the collection are not processed.
                                    default:
                                        return;
                                }
                                // Each MainStart grip in the collection shifts the polyline once,
                                // so two such grips move it by twice the offset.
                                break;
                            case WeldAssemblyTypeEnum.LapBoltPlate:
                                switch (gripTable.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        {
                                            for (int i = 0; i < pline.NumberOfVertices; i++)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(pline.GetPoint3dAt(i) + offset));
                                            }
                                            break;
                                        }
                                    default:
                                        return;
                                }
                                break;
                            case WeldAssemblyTypeEnum.LapPlatePlate:
                                switch (gripTable.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        {
                                            for (int i = 0; i < pline.NumberOfVertices; i++)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(pline.GetPoint3dAt(i) + offset));
                                            }
                                            break;
                                        }
                                    default:
                                        return;
                                }
                                break;
                            case WeldAssemblyTypeEnum.ButtPlatePlate:
                                switch (gripTable.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        {
                                            for (int i = 0; i < pline.NumberOfVertices; i++)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(pline.GetPoint3dAt(i) + offset));
                                            }
                                            break;
                                        }
                                    default:
                                        return;
                                }  
                                break;
                            case WeldAssemblyTypeEnum.TavrPlatePlate:
                                switch (gripTable.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        {
                                            for (int i = 0; i < pline.NumberOfVertices; i++)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(pline.GetPoint3dAt(i) + offset));
                                            }
                                            break;
                                        }
                                    default:
                                        return;
                                }
                                break;
                            case WeldAssemblyTypeEnum.AngularPlatePlateNoBevel:
                                switch (gripTable.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        {
                                            for (int i = 0; i < pline.NumberOfVertices; i++)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(pline.GetPoint3dAt(i) + offset));
                                            }
                                            break;
                                        }
                                    default:
                                        return;
                                }
                                break;
                            case WeldAssemblyTypeEnum.AngularPlatePlateBevel:
                                switch (gripTable.PointType)
                                {
                                    case GripTypeEnum.MainStart:
                                        {
                                            for (int i = 0; i < pline.NumberOfVertices; i++)
                                            {
                                                pline.SetPointAt(i, SupportClass.Point3dTo2d(pline.GetPoint3dAt(i) + offset));
                                            }
                                            break;
                                        }
                                    default:
                                        return;
                                } 
                                break;
                        }
                    }
                }
                // The handler returns here whether or not anything moved, so the base move never
                // runs once the first grip is a WeldAssemblyGripClass.
                return;
            }
            // Reached only when the first grip is not a WeldAssemblyGripClass.
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }
    }
}
