/*
 * Provides the mirror grip of a positional leader polyline. Hot-clicking it flips the leader's
 * Orientation between Left and Rigth in the XData. OnHotGrip reads the leader data with
 * XDataClass.XDataRead and writes the flipped value back with XDataClass.XDataUpdate. It then
 * returns GetNewGripPoints so the grips are rebuilt, and ViewportDraw renders two filled outlines
 * with borders.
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
    /// Class Mirror Entity grip implementation
    /// </summary>
    public class PosLeaderMirrorGripClass : PosLeaderGripClass
    {
        private double angle;
        private Polyline pline;

        public PosLeaderMirrorGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// No prompt is involved, so the method returns GetNewGripPoints on every path, including
        /// entities that are not polylines or carry no leader data.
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
                    #region Mirror
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (OpenCloseTransaction trans = new OpenCloseTransaction())
                    {
                        Polyline leaderPline = (Polyline)trans.GetObject(_entid, OpenMode.ForWrite);
                        // The toggle tests only for Left: Left becomes Rigth and every other value
                        // becomes Left. Two clicks therefore bring a Left or Rigth leader back to
                        // where it started.
                        if (posLeader.Orientation == OrientationSideEnum.Left)
                        {
                            posLeader.Orientation = OrientationSideEnum.Rigth;
                        }
                        else
                        {
                            posLeader.Orientation = OrientationSideEnum.Left;
                        }

                        // The change reaches the drawing only through this XData write and the
                        // commit after it; the polyline's vertices are not touched here.
                        XDataClass.XDataUpdate(ref leaderPline, posLeader);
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
            Point3dCollection point3dCollectionO = new Point3dCollection();
            Point3dCollection point3dCollectionC = new Point3dCollection();

            // GripMirror returns two point collections through out parameters, replacing the empty
            // collections created above.
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out point3dCollectionO, out point3dCollectionC);
          

            // Both outlines are filled first and then drawn unfilled in ConstantClass.BorderColor,
            // so each border lies over its fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(point3dCollectionO);
            _wd.Geometry.Polygon(point3dCollectionC);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;

            _wd.Geometry.Polygon(point3dCollectionO);
            _wd.Geometry.Polygon(point3dCollectionC);
            

            // Returning true tells AutoCAD the grip was drawn here, so it skips its default grip
            // glyph.
            return true;
        }




    }
}
