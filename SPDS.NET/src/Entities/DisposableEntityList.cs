using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Temporary entities (built for drawing or a jig and never added to a drawing) that are all
    /// disposed at the end of a using block.
    /// </summary>
    public sealed class DisposableEntityList : List<Entity>, IDisposable
    {
        public DisposableEntityList(List<Entity> entities) : base(entities) { }

        public void Dispose()
        {
            foreach (var e in this) e?.Dispose();
            Clear();
        }
    }
}
