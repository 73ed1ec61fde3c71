/*
 * Exception types for the crested leader feature. CrestedLeaderBuildException also carries a
 * reason code and the arrow point where building failed, so a caller can report where it happened.
 */
using System;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Exceptions
{
    internal class CrestedLeaderException : ApplicationException
    {
        public CrestedLeaderException() { }
        public CrestedLeaderException(string message) : base(message) { }
        public CrestedLeaderException(string message, Exception innerException) : base(message, innerException) { }
    }

    internal class CrestedLeaderBuildException : ApplicationException
    {
        public readonly Reasons Reason;
        /// <summary>
        /// The arrow point passed in when building failed.
        /// </summary>
        public readonly Point2d ArrowPoint;

        public CrestedLeaderBuildException(Reasons reason, Point2d point, string message)
            : base(message)
        {
            Reason = reason;
            ArrowPoint = point;
        }

        internal enum Reasons
        {
            NoIntersections, //Не удалось найти пересечение с осью элемента
        }
    }
}
