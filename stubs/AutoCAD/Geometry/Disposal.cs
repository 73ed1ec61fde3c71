// Stand-in for AutoCAD's geometry library (Autodesk.AutoCAD.Geometry): disposal of the geometry objects.
// The geometry classes hold only managed data, so Dispose has nothing to release. In the full stand-in the
// collections derive from Runtime.DisposableWrapper and Entity3d from Runtime.RXObject; until those land,
// this file alone gives them IDisposable (replace it by the base classes when merging).
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Point3dCollection : IDisposable { public void Dispose() { } }
    public partial class Point2dCollection : IDisposable { public void Dispose() { } }
    public partial class DoubleCollection : IDisposable { public void Dispose() { } }
    public partial class IntegerCollection : IDisposable { public void Dispose() { } }
    public abstract partial class Entity3d : IDisposable { public void Dispose() { } }
}
