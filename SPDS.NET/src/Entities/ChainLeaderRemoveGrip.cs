/*
 * Deletes one arrow point from a chain leader through a grip. Making the grip hot reads the leader
 * data from XData, removes the ArrowPoints entry at the index given at construction, writes the
 * data back and regenerates the entity. The grip is drawn as a minus-shaped polygon, filled and
 * then outlined in the border color.
 */
namespace SPDS.NET.Entities
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Autodesk.AutoCAD.Internal;
    using Autodesk.AutoCAD.Geometry;

    using Autodesk.AutoCAD.Runtime;
    using SPDS.NET.Helpers;

    public class ChainLeaderRemoveGrip : ChainLeaderGrip
    {
        /// <summary>
        /// Position in ArrowPoints, fixed when the grip is created; it must still be a valid index
        /// into that list when the grip is made hot, since RemoveAt uses it as it is.
        /// </summary>
        private int _index;
        public ChainLeaderRemoveGrip(Point3d point, int index, GripTypeEnum type) : base(point, type)
        {
            _index = index;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId entid, GripData.Context contextFlags)
        {
            if (!entid.IsNull)
            {
                //чейн
                ChainLeaderClass mainObj;

                //читаем данные выноски
                if (XDataClass.XDataRead<ChainLeaderClass>(entid, out mainObj))
                {
                    //Удаляем позицию 
                    mainObj.ArrowPoints.RemoveAt(_index);

                    XDataClass.XDataUpdate<ChainLeaderClass>(entid, mainObj);

                    Utils.RegenEntity(entid);

                }
            }
            return GripData.ReturnValue.GripHotToWarm;
        }

        #region DRAW by delegate
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, GripData.DrawType type, 
            Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The polygon from GripMinus is disposed by the using block after both the fill and
            // the outline pass.
            using (var plus = GripGeometryClass.GripMinus(
                       wd
                       , entid
                       , gripSizeInPixels
                       , GripPoint))
            {

                wd.SubEntityTraits.FillType = FillType.FillAlways;
                //заливка черным 
                wd.Geometry.Polygon(plus);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                //обводка белым цветом 
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(plus);
            }

            return true;
        }
        #endregion
    }
}
