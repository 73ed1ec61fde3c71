/*
 * Defines three clickable grips for a positional leader, which is stored as a polyline with its
 * settings kept in extended data. Each grip draws its icon in ViewportDraw by filling polygons
 * from a geometry helper and then outlining them in the border color. Each grip acts in OnHotGrip:
 * the mirror grip flips the polyline's vertex 1 and the leader's sides, the alignment grip opens a
 * menu whose items set text alignment, and the remove grip deletes one arrow. Every change takes
 * the same path: read the leader data by entity id, modify it, write it back with XDataUpdate,
 * then regenerate the entity so it redraws.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using SPDS.NET.Language;

#pragma warning disable 1591

namespace SPDS.NET.Entities
{
    ///<summary>Сжатый грип зеркализации для позиционной надписи</summary>
    public class PosLeaderMirrorGrip : PosLeaderGrip
    {
        /// <summary>
        /// Orientation passed to the geometry helper when the icon is drawn.
        /// </summary>
        private readonly double _angle;

        ///<summary>Конструктор грипа</summary>
        public PosLeaderMirrorGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }

        /// <inheritdoc />
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            PositionalLeaderClass pXData;
            // Returns GetNewGripPoints even when nothing was changed, so the grips are rebuilt
            // either way.
            if (entid.IsNull || !XDataClass.XDataRead(entid, out pXData))
                return ReturnValue.GetNewGripPoints;
            using (var transaction = entid.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var line = (Autodesk.AutoCAD.DatabaseServices.Polyline)transaction.GetObject(entid, OpenMode.ForRead, false, true);
                var start = line.StartPoint;
                var end = line.EndPoint;
                // Arrow points are stored as vectors from the polyline's end point. They are made
                // absolute here so they can be re-anchored after the end moves.
                var localPoints =
                    new List<Point2d>(pXData.ArrowPoints.Count);
                foreach (var localPoint in pXData.ArrowPoints)
                {
                    var point = SupportClass.Point3DTo2D(end) + localPoint;
                    localPoints.Add(point);
                }

                using (var copyLine = new Line(start, end))
                {
                    // Mirrors the direction across the vertical line through the start, since both
                    // branches give π minus the angle, modulo 2π. For example, 30° becomes 150°,
                    // and 210° becomes 360° − 30° = 330°.
                    var angle = copyLine.Angle;
                    if (angle < Math.PI)
                    {
                        angle = Math.PI - angle;
                    }
                    else
                    {
                        angle = 2 * Math.PI - (angle - Math.PI);
                    }
                    // Lays the copy horizontally at its original length and then rotates it about
                    // the start, so the new end keeps its distance from the start but points in
                    // the mirrored direction.
                    copyLine.EndPoint =
                        SupportClass.Point3dIncrease(copyLine.StartPoint, copyLine.Length, 0, 0);
                    copyLine.TransformBy(Matrix3d.Rotation(angle, Vector3d.ZAxis,
                        copyLine.StartPoint));
                    using (new UpgradeOpen(line))
                    {
                        // Only vertex 1 is moved; the start point stays where it was.
                        line.SetPointAt(1, SupportClass.Point3DTo2D(copyLine.EndPoint));
                    }
                }
                // The text side and any left or right alignment swap along with the geometry;
                // center alignment is left unchanged.
                pXData.Orientation = pXData.Orientation == OrientationSideEnum.Left
                    ? OrientationSideEnum.Rigth
                    : OrientationSideEnum.Left;
                if (pXData.TextAlignment != AlignmentSideEnum.Center)
                {
                    pXData.TextAlignment = pXData.TextAlignment == AlignmentSideEnum.Left
                        ? AlignmentSideEnum.Rigth
                        : AlignmentSideEnum.Left;
                }
                // Rebuilding the vectors from the new end point keeps every arrow tip at its old
                // absolute position.
                pXData.ArrowPoints.Clear();
                var endPoint = SupportClass.Point3DTo2D(line.EndPoint);
                foreach (var point in localPoints)
                {
                    pXData.ArrowPoints.Add(endPoint.GetVectorTo(point));
                }
                transaction.Commit();
            }
            // The extended data is written only after the transaction has committed and closed.
            XDataClass.XDataUpdate(entid, pXData);
            Utils.RegenEntity(entid);
            return ReturnValue.GetNewGripPoints;
        }

        /// <inheritdoc />
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out var points1, out var points2, _angle);
            // Fills first in the current color, then outlines the same polygons in the border
            // color.
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(points1);
            wd.Geometry.Polygon(points2);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(points1);
            wd.Geometry.Polygon(points2);
            // These collections arrive as out parameters, so they are disposed by hand; the null
            // checks cover a helper that leaves one unset.
            points1?.Dispose();
            points2?.Dispose();
            return true;
        }
    }
    ///<summary>Сжатый грип выравнивания текста для позиционной надписи</summary>
    public class PosLeaderAlignmentGrip : PosLeaderGrip
    {
        private readonly double _angle;
        /// <summary>
        /// Entity id stored by OnHotGrip for the menu click handlers, which run after OnHotGrip has
        /// returned. A later hot grip on another entity overwrites it.
        /// </summary>
        private ObjectId _entid;

        ///<summary>Конструктор грипа</summary>
        public PosLeaderAlignmentGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }
        /// <inheritdoc />
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            var lang = new LanguageClass();
            if (!entid.IsNull)
            {
                _entid = entid;
                if (XDataClass.XDataRead(entid, out PositionalLeaderClass propertyLeader))
                {
                    // Builds one menu item per alignment and checks the current one. The menu is
                    // shown without waiting, and the handler of the chosen item applies the
                    // change.
                    var menu = new ContextMenuStrip();
                    menu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

                    var item1 = new ToolStripMenuItem { Text = lang.PosLeader.AlignLeft };
                    if (propertyLeader.TextAlignment == AlignmentSideEnum.Left) item1.Checked = true;
                    item1.Click += item_alignleft_click;
                    menu.Items.Add(item1);

                    var item2 = new ToolStripMenuItem { Text = lang.PosLeader.AlignCenter };
                    if (propertyLeader.TextAlignment == AlignmentSideEnum.Center) item2.Checked = true;
                    item2.Click += item_aligncenter_click;
                    menu.Items.Add(item2);

                    var item3 = new ToolStripMenuItem { Text = lang.PosLeader.AlignRight };
                    if (propertyLeader.TextAlignment == AlignmentSideEnum.Rigth) item3.Checked = true;
                    item3.Click += item_alignright_click;
                    menu.Items.Add(item3);
                    
                    menu.Show(Cursor.Position.X, Cursor.Position.Y);
                }
            }
            // Returns GripHotToWarm whether or not a menu was shown.
            return ReturnValue.GripHotToWarm;
        }

        /// <inheritdoc />
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            GripGeometryClass.GripAlignment(wd, entid, gripSizeInPixels, GripPoint, out var points1, out var points2,
out var points3, _angle);
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(points1);
            wd.Geometry.Polygon(points2);
            wd.Geometry.Polygon(points3);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(points1);
            wd.Geometry.Polygon(points2);
            wd.Geometry.Polygon(points3);
            points1?.Dispose();
            points2?.Dispose();
            points3?.Dispose();
            return true;
        }

        /// <summary>
        /// Each handler reads the data again at click time, so it works on the entity's current
        /// state; if the entity has no leader data, the click does nothing.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out PositionalLeaderClass propertyLeader))
            {
                propertyLeader.TextAlignment = AlignmentSideEnum.Left;
                XDataClass.XDataUpdate(_entid, propertyLeader);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_aligncenter_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out PositionalLeaderClass propertyLeader))
            {
                propertyLeader.TextAlignment = AlignmentSideEnum.Center;
                XDataClass.XDataUpdate(_entid, propertyLeader);
                Utils.RegenEntity(_entid);
            }
        }

        private void item_alignright_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out PositionalLeaderClass propertyLeader))
            {
                propertyLeader.TextAlignment = AlignmentSideEnum.Rigth;
                XDataClass.XDataUpdate(_entid, propertyLeader);
                Utils.RegenEntity(_entid);
            }
        }
    }
    ///<summary>Сжатый грип удаления стрелок для позиционной надписи</summary>
    public class PosLeaderRemoveGrip : PosLeaderGrip
    {
        /// <summary>
        /// Position, in the leader's ArrowPoints list, of the arrow this grip deletes.
        /// </summary>
        private readonly int _arrowIndex;
        ///<summary>Конструктор грипа</summary>
        public PosLeaderRemoveGrip(Point3d gripPoint, int arrowIndex) : base(gripPoint, GripTypeEnum.Remove)
        {
            _arrowIndex = arrowIndex;
        }
        /// <inheritdoc />
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
            if (entid.IsNull)
            {
                return ReturnValue.GripHotToWarm;
            }
            if (XDataClass.XDataRead(entid, out PositionalLeaderClass propertyLeader))
            {
                // An index at or beyond the count, such as one left stale after other arrows were
                // removed, leaves the data unchanged.
                if (_arrowIndex < propertyLeader.ArrowPoints.Count)
                {
                    propertyLeader.ArrowPoints.RemoveAt(_arrowIndex);
                    XDataClass.XDataUpdate(entid, propertyLeader);
                    Utils.RegenEntity(entid);
                }
            }
            return ReturnValue.GripHotToWarm;
        }
        /// <inheritdoc />
        public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // The using block disposes the single point collection after both draws.
            using (var points = GripGeometryClass.GripMinus(wd, entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(points);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(points);
            }
            return true;
        }
    }
}
