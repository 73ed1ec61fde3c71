/*
 * Makes drawing objects tagged with this application's extended data behave as their full
 * annotation when dragged or exploded. When dragging starts, CloneMeForDragging reads the entity's
 * extended data into a typed object and stores it in the static BaseDrawOverrule.DraggingEntity.
 * BaseDrawOverrule shares that field, and each successful read replaces the previous value.
 * Explode acts only while the EXPLODE command runs. It reads the same data, passes it to the
 * builder for that type along with the drawing's conversion factor, and appends the builder's
 * entities to the current space through AppendEntities. It then erases the source entity and
 * commits one transaction. A single instance, filtered by the registered application name, serves
 * every call.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Transform overrule for drag cloning and exploding. Because SetXDataFilter is called in the
    /// constructor, it applies only to objects that carry this application's extended data. The
    /// constructor is private, so outside code reaches the overrule only through Instance, and the
    /// filter is set once for that object.
    /// </summary>
    class BaseTransformOverrule : TransformOverrule
    {
        /// <summary>
        /// Shared instance, created on first use of the class, with its filter built from
        /// ConstantClass.RegAppName. No other instance can be made from outside because the
        /// constructor is private.
        /// </summary>
        public static BaseTransformOverrule Instance = new BaseTransformOverrule(ConstantClass.RegAppName);
        private BaseTransformOverrule(string regAppName)
        {
            // SetXDataFilter tells AutoCAD to consult this overrule only for objects that hold
            // extended data registered under regAppName. Entities without it keep their default
            // transform behaviour and never reach the methods below.
            SetXDataFilter(regAppName);
        }
        /// <inheritdoc/>
        public override bool CloneMeForDragging(Entity entity)
        {
            // When GetStylesByDoc reports empty, the method returns false, which tells AutoCAD not
            // to make a drag clone. In that case no typed data is read and DraggingEntity is left
            // untouched.
            if (MainClass.GetStylesByDoc().IsEmpty)
                return false;

            // The type is read once and only decides between tagged and untagged. It does not
            // select the reader below: every tagged entity goes through the same ordered list of
            // readers.
            var type = XDataClass.GetXDataType(entity);
            // Any value other than None counts as tagged. That includes types with no reader in
            // the list that follows, which end up at the final return true.
            if (type != XDataTypeEnum.None)
            {
                {
                    // Each reader sits in its own brace block so the out variable can be called
                    // result every time while having a different type. The readers run in a fixed
                    // order, and the first XDataRead that returns true stores its object and
                    // returns true. If more than one read could succeed for the same entity, the
                    // earlier one wins, so reordering these blocks changes what DraggingEntity
                    // holds.
                    if (XDataClass.XDataRead(entity, out AxisLineClass result))
                    {
                        // Instead of returning the typed data, the method stores it in the static
                        // field on BaseDrawOverrule. That field holds one object, so the most
                        // recent successful read during any drag replaces whatever was there.
                        BaseDrawOverrule.DraggingEntity  = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out AxisArcClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out AxisLineGridClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out AxisArcGridClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out BoundingFormClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out PositionalLeaderClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out MultiTextLeaderClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out ConstructionMarkLineClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out NodalLeaderClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out CrestedLeaderClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out ChainLeaderClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out NodalSecantLeaderClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out LevelMarkClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out LevelPlanMarkerClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out NodeMarkClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out DipKeyClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out HoleFillingClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out FragmentMarkClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out AreaMarkerClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out PositionalMarkClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out AllocationRangeClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out RevisionMarkClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out EndMarkerClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out SectionClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out ViewClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out ViewLabelClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out WeldJointClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out WeldLegClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out WeldAssemblyClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out BreakClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                {
                    if (XDataClass.XDataRead(entity, out DeadJointClass result))
                    {
                        BaseDrawOverrule.DraggingEntity = result;
                        return true;
                    }
                }
                // Reached when the entity is tagged but none of the readers above returned true.
                // Cloning still goes ahead, and DraggingEntity keeps whatever value it had before
                // this call.
                return true;
            }

            // Untagged entities (type None) get the default cloning decision from
            // TransformOverrule, so this overrule does not change how they drag.
            return base.CloneMeForDragging(entity);
        }
        /// <summary>
        /// Adds freshly built entities to the given block table record within the caller's
        /// transaction. Each kept entity becomes database-resident through AppendEntity and is then
        /// registered with the transaction, so the commit covers it. The caller owns both the
        /// transaction and the open record and must have opened the record for write.
        /// </summary>
        public static void AppendEntities(Transaction trans, BlockTableRecord ms, IEnumerable<Entity> ents)
        {
            foreach (var ent in ents)
            {
                // A DBText whose whole string is exactly "null" is dropped, and the comparison is
                // case-sensitive, so "NULL" or "null " would be appended. Example: a builder
                // yields a line, a text "null" and a text "A1"; the line and "A1" are appended,
                // the middle text is not.
                if (ent is DBText && (ent as DBText).TextString == "null")
                {
                    // The dropped text was never added to a database, so nothing else will release
                    // it. Disposing it here frees it before the loop moves on.
                    ent.Dispose();
                    continue;
                }

                // The returned ObjectId is discarded. AppendEntity has to come before
                // AddNewlyCreatedDBObject because the transaction registration expects the object
                // to already belong to a database.
                _ = ms.AppendEntity(ent);
                trans.AddNewlyCreatedDBObject(ent, true);
            }

        }
        /// <summary>
        /// Replaces a tagged entity with the separate entities its builder produces. The pieces are
        /// written straight into the current space rather than returned through ents, except for
        /// Breaking, whose handling is handed to BreakTransformOverrule. Untagged entities get the
        /// base explode, which fills ents as usual. The whole body is guarded by a check on the
        /// running command: when any other command triggers Explode, nothing is added to ents and
        /// the entity is left as it is.
        /// </summary>
        public override void Explode(Entity ent, DBObjectCollection ents)
        {

            // Uses the active document, not the entity's own database. Both the current space and
            // the lock below come from this document.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Exact, case-sensitive comparison against the running command name. Only a command
            // reported as EXPLODE takes the rebuild path.
            if (doc.CommandInProgress == "EXPLODE")
            {
                // The type picks the branch below. The several switch statements and if checks all
                // test this one value, so at most one branch matches. All the others fall through
                // without effect.
                XDataTypeEnum type = XDataClass.GetXDataType(ent);
                if (type != XDataTypeEnum.None)
                {
                    // The conversion factor is fetched once and passed to every builder except
                    // WeldLegBuilder, which is constructed from its data alone.
                    var scale = DatabaseHelper.GetConversionFactor();

                    // Locks the document for the writes below. The lock is released when this
                    // using block ends, which is after the transaction has been disposed.
                    using (doc.LockDocument())
                    {
                        // A single open/close transaction carries every append in whichever branch
                        // runs. It is committed only once, after all the branches.
                        using (var trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            // Opens the current space (model space or the active layout) for write
                            // so that AppendEntities can add to it. The false argument excludes
                            // erased objects, and the final true is the flag that forces the open
                            // on a locked layer.
                            var ms = (BlockTableRecord)trans.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite, false, true);
                            // Axis objects: straight and arc axes and their grids. Each case
                            // follows the same pattern: read the data, build the pieces, append
                            // them, then erase the source.
                            switch (type)
                            {
                                case XDataTypeEnum.AxisLine:
                                    // Reads by ObjectId here, while CloneMeForDragging reads from
                                    // the Entity. If the read returns false, the case does
                                    // nothing: no pieces are added and the source entity stays in
                                    // the drawing.
                                    if (XDataClass.XDataRead(ent.Id, out AxisLineClass lineAxis))
                                    {
                                        // The builder receives the typed data and the conversion
                                        // factor. It takes geometry from the source polyline only
                                        // when GetEntities is called.
                                        var builder = new AxisLineBuilder(lineAxis, scale);
                                        // The cast to Polyline throws InvalidCastException if the
                                        // tagged entity is some other kind. That exception leaves
                                        // the block before Commit.
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        // The source is erased only after its pieces have been
                                        // appended. The Erase call sits inside an UpgradeOpen
                                        // scope, which is disposed right after it.
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AxisArc:
                                    if (XDataClass.XDataRead(ent.Id, out AxisArcClass arcAxis))
                                    {
                                        var builder = new AxisArcBuilder(arcAxis, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AxisLineGrid:
                                    if (XDataClass.XDataRead(ent.Id, out AxisLineGridClass lineAxisGrid))
                                    {
                                        var builder = new AxisLineGridBuilder(lineAxisGrid, scale);
                                        // Select is lazy, so each colour assignment runs only when
                                        // AppendEntities pulls that item. Each piece therefore
                                        // gets its colour just before it is appended, and the
                                        // sequence from GetEntities is walked once.
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent).Select(i =>
                                        {
                                            // Dimensions keep the grid's own DimColor, as they
                                            // are drawn. Every other part takes the source
                                            // entity's colour. The exploded grid therefore keeps
                                            // its colour instead of falling back to the layer
                                            // default.
                                            if (i is Dimension)
                                            {
                                                (i as Dimension).Color = lineAxisGrid.DimColor;
                                            }
                                            else
                                            {
                                                i.Color = ent.Color;
                                            }
                                            return i;
                                        }));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AxisArcGrid:
                                    if (XDataClass.XDataRead(ent.Id, out AxisArcGridClass arcAxisGrid))
                                    {
                                        var builder = new AxisArcGridBuilder(arcAxisGrid, scale);
                                        // Same colour rule as the straight axis grid:
                                        // dimensions keep the grid's DimColor, other parts take
                                        // the source entity's colour.
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent).Select(i =>
                                        {
                                            // Same type test as the straight grid. Only objects
                                            // that are Dimension instances keep the grid's
                                            // DimColor; lines, text and every other kind take
                                            // ent.Color.
                                            if (i is Dimension)
                                            {
                                                (i as Dimension).Color = arcAxisGrid.DimColor;
                                            }
                                            else
                                            {
                                                i.Color = ent.Color;
                                            }
                                            return i;
                                        }));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                            }
                            // Leader objects (positional, multi-text, construction line, nodal,
                            // crested, chain and nodal secant). All are read and built from a
                            // Polyline source with the same read, build, append and erase steps.
                            switch (type)
                            {
                                case XDataTypeEnum.PositionalLeader:
                                    if (XDataClass.XDataRead(ent.Id, out PositionalLeaderClass posLead))
                                    {
                                        var builder = new PositionalLeaderBuilder(posLead, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.MultiTextLeader:
                                    if (XDataClass.XDataRead(ent.Id, out MultiTextLeaderClass multiLead))
                                    {
                                        var builder = new MultiTextLeaderBuilder(multiLead, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.ConstructionLine:
                                    if (XDataClass.XDataRead(ent.Id, out ConstructionMarkLineClass constrLineLead))
                                    {
                                        var builder = new ConstructionMarkLineBuilder(constrLineLead, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.NodalLeader:
                                    if (XDataClass.XDataRead(ent.Id, out NodalLeaderClass nodalLead))
                                    {
                                        var builder = new NodalLeaderBuilder(nodalLead, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.CrestedLeader:
                                    if (XDataClass.XDataRead(ent.Id, out CrestedLeaderClass crestedLead))
                                    {
                                        var builder = new CrestedLeaderBuilder(crestedLead, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.ChainLeader:
                                    if (XDataClass.XDataRead(ent.Id, out ChainLeaderClass chainLead))
                                    {
                                        var builder = new ChainLeaderBuilder(chainLead, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.NodalSecantLeader:
                                    if (XDataClass.XDataRead(ent.Id, out NodalSecantLeaderClass secantLead))
                                    {
                                        var builder = new NodalSecantLeaderBuilder(secantLead, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                            }
                            // Marks and markers. Most are built from a Polyline source; hole
                            // filling and positional mark are built from a Circle.
                            switch (type)
                            {
                                case XDataTypeEnum.LevelMark:
                                    if (XDataClass.XDataRead(ent.Id, out LevelMarkClass levelMark))
                                    {
                                        var builder = new LevelMarkBuilder(levelMark, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.LevelPlanMark:
                                    if (XDataClass.XDataRead(ent.Id, out LevelPlanMarkerClass levelPlanMarker))
                                    {
                                        var builder = new LevelPlanMarkerBuilder(levelPlanMarker, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.NodeMark:
                                    if (XDataClass.XDataRead(ent.Id, out NodeMarkClass node))
                                    {
                                        var builder = new NodeMarkBuilder(node, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.DipKey:
                                    if (XDataClass.XDataRead(ent.Id, out DipKeyClass dipKey))
                                    {
                                        var builder = new DipKeyBuilder(dipKey, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.HoleFilling:
                                    if (XDataClass.XDataRead(ent.Id, out HoleFillingClass hole))
                                    {
                                        var builder = new HoleFillingBuilder(hole, scale);
                                        // For hole filling the source is a Circle rather than a
                                        // Polyline, and the builder receives the circle itself. A
                                        // tagged entity of another kind makes the cast throw.
                                        AppendEntities(trans, ms, builder.GetEntities((Circle)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.FragmentMark:
                                    if (XDataClass.XDataRead(ent.Id, out FragmentMarkClass fragment))
                                    {
                                        var builder = new FragmentMarkBuilder(fragment, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AreaMark:
                                    if (XDataClass.XDataRead(ent.Id, out AreaMarkerClass area))
                                    {
                                        var builder = new AreaMarkerBuilder(area, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.PositionalMark:
                                    if (XDataClass.XDataRead(ent.Id, out PositionalMarkClass posMark))
                                    {
                                        var builder = new PositionalMarkBuilder(posMark, scale);
                                        // The positional mark is also built from a Circle. The
                                        // Polyline cast used by the other marks would throw for
                                        // it.
                                        AppendEntities(trans, ms, builder.GetEntities((Circle)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.AllocationRange:
                                    if (XDataClass.XDataRead(ent.Id, out AllocationRangeClass allocRange))
                                    {
                                        var builder = new AllocationRangeBuilder(allocRange, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.RevisionMark:
                                    if (XDataClass.XDataRead(ent.Id, out RevisionMarkClass revisionMark))
                                    {
                                        var builder = new RevisionMarkBuilder(revisionMark, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.EndMarker:
                                    if (XDataClass.XDataRead(ent.Id, out EndMarkerClass endMarker))
                                    {
                                        var builder = new EndMarkerBuilder(endMarker, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.DeadJoint:
                                    if (XDataClass.XDataRead(ent.Id, out DeadJointClass deadJoint))
                                    {
                                        var builder = new DeadJointBuilder(deadJoint, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                            }
                            // Section, view and view label objects, all built from a Polyline
                            // source with the same steps.
                            switch (type)
                            {
                                case XDataTypeEnum.Section:
                                    if (XDataClass.XDataRead(ent.Id, out SectionClass section))
                                    {
                                        var builder = new SectionBuilder(section, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.View:
                                    if (XDataClass.XDataRead(ent.Id, out ViewClass view))
                                    {
                                        var builder = new ViewBuilder(view, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.ViewLabel:
                                    if (XDataClass.XDataRead(ent.Id, out ViewLabelClass label))
                                    {
                                        var builder = new ViewLabelBuilder(label, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                            }
                            // Standalone check: the type is compared first, and because of the &&
                            // short-circuit the extended data is read only when the type is
                            // BoundingForm.
                            if (type == XDataTypeEnum.BoundingForm && XDataClass.XDataRead(ent.Id, out BoundingFormClass form))
                            {
                                var builder = new BoundingFormBuilder(form, scale);
                                AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                using (new UpgradeOpen(ent))
                                {
                                    ent.Erase(true);
                                }
                            }
                            // The same standalone pattern for Format objects: the type is tested
                            // first, then the data is read into FormatClass and built with
                            // FormatBuilder.
                            if (type == XDataTypeEnum.Format && XDataClass.XDataRead(ent.Id, out FormatClass format))
                            {
                                var builder = new FormatBuilder(format, scale);
                                AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                using (new UpgradeOpen(ent))
                                {
                                    ent.Erase(true);
                                }
                            }
                            // Weld objects. All three read a Polyline source; only the leg builder
                            // differs in its arguments.
                            switch (type)
                            {
                                case XDataTypeEnum.WeldJoint:
                                    if (XDataClass.XDataRead(ent.Id, out WeldJointClass joint))
                                    {
                                        var builder = new WeldJointBuilder(joint, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.WeldLeg:
                                    if (XDataClass.XDataRead(ent.Id, out WeldLegClass leg))
                                    {
                                        // WeldLegBuilder is constructed without the conversion
                                        // factor, unlike every other builder in this method.
                                        var builder = new WeldLegBuilder(leg);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                                case XDataTypeEnum.WeldAssembly:
                                    if (XDataClass.XDataRead(ent.Id, out WeldAssemblyClass asmbl))
                                    {
                                        var builder = new WeldAssemblyBuilder(asmbl, scale);
                                        AppendEntities(trans, ms, builder.GetEntities((Polyline)ent));
                                        using (new UpgradeOpen(ent))
                                        {
                                            ent.Erase(true);
                                        }
                                    }
                                    break;
                            }
                            // Breaking is handled differently: no data is read here.
                            // BreakTransformOverrule.Instance gets the entity together with the
                            // same ents collection, so anything that call adds to ents goes back
                            // to AutoCAD. This method then erases the source itself.
                            if (type == XDataTypeEnum.Breaking)
                            {
                                BreakTransformOverrule.Instance.Explode(ent, ents);
                                using (new UpgradeOpen(ent))
                                {
                                    ent.Erase(true);
                                }
                            }

                            // One commit serves every branch. When the read returned false or no
                            // branch matched, nothing was appended and the commit has no changes
                            // to apply.
                            trans.Commit();
                        }
                    }
                }
                else
                {
                    // Untagged entity during EXPLODE: the default explode fills ents, and the
                    // source entity is neither erased nor touched here.
                    base.Explode(ent, ents);
                }
            }
        }
    }

}
