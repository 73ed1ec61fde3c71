/*
 * Rebuilds an AutoCAD Table from loose drawing geometry. Horizontal and vertical lines define the
 * row and column borders, and MText and DBText objects become cell contents. Callers pass entities
 * in through AppendLine, AppendMText and AppendDBText, then call CreateTable with a table style.
 * The nested Direction class groups lines into sorted split lines, one per Y for Rows or per X for
 * Columns, and each split line holds the merged ranges covered at that coordinate. CreateTable
 * sizes rows and columns from the gaps between split lines, merges cells wherever a border segment
 * is missing, records each block's extents in Cells, and places each text into the cell that
 * contains it.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SPDS.NET.Entities
{
	public class TableRecognitionEngineClass
	{
		/// <summary>
		/// Vertical lines keyed by X, each with its Y range. Its split lines are the column
		/// borders, sorted left to right.
		/// </summary>
		private Direction Columns;
		/// <summary>
		/// Horizontal lines keyed by Y, sorted bottom to top. Rows index 0 is the lowest border,
		/// while table row 0 is the top row.
		/// </summary>
		private Direction Rows;
		/// <summary>
		/// Grid of CellData filled by CreateTable. Every slot of a merged block refers to the same
		/// CellData.
		/// </summary>
		private Array Cells;
		private Array Mtexts;
		private Array DBtexts;
		/// <summary>
		/// Pi is rounded the same way as the angles in AppendLine, so the exact comparisons there
		/// can match.
		/// </summary>
		private double pi = Math.Round(Math.PI, 10);

		public TableRecognitionEngineClass()
		{
			Columns = new Direction();
			Rows = new Direction();
		}
		public void AppendLine(Line line)
		{
			// Angles are reduced below 2π and compared exactly, so only lines whose rounded angle
			// is 0, π/2, π or 3π/2 are kept, and any slanted line is ignored.
			double angle = Math.Round(line.Angle, 10);
			while (angle >= 2 * pi)
			{
				angle -= 2 * pi;
			}
			if ((angle == 0) || (angle == pi))
			{
				// A horizontal line becomes a split line at its Y that spans its X range.
				// Coordinates are rounded to 8 places so that pieces of a border drawn at the same
				// height share one split line.
				Rows.AddLine(Math.Round(line.StartPoint.Y, 8), Math.Round(line.StartPoint.X, 8), Math.Round(line.EndPoint.X, 8));
			}
			if ((angle == pi / 2) || (angle == 3 * pi / 2))
			{
				// A vertical line is stored the same way, at its X and spanning its Y range.
				Columns.AddLine(Math.Round(line.StartPoint.X, 8), Math.Round(line.StartPoint.Y, 8), Math.Round(line.EndPoint.Y, 8));
			}
		}
		public void AppendMText(MText text)
		{
			if (Mtexts == null)
			{
				Mtexts = Array.CreateInstance(typeof(MText), 1);
				Mtexts.SetValue(text, 0);
			}
			else
			{
				// The array grows by one element per call and the old contents are copied over, so
				// texts keep the order in which they were appended.
				Array mtexts = Array.CreateInstance(typeof(MText), Mtexts.Length + 1);
				Array.Copy(Mtexts, mtexts, Mtexts.Length);
				mtexts.SetValue(text, Mtexts.Length);
				Mtexts = mtexts;
			}
		}
		public void AppendDBText(DBText text)
		{
			if (DBtexts == null)
			{
				DBtexts = Array.CreateInstance(typeof(DBText), 1);
				DBtexts.SetValue(text, 0);
			}
			else
			{
				Array dbtexts = Array.CreateInstance(typeof(DBText), DBtexts.Length + 1);
				Array.Copy(DBtexts, dbtexts, DBtexts.Length);
				dbtexts.SetValue(text, DBtexts.Length);
				DBtexts = dbtexts;
			}
		}
		/// <summary>
		/// The cell count is one less than the number of borders, so with no lines it is -1.
		/// </summary>
		private int ColumnCount()
		{
			return Columns.CellCount();
		}
		private int RowCount()
		{
			return Rows.CellCount();
		}
		private double ColumnWidth(int index)
		{
			if ((index < 0) || (index >= ColumnCount()))
			{
				return 0;
			}
			else
			{
				return Columns.CellSize(index);
			}
		}
		/// <summary>
		/// The index counts from the bottom, as in Rows, not from the table's top row.
		/// </summary>
		private double RowHeight(int index)
		{
			if ((index < 0) || (index >= RowCount()))
			{
				return 0;
			}
			else
			{
				return Rows.CellSize(index);
			}
		}
		private double TableWidth()
		{
			return Columns.Size.Length();
		}
		private double TableHeight()
		{
			return Rows.Size.Length();
		}
		private double TableX()
		{
			return Columns.LinePosition(0);
		}
		/// <summary>
		/// Rows is sorted by ascending Y, so the last split line is the top border. Together with
		/// TableX this gives the table's top-left corner.
		/// </summary>
		private double TableY()
		{
			return Rows.LinePosition(Rows.LineCount() - 1);
		}
		private bool CanCellMergedRight(int rowIndex, int columnIndex)
		{
			if (columnIndex == (ColumnCount() - 1))
			{
				return false;
			}
			// rowIndex counts table rows from the top. ridx turns it into the bottom-up cell index
			// whose span lies between Rows lines ridx and ridx+1. With row lines at Y 0, 10 and
			// 20, table row 0 has ridx 1 and spans 10 to 20. The cell can merge right when the
			// next column border has no single segment covering that span.
			int ridx = (RowCount() - 1) - rowIndex;
			Direction.SplitLine.Segment segment = new Direction.SplitLine.Segment(Rows.LinePosition(ridx), Rows.LinePosition(ridx + 1));
			return !Columns.HasCellLine(columnIndex + 1, segment);
		}
		private bool CanCellMergedLeft(int rowIndex, int columnIndex)
		{
			// The cell's left border is column line columnIndex, and the first column has no
			// border to its left to merge across.
			if (columnIndex <= 0)
			{
				return false;
			}
			int ridx = (RowCount() - 1) - rowIndex;
			Direction.SplitLine.Segment segment = new Direction.SplitLine.Segment(Rows.LinePosition(ridx), Rows.LinePosition(ridx + 1));
			return !Columns.HasCellLine(columnIndex, segment);
		}
		private bool CanCellMergedDown(int rowIndex, int columnIndex)
		{
			if (rowIndex == (RowCount() - 1))
			{
				return false;
			}
			// The cell's bottom border is Rows line ridx, the lower of its two lines, checked over
			// the cell's X span. The bottom table row can never merge down.
			int ridx = (RowCount() - 1) - rowIndex;
			Direction.SplitLine.Segment segment = new Direction.SplitLine.Segment(Columns.LinePosition(columnIndex), Columns.LinePosition(columnIndex + 1));
			return !Rows.HasCellLine(ridx, segment);
		}
		/// <summary>
		/// Finds the block that starts at (rowIndex, columnIndex). It walks right while no vertical
		/// border separates neighbouring cells, then repeats on the next row if no horizontal
		/// border lies under any cell it walked. rowStop and columnStop come in as limits and leave
		/// as the block's last row and column.
		/// </summary>
		private void MergeCells(int rowIndex, int columnIndex, ref int rowStop, ref int columnStop)
		{
			Boolean canCellMergeDown = CanCellMergedDown(rowIndex, columnIndex);
			int cidx = columnIndex;
			while (cidx < columnStop)
			{
				if (cidx >= ColumnCount())
				{
					break;
				}
				if (!CanCellMergedRight(rowIndex, cidx))
				{
					break;
				}
				// canCellMergeDown stays true only if no cell in this row's span has a bottom
				// border.
				canCellMergeDown &= CanCellMergedDown(rowIndex, cidx + 1);
				cidx++;
			}
			columnStop = cidx;
			// In a lower row, reaching the upper row's last column while the border to the right
			// is still open means this row reaches past the block, so rowStop = rowIndex - 1
			// leaves it out. At the top level columnStop starts at the last column, so this early
			// return never fires there.
			rowStop = rowIndex - 1;
			if (CanCellMergedRight(rowIndex, columnStop))
			{
				return;
			}
			rowStop = rowStop + 1;
			// The row below joins only when the block's left edge has a border there too, so a
			// cell merged from the left is not pulled in. Example: in a 2×2 grid whose top row has
			// no middle vertical border but does have a border beneath it, MergeCells(0, 0) sets
			// columnStop to 1 and rowStop to 0, so the two top cells merge.
			if (canCellMergeDown && (rowIndex < RowCount() - 1) && !CanCellMergedLeft(rowIndex + 1, columnIndex))
			{
				MergeCells(rowIndex + 1, columnIndex, ref rowStop, ref columnStop);
			}
		}
		private Extents3d CellExtents(int minRow, int minColumn, int maxRow, int maxColumn)
		{
			int minr = (RowCount() - 1) - maxRow;
			int maxr = (RowCount() - 1) - minRow;
			Point3d minPoint = new Point3d(Columns.LinePosition(minColumn), Rows.LinePosition(minr), 0);
			Point3d maxPoint = new Point3d(Columns.LinePosition(maxColumn + 1), Rows.LinePosition(maxr + 1), 0);
			return new Extents3d(minPoint, maxPoint);
		}
		private Boolean CellInside(Extents3d extents, double height, AttachmentPoint attachment, out int rowIndex, out int columnIndex, out double horzMargin, out double vertMargin)
		{
			rowIndex = 0;
			columnIndex = 0;
			horzMargin = 0;
			vertMargin = 0;
			// Cells is walked in row-major order and the first matching cell wins. A merged block
			// appears once per slot but always gives the same result.
			foreach (CellData cell in Cells)
			{
				Extents3d test = cell.Extents;
				// Adding the text's extents leaves the cell's extents unchanged only when the text
				// lies fully inside the cell.
				test.AddExtents(extents);
				if (cell.Extents == test)
				{
					rowIndex = cell.Row;
					columnIndex = cell.Column;
					// Margins are the smallest gap between text and cell on each axis. The
					// vertical margin is also capped at half the cell height left after 4/3 of the
					// text height: a 10-high cell with 3-high text caps it at 3. It may come out
					// zero or negative.
					horzMargin = Math.Min(extents.MinPoint.X - cell.Extents.MinPoint.X, cell.Extents.MaxPoint.X - extents.MaxPoint.X);
					vertMargin = Math.Min(extents.MinPoint.Y - cell.Extents.MinPoint.Y, cell.Extents.MaxPoint.Y - extents.MaxPoint.Y);
					vertMargin = Math.Min(vertMargin, ((cell.Extents.MaxPoint.Y - cell.Extents.MinPoint.Y) - (4 * height / 3)) / 2);
					return true;
				}
				test = cell.Extents;
				// Otherwise a text whose midpoint lies inside the cell still matches, but its
				// margins stay zero, so the cell keeps its current ones.
				Point3d middle = 0.5 * (extents.MinPoint + extents.MaxPoint.GetAsVector());
				test.AddPoint(middle);
				if (cell.Extents == test)
				{
					rowIndex = cell.Row;
					columnIndex = cell.Column;
					return true;
				}
			}
			return false;
		}
		private CellAlignment Alignment(AttachmentPoint attachment)
		{
			// Fit and Align justifications map to the left-hand alignment of their row, and
			// baseline ones map to the bottom row. Other values are cast directly, which relies on
			// the TopLeft to BottomRight members of both enums sharing numeric values.
			CellAlignment result = CellAlignment.MiddleCenter;
			switch (attachment)
			{
				case AttachmentPoint.BaseLeft:
				case AttachmentPoint.BaseAlign:
				case AttachmentPoint.BottomAlign:
				case AttachmentPoint.BaseFit:
				case AttachmentPoint.BottomFit:
					result = CellAlignment.BottomLeft;
					break;
				case AttachmentPoint.BaseCenter:
				case AttachmentPoint.BaseMid:
					result = CellAlignment.BottomCenter;
					break;
				case AttachmentPoint.BaseRight:
					result = CellAlignment.BottomRight;
					break;
				case AttachmentPoint.MiddleAlign:
				case AttachmentPoint.MiddleFit:
					result = CellAlignment.MiddleLeft;
					break;
				case AttachmentPoint.TopAlign:
				case AttachmentPoint.TopFit:
					result = CellAlignment.TopLeft;
					break;
				default:
					result = (CellAlignment)attachment;
					break;
			}
			return result;
		}
		public Table CreateTable(ObjectId tableStyleId)
		{
			// Each direction needs at least two borders to form a cell, so otherwise null is
			// returned.
			if ((RowCount() <= 0) || (ColumnCount() <= 0))
			{
				return null;
			}
			int ri, ci;
			double textHeight;
			double horzMargin;
			double vertMargin;
			// Only the style's data-row text height and its cell margins are read, and the
			// transaction is disposed right after.
			using (OpenCloseTransaction trans = new OpenCloseTransaction())
			{
				TableStyle tableStyle = (TableStyle)trans.GetObject(tableStyleId, OpenMode.ForRead, false, true);
				textHeight = tableStyle.TextHeight(RowType.DataRow);
				horzMargin = tableStyle.HorizontalCellMargin;
				vertMargin = tableStyle.VerticalCellMargin;
			}
			Table table = new Table
			{
				TableStyle = tableStyleId,
				Position = new Point3d(TableX(), TableY(), 0)
			};
			if (RowCount() > 1)
			{
				// New rows and columns take the size of the first row and first column, and each
				// one is resized in the loops below.
				table.InsertRows(1, RowHeight(0), RowCount() - 1);
			}
			if (ColumnCount() > 1)
			{
				table.InsertColumns(1, ColumnWidth(0), ColumnCount() - 1);
			}
			for (ri = 0; ri < RowCount(); ri++)
			{
				// Table rows run top-down while RowHeight counts from the bottom, hence the
				// reversed index.
				table.Rows[ri].Height = RowHeight(RowCount() - 1 - ri);
				// Cells[ri, -1] addresses the whole row. Title and header styles are reset so
				// every row uses the data style.
				if ((table.Cells[ri, -1].Style == "_TITLE") || (table.Cells[ri, -1].Style == "_HEADER"))
				{
					table.Cells[ri, -1].Style = "_DATA";
				}
				// When a row is too short for the style's text height plus two vertical margins,
				// text height becomes half the row height, the horizontal margin a fifth of it and
				// the vertical margin a tenth. A row 5 high gives 2.5, 1 and 0.5. These reduced
				// values carry over to later rows and to every cell styled below.
				if (table.Rows[ri].Height < textHeight + (2 * vertMargin))
				{
					textHeight = table.Rows[ri].Height / 2;
					horzMargin = table.Rows[ri].Height / 5;
					vertMargin = horzMargin / 2;
				}
			}
			for (ci = 0; ci < ColumnCount(); ci++)
			{
				table.Columns[ci].Width = ColumnWidth(ci);
			}
			Cells = Array.CreateInstance(typeof(CellData), RowCount(), ColumnCount());
			for (ri = 0; ri < RowCount(); ri++)
			{
				for (ci = 0; ci < ColumnCount(); ci++)
				{
					// Slots already covered by an earlier merged block are skipped, so each block
					// is merged and styled once, from its top-left cell.
					if (Cells.GetValue(ri, ci) != null)
					{
						continue;
					}
					// The limits start at the table's last row and column, and MergeCells narrows
					// them to the block's far corner.
					int cei = ColumnCount() - 1;
					int rei = RowCount() - 1;
					MergeCells(ri, ci, ref rei, ref cei);
					if ((ri != rei) || (ci != cei))
					{
						table.MergeCells(CellRange.Create(table, ri, ci, rei, cei));
					}
					Cell cell = table.Cells[ri, ci];
					cell.TextHeight = textHeight;
					cell.Borders.Horizontal.Margin = horzMargin;
					cell.Borders.Bottom.Margin = vertMargin;
					cell.Borders.Top.Margin = vertMargin;
					// Every slot of the block gets the same CellData, which CellInside later
					// matches text against.
					CellData data = new CellData(ri, ci, CellExtents(ri, ci, rei, cei));
					int r, c;
					for (r = ri; r <= rei; r++)
					{
						for (c = ci; c <= cei; c++)
						{
							Cells.SetValue(data, r, c);
						}
					}
				}
			}
			// Text is placed after the grid is complete. A later text landing in the same cell
			// overwrites an earlier one, and DBText is handled after MText.
			if (Mtexts != null)
			{
				foreach (MText text in Mtexts)
				{
					if (CellInside(text.GeometricExtents, text.TextHeight, text.Attachment, out ri, out ci, out horzMargin, out vertMargin))
					{
						Cell cell = table.Cells[ri, ci];
						cell.TextString = text.Text;
						cell.TextStyleId = text.TextStyleId;
						cell.TextHeight = text.TextHeight;
						cell.Contents[0].Rotation = text.Rotation;
						cell.Alignment = Alignment(text.Attachment);
						// Margins measured by CellInside replace the defaults only when they are
						// positive.
						if (horzMargin > 0)
						{
							cell.Borders.Horizontal.Margin = horzMargin;
						}
						if (vertMargin > 0)
						{
							cell.Borders.Bottom.Margin = vertMargin;
							cell.Borders.Top.Margin = vertMargin;
						}
					}
				}
			}
			if (DBtexts != null)
			{
				foreach (DBText text in DBtexts)
				{
					// DBText supplies Height and Justify where MText supplies TextHeight and
					// Attachment.
					if (CellInside(text.GeometricExtents, text.Height, text.Justify, out ri, out ci, out horzMargin, out vertMargin))
					{
						Cell cell = table.Cells[ri, ci];
						cell.TextString = text.TextString;
						cell.TextStyleId = text.TextStyleId;
						cell.TextHeight = text.Height;
						cell.Contents[0].Rotation = text.Rotation;
						cell.Alignment = Alignment(text.Justify);
						if (horzMargin > 0)
						{
							cell.Borders.Horizontal.Margin = horzMargin;
						}
						if (vertMargin > 0)
						{
							cell.Borders.Bottom.Margin = vertMargin;
							cell.Borders.Top.Margin = vertMargin;
						}
					}
				}
			}
			return table;
		}
		#region Inner Classes
		/// <summary>
		/// Keeps split lines sorted by position, one per distinct coordinate. Size is the overall
		/// span along the other axis of every line added.
		/// </summary>
		internal class Direction
		{
			private Array Lines;
			public SplitLine.Segment Size;

			public void AddLine(double dPos, double dVal1, double dVal2)
			{
				SplitLine line = new SplitLine(dPos, dVal1, dVal2);
				if (Size == null)
				{
					Size = new SplitLine.Segment(dVal1, dVal2);
				}
				Size.Merge(dVal1, dVal2);
				if (Lines == null)
				{
					Lines = Array.CreateInstance(typeof(SplitLine), 1);
					Lines.SetValue(line, 0);
				}
				else
				{
					// Scans for the first split line above the new position and inserts the new
					// line before it, or at the end if none is above. An equal position merges the
					// range into the existing line instead. Adding Y 5 to lines at 0 and 10
					// inserts it at index 1.
					int index = Lines.Length;
					foreach (SplitLine l in Lines)
					{
						if (line < l)
						{
							index = Array.IndexOf(Lines, l);
							break;
						}
						if (line > l)
						{
							continue;
						}
						l.AddSegment(dVal1, dVal2);
						return;
					}
					Array lines = Array.CreateInstance(typeof(SplitLine), Lines.Length + 1);
					if (index > 0)
					{
						Array.Copy(Lines, 0, lines, 0, index);
					}
					Array.Copy(Lines, index, lines, index + 1, Lines.Length - index);
					lines.SetValue(line, index);
					Lines = lines;
				}
			}
			public int LineCount()
			{
				if (Lines != null)
				{
					return Lines.Length;
				}
				else
				{
					return 0;
				}
			}
			public double LinePosition(int index)
			{
				if ((Lines == null) || (index < 0) || (index >= Lines.Length))
				{
					return 0;
				}
				SplitLine line = (SplitLine)Lines.GetValue(index);
				return line.Position;
			}
			public int CellCount()
			{
				// Two borders bound one cell, so three split lines give two cells.
				return LineCount() - 1;
			}
			public double CellSize(int index)
			{
				if ((Lines == null) || (index < 0 || (index >= CellCount())))
				{
					return 0;
				}
				else
				{
					return LinePosition(index + 1) - LinePosition(index);
				}
			}
			public Boolean HasCellLine(int cellIndex, SplitLine.Segment segment)
			{
				// True only when a single stored segment covers the whole span. Touching pieces
				// were merged when added, so a border drawn in parts still counts.
				SplitLine cellLine = (SplitLine)Lines.GetValue(cellIndex);
				return cellLine.HasSegment(segment);
			}
			#region Internal Classes
			/// <summary>
			/// One border coordinate together with the ranges it covers, kept sorted by value.
			/// </summary>
			internal class SplitLine
			{
				public double Position;
				private Array Segments;

				public SplitLine(double dPos, double dVal1, double dVal2)
				{
					Position = dPos;
					AddSegment(dVal1, dVal2);
				}

				public void AddSegment(double dVal1, double dVal2)
				{
					// Zero-length ranges are dropped, so a SplitLine built from a point-like line
					// holds no segments.
					if (dVal1 == dVal2)
					{
						return;
					}
					Segment segment = new Segment(dVal1, dVal2);
					if (Segments == null)
					{
						Segments = Array.CreateInstance(typeof(Segment), 1);
						Segments.SetValue(segment, 0);
					}
					else
					{
						// Uses the same sorted insertion as Direction.AddLine, and a range that
						// overlaps or touches an existing one is merged into it. [0,5] and [5,10]
						// become [0,10], since neither lies strictly below the other.
						int index = Segments.Length;
						foreach (Segment s in Segments)
						{
							if (segment < s)
							{
								index = Array.IndexOf(Segments, s);
								break;
							}
							if (segment > s)
							{
								continue;
							}
							s.Merge(segment);
							return;
						}
						Array segments = Array.CreateInstance(typeof(Segment), Segments.Length + 1);
						if (index > 0)
						{
							Array.Copy(Segments, 0, segments, 0, index);
						}
						Array.Copy(Segments, index, segments, index + 1, Segments.Length - index);
						segments.SetValue(segment, index);
						Segments = segments;
					}
				}
				public int SegmentCount()
				{
					if (Segments == null)
					{
						return 0;
					}
					else
					{
						return Segments.Length;
					}
				}
				public double SegmentMin(int index)
				{
					if ((Segments == null) || (index < 0) || (index > Segments.Length - 1))
					{
						return 0;
					}
					Segment segment = (Segment)Segments.GetValue(index);
					return segment.Min;
				}
				public double SegmentMax(int index)
				{
					if ((Segments == null) || (index < 0) || (index > Segments.Length - 1))
					{
						return 0;
					}
					Segment segment = (Segment)Segments.GetValue(index);
					return segment.Max;
				}
				public void SetSegmentMin(int index, double dVal)
				{
					if ((Segments == null) || (index < 0) || (index > Segments.Length - 1))
					{
						return;
					}
					Segment segment = (Segment)Segments.GetValue(index);
					segment.SetSegment(dVal, segment.Max);
					Segments.SetValue(segment, index);
				}
				public void SetSegmentMax(int index, double dVal)
				{
					if ((Segments == null) || (index < 0) || (index > Segments.Length - 1))
					{
						return;
					}
					Segment segment = (Segment)Segments.GetValue(index);
					segment.SetSegment(segment.Min, dVal);
					Segments.SetValue(segment, index);
				}
				public double Min()
				{
					// Segments are sorted, so the first segment's Min and the last segment's Max
					// bound the whole line.
					if (Segments == null)
					{
						return 0;
					}
					return SegmentMin(0);
				}
				public double Max()
				{
					if (Segments == null)
					{
						return 0;
					}
					return SegmentMax(Segments.Length - 1);
				}
				public Boolean HasSegment(Segment segment)
				{
					if (Segments == null)
					{
						return false;
					}
					foreach (Segment seg in Segments)
					{
						if ((seg.Min <= segment.Min) && (seg.Max >= segment.Max))
						{
							return true;
						}
						// Segments are sorted, so once one starts above the span, no later one can
						// cover it.
						if (seg.Min > segment.Max)
						{
							break;
						}
					}
					return false;
				}
				public static Boolean operator <(SplitLine l1, SplitLine l2)
				{
					return l1.Position < l2.Position;
				}
				public static Boolean operator >(SplitLine l1, SplitLine l2)
				{
					return l1.Position > l2.Position;
				}
				#region Internal Classes...
				/// <summary>
				/// A closed range whose two ends are reordered so that Min ≤ Max.
				/// </summary>
				internal class Segment
				{
					public double Min;
					public double Max;

					public Segment(double dVal1, double dVal2)
					{
						SetSegment(dVal1, dVal2);
					}

					public void SetSegment(double dVal1, double dVal2)
					{
						Min = Math.Min(dVal1, dVal2);
						Max = Math.Max(dVal1, dVal2);
					}
					public double Length()
					{
						return Max - Min;
					}
					public void Merge(Segment s)
					{
						if (s.Min < Min)
						{
							Min = s.Min;
						}
						if (s.Max > Max)
						{
							Max = s.Max;
						}
					}
					public void Merge(double dVal1, double dVal2)
					{
						Segment s = new Segment(dVal1, dVal2);
						Merge(s);
					}
					public static Boolean operator <(Segment s1, Segment s2)
					{
						return s1.Max < s2.Min;
					}
					public static Boolean operator >(Segment s1, Segment s2)
					{
						// This mirrors the operator above. It is true only when s1 lies entirely
						// above s2, so overlapping or touching segments fall through to a merge.
						return s1.Min > s2.Max;
					}
				}
				#endregion
			}
			#endregion // Internal Classes
		}
		/// <summary>
		/// Holds the table row and column of a block's top-left cell together with the drawing
		/// extents of the whole block.
		/// </summary>
		internal class CellData
		{
			public Extents3d Extents;
			public int Row;
			public int Column;

			public CellData(int rowIndex, int columnIndex, Extents3d extents)
			{
				Row = rowIndex;
				Column = columnIndex;
				Extents = extents;
			}
		}
		#endregion // Inner Classes
	}
}
