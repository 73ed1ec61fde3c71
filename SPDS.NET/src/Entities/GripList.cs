/*
 * Provides the grips shown on a level plan marker polyline. A base grip holds a point and a grip
 * type, and can work out an entity's coordinate system. Three grips derive from it. The move grip
 * draws as a rotated square and keeps the default hot-grip behaviour. The add grip draws as a
 * plus; when clicked, it asks for a point and appends a node to the marker data stored in the
 * polyline's xdata. The remove grip draws as a minus; when clicked, it deletes the node whose
 * offset position matches the grip. Nodes are stored as 2D vectors from the polyline's first
 * vertex. Add and remove both rewrite the xdata through XDataUpdate and ask AutoCAD for new grip
 * points, so the grips are rebuilt from the changed node list.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Language;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Base for every marker grip; PointType lets the code building or handling grips tell them
    /// apart beyond their class.
    /// </summary>
    public class LevelPlanMarkerGripClass:GripData
    {
        public LevelPlanMarkerGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            this.GripPoint = _point;
            this.PointType = _type;
        }

        public GripTypeEnum PointType { get; set; }

        /// <summary>
        /// Returns the world XY system unless the entity gives a better one. A planar entity
        /// supplies its own plane, and a Wipeout supplies its Orientation.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // Default result, returned as is for a null id or for an entity that is neither planar
            // nor a Wipeout.
            CoordinateSystem3d CS3d = new CoordinateSystem3d(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                using (OpenCloseTransaction tr = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)tr.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        if (ent.IsPlanar)
                        {
                            Plane p = ent.GetPlane();
                            Plane plane = new Plane(p.PointOnPlane, p.Normal);
                            CS3d = plane.GetCoordinateSystem();
                        }

                        // This is checked after the planar branch, so for a Wipeout its own
                        // Orientation overrides the plane result.
                        if (ent is Wipeout)
                        {
                            CoordinateSystem3d PolarViewCoordinateSystem = (ent as Wipeout).Orientation;
                            Plane plane = new Plane(PolarViewCoordinateSystem.Origin, PolarViewCoordinateSystem.Zaxis.GetNormal());
                            CS3d = plane.GetCoordinateSystem();
                        }
                    }

                    tr.Commit();
                }
            }

            return CS3d;
        }
    }

    public class LevelPlanMarkerMoveGripClass : LevelPlanMarkerGripClass
    {
        /// <summary>
        /// Rotation passed to GripSquare so the square lines up with the marker.
        /// </summary>
        double angle;
        public LevelPlanMarkerMoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            this.GripPoint = _point;
            this.PointType = _type;
            this.angle = _angle;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pc = new Point3dCollection();
            pc = GripGeometryClass.GripSquare(_wd, _entid, _gripSizeInPixels, GripPoint, angle);

            // Two passes over the same outline: first a fill in the current colour, then an
            // unfilled polygon in the border colour drawn on top as the edge. Swapping the order
            // would hide the edge under the fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pc);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pc);
            return true;
        }
    }

    public class LevelPlanMarkerAddGripClass : LevelPlanMarkerGripClass
    {
        double angle;
        Polyline pline;

        public LevelPlanMarkerAddGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            this.GripPoint = _point;
            this.PointType = _type;
            this.angle = _angle;
        }

        /// <summary>
        /// Only acts when the entity is a Polyline whose xdata reads as a LevelPlanMarkerClass.
        /// Cancelling the point prompt turns the grip back to warm without changing anything.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            Entity ent;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                // This first transaction only fetches the entity for the type and xdata checks;
                // the second transaction reopens it for the actual write.
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                tr.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                LevelPlanMarkerClass lpm = new LevelPlanMarkerClass();
                if (XDataClass.XDataRead(pline, out lpm))
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    using (OpenCloseTransaction tr = new OpenCloseTransaction())
                    {
                        Polyline pl = (Polyline)tr.GetObject(_entid, OpenMode.ForWrite);


                        PromptPointOptions ppo = new PromptPointOptions(lang.LevelPlanMark.PickNode);
                        ppo.AllowNone = false;
                        ppo.UseBasePoint = false;
                        ppo.UseDashedLine = false;
                        PromptPointResult ppr = ed.GetPoint(ppo);
                        if (ppr.Status != PromptStatus.OK)
                        {
                            // Returning inside the using disposes the transaction without
                            // committing it, so the polyline is left as it was.
                            return GripData.ReturnValue.GripHotToWarm;
                        }

                        // The node is stored relative to vertex 0. For example, a first vertex of
                        // (10,5) and a pick at (13,9) store the vector (3,4).
                        lpm.Nodes.Add(pl.GetPoint2dAt(0).GetVectorTo(SupportClass.Point3dTo2d(ppr.Value)));
                        XDataClass.XDataUpdate(ref pl, lpm);
                        tr.Commit();
                    }
                }
            }


            // Reached after a successful add and also when the entity is not a marker polyline.
            return GripData.ReturnValue.GetNewGripPoints;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pc = new Point3dCollection();
            pc = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, GripPoint);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pc);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pc);
            return true;
        }
    }

    public class LevelPlanMarkerRemoveGripClass : LevelPlanMarkerGripClass
    {
        double angle;
        Polyline pline;
        public LevelPlanMarkerRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            this.GripPoint = _point;
            this.PointType = _type;
            this.angle = _angle;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass lang = new LanguageClass();
            Entity ent;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction tr = new OpenCloseTransaction())
            {
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                tr.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                LevelPlanMarkerClass lpm = new LevelPlanMarkerClass();
                if (XDataClass.XDataRead(pline, out lpm))
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                    using (OpenCloseTransaction tr = new OpenCloseTransaction())
                    {
                        Polyline pl = (Polyline)tr.GetObject(_entid, OpenMode.ForWrite);

                        // Finds the node this grip stands for. Its grip sits at vertex 0 plus the
                        // node, shifted +0.75 in X and -0.75 in Y. For example, vertex (10,5) and
                        // node (3,4) give a grip at (13.75,8.25). The test uses exact equality, so
                        // the grip must be created at exactly that offset.
                        for (int i = 0; i < lpm.Nodes.Count; i++)
                        {
                            if ((pl.GetPoint2dAt(0) + lpm.Nodes[i]).X + 0.75 == GripPoint.X)
                            {
                                if ((pl.GetPoint2dAt(0) + lpm.Nodes[i]).Y - 0.75 == GripPoint.Y)
                                {
                                    // Only the first matching node is removed, then the xdata is
                                    // written back and the method returns immediately.
                                    lpm.Nodes.RemoveAt(i);
                                    XDataClass.XDataUpdate(ref pl, lpm);
                                    tr.Commit();

                                    return GripData.ReturnValue.GetNewGripPoints;
                                }
                            }
                        }

                        // No node matched, so the transaction commits with nothing changed and the
                        // grip turns back to warm.
                        tr.Commit();
                    }
                }

            }



            return GripData.ReturnValue.GripHotToWarm;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pc = new Point3dCollection();
            pc = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);

            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pc);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pc);
            return true;
        }
    }
}
