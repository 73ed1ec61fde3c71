/*
 * Previews a new positional mark at the cursor while the user picks its insertion point. Sampler
 * records each picked point, and WorldDraw moves a host circle there and draws the builder's
 * entities for it. The constructor subscribes to the editor's point monitor, so Dispose must be
 * called to unsubscribe.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    public sealed class PositionalMarkJigClass : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal PositionalMarkShapeEnum shape = PositionalMarkShapeEnum.Circle;
        readonly PositionalMarkClass _pm;
        internal Circle c;
        private Editor _ed;
        private Point3d _position;

        private readonly double _cf;

        public PositionalMarkJigClass(PositionalMarkClass pm)
        {
            _pm = pm;
            _cf = DatabaseHelper.GetConversionFactor(); 
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opt = new JigPromptPointOptions(MainClass.lang.PositionalMark.PickInsertionPoint)
            {UserInputControls = UserInputControls.NullResponseAccepted};
            PromptPointResult res = prompts.AcquirePoint(opt);
            if (res.Status == PromptStatus.OK)
            {
                // A point within the global equal-point tolerance of the last one returns
                // NoChange, so the preview is not redrawn.
                if (res.Value.DistanceTo(_pnt1) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = res.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (PositionalMarkBuilder builder = new PositionalMarkBuilder(_pm, _cf))
                {
                    // The circle is created once with radius Size*Scale and the style's colour and
                    // layer, and later draws only re-centre it.
                    if (c == null)
                    {
                        c = new Circle(_pnt1, Vector3d.ZAxis, _pm.Size * builder.Scale) { Color = _pm.Style.Color };
                        c.SetLayer(_pm.Style.LayerName);
                    }
                    else
                    {
                        c.Center = _pnt1;
                    }
                    var ents = builder.GetEntities(c);
                    for (var i = 0; i < ents.Count && !draw.RegenAbort; i++)
                    {
                        // A label whose text is the literal string null is skipped, as in the draw
                        // overrule.
                        if ((ents[i] as DBText) != null && ((DBText)ents[i]).TextString.Equals("null"))
                            continue;
                        draw.Geometry.Draw(ents[i]);
                    }
                }
            }
            return !draw.RegenAbort;
        }

        /// <summary>
        /// Detaches the handler added in the constructor; without this the editor keeps calling
        /// into this jig.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
