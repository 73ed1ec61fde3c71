/*
 * Places a new leader's second point interactively. Sampler stores the acquired point in Pnt2 and
 * Pnt22. WorldDraw builds the two-vertex polyline Pline on the first draw, or moves its second
 * vertex on later draws. It then sets the leader's Orientation and text alignment from the segment
 * direction and draws the builder's entities. The constructor subscribes to the editor's
 * PointMonitor and Dispose removes that handler, so the jig has to be disposed after use.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public sealed class PositionalLeaderJig : DrawJig, IDisposable
    {
        /// <summary>
        /// Fixed first point, set in the constructor and used as the polyline's first vertex.
        /// </summary>
        internal Point3d Pnt1;
        /// <summary>
        /// Second point, replaced by each accepted sample and used as the polyline's second vertex
        /// on every draw.
        /// </summary>
        internal Point3d Pnt2;
        /// <summary>
        /// The jig-acquired point of the last accepted sample, which the caller gives to the
        /// leader's second vertex.
        /// </summary>
        internal Point3d Pnt22;
        //Линия-выноска
        internal Polyline Pline;
        // ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable
        //Выноска, которая обрабатывается в джиге
        private readonly PositionalLeaderClass _positionalLeader;

        //Ссылка на редактор
        private readonly Editor _ed;

        //Вычисляемая точка
        private Point3d _position;

        //Kоэффициент конвертации единиц измерения чертежа
        private readonly double _cf;

        #region Constructors

        //Конструктор класса
        //pl-выноска
        //pt-точка для построения выноски
        public PositionalLeaderJig(PositionalLeaderClass pl, Point3d pt)
        {
            Pnt1 = pt;
            _positionalLeader = pl;
            _cf = DatabaseHelper.GetConversionFactor();
            // The handler added here stays attached to the active document's editor until Dispose
            // removes it.
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        #endregion

        #region EndPoints of PositionalLeader

        //Отслеживание координат курсора
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        //Запрос второй точки выноски
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // Ortho mode governs the point, and an empty Enter response is accepted instead of
            // re-prompting.
            var o = new JigPromptPointOptions(MainClass.lang.PositionalLeader.PickPoint2)
            {
                UserInputControls =
                    UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted
            };
            var res = prompts.AcquirePoint(o);
            // Any status other than OK, including the empty Enter response, cancels the jig.
            if (res.Status != PromptStatus.OK) return SamplerStatus.Cancel;
            // Pnt2 starts at the origin, so a first sample exactly at the origin reports NoChange.
            if (Pnt2.DistanceTo(res.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;//Если координаты не изменились
            Pnt2 = res.Value;
            Pnt22 = res.Value;
            return SamplerStatus.OK;
        }

        #endregion

        #region Modified Plane and Arrow

        //Метод JigEntities, будет вызываться во время динамической отрисовки
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null) return true;
            // The first draw creates the polyline with the style's color and layer. Later draws
            // only move its second vertex to Pnt2.
            if (Pline == null)
            {
                Pline = new Polyline { Color = _positionalLeader.Style.Color };
                Pline.SetLayer(_positionalLeader.Style.LayerName);//Присвоен слой
                Pline.AddVertexAt(0, Pnt1.Point3DTo2D(), 0, 0, 0);
                Pline.AddVertexAt(1, Pnt2.Point3DTo2D(), 0, 0, 0);
            }
            else
            {
                Pline.SetPointAt(1, Pnt2.Point3DTo2D());
            }
            #region Orientation
            OrientationSideEnum dir = _positionalLeader.Orientation;
            using (var l = new Line(Pnt1, Pnt2))
            {
                double angle = l.Angle;
                // Vertical segments at 90° or 270° leave Orientation as it was. Any other angle
                // sets Rigth for [0, 90°) or [270°, 360°] and Left otherwise, e.g. a segment
                // pointing at 120° gives Left.
                if (Math.Abs(angle - (Math.PI / 2)) > Tolerance.Global.EqualPoint &&//90 градусов
                    Math.Abs(angle - (3 * Math.PI / 2)) > Tolerance.Global.EqualPoint)//270 градусов
                {
                    if (angle >= 0 && angle < Math.PI / 2 || angle >= 3 * Math.PI / 2 && angle <= 2 * Math.PI)
                        _positionalLeader.Orientation = OrientationSideEnum.Rigth;
                    else
                        _positionalLeader.Orientation = OrientationSideEnum.Left;
                }
            }
            // When Orientation changed during this draw, a Left or Rigth text alignment is swapped
            // to the other side; Center is kept.
            if (dir != _positionalLeader.Orientation && _positionalLeader.TextAlignment != AlignmentSideEnum.Center)
                _positionalLeader.TextAlignment = _positionalLeader.TextAlignment == AlignmentSideEnum.Left
                    ? AlignmentSideEnum.Rigth
                    : AlignmentSideEnum.Left;
            #endregion//Orientation
            // Draws the builder's output in order, skipping texts equal to "null" and stopping if
            // the regeneration is aborted.
            using (var b = new PositionalLeaderBuilder(_positionalLeader, _cf))
            {
                List<Entity> res = b.GetEntities(Pline);
                for (int i = 0; i < res.Count && !draw.RegenAbort; i++)
                {
                    if (res[i] is DBText && ((DBText)res[i]).TextString.Equals("null")) continue;
                    draw.Geometry.Draw(res[i]);
                }
            }
            return true;
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }

        #endregion
    }//class PositionalLeaderJIG
}
