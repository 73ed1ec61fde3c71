using System;

namespace SPDS.NET.Language
{
    /// <summary>
    /// Multiples of pi used for angles.
    /// </summary>
    internal static class Global
    {
        internal const double HalfPi = Math.PI / 2;
        internal const double ThreeHalfPi = 3 * Math.PI / 2;
        internal const double TwoPi = 2 * Math.PI;
    }
}
