/*
 * A two-step interactive jig for placing an axis line. Sampler asks for a point chosen by
 * CurrentInput, which Sampler never changes, so the caller sets it between drags. WorldDraw moves
 * the first two vertices of the given polyline to match and draws the entities AxisLineClass
 * builds from it. A PointMonitor handler keeps the last computed cursor point in _position, and
 * Sampler copies that point whenever a pick succeeds.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Collections.Generic;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Custom jig object definition for axis line. It overrides DrawJig class
    /// </summary>
    public class AxisLineJigClass : DrawJig
    {
        /// <summary>
        /// Raw result of the first prompt; pnt11 holds the monitored cursor point taken at that
        /// same pick.
        /// </summary>
        Point3d pnt1;
        internal Point3d pnt11;
        Point3d pnt2;
        internal Point3d pnt22;
        /// <summary>
        /// Step selector shared by Sampler and WorldDraw: 0 for the first point, 1 for the second,
        /// and any other value draws without moving vertices.
        /// </summary>
        int p_curinput;
        Polyline pline;
        /// <summary>
        /// Written only by ed_PointMonitor, so it holds the point from the latest cursor event.
        /// </summary>
        Point3d _position;
        Editor _ed;
        Autodesk.AutoCAD.ApplicationServices.Document _doc;
        /// <summary>
        /// Shown as the name of the first marker text in the preview.
        /// </summary>
        int axisNumber;
        public AxisLineJigClass(Polyline _pline, int _axisNumber)
        {
            pline = _pline;
            axisNumber = _axisNumber;
            _doc = Application.DocumentManager.MdiActiveDocument;
            _ed = _doc.Editor;
            // The handler is removed from the editor when the running command ends.
            _ed.PointMonitor += new PointMonitorEventHandler(ed_PointMonitor);
            // All three command outcomes share one handler, so the unsubscribing happens however
            // the command finishes.
            _doc.CommandEnded += doc_CommandDone;
            _doc.CommandCancelled += doc_CommandDone;
            _doc.CommandFailed += doc_CommandDone;
        }

        private void doc_CommandDone(object sender, Autodesk.AutoCAD.ApplicationServices.CommandEventArgs e)
        {
            _ed.PointMonitor -= ed_PointMonitor;
            _doc.CommandEnded -= doc_CommandDone;
            _doc.CommandCancelled -= doc_CommandDone;
            _doc.CommandFailed -= doc_CommandDone;
        }
        /// <summary>
        /// Properties
        /// </summary>
        public int CurrentInput
        {
            get { return p_curinput; }
            set { p_curinput = value; }
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            int current = p_curinput;
            switch (current)
            {
                case 0:
                    #region step 1
                    JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.Axis.PickPoint1);
                    PromptPointResult res = prompts.AcquirePoint(jigOpts);
                    if (res.Status == PromptStatus.OK)
                    {
                        pnt1 = res.Value;
                        // Stored alongside pnt1 because step 2 draws the line from pnt11, not from
                        // pnt1.
                        pnt11 = _position;
                    }
                    return SamplerStatus.OK;
                #endregion
                case 1:
                    #region step 2
                    JigPromptPointOptions jigOpts1 = new JigPromptPointOptions(MainClass.lang.Axis.PickPoint2);
                    // Setting a base point makes the editor show a rubber-band line from the first
                    // pick while the second point is dragged.
                    jigOpts1.BasePoint = pnt1;
                    jigOpts1.UseBasePoint = true;
                    jigOpts1.UserInputControls = UserInputControls.GovernedByUCSDetect;

                    PromptPointResult res1 = prompts.AcquirePoint(jigOpts1);
                    if (res1.Status == PromptStatus.OK)
                    {
                        pnt2 = res1.Value;
                        pnt22 = _position;
                    }
                    return SamplerStatus.OK;
                #endregion
                default:
                    return SamplerStatus.OK;
            }

        }


        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                switch (p_curinput)
                {
                    case 0:
                        #region step 1
                        pline.SetPointAt(0, SupportClass.Point3dTo2d(pnt1));
                        pline.SetPointAt(1, new Point2d(pnt1.X, pnt1.Y - 30));
                        #endregion
                        break;
                    case 1:
                        #region step 2
                        pline.SetPointAt(0, SupportClass.Point3dTo2d(pnt11));
                        pline.SetPointAt(1, SupportClass.Point3dTo2d(pnt2));
                        #endregion
                        break;
                }

                // vykreslení modelu s pøíslušnými nastavenímy
                List<Entity> ents = new List<Entity>();
                // A new AxisLineClass is built on every redraw, so the preview uses its default
                // settings apart from the axis number.
                AxisLineClass axis = new AxisLineClass();
                axis.Text1.Name = axisNumber.ToString();
                axis.GetEntities(pline, out ents);
                foreach (Entity ent in ents)
                {
                    draw.Geometry.Draw(ent);
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the point the editor computes for the cursor, for Sampler to copy after a pick.
        /// </summary>
        void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }
    }
}
