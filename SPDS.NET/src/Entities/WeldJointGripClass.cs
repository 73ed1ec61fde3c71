/*
 * Grip types for weld-joint polylines: a vertex grip, a segment-midpoint grip and a mirror grip.
 * Each one stores its point and a public GripTypeEnum tag, which WeldJointGripOverruleClass sets
 * when it creates the grips and checks when it moves vertices. The two move grips only draw
 * themselves. The mirror grip also handles a click through OnHotGrip, where it toggles
 * WeldJointClass.Side and writes the data back to the polyline, so the next redraw shows the
 * symbol on the other side. Shapes come from GripGeometryClass and are painted filled, then
 * outlined in ConstantClass.BorderColor.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Language;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace SPDS.NET.Entities
{
    public class WeldJointMoveGripClass : GripData
    {
        /// <summary>
        /// A public field, set at construction and read by the grip overrule's switch.
        /// </summary>
        public GripTypeEnum PointType;
        public WeldJointMoveGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            GripPoint = _point;
            PointType = _type;
        }


        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            // Nothing below assigns _angle, so the vertex square is always drawn unrotated.
            double _angle = 0;
            Database _db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction _tran = new OpenCloseTransaction())
            {
                Entity _ent = (Entity)_tran.GetObject(_entid, OpenMode.ForRead);
                // This is an exact type test, so objects of a class derived from Polyline do not
                // match.
                if (typeof(Polyline).Equals(_ent.GetType()))
                {
                    Polyline _pline = (Polyline)_ent;
                    Line _line = new Line(_pline.GetPoint3dAt(0), _pline.GetPoint3dAt(1));
                }
                _tran.Commit();
            }
            Point3dCollection _gripSquare = new Point3dCollection();
            _gripSquare = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, _angle);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_gripSquare);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_gripSquare);
            return true;
        }
    }



    public class WeldJointMoveMidGripClass : GripData
    {
        public GripTypeEnum PointType;
        public WeldJointMoveMidGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {

            GripPoint = _point;
            PointType = _type;
        }
        /// <summary>
        /// Draws a rectangle only when the grip point matches the midpoint of one of the polyline's
        /// segments.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            double _angle = 0;
            Database _db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction _tran = new OpenCloseTransaction())
            {
                Entity _ent = (Entity)_tran.GetObject(_entid, OpenMode.ForRead);
                if (typeof(Polyline).Equals(_ent.GetType()))
                {
                    Polyline _pline = (Polyline)_ent;
                    // Each pass covers the segment from vertex i to vertex i+1, so a polyline with
                    // n vertices has n-1 segments.
                    for (int i = 0; i < _pline.NumberOfVertices - 1; i++)
                    {
                        Point3d _P1 = _pline.GetPoint3dAt(i);
                        Point3d _P2 = _pline.GetPoint3dAt(i + 1);
                        Line _line = new Line(_P1, _P2);
                        // Line.Angle is the segment's direction in the XY plane; for a segment
                        // from (0,0) to (4,2) it is about 0.4636 radians, and the rectangle is
                        // turned to match.
                        _angle = _line.Angle;
                        Point3d _midpt = new Point3d((_P1.X + _P2.X) / 2, (_P1.Y + _P2.Y) / 2, (_P1.Z + _P2.Z) / 2);
                        // The comparison uses the ConstantClass.Approx tolerance rather than exact
                        // equality. If the point matches no midpoint, nothing is drawn; if several
                        // segments share the midpoint, a rectangle is drawn for each.
                        if (_midpt.DistanceTo(GripPoint) <= ConstantClass.Approx)
                        {
                            Point3dCollection _gripRectangle = new Point3dCollection();
                            _gripRectangle = GripGeometryClass.GripRectangle(_wd, _entid, _gripSizeInPixels, GripPoint, _angle);
                            _wd.SubEntityTraits.FillType = FillType.FillAlways;
                            _wd.Geometry.Polygon(_gripRectangle);
                            _wd.SubEntityTraits.FillType = FillType.FillNever;
                            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                            _wd.Geometry.Polygon(_gripRectangle);
                        }
                    }
                }
                _tran.Commit();
            }



            // True is returned even when no segment matched and nothing was drawn.
            return true;
        }

    }



    public class WeldJointMirrorGripClass : GripData
    {
        public GripTypeEnum PointType;
        private double angle;
        /// <summary>
        /// Set in OnHotGrip to the entity that was opened; it is not used elsewhere in the shown
        /// code.
        /// </summary>
        private Polyline pline;
        public WeldJointMirrorGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
        {

            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }


        /// <summary>
        /// Clicking the mirror grip flips the joint to the other side; no drag follows the click.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            LanguageClass _lang = new LanguageClass();
            Database _db = Application.DocumentManager.MdiActiveDocument.Database;
            Entity _ent;
            using (OpenCloseTransaction _tran = new OpenCloseTransaction())
            {
                // The first transaction only gets the object for the type test and the data read;
                // the write happens in a second transaction that reopens it.
                _ent = (Entity)_tran.GetObject(_entid, OpenMode.ForWrite);
                _tran.Commit();
            }
            if (_ent is Polyline)
            {
                pline = _ent as Polyline;
                WeldJointClass _jc = new WeldJointClass();
                if (XDataClass.XDataRead(pline, out _jc))
                {
                    Editor _edit = Application.DocumentManager.MdiActiveDocument.Editor;

                    using (OpenCloseTransaction _tran = new OpenCloseTransaction())
                    {
                        Polyline _pline = _tran.GetObject(_entid, OpenMode.ForWrite) as Polyline;
                        // Left becomes Rigth, and any other value, Rigth included, becomes Left.
                        if (_jc.Side == OrientationSideEnum.Left)
                        {
                            _jc.Side = OrientationSideEnum.Rigth;
                        }
                        else
                        {
                            _jc.Side = OrientationSideEnum.Left;
                        }
                        // The changed side is written to the reopened polyline's extended data,
                        // and the draw overrule reads it on the next regeneration.
                        XDataClass.XDataUpdate(ref _pline, _jc);
                        _tran.Commit();
                    }


                }
            }

            // GoReturn is returned on every path, including for entities that are not weld-joint
            // polylines.
            return ReturnValue.GoReturn;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection _gripSquare = new Point3dCollection();
            Point3dCollection _gripArrow = new Point3dCollection();
            // GripMirror supplies two outlines, a square and an arrow, and both get the same
            // fill-then-border treatment.
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out _gripSquare, out _gripArrow);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(_gripSquare);
            _wd.Geometry.Polygon(_gripArrow);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(_gripSquare);
            _wd.Geometry.Polygon(_gripArrow);
            return true;
        }
    }
}
