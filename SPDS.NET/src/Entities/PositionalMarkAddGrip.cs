/*
 * Adds a new leader point to a positional mark. When the grip turns hot, it reads the mark's data
 * from the circle's extended data and asks the user for a point, with a rubber band drawn from the
 * circle center. It then stores the offset from the center to the picked point and redraws the
 * entity. The grip's glyph is a plus shape, drawn filled and then outlined.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;

using SPDS.NET.Language;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;


namespace SPDS.NET.Entities
{
    public class PositionalMarkAddGrip : PositionalMarkGrip
    {
        private double angle;
        private ObjectId _entid;

        public PositionalMarkAddGrip(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            angle = _angle;
        }

        #region Grip is hot

        /// <summary>
        /// After a point is added, this returns GetNewGripPoints so the host asks for grips again
        /// and the new point gets its own grip. A cancelled prompt returns GripHotToWarm and stores
        /// nothing.
        /// </summary>
        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var lang = new LanguageClass();

            if (!entid.IsNull)
            {
                _entid = entid;

                if (XDataClass.XDataRead<PositionalMarkClass>(entid, out var spds))
                {
                    Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;
                    Point3d point;
                    using (OpenCloseTransaction tr = new OpenCloseTransaction())
                    {
                        // The center is read in its own short transaction, which is committed
                        // before the prompt, so no transaction stays open while the user picks.
                        var circle = tr.GetObject(entid, OpenMode.ForRead, false, true) as Circle;
                        point = circle.Center;
                        tr.Commit();
                    }
                    PromptPointOptions opt = new PromptPointOptions(lang.PositionalMark.AddArrow)
                    {
                      AllowNone = false, BasePoint = point, UseBasePoint = true, UseDashedLine = true
                    };
                    var gpr = ed.GetPoint(opt);
                    if (gpr.Status != PromptStatus.OK) return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;
                    // Points are stored as offsets, not positions: a center at (10,10) and a pick
                    // at (15,12) store (5,2).
                    spds.Points.Add(point.GetVectorTo(gpr.Value));
                    XDataClass.XDataUpdate(entid, spds);
                    Utils.RegenEntity(entid);
                }
            }
            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GetNewGripPoints;
        }

        #endregion

        /// <summary>
        /// Draws the glyph twice from the same outline, first filled and then unfilled in the
        /// border color, so the edge sits on top of the fill.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var pc = GripGeometryClass.GripPlus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pc);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pc);
            }

            return true;
        }


    }
}
