/*
 * Lets the user retype a level mark's text in place. OnHotGrip copies the mark's text into a
 * temporary MText in the current space and runs AutoCAD's in-place text editor on it. It then
 * stores the first edited line in the mark's XData as NewTextValue and erases the temporary object
 * before committing. ViewportDraw draws the grip as a filled edit-shaped polygon with a border.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using System;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Entities
{
    public class LevelMarkTextEditGripClass : LevelMarkGripClass
    {
        private Polyline pline;
        private double angle;

        public LevelMarkTextEditGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }
        /// <summary>
        /// GripEdit fills pts with the outline. The shape is drawn filled, then drawn again
        /// unfilled in ConstantClass.BorderColor so it gets an edge.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, int _gripSizeInPixels)
        {
            Point3dCollection pts = new Point3dCollection();
            GripGeometryClass.GripEdit(_wd, _entid, _gripSizeInPixels, GripPoint, ref pts);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(pts);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(pts);
            return true;
        }

        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            Entity ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            OpenCloseTransaction tr = new OpenCloseTransaction();
            try
            {
                // The current space is opened for write so the temporary MText can be appended to
                // it and added to the transaction before the editor runs.
                BlockTableRecord btr = tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                ent = tr.GetObject(_entid, OpenMode.ForRead) as Entity;
                if (ent is Polyline)
                {
                    pline = (Polyline)ent;
                    LevelMarkClass levelMarkClass = new LevelMarkClass();
                    if (XDataClass.XDataRead(pline, out levelMarkClass))
                    {
                        List<Entity> list;
                        levelMarkClass.GetEntities(pline, out list);
                        // The third entity built by GetEntities is taken to be the mark's text. If
                        // the cast throws, the finally block still disposes the transaction.
                        DBText textOld = (DBText)list[2];
                        MText mtxt = new MText();
                        mtxt.Width = 3;
                        mtxt.Contents = textOld.TextString;
                        mtxt.Location = textOld.Position;
                        // The style is resolved from the handle stored in TextProp1.StyleHandle,
                        // so the editor shows the text in the mark's own style.
                        Handle stylehandle = new Handle(levelMarkClass.TextProp1.StyleHandle);
                        ObjectId msId;
                        db.TryGetObjectId(stylehandle, out msId);
                        mtxt.TextStyleId = msId;
                        btr.AppendEntity(mtxt);
                        tr.AddNewlyCreatedDBObject(mtxt, true);
                        InplaceTextEditorSettings setting = new InplaceTextEditorSettings();
                        setting.SimpleMText = true;
                        setting.TabSupported = false;
                        setting.Flags = InplaceTextEditorSettings.EditFlags.SelectAll;
                        // Invoke returns only when the editor closes. SimpleMText, no tab support
                        // and SelectAll make it open with the whole old text selected.
                        InplaceTextEditor.Invoke(mtxt, setting);
                        
                        // Only the text before the first MText paragraph break \P is kept:
                        // contents "12.500\P+0.000" give NewTextValue "12.500". With no break, the
                        // whole contents is kept.
                        var newText = mtxt.Contents.Split(new[] { @"\P" }, StringSplitOptions.None);
                        levelMarkClass.NewTextValue = newText[0];
                        // pline was opened for read, so it is upgraded before XDataUpdate writes
                        // to it.
                        pline.UpgradeOpen();
                        XDataClass.XDataUpdate(ref pline, levelMarkClass);
                        // The temporary MText is erased before the commit, so it does not stay in
                        // the drawing.
                        mtxt.Erase(true);
                    }
                }
                tr.Commit();
            }
            finally
            {
                tr?.Dispose();
            }
            return GripData.ReturnValue.GripHotToWarm;
        }
    }
}
