/*
 * Previews a crested leader while the second point is picked. The prompt rubber-bands from the
 * first point, and each sample rebuilds a three-vertex polyline through a computed knee and draws
 * the leader entities generated for it. The constructor fills both texts with prompt text and
 * subscribes to the editor's point monitor, whose cursor point is recorded next to the jig's own
 * point.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
  public class CrestedLeaderJigClass : DrawJig
  {
    private int p_curinput;
    private Point3d pnt1;
    internal Point3d pnt2;
    internal Point3d pnt22;
    internal Point3d pnt0;
    private CrestedLeaderClass cl;
    private Polyline pline;
    public int CurrentInput
    {
      get { return p_curinput; }
      set { p_curinput = value; }
    }
    private Editor _ed;
    private Point3d _position;

    public CrestedLeaderJigClass(CrestedLeaderClass _cl, Point3d _pnt1)
    {
      pnt1 = _pnt1;
      cl = _cl;
      cl.Text1 = MainClass.lang.CrestedLeader.EnterTextValue;
      cl.Text2 = MainClass.lang.CrestedLeader.EnterTextValue;
      _ed = Application.DocumentManager.MdiActiveDocument.Editor;
      _ed.PointMonitor += ed_PointMonitor;
    }

    /// <summary>
    /// Fires on cursor moves; the latest computed point is kept for Sampler to copy into pnt22.
    /// </summary>
    private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
    {
      _position = e.Context.ComputedPoint;
    }
    protected override SamplerStatus Sampler(JigPrompts prompts)
    {
      var jigOpts = new JigPromptPointOptions(MainClass.lang.CrestedLeader.PickPoint2)
      {
        BasePoint = pnt1,
        UseBasePoint = true,
        UserInputControls = UserInputControls.GovernedByOrthoMode
      };

      var entposition = prompts.AcquirePoint(jigOpts);
      if (entposition.Status == PromptStatus.OK)
      {

        pnt2 = entposition.Value;
        pnt22 = _position;

        // Any acquired point returns OK rather than NoChange, so WorldDraw runs on every sample.
        return SamplerStatus.OK;
      }
      return SamplerStatus.Cancel;


    }

    protected override bool WorldDraw(WorldDraw draw)
    {

      if (draw.Geometry != null)
      {
        // Both lines start in the same direction and l1 is turned 45° about pnt1, so their
        // extended intersection gives a knee pnt0 whose first leg leaves pnt1 at 45° to the shelf
        // through pnt2.
        var l1 = new Line(pnt1, pnt1.Point3dIncrease(10, 0, 0));
        var l2 = new Line(pnt2, pnt2.Point3dIncrease(10, 0, 0));
        l1.TransformBy(Matrix3d.Rotation(Math.PI / 4, Vector3d.ZAxis, pnt1));
        var c = SupportClass.Intersections(l1, l2, Intersect.ExtendBoth);
        var intPts = c;
        if (intPts.Count > 0)
        {
          pnt0 = intPts[0];
          pline = new Polyline();
          pline.AddVertexAt(0, pnt1.Point3dTo2d(), 0, 0, 0);
          pline.AddVertexAt(1, pnt0.Point3dTo2d(), 0, 0, 0);
          pline.AddVertexAt(2, pnt2.Point3dTo2d(), 0, 0, 0);

          // A second point left of the first gives Left; equal X counts as right.
          if (pnt1.X > pnt2.X)
            cl.Orientation = OrientationSideEnum.Left;
          else
            cl.Orientation = OrientationSideEnum.Rigth;

          var ents = new List<Entity>();
          cl.GetEntities(pline, out ents);
          foreach (var ent in ents)
          {
            if (ent is DBText)
            {
              var text = (DBText)ent;
              // Texts whose string is literally "null" are left out of the preview.
              if (text.TextString!= "null")
              {
                draw.Geometry.Draw(ent);
              }
            }
            else
              draw.Geometry.Draw(ent);
          }
        }
      }
      return true;
    }
  }
}
