/*
 * Base grip for axis grid polylines: it holds the grip point, a grip kind and, when given, the
 * polyline the grip sits on, and gives derived grips the active document's editor for running
 * drags.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
    internal class AxisGridGrip : GripData
    {
        public AxisGridGrip(Polyline pline, Point3d point, GripTypeEnum type = GripTypeEnum.None)
        {
            Polyline = pline;
            GripPoint = point;
            PointType = type;
        }

        /// <summary>
        /// Polyline has no setter, so grips built with this constructor always see a null Polyline.
        /// </summary>
        public AxisGridGrip(Point3d point, GripTypeEnum type)
        {
            GripPoint = point;
            PointType = type;
        }
        public GripTypeEnum PointType { get; set; }
        public Polyline Polyline { get; }

        public Editor Editor => Application.DocumentManager.MdiActiveDocument.Editor;
    }
}
