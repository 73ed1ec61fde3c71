// Stand-in for Autodesk.AutoCAD.Windows.OPM: the Properties palette's property interfaces and a property manager per RX class.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Windows.OPM
{
    public interface IDynamicProperty2
    {
        void GetGUID(out Guid propGUID);
        void GetDisplayName(out string name);
        void IsPropertyEnabled(object pUnk, out int bEnabled);
        void IsPropertyReadOnly(out int bReadonly);
        void GetDescription(out string description);
        void GetCurrentValueName(out string name);
        void GetCurrentValueType(out ushort varType);
        void GetCurrentValueData(object pUnk, ref object varData);
        void SetCurrentValueData(object pUnk, object varData);
        void Connect(object pSink);
        void Disconnect();
    }
    public interface IDynamicEnumProperty
    {
        void GetNumPropertyValues(out int numValues);
        void GetPropValueName(int index, out string valueName);
        void GetPropValueData(int index, ref object valueName);
    }
    public interface ICategorizeProperties
    {
        void MapPropertyToCategory(int dispid, out int propcat);
        void GetCategoryName(int propcat, uint lcid, out string categoryName);
    }
    /// <summary>The palette's notification sink that properties are connected to.</summary>
    public interface IDynamicPropertyNotify2 { }

    /// <summary>The properties registered for one RX class.</summary>
    public sealed class PropertyManager : IDynamicPropertyNotify2
    {
        internal PropertyManager(RXClass c) { Class = c; }
        internal RXClass Class { get; }
        private readonly List<IDynamicProperty2> props = new List<IDynamicProperty2>();
        public IReadOnlyList<IDynamicProperty2> Properties => props;
        /// <summary>Adds a property object (once) and connects it to the palette.</summary>
        public void AddProperty(object property)
        {
            var p = (IDynamicProperty2)property;
            if (!props.Contains(p)) { props.Add(p); p.Connect(this); }
        }
        public void RemoveProperty(object property)
        {
            var p = (IDynamicProperty2)property;
            if (props.Remove(p)) p.Disconnect();
        }
    }

    public static class xOPM
    {
        private static readonly List<PropertyManager> managers = new List<PropertyManager>();
        /// <summary>The property manager of an RX class (made on first use).</summary>
        public static PropertyManager xGetPropertyManager(RXClass rxClass)
        {
            var m = managers.FirstOrDefault(x => x.Class == rxClass || x.Class.Name == rxClass.Name);
            if (m == null) managers.Add(m = new PropertyManager(rxClass));
            return m;
        }
        /// <summary>Every property registered for the object's class or a base class.</summary>
        public static List<IDynamicProperty2> PropertiesFor(Type t)
        {
            var res = new List<IDynamicProperty2>();
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                var c = RXClass.GetClass(t);
                foreach (var m in managers.Where(x => x.Class == c || x.Class.Name == c.Name)) res.AddRange(m.Properties);
            }
            return res;
        }
    }
}
