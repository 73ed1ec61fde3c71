using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Interfaces;

namespace SPDS.NET.Entities
{
    /// <summary>
    ///     Класс поддержки создания графических объектов осей
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class AxisBuilder<T> : BaseEntityBuilder<T> where T : BaseEntityClass
    {
        /// <summary>
        ///     Конструктор класса
        /// </summary>
        /// <param name="ent"></param>
        /// <param name="cf"></param>
        public AxisBuilder(T ent, double cf) : base(ent, cf)
        {
        }

        /// <summary>
        ///     Функция для создания всех составляющих маркера
        /// </summary>
        /// <param name="p1">Точка маркера</param>
        /// <param name="radius">Радиус</param>
        /// <param name="name">Название маркера</param>
        /// <param name="textProps">Свойства текста маркера</param>
        /// <param name="circleType">Тип круга</param>
        /// <param name="ents">Список объектов</param>
        protected void GetMarkerEntities(Point3d p1, double radius, IMarkerName name, TextPropClass textProps, int circleType, List<Entity> ents)
        {
            // Outer ring of the marker; its radius is scaled by the builder factor, so the caller
            // passes the radius in unscaled drawing units.
            var circle = new Circle(p1, Vector3d.ZAxis, radius * _cf) { LinetypeId = SupportClass.GetLineTypeId("Continuous") };
            var circle1 = circle;
            ents.Add(circle1);
            // Type 1 adds an inner ring one unit smaller, giving a double circle; any other type
            // value draws a single ring.
            if (circleType == 1) ents.Add(new Circle(circle1.Center, Vector3d.ZAxis, (radius - 1) * _cf));
            try
            {
                // A blank or whitespace-only name yields no text, only the circle(s).
                var text = name.ToString().Trim();
                if (!string.IsNullOrEmpty(text))
                {
                    var t = new DBText()
                    {
                        TextString = text,
                        Height = textProps.Height * _cf,
                        Rotation = textProps.Rotation
                    };
                    SupportClass.GetTextStyleIDFromHandle(textProps, t);

                    // The extents are measured before Position is set, so only their width and
                    // height are used; shifting by half of each centres the text box on the
                    // circle.
                    p1 = t.GeometricExtents.MaxPoint;
                    var p2 = t.GeometricExtents.MinPoint;
                    // Example: extents 4 wide and 2.5 high around centre (10, 20) put Position at
                    // (8, 18.75).
                    t.Position = new Point3d(circle1.Center.X - (p1.X - p2.X) / 2, circle1.Center.Y - (p1.Y - p2.Y) / 2,
                        circle1.Center.Z);
                    ents.Add(t);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
