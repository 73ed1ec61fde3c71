/*
 * Drags a weld-assembly polyline to a new position and previews its hatches while it moves. The
 * constructor snapshots the vertices and hooks the editor's point monitor. Each sampled point
 * becomes an offset from the base point, which is applied to the snapshot and written into the
 * polyline before the builder redraws it. Dispose must be called afterwards to unhook the point
 * monitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
  internal class WeldAssemblyMoveJig : DrawJig, IDisposable
  {
    /// <summary>
    /// Vertex positions taken at construction. Each redraw offsets from these, so successive moves
    /// do not add up.
    /// </summary>
    private readonly List<Point3d> _points = new List<Point3d>();
    private readonly WeldAssemblyClass _spds;
    private readonly Editor _ed;
    private readonly double _cf;
    private readonly Point3d _basePoint;
    /// <summary>
    /// Last accepted cursor point, which the caller reads after the drag as the target. _pnt1 holds
    /// the same value for the change test.
    /// </summary>
    internal Point3d Pnt1;
    private Point3d _pnt1;
    private Polyline _pline;
    private Point3d _position;

    public WeldAssemblyMoveJig(Polyline pline, WeldAssemblyClass spds, double cf, Point3d basePoint)
    {
      _pline = pline;
      _basePoint = basePoint;
      _spds = spds;
      _cf = cf;

      for (int i = 0; i < _pline.NumberOfVertices; i++)
      {
        _points.Add(_pline.GetPoint3dAt(i));
      }

      _ed = Application.DocumentManager.MdiActiveDocument.Editor;
      _ed.PointMonitor += ed_PointMonitor;
    }

    public Editor Editor
    {
      get { return _ed; }
    }

    protected override SamplerStatus Sampler(JigPrompts prompts)
    {
      var jp1 = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint);
      jp1.UserInputControls = UserInputControls.GovernedByOrthoMode;

      var p1 = prompts.AcquirePoint(jp1);

      if (p1.Status == PromptStatus.OK)
      {
        // Returning NoChange for a point within EqualPoint of the last one avoids a redraw when
        // the cursor has not moved.
        if (_pnt1.DistanceTo(p1.Value) < Tolerance.Global.EqualPoint)
        {
          return SamplerStatus.NoChange;
        }

        _pnt1 = p1.Value;
        Pnt1 = p1.Value;
      }

      return SamplerStatus.OK;
    }

    protected override bool WorldDraw(WorldDraw draw)
    {
      if (draw.Geometry != null)
      {
        // The builder works on a copy because it writes circle data onto the entity it is given.
        var tempspds = new WeldAssemblyClass(_spds);
        using (var builder = new WeldAssemblyBuilder(tempspds, _cf))
        {
          // The polyline passed to the jig is moved in place. For example, base (0,0,0), Pnt1
          // (5,2,0) and a snapshot vertex (1,1,0) put that vertex at (6,3).
          Vector3d vd = _basePoint.GetVectorTo(Pnt1);
          for (int i = 0; i < _pline.NumberOfVertices; i++)
          {
            _pline.SetPointAt(i, SupportClass.Point3DTo2D(_points[i] + vd));
          }

          // Any DBText whose text is the literal "null" is left out of the preview. All other
          // entities are drawn.
          foreach (var ent in builder.GetEntities(_pline).Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
          {
            draw.Geometry.Draw(ent);
          }
        }
      }

      return true;
    }

    private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
    {
      _position = e.Context.ComputedPoint;
    }

    public void Dispose()
    {
      // Detaches the handler added in the constructor. Without this call, the editor keeps calling
      // ed_PointMonitor.
      _ed.PointMonitor -= ed_PointMonitor;
    }
  }
}
