/*
 * Drag preview for the chain leader grips: Sampler takes the cursor point, and WorldDraw applies
 * it, depending on the grip type, to the live polyline and to a private copy of the leader
 * settings, then draws what ChainLeaderBuilder builds from both. Callers read the edited copy
 * through ChainLeader after a successful drag and must dispose the jig so that its PointMonitor
 * handler is removed.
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
using System.Linq;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
 
namespace SPDS.NET.Entities
{
    internal class ChainLeaderMoveJig : DrawJig, System.IDisposable
    {
		Point3d _pnt1;
		internal Point3d Pnt1;

		private Polyline _pline;
		private Point3d _position;
		private readonly Editor _ed;
		private readonly double _cf;
		private readonly ChainLeaderClass _spds;
		private readonly GripTypeEnum _gripType;
		private int _index;
		public ChainLeaderMoveJig(Polyline pline, ChainLeaderClass spds, double cf, Point3d basePoint, GripTypeEnum gripType, int index = -1)
		{
			_pline = pline;
			_gripType = gripType;
			_index = index;
			// The copy keeps preview edits away from the caller's object until the caller decides
			// to keep them.
			_spds = new ChainLeaderClass(spds);
			_cf = cf;
			_ed = Application.DocumentManager.MdiActiveDocument.Editor;
			_ed.PointMonitor += ed_PointMonitor;
		}
		public Editor Editor => _ed;

		public ChainLeaderClass ChainLeader => _spds;
		
		protected override SamplerStatus Sampler(JigPrompts prompts)
		{
			var jigOpts =
			   new JigPromptPointOptions(MainClass.lang.Common.PickNewPoint)
			   {
				   UserInputControls = UserInputControls.GovernedByOrthoMode
			   };

			var dres = prompts.AcquirePoint(jigOpts);

			if (dres.Status == PromptStatus.OK)
			{
				// Points within EqualPoint of the last sample return NoChange and skip a redraw;
				// the first comparison is against the default origin.
				if (_pnt1.DistanceTo(dres.Value) < Tolerance.Global.EqualPoint)
				{

					return SamplerStatus.NoChange;
				}

				_pnt1 = dres.Value;
				// Drawing follows Pnt1, while _pnt1 only serves the no-change test above.
				Pnt1 = dres.Value;
			}

			return SamplerStatus.OK;
		}

		protected override bool WorldDraw(WorldDraw draw)
		{
			if (draw.Geometry != null)
			{

				using (ChainLeaderBuilder chainLeaderBuilder = new ChainLeaderBuilder(_spds, _cf))
				{
					switch (_gripType)
					{
						case GripTypeEnum.MainStart:
							var length = _pline.Length;
							// Example: length 10, arrows at 3 and 7, cursor moved outward to give
							// 12: d2 = 2, arrows become 5 and 9 and keep their distance from
							// vertex 1.
							var newlength = Pnt1.GetVectorTo(_pline.GetPoint3dAt(1)).Length;

							var d = newlength - length;
							// Shortening is refused once the nearest arrow would reach the start;
							// with the nearest at 3 and d = -4, 3 - 4 is not above 0, so the line
							// stays put.
							if (newlength > length || _spds.ArrowPoints.Count == 0 ||
								_spds.ArrowPoints.Count > 0 && _spds.ArrowPoints.Min() + d > 0)
							{
								_pline.SetPointAt(0, SupportClass.Point3DTo2D(Pnt1));
								var d2 = _pline.Length - length;
								for (int i = 0; i < _spds.ArrowPoints.Count; i++)
								{
									_spds.ArrowPoints[i] += d2;
								}
							}

							break;
						case GripTypeEnum.MainEnd:
							if (_spds.ArrowPoints.Count > 0)
							{
								// The end moves only if it stays beyond the farthest arrow plus
								// ArrowSize: farthest 7, size 1 accepts 8.5 but refuses 7.5.
								if (_pline.StartPoint.GetVectorTo(Pnt1).Length >
									_spds.ArrowPoints.Max() + _spds.ArrowSize)
								{
									_pline.SetPointAt(1, SupportClass.Point3DTo2D(Pnt1));
								}
							}
							else
							{
								_pline.SetPointAt(1, SupportClass.Point3DTo2D(Pnt1));
							}

							break;
						case GripTypeEnum.MainMid:
							// Projection onto the extended line lets an arrow be dragged past the
							// end, which is then pushed out by two scaled arrow sizes.
							var position = _pline.GetClosestPointTo(Pnt1, true);
							_spds.ArrowPoints[_index] = _pline.StartPoint.GetVectorTo(position).Length;

							if (_pline.Length < _spds.ArrowPoints.Max() + _spds.ArrowSize)
							{
								var vector = _pline.StartPoint.GetVectorTo(_pline.EndPoint).GetNormal();
								_pline.SetPointAt(1, SupportClass.Point3DTo2D(_pline.StartPoint + vector * (_spds.ArrowPoints.Max() + _spds.ArrowSize * 2 * SupportClass.GetOverallScale())));
							}
							break;
						case GripTypeEnum.Add:
							// Projection without extension keeps the new arrow on the polyline.
							position = _pline.GetClosestPointTo(Pnt1, false);
							var val = _pline.GetDistAtPoint(position);
							// The first sample appends and records the index, so later samples
							// overwrite that same entry.
							if (_index == -1)
							{
								_spds.ArrowPoints.Add(val);
								_index = _spds.ArrowPoints.Count - 1;
							}
							else
							{
								_spds.ArrowPoints[_index] = val;
							}
							break;
					}
					foreach (var entity in chainLeaderBuilder.GetEntities(_pline).Where(i => !(i is DBText text && text.TextString.Equals("null"))))
					{
						draw.Geometry.Draw(entity);
					}
				}
            }
            return true;
		}

		private void ed_PointMonitor(object sender, PointMonitorEventArgs e)
		{
			_position = e.Context.ComputedPoint;
		}
	
		public void Dispose()
		{
			// Detaches the handler that the constructor attached to the editor.
			_ed.PointMonitor -= ed_PointMonitor;

		}
	}
}
