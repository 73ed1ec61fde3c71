/*
 * Grip editing for construction mark lines, which are polylines carrying construction-line XData.
 * GetGripPoints reads that XData and offers custom grips: an alignment grip near the start, a grip
 * at the label offset along the line, and grips on the start and end points. MoveGripPointsAt
 * moves vertices or the offset and writes the recalculated settings straight back into the XData.
 * Entities without the XData, and grips of other kinds, fall through to the base overrule. The
 * alignment grip opens a context menu, and its handlers later change the stored text alignment in
 * their own locked transaction.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.GraphicsInterface;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
  public class ConstructionMarkLineGripOverruleClass : GripOverrule
  {
    public static ConstructionMarkLineGripOverruleClass Instance = new ConstructionMarkLineGripOverruleClass();

    /// <summary>
    /// Custom grips are offered only when the polyline has construction-line XData that reads back;
    /// in every other case the default grips come from the base overrule.
    /// </summary>
    public override void GetGripPoints(Entity entity, GripDataCollection grips,
                                        double curViewUnitSize, int gripSize,
                                        Vector3d curViewDir, GetGripPointsFlags bitFlags)
    {
      var pline = (Polyline)entity;
      var cml = new ConstructionMarkLineClass();
      if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyConstrLine)
        && XDataClass.XDataRead(pline, out cml))
      {
        var i = 0;

        List<Entity> ents;
        cml.GetEntities(pline, out ents);
        double w = 0, h;
        var text = (DBText)ents[i];
        text.Rotation = 0;
        var maxPoint = text.GeometricExtents.MaxPoint;
        var minPoint = text.GeometricExtents.MinPoint;
        w = Math.Abs(maxPoint.X - minPoint.X);
        h = Math.Abs(maxPoint.Y - minPoint.Y);

        i++;

        var line = new Line(pline.StartPoint, pline.EndPoint);
        var gripPoint = new Point3d();
        // The alignment grip is offset from the start point by Point3dIncrease(0, 5, 0) and then
        // turned about the start point by the line's angle, so it keeps its place relative to the
        // line however the line is rotated.
        gripPoint = pline.StartPoint.Point3dIncrease(0, 5, 0);
        gripPoint = gripPoint.TransformBy(Matrix3d.Rotation(line.Angle, Vector3d.ZAxis, pline.StartPoint));

        // Grips are added as alignment, offset, start, end; MoveGripPointsAt tells them apart by
        // PointType, not by position.
        var gripDataPosAlign = new CLineGripClassAlignmentGripClass(gripPoint, Math.PI, GripTypeEnum.Alignment);
        grips.Add(gripDataPosAlign);

        // StartOffset is a percentage of the polyline length, measured from the start along the
        // start-to-end direction: on a 200-unit line an offset of 25 puts this grip 50 units from
        // the start.
        var gripDataPosOffset = new CLineMoveGripClass(pline.StartPoint + pline.StartPoint.GetVectorTo(pline.EndPoint).GetNormal() * pline.Length * cml.StartOffset / 100, GripTypeEnum.OffsetStart);
        grips.Add(gripDataPosOffset);

        i++;
        var gripDataStart = new CLineMoveGripClass(pline.StartPoint, GripTypeEnum.MainStart);
        grips.Add(gripDataStart);
        var gripDataEnd = new CLineMoveGripClass(pline.EndPoint, GripTypeEnum.MainEnd);
        grips.Add(gripDataEnd);

        return;
      }
      base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
    }

    /// <summary>
    /// Only the first grip's type is checked; when it is a CLineGripClass, every grip in the
    /// collection is cast to that type and handled by its PointType, with each change written back
    /// to the XData at once.
    /// </summary>
    public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
    {
      // An empty collection is ignored, which also keeps grips[0] below in range.
      if (grips.Count == 0) return;

      var pline = (Polyline)_ent;
      var cml = new ConstructionMarkLineClass();
      if (grips[0] as CLineGripClass != null)
      {
        if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyConstrLine))
        {
          if (XDataClass.XDataRead(pline, out cml))
          {
            foreach (var _gd in grips)
            {
              var gd = (CLineGripClass)_gd;
              switch (gd.PointType)
              {
                case GripTypeEnum.MainStart:
                  {
                    // The segment is captured before and after the move so the label point can
                    // follow the change in line length.
                    var l1 = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
                    // Polyline vertices are 2D, so the grip's original point plus the drag offset
                    // is converted before it replaces vertex 0.
                    pline.SetPointAt(0, (gd.GripPoint + offset).Point3dTo2d());
                    var l2 = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
                    // The label keeps its distance from vertex 1, so it turns with the line about
                    // that vertex. A 2000-unit line shortened to 1500 turns an offset of 25 (1500
                    // units from vertex 1) into 0.
                    cml.StartOffset = 100 - l1.Length * (100 - cml.StartOffset) / l2.Length;

                    // The recalculated offset is stored in the XData because GetGripPoints reads
                    // StartOffset from there the next time grips are built.
                    XDataClass.XDataUpdate(ref pline, cml);
                    break;
                  }

                case GripTypeEnum.MainEnd:
                  {
                    // Moving the end carries the label with it: the label keeps its distance from
                    // the new end point and turns with the line about it.
                    var l1 = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
                    pline.SetPointAt(1, (gd.GripPoint + offset).Point3dTo2d());
                    var l2 = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
                    // Example: a 2000-unit line with offset 25 has its label 1500 units from the
                    // end; stretched to 2500, this gives 100 - 2000 * 75 / 2500 = 40, which is
                    // again 1500 units from the end.
                    cml.StartOffset = 100 - l1.Length * (100 - cml.StartOffset) / l2.Length;

                    XDataClass.XDataUpdate(ref pline, cml);
                    break;
                  }

                case GripTypeEnum.OffsetStart:
                  {
                    // The dragged point is projected onto the polyline with extension allowed, so
                    // a drag beyond either end still lands on the line's extension.
                    var pt = pline.GetClosestPointTo(gd.GripPoint + offset, true);
                    // The projection along the start-to-end direction as a percentage of the
                    // length: on a 200-unit line a point 50 units from the start gives 25, a point
                    // behind the start gives a negative value, and one past the end gives more
                    // than 100.
                    cml.StartOffset = pline.StartPoint.GetVectorTo(pt).DotProduct(pline.StartPoint.GetVectorTo(pline.EndPoint).GetNormal()) / pline.Length * 100;
                    XDataClass.XDataUpdate(ref pline, cml);
                    break;
                  }
              }

            }
          }
        }
        // Once the first grip is a custom one, the method returns here even if the XData could not
        // be read, so the base overrule handles only other grip kinds.
        return;

      }
      base.MoveGripPointsAt(_ent, grips, offset, bitFlags);


    }
  }

  /// <summary>
  /// Base grip for construction mark lines; it keeps the grip position and the PointType that
  /// MoveGripPointsAt switches on.
  /// </summary>
  public class CLineGripClass : GripData
  {
    public CLineGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
    {
      base.GripPoint = _point;
      PointType = _type;
    }
    public GripTypeEnum PointType { get; set; }
    /// <summary>
    /// Starts from the world XY system at the origin. A planar entity replaces it with a system on
    /// its plane, and a Wipeout, checked afterwards, replaces that with one built from its
    /// orientation origin and normal. A null id keeps the world default.
    /// </summary>
    protected CoordinateSystem3d GetECS(ObjectId entityId)
    {
      var ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
      if (!entityId.IsNull)
      {
        using (var tr = new OpenCloseTransaction())
        {
          var entity = (Entity)tr.GetObject(entityId, OpenMode.ForRead, false);
          if (entity != null)
          {
            //Extrusion under planar entity
            if (entity.IsPlanar)
            {
              var plane1 = entity.GetPlane();
              var plane = new Plane(plane1.PointOnPlane, plane1.Normal);
              ecs = plane.GetCoordinateSystem();
            }
            //Extrusion under wipeout
            if (entity is Wipeout)
            {
              var ent = entity as Wipeout;
              var coord = ent.Orientation;
              var plane = new Plane(coord.Origin, coord.Zaxis.GetNormal());
              ecs = plane.GetCoordinateSystem();
            }
          }
          tr.Commit();
        }
      }

      return ecs;
    }
  }

  public class CLineMoveGripClass : CLineGripClass
  {
    public CLineMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
      : base(_point, _type)
    {
      base.GripPoint = _point;
      PointType = _type;
    }

    /// <summary>
    /// The entity is read in a short transaction only to get its start-to-end angle; only an entity
    /// whose type is exactly Polyline supplies it, and anything else leaves the square at angle 0.
    /// </summary>
    public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
    {
      double angle = 0;

      var docd = Application.DocumentManager;
      var doc = docd.MdiActiveDocument;
      var db = doc.Database;
      using (var tr = new OpenCloseTransaction())
      {
        var ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead, false);
        if(ent.GetType() == typeof(Polyline))
        {
          var pline = (Polyline)ent;
          var line = new Line(pline.StartPoint, pline.EndPoint);
          angle = line.Angle;
        }
        tr.Commit();
      }

      var vertices = new Point3dCollection();
      vertices = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
      var g = _wd.Geometry;
      var subet = _wd.SubEntityTraits;
      // The square is drawn twice, first filled with the current traits and then as an outline;
      // the border colour is set only after the fill, so just the outline takes it.
      subet.FillType = FillType.FillAlways;
      g.Polygon(vertices);
      subet.FillType = FillType.FillNever;
      subet.TrueColor = ConstantClass.BorderColor;
      g.Polygon(vertices);

      return true;
    }
  }
  /// <summary>
  /// Grip that pops up a left, centre or right alignment menu. The polyline it acted on is kept in
  /// a field because the menu handlers run after OnHotGrip has returned.
  /// </summary>
  public class CLineGripClassAlignmentGripClass : CLineGripClass
  {
    private double angle;
    private Autodesk.AutoCAD.DatabaseServices.Polyline pline;

    public CLineGripClassAlignmentGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
      : base(_point, _type)
    {
      base.GripPoint = _point;
      PointType = _type;
      angle = _angle;
    }

    /// <summary>
    /// The entity is opened for write in a transaction committed straight away; only the reference
    /// is kept, and each click handler reopens the polyline by its ObjectId.
    /// </summary>
    public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
    {
      var language = new Language.LanguageClass();
      Entity ent;
      var docd = Application.DocumentManager;
      var doc = docd.MdiActiveDocument;
      var db = doc.Database;
      using (var tr = new OpenCloseTransaction())
      {
        ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite, false);
        tr.Commit();
      }

      if (ent is Polyline)
      {
        pline = (Polyline)ent;
        var cml = new ConstructionMarkLineClass();
        // The menu appears only when the XData reads back, and the item matching the stored
        // alignment is checked.
        if (XDataClass.XDataRead(pline, out cml))
        {
          var CM_menualign = new System.Windows.Forms.ContextMenuStrip();
          var CM_menualignleft = new System.Windows.Forms.ToolStripMenuItem();
          {
            CM_menualignleft.Text = language.PosLeader.AlignLeft;
            if (cml.TextAlignment == AlignmentSideEnum.Left)
            {
              CM_menualignleft.Checked = true;
            }
            CM_menualignleft.Click += new EventHandler(item_alignleft_click);
            CM_menualign.Items.Add(CM_menualignleft);
          }
          var CM_menualigncenter = new System.Windows.Forms.ToolStripMenuItem();
          {
            CM_menualigncenter.Text = language.PosLeader.AlignCenter;
            if (cml.TextAlignment == AlignmentSideEnum.Center)
            {
              CM_menualigncenter.Checked = true;
            }
            CM_menualigncenter.Click += new EventHandler(item_aligncenter_click);
            CM_menualign.Items.Add(CM_menualigncenter);
          }
          var CM_menualignright = new System.Windows.Forms.ToolStripMenuItem();
          {
            CM_menualignright.Text = language.PosLeader.AlignRight;
            if (cml.TextAlignment == AlignmentSideEnum.Rigth)
            {
              CM_menualignright.Checked = true;
            }
            CM_menualignright.Click += new EventHandler(item_alignright_click);
            CM_menualign.Items.Add(CM_menualignright);
          }
          var _doc = Application.DocumentManager.MdiActiveDocument;
          // The grip point is converted to screen coordinates for the current viewport named by
          // CVPORT, then shifted by the document window's location so the menu opens near the
          // grip.
          var point = _doc.Editor.PointToScreen(GripPoint, Convert.ToInt16(Application.GetSystemVariable("CVPORT")));
          point.Offset(_doc.Window.DeviceIndependentLocation.X + 15, _doc.Window.DeviceIndependentLocation.Y + 38);
          CM_menualign.Show(Convert.ToInt32(point.X), Convert.ToInt32(point.Y));
          var xcoord = Convert.ToInt32(point.X);
          var ycoord = Convert.ToInt32(point.Y);
          CM_menualign.Show(new System.Drawing.Point(xcoord, ycoord));
        }
      }
      // ContextMenuStrip.Show does not block, so the grip goes back to warm at once and any chosen
      // alignment is applied later by a click handler.
      return ReturnValue.GripHotToWarm;
    }

    /// <summary>
    /// GripAlignment supplies three shapes, an arrow and two orientation marks; each is drawn
    /// filled and then outlined in the border colour.
    /// </summary>
    public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
    {
      var ocmarrowpoint = new Point3dCollection();
      var ocmarorient1 = new Point3dCollection();
      var ocmarorient2 = new Point3dCollection();
      GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out ocmarrowpoint, out ocmarorient1, out ocmarorient2);
      var g = _wd.Geometry;
      var sub = _wd.SubEntityTraits;

      sub.FillType = FillType.FillAlways;
      g.Polygon(ocmarrowpoint);
      g.Polygon(ocmarorient1);
      g.Polygon(ocmarorient2);
      sub.FillType = FillType.FillNever;
      sub.TrueColor = ConstantClass.BorderColor;
      g.Polygon(ocmarrowpoint);
      g.Polygon(ocmarorient1);
      g.Polygon(ocmarorient2);

      return true;
    }
    /// <summary>
    /// Runs from a Windows Forms click outside any command, so the document is locked before
    /// writing. The polyline is reopened by its saved id; alignment changes only when the
    /// construction-line XData is present and reads back, and the transaction commits either way.
    /// </summary>
    private void item_alignleft_click(object sender, EventArgs e)
    {
      var cml = new ConstructionMarkLineClass();
      var docd = Application.DocumentManager;
      var doc = docd.MdiActiveDocument;
      var db = doc.Database;
      var ed = doc.Editor;
      using (doc.LockDocument())
      {
        using (var tr = new OpenCloseTransaction())
        {
          var pline1 = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite, false);
          if (XDataClass.IsEntHasXData(pline1, XDataClass.XDataKeyConstrLine)
            && XDataClass.XDataRead(pline1, out cml))
          {
            cml.TextAlignment = AlignmentSideEnum.Left;
            XDataClass.XDataUpdate(ref pline1, cml);
          }
          tr.Commit();
        }
      }
    }

    /// <summary>
    /// Same lock, reopen and XData check as the left handler, storing Center.
    /// </summary>
    private void item_aligncenter_click(object sender, EventArgs e)
    {
      var cml = new ConstructionMarkLineClass();
      var docd = Application.DocumentManager;
      var doc = docd.MdiActiveDocument;
      var db = doc.Database;
      var ed = doc.Editor;
      using (doc.LockDocument())
      {
        using (var tr = new OpenCloseTransaction())
        {
          var pline1 = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite, false);
          if (XDataClass.IsEntHasXData(pline1, XDataClass.XDataKeyConstrLine)
            && XDataClass.XDataRead(pline1, out cml))
          {
            cml.TextAlignment = AlignmentSideEnum.Center;
            XDataClass.XDataUpdate(ref pline1, cml);
          }
          tr.Commit();
        }
      }
    }

    /// <summary>
    /// Same steps again, storing the Rigth alignment value.
    /// </summary>
    private void item_alignright_click(object sender, EventArgs e)
    {
      var cml = new ConstructionMarkLineClass();
      var doc = Application.DocumentManager.MdiActiveDocument;
      var db = doc.Database;
      var ed = doc.Editor;
      using (doc.LockDocument())
      {
        using (var tr = new OpenCloseTransaction())
        {
          var pline1 = (Polyline)tr.GetObject(pline.ObjectId, OpenMode.ForWrite, false);
          if (XDataClass.IsEntHasXData(pline1, XDataClass.XDataKeyConstrLine)
            && XDataClass.XDataRead(pline1, out cml))
          {
            cml.TextAlignment = AlignmentSideEnum.Rigth;
            XDataClass.XDataUpdate(ref pline1, cml);
          }
          tr.Commit();
        }
      }
    }
  }
}
