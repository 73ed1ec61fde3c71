/*
 * Removes one arrow from a positional mark through its minus grip. When the grip is made hot, the
 * arrow whose stored offset places it at this grip is found, removed from the Points list, and the
 * circle's XData is rewritten. ViewportDraw draws the minus-shaped grip with a fill and a border.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Language;

namespace SPDS.NET.Entities
{
    public class PositionalMarkRemoveGripClass : PositionalMarkGripClass
    {
        private double angle;
        private Circle c = null;

        public PositionalMarkRemoveGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Finds the arrow that belongs to this grip by comparing each arrow's absolute point,
        /// which is the centre plus the stored offset, against GripPoint.
        /// </summary>
        public override GripData.ReturnValue OnHotGrip(ObjectId _entid, GripData.Context contextFlags)
        {
            LanguageClass FTsLanguage = new LanguageClass();
            Entity _ent;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            using (OpenCloseTransaction _trans = new OpenCloseTransaction())
            {
                _ent = (Entity)_trans.GetObject(_entid, OpenMode.ForWrite);
                _trans.Commit();
            }
            if (_ent is Circle)
            {
                c = (Circle)_ent;
                PositionalMarkClass _markClass = new PositionalMarkClass();
                if (XDataClass.XDataRead(c, out _markClass))
                {
                    Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                    using (OpenCloseTransaction _trans = new OpenCloseTransaction())
                    {
                        // The circle is reopened for write inside this transaction, so the XData
                        // update below goes to an object that this transaction will commit.
                        Circle cc = (Circle)_trans.GetObject(_entid, OpenMode.ForWrite);
                        #region 读取

                        //坐标
                        for (int i = 0; i < _markClass.Points.Count; i++)
                        {
                            // Each remove grip is expected to sit 2 units left of its arrow point (centre plus offset)
                            // with the same Y, so an arrow at (12, 5) is matched by a grip at (10,
                            // 5). Only exact equality matches.
                            if ((cc.Center + _markClass.Points[i]).X - 2 == GripPoint.X)
                            {
                                if ((cc.Center + _markClass.Points[i]).Y == GripPoint.Y)
                                {
                                    // Only the first match is removed, and the method returns at
                                    // once, so the index shift that RemoveAt causes never affects
                                    // the loop.
                                    _markClass.Points.RemoveAt(i);
                                    XDataClass.XDataUpdate(ref cc, _markClass);
                                    _trans.Commit();
                                    return GripData.ReturnValue.GripHotToWarm;
                                }
                            }
                        }
                        // When no arrow matches, the transaction is still committed, without
                        // changes.
                        _trans.Commit();
                        #endregion
                    }
                }
            }
            // The grip returns to warm on every path; unlike the add grip, this does not request a
            // rebuild of the grips.
            return GripData.ReturnValue.GripHotToWarm;
        }

        /// <summary>
        /// Uses the same fill-then-border drawing as the other positional-mark grips, with the
        /// minus outline from GripGeometryClass.GripMinus.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection words = new Point3dCollection();
            words = GripGeometryClass.GripMinus(_wd, _entid, _gripSizeInPixels, GripPoint);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(words);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(words);
            return true;
        }
    }
}
