/*
 * Grip that stretches an arc axis along the line from a base point through the grip, either by an
 * offset or by setting a length. Two jigs share one drag: StretchJig starts, and keywords switch
 * to LengthJig or back. The Stretch and Length delegates are assigned by whoever creates the grip
 * and decide which axis fields change. On OK the drag distance is converted to axis units and
 * written to the XData.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.Jigs;
using MainClass = SPDS.NET.MainClass;
using GripTypeEnum = SPDS.NET.GripTypeEnum;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    class AxisArcStretchGrip : AxisLineGrip
    {
        private readonly double _angle;
        private readonly Point3d _basePoint;
        private readonly Vector3d _direction;

        public StretchAspectDelegate Stretch;
        public LengthAspectDelegate Length;

        public delegate void StretchAspectDelegate(AxisArcClass axis, double offset);
        public delegate void LengthAspectDelegate(AxisArcClass axis, double len);

        public AxisArcStretchGrip(Polyline pline, Point3d gripPoint, Point3d basePoint, double angle, GripTypeEnum type = GripTypeEnum.None) : base(pline, gripPoint, type)
        {
            _angle = angle;
            _basePoint = basePoint;
            // Unit vector pointing from the base toward the grip; both jigs measure along it.
            _direction = basePoint.GetVectorTo(gripPoint).GetNormal();
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid == ObjectId.Null)
            {
                return false;
            }
            // Draws a triangle turned to _angle, filled first and then outlined in the border
            // color.
            using (var pts = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead(entid, out AxisArcClass axis))
            {
                return ReturnValue.Failure;
            }

            var scale = DatabaseHelper.GetConversionFactor();

            using (var stretchJig = new StretchJig(Polyline, GripPoint, GripPoint, _direction))
            using (var lenJig = new LengthJig(Polyline, GripPoint, _basePoint, _direction))
            {
                stretchJig.Draw = (wd, offset) =>
                {
                    var newAxis = new AxisArcClass(axis);
                    using (var axisBuilder = new AxisArcBuilder(newAxis, scale))
                    {
                        // The offset is divided by the builder's scale so the preview uses the
                        // same units as the stored value.
                        Stretch(newAxis, offset / axisBuilder.Scale);

                        foreach (var ent in axisBuilder.GetEntities(Polyline))
                        {
                            wd.Geometry.Draw(ent);
                        }
                    }

                    return true;
                };

                var menu = new System.Collections.Generic.Dictionary<string, Jig>
                {
                    { MainClass.lang.Common.Length, lenJig },
                    { MainClass.lang.Common.Lengthen, stretchJig }
                };

                PromptResult promptResults = null;
                var jig = (Jig)stretchJig;

                // A keyword ends Drag but not the loop: the jig mapped to that keyword becomes
                // current and dragging resumes. Any other status leaves the loop.
                while (promptResults == null || promptResults.Status == PromptStatus.Keyword)
                {
                    promptResults = Editor.Drag(jig);

                    if (promptResults.Status == PromptStatus.Keyword)
                    {
                        jig = menu[promptResults.StringResult];
                    }
                }

                if (promptResults.Status == PromptStatus.OK)
                {
                    // Stored offsets are in axis units: the drawing distance is divided by the
                    // conversion factor, the user scale and, for annotative axes, the overall
                    // scale. With factor 1, UserScale 2 and no annotation, a drag of 100 is stored
                    // as 50.
                    scale *= axis.UserScale;

                    if (axis.Anno)
                    {
                        scale *= SupportClass.GetOverallScale();
                    }

                    // The jig that was current when OK came decides whether the distance is an
                    // offset or a new length.
                    if (jig is StretchJig)
                    {
                        Stretch(axis, ((StretchJig)jig).GetOffset() / scale);
                    }
                    else
                    {
                        Length(axis, ((LengthJig)jig).GetOffset() / scale);
                    }

                    XDataClass.XDataUpdate(entid, axis);
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                    return ReturnValue.GetNewGripPoints;
                }

            }

            // Any result other than OK keeps the XData as it was.
            return ReturnValue.GripHotToWarm;
        }
    }
}
