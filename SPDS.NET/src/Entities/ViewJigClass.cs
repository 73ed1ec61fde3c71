/*
 * Single-stage jig that previews a view polyline while the user picks its end point from a fixed
 * start point. Sampler stores the picked point. WorldDraw keeps a two-vertex polyline whose second
 * vertex is one unit from the start toward that point, passes it to ViewBuilder and draws the
 * result. The polyline stays in pline for the caller after the drag.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.GraphicsInterface;

    using System;
    using System.Collections.Generic;

    #endregion Using Directives

    public class ViewJigClass : DrawJig, IDisposable
    {
        #region Fields

        /// <summary>
        /// Fixed start point; it is also the base point of the rubber-band prompt.
        /// </summary>
        private readonly Point3d _pnt1;
        private Point3d _pnt2;
        private readonly ViewClass _v;

        internal Polyline pline;

        private readonly double _cf;

        #endregion Fields

        #region Constructors

        public ViewJigClass(ViewClass v, Point3d p1)
        {
            _pnt1 = p1;
            _v = v;
            _cf = Helpers.DatabaseHelper.GetConversionFactor();
        }

        #endregion Constructors

        #region Methods
        
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var opts = new JigPromptPointOptions(MainClass.lang.View.PickEndPoint)
            {
                BasePoint = _pnt1,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode
            };

            PromptPointResult res = prompts.AcquirePoint(opts);

            if (res.Status == PromptStatus.OK)
            {
                // A point within the global equal-point tolerance of the last one returns
                // NoChange, so no redraw happens.
                if (res.Value.DistanceTo(_pnt2) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;

                _pnt2 = res.Value;
            }
            else
                return SamplerStatus.Cancel;

            return SamplerStatus.OK;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                if (pline == null)
                {
                    pline = new Polyline(2)
                    {
                        Color = _v.Style.Color
                    };

                    SupportClass.SetLayer(pline, _v.Style.LayerName);

                    pline.AddVertexAt(0, SupportClass.Point3DTo2D(_pnt1), 0, 0, 0);
                    // The second vertex only records direction, e.g. _pnt1 (2,2) and _pnt2 (2,7)
                    // give (2,3).
                    pline.AddVertexAt(1, SupportClass.Point3DTo2D( _pnt1 + _pnt1.GetVectorTo(_pnt2).GetNormal()), 0, 0, 0);
                }
                else
                    pline.SetPointAt(1, SupportClass.Point3DTo2D(_pnt1 + _pnt1.GetVectorTo(_pnt2).GetNormal()));

                using (var builder = new ViewBuilder(_v, _cf))
                {
                    List<Entity> lst = builder.GetEntities(pline);

                    for (int i = 0; !draw.RegenAbort && i < lst.Count; i++)
                    {
                        // Texts whose string is literally "null" are skipped.
                        if (lst[i] is DBText && ((DBText)lst[i]).TextString.Equals("null"))
                            continue;

                        draw.Geometry.Draw(lst[i]);
                    }
                }
            }

            // Returns true even when the loop stopped because of a regeneration abort.
            return true;
        }

        public void Dispose()
        {

        }

        #endregion Methods
    }
}
