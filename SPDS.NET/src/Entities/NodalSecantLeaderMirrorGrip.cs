/*
 * Flips a nodal secant leader to its other side when this grip is made hot, with no drag.
 * OnHotGrip toggles the stored orientation and writes it back to the extended data. ViewportDraw
 * draws the grip glyph from two polygons, first filled and then outlined.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Entities
{
    public class NodalSecantLeaderMirrorGrip : NodalSecantLeaderGripClass
    {
        public NodalSecantLeaderMirrorGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
        }

        /// <summary>
        /// Left becomes Rigth, and any other orientation becomes Left. GetNewGripPoints is returned
        /// even when the extended data could not be read, so the grips are always recomputed
        /// afterwards.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            NodalSecantLeaderClass _spds;
            if (!entid.IsNull && entid.XDataRead(out _spds))
            {
                _spds.Orientation = _spds.Orientation == OrientationSideEnum.Left
                    ? OrientationSideEnum.Rigth
                    : OrientationSideEnum.Left;
                entid.XDataUpdate(_spds);
                Utils.RegenEntity(entid);
            }
            return ReturnValue.GetNewGripPoints;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            Point3dCollection dots, triangle;
            GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out dots, out triangle);

            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(dots);
            wd.Geometry.Polygon(triangle);

            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(dots);
            wd.Geometry.Polygon(triangle);

            dots?.Dispose();
            triangle?.Dispose();

            return true;
        }
    }
}
