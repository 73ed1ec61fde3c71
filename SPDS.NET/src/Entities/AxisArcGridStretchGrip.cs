/*
 * Lets the user stretch an arc axis grid from a grip, with two jigs the user can switch between by
 * keyword. OnHotGrip reads the grid data and drags either a StretchJig, which has a live preview,
 * or a LengthJig. On acceptance it converts the picked offset into grid units and applies it with
 * Stretch or Length. It then stores the data and regenerates the entity.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using SPDS.NET.Jigs;
using SPDS.NET.UI.AxisArcGrid;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisArcGridStretchGrip : AxisGridStretchGrip
    {
        public AxisArcGridStretchGrip(Polyline pline, Point3d gripPoint, Point3d basePoint, double angle) : base(pline, gripPoint, basePoint, angle, GripTypeEnum.None)
        {
        }


        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (!XDataClass.XDataRead<AxisArcGridClass>(entid, out var axis)) return ReturnValue.NotApplicable;
            var cf = DatabaseHelper.GetConversionFactor();
            using (var jig = new StretchJig(Polyline, GripPoint, GripPoint, _direction))
            using (var jig1 = new LengthJig(Polyline, GripPoint, _basePoint, _direction))
            {
                // Only the stretch jig has a preview: each frame applies the offset divided by the
                // builder's Scale to a new AxisArcGridClass built from axis.
                jig.Draw = (wd, offset) =>
                {
                    var newAxis = new AxisArcGridClass(axis);
                    using (var ag = new AxisArcGridBuilder(newAxis, cf))
                    {
                        Stretch(newAxis, offset / ag.Scale);
                        foreach (var e in ag.GetEntities(Polyline)) wd.Geometry.Draw(e);
                        return true;
                    }
                };
                // Keyword strings map to the jigs. Dragging starts with the stretch jig, each
                // keyword result switches to the mapped jig and drags again, and any non-keyword
                // status ends the loop.
                var jigs = new Dictionary<string, Jig>()
                {
                    {MainClass.lang.Common.Length, jig1},
                    {MainClass.lang.Common.Lengthen, jig},
                };
                PromptResult ppr = null;
                var cursor = (Jig)jig;
                while (ppr == null || ppr.Status == PromptStatus.Keyword)
                {
                    ppr = Editor.Drag(cursor);
                    if (ppr.Status == PromptStatus.Keyword) cursor = jigs[ppr.StringResult];
                }
                if (ppr.Status == PromptStatus.OK)
                {
                    // The offset is divided by the conversion factor times UserScale, and also
                    // times the overall scale when Anno is set. For example, cf 1, UserScale 2 and
                    // overall scale 100 turn an offset of 1000 into 5.
                    cf *= axis.UserScale;
                    if (axis.Anno) cf *= SupportClass.GetOverallScale();
                    if (cursor is StretchJig) Stretch(axis, ((StretchJig)cursor).GetOffset() / cf);
                    else Length(axis, ((LengthJig)cursor).GetOffset() / cf);
                    XDataClass.XDataUpdate<AxisArcGridClass>(entid, axis);
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entid);
                    return ReturnValue.GetNewGripPoints;
                }
            }

            // Any status other than OK leaves the grid data unchanged.
            return ReturnValue.OK;
        }
    }
}
