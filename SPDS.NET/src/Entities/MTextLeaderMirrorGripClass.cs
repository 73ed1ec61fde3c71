/*
 * As soon as the grip is made hot, it flips a multi-text leader's stored orientation between Left
 * and Rigth. OnHotGrip reads the leader data from the polyline's XData, reopens the polyline for
 * write in a second transaction, toggles the orientation and writes it back. It returns
 * GetNewGripPoints so that grip positions are recomputed for the flipped layout. ViewportDraw
 * draws two polygons from GripGeometryClass.GripMirror, filled first and then outlined in the
 * border color.
 */
using SPDS.NET.Language;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;

namespace SPDS.NET.Entities
{
    public class MTextLeaderMirrorGripClass : MTextLeaderGripClass
    {
        // Arrow orientation
        private double angle;

        // Leader
        private Polyline pline;

        // Constructor
        public MTextLeaderMirrorGripClass( Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None ) : base(_point, _type)
        {
            base.GripPoint = _point;
            base.PointType = _type;
            angle = _angle;
        }

        // Action associate
        public override ReturnValue OnHotGrip( ObjectId _entid, Context contextFlags )
        {
            LanguageClass lang = new LanguageClass();
            Entity ent;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            using ( OpenCloseTransaction tr = new OpenCloseTransaction() )
            {
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForRead);
                tr.Commit();
            }
            // Only a polyline whose leader XData can be read is flipped; for any other entity the
            // grips are simply requested again.
            if (ent is Polyline)
            {
                pline = (Polyline)ent;
                MultiTextLeaderClass ntl = new MultiTextLeaderClass();
                if (XDataClass.XDataRead(pline, out ntl))
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    using ( OpenCloseTransaction tr = new OpenCloseTransaction() )
                    {
                        // The first transaction has already been committed, so a new one opens the
                        // same id for write.
                        Polyline plinems = (Polyline)tr.GetObject(_entid, OpenMode.ForWrite);
                        // Left becomes Rigth, and any other value becomes Left, so two clicks in a
                        // row restore the starting orientation.
                        if (ntl.Orientation == OrientationSideEnum.Left)
                            ntl.Orientation = OrientationSideEnum.Rigth;
                        else
                            ntl.Orientation = OrientationSideEnum.Left;
                        XDataClass.XDataUpdate(ref plinems, ntl);
                        tr.Commit();
                    }   
                }
            }
            // Asking for new grip points makes the grip overrule rebuild the grips from the
            // updated XData.
            return ReturnValue.GetNewGripPoints;
        }

        // View associated
        public override bool ViewportDraw( ViewportDraw _wd, ObjectId _entid, DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels )
        {
            Point3dCollection gripleft = new Point3dCollection();
            Point3dCollection gripRight = new Point3dCollection();
            GripGeometryClass.GripMirror( _wd, _entid, _gripSizeInPixels, GripPoint, out gripleft, out gripRight );            
            // Filled first, then drawn unfilled in ConstantClass.BorderColor so each half of the
            // glyph has an outline.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon( gripleft );
            _wd.Geometry.Polygon( gripRight );
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon( gripleft );
            _wd.Geometry.Polygon( gripRight );
            return true;
        }
    }
}
