using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SPDS.NET.Styles
{
    /// <summary>
    /// Shows or hides a property in the property grid at run time.
    /// </summary>
    public static class BrowsableHelper
    {
        /// <summary>
        /// Sets the Browsable flag of the property's own BrowsableAttribute. The descriptor is
        /// cached per type, so the change holds for every object of that type. A property without
        /// its own attribute (the shared Yes/No instances) is left alone.
        /// </summary>
        public static void SetPropVisible(object obj, string propName, bool visible)
        {
            var prop = TypeDescriptor.GetProperties(obj.GetType())[propName];
            if (!(prop?.Attributes[typeof(BrowsableAttribute)] is BrowsableAttribute attr)) return;
            if (ReferenceEquals(attr, BrowsableAttribute.Yes) || ReferenceEquals(attr, BrowsableAttribute.No)) return;
            var field = typeof(BrowsableAttribute).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).FirstOrDefault(f => f.FieldType == typeof(bool));
            field?.SetValue(attr, visible);
        }
    }
}
