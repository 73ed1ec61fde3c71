// TEMPORARY stand-in placeholders (AutoCAD database services build alone): minimal copies of types owned by
// GI (Drawable, Color), DBENT (Entity, LineWeight, FontDescriptor), GEOM (Point3d, Vector3d) and APP
// (SystemVariableChangedEventArgs/Handler). DELETE this file at merge.
namespace Autodesk.AutoCAD.GraphicsInterface { public abstract partial class Drawable : Autodesk.AutoCAD.Runtime.RXObject { public virtual Autodesk.AutoCAD.DatabaseServices.ObjectId Id => default; } }
namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class Entity : DBObject { public virtual ObjectId LayerId { get; set; } }
    public enum LineWeight { ByLayer = -1, LineWeight015 = 15, LineWeight060 = 60 }
    public struct FontDescriptor { public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily) { TypeFace = typeFace; } public string TypeFace { get; } }
}
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByAci = 195 }
    public sealed class Color : Autodesk.AutoCAD.Runtime.RXObject { public ColorMethod ColorMethod { get; private set; } public short ColorIndex { get; private set; } public static Color FromColorIndex(ColorMethod m, short i) => new Color { ColorMethod = m, ColorIndex = i }; }
}
namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d { public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; } public double X, Y, Z; }
    public struct Vector3d { public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; } public double X, Y, Z; }
}
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class SystemVariableChangedEventArgs : System.EventArgs { public SystemVariableChangedEventArgs(string name, bool changed) { Name = name; } public virtual string Name { get; } }
    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);
}
