namespace SPDS.NET.Constants
{
    // Values that the property-palette classes hand to AutoCAD.

    /// <summary>BOOL values of the palette interfaces.</summary>
    internal enum BoolEnum { False = 0, True = 1 }

    /// <summary>Palette categories; App is the plug-in's own category.</summary>
    internal enum PropCategoryEnum { App = 0 }

    /// <summary>COM entity names (AcadEntity.EntityName).</summary>
    internal static class EntityNameStrings
    {
        internal const string Polyline = "AcDbPolyline";
    }
}

namespace SPDS.NET.Props
{
    /// <summary>COM entity name (AcadEntity.EntityName) of an AutoCAD class in EntityTypeEnum; empty for the plug-in's own types.</summary>
    internal static class EntityClass2Str
    {
        internal static string GetEntityStringName(EntityTypeEnum type) => type == EntityTypeEnum.AcDbPolyline || type == EntityTypeEnum.AcDbCircle ? type.ToString() : "";
    }
}
