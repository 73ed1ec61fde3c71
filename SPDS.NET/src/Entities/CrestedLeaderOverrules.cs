/*
 * Customizes how a leader stored as a polyline with extended data is drawn, exploded and edited by
 * grips. Each overrule reads a CrestedLeaderClass from the polyline's xdata and asks it for a flat
 * list of sub-entities in a fixed order: the main polyline, the main arrow's parts, two texts, the
 * shelf polyline, and then, for each extra branch, a polyline followed by its arrow parts. The
 * number of arrow parts depends on ArrowType: two for HalfArrow, Point and Arrow, one for
 * Resection, Angle, OpenArrow and CloseArrow, and none for None. Drawing, exploding and grip
 * placement all walk the list using these same counts. Each grip carries a GripTypeEnum that tells
 * MoveGripPointsAt whether to shift polyline vertices or to rewrite a branch offset in the xdata.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс переопределения отрисовки выносной линии
    /// </summary>
    public class CrestedLeaderDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// A single shared instance is created when the type is first used, and its constructor
        /// applies the xdata filter.
        /// </summary>
        public static CrestedLeaderDrawOverruleClass Instance = new CrestedLeaderDrawOverruleClass();

        /// <summary>
        /// Конструктор класса
        /// </summary>
        public CrestedLeaderDrawOverruleClass()
        {
            // Limits the overrule to objects that carry xdata registered under
            // ConstantClass.RegAppName, so other objects are drawn without reaching WorldDraw
            // here.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        /// <summary>
        /// Метод перерисовки
        /// </summary>
        /// <param name="_d"></param>
        /// <param name="_wd"></param>
        /// <returns></returns>
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            // проверка, что это полилиния
            if (_d is Polyline)
            {
                // Draws the leader as its sub-entities instead of calling base.WorldDraw, so the
                // polyline itself appears only through entry 0 of the list; other drawables, and
                // polylines whose leader xdata is missing or unreadable, fall through to
                // base.WorldDraw at the end.
                Polyline _pline = (Polyline)_d;

                // проверка, что это линия-выноска.
                if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyCrestedLeader))
                {
                    // прочитать расширенные данные
                    CrestedLeaderClass _leader = new CrestedLeaderClass();
                    // XDataRead fills _leader; when it returns false, nothing is drawn here and
                    // the base drawing is used.
                    if (XDataClass.XDataRead(_pline, out _leader))
                    {
                        // _j is a cursor into the sub-entity list and advances by one per piece,
                        // so the list from GetEntities must follow the order read below exactly,
                        // or a cast throws InvalidCastException or the index runs past the end.
                        int _j = 0;
                        // получить коллекцию субобъектов для перерисовки
                        List<Entity> _entityCollection;
                        _leader.GetEntities(_pline, out _entityCollection);

                        // The current trait color is saved so it can be restored at the end; in
                        // between, every piece is drawn in the polyline's own color, so all parts
                        // follow the color set on the leader.
                        EntityColor _firstColor = _wd.SubEntityTraits.TrueColor;
                        _wd.SubEntityTraits.TrueColor = _pline.EntityColor;

                        // Entry 0 is the main leader polyline.
                        Polyline _mainPline = (Polyline)_entityCollection[_j];
                        _mainPline.WorldDraw(_wd);
                        _j++;

                        // Consumes the main arrow's entries: a border and a hatch fill (two
                        // entries) for HalfArrow, Point and Arrow; a single border for Resection,
                        // Angle, OpenArrow and CloseArrow; nothing for None. GetGripPoints skips
                        // the same counts.
                        switch (_leader.ArrowType) // определить состав выноски
                        {
                            case ArrowEnum.HalfArrow:
                                Polyline _halfBorder = new Polyline();
                                _halfBorder = (Polyline)_entityCollection[_j];
                                _halfBorder.WorldDraw(_wd);
                                _j++;
                                Hatch _halfFill = new Hatch();
                                _halfFill = (Hatch)_entityCollection[_j];
                                _halfFill.WorldDraw(_wd);
                                _j++;
                                break;
                            case ArrowEnum.Point:
                                Polyline _pointBorder = new Polyline();
                                _pointBorder = (Polyline)_entityCollection[_j];
                                _pointBorder.WorldDraw(_wd);
                                _j++;
                                Hatch _pointFill = new Hatch();
                                _pointFill = (Hatch)_entityCollection[_j];
                                _pointFill.WorldDraw(_wd);
                                _j++;
                                break;
                            case ArrowEnum.Resection:
                                Polyline _resectionBorder = new Polyline();
                                _resectionBorder = (Polyline)_entityCollection[_j];
                                _resectionBorder.WorldDraw(_wd);
                                _j++;
                                break;
                            case ArrowEnum.Angle:
                                Polyline _angleBorder = new Polyline();
                                _angleBorder = (Polyline)_entityCollection[_j];
                                _angleBorder.WorldDraw(_wd);
                                _j++;
                                break;
                            case ArrowEnum.Arrow:
                             Polyline _arrowBorder = new Polyline();
                             _arrowBorder = (Polyline)_entityCollection[_j];
                                _arrowBorder.WorldDraw(_wd);
                                _j++;
                             Hatch _arrowFill = new Hatch();
                             _arrowFill = (Hatch)_entityCollection[_j];
                                _arrowFill.WorldDraw(_wd);
                                _j++;
                             break;
                            case ArrowEnum.OpenArrow:
                             Polyline _openArrowBorder = new Polyline();
                             _openArrowBorder = (Polyline)_entityCollection[_j];
                             _openArrowBorder.WorldDraw(_wd);
                                _j++;
                             break;
                            case ArrowEnum.CloseArrow:
                             Polyline _closeArrowBorder = new Polyline();
                             _closeArrowBorder = (Polyline)_entityCollection[_j];
                                _closeArrowBorder.WorldDraw(_wd);
                                _j++;
                             break;
                            case ArrowEnum.None:
                                 break;
                        }

                        // Two texts follow the arrow; a text whose string is the literal "null"
                        // counts as an empty label and is not drawn, but _j still moves past it so
                        // the layout stays aligned.
                        DBText _dbFirstText = (DBText)_entityCollection[_j];
                        if(_dbFirstText.TextString != "null")
                        {
                            _dbFirstText.WorldDraw(_wd);
                        }
                        _j++;

                        DBText _secondText = (DBText)_entityCollection[_j];
                        if (_secondText.TextString != "null")
                        {
                            _secondText.WorldDraw(_wd);
                        }
                        _j++;

                        // The shelf comes after the texts. Example with ArrowType Arrow: 0 main, 1
                        // border, 2 fill, 3 and 4 texts, 5 shelf, so branches start at 6.
                        Polyline _shelf = (Polyline)_entityCollection[_j];
                        _shelf.WorldDraw(_wd);
                        _j++;

                        // Any elements left after the shelf are extra branches, each a polyline
                        // followed by its arrow parts.
                        if (_j < _entityCollection.Count)
                        {
                            // Each pass draws one branch polyline and then the same arrow pieces
                            // as the main arrow, so Arrow with two branches gives 6 + 2 × 3 = 12
                            // entries; every pass advances _j by at least one, so the loop ends.
                            do
                            {
                                Polyline _vertPline = (Polyline)_entityCollection[_j];
                                _vertPline.WorldDraw(_wd);
                                _j++;

                                switch (_leader.ArrowType) // определить состав выносных
                                {
                                    case ArrowEnum.HalfArrow:
                                        Polyline _halfBorder = new Polyline();
                                        _halfBorder = (Polyline)_entityCollection[_j];
                                        _halfBorder.WorldDraw(_wd);
                                        _j++;
                                        Hatch _halfFill = new Hatch();
                                        _halfFill = (Hatch)_entityCollection[_j];
                                        _halfFill.WorldDraw(_wd);
                                        _j++;
                                        break;
                                    case ArrowEnum.Point:
                                        Polyline _pointBorder = new Polyline();
                                        _pointBorder = (Polyline)_entityCollection[_j];
                                        _pointBorder.WorldDraw(_wd);
                                        _j++;
                                        Hatch _pointFill = new Hatch();
                                        _pointFill = (Hatch)_entityCollection[_j];
                                        _pointFill.WorldDraw(_wd);
                                        _j++;
                                        break;
                                    case ArrowEnum.Resection:
                                        Polyline _resectionBorder = new Polyline();
                                        _resectionBorder = (Polyline)_entityCollection[_j];
                                        _resectionBorder.WorldDraw(_wd);
                                        _j++;
                                        break;
                                    case ArrowEnum.Angle:
                                        Polyline _angleBorder = new Polyline();
                                        _angleBorder = (Polyline)_entityCollection[_j];
                                        _angleBorder.WorldDraw(_wd);
                                        _j++;
                                        break;
                                    case ArrowEnum.Arrow:
                                        Polyline _arrowBorder = new Polyline();
                                        _arrowBorder = (Polyline)_entityCollection[_j];
                                        _arrowBorder.WorldDraw(_wd);
                                        _j++;
                                        Hatch _arrowFill = new Hatch();
                                        _arrowFill = (Hatch)_entityCollection[_j];
                                        _arrowFill.WorldDraw(_wd);
                                        _j++;
                                        break;
                                    case ArrowEnum.OpenArrow:
                                        Polyline _openArrowBorder = new Polyline();
                                        _openArrowBorder = (Polyline)_entityCollection[_j];
                                        _openArrowBorder.WorldDraw(_wd);
                                        _j++;
                                        break;
                                    case ArrowEnum.CloseArrow:
                                        Polyline _closeArrowBorder = new Polyline();
                                        _closeArrowBorder = (Polyline)_entityCollection[_j];
                                        _closeArrowBorder.WorldDraw(_wd);
                                        _j++;
                                        break;
                                    case ArrowEnum.None:
                                        break;
                                }
                            }
                            while (_j < _entityCollection.Count);
                        }
                        // Restores the saved color so that later drawing through the same traits
                        // is not tinted with the leader's color.
                        _wd.SubEntityTraits.TrueColor = _firstColor;
                        return true;
                    }
                }
            }
            // Non-polylines, polylines without leader xdata, and polylines whose xdata cannot be
            // read are drawn normally.
            return base.WorldDraw(_d, _wd);
        }

    }

    /// <summary>
    /// Класс переопределения трансформации выносной линии
    /// </summary>
    public class CrestedLeaderTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// A single shared instance of the transform overrule.
        /// </summary>
        public static CrestedLeaderTransformOverruleClass Instance = new CrestedLeaderTransformOverruleClass();

        /// <summary>
        /// Перезапись метода Explode
        /// </summary>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            // The active document is used only to read the name of the running command, which is
            // compared by exact, case-sensitive string equality.
            Document _doc = Application.DocumentManager.MdiActiveDocument;

            // Parts are produced only under the EXPLODE command; any other caller gets the base
            // explode.
            if (_doc.CommandInProgress == "EXPLODE")
            {
                if (_ent is Polyline) // проверка, что это полилиния
                {
                    Polyline _pline = (Polyline)_ent;
                    CrestedLeaderClass _leader = new CrestedLeaderClass();
                    // Both checks must pass; otherwise control falls through to base.Explode.
                    if (XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyCrestedLeader)
                        && XDataClass.XDataRead(_pline, out _leader))
                    {
                        List<Entity> _entityCollection;
                        // Uses the same ordered list as WorldDraw, but order does not matter here
                        // because every element is handled the same way.
                        _leader.GetEntities(_pline, out _entityCollection);
                        foreach (Entity _element in _entityCollection)
                        {
                            // Each part takes the leader's Color and Layer, so the exploded pieces
                            // keep the leader's appearance.
                            _element.Color = _ent.Color;
                            _element.Layer = _ent.Layer;
                            // Texts holding "null" are dropped, so an unlabeled leader leaves no
                            // placeholder text behind; every other part is added to the result.
                            if (_element is DBText)
                            {
                                DBText _dbText = (DBText)_element;
                                if (_dbText.TextString != "null")
                                {
                                    _ents.Add(_element);
                                }
                            }
                            else
                            {
                                _ents.Add(_element);
                            }
                        }
                        // Returning here skips base.Explode, so the polyline is not also broken
                        // into its own segments.
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }

    /// <summary>
    /// Класс Grip-ов для объекта "Линии-выноски"
    /// </summary>
    public class CrestedLeaderGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// A single shared instance of the grip overrule.
        /// </summary>
        public static CrestedLeaderGripOverruleClass Instance = new CrestedLeaderGripOverruleClass();
        /// <summary>
        /// Builds the grips in a fixed order: MainStart and MainEnd at the main polyline's ends,
        /// then MarkerSelection and Add, then Alignment and Mirror at the shelf, and finally a
        /// Remove and a MainMid grip for each branch. Entities with no vertices or without readable
        /// leader xdata get the base grips.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline _pline = (Polyline)entity; // приведение к типу полилиния

            CrestedLeaderClass _leader = new CrestedLeaderClass();
            if (_pline.NumberOfVertices > 0
                && XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyCrestedLeader)
                && XDataClass.XDataRead(_pline, out _leader))
            {
                int _j = 0;
                List<Entity> _entityCollection;
                // Uses the same sub-entity layout as WorldDraw, but here the list is walked only
                // to find positions, so arrow entries are skipped by count rather than read.
                _leader.GetEntities(_pline, out _entityCollection);

                Line _line = new Line(_pline.StartPoint, _pline.EndPoint);

                // First grip
                _pline = (Polyline)_entityCollection[_j];
                // Positions come from the first sub-entity, the main polyline built by
                // GetEntities, rather than from the entity's own vertices; MainStart and MainEnd
                // use angle 0, which the grip class passes on to GripSquare.
                CrestedLeaderMoveGripClass _firstGrip = new CrestedLeaderMoveGripClass(_pline.StartPoint, 
                    0, GripTypeEnum.MainStart);
                grips.Add(_firstGrip);

                // Second grip
                CrestedLeaderMoveGripClass _secondGrip = new CrestedLeaderMoveGripClass(_pline.EndPoint, 
                    0, GripTypeEnum.MainEnd);
                grips.Add(_secondGrip);

                // The selection grip sits 2 drawing units left of the main start at Z = 0,
                // whatever the elevation; a start of (100, 50) puts it at (98, 50, 0).
                CrestedLeaderSelectionGripClass _selectionGrip= new CrestedLeaderSelectionGripClass(
                    new Point3d(_pline.StartPoint.X - 2, _pline.StartPoint.Y, 0), 
                    System.Math.PI, GripTypeEnum.MarkerSelection);
                grips.Add(_selectionGrip);

                CrestedLeaderAddGripClass _thirdGrip;
                // The add grip sits 2 units past the main end, to the left for Left and to the
                // right for any other orientation; an end of (130, 70) gives (128, 70, 0) or (132,
                // 70, 0).
                if (_leader.Orientation == OrientationSideEnum.Left)
                {
                    _thirdGrip = new CrestedLeaderAddGripClass(new Point3d(_pline.EndPoint.X - 2, 
                        _pline.EndPoint.Y, 0), System.Math.PI, GripTypeEnum.Add);
                }
                else
                {
                    _thirdGrip = new CrestedLeaderAddGripClass(new Point3d(_pline.EndPoint.X + 2, 
                        _pline.EndPoint.Y, 0), System.Math.PI, GripTypeEnum.Add);
                }
                grips.Add(_thirdGrip);

                // Steps past entry 0 and then past the main arrow's entries with the same counts
                // as WorldDraw, which leaves _j on the first text.
                _j++; // определить состав выноски
                switch (_leader.ArrowType)
                {
                    case ArrowEnum.HalfArrow:
                        _j++; _j++;
                        break;
                    case ArrowEnum.Point:
                        _j++; _j++;
                        break;
                    case ArrowEnum.Resection:
                        _j++;
                        break;
                    case ArrowEnum.Angle:
                        _j++; 
                        break;
                    case ArrowEnum.Arrow:
                        _j++; _j++;
                        break;
                    case ArrowEnum.OpenArrow:
                        _j++; 
                        break;
                    case ArrowEnum.CloseArrow:
                        _j++;
                        break;
                    case ArrowEnum.None:
                        break;
                }

                // Only the first text's extents are read; its height (MaxPoint.Y minus MinPoint.Y)
                // sets how far above the shelf end the alignment grip is placed.
                DBText _dbText = (DBText)_entityCollection[_j];
                Point3d _minFirstPoint = _dbText.GeometricExtents.MinPoint;
                Point3d _maxFirstPoint = _dbText.GeometricExtents.MaxPoint;
                // Skips both texts, which lands _j on the shelf polyline.
                _j++; _j++;

                _pline = (Polyline)_entityCollection[_j];
                // Example: a first text spanning Y 10 to 12.5 and a shelf ending at (150, 70) give
                // an alignment grip at (150, 72.5, 0), while the mirror grip sits on the shelf end
                // itself.
                CrestedLeaderAlignmentGripClass _addGrip = new CrestedLeaderAlignmentGripClass(
                    new Point3d(_pline.EndPoint.X, _pline.EndPoint.Y + 
                    (_maxFirstPoint.Y - _minFirstPoint.Y), 0),
                    System.Math.PI, GripTypeEnum.Alignment);
                grips.Add(_addGrip);

                CrestedLeaderMirrorGripClass _mirrorGrip = new CrestedLeaderMirrorGripClass(_pline.EndPoint, 
                    System.Math.PI, GripTypeEnum.Mirror);
                grips.Add(_mirrorGrip);


                // Steps past the shelf; any remaining entries are branches laid out as in
                // WorldDraw.
                _j++; // проверить на наличие дополнительных выносных
                if (_j < _entityCollection.Count)
                {
                    do
                    {
                        _pline = (Polyline)_entityCollection[_j];

                        // A branch's remove grip sits 2 units left of the branch polyline's start.
                        CrestedLeaderRemoveGripClass _fourthGrip = new CrestedLeaderRemoveGripClass(
                            new Point3d(_pline.StartPoint.X - 2, _pline.StartPoint.Y, 0), System.Math.PI, 
                            GripTypeEnum.Remove);
                        grips.Add(_fourthGrip);

                        // The MainMid grip point must equal start + stored ArrowPoints offset exactly,
                        // since MoveGripPointsAt finds the branch by comparing X and Y.
                        CrestedLeaderMoveGripClass _elementGrip = new CrestedLeaderMoveGripClass(
                           new Point3d(_pline.StartPoint.X, _pline.StartPoint.Y, 0), System.Math.PI, 
                            GripTypeEnum.MainMid);
                        grips.Add(_elementGrip);

                        // Skips the branch polyline and its arrow entries so that the next pass
                        // starts on the next branch polyline.
                        _j++;
                        switch (_leader.ArrowType)
                        {
                            case ArrowEnum.HalfArrow:
                                _j++; _j++;
                                break;
                            case ArrowEnum.Point:
                                _j++; _j++;
                                break;
                            case ArrowEnum.Resection:
                                _j++;
                                break;
                            case ArrowEnum.Angle:
                                _j++;
                                break;
                            case ArrowEnum.Arrow:
                                _j++; _j++;
                                break;
                            case ArrowEnum.OpenArrow:
                                _j++;
                                break;
                            case ArrowEnum.CloseArrow:
                                _j++;
                                break;
                            case ArrowEnum.None:
                                break;
                        }

                    } 
                    while (_j < _entityCollection.Count);
                }
            }
            else
            {
                // Entities without leader data, or with no vertices, get the standard polyline
                // grips.
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }

        /// <summary>
        /// Applies the drag offset according to each grip's type. This runs only when the first
        /// grip belongs to the CrestedLeaderGripClass family; if it does but the xdata cannot be
        /// read, nothing changes and base is not called.
        /// </summary>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
                return;

            Polyline _pline = (Polyline)_ent; // приведение к типу полилиния
            CrestedLeaderClass _leader = new CrestedLeaderClass();

            CrestedLeaderGripClass _startGrip = grips[0] as CrestedLeaderGripClass;
            if (_startGrip != null)
            {
                if (_pline.NumberOfVertices > 0
                    && XDataClass.IsEntHasXData(_pline, XDataClass.XDataKeyCrestedLeader)
                    && XDataClass.XDataRead(_pline, out _leader))
                {
                    // The foreach casts every grip to CrestedLeaderGripClass and applies each one
                    // in turn; Selection, Add, Alignment, Mirror and Remove grips fall through the
                    // switch and change nothing here.
                    foreach (CrestedLeaderGripClass _grip in grips)
                    {
                        CrestedLeaderGripClass _data = _grip;
                        switch (_data.PointType)
                        {
                            // Moving the start shifts vertices 0, 1 and 2 together, so the
                            // polyline needs at least three vertices; branch points are read as
                            // offsets from vertex 0 (see MainMid), so they move along with it.
                            case GripTypeEnum.MainStart:
                                _pline.SetPointAt(0, SupportClass.Point3dTo2d(_pline.GetPoint3dAt(0) + offset));
                                _pline.SetPointAt(1, SupportClass.Point3dTo2d(_pline.GetPoint3dAt(1) + offset));
                                _pline.SetPointAt(2, SupportClass.Point3dTo2d(_pline.GetPoint3dAt(2) + offset));
                                break;
                            // The end grip shifts only vertex 2 and leaves vertices 0 and 1 in
                            // place.
                            case GripTypeEnum.MainEnd:
                                _pline.SetPointAt(2, SupportClass.Point3dTo2d(_pline.GetPoint3dAt(2) + offset));
                                break;
                            case GripTypeEnum.MainMid:
                                // Searches for the branch whose absolute point, vertex 0 plus
                                // ArrowPoints[i], matches the grabbed grip point exactly in X and
                                // Y.
                                for(int i = 0; i < _leader.ArrowPoints.Count; i++)
                                {
                                    if ((_pline.GetPoint2dAt(0) + _leader.ArrowPoints[i]).X == _data.GripPoint.X &&
                                        (_pline.GetPoint2dAt(0) + _leader.ArrowPoints[i]).Y == _data.GripPoint.Y)
                                     {
                                         // Stores the moved point back as an offset from vertex 0.
                                         // Example: vertex 0 at (100, 50) and offset (-20, -10)
                                         // put the grip at (80, 40); dragging by (5, 3) moves it
                                         // to (85, 43), which is stored as (-15, -7).
                                         _leader.ArrowPoints[i] = _pline.GetPoint2dAt(0).GetVectorTo(SupportClass.Point3dTo2d(
                                             SupportClass.Point2DTo3D(_pline.GetPoint2dAt(0) + _leader.ArrowPoints[i]) + offset));
                                         
                                         // Writes the changed leader back into the polyline's
                                         // xdata, because without this the edit would stay in the
                                         // local _leader only; the break then stops at the first
                                         // match, so when two branches share a point only the
                                         // first one moves.
                                         XDataClass.XDataUpdate(ref _pline, _leader);
                                         break;
                                     }
                                }
                                break;
                        }
                    }
                }
            }
            else base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }
    }

    /// <summary>
    /// Класс Grip-а линии-выноски
    /// </summary>
    public class CrestedLeaderGripClass : GripData
    {
        /// <summary>
        /// Tells MoveGripPointsAt which action this grip triggers; the constructor defaults it to
        /// None.
        /// </summary>
        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// GripPoint is inherited from GripData and holds the grip's world position.
        /// </summary>
        public CrestedLeaderGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// Метод получения UCS
        /// </summary>
        /// <param name="entityId">Id элемента</param>
        /// <returns></returns>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // Starts from the world XY system at the origin, which is returned unchanged for a
            // null id or for an entity that is neither planar nor a Wipeout.
            CoordinateSystem3d _ecs = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                // OpenCloseTransaction opens the entity read-only without needing a top
                // transaction, and Commit closes it again.
                using (OpenCloseTransaction _openCloseTransaction = new OpenCloseTransaction())
                {
                    Entity _entity = (Entity)_openCloseTransaction.GetObject(entityId, OpenMode.ForRead);
                    if (_entity != null)
                    {
                        // For a planar entity, the plane is rebuilt from its point and normal, and
                        // Plane then derives the coordinate axes from that normal.
                        if (_entity.IsPlanar)
                        {
                            Plane _plane = _entity.GetPlane();
                            Plane _orientationPlane = new Plane(_plane.PointOnPlane, _plane.Normal);
                            _ecs = _orientationPlane.GetCoordinateSystem();
                        }
                        // This check comes after the planarity test, so for a Wipeout its
                        // Orientation overrides the planar result; the Z axis is normalized before
                        // the plane is formed.
                        if (_entity is Wipeout)
                        {
                            CoordinateSystem3d _orientation = (_entity as Wipeout).Orientation;
                            Plane _plane = new Plane(_orientation.Origin, _orientation.Zaxis.GetNormal());
                            _ecs = _plane.GetCoordinateSystem();
                        }
                    }
                    _openCloseTransaction.Commit();
                }
            }
            return _ecs;
        }
    }

    /// <summary>
    /// Класс перемещения для объекта "Выносная линия"
    /// </summary>
    public class CrestedLeaderMoveGripClass : CrestedLeaderGripClass
    {
        /// <summary>
        /// Rotation in radians passed to GripSquare: 0 for MainStart and MainEnd, and π for MainMid
        /// grips.
        /// </summary>
        private double angle;
        public CrestedLeaderMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        /// <summary>
        /// Метод отображения перемещения
        /// </summary>
        /// <param name="_wd"></param>
        /// <param name="_entid"></param>
        /// <param name="_type"></param>
        /// <param name="_imageGripPoint"></param>
        /// <param name="_gripSizeInPixels"></param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection _collection = new Point3dCollection();
            // GripSquare builds the outline from the grip's point, pixel size and angle; the first
            // Polygon, with FillAlways, paints the body in the current trait color, and the
            // second, with FillNever, traces the border in ConstantClass.BorderColor.
            _collection = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_collection);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_collection);

            // Returning true tells AutoCAD the grip has been drawn here, so the default grip glyph
            // is not drawn as well.
            return true;
        }
    }
    /// <summary>
    /// Класс перемещения для объекта "Выносная линия-середина"
    /// </summary>
    public class CrestedLeaderMoveMidGripClass : CrestedLeaderGripClass
    {
        public CrestedLeaderMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
        }

        /// <summary>
        /// метод отображения перемещения середины линии-выноски
        /// </summary>
        /// <param name="_wd"></param>
        /// <param name="_entid"></param>
        /// <param name="_type"></param>
        /// <param name="_imageGripPoint"></param>
        /// <param name="_gripSizeInPixels"></param>
        /// <returns></returns>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // The angle starts at 0 and the Polyline branch sets it to 0 again, so the rectangle
            // is drawn rotated by π/2 in every case.
            double _angle = 0;
            Database _database = Application.DocumentManager.MdiActiveDocument.Database;
            // Opens the entity by id, read-only; the type test uses exact type equality, so
            // subclasses of Polyline do not match it.
            using (OpenCloseTransaction _openCloseTransaction = new OpenCloseTransaction())
            {
                Entity _entity = (Entity)_openCloseTransaction.GetObject(_entid, OpenMode.ForRead);
                if (object.Equals(typeof(Polyline), _entity.GetType()))
                {
                    Polyline _pline = (Polyline)_entity;
                    _angle = 0;
                }
                _openCloseTransaction.Commit();
            }
            Point3dCollection _collection = new Point3dCollection();
            // GripRectangle receives the grip's point, pixel size and a quarter-turn rotation; the
            // fill-then-border drawing that follows matches the square grip.
            _collection = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, 
                _angle + System.Math.PI / 2);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_collection);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_collection);

            return true;
        }
    }
}
