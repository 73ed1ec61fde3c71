/*
 * Draws a sheet format as separate AutoCAD entities anchored at the first vertex of a polyline: an
 * outer rectangle of the sheet size, an inner frame rectangle, and two text labels near the bottom
 * right. Sizes come from FormatClass.GetSize and every offset is multiplied by Scale, so at Scale
 * 2 an A4 landscape single sheet spans 594 by 420. Entities go into the inherited _ents list in a
 * fixed order: four outer lines, four inner lines, the format label, then the copier label. The
 * line-weight loops here and the endpoint snaps in FormatOsnapOverrule index into that order.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Styles;

namespace SPDS.NET.Entities
{
    internal class FormatBuilder : BaseEntityBuilder<FormatClass>
    {
        /// <summary>
        ///     Принимает формат для его построения.
        /// </summary>
        /// <param name="ent">Формат.</param>
        /// <param name="cf">Коэффициент масштабирования.</param>
        public FormatBuilder(FormatClass ent, double cf)
            : base(ent, cf)
        {
        }

        public List<Entity> GetEntities(Polyline pline)
        {
            // A NaN or zero-length polyline gets no frame entities added, and the list comes back
            // as it stands.
            if (double.IsNaN(pline.Length) || System.Math.Abs(pline.Length) < double.Epsilon)
            {
                return _ents;
            }

            // X is the sheet length and Y its height, both before scaling.
            var sz = _ent.GetSize();
            var h = sz.Y;
            var l = sz.X;

            var pnt = pline.GetPoint3dAt(0);
            // Outer border: up the left side, across the top, down the right side, back along the
            // bottom.
            _ents.Add(new Line(pnt, SupportClass.Point3dIncrease(pnt, 0.0, h * Scale)));
            _ents.Add(new Line(SupportClass.Point3dIncrease(pnt, 0.0, h * Scale),
             SupportClass.Point3dIncrease(pnt, l * Scale, h * Scale)));
            _ents.Add(new Line(SupportClass.Point3dIncrease(pnt, l * Scale, h * Scale),
             SupportClass.Point3dIncrease(pnt, l * Scale)));
            _ents.Add(new Line(SupportClass.Point3dIncrease(pnt, l * Scale), pnt));
            // Single A4 landscape at Version exactly 22 gets an inner frame inset 5 at left, right
            // and bottom and 20 at the top. At Scale 1 on an A4 sheet it runs from (5, 5) to (292,
            // 190) relative to the vertex.
            if (_ent.FormatValue == FormatTypeEnum.A4 && _ent.Orientation == FormatOrientationTypeEnum.landscape &&
                _ent.Multi == 1 && _ent.Version == 22)
            {
                _ents.Add(new Line(SupportClass.Point3dIncrease(pnt, 5.0 * Scale, 5.0 * Scale),
                    SupportClass.Point3dIncrease(pnt, 5.0 * Scale, (h - 20.0) * Scale)));
                _ents.Add(new Line(SupportClass.Point3dIncrease(pnt, 5.0 * Scale, (h - 20.0) * Scale),
                    SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, (h - 20.0) * Scale)));
                _ents.Add(new Line(
                    SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, (h - 20.0) * Scale),
                    SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, 5.0 * Scale)));
                _ents.Add(new Line(
                   SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, 5.0 * Scale),
                    SupportClass.Point3dIncrease(pnt, 5.0 * Scale, 5.0 * Scale)));
            }
            else
            {
                // Every other case insets 20 at the left and 5 on the other three sides. At Scale
                // 1 on A3 landscape that is (20, 5) to (415, 292), matching the corners
                // FormatClass.GetPoint returns.
                _ents.Add(new Line(SupportClass.Point3dIncrease(pnt, 20.0 * Scale, 5.0 * Scale),
                     SupportClass.Point3dIncrease(pnt, 20.0 * Scale, (h - 5.0) * Scale)));
                _ents.Add(new Line(SupportClass.Point3dIncrease(pnt, 20.0 * Scale, (h - 5.0) * Scale),
                     SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, (h - 5.0) * Scale)));
                _ents.Add(new Line(
                    SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, (h - 5.0) * Scale),
                     SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, 5.0 * Scale)));
                _ents.Add(new Line(
                    SupportClass.Point3dIncrease(pnt, (l - 5.0) * Scale, 5.0 * Scale),
                     SupportClass.Point3dIncrease(pnt, 20.0 * Scale, 5.0 * Scale)));
            }

            // A FormatValue outside A5 to A0 leaves c empty, so the label shows only the prefix.
            var c = string.Empty;
            c = _ent.FormatValue switch
            {
                FormatTypeEnum.A5 => "A5",
                FormatTypeEnum.A4 => "A4",
                FormatTypeEnum.A3 => "A3",
                FormatTypeEnum.A2 => "A2",
                FormatTypeEnum.A1 => "A1",
                FormatTypeEnum.A0 => "A0",
                _ => c
            };

            // The multiplicity suffix appears only for multiples, so A3 with Multi 5 reads "Формат
            // A3x5" and Multi 1 reads "Формат  A3". Both labels sit 1 unit above the bottom edge,
            // 45 and 115 units left of the right edge, all scaled.
            var t = new DBText
            {
                Position = SupportClass.Point3dIncrease(pnt, (l - 45.0) * Scale, 1.0 * Scale),
                Height = 3.0 * Scale,
                TextString = @"Формат  " + c + (_ent.Multi != 1 ? $"x{_ent.Multi}" : string.Empty)
            };
            SupportClass.GetTextStyleIDFromHandle(new TextPropClass(3.0 * Scale, 0,
                ConstantClass.TextStyleName), t);
            _ents.Add(t);
            var t1 = new DBText
            {
                Position = SupportClass.Point3dIncrease(pnt, (l - 115.0) * Scale, 1.0 * Scale),
                Height = 3.0 * Scale,
                TextString = @"Копировал  " + _ent.CopyBy
            };
            SupportClass.GetTextStyleIDFromHandle(new TextPropClass(3.0 * Scale, 0,
                ConstantClass.TextStyleName), t1);
            _ents.Add(t1);

            // Line weights are assigned after SetEntitiesProps, so these per-line values are the
            // ones the lines keep.
            SetEntitiesProps(pline, _ent.Style);
            // Indices 0 to 3 are the outer border and take the outer weight; 4 to 7 are the inner
            // frame and take the inner weight.
            for (var i = 0; i < 4; i++)
            {
                ((Line)_ents[i]).LineWeight = _ent.Style.OutLineWeight;
            }

            for (var i = 4; i < 8; i++)
            {
                ((Line)_ents[i]).LineWeight = _ent.Style.InLineWeight;
            }

            return _ents;
        }
    }
}
