/*
 * Lets the user pick a dip key's text point while previewing the result against a fixed line.
 * Sampler stores each ortho-governed pick in pnt3; WorldDraw projects it onto the infinite line,
 * writes TextPoint and Skew into the shared DipKeyClass, and draws what a fresh DipKeyBuilder
 * produces from one Polyline reused across frames. A PointMonitor handler records the raw cursor,
 * which is kept in pnt33 beside pnt3. Dispose must be called to unhook that handler and dispose
 * the Polyline.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;

namespace SPDS.NET.Entities
{
    public class DipKeyJigClass : DrawJig, IDisposable
    {
        public int CurrentInput { get => p_curinput; set => p_curinput = value; }
        private int p_curinput = 0;

        private Point3d pnt1;
        private Point3d pnt2;
        internal Point3d pnt3;
        /// <summary>
        /// Cursor position captured in the same sample as pnt3, without the ortho adjustment.
        /// </summary>
        internal Point3d pnt33;
        private readonly DipKeyClass _dk;
        private Line _line;
        /// <summary>
        /// Created on the first WorldDraw and reused afterwards; Dispose releases it.
        /// </summary>
        internal Polyline pline;

        private Editor _ed;
        private Point3d _position;
        private readonly double _cf;

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            // The monitor reports the cursor position unaffected by ortho.
            this._position = e.Context.ComputedPoint;
        }

        public DipKeyJigClass(DipKeyClass dk, Line line)
        {
            _dk = dk;
            _line = line;
            _cf = Helpers.DatabaseHelper.GetConversionFactor();

            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Must be balanced by Dispose, otherwise the handler stays attached to the editor.
            _ed.PointMonitor += ed_PointMonitor;
        }

        // Sampler is called multiple times and is the main body of
        // our jig
        // Set the drag status based on the result of our user input
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The base point is pnt1, which WorldDraw sets five units back along the line from the
            // projected point, and stays at its default before the first draw.
            JigPromptPointOptions jpp = new JigPromptPointOptions(MainClass.lang.DipKey.PickTextPoint)
            {
                BasePoint = pnt1,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted
            };
            var res = prompts.AcquirePoint(jpp);

            if (res.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                // A pick within tolerance of the last one returns NoChange, so the preview is not
                // redrawn.
                if (this.pnt3.DistanceTo(res.Value) < Autodesk.AutoCAD.Geometry.Tolerance.Global.EqualPoint)
                    return Autodesk.AutoCAD.EditorInput.SamplerStatus.NoChange;
                else
                {
                    this.pnt3 = res.Value;
                    this.pnt33 = this._position;
                    return Autodesk.AutoCAD.EditorInput.SamplerStatus.OK;
                }
            }
            // Any status other than OK, including an empty response, ends the jig with Cancel.
            return Autodesk.AutoCAD.EditorInput.SamplerStatus.Cancel;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (Xline xl = new Xline())
                {
                    xl.BasePoint = _line.StartPoint;
                    xl.SecondPoint = _line.EndPoint;

                    // pnt2 is the foot of the perpendicular from the picked point onto the
                    // infinite line through _line.
                    pnt2 = xl.GetClosestPointTo(pnt3, false);

                    double dist = xl.GetDistAtPoint(pnt2);
                    pnt1 = xl.GetPointAtDist(dist - 5);

                    // Color and layer are set once at creation; later frames only move the two
                    // vertices.
                    if (this.pline == null)
                    {
                        pline = new Polyline(2) { Color = _dk.Style.Color };
                        SupportClass.SetLayer(pline, _dk.Style.LayerName);
                        pline.AddVertexAt(0, SupportClass.Point3DTo2D(_line.StartPoint), 0.0, 0.0, 0.0);
                        pline.AddVertexAt(1, SupportClass.Point3DTo2D(_line.EndPoint), 0.0, 0.0, 0.0);
                    }
                    else
                    {
                        pline.SetPointAt(0, SupportClass.Point3DTo2D(_line.StartPoint));
                        pline.SetPointAt(1, SupportClass.Point3DTo2D(_line.EndPoint));
                    }

                    _dk.TextPoint = pnt3;
                    // The segment vector becomes the run and rise that FormatValue reads; a line
                    // from (0,0) to (10,2) gives Skew (10,2), shown as a ratio of "1:5".
                    _dk.Skew = new Vector2d(_line.EndPoint.X - _line.StartPoint.X, _line.EndPoint.Y - _line.StartPoint.Y);

                    // A fresh builder on every frame starts with an empty entity list.
                    using (var builder = new DipKeyBuilder(_dk, _cf))
                    {
                        var ents = builder.GetEntities(pline);

                        for (int i = 0; i < ents.Count && !draw.RegenAbort; ++i)
                        {
                            if (ents[i] is DBText text)
                            {
                                if (string.Compare(text.TextString, "null", StringComparison.Ordinal) == 0)
                                {
                                    continue;
                                }
                            }
                            draw.Geometry.Draw(ents[i]);
                        }
                    }
                }
            }
            

            // Reports failure when the regeneration was aborted partway through drawing.
            return !draw.RegenAbort;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
            pline?.Dispose();
        }
    }
}
