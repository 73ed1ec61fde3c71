/*
 * FilterPropertyClass and FilterPropertyDataClass are immutable filter descriptors: the first
 * names a property and its unit, and the second adds the comparison operator and the value to
 * apply.
 */
using SPDS.NET.Tables;

namespace SPDS.NET.Entities
{
    internal class FilterPropertyClass
    {
        public FilterPropertyClass(int _id, string _name, PropertyUnitTypeEnum _unit)
        {
            this.ID = _id;
            this.Name = _name;
            this.Unit = _unit;
        }

        public int ID { get; }

        public string Name { get; }

        public PropertyUnitTypeEnum Unit { get; }
    }

    internal class FilterPropertyDataClass : FilterPropertyClass
    {
        public FilterPropertyDataClass(int _id, string _name, PropertyUnitTypeEnum _unit, FilterOperatorEnum _operator, object _value) : base(_id, _name, _unit)
        {
            this.Operator = _operator;
            this.Value = _value;
        }

        public FilterOperatorEnum Operator { get; }

        /// <summary>
        /// Typed as object, so any value is accepted and its type is not checked against Unit here.
        /// </summary>
        public object Value { get; }
    }
}
