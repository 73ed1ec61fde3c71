/*
 * Drag jig used to place a node mark: each sample reads the picked point and the preview draws the
 * builder's entities around it. A two-vertex polyline is created on the first draw and moved
 * afterwards, and the caller reads it through pline when the drag ends. The constructor subscribes
 * to the editor's point monitor and Dispose removes the subscription, so each jig must be
 * disposed.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class NodeMarkJigClass : DrawJig, IDisposable
    {
        /// <summary>
        /// The picked point, which becomes the polyline's start point and therefore the circle
        /// center.
        /// </summary>
        internal Point3d pnt1;
        /// <summary>
        /// The point monitor's computed cursor point, captured at the same sample as pnt1.
        /// </summary>
        internal Point3d pnt11;
        /// <summary>
        /// The second vertex, which lies half a diameter to the right of pnt1.
        /// </summary>
        internal Point3d pnt2;

        private readonly NodeMarkClass _nm;
        internal Polyline pline;
        private readonly Editor _ed;
        private Point3d _position;
        private readonly double _cf;

        /// <summary>
        /// Конструктор выноски
        /// </summary>
        public NodeMarkJigClass(NodeMarkClass nm)
        {
            _nm = nm;
            _cf = DatabaseHelper.GetConversionFactor();
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // The handler stays attached to the editor until Dispose is called.
            _ed.PointMonitor += ed_PointMonitor;
        }
        /// <summary>
        /// Считывание координат курсора
        /// </summary>
        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }
        /// <summary>
        /// Обработчик событий мыши
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opt = new JigPromptPointOptions(MainClass.lang.NodeMark.PickPoint)
            {
                UserInputControls = UserInputControls.NullResponseAccepted
            };
            var dres = prompts.AcquirePoint(opt);
            if (dres.Status == PromptStatus.OK)
            {
                // Moves smaller than the global point tolerance report NoChange, so the preview is
                // not redrawn.
                if (pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                pnt1 = dres.Value;
                pnt11 = _position;
            }
            // OK is returned for every other case, including non-OK prompt results; in those cases
            // the points keep their previous values.
            return SamplerStatus.OK;
        }
        /// <summary>
        /// Обработчик перерисовки в зависимости от текущих значений (перемещение точек)
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // For a diameter of 10, a factor of 1 and pnt1 at (0,0,0), pnt2 is (5,0,0). The
                // builder uses only the start point, so this vertex just gives the polyline a
                // length.
                pnt2 = new Point3d(pnt1.X + _nm.Diameter / 2 * _cf, pnt1.Y,
                    pnt1.Z);
                // The polyline is created only once, with the style's color and layer. Later
                // redraws only move its two vertices.
                if (pline == null)
                {
                    pline = new Polyline(2) {Color = _nm.Style.Color};
                    SupportClass.SetLayer(pline, _nm.Style.LayerName);
                    pline.AddVertexAt(0, SupportClass.Point3DTo2D(pnt1), 0.0, 0.0, 0.0);
                    pline.AddVertexAt(1, SupportClass.Point3DTo2D(pnt2), 0.0, 0.0, 0.0);
                }
                else
                {
                    pline.SetPointAt(0, SupportClass.Point3DTo2D(pnt1));
                    pline.SetPointAt(1, SupportClass.Point3DTo2D(pnt2));
                }
                using (var nmb =new NodeMarkBuilder(_nm,_cf))
                {
                    var ents = nmb.GetEntities(pline);
                    for (var i = 0; !draw.RegenAbort && i < ents.Count; i++)
                    {
                        var dbt = ents[i] as DBText;
                        // Hides the "null" placeholder text that the builder creates when there is
                        // no sheet number.
                        if (dbt != null && dbt.TextString.Equals("null")) continue;
                        draw.Geometry.Draw(ents[i]);
                    }
                }
            }
            // Returns false when the regeneration was aborted partway through.
            return !draw.RegenAbort;
        }
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
