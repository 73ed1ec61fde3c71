/*
 * Provides the add-arrow grip of a positional leader polyline. Hot-clicking the grip asks the user
 * for a point and appends a new arrow to the leader data kept in the polyline's XData. OnHotGrip
 * reads that data with XDataClass.XDataRead, adds an offset to ArrowPoints and writes it back with
 * XDataClass.XDataUpdate in a second transaction. ViewportDraw renders the grip as a filled
 * outline with a border.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Entities;
using SPDS.NET.Language;
using System;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Context = Autodesk.AutoCAD.DatabaseServices.GripData.Context;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Class Add Arrow grip implementation
    /// </summary>
    public class PosLeaderAddGripClass : PosLeaderGripClass
    {
        private double angle;
        /// <summary>
        /// Polyline found in the latest OnHotGrip call; its EndPoint and vertex 1 are read while
        /// the new arrow is built.
        /// </summary>
        private Polyline pline;

        public PosLeaderAddGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Returns GripHotToWarm only when the point prompt is cancelled or fails. Every other path
        /// returns GetNewGripPoints, including an entity that is not a polyline or has no leader
        /// data.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
        {
            
            LanguageClass language = new LanguageClass();
            Entity ent = null;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                ent = trans.GetObject(_entid, OpenMode.ForWrite) as Entity;
                trans.Commit();
            }

            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                PositionalLeaderClass posLeader = new PositionalLeaderClass();


                if (XDataClass.XDataRead(pline, out posLeader))
                {
                    #region Novo Ponto
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (OpenCloseTransaction trans = new OpenCloseTransaction())
                    {
                        Polyline leaderPline = (Polyline)trans.GetObject(_entid, OpenMode.ForWrite);
                        PromptPointOptions ppo = new PromptPointOptions(language.PosLeader.AddArrow);
                        //Define Options
                        ppo.AllowNone = false;
                        // The rubber band runs from the polyline's end point to the cursor, and
                        // UseDashedLine draws it dashed.
                        ppo.BasePoint = pline.EndPoint;
                        ppo.UseBasePoint = true;
                        ppo.UseDashedLine = true;
                        PromptPointResult ppr = ed.GetPoint(ppo);
                        if (ppr.Status != PromptStatus.OK)
                        {
                            return ReturnValue.GripHotToWarm;
                        }

                        // The arrow is stored as a 2D vector from vertex 1 to the picked point,
                        // not as an absolute point: vertex 1 at (10,5) and a pick at (13,9) store
                        // (3,4). The polyline needs at least two vertices for index 1 to exist.
                        posLeader.ArrowPoints.Add(pline.GetPoint2dAt(1).GetVectorTo(SupportClass.Point3dTo2d(ppr.Value)));
                        XDataClass.XDataUpdate(ref leaderPline,posLeader);

                        trans.Commit();
                    }
                    #endregion
                }
            }

            return ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// Function to DrawViewportGrip
        /// </summary>
        /// <param name="_wd">type ViewportDraw</param>
        /// <param name="_entid">type EntityID</param>
        /// <param name="_type">type DrawType</param>
        /// <param name="_imageGripPoint">type Nullable Point3d</param>
        /// <param name="_gripSizeInPixels">type gripSizeInPixels</param>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection point3dCollection = new Point3dCollection();
            point3dCollection = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, GripPoint);

            // The GripPlus outline is drawn twice: first filled in the current trait color, then
            // unfilled in ConstantClass.BorderColor, so the border lies over the fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(point3dCollection);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;

            _wd.Geometry.Polygon(point3dCollection);


            // Returning true tells AutoCAD the grip was drawn here, so it does not draw its
            // default grip glyph.
            return true;
        }

    }
}
