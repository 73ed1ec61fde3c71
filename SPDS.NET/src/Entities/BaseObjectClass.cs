/*
 * Describes one drawing object type by a numeric ID, an enum Type and a display Name, with its
 * property descriptors in Props. GetProp looks a descriptor up by ID or by name, and ToString
 * renders the object as "[ID] Name".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace SPDS.NET.Entities
{
    internal class BaseObjectClass
    {
        public BaseObjectClass()
        {
        }

        /// <summary>
        /// ID is the enum member's underlying numeric value and Props starts as an empty list; the
        /// parameterless constructor creates no list, so Props must be assigned before GetProp is
        /// called.
        /// </summary>
        public BaseObjectClass(Tables.ObjectTypeEnum _type, string _name)
        {
            this.Type = _type;
            this.ID = Convert.ToInt32(_type, CultureInfo.InvariantCulture);
            this.Name = _name;
            this.Props = new List<BasePropertyClass>();
        }

        public Tables.ObjectTypeEnum Type { get; set; }

        public int ID { get; set; }

        public string Name { get; set; }

        public virtual List<BasePropertyClass> Props { get; set; }

        public virtual List<FilterPropertyClass> FilterProps()
        {
            return new List<FilterPropertyClass>();
        }

        /// <summary>
        /// Both GetProp overloads return the first match in Props order or null; the name match is
        /// exact and case-sensitive.
        /// </summary>
        public BasePropertyClass GetProp(int _id)
        {
            return (from p in this.Props where p.ID == _id select p).FirstOrDefault();
        }

        public BasePropertyClass GetProp(string _name)
        {
            return (from p in this.Props where p.Name == _name select p).FirstOrDefault();
        }

        public override string ToString()
        {
            return "[" + ID.ToString(CultureInfo.InvariantCulture) + "] " + Name;
        }
    }
}
