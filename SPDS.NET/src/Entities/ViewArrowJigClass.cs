/*
 * Previews a view-arrow polyline while the user drags, in two stages. Sampler stores the picked
 * point in _pnt2 or _pnt3 depending on CurrentInput. WorldDraw builds a two-vertex polyline from
 * _pnt1 pointing toward _pnt2, passes it to ViewBuilder and draws the entities it returns. The
 * polyline is created on the first draw, reused on later draws, and stays in the internal pline
 * field so the caller can read it after the drag.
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

    /// <summary>
    /// Two-stage jig: CurrentInput 0 picks the end point, 1 picks the arrow point; the caller
    /// advances the stage between drags.
    /// </summary>
    public class ViewArrowJigClass : DrawJig, IDisposable
    {
        #region Fields

        /// <summary>
        /// _pnt1 is the fixed base point given to the constructor, _pnt2 is filled in stage 0 and
        /// _pnt3 in stage 1.
        /// </summary>
        private Point3d _pnt1;
        private Point3d _pnt2;
        private Point3d _pnt3;
        private readonly ViewClass _v;

        internal Polyline pline;

        /// <summary>
        /// Backing field for CurrentInput; Sampler switches on it.
        /// </summary>
        private int p_curinput;

        /// <summary>
        /// Conversion factor read once at construction and passed to every ViewBuilder created
        /// during the drag.
        /// </summary>
        private readonly double _cf;

        #endregion Fields

        #region Properties

        public int CurrentInput
        {
            get => p_curinput;

            set => p_curinput = value;
        }

        #endregion Properties

        #region Constructors

        public ViewArrowJigClass(ViewClass v, Point3d p1)
        {
            _pnt1 = p1;
            _v = v;
            _cf = Helpers.DatabaseHelper.GetConversionFactor();
        }

        #endregion Constructors

        #region Methods
       
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions opts;
            PromptPointResult res;

            switch (p_curinput)
            {
                case 0:
                    // NullResponseAccepted lets the user press Enter in stage 0; the status is
                    // then not OK, so _pnt2 keeps its last value and the sampler still returns OK.
                    opts = new JigPromptPointOptions(MainClass.lang.View.PickEndPoint)
                    {
                        BasePoint = _pnt1,
                        UseBasePoint = true,
                        UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NullResponseAccepted
                    };

                    res = prompts.AcquirePoint(opts);

                    if (res.Status == PromptStatus.OK)
                    {
                        // A point within the global equal-point tolerance of the stored one
                        // returns NoChange, which skips a redraw.
                        if (res.Value.DistanceTo(_pnt2) < Tolerance.Global.EqualPoint)
                            return SamplerStatus.NoChange;

                        _pnt2 = res.Value;
                    }                 

                    return SamplerStatus.OK;
                case 1:
                    opts = new JigPromptPointOptions(MainClass.lang.View.PickArrowPoint)
                    {
                        BasePoint = _pnt1,
                        UseBasePoint = true,
                        UserInputControls = UserInputControls.GovernedByOrthoMode
                    };

                    res = prompts.AcquirePoint(opts);

                    if (res.Status == PromptStatus.OK)
                    {
                        if (res.Value.DistanceTo(_pnt3) < Tolerance.Global.EqualPoint)
                            return SamplerStatus.NoChange;

                        _pnt3 = res.Value;
                    }

                    return SamplerStatus.OK;
                // Any stage other than 0 or 1 accepts the sample without reading a point.
                default:
                    return SamplerStatus.OK;
            }
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                // Only the direction toward _pnt2 is kept: the second vertex sits one unit from
                // _pnt1, e.g. _pnt1 (0,0,0) and _pnt2 (10,0,0) give a second vertex at (1,0).
                Vector3d v = _pnt1.GetVectorTo(_pnt2).GetNormal();

                if (pline == null)
                {
                    pline = new Polyline(2)
                    {
                        Color = _v.Style.Color
                    };

                    SupportClass.SetLayer(pline, _v.Style.LayerName);

                    pline.AddVertexAt(0, SupportClass.Point3DTo2D(_pnt1), 0, 0, 0);
                    pline.AddVertexAt(1, SupportClass.Point3DTo2D(_pnt1 + v), 0, 0, 0);
                }
                else
                    pline.SetPointAt(1, SupportClass.Point3DTo2D(_pnt1 + v));

                using (var builder = new ViewBuilder(_v, _cf))
                {                 
                    List<Entity> lst = builder.GetEntities(pline);

                    // Drawing stops as soon as the graphics system reports a regeneration abort.
                    for (int i = 0; !draw.RegenAbort && i < lst.Count; i++)
                    {
                        // ViewBuilder output whose text is literally "null" is not drawn.
                        if (lst[i] is DBText && ((DBText)lst[i]).TextString.Equals("null"))
                            continue;

                        draw.Geometry.Draw(lst[i]);
                    }
                }
            }

            // Returns false when the regeneration was aborted.
            return !draw.RegenAbort;
        }

        public void Dispose()
        {

        }

        #endregion Methods
    }
}
