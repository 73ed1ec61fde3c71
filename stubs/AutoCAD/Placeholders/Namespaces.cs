// Stand-in for namespaces the plug-in imports without using a type from them (one empty marker type each).
namespace Autodesk.AutoCAD.BoundaryRepresentation { public static class __BrepNs { } }
namespace Autodesk.AutoCAD.DatabaseServices.Filters { public static class __FiltersNs { } }
namespace Autodesk.AutoCAD.GraphicsSystem { public static class __GsNs { } }
namespace Autodesk.AutoCAD.Internal.Core { public static class __CoreNs { } }
namespace Autodesk.AutoCAD.Internal.DatabaseServices { public static class __IntDbNs { } }
namespace Autodesk.AutoCAD.Internal.DynamicProperties { public static class __DynPropsNs { } }
namespace Autodesk.AutoCAD.Internal.PropertyInspector { public static class __PropInspNs { } }
namespace Autodesk.AutoCAD.PlottingServices { public static class __PlotNs { } }
namespace Autodesk.AutoCAD.Windows.Data { public static class __WindowsDataNs { } }
namespace Autodesk.AutoCAD.Windows.ToolPalette { public static class __ToolPaletteNs { } }
