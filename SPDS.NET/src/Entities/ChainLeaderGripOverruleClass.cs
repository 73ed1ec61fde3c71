/*
 * Supplies and handles the editing grips of a chain leader, a polyline whose xdata describes its
 * arrows and texts. GetGripPoints walks the same ordered entity list as the draw overrule,
 * skipping arrow and text slots by the same per-style counts. It places grips at the main line
 * ends, at the text line and at each extra arrow point. MoveGripPointsAt then moves polyline
 * vertices for the main-line grips, or rewrites an arrow point's stored distance along the
 * polyline and saves it back to xdata. Each grip carries a GripTypeEnum so the move handler can
 * tell them apart, and two grip classes draw their own square or rectangle markers.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
  public class ChainLeaderGripOverruleClass : GripOverrule
  {
    public static ChainLeaderGripOverruleClass Instance = new ChainLeaderGripOverruleClass();

    public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
    {
      Polyline _cl = (Polyline)entity;

      ChainLeaderClass _data = new ChainLeaderClass();

      if(_cl.NumberOfVertices > 0 && XDataClass.IsEntHasXData(_cl, XDataClass.XDataKeyChainLeader) &&
        (XDataClass.XDataRead(_cl, out _data)))
      {
        int _listNum = 0;

        List<Entity> _entities;
        _data.GetEntities(_cl, out _entities);
        // A temporary line from the polyline's first to its last vertex; its Angle, measured from
        // the X axis in the XY plane, orients the two main grips. For a polyline from (0,0) to
        // (10,10) that angle is π/4.
        Line _tmpLine = new Line(_cl.StartPoint, _cl.EndPoint);

        // line
        Polyline _line = (Polyline)_entities[_listNum];
        ChainLeaderMoveGripClass _startPoint = new ChainLeaderMoveGripClass(_line.StartPoint, _tmpLine.Angle, GripTypeEnum.MainStart);
        grips.Add(_startPoint);
        ChainLeaderMoveGripClass _endPoint = new ChainLeaderMoveGripClass(_line.EndPoint, _tmpLine.Angle, GripTypeEnum.MainEnd);
        grips.Add(_endPoint);

        // selection marker
        ChainLeaderSelectionGripClass _selectionGrip;

        // The selection marker sits 2 drawing units left of the main line start, at Z 0 whatever
        // the line's elevation.
        _selectionGrip = new ChainLeaderSelectionGripClass(new Point3d(_line.StartPoint.X - 2, _line.StartPoint.Y, 0), Math.PI, GripTypeEnum.MarkerSelection);

        grips.Add(_selectionGrip);

        // add
        ChainLeaderAddGripClass _addGrip;

        // The add grip is set 2 units beyond the main line end, on the left for Left orientation
        // and on the right otherwise.
        if (_data.Orientation == OrientationSideEnum.Left)
        {
          _addGrip = new ChainLeaderAddGripClass(new Point3d(_line.EndPoint.X - 2, _line.EndPoint.Y, 0), Math.PI, GripTypeEnum.Add);
        }
        else
        {
          _addGrip = new ChainLeaderAddGripClass(new Point3d(_line.EndPoint.X + 2, _line.EndPoint.Y, 0), Math.PI, GripTypeEnum.Add);
        }

        grips.Add(_addGrip);


        // Steps past the main line. The switch then skips the arrow slots with the same counts the
        // draw overrule uses: two for HalfArrow, Point and Arrow, one for the polyline-only
        // styles, none for None.
        _listNum++;

        switch (_data.ArrowType)
        {
          case ArrowEnum.HalfArrow:
            _listNum++;
            _listNum++;
            break;
          case ArrowEnum.Point:
            _listNum++;
            _listNum++;
            break;
          case ArrowEnum.Resection:
            _listNum++;
            break;
          case ArrowEnum.Angle:
            _listNum++;
            break;
          case ArrowEnum.Arrow:
            _listNum++;
            _listNum++;
            break;
          case ArrowEnum.OpenArrow:
            _listNum++;
            break;
          case ArrowEnum.CloseArrow:
            _listNum++;
            break;
          case ArrowEnum.None:
            break;
        }

        DBText _text = (DBText)_entities[_listNum];

        // Only the outside text's height is used, taken as the vertical size of its bounding box.
        Point3d _minPoint = _text.GeometricExtents.MinPoint;
        Point3d _maxPoint = _text.GeometricExtents.MaxPoint;

        // Two steps, past the outside text and then past the inside text, to land on the text
        // line.
        _listNum++;

        _listNum++;

        Polyline _line2 = (Polyline)_entities[_listNum];
        // The alignment grip is raised above the text line end by the outside text's height; with
        // extents from Y 10 to Y 12.5 it sits 2.5 units higher.
        ChainLeaderAlignmentGripClass _midPointAlignment1 = new ChainLeaderAlignmentGripClass(new Point3d(_line2.EndPoint.X, _line2.EndPoint.Y + (_maxPoint.Y - _minPoint.Y), 0), Math.PI, GripTypeEnum.Alignment);
        grips.Add(_midPointAlignment1);

        ChainLeaderMirrorGripClass _midPointMirror = new ChainLeaderMirrorGripClass(_line2.EndPoint, Math.PI, GripTypeEnum.Mirror);
        grips.Add(_midPointMirror);

        _listNum++;

        // More than six entries means further arrow points. Each one is a connector polyline
        // ending at the arrow point, and it gets a remove grip 2 units to its left and a MainMid
        // move grip on it. MoveGripPointsAt later matches that MainMid position exactly against
        // the stored arrow distances.
        if (_entities.Count > 6)
        {
          do
          {
            Polyline _line3 = (Polyline)_entities[_listNum];
            ChainLeaderRemoveGripClass _pointRemove = new ChainLeaderRemoveGripClass(new Point3d(_line3.EndPoint.X - 2, _line3.EndPoint.Y, 0), Math.PI, GripTypeEnum.Remove);
            grips.Add(_pointRemove);
            ChainLeaderMoveGripClass _pointMove = new ChainLeaderMoveGripClass(new Point3d(_line3.EndPoint.X, _line3.EndPoint.Y, 0), Math.PI, GripTypeEnum.MainMid);
            grips.Add(_pointMove);

            // Past the connector, then past its arrow parts, so the next pass starts on the
            // following connector.
            _listNum++;

            switch (_data.ArrowType)
            {
              case ArrowEnum.HalfArrow:
                _listNum++;
                _listNum++;
                break;
              case ArrowEnum.Point:
                _listNum++;
                _listNum++;
                break;
              case ArrowEnum.Resection:
                _listNum++;
                break;
              case ArrowEnum.Angle:
                _listNum++;
                break;
              case ArrowEnum.Arrow:
                _listNum++;
                _listNum++;
                break;
              case ArrowEnum.OpenArrow:
                _listNum++;
                break;
              case ArrowEnum.CloseArrow:
                _listNum++;
                break;
              case ArrowEnum.None:
                break;
            }

          } while (_listNum < _entities.Count - 1);
        }

        // Returns without adding the default grips, so only the grips built above are offered.
        return;
      }

      base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
    }

    public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
    { 
      // With no grips there is nothing to move.
      if (grips.Count == 0)
      {
        return;
      }

      Polyline _cl = (Polyline)_ent;
      ChainLeaderClass _data = new ChainLeaderClass();
      // Only the first grip's type decides whether these grips belong to this overrule; the loop
      // below then treats every grip as a ChainLeaderGripClass.
      ChainLeaderGripClass _firstGrip = grips[0] as ChainLeaderGripClass;

      if (_firstGrip != null)
      {
        // If the xdata can't be read, no grip moves and the base handler isn't called either.
        if (_cl.NumberOfVertices > 0 && 
          XDataClass.IsEntHasXData(_cl, XDataClass.XDataKeyChainLeader) &&
          (XDataClass.XDataRead(_cl, out _data)))
        {
          foreach (ChainLeaderGripClass _grip in grips)
          {
            // Grip types other than the three handled here (add, remove, mirror, alignment,
            // selection) change nothing in this method.
            switch (_grip.PointType)
            {
              // The start grip shifts both of the first two vertices by the same offset, so the
              // first segment moves as a whole.
              case GripTypeEnum.MainStart:
                _cl.SetPointAt(0, SupportClass.Point3dTo2d(_cl.GetPoint3dAt(0) + offset));
                _cl.SetPointAt(1, SupportClass.Point3dTo2d(_cl.GetPoint3dAt(1) + offset));
                break;
              // The end grip moves only the second vertex.
              case GripTypeEnum.MainEnd:
                _cl.SetPointAt(1, SupportClass.Point3dTo2d(_cl.GetPoint3dAt(1) + offset));
                break;
              case GripTypeEnum.MainMid:
                // ArrowPoints hold distances along the polyline, so each one is turned back into a
                // point and compared with the grip by exact X and Y equality. A match is expected
                // because GetGripPoints placed the MainMid grip on that same point.
                for (int i = 0; i < _data.ArrowPoints.Count; i++)
                {
                  Point3d _point = _cl.GetPointAtDist(_data.ArrowPoints[i]);

                  if (_point.X == _grip.GripPoint.X && _point.Y == _grip.GripPoint.Y)
                  {
                    // The dragged position is projected onto the polyline, extended as the true
                    // flag asks, and stored as a distance. Example: on a polyline from (0,0) to
                    // (100,0), an arrow at distance 40 dragged by (5,3) gives (45,3), which
                    // projects to (45,0), so 45 is stored.
                    Point3d _onCurvePnt = _cl.GetClosestPointTo(_point + offset, true);
                    double _distAtPoint = _cl.GetDistAtPoint(_onCurvePnt);
                    _data.ArrowPoints[i] = _distAtPoint;

                    // update xdata
                    XDataClass.XDataUpdate(ref _cl, _data);
                    // Only the first matching arrow point is moved.
                    break;
                  }
                }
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
  } // end ChainLeaderGripOverruleClass

  #region ChainLeaderGripClass
  /// <summary>
  /// Base grip holding its position and the GripTypeEnum that MoveGripPointsAt switches on.
  /// </summary>
  public class ChainLeaderGripClass : GripData
  {
    public ChainLeaderGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base()
    {
      GripPoint = _point;
      PointType = _type;
    }
    public GripTypeEnum PointType { get; set; }

    /// <summary>
    /// Returns the world XY system when the id is null or the entity isn't planar. A planar entity
    /// gives its plane's system, and a Wipeout gives one built on its orientation's Z axis; the
    /// Wipeout check wins when both apply.
    /// </summary>
    protected CoordinateSystem3d GetECS(ObjectId entityId)
    {
      CoordinateSystem3d _ocs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);

      if (!entityId.IsNull)
      {
        // OpenCloseTransaction opens the object read-only outside the document's transaction
        // stack; committing just closes it.
        using (OpenCloseTransaction _trans = new OpenCloseTransaction())
        {
          Entity _ent = (Entity)_trans.GetObject(entityId, OpenMode.ForRead, false);

          if (_ent != null)
          {
            if (_ent.IsPlanar)
            {
              Plane _p = _ent.GetPlane();
              Plane _normalPlane = new Plane(_p.PointOnPlane, _p.Normal);
              _ocs = _normalPlane.GetCoordinateSystem();
            }
            if (_ent is Wipeout)
            {
              CoordinateSystem3d _wpCS = (_ent as Wipeout).Orientation;
              Plane _p =
                new Plane(_wpCS.Origin, _wpCS.Zaxis.GetNormal());
              _ocs = _p.GetCoordinateSystem();
            }
          }
          _trans.Commit();
        }
      }
      return _ocs;
    }
  }
  #endregion

  #region ChainLeaderMoveGripClass
  public class ChainLeaderMoveGripClass : ChainLeaderGripClass
  {
    /// <summary>
    /// Rotation in radians passed to GripSquare: the main-line grips get the chord angle, and the
    /// MainMid grips get π.
    /// </summary>
    private double angle;

    public ChainLeaderMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
    {
      GripPoint = _point;
      PointType = _type;
      angle = _angle;
    }

    public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
    {
      Point3dCollection _pc = new Point3dCollection();
      // A filled square is drawn first and then outlined in BorderColor, so the fill uses whatever
      // color the traits hold on entry.
      _pc = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);
      _wd.SubEntityTraits.FillType = FillType.FillAlways;
      _wd.Geometry.Polygon(_pc);
      _wd.SubEntityTraits.FillType = FillType.FillNever;
      _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
      _wd.Geometry.Polygon(_pc);

      return true;
    }
  }
  #endregion


  #region ChainLeaderMoveMidGripClass
  /// <summary>
  /// Grip drawn as a rectangle turned across the host polyline's start-to-end chord.
  /// </summary>
  public class ChainLeaderMoveMidGripClass : ChainLeaderGripClass
  {
    public ChainLeaderMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
    {
      GripPoint = _point;
      PointType = _type;
    }

    public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
    {
      double _angle = 0;
      Database _db = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
      using (OpenCloseTransaction _trans = new OpenCloseTransaction())
      {
        Entity _ent = (Entity)_trans.GetObject(_entid, OpenMode.ForRead, false);
        Type _type2 = typeof(Polyline);

        // An exact type match, so an object of a class derived from Polyline keeps angle 0 and its
        // rectangle is rotated by π/2 only.
        if (Equals(_type2, _ent.GetType()))
        {
          Polyline _poly = (Polyline)_ent;
          Line _line = new Line(_poly.StartPoint, _poly.EndPoint);
          _angle = _line.Angle;
        }

        _trans.Commit();
      }

      Point3dCollection _pc = new Point3dCollection();
      // Adding π/2 turns the rectangle across the chord: a chord from (0,0) to (0,10) has angle
      // π/2, so the rectangle is rotated by π.
      _pc = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, _angle + Math.PI / 2);
      _wd.SubEntityTraits.FillType = FillType.FillAlways;
      _wd.Geometry.Polygon(_pc);
      _wd.SubEntityTraits.FillType = FillType.FillNever;
      _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
      _wd.Geometry.Polygon(_pc);

      return true;
    }
  }
  #endregion
}
