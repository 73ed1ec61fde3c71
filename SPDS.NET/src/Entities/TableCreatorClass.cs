/*
 * Builds an AutoCAD table that lists the properties of the drawing objects the user picked. The
 * picked objects are gathered into one entity list first. A plain DataTable then holds one row per
 * entity and one text column per configured property. Each cell is filled by reading the entity's
 * extended data and handing it to the matching object descriptor. The rows are optionally sorted,
 * copied into the AutoCAD table below a merged title row and a header row, and the finished table
 * is returned without being added to any block.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities.ObjectsNS;
using SPDS.NET.Tables;
using Table = Autodesk.AutoCAD.DatabaseServices.Table;
using Data = System.Data;
namespace SPDS.NET.Entities
{
    /// <summary>
    /// Holds one table definition and one selection. CreateTable can be called repeatedly, and each
    /// call re-reads the entities through the given transaction.
    /// </summary>
    internal class TableCreatorClass
    {
        /// <summary>
        /// Table definition supplying the title, header alignment, numbering flag and the ordered
        /// property list. The property list fixes both the column count and the column order.
        /// </summary>
        private readonly TableClass _table;

        /// <summary>
        /// Stores the definition and the selection list. The list reference passed in is what
        /// SelectedObjects ends up holding.
        /// </summary>
        public TableCreatorClass(TableClass table, List<SelectedObjectClass> sels)
        {
            SelectedObjects = new List<SelectedObjectClass>();
            _table = table;
            SelectedObjects = sels;
        }

        /// <summary>
        /// Selection entries whose entities become the table's data rows, in list order before any
        /// sorting.
        /// </summary>
        public List<SelectedObjectClass> SelectedObjects { get; set; }

        /// <summary>
        /// Flattens every selection entry's entities into one list, keeping entry order. Entries
        /// that return null or nothing are skipped, so the result is an empty list rather than null
        /// when nothing is found.
        /// </summary>
        public List<Entity> GetObjects(Transaction _trans, Editor _ed)
        {
            var ents = new List<Entity>();
            foreach(var sel in SelectedObjects)
            {
                // The transaction and editor are used only here, to resolve each entry into
                // entities.
                var selectedEnts = sel.GetEnts(_trans, _ed);
                if(selectedEnts != null && selectedEnts.Count > 0)
                {
                    ents.AddRange(selectedEnts.ToArray());
                } 
            }

            return ents;
        }

        /// <summary>
        /// Data rows start at row 2. Row 0 is the merged title and row 1 holds the property
        /// headers. When numbering is on, column 0 holds the running number and every property
        /// column shifts right by one.
        /// </summary>
        public Table CreateTable(Transaction _trans, Editor _ed, Point3d _insertionpoint)
        {
            var tab = new Table
            {
                BreakEnabled = true,
                BreakOptions = TableBreakOptions.None,
                Position = _insertionpoint
            };

            tab.SetBreakHeight(0, 297);

            // Sets the row height before SetSize adds the rows.
            tab.SetRowHeight(4);

            // Every later row index depends on this list's count and order.
            var ents = GetObjects(_trans, _ed);
            if (ents == null)
                return null;
            // Sizes the table from the entity and property counts. Example: 3 entities, 2
            // properties and numbering on give 3 + 2 = 5 rows and 2 + 1 = 3 columns.
            tab.SetSize(ents.Count + 2, _table.Properties.Count + (_table.Numbering ? 1 : 0));
            var rowTitle = tab.Rows[0];
            // The whole first row becomes a single cell, so the title written to (0, 0) spans all
            // columns.
            tab.MergeCells(rowTitle);
            // Maps the definition's WinForms header alignment to a cell alignment: Left becomes
            // MiddleLeft, Right becomes MiddleRight, and any other value falls back to
            // MiddleCenter.
            SupportClass.SetAutoCadTableValue(ref tab, 0, 0, _table.Name, 4, -1,
                   _table.HeaderAlignment == System.Windows.Forms.HorizontalAlignment.Left ? CellAlignment.MiddleLeft :
                    _table.HeaderAlignment == System.Windows.Forms.HorizontalAlignment.Right ? CellAlignment.MiddleRight :
                    CellAlignment.MiddleCenter);
            // Header cells go in row 1, shifted by one column when the numbering column occupies
            // column 0.
            for (var i = 0; i < _table.Properties.Count; i++)
            {
                SupportClass.SetAutoCadTableValue(ref tab, 1, i + (_table.Numbering ? 1 : 0),
                    _table.Properties[i].Header, 4, _table.Properties[i].Width, CellAlignment.MiddleCenter);
            }

            //номер
            if (_table.Numbering)
            {
                // Numbers are written by row position before the data is sorted, and the data loop
                // never writes column 0. As a result the numbers always run 1..n from top to
                // bottom, whatever order the data rows end up in.
                for (var i = 0; i < ents.Count; i++)
                {
                    SupportClass.SetAutoCadTableValue(ref tab, i + 2, 0,
                        (i + 1).ToString(), 4, 4, CellAlignment.MiddleCenter);
                }
            }

            // add data
            var dt = new Data.DataTable();
            // One string column per property, named COL0, COL1 and so on. Both the later sort
            // expression and the index-based reads depend on these names and positions.
            for (int i = 0; i < _table.Properties.Count; i++)
            {
                dt.Columns.Add(string.Format("COL{0}", i));
            }

            // Supplies the object descriptor for each property's ObjectID. The descriptor decides
            // which entity type and extended data class the property reads.
            var tc = new TableCreatorDataClass();
            // Every entity is tested against every property. With a mixed selection, cells for
            // properties of another object type stay empty, and a row is still added even if none
            // of its cells is filled.
            for (int i = 0; i < ents.Count; i++)
            {
                var row = dt.NewRow();
                for (int ii = 0; ii < _table.Properties.Count; ii++)
                {
                    var obj = tc.GetObject(_table.Properties[ii].ObjectID);
                    // Each case follows the same pattern: cast the descriptor, check the entity's
                    // AutoCAD type, read that object's extended data, then let the descriptor
                    // compute the cell from the data, the entity, the property ID and the
                    // precision. A property type with no case here leaves its cell empty.
                    switch ((ObjectTypeEnum)obj.Type)
                    {
                        case ObjectTypeEnum.AllocationRange:
                            var al = (AllocationRangeObjectClass) obj;
                            // Entities that aren't polylines leave this cell as DBNull.
                            if (ents[i] is Polyline alPl)
                            {
                                // This continue is inside the property loop, so a failed extended
                                // data read skips only this cell and moves on to the next property
                                // of the same row.
                                if (!XDataClass.XDataRead<AllocationRangeClass>(alPl, out AllocationRangeClass alRe)) continue;
                                row[ii] = al.GetValue(alRe, alPl, _table.Properties[ii].PropertyID, _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.AreaMark:
                            var ar = (AreaMarkObjectClass) obj;
                            if (ents[i] is Polyline arPl)
                            {
                                if (!XDataClass.XDataRead<AreaMarkerClass>(arPl, out AreaMarkerClass areaMark)) continue;
                                // The total-area column is recognised by comparing its header text
                                // with the localized TotalArea label, not by its property ID. For
                                // that column, a stored text value takes priority, and the area is
                                // computed only when the text is null or empty.
                                if (_table.Properties[ii].Header.Equals(MainClass.lang.AreaMarker.TotalArea))
                                {
                                    row[ii] = !string.IsNullOrEmpty(areaMark.TextValue)
                                        ? areaMark.TextValue
                                        : AreaMarkerBuilder.GetArea(arPl, areaMark);
                                } 
                                else row[ii] = ar.GetValue(areaMark, arPl, _table.Properties[ii].PropertyID, _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.BoundingForm:
                            var bf = (BoundingFormObjectClass) obj;
                            if (ents[i] is Polyline bfPl)
                            {
                                if (!XDataClass.XDataRead<BoundingFormClass>(bfPl, out BoundingFormClass bfF)) continue;
                                row[ii] = bf.GetValue(bfF, bfPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.Breaking:
                            var bs = (BreakObjectClass) obj;
                            if (ents[i] is Polyline bsPl)
                            {
                                if (!XDataClass.XDataRead<BreakClass>(bsPl, out BreakClass breakMark)) continue;
                                row[ii] = bs.GetValue(breakMark, bsPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.ChainLeader:
                            var cl = (ChainLeaderObjectClass) obj;
                            if (ents[i] is Polyline clPl)
                            {
                                if (!XDataClass.XDataRead<ChainLeaderClass>(clPl, out ChainLeaderClass chainLeader)) continue;
                                row[ii] = cl.GetValue(chainLeader, clPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.CrestedLeader:
                            var cr = (CrestedLeaderObjectClass) obj;
                            if (ents[i] is Polyline crPl)
                            {
                                if (!XDataClass.XDataRead<CrestedLeaderClass>(crPl, out CrestedLeaderClass crestedLeader))
                                    continue;
                                row[ii] = cr.GetValue(crestedLeader, crPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.DeadJoin:
                            var dj = (DeadJointObjectClass) obj;
                            if (ents[i] is Polyline djPl)
                            {
                                if (!XDataClass.XDataRead<DeadJointClass>(djPl, out DeadJointClass deadJointMark)) continue;
                                row[ii] = dj.GetValue(deadJointMark, djPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.DipMark:
                            var di = (DipKeyObjectClass) obj;
                            if (ents[i] is Polyline diPl)
                            {
                                if (!XDataClass.XDataRead<DipKeyClass>(diPl, out DipKeyClass dipKey)) continue;
                                row[ii] = di.GetValue(dipKey, diPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.EndMarker:
                            var em = (EndMarkerObjectClass) obj;
                            if (ents[i] is Polyline emPl)
                            {
                                if (!XDataClass.XDataRead<EndMarkerClass>(emPl, out EndMarkerClass endMarker)) continue;
                                row[ii] = em.GetValue(endMarker, emPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.Format:
                            var fr = (FormatObjectClass) obj;
                            if (ents[i] is Polyline frPl)
                            {
                                if (!XDataClass.XDataRead<FormatClass>(frPl, out FormatClass format)) continue;
                                row[ii] = fr.GetValue(format, frPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.FragmentMark:
                            var fm = (FragmentMarkObjectClass) obj;
                            if (ents[i] is Polyline fmPl)
                            {
                                if (!XDataClass.XDataRead<FragmentMarkClass>(fmPl, out FragmentMarkClass fragmentMark)) continue;
                                row[ii] = fm.GetValue(fragmentMark, fmPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.HoleFilling:
                            var hf = (HoleFillingObjectClass) obj;
                            // Hole filling is read from a Circle rather than a Polyline, so other
                            // entity types leave this cell empty.
                            if (ents[i] is Circle hfPl)
                            {
                                if (!XDataClass.XDataRead<HoleFillingClass>(hfPl, out HoleFillingClass holeFilling)) continue;
                                row[ii] = hf.GetValue(holeFilling, hfPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.LevelMark:
                            var lm = (LevelMarkObjectClass) obj;
                            if (ents[i] is Polyline lmPl)
                            {
                                if (!XDataClass.XDataRead<LevelMarkClass>(lmPl, out LevelMarkClass levelMark)) continue;
                                row[ii] = lm.GetValue(levelMark, lmPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.LevelMarkOnPlan:
                            var pl = (LevelPlanMarkObjectClass) obj;
                            if (ents[i] is Polyline plPl)
                            {
                                if (!XDataClass.XDataRead<LevelPlanMarkerClass>(plPl, out LevelPlanMarkerClass levelPlanMarker))
                                    continue;
                                row[ii] = pl.GetValue(levelPlanMarker, plPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.LineConstructionMark:
                            var po = (ConstructionMarkLineObjectClass) obj;
                            if (ents[i] is Polyline poPl)
                            {
                                if (!XDataClass.XDataRead<ConstructionMarkLineClass>(poPl, out ConstructionMarkLineClass line))
                                    continue;
                                row[ii] = po.GetValue(line, poPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.MultiTextLeader:
                            var mu = (MultiTextLeaderObjectClass) obj;
                            if (ents[i] is Polyline muPl)
                            {
                                if (!XDataClass.XDataRead<MultiTextLeaderClass>(muPl, out MultiTextLeaderClass multiTextLeader))
                                    continue;
                                row[ii] = mu.GetValue(multiTextLeader, muPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.NodalLeader:
                            var no = (NodalLeaderObjectClass) obj;
                            if (ents[i] is Polyline noPl)
                            {
                                if (!XDataClass.XDataRead<NodalLeaderClass>(noPl, out NodalLeaderClass leader)) continue;
                                row[ii] = no.GetValue(leader, noPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.NodalSecantLeader:
                            var na = (NodalSecantLeaderObjectClass) obj;
                            if (ents[i] is Polyline naPl)
                            {
                                if (!XDataClass.XDataRead<NodalSecantLeaderClass>(naPl, out NodalSecantLeaderClass leaderS))
                                    continue;
                                row[ii] = na.GetValue(leaderS, naPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.NodeMark:
                            var nm = (NodeMarkObjectClass) obj;
                            if (ents[i] is Polyline nmPl)
                            {
                                if (!XDataClass.XDataRead<NodeMarkClass>(nmPl, out NodeMarkClass nodeMark)) continue;
                                row[ii] = nm.GetValue(nodeMark, nmPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.PositionalLeader:
                            var pn = (PositionalLeaderObjectClass) obj;
                            if (ents[i] is Polyline pnPl)
                            {
                                if (!XDataClass.XDataRead<PositionalLeaderClass>(pnPl, out PositionalLeaderClass positionalLeader))
                                    continue;
                                row[ii] = pn.GetValue(positionalLeader, pnPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.PositionalMark:
                            var prm = (PositionalMarkObjectClass) obj;
                            // Positional marks are likewise matched against a Circle entity.
                            if (ents[i] is Circle prmPl)
                            {
                                if (!XDataClass.XDataRead<PositionalMarkClass>(prmPl, out PositionalMarkClass positionalMark))
                                    continue;
                                row[ii] = prm.GetValue(positionalMark, prmPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.RevisionMark:
                            var orm = (RevisionMarkObjectClass) obj;
                            if (ents[i] is Polyline ormPl)
                            {
                                if (!XDataClass.XDataRead<RevisionMarkClass>(ormPl, out RevisionMarkClass revisionMark)) continue;
                                row[ii] = orm.GetValue(revisionMark, ormPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.Section:
                            var sn = (SectionObjectClass) obj;
                            if (ents[i] is Polyline snPl)
                            {
                                if (!XDataClass.XDataRead<SectionClass>(snPl, out SectionClass section)) continue;
                                row[ii] =
                                    sn.GetValue(section, snPl, _table.Properties[ii].PropertyID,
                                        _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.SeparateAxis:
                            var sr = (AxisObjectClass) obj;
                            // Unlike the other cases, the extended data is read through the
                            // entity's ObjectId, and the read runs only once the polyline test has
                            // passed.
                            if (ents[i] is Polyline srPl &&
                                XDataClass.XDataRead<AxisLineClass>(ents[i].Id, out AxisLineClass axisLine))
                                row[ii] = sr.GetValue(axisLine, (Polyline) ents[i], _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            break;

                        case ObjectTypeEnum.View:
                            var vr = (ViewObjectClass) obj;
                            if (ents[i] is Polyline vrPl)
                            {
                                if(!XDataClass.XDataRead<ViewClass>(vrPl, out ViewClass view)) continue;
                                row[ii] = vr.GetValue(view, vrPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.ViewLabel:
                            var vl = (ViewLabelObjectClass) obj;
                            if (ents[i] is Polyline vlPl)
                            {
                                if (!XDataClass.XDataRead<ViewLabelClass>(vlPl, out ViewLabelClass viewLabel)) continue;
                                row[ii] = vl.GetValue(viewLabel, vlPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.WeldAssembly:
                            var wa = (WeldAssemblyObjectClass) obj;
                            if (ents[i] is Polyline waPl)
                            {
                                if (!XDataClass.XDataRead<WeldAssemblyClass>(waPl, out WeldAssemblyClass weldAssembly)) continue;
                                row[ii] = wa.GetValue(weldAssembly, waPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.WeldJoint:
                            var wj = (WeldJointObjectClass)obj;
                            if (ents[i] is Polyline wjPl)
                            {
                                if (!XDataClass.XDataRead<WeldJointClass>(wjPl, out WeldJointClass weldJoint)) continue;
                                row[ii] = wj.GetValue(weldJoint, wjPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;

                        case ObjectTypeEnum.WeldLeg:
                            var wlg = (WeldLegObjectClass)obj;
                            if (ents[i] is Polyline wlgPl)
                            {
                                if (!XDataClass.XDataRead<WeldLegClass>(wlgPl, out WeldLegClass weldLeg)) continue;
                                row[ii] = wlg.GetValue(weldLeg, wlgPl, _table.Properties[ii].PropertyID,
                                    _table.Properties[ii].Precision);
                            }

                            break;
                    }
                }
                // The row is appended even when a cell was skipped, so DataTable row i still
                // matches entity i and the numbering row count.
                dt.Rows.Add(row);
            }

            // Only the first property with a non-empty Sort value drives ordering. Its Sort text
            // is placed after the column name in the DataView sort expression.
            var sort = _table.Properties.FindIndex(i => !string.IsNullOrEmpty(i.Sort));
            if (sort != -1)
            {
                var sortCol = string.Format("COL{0}", sort);
                // Starts numeric and becomes false as soon as any non-null cell fails to parse as
                // a double under the current culture. An empty-string cell also fails to parse, so
                // it turns numeric sorting off.
                var numeric = true;
                foreach (Data.DataRow r in dt.Rows)
                    if (!r.IsNull(sort) && !double.TryParse(r[sort].ToString(), out _)) numeric = false;
                if (numeric)
                {
                    // A numeric column is sorted through an extra double column, because the COL
                    // columns are strings. Example: text order gives "10", "100", "9", while
                    // SORTKEY orders them 9, 10, 100. Null cells keep a null key.
                    sortCol = "SORTKEY";
                    dt.Columns.Add(sortCol, typeof(double));
                    foreach (Data.DataRow r in dt.Rows)
                        if (!r.IsNull(sort) && double.TryParse(r[sort].ToString(), out var d)) r[sortCol] = d;
                }
                // The sort only changes the order in which DefaultView presents the rows. Without
                // a sorting property, DefaultView keeps insertion order.
                dt.DefaultView.Sort = string.Format("{0} {1}", sortCol, _table.Properties[sort].Sort);
            }

            // Reads through DefaultView so the sort is applied. Row i of the view goes to table
            // row i + 2.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int ii = 0; ii < _table.Properties.Count; ii++)
                {
                    // Indexes view columns by position, so only COL0..COLn-1 are copied and
                    // SORTKEY, the last column, is never written out. DBNull cells become empty
                    // text through ToString.
                    SupportClass.SetAutoCadTableValue(ref tab, i + 2, ii + (_table.Numbering ? 1 : 0),
                        dt.DefaultView[i][ii].ToString(), -1, -1, CellAlignment.MiddleCenter);
                }
            }
            
            // Lays out the table after all cells are set and before the data is released.
            tab.GenerateLayout();
            // The DataTable is only working storage; all values already live in the table's cells.
            dt.Dispose();
            return tab;
        }
    }
}
