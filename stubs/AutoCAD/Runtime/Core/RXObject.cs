// Stand-in for AutoCAD's database services runtime roots (DisposableWrapper, RXObject, RXClass): plain managed
// objects; the "unmanaged object" is a unique number per wrapper.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class DisposableWrapper : MarshalByRefObject, IDisposable
    {
        static long s_next;
        IntPtr _ptr = New();
        static IntPtr New() => new IntPtr(Interlocked.Increment(ref s_next));
        public IntPtr UnmanagedObject => IsDisposed ? IntPtr.Zero : _ptr;
        public bool IsDisposed { get; private set; }
        public void Dispose() { if (!IsDisposed) Dispose(true); }
        /// <summary>Releases the wrapper; overrides that keep the object alive (database-resident objects) do not call base.</summary>
        protected virtual void Dispose(bool disposing) => IsDisposed = true;
        internal void Renew() { _ptr = New(); IsDisposed = false; }
    }

    public abstract class RXObject : DisposableWrapper
    {
        public static RXClass GetClass(Type t) => RXClass.Of(t);
        /// <summary>A shallow copy with its own unmanaged identity; DBObject overrides it with a full copy.</summary>
        public virtual object Clone() { var c = (RXObject)MemberwiseClone(); c.Renew(); return c; }
    }

    /// <summary>Runtime class of a managed type: one instance per type, named like the product names its classes.</summary>
    public class RXClass : RXObject
    {
        static readonly Dictionary<Type, RXClass> s_all = new Dictionary<Type, RXClass>();
        static readonly Dictionary<string, string> s_dxf = new Dictionary<string, string>
        {
            ["Polyline"] = "LWPOLYLINE", ["Polyline2d"] = "POLYLINE", ["DBText"] = "TEXT", ["DBPoint"] = "POINT",
            ["BlockReference"] = "INSERT", ["Table"] = "ACAD_TABLE", ["MLeader"] = "MULTILEADER", ["AttributeDefinition"] = "ATTDEF",
            ["AttributeReference"] = "ATTRIB", ["BlockTableRecord"] = "BLOCK_RECORD", ["LayerTableRecord"] = "LAYER",
            ["LinetypeTableRecord"] = "LTYPE", ["TextStyleTableRecord"] = "STYLE", ["DimStyleTableRecord"] = "DIMSTYLE",
            ["RegAppTableRecord"] = "APPID", ["DBDictionary"] = "DICTIONARY", ["RasterImage"] = "IMAGE", ["TableStyle"] = "TABLESTYLE",
        };
        RXClass(Type t) { ManagedType = t; }
        internal Type ManagedType { get; }
        internal static RXClass Of(Type t) { if (t == null) throw new ArgumentNullException(nameof(t)); lock (s_all) { if (!s_all.TryGetValue(t, out var c)) s_all[t] = c = new RXClass(t); return c; } }
        bool IsDb => ManagedType.Namespace == "Autodesk.AutoCAD.DatabaseServices";
        public virtual string Name
        {
            get
            {
                string n = ManagedType.Name, ns = ManagedType.Namespace ?? "";
                if (IsDb) return n == "Polyline2d" ? "AcDb2dPolyline" : "AcDb" + (n.StartsWith("DB") ? n.Substring(2) : n);
                if (ns.StartsWith("Autodesk.AutoCAD.")) return (ns.EndsWith(".GraphicsInterface") ? "AcGi" : "AcRx") + (n.StartsWith("RX") ? n.Substring(2) : n);
                return n;
            }
        }
        /// <summary>DXF entity/object name; empty for abstract classes, which have none.</summary>
        public virtual string DxfName => ManagedType.IsAbstract || !IsDb ? "" : s_dxf.TryGetValue(ManagedType.Name, out var d) ? d : ManagedType.Name.EndsWith("Dimension") ? "DIMENSION" : ManagedType.Name.ToUpperInvariant();
        public override object Clone() => this;
        public override string ToString() => Name;
    }
}
