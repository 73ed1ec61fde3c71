/*
 * Adds an arrow to a positional mark, which is a circle carrying positional-mark XData. When the
 * plus grip is made hot, the circle's data is read, the user picks a point, and the offset from
 * the circle's centre to that point is appended to the mark's Points list and written back.
 * ViewportDraw draws the plus-shaped grip as a filled polygon with a border.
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
    public class PositionalMarkAddGripClass : PositionalMarkGripClass
    {
        private double angle;
        private Circle c = null;

        /// <summary>
        /// The angle is stored but not read anywhere in this class; GripPoint and PointType are
        /// assigned again after the base constructor has run.
        /// </summary>
        public PositionalMarkAddGripClass(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None)
            : base(_point, _type)
        {
            GripPoint = _point;
            PointType = _type;
            angle = _angle;
        }

        /// <summary>
        /// Does nothing unless the entity is a Circle whose positional-mark data can be read. If
        /// the prompt is cancelled, the grip goes from hot to warm and nothing is changed.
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
                        Circle cc = (Circle)_trans.GetObject(_entid, OpenMode.ForWrite);
                        #region 读取

                        //坐标
                        Point3d center = c.Center;
                        Point3d _basePoint = new Point3d();
                        switch (_markClass.Shape)
                        {
                            case PositionalMarkShapeEnum.Circle:
                                _basePoint = SupportClass.Point3dIncrease(center, -_markClass.Size / 2, 0, 0);
                                _basePoint = _basePoint.TransformBy(Matrix3d.Rotation(0.7853981633974483d, Vector3d.ZAxis, center));
                                break;
                            case PositionalMarkShapeEnum.Square:
                                _basePoint = SupportClass.Point3dIncrease(center, -_markClass.Size / 2, -_markClass.Size / 2, 0);
                                break;
                            case PositionalMarkShapeEnum.Rhomb:
                                _basePoint = SupportClass.Point3dIncrease(center, -_markClass.Size / 2, 0, 0);
                                break;
                        }

                        // The rubber-band line starts at the circle's centre, so the user sees
                        // where the new arrow will point from. AllowNone = false means that
                        // pressing Enter does not count as a valid pick.
                        PromptPointOptions _ppo = new PromptPointOptions(FTsLanguage.PositionalMark.AddArrow);
                        _ppo.AllowNone = false;
                        _ppo.BasePoint = center;
                        _ppo.UseBasePoint = true;
                        _ppo.UseDashedLine = true;
                        PromptPointResult _ppr = ed.GetPoint(_ppo);
                        if (_ppr.Status != PromptStatus.OK)
                        {
                            // This exits before any data is changed, so a cancelled pick leaves
                            // the mark unchanged.
                            return GripData.ReturnValue.GripHotToWarm;
                        }
                        // Arrows are stored as vectors from the centre, not as absolute points, so
                        // they move with the circle. For example, centre (10, 5) and pick (12, 5)
                        // store (2, 0).
                        _markClass.Points.Add(center.GetVectorTo(_ppr.Value));
                        XDataClass.XDataUpdate(ref c, _markClass);
                        _trans.Commit();

                        #endregion
                    }
                }
            }
            // Asks AutoCAD to rebuild the grips so that the new arrow gets its own grips. This
            // value is also returned when the entity is not a readable mark.
            return GripData.ReturnValue.GetNewGripPoints;
        }

        /// <summary>
        /// The filled polygon is drawn first and the unfilled outline second, so the border in
        /// ConstantClass.BorderColor lies on top of the fill. Returning true tells AutoCAD that the
        /// grip was drawn.
        /// </summary>
        public override bool ViewportDraw(ViewportDraw _wd, ObjectId _entid, GripData.DrawType _type, Point3d? _imageGripPoint, Int32 _gripSizeInPixels)
        {
            Point3dCollection words = new Point3dCollection();
            words = GripGeometryClass.GripPlus(_wd, _entid, _gripSizeInPixels, GripPoint);
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(words);

            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(words);
            return true;
        }
    }
}
