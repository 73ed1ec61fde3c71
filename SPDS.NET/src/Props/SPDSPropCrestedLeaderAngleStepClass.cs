/*
 * Adds a pick list for the angle step of a crested leader to the AutoCAD Properties palette, shown
 * only for lightweight polylines that carry crested-leader extended data. Reading reports the
 * stored step as an int that indexes the list of step names. Choosing any step except Arbitrary
 * first snaps the stored leader angle to a multiple of that step and rebuilds the first three
 * polyline vertices from the new angle, under a document lock and inside a transaction; only then
 * is the step stored. Choosing Arbitrary only stores the step. The entity is regenerated after
 * every write attempt.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
	[Guid("6CD8447E-487D-4117-8653-4B85DF5DF7AE")]
	[ProgId("SPDS.Property.CrestedLeaderAngleStep")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]	
	public class SPDSPropCrestedLeaderAngleStepClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
	{
		/// <summary>
		/// Step names indexed by the integer of the step enum; index holds the last step read.
		/// </summary>
		string[] items;
		int index;

		public void GetGUID(out System.Guid propGUID)
		{
			propGUID = new System.Guid("6CD8447E-487D-4117-8653-4B85DF5DF7AE");
		}

		public void GetDisplayName(out string szName)
		{
            szName = MainClass.lang.CrestedLeader.LineAngleStep;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			 bEnabled = 0;
			if (pUnk == null)
				return;

			Document doc = AcAp.DocumentManager.MdiActiveDocument;
			
			if (doc == null) 
				return;
			
			AcadEntity ent = (AcadEntity)pUnk;
			if (ent.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline pline = (AcadLWPolyline)ent;
				ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);

                // The array is allocated once but its names are rewritten on every call that
                // reaches here. Because the palette value is the list index, this order must
                // follow the enum's integer values.
                if (items == null)
                    items = new string[5];
                items[0] = SupportClass.AngleStepToString(AngleStepEnum.Arbitrary);
                items[1] = SupportClass.AngleStepToString(AngleStepEnum.Angle_15);
                items[2] = SupportClass.AngleStepToString(AngleStepEnum.Angle_30);
                items[3] = SupportClass.AngleStepToString(AngleStepEnum.Angle_45);
                items[4] = SupportClass.AngleStepToString(AngleStepEnum.Angle_90);

                bEnabled = XDataClass.IsEntHasAnyXData(objId, new EntityTypeEnum[] { EntityTypeEnum.CrestedLeader }) ? 1 : 0;
			}
		}

		public void GetDescription(out string szName)
		{
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		public void GetNumPropertyValues(out int numValues)
		{
			numValues = (items != null ? items.Length  : 0);
		}

		public void GetPropValueData(int i, ref object valueData)
		{
			valueData = i;
		}

		public void GetPropValueName(int i, out string valueName)
		{
			valueName = items[i];
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		/// <summary>
		/// No sink is kept, so Connect and Disconnect do nothing.
		/// </summary>
		public void Connect(object pSink)
		{
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			if (pUnk == null)
			{
				pVarData = null;
				return;
			}

			Document doc = AcAp.DocumentManager.MdiActiveDocument;

			if (doc == null)
				return;

			AcadEntity ent = (AcadEntity)pUnk;
			if (ent.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline pline = (AcadLWPolyline)ent;
				ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);

				try
				{
					CrestedLeaderClass cld;
                    if (XDataClass.XDataRead(objId, out cld))
                    {
                        index = (int)cld.AngleStep;
                        pVarData = (int)cld.AngleStep;
                    }
				}
				catch
				{
					pVarData = null;
				}
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			if (pUnk == null)
				return;
			
			AcadEntity ent = (AcadEntity)pUnk;
			if (ent.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline pline = (AcadLWPolyline)ent;
				ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);

				try
				{
					CrestedLeaderClass xdata;
					if (XDataClass.XDataRead(objId, out xdata))
					{
                        // Unboxes the index chosen in the list; a value of another type throws
                        // before anything changes and is swallowed below.
                        AngleStepEnum step = (AngleStepEnum)(int)varData;

                        if (step != AngleStepEnum.Arbitrary)
                        {
                            // A step outside the four cases leaves this at 0, and the integer
                            // division below then throws, which the catch swallows so nothing is
                            // written.
                            int angleDelta = 0;
                            switch (step)
                            {
                                case AngleStepEnum.Angle_15:  angleDelta = 15; break;
                                case AngleStepEnum.Angle_30:  angleDelta = 30; break;
                                case AngleStepEnum.Angle_45:  angleDelta = 45; break;
                                case AngleStepEnum.Angle_90:  angleDelta = 90; break;
                            }

                            // For a non-negative angle, truncating to whole degrees finds the
                            // multiple below, then the nearer of it and the next multiple is
                            // taken, with a tie going to the lower one. Example with a 15-degree
                            // step and 0.7 rad: 40.1 degrees, 40 / 15 = 2, so left is 30 and right
                            // is 45; 45 is 4.9 away against 10.1, so the angle becomes 45 degrees,
                            // about 0.785 rad.
                            double ang = (xdata.LeaderAngle * 180) / Math.PI;
                            int left, right;
                            left = ((int)ang / angleDelta) * angleDelta;
                            right = left + angleDelta;
                            int r = (Math.Abs(right - ang) < Math.Abs(left - ang) ? right : left);
                            // A snapped result of 0 is replaced by the step itself; for example 5
                            // degrees with a 30-degree step snaps to 0 and becomes 30.
                            if (Math.Abs(r) < double.Epsilon) r = angleDelta;
                            
                            xdata.LeaderAngle = (r * Math.PI) / 180;

                            Document doc = AcAp.DocumentManager.MdiActiveDocument;
                
                            // The lock covers the whole transaction, so the polyline is opened for
                            // write and committed while the document is locked.
                            using (doc.LockDocument())
                            {
                                using (Transaction t = doc.Database.TransactionManager.StartOpenCloseTransaction())
                                {
                                    CrestedLeaderBuilder builder = new CrestedLeaderBuilder(xdata, DatabaseHelper.GetConversionFactor());
                                    // The last argument opens the polyline even when its layer is
                                    // locked.
                                    Polyline pl = (Polyline)t.GetObject(objId, OpenMode.ForWrite, false, true);

                                    List<Point2d> points = builder.GetArrowPoints(pl);
                                    // The leader is rebuilt from vertex 1 and the new angle. Only
                                    // the outermost generated line is used, first for Right
                                    // orientation and last otherwise, and it supplies the three
                                    // vertices written back.
                                    List<Polyline> lines = builder.BuildCrestedLeader(pl.GetPoint2dAt(1), points, xdata.LeaderAngle, xdata.Orientation);
                                    Polyline target = (xdata.Orientation == OrientationSideEnum.Rigth) ? lines[0] : lines[lines.Count - 1];

                                    pl.SetPointAt(0, target.GetPoint2dAt(0));
                                    pl.SetPointAt(1, target.GetPoint2dAt(1));
                                    pl.SetPointAt(2, target.GetPoint2dAt(2));

                                    // The rebuilt lines serve only as a source of coordinates
                                    // here, so each is disposed once its three points are copied.
                                    lines.ForEach(i => i.Dispose());
                                    t.Commit();
                                }
                            }

                        }

                        // Stored for every step, Arbitrary included, and only after the geometry
                        // transaction has committed.
                        xdata.AngleStep = step;
                        XDataClass.XDataUpdate(objId, xdata);
                    }
				}
				catch (System.Exception)
				{
				}
				finally
				{
					// Runs even when reading, snapping or rebuilding failed, so the entity is
					// redrawn from whatever state it reached.
					Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId);
				}
			}
		}

		public void Disconnect()
		{
		}
	}
}
