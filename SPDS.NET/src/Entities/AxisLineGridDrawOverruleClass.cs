using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Класс драйвера, позволяющего перехватывать процедуру обработки
    /// события прорисовки объекта в пространстве чертежа. С помощью этого драйвера мы можем заставить
    /// объект отображать какую-либо геометрию отличную от стандартной, или подавить (не отрисовывать) его вообще.
    /// </summary>
    public class AxisLineGridDrawOverruleClass : DrawableOverrule
    {
        /// <summary>
        /// Глобальный управляющий объект
        /// </summary>
        public static AxisLineGridDrawOverruleClass Instance = new AxisLineGridDrawOverruleClass();

        /// <summary>
        /// Конструктор класса драйвера
        /// </summary>
        public AxisLineGridDrawOverruleClass()
        {
            // Only entities carrying this application's extended data reach WorldDraw, which keeps
            // plain polylines off this path.
            this.SetXDataFilter( ConstantClass.RegAppName );
        }

        /// <summary>
        /// Переопределение функции перехвата говорит о том - что вместо функции
        /// отрисовки по умолчанию мы будем использовать в логике данного класса
        /// </summary>
        public override bool WorldDraw( Drawable _d, WorldDraw _wd )
        {
            if (_d is Polyline)
            {
                Polyline pline = (Polyline)_d;
                // The filter passes any entity with this application's data, so the grid key is
                // checked again to skip single axis lines.
                if (XDataClass.IsEntHasXData( pline, XDataClass.XDataKeyAxisLineGrid ))
                {
                    AxisLineGridClass grid = new AxisLineGridClass();
                    if (XDataClass.XDataRead( pline, out grid ))
                    {
                        List<Entity> ents;
                        // The grid is rebuilt into temporary entities on every redraw, taking the
                        // polyline's current coordinates.
                        grid.GetEntities( pline, out ents );
                        // Saved traits are restored after the loop so the per-entity values set
                        // below do not carry over to later drawing; the linetype and linetype
                        // scale are not saved.
                        LineWeight oldlw = _wd.SubEntityTraits.LineWeight;
                        ObjectId oldla = _wd.SubEntityTraits.Layer;
                        EntityColor oldcl = _wd.SubEntityTraits.TrueColor;
                        foreach (Entity ent in ents)
                        {
                             // Копирование системных свойст сетки на примитивы
                            _wd.SubEntityTraits.LineType = ent.LinetypeId;
                            _wd.SubEntityTraits.LineTypeScale = ent.LinetypeScale;
                            _wd.SubEntityTraits.LineWeight = ent.LineWeight;
                            _wd.SubEntityTraits.Layer = ent.LayerId;
                            _wd.SubEntityTraits.TrueColor = ent.EntityColor;
                            // Each entity draws with its own linetype, weight, layer and color,
                            // not the host polyline's traits.
                            ent.WorldDraw( _wd );
                            ent.Dispose();
                        }
                        _wd.SubEntityTraits.LineWeight = oldlw;
                        _wd.SubEntityTraits.Layer = oldla;
                        _wd.SubEntityTraits.TrueColor = oldcl;
                        if (pline.IsWriteEnabled)
                            pline.RecordGraphicsModified( true );
                        // Returning true leaves out the base draw, so the polyline itself is never
                        // shown, only the grid.
                        return true;
                    }
                }                
            }
            // Polylines that are not grids, or whose data fails to read, draw as normal.
            return base.WorldDraw( _d, _wd ); 
        }
    }
}
