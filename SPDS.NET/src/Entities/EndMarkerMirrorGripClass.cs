/*
 * Supplies a grip for end-marker polylines that swaps the marker types at the two ends when
 * clicked, and draws that grip as a pair of shapes. OnHotGrip reads the marker data from the
 * polyline's xdata in one transaction, then reopens the polyline in a second transaction to write
 * back the swapped data. It returns GetNewGripPoints so the grip set is rebuilt after the swap.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Context = Autodesk.AutoCAD.DatabaseServices.GripData.Context;


namespace SPDS.NET.Entities {
    public class EndMarkerMirrorGripClass : EndMarkerGripClass {
        double angle;

        /// <summary>
        /// Set to the clicked polyline each time OnHotGrip runs on a polyline.
        /// </summary>
        Polyline pline;

        public EndMarkerMirrorGripClass(Autodesk.AutoCAD.Geometry.Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type) {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Example: data with StartType A and EndType B is written back as StartType B and EndType
        /// A, and a second click restores it. Nothing is written when the entity is not a polyline
        /// or its xdata cannot be read.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags) {
            SPDS.NET.Language.LanguageClass lang = new SPDS.NET.Language.LanguageClass();
            Entity ent;
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            EndMarkerClass em = new EndMarkerClass();
            bool hasData = false;
            // hasData stays false for any non-polyline entity or when XDataRead fails, which
            // guards the write below.
            using (OpenCloseTransaction tr = new OpenCloseTransaction()) {
                // The object is opened for write and its xdata is read while it is open; after the
                // transaction closes it, it is used only for type checks.
                ent = (Entity)tr.GetObject(_entid, OpenMode.ForWrite);
                if (ent is Polyline) hasData = XDataClass.XDataRead((Polyline)ent, out em);
                tr.Commit();
            }

            if (ent is Polyline) {
                pline = (Polyline)ent;
                if (hasData) {
                    Autodesk.AutoCAD.EditorInput.Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                    // The first transaction has already closed the object, so it is opened again
                    // by id to get a write-enabled instance for the update.
                    using (OpenCloseTransaction tr = new OpenCloseTransaction()) {
                        Polyline pl = (Polyline)tr.GetObject(_entid, OpenMode.ForWrite);

                        EndMarkerTypeEnum startType = em.StartType;
                        EndMarkerTypeEnum endType = em.EndType;
                        em.StartType = endType;
                        em.EndType = startType;

                        // The swapped values exist only in em until this call stores them in the
                        // polyline's xdata, and they are kept only when the transaction commits.
                        XDataClass.XDataUpdate(ref pl, em);

                        tr.Commit();
                    }
                }
            }
            // Returned on every path, including when no swap happened.
            return ReturnValue.GetNewGripPoints;
        }

        public override bool ViewportDraw(ViewportDraw _wd, Autodesk.AutoCAD.DatabaseServices.ObjectId _entid, DrawType _type, Autodesk.AutoCAD.Geometry.Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection PtsCol = new Point3dCollection();
            Point3dCollection PtsCol1 = new Point3dCollection();
            // GripMirror fills two point sets for the two shapes of the mirror grip.
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out PtsCol, out PtsCol1);
            // Each shape is drawn filled first and then outlined in BorderColor, so the border
            // sits on top of the fill.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(PtsCol);
            _wd.Geometry.Polygon(PtsCol1);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(PtsCol);
            _wd.Geometry.Polygon(PtsCol1);
            return true;
        }
    }
}
