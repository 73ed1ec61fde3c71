/*
 * Turns a construction line mark into drawable text. One or two DBText objects are placed at a
 * point a given percentage of the way along the polyline, the first above it and the second below,
 * aligned to each other. They are then rotated to the line's direction and given the style's
 * properties. The constructor folds the user scale, and for annotative marks the overall scale,
 * into the conversion factor before GetEntities runs. GetEntities appends the texts to the
 * builder's _ents list and returns that list; an empty string produces no text for its slot.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Windows;
using System.Collections.Generic;
using SPDS.NET.Helpers;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс  - построитель маркировки линии конструкции 
    /// </summary>
    public class ConstructionMarkLineBuilder : BaseEntityBuilder<ConstructionMarkLineClass>
    {
        #region PRIVATE


        #endregion

        #region PUBLIC

        #region Конструкторы/финализатор
        /// <summary>
        /// конструктор со значением класса  и коэфициента конвертации
        /// </summary>
        /// <param name="ent">Класс маркировки</param>
        /// <param name="cf">коэфициент конвертации</param>
        public ConstructionMarkLineBuilder( ConstructionMarkLineClass ent, double cf) : base(ent, cf)
        {

            // Combined factor. For example, cf 1 with UserScale 2 gives 2, and an annotative mark
            // with overall scale 50 then gives 100.
            _cf = cf * ent.UserScale;
            if (ent.Anno)
            {
                _cf = _cf * SupportClass.GetOverallScale();
            }
        }

        #endregion

        #region Методы шруфта

        /// <summary>
        /// Построение примитивов маркировки 
        /// </summary>
        /// <returns>Чертежные примитивы</returns>
        public List<Entity> GetEntities(Polyline pline)
        {
            //смещение текста 
            var offset = _ent.Style.OffsetVertical * Scale;

            // Each text stays null and its size stays empty unless its string is non-empty, so the
            // placement below has four cases: both texts, only the first, only the second, or
            // none.
            DBText text1 = null;
            DBText text2 = null;
            var textsize = new Size();
            var text2size = new Size();

            if (!string.IsNullOrEmpty(_ent.Text1))
            {
                text1 = new DBText()
                {
                    TextString = _ent.Text1,
                    Height = _ent.TextProps.Height * Scale,
                };

                // The text style is applied before measuring, so the measured size reflects the
                // style's font.
                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, text1);

                //Получим размер текста 
                textsize = SupportClass.GetTextSize(text1);
            }
            if (!string.IsNullOrEmpty(_ent.Text2))
            {
                text2 = new DBText()
                {
                    TextString = _ent.Text2,
                    Height = _ent.TextProps.Height * Scale
                };

                SupportClass.GetTextStyleIDFromHandle(_ent.TextProps, text2);
                //Получим размер текста 
                text2size = SupportClass.GetTextSize(text2);
            }

            double xtext1 = 0;
            double xtext2 = 0;

            //полилиния всегда содержит двумерные точки,
            //корневая функция получения списка примитивов работает по сложному пути, а полилиния  простая 
            //поэтому - переходим на корневые точки линиию (0 размерную)
            Point3d ltstrtvertex = pline.StartPoint + ((pline.StartPoint.GetVectorTo(pline.EndPoint)).GetNormal() * pline.Length * _ent.StartOffset / 100);
            //Точка расположения текста.
            double ycord1 = ltstrtvertex.Y + offset;


            // Positions are worked out as if the line ran along X, with the anchor at the start
            // vertex point; the rotation further down turns them to the real direction. The first
            // text's baseline sits offset above the anchor, and the second is lowered by its own
            // height so that its top is offset below.
            if (text1 != null && text2 != null)
            {
                //Точка расположения текста 2.
                double ycord2 = ltstrtvertex.Y - offset - text2size.Height;

                // The reference text is the one with more characters, not the one with the greater
                // measured width. It is centered on the anchor and the other text is aligned to
                // its edges; equal lengths pick the second text.
                var len1 = (_ent.Text1.Length > _ent.Text2.Length);
                if (len1)
                {
                    // Example: anchor X 100, first text 40 wide, second text 10 wide. The first
                    // starts at 80; the second starts at 80 for Left, 95 for Center and 100 + 20 -
                    // 10 = 110 for Right, so both right edges meet at 120.
                    xtext1 = ltstrtvertex.X - textsize.Width / 2;
                    text1.Position = new Point3d(xtext1, ycord1, 0);
                    switch (_ent.TextAlignment)
                    {
                        case AlignmentSideEnum.Left:
                            xtext2 = ltstrtvertex.X - textsize.Width / 2;
                            break;
                        case AlignmentSideEnum.Center:
                            xtext2 = ltstrtvertex.X - text2size.Width / 2;
                            break;
                        case AlignmentSideEnum.Rigth:
                            xtext2 = ltstrtvertex.X + textsize.Width / 2 - text2size.Width;
                            break;
                    }
                    text2.Position = new Point3d(xtext2, ycord2, 0);
                }
                else
                {
                    // Mirror case with the second text as the reference and the first aligned to
                    // its edges.
                    xtext2 = ltstrtvertex.X - text2size.Width / 2;
                    text2.Position = new Point3d(xtext2, ycord2, 0);

                    switch (_ent.TextAlignment)
                    {
                        case AlignmentSideEnum.Left:
                            xtext1 = ltstrtvertex.X - text2size.Width / 2;
                            break;
                        case AlignmentSideEnum.Center:
                            xtext1 = ltstrtvertex.X - textsize.Width / 2;
                            break;
                        case AlignmentSideEnum.Rigth:
                            xtext1 = ltstrtvertex.X + text2size.Width / 2 - textsize.Width;
                            break;
                    }

                    text1.Position = new Point3d(xtext1, ycord1, 0);
                }
            }
            else if (text1 != null)
            {
                // A single text is always centered on the anchor, whatever TextAlignment holds.
                xtext1 = ltstrtvertex.X - textsize.Width / 2;
                text1.Position = new Point3d(xtext1, ycord1, 0);
            }
            else if (text2 != null)
            {

                //Точка расположения текста 2.
                double ycord2 = ltstrtvertex.Y - offset - text2size.Height;
                xtext2 = ltstrtvertex.X - text2size.Width / 2;
                text2.Position = new Point3d(xtext2, ycord2, 0);
            }

            // A temporary Line supplies the angle from the start point to the end point; both
            // texts turn about the anchor, so their offsets from it keep their shape.
            using (var ld = new Line(pline.StartPoint, pline.EndPoint))
            {
                double td_angle = ld.Angle;
                if (text1 != null)
                {
                    text1.TransformBy(Matrix3d.Rotation(td_angle, Vector3d.ZAxis, ltstrtvertex));
                }

                if (text2 != null)
                {
                    text2.TransformBy(Matrix3d.Rotation(td_angle, Vector3d.ZAxis, ltstrtvertex));
                }
            }
            //добавляем текст в общий список
            if (text1 != null)
            {
                _ents.Add(text1);
            }
            if (text2 != null)
            {
                _ents.Add(text2);
            }

            //Присвоение слоя и цвета примитивам тега
            SetEntitiesProps(pline, _ent.Style);

            //возвращаем список примитивов
            return _ents;
        }


        #endregion

        #endregion
    }
}
