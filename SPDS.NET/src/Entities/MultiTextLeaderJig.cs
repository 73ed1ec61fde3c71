/*
 * Places the second point of a new leader: with Pnt1 fixed, each sampled cursor point becomes the
 * end of a two-vertex polyline that is created on the first draw and updated after that. Each
 * redraw also derives the leader's orientation from the line's direction, swaps a left or right
 * text alignment when the orientation flips, and draws the entities MultiTextLeaderBuilder builds
 * from the polyline. Pnt2 and Pline are internal, so they can be read after the drag, and the jig
 * must be disposed to detach its point-monitor handler.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class MultiTextLeaderJig : DrawJig, IDisposable
    {
        #region Constructors

        public MultiTextLeaderJig(MultiTextLeaderClass mt, Point3d p1)
        {
            Pnt1 = p1;
            _mtl = mt;
            _cf = DatabaseHelper.GetConversionFactor();
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            _ed.PointMonitor += ed_PointMonitor;
        }

        #endregion

        #region Properties

        public int CurrentInput
        {
            get { return _pCurinput; }
            set { _pCurinput = value; }
        }

        #endregion

        #region Fields

        internal Point3d Pnt1;
        internal Point3d Pnt2;
        internal Point3d Pnt22;
        /// <summary>
        /// Null until the first WorldDraw; after that the same polyline is reused and only vertex 1
        /// changes.
        /// </summary>
        internal Polyline Pline;

        private int _pCurinput;
        private readonly MultiTextLeaderClass _mtl;
        private readonly double _cf;
        private Editor _ed;
        private Point3d _position;

        #endregion

        #region Events handlers

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }

        #endregion

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The rubber band runs from Pnt1 and follows ortho mode; Enter is accepted, and then
            // Pnt2 keeps its last value because only an OK result updates it.
            JigPromptPointOptions jppo = new JigPromptPointOptions(MainClass.lang.MultiTextLeader.PickPoint2)
            {
                BasePoint = Pnt1,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted
            };
            PromptPointResult dres = prompts.AcquirePoint(jppo);

            if (dres.Status == PromptStatus.OK)
            {
                // A point within EqualPoint tolerance of the current Pnt2 returns NoChange, so no
                // redraw happens.
                if (Pnt2.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
                {
                    return SamplerStatus.NoChange;
                }
                Pnt2 = dres.Value;
                Pnt22 = dres.Value;
            }

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                if (Pline == null)
                {
                    // Colour and layer come from the leader's style.
                    Pline = new Polyline { Color = _mtl.Style.Color };
                    Pline.SetLayer(_mtl.Style.LayerName);
                    Pline.AddVertexAt(0, Pnt1.Point3DTo2D(), 0, 0, 0);
                    Pline.AddVertexAt(1, Pnt2.Point3DTo2D(), 0, 0, 0);
                }
                else
                {
                    Pline.SetPointAt(1, Pnt2.Point3DTo2D());
                }

                // The previous orientation is kept so a flip can be detected after it is
                // recomputed.
                OrientationSideEnum or = _mtl.Orientation;
                using (Line line = new Line(Pnt1, Pnt2))
                {
                    var ang = line.Angle;
                    // A line within EqualPoint of straight up (PI/2) or straight down (3PI/2)
                    // keeps the previous orientation, so a vertical leader does not flip.
                    if (Math.Abs(ang - Math.PI / 2) > Tolerance.Global.EqualPoint &&
                        Math.Abs(ang - Math.PI * 3 / 2) > Tolerance.Global.EqualPoint)
                    {
                        // Line.Angle runs from 0 to 2PI; the right half-plane gives Rigth and the
                        // left gives Left. For example, 0.3 rad gives Rigth and 2.0 rad gives
                        // Left.
                        if (ang >= 0 && ang < Math.PI / 2 || ang >= Math.PI * 3 / 2 && ang <= Math.PI * 2)
                            _mtl.Orientation = OrientationSideEnum.Rigth;
                        else
                            _mtl.Orientation = OrientationSideEnum.Left;
                    }
                }

                // When the orientation flips, Left alignment becomes Rigth and any other
                // non-Center value becomes Left; Center is never changed. For example, a switch
                // from Rigth to Left turns a Left alignment into Rigth.
                if (or != _mtl.Orientation && _mtl.TextAlignment != AlignmentSideEnum.Center)
                {
                    _mtl.TextAlignment = _mtl.TextAlignment == AlignmentSideEnum.Left
                                             ? AlignmentSideEnum.Rigth
                                             : AlignmentSideEnum.Left;
                }

                using (MultiTextLeaderBuilder mtlb = new MultiTextLeaderBuilder(_mtl, _cf))
                {
                    var entities = mtlb.GetEntities(Pline);
                    for (int i = 0; !draw.RegenAbort && i < entities.Count; i++)
                    {
                        if (!((entities[i] is DBText && ((DBText) entities[i]).TextString.Equals("null"))))
                            draw.Geometry.Draw(entities[i]);
                    }
                }
            }
            return true;
        }

        #region IDisposable

        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }

        #endregion
    }
}
