/*
 * Drag preview for placing a chain leader. A point prompt anchored at pnt1 updates pnt2, and each
 * redraw builds a two-vertex polyline from pnt1 to pnt2. It then sets the leader's side from the X
 * order of the two points and draws the entities the leader generates for that polyline.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

using Exception = System.Exception;

namespace SPDS.NET.Entities
{
	public class ChainLeaderJigClass : DrawJig
	{
		private int p_curinput;
		public int CurrentInput { get => p_curinput; set => p_curinput = value; }

		private Autodesk.AutoCAD.Geometry.Point3d pnt1;

		/// <summary>
		/// The last sampled point; it is internal, so code in the same assembly can read it after
		/// the drag.
		/// </summary>
		internal Autodesk.AutoCAD.Geometry.Point3d pnt2;

		ChainLeaderClass cl;

		Polyline pline;

		public ChainLeaderJigClass(ChainLeaderClass _cl, Autodesk.AutoCAD.Geometry.Point3d _pnt1)
		{
			cl = _cl;
			pnt1 = _pnt1;
		}

		/// <summary>
		/// pnt2 keeps the last accepted point, and any prompt status other than OK cancels the jig.
		/// </summary>
		protected override SamplerStatus Sampler(JigPrompts prompts)
		{
			var options = new JigPromptPointOptions(MainClass.lang.ChainLeader.PickPoint2)
			{
				BasePoint = pnt1,
				UseBasePoint = true,
				UserInputControls = UserInputControls.GovernedByOrthoMode
			};

			var result = prompts.AcquirePoint(options);

			if (result.Status == PromptStatus.OK)
			{
				pnt2 = result.Value;

				return SamplerStatus.OK;
			}

			return SamplerStatus.Cancel;
		}

		protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
		{
			if (draw.Geometry != null)
			{
				// A fresh polyline is built on every redraw so the preview always reflects the
				// current pnt2.
				pline = new Polyline();
				pline.AddVertexAt(0, SupportClass.Point3dTo2d(pnt1), 0, 0, 0);
				pline.AddVertexAt(1, SupportClass.Point3dTo2d(pnt2), 0, 0, 0);

				// Orientation is Left only when pnt2 lies strictly left of pnt1; an equal X counts
				// as right.
				if (pnt1.X > pnt2.X)
				{
					cl.Orientation = OrientationSideEnum.Left;
				}
				else
				{
					cl.Orientation = OrientationSideEnum.Rigth;
				}

				var listEnts = new List<Entity>();
				cl.GetEntities(pline, out listEnts);

				foreach (var ent in listEnts)
				{
					if (ent is DBText)
					{
						var text = (DBText)ent;
						// Text entities whose string is the literal "null" are left out of the
						// preview.
						if (text.TextString != "null")
						{
							draw.Geometry.Draw(ent);
						}
					}
					else
					{
						draw.Geometry.Draw(ent);
					}
				}
			}

			return true;
		}
	}
}
