/*
 * Supplies grips for polylines carrying view-label data and moves the label when its grip is
 * dragged. GetGripPoints reads the label, rebuilds its entities and places one Text1 grip at the
 * middle of the first text. MoveGripPointsAt reads the label again and, for a Text1 grip, shifts
 * the polyline's first two vertices by the drag offset and writes the label back. Polylines
 * without usable label data fall through to the base behaviour.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class ViewLabelGripOverruleClass : GripOverrule
    {
        public static ViewLabelGripOverruleClass Instance = new ViewLabelGripOverruleClass();

        /// <summary>
        /// The entity must be a Polyline, since it is cast without a check.
        /// </summary>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Autodesk.AutoCAD.Geometry.Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline pline = (Polyline)entity;
            ViewLabelClass _viewlabel = new ViewLabelClass();
            List<Entity> _entitiesOfViewLabel = new List<Entity>();
            if (pline.NumberOfVertices > 1 && XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyViewLabel) && XDataClass.XDataRead(pline, out _viewlabel))
            {
                int IndexOfEnt = 0;
                _viewlabel.GetEntities(pline, out _entitiesOfViewLabel);

                // The first entity from GetEntities must be a DBText for this cast to succeed.
                DBText _dbtext = (DBText)_entitiesOfViewLabel[IndexOfEnt];
                Point3d _dbtextMaxPt = _dbtext.GeometricExtents.MaxPoint;
                Point3d _dbtextMinPt = _dbtext.GeometricExtents.MinPoint;

                // Extents from (10,5) to (30,9) give width 20 and height 4, so a text position of
                // (10,5) puts the grip at (20,7).
                double _width = Math.Abs(_dbtextMaxPt.X - _dbtextMinPt.X);
                double _height = Math.Abs(_dbtextMaxPt.Y - _dbtextMinPt.Y);

                ViewLabelMoveGripClass _gripmove = new ViewLabelMoveGripClass(SupportClass.Point3dIncrease(_dbtext.Position, _width / 2, _height / 2, 0), GripTypeEnum.Text1);
                grips.Add(_gripmove);
                IndexOfEnt++;

                DBText _dbtextNNN = (DBText)_entitiesOfViewLabel[IndexOfEnt];
                IndexOfEnt++;
             
                return;
            }
            base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Autodesk.AutoCAD.Geometry.Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            if (grips.Count == 0)
                return;
            Polyline pline = (Polyline)_ent;
            Line _tmpLine = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
            ViewLabelClass _viewlabel = new ViewLabelClass();
            // Only the first grip decides the path. If it is not a ViewLabelGripClass, the whole
            // collection goes to the base move; otherwise the method returns below even if nothing
            // moved.
            ViewLabelGripClass gripNew = grips[0] as ViewLabelGripClass;
            if (gripNew != null)
            {
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyViewLabel) && XDataClass.XDataRead(pline, out _viewlabel))
                {
                    if (pline.NumberOfVertices > 1)
                    {
                        // Every grip in the collection must be a ViewLabelGripClass, as the loop
                        // casts each one.
                        foreach (ViewLabelGripClass gripView in grips)
                        {
                            switch (gripView.PointType)
                            {
                                case GripTypeEnum.Text1:
                                    {
                                        // Only vertices 0 and 1 move, so with offset (5,0,0) a
                                        // vertex at (0,0) ends at (5,0). SetPointAt takes 2D
                                        // points, hence the conversion.
                                        pline.SetPointAt(0, SupportClass.Point3dTo2d(pline.GetPoint3dAt(0) + offset));
                                        pline.SetPointAt(1, SupportClass.Point3dTo2d(pline.GetPoint3dAt(1) + offset));
                                        XDataClass.XDataUpdate(ref pline, _viewlabel);
                                        break;
                                    }
                            }
                        }
                    }
                }
                return;
            }
            base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
        }
    }
}
