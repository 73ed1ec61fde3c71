/*
 * Previews and places a new revision mark. The first point is fixed, and each sample moves the
 * second point. Each redraw builds a two-vertex polyline between the two points, snapped to the
 * mark's angular step when one is set, and draws the builder's entities for it. The polyline is
 * kept in Pline across redraws and can be reached from outside the class.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.ApplicationServices;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    public class RevisionMarkJigClass : DrawJig, IDisposable
    {
        // Input variables of Jig
        private readonly Point3d _pnt1;
        private Point3d _pnt2; // End point
        private readonly RevisionMarkClass _rm;
        internal Polyline Pline;
        /// <summary>
        /// The conversion factor is read once, when the jig is built, and passed to every builder.
        /// </summary>
        private readonly double _cf;

        // Конструктор класса
        public RevisionMarkJigClass(RevisionMarkClass rm, Point3d pnt1)
        {
            _pnt1 = pnt1;
            _rm = rm;
            _cf = Helpers.DatabaseHelper.GetConversionFactor();
        }

        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        { }

        // Метод семплера.
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jppo = new JigPromptPointOptions(MainClass.lang.RevisionMark.PickMarkPosition)
            {
                BasePoint = _pnt1,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted
            };
            PromptPointResult ppr = prompts.AcquirePoint(jppo);

            if (ppr.Status == PromptStatus.OK)
            {
                // A point within tolerance of the last one returns NoChange, so the preview is not
                // redrawn for it.
                if (ppr.Value.DistanceTo(_pnt2) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }

                _pnt2 = ppr.Value;
            }

            // Other statuses, such as an empty reply, keep the last point and still return OK.
            return SamplerStatus.OK;
        }

        // Метод отрисовки
        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
#pragma warning disable 0252
            // Nothing is drawn when there is no geometry to draw into.
            if (draw.Geometry == null)
            {
                return !draw.RegenAbort;
            }
#pragma warning restore 0252
            using (Line line = new Line(_pnt1, _pnt2))
            {
                Point3d endPoint;
                if (_rm.AngularStep != AngleStepEnum.Arbitrary)
                {
                    double angleStepInRad = _rm.AngularStep.GetAngleStepValue();
                    // The angle is rounded up to the next multiple of the step; for example, with
                    // a 15° step a 20° line becomes 30°, because ceil(1.33) is 2.
                    double lineAngleInCurStep = Math.Ceiling(line.Angle / angleStepInRad) * angleStepInRad;

                    endPoint = _pnt1.Point3dIncrease(line.Length, 0, 0);

                    // The end point is placed at the line's length along +X from the first point
                    // and then rotated about Z at that point, so only the direction is snapped and
                    // the cursor distance is kept.
                    endPoint = endPoint.TransformBy(Matrix3d.Rotation(lineAngleInCurStep, Vector3d.ZAxis, _pnt1));
                }
                else
                {
                    endPoint = _pnt2;
                }

                // The polyline is made once, on the first redraw, with the style's colour and
                // layer; later redraws only move vertex 1.
                if (Pline == null)
                {
                    Pline = new Polyline(2) { Color = _rm.Style.Color };
                    Pline.SetLayer(_rm.Style.LayerName);
                    Pline.AddVertexAt(0, _pnt1.Point3DTo2D(), 0, 0, 0);
                    Pline.AddVertexAt(1, endPoint.Point3DTo2D(), 0, 0, 0);
                }
                else
                {
                    Pline.SetPointAt(1, endPoint.Point3DTo2D());
                }

                using (RevisionMarkBuilder rmb = new RevisionMarkBuilder(_rm, _cf))
                {
                    List<Entity> parts = rmb.GetEntities(Pline);
                    // Рисуем
                    for (int i = 0; !draw.RegenAbort && (i < parts.Count); i++)
                    {
                        Entity entity = parts[i];
                        // проверка на пустую строку надписи
                        if (!(entity is DBText) || !((DBText)entity).TextString.Equals("null"))
                        {
                            draw.Geometry.Draw(parts[i]);
                        }
                    }
                }
            }
            return !draw.RegenAbort;
        }

        public void Dispose()
        { }
    }
}
