/*
 * Supplies the grip that edits a leader's settings. It is drawn as a filled shape with a border,
 * and clicking it opens the creation dialog on the leader's stored data.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.UI.Leaders;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities
{
    public class NodalLeaderEditGrip : NodalLeaderGrip
    {
        public NodalLeaderEditGrip(Point3d point) : base(point, GripTypeEnum.None)
        {

        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            using (Point3dCollection p3dcGrip = GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint))
            {
                // The same polygon is drawn twice, filled first and then outlined in the border
                // colour. The fill mode must be reset before the second pass, or the outline would
                // be filled as well.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(p3dcGrip);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(p3dcGrip);
            }

            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (entid.IsNull)
            {
                return ReturnValue.Failure;
            }

            // Without readable extended data there is nothing to edit, so the grip fails just as
            // it does for a null id.
            if (!XDataClass.XDataRead(entid, out NodalLeaderClass nlc))
            {
                return ReturnValue.Failure;
            }

            NodalLeaderCreateDialog dlg = new NodalLeaderCreateDialog(nlc);

            // On OK the object handed to the dialog is written back and the entity regenerated.
            // GetNewGripPoints makes the grips be recomputed from the updated data, while
            // cancelling only turns the grip from hot to warm.
            if (Application.ShowModalDialog(dlg) == DialogResult.OK)
            {
                XDataClass.XDataUpdate(entid, nlc);
                Utils.RegenEntity(entid);
                return ReturnValue.GetNewGripPoints;
            }


            return ReturnValue.GripHotToWarm;
        }


    }
}
