using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Drag & Drop for Level Mark: input 0 places the mark point (vertex 0; the value is its height
    /// above the base point Point0), input 1 places the shelf end (vertex 1), which also decides
    /// whether the mark points up or down.
    /// </summary>
    public class LevelMarkJigClass : DrawJig, IDisposable
    {
        private readonly Point3d pnt0;
        private Point3d pnt1;
        private Point3d pnt2;
        private readonly LevelMarkClass lm;
        private readonly double cf;

        /// <summary>
        /// 0 picks the mark point and 1 the shelf end.
        /// </summary>
        public int CurrentInput { get; set; }

        public Polyline Pline { get; private set; }

        public LevelMarkJigClass(LevelMarkClass _lm, Point3d _p0)
        {
            lm = _lm;
            pnt0 = _p0;
            pnt1 = _p0;
            pnt2 = _p0;
            cf = DatabaseHelper.GetConversionFactor();
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(CurrentInput == 0 ? MainClass.lang.LevelMark.PickPoint1 : MainClass.lang.LevelMark.PickPoint2)
            {
                BasePoint = CurrentInput == 0 ? pnt0 : pnt1,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };
            var res = prompts.AcquirePoint(opts);
            if (res.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;
            Point3d prev = CurrentInput == 0 ? pnt1 : pnt2;
            if (prev.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                return SamplerStatus.NoChange;
            if (CurrentInput == 0)
                pnt1 = res.Value;
            else
                pnt2 = res.Value;
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null)
                return true;
            // While the mark point is dragged the shelf end follows it, and the builder keeps the
            // leader at least the mark's height long.
            if (CurrentInput == 0)
                pnt2 = pnt1;
            lm.Value = pnt1.Y - lm.Point0.Y;
            lm.Direction = pnt2.Y < pnt1.Y ? DirectionSideEnum.Down : DirectionSideEnum.Up;
            Pline?.Dispose();
            Pline = new Polyline(2) { Color = lm.Style.Color };
            SupportClass.SetLayer(Pline, lm.Style.LayerName);
            Pline.AddVertexAt(0, pnt1.Point3DTo2D(), 0, 0, 0);
            Pline.AddVertexAt(1, pnt2.Point3DTo2D(), 0, 0, 0);
            using (var builder = new LevelMarkBuilder(lm, cf))
            {
                // Texts holding "null" are placeholders and are not drawn.
                foreach (var ent in builder.GetEntities(Pline).Where(i => !(i is DBText) || !"null".Equals(((DBText)i).TextString)))
                    draw.Geometry.Draw(ent);
            }
            return true;
        }

        public void Dispose()
        {
        }
    }
}
