/*
 * Previews an area marker while the user picks its insertion point. Sampler keeps the last
 * acquired point in pnt_cur and accepts an empty response. WorldDraw uses that point to set the
 * marker's offset from the polyline's first vertex, raises the measurement scale when needed, and
 * draws the built entities, plus the polyline when the border is shown, all in color 151. The
 * marker passed in, or a new one, is changed in place and exposed through Marker.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using SPDS.NET.Helpers;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Language;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Entities
{
    public class AreaMarkerJigClass2 : DrawJig
    {
        public AreaMarkerJigClass2(Polyline pline, AreaMarkerClass am = null)
        {
            _pline = pline;
            _am = am != null ? am : new AreaMarkerClass();
        }

        public AreaMarkerClass Marker { get { return _am; } }
        internal Point3d pnt_cur;
        readonly AreaMarkerClass _am;
        readonly Polyline _pline;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jigOpts = new JigPromptPointOptions(MainClass.lang.AreaMarker.PickInsertionPoint)
            {UserInputControls = UserInputControls.NullResponseAccepted};

            var res = prompts.AcquirePoint(jigOpts);
            if (res.Status == PromptStatus.Cancel || res.Status == PromptStatus.Error)
            {
                return SamplerStatus.Cancel;
            }

            if (res.Value.DistanceTo(pnt_cur) < Tolerance.Global.EqualPoint)
            {
                return SamplerStatus.NoChange;
            }

            // Only an OK result moves pnt_cur. A null response still returns OK and keeps the
            // previous point.
            if (res.Status == PromptStatus.OK)
            {
                pnt_cur = res.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // The area is converted by squaring the linear factor; for example, factor 0.001
                // turns 2,000,000 square drawing units into 2.
                var factor = SupportClass.GetAreaConversionFactor();
                var area = _pline.Area*factor*factor;
                // The shared marker is changed on every frame, so Marker ends up with the offset
                // of the last sampled point.
                _am.MarkOffset = _pline.GetPoint3dAt(0).GetVectorTo(pnt_cur);
                // Raises MeasurementScale by powers of ten until the scaled area reaches 1, e.g.
                // area 0.05 with scale 1 becomes scale 100 (5). A zero area leaves the scale as
                // it is.
                while (area > 0 && area*_am.MeasurementScale < 1)
                {
                    _am.MeasurementScale *= 10;
                }
                using (var abuilder = new AreaMarkerBuilder(_am, DatabaseHelper.GetConversionFactor()))
                {
                    var ents = abuilder.GetEntities(_pline);
                    foreach (var ent in ents)
                    {
                        ent.ColorIndex = 151;
                        draw.Geometry.Draw(ent);
                    }
                }

                if (_am.ShowBorder)
                {
                    _pline.ColorIndex = 151;
                    draw.Geometry.Draw(_pline);
                }
            }

            return true;
        }

    }
}
