// Stand-in for Autodesk.AutoCAD.Runtime.Overrule: the registry of overrules per RX class, their filters, and the
// dispatch that sends an object's draw/grip/transform/osnap/clone calls through the applicable overrules.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    public abstract class Overrule : RXObject
    {
        private static readonly List<KeyValuePair<RXClass, Overrule>> registry = new List<KeyValuePair<RXClass, Overrule>>();
        public static bool Overruling { get; set; }

        public static void AddOverrule(RXClass targetClass, Overrule overrule, bool addAtLast)
        {
            var p = new KeyValuePair<RXClass, Overrule>(targetClass, overrule);
            if (addAtLast) registry.Add(p); else registry.Insert(0, p);
        }
        public static void RemoveOverrule(RXClass targetClass, Overrule overrule) => registry.RemoveAll(p => Same(p.Key, targetClass) && p.Value == overrule);
        private string xdataApp;
        /// <summary>Only objects carrying xdata of this registered application are overruled.</summary>
        public virtual void SetXDataFilter(string regAppName) => xdataApp = regAppName;

        private bool Accepts(RXObject o)
        {
            if (xdataApp == null) return true;
            if (!(o is DBObject d)) return false;
            using (var rb = d.GetXDataForApplication(xdataApp)) return rb != null;
        }

        private static bool Same(RXClass a, RXClass b) => a == b || (a != null && b != null && a.Name == b.Name);
        private static bool Applies(Type t, RXClass c) { for (; t != null && t != typeof(object); t = t.BaseType) if (Same(RXClass.GetClass(t), c)) return true; return false; }

        /// <summary>The overrules of kind T that handle this object, in calling order.</summary>
        internal static List<Overrule> Chain<T>(RXObject subject) where T : Overrule =>
            !Overruling ? new List<Overrule>() : registry.Where(p => p.Value is T && Applies(subject.GetType(), p.Key)).Select(p => p.Value).Distinct()
                .Where(o => o.Accepts(subject)).ToList();

        private sealed class Frame { internal RXObject Subject; internal Type Kind; internal List<Overrule> Chain; internal int Index; }
        [ThreadStatic] private static List<Frame> frames;

        /// <summary>Starts a call on an object: the first applicable overrule, else the object's own method.</summary>
        internal static R Dispatch<T, R>(RXObject subject, Func<T, R> call, Func<R> own) where T : Overrule
        {
            var chain = Chain<T>(subject);
            if (chain.Count == 0) return own();
            var f = new Frame { Subject = subject, Kind = typeof(T), Chain = chain };
            (frames ?? (frames = new List<Frame>())).Add(f);
            try { return call((T)chain[0]); } finally { frames.Remove(f); }
        }

        /// <summary>The base method of an overrule: the next overrule in the running chain, at the end the object's own method.</summary>
        internal static R Next<T, R>(RXObject subject, Func<T, R> call, Func<R> own) where T : Overrule
        {
            var f = frames?.LastOrDefault(x => ReferenceEquals(x.Subject, subject) && x.Kind == typeof(T));
            if (f == null || f.Index + 1 >= f.Chain.Count) return own();
            f.Index++;
            try { return call((T)f.Chain[f.Index]); } finally { f.Index--; }
        }
    }
}
