/*
 * Drives the two-step placement of a new axis. With CurrentInput 0 the jig asks for the start
 * point and previews a short axis hanging down from it. After the caller sets CurrentInput to 1,
 * it asks for the end point with a rubber band from the start. Accepted points go into Pnt11 and
 * Pnt22 for the caller, and WorldDraw writes the current pair into the polyline before rebuilding
 * the axis graphics with AxisLineBuilder. The constructor subscribes to the active editor's
 * PointMonitor, and Dispose detaches it.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using acgi = Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс определения трансформации оси - точки начала и конца линии
    /// </summary>
    internal class AxisLineJig : DrawJig, IDisposable
    {
        /// <summary>
        /// Pnt11 and Pnt22, like _pnt1 and _pnt2, store the value returned by the prompt.
        /// </summary>
        private Point3d _pnt1;
        internal Point3d Pnt11;
        private Point3d _pnt2;
        internal Point3d Pnt22;
        /// <summary>
        /// Selects the stage for both Sampler and WorldDraw; only the values 0 and 1 are handled.
        /// </summary>
        private int _curinput;
        private readonly Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly AxisLineClass _axis;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="pline"></param>
        /// <param name="axis"></param>
        /// <param name="cf"></param>
        public AxisLineJig(Polyline pline, AxisLineClass axis, double cf)
        {
            _pline = pline;
            _axis = axis;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        /// <summary>
        /// Номер обрабатываемого входа
        /// </summary>
        public int CurrentInput
        {
            get { return _curinput; }
            set { _curinput = value; }
        }

        /// <summary>
        /// Метод запроса интерактивных данных
        /// </summary>
        /// <param name="prompts"></param>
        /// <returns></returns>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            switch (_curinput)
            {
                case 0:
                    {
                        JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.Axis.PickPoint1);
                        PromptPointResult r1 = prompts.AcquirePoint(jigOpts);
                        if (r1.Status == PromptStatus.OK)
                        {
                            // A repeated point within tolerance gives NoChange, which skips a
                            // redraw.
                            if (_pnt1.DistanceTo(r1.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                            _pnt1 = r1.Value;
                            Pnt11 = r1.Value;
                        }

                        return SamplerStatus.OK;
                    }
                case 1:
                    {
                        // The rubber band starts at the confirmed start point, and ortho mode
                        // applies when it is on.
                        JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.Axis.PickPoint2)
                        {
                            BasePoint = _pnt1,
                            UseBasePoint = true,
                            UserInputControls = UserInputControls.GovernedByOrthoMode
                        };
                        PromptPointResult r2 = prompts.AcquirePoint(jigOpts);
                        if (r2.Status == PromptStatus.OK)
                        {
                            if (_pnt2.DistanceTo(r2.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                            _pnt2 = r2.Value;
                            Pnt22 = r2.Value;
                        }

                        return SamplerStatus.OK;
                    }
            }

            // Any other CurrentInput value ends the jig with Cancel.
            return SamplerStatus.Cancel;
        }

        /// <summary>
        /// Метод отрисовки результата
        /// </summary>
        /// <param name="draw"></param>
        /// <returns></returns>
        protected override bool WorldDraw(acgi.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                switch (_curinput)
                {
                    case 0:
                    {
                        _pline.SetPointAt(0, _pnt1.Point3DTo2D());
                        // Until the end is picked, the preview uses a second vertex 30 drawing
                        // units below the start, not scaled by the factor; picking (100,200) gives
                        // (100,170).
                        _pline.SetPointAt(1, new Point2d(_pnt1.X,_pnt1.Y-30));
                        break;
                    }
                    case 1:
                    {
                        // The confirmed start comes from the prompt result _pnt1, matching the
                        // rubber-band base point.
                        _pline.SetPointAt(0, _pnt1.Point3DTo2D());
                        _pline.SetPointAt(1, _pnt2.Point3DTo2D());
                        break;
                    }
                }
                // A new builder for each redraw, disposed once its entities are drawn.
                using (AxisLineBuilder a = new AxisLineBuilder(_axis, _cf))
                {
                    var objs = a.GetEntities(_pline);
                    foreach (Entity ent in objs) draw.Geometry.Draw(ent);
                }
            }

            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // Stores the point the cursor resolves to on every move.
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            // Removes the PointMonitor handler added in the constructor; skipping this leaves the
            // editor calling into this jig.
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
