/*
 * Gives dip-key polylines their own grips and grip editing. GetGripPoints adds move grips at the
 * first two vertices and a selection grip at a corner of the label text. When the data isn't
 * OnPlan, it also adds a move grip at the stored text point. MoveGripPointsAt looks at the first
 * grip's PointType and either moves the matching vertex or moves the text point and rewrites the
 * xdata. Polylines without readable dip-key xdata get the base behavior.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    public class DipKeyGripOverruleClass : GripOverrule
    {
        #region Public static

        public static DipKeyGripOverruleClass Instance = new DipKeyGripOverruleClass();

        #endregion

        #region Public overrides

        //Generates the standard grip data for this entity.
        public override void GetGripPoints(
              Entity entity, GripDataCollection grips, double curViewUnitSize,
              int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            
            // The cast throws for any entity that isn't a Polyline.
            Polyline polyline = (Polyline)entity;
            DipKeyClass data =new DipKeyClass();
            /// Если нет данных, то выходим
            if (polyline.NumberOfVertices > 0 && (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyDipKey) && XDataClass.XDataRead(polyline,out data)))
            {
                Point3d StartPoint = polyline.GetPoint3dAt(0);
                Point3d EndPoint = polyline.GetPoint3dAt(1);
                Point3d MidPoint = data.TextPoint;
                // Built only to take the angle of the first segment, which both move grips
                // receive.
                Line ln = new Line(StartPoint, EndPoint);
                DipKeyMoveGripClass ggStartPoint = new DipKeyMoveGripClass(StartPoint, ln.Angle,GripTypeEnum.MainStart);
                grips.Add(ggStartPoint);

                DipKeyMoveGripClass ggEndPoint = new DipKeyMoveGripClass(EndPoint, ln.Angle, GripTypeEnum.MainEnd);
                grips.Add(ggEndPoint);

                List<Entity> entities;
                // The label text is read from the generated list by position, so these indices
                // must match the order GetEntities produces.
                data.GetEntities(polyline, out entities);

                if (data.OnPlan)
                {
                    // With OnPlan set, the label is the element at index 2.
                    DBText txt = (DBText)entities[2];
                    double txtAngle = txt.Rotation;
                    // Зануляем угол чтобы получить верный ректанград для элемента
                    txt.Rotation = 0;
                    // Extents of the unrotated text: the min and max corners span its axis-aligned
                    // box.
                    Point3d txtStartPoint = txt.GeometricExtents.MinPoint;
                    Point3d txtEndPoint = txt.GeometricExtents.MaxPoint;
                    double txtLength = Math.Abs(txtEndPoint.X - txtStartPoint.X);
                    double txtHeight = Math.Abs(txtEndPoint.Y - txtStartPoint.Y);

                    Line txtCurve = new Line(txtStartPoint, txtEndPoint);
                    // Rotates the diagonal about its min corner by the text's rotation, so the end
                    // lands on the far corner of the rotated box; extents (0,0)-(10,2) turned by
                    // π/2 put the grip at (-2,10).
                    txtCurve.TransformBy(Matrix3d.Rotation(txtAngle, Vector3d.ZAxis, txtStartPoint));

                    DipKeySelectionGripClass ggTextPoint = new DipKeySelectionGripClass(txtCurve.EndPoint, Math.PI, GripTypeEnum.MarkerSelection);
                    grips.Add(ggTextPoint);
                }
                else
                {
                    // Without OnPlan the stored TextPoint also gets a move grip, with angle 0.
                    DipKeyMoveGripClass ggMidPoint = new DipKeyMoveGripClass(MidPoint, 0, GripTypeEnum.MainMid);
                    grips.Add(ggMidPoint);

                    DBText txt;
                    // A single generated entity is taken as the label itself; otherwise the label
                    // sits at index 3.
                    if(entities.Count==1)
                    {
                        txt = (DBText)entities[0];
                    }
                    else
                    {
                        txt = (DBText)entities[3];
                    }

                    double txtAngle = txt.Rotation;
                    // Зануляем угол чтобы получить верный ректанград для элемента
                    txt.Rotation = 0;
                    Point3d txtStartPoint = txt.GeometricExtents.MinPoint;
                    Point3d txtEndPoint = txt.GeometricExtents.MaxPoint;
                    double txtLength = Math.Abs(txtEndPoint.X - txtStartPoint.X);
                    double txtHeight = Math.Abs(txtEndPoint.Y - txtStartPoint.Y);

                    Line txtCurve = new Line(txtStartPoint, txtEndPoint);
                    txtCurve.TransformBy(Matrix3d.Rotation(txtAngle, Vector3d.ZAxis, txtStartPoint));

                    DipKeySelectionGripClass ggTextPoint = new DipKeySelectionGripClass(txtCurve.EndPoint, Math.PI, GripTypeEnum.MarkerSelection);
                    grips.Add(ggTextPoint);
                }
            }
            // В противном случае вызываем "старый" метод - base.GetGripPoints
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir,bitFlags);
            }
        }

        //Moves the specified grip data for this entity.
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // Nothing moves when no grip is passed.
            if (grips.Count == 0)
            {
                return;
            }

            Polyline polyline = (Polyline)_ent;
            DipKeyClass data = new DipKeyClass();

            // Only the first grip is examined: its PointType alone decides what moves, and a grip
            // that isn't a DipKeyGripClass sends the whole call to the base.
            DipKeyGripClass gr = grips[0] as DipKeyGripClass;
            if (gr != null)
            {
                // Если нет данных, то выходим
                if (polyline.NumberOfVertices > 0 && (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyDipKey) && XDataClass.XDataRead(polyline, out data)))
                {
                    Point3d startPoint = polyline.GetPoint3dAt(0);
                    Point3d endPoint = polyline.GetPoint3dAt(1);
                    Point3d textPoint = data.TextPoint;
                    Line ln = new Line(startPoint, endPoint);
                    Line textCurve = new Line();
                    // MarkerSelection and any other type match no case, so nothing moves.
                    switch (gr.PointType)
                    {
                        case GripTypeEnum.MainStart:
                            // Vertex moves change the polyline itself and need no xdata update;
                            // SetPointAt takes a 2D point, hence the conversion.
                            polyline.SetPointAt(0, SupportClass.Point3dTo2d(startPoint + offset));
                            break;
                        case GripTypeEnum.MainEnd:
                            polyline.SetPointAt(1, SupportClass.Point3dTo2d(endPoint + offset));
                            break;
                        case GripTypeEnum.MainMid:                            
                            // The text point lives only in the xdata, so it must be written back
                            // or the move is lost.
                            data.TextPoint = (textPoint + offset);                            
                            XDataClass.XDataUpdate(ref polyline, data);
                            break;
                    }
                }
            }
            // В противном случае вызываем "старый" метод - base.MoveGripPointsAt
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }

        #endregion
    }
}
