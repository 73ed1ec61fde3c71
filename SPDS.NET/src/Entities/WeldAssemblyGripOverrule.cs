/*
 * Replaces a weld-assembly polyline's vertex grips with a single move grip, placed at a vertex
 * that depends on the weld type read from XData. Polylines with fewer than two vertices or without
 * weld XData keep the base grips.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
  public class WeldAssemblyGripOverrule : GripOverrule
  {
    public static WeldAssemblyGripOverrule Instance = new WeldAssemblyGripOverrule();

    public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize,
      Vector3d curViewDir, GetGripPointsFlags bitFlags)
    {
      // Any entity that is not a Polyline makes this cast throw InvalidCastException.
      var pline = (Polyline)entity;

      if (pline.NumberOfVertices > 1)
      {
        WeldAssemblyClass ent;
        if (XDataClass.XDataRead(pline, out ent))
        {
          // The grip goes on vertex 0 for bolt-on-bolt, bolt-on-plate, butt and bevelled corner,
          // and on vertex 1 for plate-on-plate lap and unbevelled corner. For a tee it goes on
          // vertex 1 if LeftSide is set, else on vertex 2, the vertex where the builder anchors
          // that side's fill.
          switch (ent.WeldType)
          {
            case WeldAssemblyTypeEnum.LapBoltBolt:
            {
              var grip = new WeldAssemblyMoveGrip(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
              grips.Add(grip);
              break;
            }
            case WeldAssemblyTypeEnum.LapBoltPlate:
            {
              var grip = new WeldAssemblyMoveGrip(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
              grips.Add(grip);
              break;
            }
            case WeldAssemblyTypeEnum.LapPlatePlate:
            {
              var grip = new WeldAssemblyMoveGrip(pline.GetPoint3dAt(1), 0, GripTypeEnum.MainStart);
              grips.Add(grip);
              break;
            }
            case WeldAssemblyTypeEnum.ButtPlatePlate:
            {
              var grip = new WeldAssemblyMoveGrip(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
              grips.Add(grip);
              break;
            }
            case WeldAssemblyTypeEnum.TavrPlatePlate:
            {
              var grip = ent.LeftSide
                ? new WeldAssemblyMoveGrip(pline.GetPoint3dAt(1), 0, GripTypeEnum.MainStart)
                : new WeldAssemblyMoveGrip(pline.GetPoint3dAt(2), 0, GripTypeEnum.MainStart);
              grips.Add(grip);
              break;
            }
            case WeldAssemblyTypeEnum.AngularPlatePlateNoBevel:
            {
              var grip = new WeldAssemblyMoveGrip(pline.GetPoint3dAt(1), 0, GripTypeEnum.MainStart);
              grips.Add(grip);
              break;
            }
            case WeldAssemblyTypeEnum.AngularPlatePlateBevel:
            {
              var grip = new WeldAssemblyMoveGrip(pline.GetPoint3dAt(0), 0, GripTypeEnum.MainStart);
              grips.Add(grip);
              break;
            }
          }

          // Returning here skips the base grips, so a weld polyline shows only the grip added
          // above, or no grip if its type has no case.
          return;
        }
      }

      base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
    }
  }

  /// <summary>
  /// Grip data that carries a point and a GripTypeEnum tag, which is None unless one is given.
  /// </summary>
  public class WeldAssemblyGrip : GripData
  {
    public WeldAssemblyGrip(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
    {
      GripPoint = _point;
      PointType = _type;
    }

    public GripTypeEnum PointType { get; set; }
  }
}
