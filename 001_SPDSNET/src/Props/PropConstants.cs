namespace SPDS.NET.Constants
{
    // Values that the property-palette classes hand to AutoCAD.

    /// <summary>VARIANT type codes of property values.</summary>
    internal static class PropData
    {
        internal const ushort Double = 5;   // VT_R8
    }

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
    /// <summary>VARIANT type codes under the names the property classes use.</summary>
    internal enum VariantType : ushort
    {
        ENUM = 3,            // VT_I4
        DOUBLE = 5,          // VT_R8
        VariantString = 8,   // VT_BSTR
        BOOLEAN = 11,        // VT_BOOL
        VariantBoolean = 11,
    }

    internal enum VbsVarTypeEnum : ushort { ovbString = 8, ovbBoolean = 11 }

    internal enum varEnum : ushort { VT_R8 = 5, VT_USERDEFINED = 29 }

    internal enum VarType : ushort { VT_R8 = 5 }

    /// <summary>COM entity name (AcadEntity.EntityName) of an AutoCAD class in EntityTypeEnum; empty for the plug-in's own types.</summary>
    internal static class EntityClass2Str
    {
        internal static string GetEntityStringName(EntityTypeEnum type) => type == EntityTypeEnum.AcDbPolyline || type == EntityTypeEnum.AcDbCircle ? type.ToString() : "";
    }
}
