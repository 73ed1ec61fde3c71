/*
 * Routes all drawing for entities that carry this application's xdata through one overrule
 * instance. ViewportDraw reads the entity's xdata type, or during a palette drag derives it from
 * the static DraggingEntity, and hands the drawable to the static ViewportDraw of the matching
 * type-specific drawer; unmatched types fall back to the default drawing. WorldDraw draws only
 * Format entities itself and returns false for the rest so that ViewportDraw runs. Both methods
 * skip all custom drawing while the document's format styles are empty, and the field
 * _xDataTypeDrawing is shared by every entity drawn through the instance.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;

namespace SPDS.NET.Entities;

internal class BaseDrawOverrule : DrawableOverrule
{
    /// <summary>
    /// The xdata filter makes AutoCAD apply this overrule only to objects whose xdata is registered
    /// under the given application name.
    /// </summary>
    private BaseDrawOverrule(string regAppName) => SetXDataFilter(regAppName);

    /// <summary>
    /// Single static instance; because there is only this one, every entity drawn through the
    /// overrule shares the same _xDataTypeDrawing field.
    /// </summary>
    public static BaseDrawOverrule Instance = new(ConstantClass.RegAppName);

    /// <summary>
    /// Read only when an entity has no xdata type of its own and the viewport is dragging; it must
    /// be set before such a drag for the dragged type to be drawn by its own drawer.
    /// </summary>
    public static BaseEntityClass? DraggingEntity;

    /// <summary>
    /// Type of the draw in progress, or None when idle; it is set just before dispatch and cleared
    /// in the finally block, so it is non-None only while a type drawer is running.
    /// </summary>
    private XDataTypeEnum _xDataTypeDrawing = XDataTypeEnum.None;

    public override void ViewportDraw(Drawable d, ViewportDraw vd)
    {
        //Если не инициализированны стили формата, то не переопределяем
        if (MainClass.GetStylesByDoc().IsEmpty)
        {
            base.ViewportDraw(d, vd);
            return;
        }
        // The cast assumes every drawable reaching this overrule is an Entity, otherwise it raises
        // InvalidCastException. In the drag mapping below, ConstructionMarkLine maps to
        // ConstructionLine and BasicNotes to BasicInscription; every other member maps to the
        // XDataTypeEnum member of the same name, and unknown values give None.
        var xDataType = ((Entity)d).GetXDataType();
        //Когда вытягиваем из палитры, то сущности еще нет на чертеже и падает ошибка "Для текущей ручки данных невозможно выполнить операцию"
        //В этом случае используем глобальную переменную 
        if (xDataType == XDataTypeEnum.None && vd.IsDragging && DraggingEntity != null)
            xDataType = DraggingEntity.EntityType switch
            {
                EntityTypeEnum.None => XDataTypeEnum.None,
                EntityTypeEnum.AxisLine => XDataTypeEnum.AxisLine,
                EntityTypeEnum.AxisArc => XDataTypeEnum.AxisArc,
                EntityTypeEnum.AxisLineGrid => XDataTypeEnum.AxisLineGrid,
                EntityTypeEnum.AxisArcGrid => XDataTypeEnum.AxisArcGrid,
                EntityTypeEnum.PositionalLeader => XDataTypeEnum.PositionalLeader,
                EntityTypeEnum.MultiTextLeader => XDataTypeEnum.MultiTextLeader,
                EntityTypeEnum.ConstructionMarkLine => XDataTypeEnum.ConstructionLine,
                EntityTypeEnum.NodalLeader => XDataTypeEnum.NodalLeader,
                EntityTypeEnum.CrestedLeader => XDataTypeEnum.CrestedLeader,
                EntityTypeEnum.ChainLeader => XDataTypeEnum.ChainLeader,
                EntityTypeEnum.NodalSecantLeader => XDataTypeEnum.NodalSecantLeader,
                EntityTypeEnum.LevelMark => XDataTypeEnum.LevelMark,
                EntityTypeEnum.LevelPlanMark => XDataTypeEnum.LevelPlanMark,
                EntityTypeEnum.NodeMark => XDataTypeEnum.NodeMark,
                EntityTypeEnum.DipKey => XDataTypeEnum.DipKey,
                EntityTypeEnum.HoleFilling => XDataTypeEnum.HoleFilling,
                EntityTypeEnum.Section => XDataTypeEnum.Section,
                EntityTypeEnum.View => XDataTypeEnum.View,
                EntityTypeEnum.ViewLabel => XDataTypeEnum.ViewLabel,
                EntityTypeEnum.BoundingForm => XDataTypeEnum.BoundingForm,
                EntityTypeEnum.Format => XDataTypeEnum.Format,
                EntityTypeEnum.BasicNotes => XDataTypeEnum.BasicInscription,
                EntityTypeEnum.RegisterTable => XDataTypeEnum.RegisterTable,
                EntityTypeEnum.TechnicalNotes => XDataTypeEnum.TechnicalNotes,
                EntityTypeEnum.WeldJoint => XDataTypeEnum.WeldJoint,
                EntityTypeEnum.WeldLeg => XDataTypeEnum.WeldLeg,
                EntityTypeEnum.WeldAssembly => XDataTypeEnum.WeldAssembly,
                EntityTypeEnum.DeadJoint => XDataTypeEnum.DeadJoint,
                EntityTypeEnum.Breaking => XDataTypeEnum.Breaking,
                EntityTypeEnum.EndMarker => XDataTypeEnum.EndMarker,
                EntityTypeEnum.AreaMark => XDataTypeEnum.AreaMark,
                EntityTypeEnum.FragmentMark => XDataTypeEnum.FragmentMark,
                EntityTypeEnum.RevisionMark => XDataTypeEnum.RevisionMark,
                EntityTypeEnum.PositionalMark => XDataTypeEnum.PositionalMark,
                EntityTypeEnum.AllocationRange => XDataTypeEnum.AllocationRange,
                _ => XDataTypeEnum.None,
            };
        // While dragging, a call that arrives when another drawer is still running (marker not
        // None) returns at once and draws nothing, so nested drag-time draws do not re-enter the
        // type drawers.
        if (vd.IsDragging && _xDataTypeDrawing != XDataTypeEnum.None) return;
        try
        {
            // Set before dispatching so that a drag-time call made from inside the drawer sees the
            // draw as already in progress.
            _xDataTypeDrawing = xDataType;
            // Format, BasicInscription, RegisterTable, TechnicalNotes and None have no case here
            // and take the default branch; a Format entity, for example, gets the base viewport
            // drawing while its custom drawing happens in WorldDraw.
            switch (xDataType)
            {
                case XDataTypeEnum.AxisLine:
                    AxisLineDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.AxisArc:
                    AxisArcDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.AxisLineGrid:
                    AxisLineGridDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.AxisArcGrid:
                    AxisArcGridDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.Breaking:
                    BreakDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.PositionalLeader:
                    PositionalLeaderDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.MultiTextLeader:
                    MultiTextLeaderDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.ConstructionLine:
                    ConstructionMarkLineDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.NodalLeader:
                    NodalLeaderDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.CrestedLeader:
                    CrestedLeaderDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.ChainLeader:
                    ChainLeaderDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.NodalSecantLeader:
                    NodalSecantLeaderDrawOverruleClass.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.LevelMark:
                    LevelMarkDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.LevelPlanMark:
                    LevelPlanMarkDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.NodeMark:
                    NodeMarkDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.DipKey:
                    DipKeyDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.HoleFilling:
                    HoleFillingDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.FragmentMark:
                    FragmentMarkDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.AreaMark:
                    AreaMarkerDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.PositionalMark:
                    PositionalMarkDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.AllocationRange:
                    AllocationRangeDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.RevisionMark:
                    RevisionMarkDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.EndMarker:
                    EndMarkerDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.DeadJoint:
                    DeadJointDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.Section:
                    SectionDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.View:
                    ViewDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.ViewLabel:
                    ViewLabelDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.BoundingForm:
                    BoundingFormDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.WeldJoint:
                    WeldJointDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.WeldLeg:
                    WeldLegDrawOverrule.ViewportDraw(d, vd);
                    break;
                case XDataTypeEnum.WeldAssembly:
                    WeldAssemblyDrawOverrule.ViewportDraw(d, vd);
                    break;
                default:
                    base.ViewportDraw(d, vd);
                    break;
            }
        }
        finally
        {
            // Cleared even when a drawer throws; otherwise the check above would make every later
            // drag return without drawing.
            _xDataTypeDrawing = XDataTypeEnum.None;
        }
    }

    /// <summary>
    /// Only Format entities get a custom world drawing. Returning false lets AutoCAD go on to
    /// ViewportDraw, where the types with their own drawers are drawn.
    /// </summary>
    public override bool WorldDraw(Drawable d, WorldDraw wd)
    {
        //Если не инициализированны стили формата, то не переопределяем
        if (MainClass.GetStylesByDoc().IsEmpty) return base.WorldDraw(d, wd);
        var xDataType = ((Entity)d).GetXDataType();
        // The three table-like types keep AutoCAD's default world drawing; any other type, None
        // included, returns false without drawing anything in world mode.
        if (xDataType is XDataTypeEnum.BasicInscription or XDataTypeEnum.RegisterTable or XDataTypeEnum.TechnicalNotes)
            return base.WorldDraw(d, wd);
        // The Format drawer runs only for Format entities and its result is returned; an AxisLine,
        // for example, yields false here and is then drawn by ViewportDraw.
        return xDataType == XDataTypeEnum.Format && FormatDrawOverruleClass.Instance.WorldDraw(d, wd);
    }
}
