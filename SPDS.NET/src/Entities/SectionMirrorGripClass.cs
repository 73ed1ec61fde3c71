/*
 * Provides a grip on a section polyline that toggles the section's StartSymbol flag when clicked
 * and draws itself as two filled, outlined shapes. OnHotGrip reads the section data stored on the
 * polyline in one transaction, then reopens the polyline in a second transaction to write the
 * toggled flag back. Returning GetNewGripPoints makes AutoCAD ask the entity for a fresh set of
 * grips, so they match the changed data.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    public class SectionMirrorGripClass : SectionGripClass
    {
        /// <summary>
        /// Angle passed to the constructor and kept with the grip.
        /// </summary>
        private double angle;
        private Polyline pline;
        /// <summary>
        /// Sets GripPoint and PointType again after the base constructor and stores the angle.
        /// </summary>
        public SectionMirrorGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point,  _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        public override ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Language.LanguageClass lang = new Language.LanguageClass();

            Entity _ent;
            SectionClass sect = new SectionClass();
            bool hasData = false;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction trans = new OpenCloseTransaction())
            {
                // The object is opened for write and committed with no change, only to get the
                // entity for the type check below and to read its section data while it is open.
                _ent = (Entity)trans.GetObject(_entid, OpenMode.ForWrite);
                if (_ent is Polyline)
                    hasData = XDataClass.XDataRead((Polyline)_ent, out sect);

                trans.Commit();
            }
            if (_ent is Polyline)
            {
                pline = (Polyline)_ent;
                // Without readable section data nothing is changed, but the grip still asks for
                // new grip points.
                if (hasData == true)
                {
                    Autodesk.AutoCAD.EditorInput.Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (OpenCloseTransaction trans = new OpenCloseTransaction())
                    {
                        var _pl = (Polyline)trans.GetObject(_entid, OpenMode.ForWrite);

                        // The flag is inverted: true becomes false and false becomes true.
                        if (sect.StartSymbol == true)
                        {
                            sect.StartSymbol = false;
                        }
                        else
                        {
                            sect.StartSymbol = true;
                        }

                        // Writes the whole section, with the inverted flag, back to the polyline;
                        // the commit below stores it.
                        XDataClass.XDataUpdate(ref _pl, sect);

                        trans.Commit();
                    }
                }
            }
            return ReturnValue.GetNewGripPoints;
        }

        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection res = new Point3dCollection();
            Point3dCollection res2 = new Point3dCollection();

            // GripMirror fills res and res2 with the two outlines, sized from the grip's pixel
            // size around GripPoint.
            GripGeometryClass.GripMirror(_wd, _entid, _gripSizeInPixels, GripPoint, out res, out res2);

            // Each shape is drawn twice: first filled in the current color, then as an unfilled
            // outline in the border color.
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(res);
            _wd.Geometry.Polygon(res2);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(res);
            _wd.Geometry.Polygon(res2);
            return true;
        }
    }
}
