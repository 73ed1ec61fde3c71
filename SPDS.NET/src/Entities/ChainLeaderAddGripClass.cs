/*
 * Lets the user add one more arrow to a chain leader, which is a polyline whose leader settings
 * are kept in extended data. When the grip goes hot, the leader data is read in a first
 * transaction. If it is there, the user picks a point, and a second transaction appends that
 * point's distance along the polyline to the leader's arrow list and writes the data back. The
 * grip itself is drawn as a filled, outlined plus sign.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;

namespace SPDS.NET.Entities
{
    public class ChainLeaderAddGripClass : ChainLeaderGripClass
    {
        private double angle;
        private Polyline pline;

        public ChainLeaderAddGripClass(Point3d _point, 
                                       double _angle, 
                                       GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            this.GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// A non-polyline, or a polyline without leader data, is left untouched, yet still returns
        /// GetNewGripPoints just as a successful add does.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();

            Entity ent;
            Autodesk.AutoCAD.DatabaseServices.Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            ChainLeaderClass leader = new ChainLeaderClass();
            bool isLeader = false;
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                ent = (Entity)trans.GetObject(_entid, OpenMode.ForWrite);
                if (ent is Polyline)
                    isLeader = XDataClass.XDataRead((Polyline)ent, out leader);
                trans.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;

                if (isLeader)
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                    using (OpenCloseTransaction trans = new OpenCloseTransaction())
                    {
                        Polyline acPline = (Polyline)trans.GetObject(_entid, OpenMode.ForWrite);

                        PromptPointOptions ppo = new PromptPointOptions(lang.PosLeader.AddArrow);
                        ppo.AllowNone = false;
                        // The prompt draws a dashed rubber-band line from the polyline's end point
                        // to the cursor, and AllowNone false refuses an empty Enter.
                        ppo.BasePoint = acPline.EndPoint;
                        ppo.UseBasePoint = true;
                        ppo.UseDashedLine = true;
                        PromptPointResult ppr = ed.GetPoint(ppo);

                        // On Esc or any other non-OK status the method leaves before Commit, so no
                        // arrow is added and the grip drops back to warm.
                        if (ppr.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                            return GripData.ReturnValue.GripHotToWarm;

                        // With extend set to false the nearest point stays on the polyline,
                        // between its end points.
                        Point3d stretchPoint = acPline.GetClosestPointTo(ppr.Value, false);
                        // The arrow is stored as a distance from the polyline start, not as a
                        // point; for a polyline (0,0)-(10,0)-(10,5), a pick at (12,3) snaps to
                        // (10,3) and gives 10 + 3 = 13.
                        double _param = acPline.GetDistAtPoint(stretchPoint);

                        leader.ArrowPoints.Add(_param);
                        XDataClass.XDataUpdate(ref acPline, leader);

                        trans.Commit();
                    }
                }
            }

            // Makes AutoCAD query the entity's grips again, so a grip for the new arrow can
            // appear.
            return GripData.ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// Draws the GripPlus polygon twice, first filled and then outlined in
        /// ConstantClass.BorderColor, so the border lies over the fill.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection arrowPoints = new Point3dCollection();
            arrowPoints = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, this.GripPoint);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(arrowPoints);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(arrowPoints);

            return true;
        }
    }
}
