/*
 * Provides a triangular grip for a weld leg entity that, when made hot, starts an interactive drag
 * for either stretching the leg or setting its length. The Stretch and Length delegates do the
 * actual edit and must be assigned before OnHotGrip runs. The drag previews on a copy of the
 * entity data. Only an accepted drag writes the result back to the entity's XData and regenerates
 * it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Jigs;
using System.Collections.Generic;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Entities
{
    internal class WeldLegStretchGrip : WelLegGrip
    {
        private readonly double _angle;
        private readonly Point3d _basePoint;
        private readonly Vector3d _direction;
        private readonly Polyline _pline;

        public delegate void StretchAspectDelegate(WeldLegClass wl, double offset);

        public StretchAspectDelegate Stretch;

        public delegate void LengthAspectDelegate(WeldLegClass wl, double len);

        public LengthAspectDelegate Length;

        public Editor Editor => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

        public WeldLegStretchGrip(Polyline pline, Point3d gripPoint, Point3d basePoint, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(gripPoint, type)
        {
            _pline = pline;
            _angle = angle;
            _basePoint = basePoint;
            // Unit vector pointing from the base point toward the grip. Both jigs use it to
            // constrain the drag.
            _direction = basePoint.GetVectorTo(gripPoint).GetNormal();
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, Autodesk.AutoCAD.DatabaseServices.GripData.DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid == ObjectId.Null) return false;
            using (var pts = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                // The triangle is drawn twice: first filled in the current trait color, then
                // unfilled in the border color. The outline therefore sits on top of the fill.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            return true;
        }

        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip(ObjectId entid, Autodesk.AutoCAD.DatabaseServices.GripData.Context contextFlags)
        {
            // Without readable weld leg XData there is nothing to edit, so the grip reports
            // failure.
            if (!XDataClass.XDataRead(entid, out WeldLegClass wl)) return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.Failure;
            using (var stretch = new StretchJig(_pline, GripPoint, GripPoint, _direction))
            {
                using (var length = new LengthJig(_pline, GripPoint, _basePoint, _direction))
                {
                    // Each preview frame edits a fresh copy of the weld leg data, so the stored
                    // data stays untouched until the drag is accepted. The offset is divided by
                    // the builder's Scale before it is applied.
                    stretch.Draw = (wd, offset) =>
                    {
                        var _wl = new WeldLegClass(wl);
                        using (var stampBuilder = new WeldLegBuilder(_wl))
                        {
                            Stretch(_wl, offset / stampBuilder.Scale);
                            foreach (Entity entity in stampBuilder.GetEntities(_pline))
                                wd.Geometry.Draw(entity);
                        }
                        return true;
                    };
                    // Maps each localized keyword to its jig; a returned keyword string must match
                    // one of these keys exactly.
                    var dict = new Dictionary<string, Jig>
                    {
                        { MainClass.lang.Common.Length, length },
                        { MainClass.lang.Common.Lengthen, stretch }
                    };

                    PromptResult ppr = null;
                    Jig jig = stretch;
                    // Dragging starts in stretch mode. Each keyword result switches to the
                    // matching jig and restarts the drag, and the loop ends on any other status.
                    while (ppr == null || ppr.Status == PromptStatus.Keyword)
                    {
                        ppr = Editor.Drag(jig);

                        if (ppr.Status == PromptStatus.Keyword)
                            jig = dict[ppr.StringResult];
                    }
                    // On OK, a stretch offset is divided by the entity's UserScale, while a length
                    // offset is passed unchanged.
                    if (ppr.Status == PromptStatus.OK)
                    {
                        if (jig is StretchJig)
                            Stretch(wl, ((StretchJig)jig).GetOffset() / wl.UserScale);
                        else
                            Length(wl, ((LengthJig)jig).GetOffset());
                        XDataClass.XDataUpdate(entid, wl);
                        Utils.RegenEntity(entid);
                        // Asks for grip points to be rebuilt, since the edited geometry moves
                        // them.
                        return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GetNewGripPoints;
                    }
                }
            }
            // A cancelled drag (or one that fails) changes nothing and simply returns the grip to
            // warm.
            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;
        }
    }
}
