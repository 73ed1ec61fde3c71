/*
 * Displays polylines that carry allocation-range xdata as a set of generated entities instead of
 * as their own outline. The constructor narrows the overrule to objects with xdata under the
 * application's registered name. Each draw call then checks the polyline for the allocation-range
 * key, reads an AllocationRangeClass from that xdata, and asks it for the entities to show.
 * WorldDraw paints those entities with the polyline's color and layer and then restores the
 * previous traits. ViewportDraw draws them per viewport and afterwards still runs the base
 * drawing.
 */
namespace SPDS.NET.Entities
{
    #region Using directives

    using System.Collections.Generic;

    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.GraphicsInterface;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.ApplicationServices.Core;


    #endregion

    /// <summary>
    /// Класс перегрузки отрисовки для полилинии - зоны прокладки
    /// </summary>
    public class AllocationRangeDrawOverruleClass : DrawableOverrule
    {
        public AllocationRangeDrawOverruleClass()
            : base()
        {
            // Objects without xdata under this registered application name are not handled by the
            // overrides below and keep their normal display.
            SetXDataFilter(ConstantClass.RegAppName);
        }

        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            if ((_d as Polyline) != null)
            {
                Polyline polyline = (_d as Polyline);

                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyAllocationRange))
                {
                    AllocationRangeClass ar = new AllocationRangeClass();

                    if (XDataClass.XDataRead(polyline, out ar))
                    {
                        List<Entity> EntitiesList;

                        ar.GetEntities(polyline, out EntitiesList);

                        // The current color and layer are saved so they can be restored after the
                        // loop; otherwise later geometry drawn through the same context would
                        // inherit the polyline's traits.
                        EntityColor ec = _wd.SubEntityTraits.TrueColor;

                        ObjectId id = _wd.SubEntityTraits.Layer;

                        // The generated parts take the polyline's own color and layer, so
                        // recoloring or moving the polyline to another layer changes how the whole
                        // zone looks.
                        _wd.SubEntityTraits.TrueColor = polyline.EntityColor;

                        _wd.SubEntityTraits.Layer = polyline.LayerId;

                        foreach (Entity ent in EntitiesList)
                        {
                            ent.WorldDraw(_wd);

                            // Each generated entity is used only for this one draw and is disposed
                            // right after it is drawn.
                            ent.Dispose();
                        }

                        _wd.SubEntityTraits.TrueColor = ec;

                        _wd.SubEntityTraits.Layer = id;

                        // RecordGraphicsModified needs the polyline to be open for write, so the
                        // call is skipped when it is open for read only.
                        if (polyline.IsWriteEnabled)
                            polyline.RecordGraphicsModified(true);

                        // The method returns here without calling the base WorldDraw, so only the
                        // generated entities appear and the polyline's own geometry is not drawn.
                        return true;
                    }
                }
            }

            return base.WorldDraw(_d, _wd);
        }

        public override void ViewportDraw(Drawable _d, ViewportDraw _vd)
        {
            if ((_d as Polyline) != null)
            {
                Polyline polyline = (_d as Polyline);

                if (XDataClass.IsEntHasXData(polyline, XDataClass.XDataKeyAllocationRange))
                {
                    AllocationRangeClass ar = new AllocationRangeClass();

                    if (XDataClass.XDataRead(polyline, out ar))
                    {
                        List<Entity> EntitiesList;

                        ar.GetEntities(polyline, out EntitiesList);

                        foreach (Entity ent in EntitiesList)
                        {
                            ent.ViewportDraw(_vd);

                            ent.Dispose();
                        }

                        if (polyline.IsWriteEnabled)
                            polyline.RecordGraphicsModified(true);
                    }
                }
            }

            // Unlike WorldDraw, this method always calls the base viewport drawing, including
            // after the generated entities have been drawn.
            base.ViewportDraw(_d, _vd);
        }

        /// <summary>
        /// Экземпляр класса, необходимого для перегрузки
        /// </summary>
        public static AllocationRangeDrawOverruleClass Instance = new AllocationRangeDrawOverruleClass();
    }
}
