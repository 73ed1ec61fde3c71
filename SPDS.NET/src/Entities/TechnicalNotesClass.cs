/*
 * Declares an empty class with only a parameterless constructor and no other members.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    public class TechnicalNotesClass
    {
        public TechnicalNotesClass()
        {
        }
    }
}
