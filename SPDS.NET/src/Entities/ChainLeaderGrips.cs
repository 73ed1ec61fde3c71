/*
 * Grip points for a chain leader, a polyline whose leader settings and arrow positions are stored
 * in XData and read and written through XDataClass. Each grip draws its own marker in
 * ViewportDraw, filled first and then outlined in the border colour, and acts in OnHotGrip. The
 * move and add grips open the polyline for write in an open-close transaction and run
 * ChainLeaderMoveJig, which edits that polyline directly and works on a copy of the settings. The
 * result is written back only when the drag ends with OK; otherwise aborting the transaction drops
 * the jig's geometry changes. The edit grip shows a context menu whose items change the settings
 * later, and the mirror grip flips the leader side at once.
 */
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.UI.Leaders;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using System.Windows.Forms;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
 
namespace SPDS.NET.Entities
{
    /// <summary>
    /// Grip for dragging the start vertex (MainStart) or one arrow (MainMid, chosen by Index); for
    /// MainEnd no arrow distances are copied back, so only the vertex the jig moved on the polyline
    /// is kept.
    /// </summary>
    public class ChainLeaderMoveGrip : ChainLeaderGrip
    {
        private readonly double _angle;
        /// <summary>
        /// Position in ArrowPoints of the arrow this grip drags; it is read only in the MainMid
        /// case, and the jig receives it as its starting index.
        /// </summary>
        public int Index;
		
		public ChainLeaderMoveGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
		{
            _angle = angle;
		}

		public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
		{
			// GripSquare returns the corner points turned by _angle; the using block disposes the
			// collection after both the fill and the outline pass.
			using (var points = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
			{
				wd.SubEntityTraits.FillType = FillType.FillAlways;

				wd.Geometry.Polygon(points);
				
				wd.SubEntityTraits.FillType = FillType.FillNever;
				wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
				wd.Geometry.Polygon(points);
			}
			return true;
		}
		public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
		{
			// When the entity carries no chain leader XData, nothing is opened and the grip simply
			// goes back to warm.
			if (XDataClass.XDataRead(entid, out ChainLeaderClass spds))
			{
				var cf = DatabaseHelper.GetConversionFactor();
				// The document lock spans the whole drag, so that the jig's changes to the
				// polyline and the XData update happen under it.
				using (Application.DocumentManager.MdiActiveDocument.LockDocument())
				{
					using (var transaction = entid.Database.TransactionManager.StartOpenCloseTransaction())
					{
						// forceOpenOnLockedLayer is true, so leaders on locked layers can still be
						// edited; an entity that is not a Polyline fails the grip.
						if (!(transaction.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
						{
							transaction.Abort();
							return ReturnValue.Failure;
						}

						using (var prj = new ChainLeaderMoveJig(pline, spds, cf, GripPoint, PointType, Index))
						{
							
							var res = prj.Editor.Drag(prj);
							if (res.Status != PromptStatus.OK)
							{
								// Aborting rolls back the SetPointAt calls the jig already made on
								// pline while previewing, so a cancelled drag leaves the geometry
								// as it was.
								transaction.Abort();

								return ReturnValue.GripHotToWarm;
							}

							switch (PointType)
							{
								case GripTypeEnum.MainStart:

									// Moving the start vertex shifts every distance by the same
									// amount, so all entries are copied; the counts match because
									// this mode never adds arrows.
									for (int i = 0; i < spds.ArrowPoints.Count; i++)
									{
										spds.ArrowPoints[i] = prj.ChainLeader.ArrowPoints[i];
									}
									XDataClass.XDataUpdate(pline, spds);

									break;
								case GripTypeEnum.MainMid:
									// Only the dragged arrow is taken from the jig's copy; any
									// extension of the end vertex made by the jig is already on
									// pline.
									spds.ArrowPoints[Index] = prj.ChainLeader.ArrowPoints[Index];
									XDataClass.XDataUpdate(pline, spds);

									break;
							}
						

							// GetNewGripPoints makes the grips be rebuilt at the moved positions
							// instead of at the ones computed before the drag.
							Utils.RegenEntity(entid);

							transaction.Commit();

							return ReturnValue.GetNewGripPoints;
						}
					}
				}
			}
			return ReturnValue.GripHotToWarm;
		}
	}

    /// <summary>
    /// Grip that opens a context menu to edit the leader through a dialog or to choose one of seven
    /// arrow types, with the current type shown checked.
    /// </summary>
    public class ChainLeaderEditGrip : ChainLeaderGrip
    {
        private double angle;
        /// <summary>
        /// The entity is kept here because the menu handlers run after OnHotGrip has returned and
        /// need to know which leader to change.
        /// </summary>
        private ObjectId _entid;
		public ChainLeaderEditGrip(Point3d _point, double _angle, GripTypeEnum _type = GripTypeEnum.None) : base(_point, _type)
		{
			angle = _angle;
		}

		public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
		{
			var lang = new LanguageClass();
			if (entid.IsNull) return ReturnValue.GripHotToWarm;

			_entid = entid;

			if (!XDataClass.XDataRead(entid, out ChainLeaderClass spds)) return ReturnValue.GripHotToWarm;

			// ContextMenuStrip.Show does not wait for a choice, so OnHotGrip returns GripHotToWarm
			// straight away and the click handlers below do the actual work.
			var menu = new ContextMenuStrip();
			menu.MouseLeave += ContextMenuHelper.MouseLeaveHandler;
			ToolStripMenuItem mainItem = new ToolStripMenuItem { Text = MainClass.lang.Common.EditMenu };

			mainItem.Click += item_edit_click;
			menu.Items.Add(mainItem);
            
			var itemType = new ToolStripMenuItem { Text = lang.Props.SymbolType };
			menu.Items.Add(itemType);

			var halfArrow = new ToolStripMenuItem { Text = lang.PositionalLeader.HalfArrow };
			if (spds.ArrowType == ArrowEnum.HalfArrow)
			{
				halfArrow.Checked = true;
			}

			halfArrow.Click += item_halfarrow_click;
			itemType.DropDownItems.Add(halfArrow);

			var point = new ToolStripMenuItem { Text = lang.PositionalLeader.Point };
			if (spds.ArrowType == ArrowEnum.Point)
			{
				point.Checked = true;
			}

			point.Click += item_point_click;
			itemType.DropDownItems.Add(point);

			var resection = new ToolStripMenuItem { Text = lang.PositionalLeader.Resection };

			if (spds.ArrowType == ArrowEnum.Resection)
			{
				resection.Checked = true;
			}

			resection.Click += item_resection_click;
			itemType.DropDownItems.Add(resection);

			var angle = new ToolStripMenuItem { Text = lang.PositionalLeader.Angle };

			if (spds.ArrowType == ArrowEnum.Angle)
			{
				angle.Checked = true;
			}

			angle.Click += item_angle_click;
			itemType.DropDownItems.Add(angle);

			var arrow = new ToolStripMenuItem { Text = lang.PositionalLeader.Arrow };

			if (spds.ArrowType == ArrowEnum.Arrow)
			{
				arrow.Checked = true;
			}

			arrow.Click += item_arrow_click;
			itemType.DropDownItems.Add(arrow);

			var openArrow = new ToolStripMenuItem { Text = lang.PositionalLeader.OpenArrow };

			if (spds.ArrowType == ArrowEnum.OpenArrow)
			{
				openArrow.Checked = true;
			}

			openArrow.Click += item_openarrow_click;
			itemType.DropDownItems.Add(openArrow);

			var closedArrow = new ToolStripMenuItem { Text = lang.PositionalLeader.ClosedArrow };

			if (spds.ArrowType == ArrowEnum.CloseArrow)
			{
				closedArrow.Checked = true;
			}

			closedArrow.Click += item_closedarrow_click;
			itemType.DropDownItems.Add(closedArrow);

			menu.Show(Cursor.Position.X, Cursor.Position.Y);

			return ReturnValue.GripHotToWarm;
		}
		public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
		{
			Point3dCollection points;
			Point3dCollection points2;
			// GripTriangleDown hands back two point collections that are both filled and outlined;
			// they are disposed by hand at the end because no using block owns them.
			GripGeometryClass.GripTriangleDown(wd, entid, gripSizeInPixels, GripPoint, out points, out points2);
			wd.SubEntityTraits.FillType = FillType.FillAlways;
			wd.Geometry.Polygon(points);
			wd.Geometry.Polygon(points2);
			wd.SubEntityTraits.FillType = FillType.FillNever;
			wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
			wd.Geometry.Polygon(points);
			wd.Geometry.Polygon(points2);
			points?.Dispose();
			points2?.Dispose();
			return true;
		}

		/// <summary>
		/// Handlers read the XData again at click time rather than using the object read when the
		/// menu was built; if it can no longer be read, the click does nothing.
		/// </summary>
		private void item_edit_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;

			var chainLeaderCreateDialog = new ChainLeaderCreateDialog(spds);
			// The dialog is given the object that was just read; that object is written back and
			// the leader regenerated only when the dialog returns OK.
			if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(chainLeaderCreateDialog) != DialogResult.OK) return;
			XDataClass.XDataUpdate(_entid, spds);
			Utils.RegenEntity(_entid);
		}

		/// <summary>
		/// Each type handler sets a single ArrowEnum value, writes it to the XData and regenerates
		/// the entity so that the new symbol shows.
		/// </summary>
		private void item_halfarrow_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;
			spds.ArrowType = ArrowEnum.HalfArrow;

			XDataClass.XDataUpdate(_entid, spds);

			Utils.RegenEntity(_entid);
		}

		private void item_point_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;
			spds.ArrowType = ArrowEnum.Point;

			XDataClass.XDataUpdate(_entid, spds);

			Utils.RegenEntity(_entid);
		}

		private void item_resection_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;
			spds.ArrowType = ArrowEnum.Resection;

			XDataClass.XDataUpdate(_entid, spds);

			Utils.RegenEntity(_entid);
		}

		private void item_angle_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;
			spds.ArrowType = ArrowEnum.Angle;

			XDataClass.XDataUpdate(_entid, spds);

			Utils.RegenEntity(_entid);
		}

		private void item_arrow_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;
			spds.ArrowType = ArrowEnum.Arrow;

			XDataClass.XDataUpdate(_entid, spds);

			Utils.RegenEntity(_entid);
		}

		private void item_openarrow_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;
			spds.ArrowType = ArrowEnum.OpenArrow;

			XDataClass.XDataUpdate(_entid, spds);

			Utils.RegenEntity(_entid);
		}

		private void item_closedarrow_click(object sender, System.EventArgs e)
		{
			if (!XDataClass.XDataRead(_entid, out ChainLeaderClass spds)) return;
			spds.ArrowType = ArrowEnum.CloseArrow;

			XDataClass.XDataUpdate(_entid, spds);

			Utils.RegenEntity(_entid);
		}
	}

    /// <summary>
    /// Grip that adds an arrow: the jig appends one distance on its first sample and then keeps
    /// moving that entry with the cursor.
    /// </summary>
    public class ChainLeaderAddGrip : ChainLeaderGrip
    {
        public ChainLeaderAddGrip(Point3d point, GripTypeEnum type) : base(point, type)
        {
          
        }

        public override bool ViewportDraw(ViewportDraw wd, ObjectId _entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
        {
            // GripPlus returns a plus-shaped outline, drawn once filled and once as a border.
            using (var points = GripGeometryClass.GripPlus(wd, _entid, gripSizeInPixels, GripPoint))
            {
                wd.SubEntityTraits.FillType = FillType.FillAlways;

                wd.Geometry.Polygon(points);

                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(points);
            }
            return true;
        }

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
		{
			if (XDataClass.XDataRead(entid, out ChainLeaderClass spds))
			{
				var cf = DatabaseHelper.GetConversionFactor();
				using (Application.DocumentManager.MdiActiveDocument.LockDocument())
				{
					using (var transaction = entid.Database.TransactionManager.StartOpenCloseTransaction())
					{
						if (!(transaction.GetObject(entid, OpenMode.ForWrite, false, true) is Polyline pline))
						{
							transaction.Abort();
							return ReturnValue.Failure;
						}

						// No index is passed, so the jig starts at -1 and appends a new distance
						// instead of overwriting an existing one.
						using (var prj = new ChainLeaderMoveJig(pline, spds, cf, GripPoint, PointType))
						{

							var res = prj.Editor.Drag(prj);
							if (res.Status != PromptStatus.OK)
							{
								transaction.Abort();
								return ReturnValue.GripHotToWarm;
							}
							
							// The list is replaced by the jig's copy, the old distances plus the
							// new one, and then sorted ascending so that arrows stay ordered from
							// the start vertex; for example, 2 and 8 with a new 5 become 2, 5, 8.
							spds.ArrowPoints.Clear();
							spds.ArrowPoints.AddRange(prj.ChainLeader.ArrowPoints);
							spds.ArrowPoints.Sort();
							XDataClass.XDataUpdate(pline, spds);

							Utils.RegenEntity(entid);

							transaction.Commit();
						
							return ReturnValue.GetNewGripPoints;
						}
					}
				}
			}

			return ReturnValue.GripHotToWarm;
		}
	}

	/// <summary>
	/// Grip that toggles the side of the leader in a single click, with no drag.
	/// </summary>
	public class ChainLeaderMirrorGrip : ChainLeaderGrip
	{
		public ChainLeaderMirrorGrip(Point3d point, GripTypeEnum type) : base(point, type)
		{
		
		}
		public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
		{
			if (!entid.IsNull && XDataClass.XDataRead(entid, out ChainLeaderClass spds))
			{
				using (var cb = new ChainLeaderBuilder(spds, DatabaseHelper.GetConversionFactor()))
				{
                    // Left becomes Rigth, and any other orientation becomes Left.
                    cb.ChangeOrientationSide(entid, spds.Orientation == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left);
				}
                Utils.RegenEntity(entid);
            }
			// GetNewGripPoints is returned even when the id is null or no XData was found.
			return ReturnValue.GetNewGripPoints;
		}

		public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint, int gripSizeInPixels)
		{
			Point3dCollection points1;
			Point3dCollection points2;
			GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out points1, out points2);
			wd.SubEntityTraits.FillType = FillType.FillAlways;
			wd.Geometry.Polygon(points1);
			wd.Geometry.Polygon(points2);
			wd.SubEntityTraits.FillType = FillType.FillNever;
			wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
			wd.Geometry.Polygon(points1);
			wd.Geometry.Polygon(points2);
			points1?.Dispose();
			points2?.Dispose();
			return true;
		}
	}
}
