/*
 * Base for builders that turn an entity data object into AutoCAD entities at a scale factor,
 * keeping the produced entities in a list the builder owns. Derived builders fill _ents.
 * SetEntitiesProps then gives every entity in the list the same layer, colour, line weight and
 * plot style, taken from a source entity or its style. Dispose releases and empties the list.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    public class BaseEntityBuilder<T> : IDisposable where T : BaseEntityClass
    {
        #region Variables

        protected bool _disposed;
        protected readonly T _ent;
        protected double _cf;
        /// <summary>
        /// Everything added here is disposed together with the builder by Dispose(true).
        /// </summary>
        protected readonly List<Entity> _ents = new List<Entity>();

        #endregion

        #region Ctor

        protected BaseEntityBuilder(T ent, double cf)
        {
            _ent = ent;
            _cf = cf;
        }
        ~BaseEntityBuilder()
        {
            Dispose(false);
        }

        #endregion

        #region Properties

        public double Scale
        {
            get
            {
                return _cf;
            }
        }

        #endregion

        #region Methods

        protected virtual void SetEntitiesProps(Entity entity, BaseStyleClass baseStyle)
        {
            Color clr = entity.Color;
            ObjectId lyr = entity.LayerId;
            // An existing entity passes on its own colour and layer. A new one takes them from the
            // style instead, with the layer looked up by its name.
            if (entity.IsNewObject)
            {
                clr = baseStyle.Color;
                lyr = SupportClass.GetLayerIdByName(baseStyle.LayerName);
            }

            foreach (var ent in _ents)
            {
                try
                {
                    // A failed layer assignment is ignored, leaving that entity on its previous
                    // layer while colour, line weight and plot style are still set.
                    ent.LayerId = lyr;
                }
                catch (Exception)
                {
                    // ignored
                }
                ent.Color = clr;
                ent.LineWeight = entity.LineWeight;
                ent.PlotStyleNameId = entity.PlotStyleNameId;
            }

        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the explicit Dispose path releases the entities and sets _disposed. The finalizer's
        /// call with false does nothing, and a repeated Dispose() skips the work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _ents.ForEach(i => i.Dispose());
                    _ents.Clear();
                    _disposed = true;
                }
            }
        }

        #endregion
    }
}
