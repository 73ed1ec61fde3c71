/*
 * Gives a nodal leader its grips: the leader is a polyline carrying NodalLeaderClass XData, which
 * a NodalLeaderBuilder turns into the drawn entities. Move grips run a DrawJig that edits the
 * polyline's first two vertices and a private copy of the settings as the cursor moves.
 * Orientation, alignment or radii are written back to XData only if the drag ends with OK. The
 * mirror grip flips the orientation side at once, while the alignment grip opens a context menu
 * whose handlers later rewrite the text alignment. Each grip draws its own glyph by filling its
 * polygons and then outlining them in the border colour.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using SPDS.NET.Helpers;
using SPDS.NET.Language;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using static Autodesk.AutoCAD.DatabaseServices.GripData;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Context = Autodesk.AutoCAD.DatabaseServices.GripData.Context;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Drag jig for move grips. It writes into the polyline it is given, which the caller has open
    /// for write, so the caller keeps or drops the result by committing or aborting its
    /// transaction. It must be disposed to detach its PointMonitor handler.
    /// </summary>
    internal class NodalLeaderMoveJig : DrawJig, IDisposable
    {
        #region Fields

        /// <summary>
        /// Last accepted cursor point, used by Sampler to ignore moves too small to matter.
        /// </summary>
        private          Point3d  _pnt1;
        /// <summary>
        /// Cursor point read by WorldDraw when it rebuilds the preview.
        /// </summary>
        internal         Point3d  Pnt1;
        private          Polyline _pline;
        /// <summary>
        /// Cursor position recorded by the point monitor on every mouse move.
        /// </summary>
        private          Point3d  _position;
        private readonly Editor   _ed;
        private readonly double   _cf;
        private readonly NodalLeaderClass _spds;
        private readonly GripTypeEnum     _gripType;

        #endregion

        #region Constructor

        public NodalLeaderMoveJig(Polyline pline, NodalLeaderClass spds, double cf, GripTypeEnum gripType)
        {
            _pline = pline;
            _gripType = gripType;
            // A copy is taken so that orientation, alignment and radius changes made while
            // dragging stay off the caller's instance until OnHotGrip copies them back.
            _spds = new NodalLeaderClass(spds);
            _cf = cf;
            _ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Paired with the unsubscribe in Dispose; without disposing, the handler stays
            // attached to the editor.
            _ed.PointMonitor += ed_PointMonitor;
        }

        #endregion
        
        #region Properties

        public Editor      Editor     { get { return _ed; } }
        public NodalLeaderClass NodalLeader { get { return _spds; } }
        
        #endregion

        #region Overrides
        
        /// <summary>
        /// A point closer than Tolerance.Global.EqualPoint to the previous one returns NoChange, so
        /// WorldDraw is not run again for cursor jitter.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts = new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint) { UserInputControls = UserInputControls.GovernedByOrthoMode };
            PromptPointResult ppr = prompts.AcquirePoint(jigOpts);
            if (ppr.Status == PromptStatus.OK)
            {
                if (_pnt1.DistanceTo(ppr.Value) < Tolerance.Global.EqualPoint)
                    return SamplerStatus.NoChange;
                _pnt1 = ppr.Value;
                Pnt1 = ppr.Value;
            }
            return SamplerStatus.OK;
        }

        /// <summary>
        /// Each frame rebuilds the leader from the settings copy. The switch moves vertex 0 onto
        /// the marker outline and vertex 1 to the far end, so the leader starts at the marker's
        /// edge and not at its centre.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            if (draw.Geometry != null)
            {
            	using (NodalLeaderBuilder nldb = new NodalLeaderBuilder(_spds, _cf))
            	{
            		switch (_gripType) 
            		{
            			case GripTypeEnum.MainStart:
							// MainStart re-centres the marker on the cursor while the polyline's
							// end point stays where it is.
							using (Polyline plmrk = nldb.GetMarkerLine(Pnt1))
            				{
                                using (Line line = new Line(Pnt1, _pline.EndPoint))
                                {
                                    using (Point3dCollection p3dcol = new Point3dCollection())
                                    {
                                        // The intersection of the marker outline with the
                                        // centre-to-end line is where the leader leaves the
                                        // marker.
                                        plmrk.IntersectWith(line, Intersect.OnBothOperands, p3dcol, IntPtr.Zero, IntPtr.Zero);
                                        if (p3dcol.Count != 0)
                                        {
                                            // When the intersection lies within 1 unit of the end
                                            // point, no vertex is changed and the polyline keeps
                                            // its previous shape.
                                            if (p3dcol[0].DistanceTo(line.EndPoint) > 1)
                                            {
                                                _pline.SetPointAt(0, SupportClass.Point3DTo2D(p3dcol[0]));
                                                _pline.SetPointAt(1, SupportClass.Point3DTo2D(line.EndPoint));
                                                // The orientation before this frame is kept so a
                                                // side change can be detected below.
                                                OrientationSideEnum orient = _spds.Orientation;
                                                using (Line jigline = new Line(_pline.StartPoint, _pline.EndPoint))
                                                {
                                                    double splangle = jigline.Angle;
                                                    // An exactly vertical leader (π/2 or 3π/2 within
                                                    // tolerance) leaves the orientation unchanged.
                                                    if (Math.Abs(splangle - Global.HalfPi) > Tolerance.Global.EqualPoint && Math.Abs(splangle - Global.ThreeHalfPi) > Tolerance.Global.EqualPoint)
                                                    {
                                                        // Line.Angle lies in [0, 2π). A start of (0,0) and
                                                        // an end of (10,-10) give 7π/4, which is at least
                                                        // 3π/2, so the result is Rigth. An end of (-10,5)
                                                        // gives about 2.68, so the result is Left.
                                                        if(splangle >= 0 && splangle < Global.HalfPi || splangle >= Global.ThreeHalfPi && splangle <= Global.TwoPi)
                                                            _spds.Orientation = OrientationSideEnum.Rigth;
                                                        else
                                                            _spds.Orientation = OrientationSideEnum.Left;
                                                    }
                                                }
                                                // When the side flips, a Left alignment becomes
                                                // Rigth and the reverse; Center is never changed.
                                                if (orient != _spds.Orientation && _spds.TextAlignment != AlignmentSideEnum.Center)
                                                    _spds.TextAlignment = (_spds.TextAlignment == AlignmentSideEnum.Left ? AlignmentSideEnum.Rigth : AlignmentSideEnum.Left);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
            			case GripTypeEnum.MainEnd:
            				// MainEnd takes the marker centre from the current polyline and lets
            				// the leader's end follow the cursor.
            				Point3d marker = nldb.GetMarkerCenter(_pline);
                            using (Polyline plmrk = nldb.GetMarkerLine(marker))
            				{
								using (Line line = new Line(marker, Pnt1))
                                {
                                    using (Point3dCollection p3dcol = new Point3dCollection())
                                    {
                                        plmrk.IntersectWith(line, Intersect.OnBothOperands, p3dcol, IntPtr.Zero, IntPtr.Zero);
                                        if (p3dcol.Count != 0)
                                        {
                                            // The same 1-unit guard as for MainStart leaves the
                                            // vertices unchanged when the end is too close to the
                                            // outline.
                                            if (p3dcol[0].DistanceTo(line.EndPoint) > 1)
                                            {
                                                _pline.SetPointAt(0, SupportClass.Point3DTo2D(p3dcol[0]));
                                                _pline.SetPointAt(1, SupportClass.Point3DTo2D(line.EndPoint));
                                                OrientationSideEnum orient = _spds.Orientation;
                                                using (Line jigline = new Line(_pline.StartPoint, _pline.EndPoint))
                                                {
                                                    double splangle = jigline.Angle;
                                                    if (Math.Abs(splangle - Global.HalfPi) > Tolerance.Global.EqualPoint && Math.Abs(splangle - Global.ThreeHalfPi) > Tolerance.Global.EqualPoint)
                                                    {
                                                        if(splangle >= 0 && splangle < Global.HalfPi || splangle >= Global.ThreeHalfPi && splangle <= Global.TwoPi)
                                                            _spds.Orientation = OrientationSideEnum.Rigth;
                                                        else
                                                            _spds.Orientation = OrientationSideEnum.Left;
                                                    }
                                                }
                                                if (orient != _spds.Orientation && _spds.TextAlignment != AlignmentSideEnum.Center)
                                                    _spds.TextAlignment = (_spds.TextAlignment == AlignmentSideEnum.Left ? AlignmentSideEnum.Rigth : AlignmentSideEnum.Left);
                                            }
                                        }
                                    }
								}
							}
            				break;
							
            			case GripTypeEnum.OffsetStart:
            				// OffsetStart uses the cursor to set the marker's size, not its
            				// position.
            				Point3d markerOff = nldb.GetMarkerCenter(_pline);
            				// The marker radii are the horizontal and vertical distances from the
            				// marker centre to the cursor, divided by the conversion factor the
            				// builder multiplies them by; for example with a factor of 1 a centre at
            				// (10,10) and a cursor at (14,7) give RadiusH 4 and RadiusV 3.
            				_spds.RadiusH = Math.Abs(markerOff.X - Pnt1.X) / _cf;
                            _spds.RadiusV = Math.Abs(markerOff.Y - Pnt1.Y) / _cf;
            				using (Polyline plmrk = nldb.GetMarkerLine(markerOff))
            				{
            					using (Line line = new Line(markerOff, _pline.EndPoint))
                                {
                                    using (Point3dCollection p3dcol = new Point3dCollection())
                                    {
                                        plmrk.IntersectWith(line, Intersect.OnBothOperands, p3dcol, IntPtr.Zero, IntPtr.Zero);
                                        // Unlike the main grips, this branch has no
                                        // minimum-distance check before moving the vertices.
                                        if (p3dcol.Count != 0)
                                        {
                                            _pline.SetPointAt(0, SupportClass.Point3DTo2D(p3dcol[0]));
                                            _pline.SetPointAt(1, SupportClass.Point3DTo2D(line.EndPoint));
                                        }
                                    }
                                }
							}
            				break;
            		}
                    // Every entity the builder returns is drawn, except DBText whose string is
                    // exactly "null".
                    foreach (Entity drw in nldb.GetEntities(_pline).Where(i => !(i is DBText) || !((DBText)i).TextString.Equals("null")))
                    {
                        draw.Geometry.Draw(drw);
                    }
            	}
            }
            // Returning true tells the DrawJig that drawing is complete, so no viewport-dependent
            // pass follows.
            return true;
        }

        private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            _position = e.Context.ComputedPoint;
        }
        
        /// <summary>
        /// This only unhooks the event. The polyline is not disposed, because the caller's
        /// transaction owns it.
        /// </summary>
        public void Dispose()
        {
            _ed.PointMonitor -= ed_PointMonitor;
        }

        #endregion
    }

    /// <summary>
    /// A move grip drawn as a filled square turned by a fixed angle. Pressing it starts the jig for
    /// its grip type.
    /// </summary>
    public class NodalLeaderMoveGrip : NodalLeaderGrip
    {
        #region Fields

        /// <summary>
        /// Rotation handed to GripSquare when the glyph is drawn.
        /// </summary>
        private readonly double _angle;
        
        #endregion

        #region Constructor

        public NodalLeaderMoveGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
        {
            _angle = angle;
        }
        
        #endregion
        
        #region Overrides

        public override bool ViewportDraw
            (ViewportDraw wd,                    // Graphic Display Utility
             ObjectId     entid,                 // Entity which is being dragged
             DrawType     type,                  // Hot, hover, or cold
             Point3d?     imageGripPoint,        // Image position when dragging
             Int32        gripSizeInPixels)      // Size of grip marker in pixels
        {
            // GripSquare returns the square's corners, sized from the grip size in pixels. The
            // collection is disposed once both passes are drawn.
            using (Point3dCollection pts = GripGeometryClass.GripSquare(wd, entid, gripSizeInPixels, GripPoint, _angle))
            {
                // The first pass fills in the current colour. Switching to FillNever before the
                // second pass makes that pass an outline drawn on top in the border colour.
                wd.SubEntityTraits.FillType = FillType.FillAlways;
                wd.Geometry.Polygon(pts);
                wd.SubEntityTraits.FillType = FillType.FillNever;
                wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
                wd.Geometry.Polygon(pts);
            }
            return true;
        }

        /// <summary>
        /// Reads the leader's XData, opens the polyline for write, runs the jig, and then either
        /// commits the new geometry and settings or aborts everything.
        /// </summary>
        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
	    	NodalLeaderClass spds;
            if (XDataClass.XDataRead(entid, out spds))
            {
                // The same conversion factor the builder uses, so the radii computed in the jig
                // match the drawn marker.
                double cf = DatabaseHelper.GetConversionFactor();
                // The document is locked so the grip handler can write to the database.
                using (Application.DocumentManager.MdiActiveDocument.LockDocument())
	    		using (Transaction tr = entid.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // The last argument opens the polyline even on a locked layer. An id that is
                    // not a polyline aborts and reports Failure.
                    Polyline pline = tr.GetObject(entid, OpenMode.ForWrite, false, true) as Polyline;
                    if (pline == null)
                    {
                        tr.Abort();
                        return ReturnValue.Failure;
                    }
                    using (NodalLeaderMoveJig jig = new NodalLeaderMoveJig(pline, spds, cf, PointType))
                    {
                        // Drag loops over Sampler and WorldDraw until the user picks a point or
                        // cancels.
                        PromptResult res = jig.Editor.Drag(jig);
                        if (res.Status != PromptStatus.OK)
                        {
                            // Aborting discards the vertex edits the jig has already made to the
                            // polyline.
                            tr.Abort();
                            return ReturnValue.GripHotToWarm;
                        }
                        // Only the fields that belong to this grip type are copied from the jig's
                        // settings. For any other type, only the vertex edits are committed.
                        switch (PointType)
                        {
                            case GripTypeEnum.MainStart:
                            case GripTypeEnum.MainEnd:
                                spds.Orientation = jig.NodalLeader.Orientation;
                                spds.TextAlignment = jig.NodalLeader.TextAlignment;
                                XDataClass.XDataUpdate(pline, spds);
                                break;
                            case GripTypeEnum.OffsetStart:
                                spds.RadiusH = jig.NodalLeader.RadiusH;
                                spds.RadiusV = jig.NodalLeader.RadiusV;
                                XDataClass.XDataUpdate(pline, spds);
                                break;
                        }
                        Utils.RegenEntity(entid);
                        tr.Commit();
                        // GetNewGripPoints makes the grips be recomputed at the leader's new
                        // geometry.
                        return ReturnValue.GetNewGripPoints;
                    }
                }
            }
            // When the entity has no readable leader data, nothing is changed.
            return ReturnValue.GripHotToWarm;
        }

        #endregion
    }
    
    /// <summary>
    /// A single click flips the leader to the opposite orientation side, with no drag.
    /// </summary>
    public class NodalLeaderMirrorGrip : NodalLeaderGrip
    {
        #region Constructor

        public NodalLeaderMirrorGrip(Point3d point, GripTypeEnum type = GripTypeEnum.Mirror) : base(point, type)
        {
        }
        
        #endregion
        
        #region Overrides

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
	    	// Both a null id and missing XData still ask for fresh grip points without changing
	    	// anything.
	    	if (entid.IsNull)
	    	    return ReturnValue.GetNewGripPoints;
            NodalLeaderClass spds;
            if (!XDataClass.XDataRead(entid, out spds))
                return ReturnValue.GetNewGripPoints;
			using (NodalLeaderBuilder nldb = new NodalLeaderBuilder(spds, DatabaseHelper.GetConversionFactor()))
        	{
        		// Left becomes Rigth; any other value becomes Left.
        		nldb.ChangeOrientationSide(entid, (spds.Orientation == OrientationSideEnum.Left ? OrientationSideEnum.Rigth : OrientationSideEnum.Left));
        	}
            Utils.RegenEntity(entid);
            return ReturnValue.GetNewGripPoints;
        }

        public override bool ViewportDraw
            (ViewportDraw wd,                    // Graphic Display Utility
             ObjectId     entid,                 // Entity which is being dragged
             DrawType     type,                  // Hot, hover, or cold
             Point3d?     imageGripPoint,        // Image position when dragging
             Int32        gripSizeInPixels)      // Size of grip marker in pixels
        {
            Point3dCollection mirrora;
            Point3dCollection mirrorb;
            // GripMirror returns two polygons through out parameters, and both are disposed after
            // drawing.
            GripGeometryClass.GripMirror(wd, entid, gripSizeInPixels, GripPoint, out mirrora, out mirrorb);
            
            wd.SubEntityTraits.FillType = FillType.FillAlways;
            wd.Geometry.Polygon(mirrora);
            wd.Geometry.Polygon(mirrorb);
            wd.SubEntityTraits.FillType = FillType.FillNever;
            wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            wd.Geometry.Polygon(mirrora);
            wd.Geometry.Polygon(mirrorb);
            
            // The null-conditional calls allow for an out collection that comes back null.
            mirrora?.Dispose();
            mirrorb?.Dispose();
            return true;
        }
        
        #endregion
    }
    
    /// <summary>
    /// A grip that opens a menu for choosing the text alignment (left, centre or right).
    /// </summary>
    public class NodalLeaderAlignmentGrip : NodalLeaderGrip
    {
        #region Fields

        /// <summary>
        /// Kept on the instance because the menu click handlers run after OnHotGrip has returned
        /// and need to know which entity to change.
        /// </summary>
        private ObjectId _entid;
        
        #endregion

        #region Constructor

        public NodalLeaderAlignmentGrip
            (Point3d point, GripTypeEnum type = GripTypeEnum.Alignment) : base(point, type)
        {
        }

        #endregion

        #region Overrides

        public override ReturnValue OnHotGrip(ObjectId entid, Context contextFlags)
        {
	    	// Supplies the localized labels for the three menu items.
	    	LanguageClass lc = new LanguageClass();
            if (entid.IsNull)
                return ReturnValue.GripHotToWarm;
            _entid = entid;
            if (!XDataClass.XDataRead(_entid, out NodalLeaderClass spds))
                return ReturnValue.GripHotToWarm;
            // A new menu is built on every press. The item for the current alignment is checked.
            ContextMenuStrip contextMenuStripShape = new ContextMenuStrip();
            contextMenuStripShape.MouseLeave += ContextMenuHelper.MouseLeaveHandler;

            ToolStripMenuItem item0 = new ToolStripMenuItem { Text = lc.NodalLeader.AlignLeft };
            if (spds.TextAlignment == AlignmentSideEnum.Left)
                item0.Checked = true;
            item0.Click += item_alignleft_click;
            contextMenuStripShape.Items.Add(item0);
            ToolStripMenuItem item1 = new ToolStripMenuItem { Text = lc.NodalLeader.AlignCenter };
            if (spds.TextAlignment == AlignmentSideEnum.Center)
                item1.Checked = true;
            item1.Click += item_aligncenter_click;
            contextMenuStripShape.Items.Add(item1);
            ToolStripMenuItem item2 = new ToolStripMenuItem { Text = lc.NodalLeader.AlignRight };
            if (spds.TextAlignment == AlignmentSideEnum.Rigth)

                item2.Checked = true;
            item2.Click += item_alignright_click;
            contextMenuStripShape.Items.Add(item2);

            // Show returns without waiting for a choice, so the grip drops back to warm while the
            // menu is open. The click handlers then do the actual update.
            contextMenuStripShape.Show(Cursor.Position.X, Cursor.Position.Y);
            return ReturnValue.GripHotToWarm;
        }
        
        public override bool ViewportDraw
            (ViewportDraw _wd,                  // Graphic Display Utility
             ObjectId     _entid,               // Entity which is being dragged
             DrawType     _type,                // Hot, hover, or cold
             Point3d?     _imageGripPoint,      // Image position when dragging
             Int32        _gripSizeInPixels)    // Size of grip marker in pixels
        {
            Point3dCollection aligna;
            Point3dCollection alignb;
            Point3dCollection alignc;
            // GripAlignment returns three polygons, which are filled, outlined and then disposed.
            GripGeometryClass.GripAlignment(_wd, _entid, _gripSizeInPixels, GripPoint, out aligna, out alignb, out alignc);
            
            _wd.SubEntityTraits.FillType = FillType.FillAlways;
            _wd.Geometry.Polygon(aligna);
            _wd.Geometry.Polygon(alignb);
            _wd.Geometry.Polygon(alignc);
            _wd.SubEntityTraits.FillType = FillType.FillNever;
            _wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
            _wd.Geometry.Polygon(aligna);
            _wd.Geometry.Polygon(alignb);
            _wd.Geometry.Polygon(alignc);

            aligna?.Dispose();
            alignb?.Dispose();
            alignc?.Dispose();
            return true;
        }
        
        #endregion
        
        #region Events

        /// <summary>
        /// The XData is read again at click time instead of reusing the copy from OnHotGrip, so the
        /// update starts from the entity's current data. If the read fails, nothing is changed.
        /// </summary>
        private void item_alignleft_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out NodalLeaderClass spds))
            {
                spds.TextAlignment = AlignmentSideEnum.Left;
                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Same flow as the left handler, setting Center.
        /// </summary>
        private void item_aligncenter_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out NodalLeaderClass spds))
            {
                spds.TextAlignment = AlignmentSideEnum.Center;

                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }

        /// <summary>
        /// Same flow as the left handler, setting Rigth.
        /// </summary>
        private void item_alignright_click(object sender, EventArgs e)
        {
            if (XDataClass.XDataRead(_entid, out NodalLeaderClass spds))
            {
                spds.TextAlignment = AlignmentSideEnum.Rigth;

                XDataClass.XDataUpdate(_entid, spds);
                Utils.RegenEntity(_entid);
            }
        }
        
        #endregion
    }
}
