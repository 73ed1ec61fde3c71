namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.GraphicsInterface;

    using Helpers;
    using Exceptions;

    using System;
    using System.Linq;

    using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

    /// <summary>
    /// Класс позволяет передвигать графический примитив выноски в реальном времени
    /// </summary>
    public sealed class CrestedMoveLeaderJig : DrawJig, IDisposable
    {
        #region Переменные

        /// <summary>
        /// Буффер для хранения точки
        /// </summary>
        internal Point3d lastPnt;

        /// <summary>
        /// Данные для создания/редактирования выноски
        /// </summary>
        private CrestedLeaderClass _cl;

        /// <summary>
        /// Буффер для хранения построенного графического примитива выноски
        /// </summary>
        internal Polyline pline;

        /// <summary>
        /// Коэффициент перевода единиц измерения в текущую единицу измерения чертежа
        /// </summary>
        private readonly double _cf;

        #endregion Переменные

        #region Конструкторы

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CrestedMoveLeaderJig"/>
        /// </summary>
        /// <param name="pl">
        /// Выделеный примитив
        /// </param>
        /// <param name="cl">
        /// Данные о выноске
        /// </param>
        public CrestedMoveLeaderJig(Polyline pl, CrestedLeaderClass cl)
        {
            this._cl = cl;
            this._cf = DatabaseHelper.GetConversionFactor();
            // All edits go to a clone, so the selected entity is not changed by the drag itself.
            // Dispose releases the clone.
            this.pline = (Polyline)pl.Clone();
        }
        #endregion Конструкторы

        #region Методы

        /// <summary>
        /// Запрашивает точки построения для графического примитива
        /// </summary>
        /// <param name="prompts">
        /// Подсказки для пользователя
        /// </param>
        /// <returns>
        /// Статус действия пользователя
        /// </returns>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions promptPointOptions = new JigPromptPointOptions(MainClass.lang.CrestedLeader.PickLeader)
            {
                UserInputControls = UserInputControls.GovernedByOrthoMode | UserInputControls.NoNegativeResponseAccepted
            };

            var res = prompts.AcquirePoint(promptPointOptions);

            if (res.Status == PromptStatus.OK)
            {
                // An identical point returns NoChange and skips a redraw.
                if (this.lastPnt == res.Value)
                {
                    return SamplerStatus.NoChange;
                }

                this.lastPnt = res.Value;
            }

            return SamplerStatus.OK;
        }

        /// <summary>
        /// Используется для графического отрисовывания примитива выноски в реальном времени.
        /// </summary>
        /// <param name="draw">
        /// A world draw object
        /// </param>
        /// <returns>
        /// Правдивость/ложность
        /// </returns>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry == null)
            {
                return false;
            }

            try
            {
                CrestedLeaderBuilder cb = new CrestedLeaderBuilder(this._cl, this._cf);

                // Arrow points are read as absolute positions before the leader moves, so the
                // arrows stay in place. For example, an arrow at (50,0) with vertex 0 moving from
                // (40,0) to (45,5) changes its offset from (10,0) to (5,-5).
                var arrowPoints = cb.GetArrowPoints(this.pline);

                var _res = cb.BuildCrestedLeader(SupportClass.Point3DTo2D(this.lastPnt), arrowPoints, this._cl.LeaderAngle, this._cl.Orientation);

                // The built polylines are disposed once their vertices have been copied.
                using (DisposableEntityList del = new DisposableEntityList(_res.Cast<Entity>().ToList()))
                {
                    var leader = this._cl.Orientation == OrientationSideEnum.Rigth ? _res.First() : _res.Last();

                    this.pline.SetPointAt(0, leader.GetPoint2dAt(0));
                    this.pline.SetPointAt(1, leader.GetPoint2dAt(1));
                    this.pline.SetPointAt(2, leader.GetPoint2dAt(2));

                    Point2d p0 = this.pline.GetPoint2dAt(0);

                    // _cl is rewritten on every frame, so after the drag it holds the offsets for
                    // the last drawn position.
                    this._cl.ArrowPoints.Clear();

                    this._cl.ArrowPoints.AddRange(arrowPoints.Select(i => p0.GetVectorTo(i)).Where(i => i.Length > 0));
                }
            }
            catch (CrestedLeaderBuildException) { }

            using (CrestedLeaderBuilder cb = new CrestedLeaderBuilder(this._cl, this._cf))
            {
                var _res = cb.GetEntities(this.pline);

                for (int i = 0; !draw.RegenAbort && i < _res.Count; i++)
                {
                    Entity ent = _res[i];

                    if (!(ent is DBText dbText) || (dbText.TextString != "null"))
                    {
                        draw.Geometry.Draw(ent);
                    }
                }
            }

            return !draw.RegenAbort;
        }

        public void Dispose()
        {
            pline?.Dispose();
            // Clearing the reference makes a second call do nothing.
            pline = null;
        }

        #endregion
    }
}
