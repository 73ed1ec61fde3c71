// Stand-in for Autodesk.AutoCAD.Colors: Color (by layer/block, index or true colour), EntityColor, ColorMethod, ColorConverter.
using System;
using System.ComponentModel;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>
    /// AutoCAD's ColorMethod also has ByPen, Foreground, LayerOff and LayerFrozen, valued 196 to
    /// 199; this stub omits them.
    /// </summary>
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByColor = 194, ByAci = 195, None = 200 }

    public struct EntityColor
    {
        public EntityColor(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        public override string ToString() => Red + "," + Green + "," + Blue;
    }

    public sealed class Color : RXObject
    {
        private Color(ColorMethod m, short index, EntityColor rgb) { ColorMethod = m; aci = index; rgb_ = rgb; }
        private readonly short aci; private readonly EntityColor rgb_;
        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) =>
            new Color(colorMethod, colorMethod == ColorMethod.ByLayer ? (short)256 : colorMethod == ColorMethod.ByBlock ? (short)0 : colorIndex, Aci.ToRgb(colorIndex));
        public static Color FromRgb(byte red, byte green, byte blue) => new Color(ColorMethod.ByColor, -1, new EntityColor(red, green, blue));
        /// <summary>The AutoCAD colour index; a true colour answers the nearest index.</summary>
        public short ColorIndex => ColorMethod == ColorMethod.ByColor ? Aci.Nearest(rgb_) : aci;
        public ColorMethod ColorMethod { get; }
        public EntityColor EntityColor => rgb_;
        public static bool operator ==(Color a, Color b) => ReferenceEquals(a, b) || (a is object && b is object && a.ColorMethod == b.ColorMethod && a.ColorIndex == b.ColorIndex && a.rgb_.Equals(b.rgb_));
        public static bool operator !=(Color a, Color b) => !(a == b);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => (int)ColorMethod ^ ColorIndex;
        public override string ToString() => ColorMethod == ColorMethod.ByColor ? rgb_.ToString() : ColorMethod == ColorMethod.ByLayer ? "BYLAYER" : ColorMethod == ColorMethod.ByBlock ? "BYBLOCK" : ColorIndex.ToString();
    }

    /// <summary>Type converter base for colour properties; derived converters supply the conversions.</summary>
    public class ColorConverter : TypeConverter { }

    /// <summary>The 256-entry AutoCAD colour index palette, computed from its hue/shade layout.</summary>
    internal static class Aci
    {
        static readonly EntityColor[] table = Build();
        static EntityColor[] Build()
        {
            var t = new EntityColor[256];
            byte[][] basic = { new byte[] { 0, 0, 0 }, new byte[] { 255, 0, 0 }, new byte[] { 255, 255, 0 }, new byte[] { 0, 255, 0 }, new byte[] { 0, 255, 255 },
                new byte[] { 0, 0, 255 }, new byte[] { 255, 0, 255 }, new byte[] { 255, 255, 255 }, new byte[] { 128, 128, 128 }, new byte[] { 192, 192, 192 } };
            for (int i = 0; i < 10; i++) t[i] = new EntityColor(basic[i][0], basic[i][1], basic[i][2]);
            double[] shade = { 1.0, 0.8, 0.6, 0.5, 0.3 };
            for (int i = 10; i < 250; i++)
            {
                double h = (i / 10 - 1) * 15.0, v = shade[(i % 10) / 2], s = i % 2 == 0 ? 1.0 : 0.5;
                double c = v * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = v - c; double r = 0, g = 0, b = 0;
                if (h < 60) { r = c; g = x; } else if (h < 120) { r = x; g = c; } else if (h < 180) { g = c; b = x; }
                else if (h < 240) { g = x; b = c; } else if (h < 300) { r = x; b = c; } else { r = c; b = x; }
                t[i] = new EntityColor((byte)Math.Round((r + m) * 255), (byte)Math.Round((g + m) * 255), (byte)Math.Round((b + m) * 255));
            }
            byte[] grey = { 51, 91, 132, 173, 214, 255 };
            for (int i = 250; i < 256; i++) t[i] = new EntityColor(grey[i - 250], grey[i - 250], grey[i - 250]);
            return t;
        }
        internal static EntityColor ToRgb(int index) => index >= 0 && index < 256 ? table[index] : table[7];
        internal static short Nearest(EntityColor c)
        {
            short best = 1; int bestD = int.MaxValue;
            for (short i = 1; i < 256; i++)
            {
                int dr = table[i].Red - c.Red, dg = table[i].Green - c.Green, db = table[i].Blue - c.Blue, d = dr * dr + dg * dg + db * db;
                if (d < bestD) { bestD = d; best = i; }
            }
            return best;
        }
    }
}
