/*
 * Deletes one leader point of a positional mark. When the grip turns hot, it removes the offset at
 * its stored index from the mark's extended data, writes the data back and regenerates the entity.
 * The grip draws itself as a filled, outlined minus sign.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;

using SPDS.NET.Helpers;


namespace SPDS.NET.Entities
{
    public class PositionalMarkRemoveGrip : PositionalMarkGrip
    {
        private readonly double _angle;
        /// <summary>
        /// Position in spds.Points of the point this grip deletes; a value outside the list makes
        /// RemoveAt throw.
        /// </summary>
        private readonly int _index;

        public PositionalMarkRemoveGrip(Point3d point, int index, double angle, GripTypeEnum type = GripTypeEnum.None)
            : base(point, type)
        {
            _angle = angle;
            _index = index;
        }

        #region Grip is hot
        public override Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            // Nothing is removed when the id is null or the data cannot be read; either way the
            // grip returns GripHotToWarm.
            if (!entid.IsNull && XDataClass.XDataRead<PositionalMarkClass>(entid, out var spds))
            {
                spds.Points.RemoveAt(_index);
                XDataClass.XDataUpdate(entid, spds);
                Utils.RegenEntity(entid);
            }

            return Autodesk.AutoCAD.DatabaseServices.GripData.ReturnValue.GripHotToWarm;
        }

        #endregion

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type,
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (var pc = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint))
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
