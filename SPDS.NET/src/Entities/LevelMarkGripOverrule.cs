/*
 * Supplies grips for polylines that carry level-mark data and falls back to the default grips
 * otherwise. It rebuilds the mark's pieces with LevelMarkBuilder and places grips on the leader
 * and shelf by their list positions.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    internal class LevelMarkGripOverrule : GripOverrule
    {
        public static LevelMarkGripOverrule Instance = new LevelMarkGripOverrule();

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize,
            int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            var pline = (Polyline)entity;
            LevelMarkClass mark;
            if (pline.NumberOfVertices <= 0 || !XDataClass.XDataRead(pline, out mark))
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            else
            {
                var i = 0;

                using (var builder = new LevelMarkBuilder(mark, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = builder.GetEntities(pline);

                    // The marker grip is added only when the reference point differs from the
                    // polyline start, so it does not sit on the start grip.
                    if (!mark.Point0.IsEqualTo(pline.StartPoint))
                        grips.Add(new LevelMarkMoveGrip(mark.Point0, GripTypeEnum.MarkerSelection));
                    var line1 = (Polyline)ents[i];
                    grips.Add(new LevelMarkMoveGrip(line1.StartPoint, GripTypeEnum.MainStart));
                    // The stretch grip's triangle turns a quarter turn one way or the other,
                    // depending on whether the leader runs along +X.
                    grips.Add(line1.StartPoint.GetVectorTo(line1.EndPoint).IsCodirectionalTo(Vector3d.XAxis)
                        ? new LevelMarkStretchGrip(line1.EndPoint, -Math.PI/2, GripTypeEnum.MainEnd)
                        : new LevelMarkStretchGrip(line1.EndPoint, Math.PI/2, GripTypeEnum.MainEnd));
                    // Steps past the vertical line and both texts to the shelf at index 4.
                    i++;
                    i++;
                    i++;
                    i++;

                    var line2 = (Polyline)ents[i];
                    i++;
                    var norm = line2.StartPoint.GetVectorTo(line2.EndPoint).GetNormal();
                    // Sits two drawing units back from the shelf start, opposite to the shelf
                    // direction.
                    grips.Add(new LevelMarkMarkerSelectGripClass(line2.StartPoint - norm*2));
                    i++;
                }
            }
        }
    }
}
