/*
 * Holds one property descriptor: its ID, the ID of the object it belongs to, its name and its unit
 * type.
 */
using System.Globalization;
namespace SPDS.NET.Entities
{
    internal class BasePropertyClass
    {
        public BasePropertyClass()
        {
        }

        public BasePropertyClass(int id, int objectid, string name, Tables.PropertyUnitTypeEnum unittype)
        {
            this.ID = id;
            this.Name = name;
            this.ObjectID = objectid;
            this.UnitType = unittype;
        }

        public int ID { get; set; }

        public int ObjectID { get; set; }

        public string Name { get; set; }

        public Tables.PropertyUnitTypeEnum UnitType { get; set; }

        /// <summary>
        /// With ID 4, ObjectID 2 and Name "Width" this yields "[4 | 2] Width".
        /// </summary>
        public override string ToString()
        {
            return "[" + ID.ToString(CultureInfo.InvariantCulture) + " | " + ObjectID.ToString(CultureInfo.InvariantCulture) + "] " + Name;
        }
    }
}
