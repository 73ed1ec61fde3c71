/*
 * Moves a node mark's leader line by a picked offset while previewing the whole mark. The caller
 * supplies the polyline, the node data, a conversion factor and a base point. Sampler records each
 * new cursor point. WorldDraw then shifts the line's first two vertices by the base-to-cursor
 * offset and draws the entities built from a copy of the node. The constructor subscribes to the
 * editor's PointMonitor, so Dispose must be called to unsubscribe.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices.Core;
using SPDS.NET.Entities;

namespace SPDS.NET.Entities
{
    internal class NodeMarkMoveJig : DrawJig, IDisposable
    {
        private Point3d _pnt1;
        internal Point3d Pnt1;
        private Polyline _pline;
        private Point3d _position;
        private readonly Editor _ed;
        private readonly double _cf;
        private readonly NodeMarkClass _node;
        private Point3d _basePoint;
        private readonly Point3d _startPoint;
        private readonly Point3d _endPoint;

        public NodeMarkMoveJig(Polyline pline, NodeMarkClass node, double cf, Point3d basePoint)
        {
            _pline = pline;
            _basePoint = basePoint;
            // The original first two vertices are kept so that every frame offsets from them
            // rather than from the already shifted line.
            _startPoint = _pline.GetPoint3dAt(0);
            _endPoint = _pline.GetPoint3dAt(1);
            _node = node;
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        public Editor Editor => _ed;

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint) { UserInputControls = UserInputControls.GovernedByUCSDetect };
            var res = prompts.AcquirePoint(opts);
            if (res.Status == PromptStatus.OK)
            {
                // A point within tolerance of the previous one returns NoChange, which skips a
                // redraw.
                if (_pnt1.DistanceTo(res.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = res.Value;
                Pnt1 = res.Value;
            }
            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null) return true;
            // A fresh copy per frame keeps the builder from changing the stored node.
            var nodeForDraw = new NodeMarkClass(_node);
            using (var nmb = new NodeMarkBuilder(nodeForDraw, _cf))
            {
                // Example: base (0,0), vertices (10,0) and (20,5), cursor (3,4). The offset is
                // (3,4), so the vertices become (13,4) and (23,9).
                Vector3d diff = _basePoint.GetVectorTo(Pnt1);
                _pline.SetPointAt(0, SupportClass.Point3DTo2D(_startPoint + diff));
                _pline.SetPointAt(1, SupportClass.Point3DTo2D(_endPoint + diff));

                // Text entities whose string is the literal "null" are left out of the preview.
                foreach (Entity ent in nmb.GetEntities(_pline).Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
                    draw.Geometry.Draw(ent);
            }
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }
    }
}
