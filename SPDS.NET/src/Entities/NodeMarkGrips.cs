/*
 * Defines the node mark's grip data. The move grip draws itself as a square filled and then
 * outlined with the border color. When clicked, it reads the mark's stored data, opens the
 * polyline for writing in a transaction and runs NodeMarkMoveJig, committing and regenerating only
 * if the drag ends with OK.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
	public class NodeMarkGrip : GripData
	{
		public NodeMarkGrip(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
		{
			GripPoint = _point;
		    PointType = _type;
		}

	    /// <summary>
	    /// Identifies which grip this is, for example MainStart for the move grip.
	    /// </summary>
	    public GripTypeEnum PointType { get; set; }
	}
    public class NodeMarkMoveGrip : NodeMarkGrip
    {
        /// <summary>
        /// Rotation passed to the square drawing; the grip overrule creates the move grip with 0.
        /// </summary>
        private readonly double _angle;

        public NodeMarkMoveGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The same vertices are drawn twice: first filled, then unfilled in the border color,
            // which gives the square an outline.
            using (var vertices = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                wd.SubEntityTraits.FillType=FillType.FillAlways;
                wd.Geometry.Polygon(vertices);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(vertices);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            NodeMarkClass nm;
            if (XDataClass.XDataRead(entid, out nm))
            {
                var cf = DatabaseHelper.GetConversionFactor();
                using (var l = Application.DocumentManager.MdiActiveDocument.LockDocument())
                using (var t = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // The polyline is opened without erased objects but is forced open even on a
                    // locked layer. If the object is not a polyline, the transaction is aborted
                    // and Retry is returned.
                    var nmo = t.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (nmo == null)
                    {
                        t.Abort();
                        return ReturnValue.Retry;
                    }
                    using (var nmj = new NodeMarkMoveJig(nmo, nm,cf,GripPoint))
                    {
                        var res = nmj.Editor.Drag(nmj);
                        // A cancelled or failed drag aborts the transaction, so the polyline is
                        // left unchanged.
                        if (res.Status != PromptStatus.OK)
                        {
                            t.Abort();
                            return ReturnValue.Cancel;
                        }
                        // The entity is regenerated before the commit so that the overrule redraws
                        // it from its updated data.
                        Utils.RegenEntity(entid);
                        t.Commit();
                        return ReturnValue.GripModified;
                    }
                }
            }
            return ReturnValue.Cancel;
        }
    }
}
