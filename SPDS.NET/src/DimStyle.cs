using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET
{
    /// <summary>
    /// A dimension style of the drawing as listed to the user: its name and its record's id.
    /// </summary>
    public class DimStyle
    {
        public string Name { get; set; }
        public ObjectId Id { get; set; }
    }
}
