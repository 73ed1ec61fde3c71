using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Helpers
{
    /// <summary>
    /// Facts about the working drawing that the builders need.
    /// </summary>
    public static class DatabaseHelper
    {
        /// <summary>
        /// Drawing units per millimetre: sizes of the styles are given in millimetres and are
        /// multiplied by this to get drawing units. A drawing without units counts as millimetres.
        /// </summary>
        public static double GetConversionFactor()
        {
            var units = HostApplicationServices.WorkingDatabase.Insunits;
            return units == UnitsValue.Undefined ? 1.0 : UnitsConverter.GetConversionFactor(UnitsValue.Millimeters, units);
        }
    }
}
