/*
 * Previews moving an axis sideways. Each sampled cursor point shifts both vertices of the
 * two-vertex polyline so that its second vertex lands on the cursor. Every redraw then rebuilds
 * the axis graphics from that polyline through AxisLineBuilder. A dashed amber line links the
 * fixed base point to the moved second vertex as a guide. The polyline passed in is changed in
 * place, so after the drag the caller's polyline already holds the new position.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using acgi = Autodesk.AutoCAD.GraphicsInterface;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс абриса при графическом смещении оси
    /// </summary>
    internal class AxisLine2Jig : DrawJig
    {
        private Point3d _pnt1;
        private readonly Point3d _basePoint;
        private readonly Polyline _pline;
        private ObjectId _dashedId;
        private readonly double _cf;
        private readonly AxisLineClass _axis;

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="pline"></param>
        /// <param name="basePoint"></param>
        /// <param name="axis"></param>
        /// <param name="cf"></param>
        public AxisLine2Jig(Polyline pline, Point3d basePoint, AxisLineClass axis, double cf)
        {
            // The guide line is drawn only when this lookup gives a non-null id; without it the
            // axis preview is still drawn.
            _dashedId = SupportClass.GetLineTypeId("DASHED");
            _basePoint = basePoint;
            _pline = pline;
            _axis = axis;
            _cf = cf;
        }

        /// <summary>
        /// Метод запроса интерактивных данных
        /// </summary>
        /// <param name="prompts"></param>
        /// <returns></returns>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.Axis.PickOffset)
            {
                BasePoint = _basePoint,
                UseBasePoint = true,
                UserInputControls = UserInputControls.GovernedByOrthoMode
                                    | UserInputControls.NullResponseAccepted
                                    | UserInputControls.GovernedByUCSDetect
                                    | UserInputControls.UseBasePointElevation
            };
            PromptPointResult rezPoint = prompts.AcquirePoint(jigOpts);
            if (rezPoint.Status == PromptStatus.OK)
            {
                // A point within the global point tolerance of the last one returns NoChange, so
                // no redraw happens; the first sample is compared with the default origin.
                if (_pnt1.DistanceTo(rezPoint.Value) < Tolerance.Global.EqualPoint) return SamplerStatus.NoChange;
                _pnt1 = rezPoint.Value;
                
                // The shift is measured from the current second vertex, not from the base point.
                // With vertex 1 at (10,50) and the cursor at (40,50), s1 is (30,0) and both
                // vertices move 30 along X, so the axis keeps its length and direction.
                Point3d p1 = _pline.GetPoint3dAt(1);
                Vector3d vect1 = new Vector3d(p1.X, p1.Y, p1.Z);

                Vector3d vect2 = new Vector3d(_pnt1.X, _pnt1.Y, _pnt1.Z);
                Vector3d s1 = vect2 - vect1;

                _pline.SetPointAt(0, (_pline.GetPoint3dAt(0) + s1).Point3DTo2D());
                _pline.SetPointAt(1, (_pline.GetPoint3dAt(1) + s1).Point3DTo2D());

                return SamplerStatus.OK;
            }

            // Any status other than OK, including an accepted null response, ends the jig with
            // Cancel.
            return SamplerStatus.Cancel;
        }

        /// <summary>
        /// Метод отрисовки результата
        /// </summary>
        /// <param name="draw"></param>
        /// <returns></returns>
        protected override bool WorldDraw(acgi.WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
                using (AxisLineBuilder a = new AxisLineBuilder(_axis, _cf))
                {
                    var objs = a.GetEntities(_pline);
                    foreach (Entity ent in objs) draw.Geometry.Draw(ent);
                }

                if (!_dashedId.IsNull)
                {
                    using (Line l = new Line(_basePoint, _pline.GetPoint3dAt(1))
                    {
                        LinetypeId = _dashedId,
                        Color = Color.FromRgb(240, 180, 30)
                    })
                        draw.Geometry.Draw(l);
                }
            }
            return true;
        }
    }
}
