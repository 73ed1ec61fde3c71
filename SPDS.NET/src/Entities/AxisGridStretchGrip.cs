/*
 * Triangle grip that changes how far a grid reaches along one direction. It has two modes, and the
 * user swaps between them by keyword during the drag: a stretch mode run by StretchJig and a
 * length mode run by LengthJig. What each mode does to the grid data is not fixed here; the
 * creator of the grip supplies the Stretch and Length delegates. The stretch preview applies the
 * current offset to a copy of the grid data and draws the built entities, so the stored data is
 * left alone until the drag is accepted. On OK the delegate for the final mode runs on the real
 * data, which is then written back and the entity regenerated.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Jigs;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    internal class AxisGridStretchGrip : AxisGridGrip
    {
        public delegate void LengthAspectDelegate(BaseEntityClass axis, double len);

        public delegate void StretchAspectDelegate(BaseEntityClass axis, double offset);

        protected readonly double _angle;

        protected readonly Point3d _basePoint;

        protected readonly Vector3d _direction;

        /// <summary>
        /// Must be set before the grip goes hot: both the preview and the final step call it
        /// without a null check.
        /// </summary>
        public StretchAspectDelegate Stretch;

        /// <summary>
        /// Called only when the drag ends in the length mode, also without a null check.
        /// </summary>
        public LengthAspectDelegate Length;

        public AxisGridStretchGrip(Polyline pline, Point3d gripPoint, Point3d basePoint, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(pline, gripPoint, type)
        {
            _angle = angle;
            _basePoint = basePoint;
            // A unit vector from the base point toward the grip point; for example, base (0,0,0)
            // and grip (0,5,0) give (0,1,0).
            _direction = basePoint.GetVectorTo(gripPoint).GetNormal();
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            if (entid == ObjectId.Null) return false;
            using (var grip = GripGeometryClass.GripTriangle(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(grip);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(grip);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Unlike the move grips, missing grid data reports Failure here instead of cooling to
            // warm.
            if (!XDataClass.XDataRead<AxisLineGridClass>(entid, out var axis)) return ReturnValue.Failure;
            var cf = Helpers.DatabaseHelper.GetConversionFactor();
            // The stretch jig starts with both its points on the grip point, while the length jig
            // measures from the base point; both move along _direction.
            using (var jigStretch = new StretchJig(Polyline, GripPoint, GripPoint, _direction))
            {
                using (var jigLength = new LengthJig(Polyline, GripPoint, _basePoint, _direction))
                {
                    jigStretch.Draw = (wd, offset) =>
                    {
                        var temp = new AxisLineGridClass(axis);
                        using (var builder = new AxisLineGridBuilder(temp, cf))
                        {
                            // Jig offsets are in drawing units and are divided by the builder
                            // scale to get grid data units; for example, an offset of 200 at scale
                            // 100 gives 2.
                            Stretch(temp, offset / builder.Scale);
                            var ents = builder.GetEntities(Polyline);
                            foreach (var ent in ents)
                            {
                                wd.Geometry.Draw(ent);
                            }
                        }
                        return true;
                    };
                    // Maps the localized keyword text back to its jig, so the keywords the jigs
                    // return must match these strings exactly.
                    var jigsDict = new System.Collections.Generic.Dictionary<string, Jig>
                    {
                        {MainClass.lang.Common.Length, jigLength},
                        {MainClass.lang.Common.Lengthen, jigStretch}
                    };
                    PromptResult res = null;
                    Jig jig = jigStretch;
                    // Each keyword starts the drag again with the chosen jig; the loop stops at
                    // the first status that is not a keyword.
                    while (res == null || res.Status == PromptStatus.Keyword)
                    {
                        res = Editor.Drag(jig);
                        if (res.Status == PromptStatus.Keyword)
                        {
                            jig = jigsDict[res.StringResult];
                        }
                    }
                    if (res.Status == PromptStatus.OK)
                    {
                        using (var axisBuilder = new AxisLineGridBuilder(axis, cf))
                        {
                            // The jig that was active when the loop ended decides which delegate
                            // runs and which offset it gets.
                            if (jig is StretchJig jigStretchRes) Stretch(axis, jigStretchRes.GetOffset() / axisBuilder.Scale);
                            else Length(axis, ((LengthJig)jig).GetOffset() / axisBuilder.Scale);
                        }
                        XDataClass.XDataUpdate<AxisLineGridClass>(entid, axis);
                        Utils.RegenEntity(entid);
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            // Cancel, or any other status that is not OK, leaves the stored data unchanged.
            return ReturnValue.GripHotToWarm;
        }
    }
}
