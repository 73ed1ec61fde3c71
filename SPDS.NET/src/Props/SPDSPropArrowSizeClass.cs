/*
 * Shows an editable arrow size in the AutoCAD Properties palette for lightweight polylines that
 * carry the add-in's extended data of one of six annotation kinds. The palette calls
 * IsPropertyEnabled to decide whether to show the row, then reads through GetCurrentValueData and
 * writes through SetCurrentValueData. Both try the same six kinds in the same order, starting with
 * the chain leader, and act only on the first kind whose data reads successfully. A level mark
 * exposes its arrow height here instead of an arrow size. A write updates the stored extended data
 * and then regenerates the entity.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Entities;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
	/// <summary>
	/// This GUID must equal the one GetGUID returns, since both identify this one property.
	/// </summary>
	[Guid("CD588BB1-B0E1-4004-BF28-4D43275EA81C")]
	[ProgId("SPDS.Property.ArrowSize")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]	
	public class SPDSPropArrowSizeClass : IDynamicProperty2, ICategorizeProperties
	{
		#region Private Data
		/// <summary>
		/// Notification sink kept from Connect until Disconnect sets it back to null.
		/// </summary>
		IDynamicPropertyNotify2 m_pSink;
		#endregion

		#region IDynamicProperty2 Members

		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("CD588BB1-B0E1-4004-BF28-4D43275EA81C");
		}

		public void GetDisplayName(out string szName)
		{
            szName = MainClass.lang.Props.ArrowSize;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// VT_R8 declares the value a double, which is the boxed type SetCurrentValueData
			// unboxes.
			varType = (ushort)VarEnum.VT_R8;
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		/// <summary>
		/// Gives 1 only when an entity is passed, a document is active, the entity is a lightweight
		/// polyline and it holds extended data of at least one listed kind; every other case leaves
		/// 0.
		/// </summary>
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
				// ObjectID is the COM-side numeric id, and wrapping it gives the ObjectId the
				// extended-data helpers take.
				ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);

                // These kinds must match the ones probed in GetCurrentValueData and
                // SetCurrentValueData, or the row could show for an entity whose value is never
                // read.
                EntityTypeEnum[] entTypes = new EntityTypeEnum[] {
                                                    EntityTypeEnum.ChainLeader,
                                                    EntityTypeEnum.CrestedLeader,
                                                    EntityTypeEnum.LevelMark,
                                                    EntityTypeEnum.MultiTextLeader,
                                                    EntityTypeEnum.PositionalLeader,
                                                    EntityTypeEnum.DeadJoint
                                                  };

                bEnabled = XDataClass.IsEntHasAnyXData(objId, entTypes) ? 1 : 0;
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

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// Every dispid maps to category 0, and GetCategoryName returns the add-in's category
			// name for any id.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		#endregion

		#region IDynamicProperty2.Connect Members

		public void Connect(object pSink)
		{
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		#endregion

		#region IDynamicProperty2.GetCurrentValueData Members

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			// With no entity the value is cleared, but with no active document it is left as the
			// caller passed it.
			if(pUnk == null)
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
                    // If a polyline carries data for several kinds, the first successful read wins
                    // and the later kinds are not tried.
                    ChainLeaderClass chainLeader;
                    if (XDataClass.XDataRead(objId, out chainLeader))
                    {
                        pVarData = chainLeader.ArrowSize;
                        return;
                    }

                    CrestedLeaderClass crestedLeader;
                    if (XDataClass.XDataRead(objId, out crestedLeader))
                    {
                        pVarData = crestedLeader.ArrowSize;
                        return;
                    }

                    LevelMarkClass levelMark;
                    if (XDataClass.XDataRead(objId, out levelMark))
                    {
                        pVarData = levelMark.ArrowHeight;
                        return;
                    }

                    MultiTextLeaderClass multiTextLeader;
                    if (XDataClass.XDataRead(objId, out multiTextLeader))
                    {
                        pVarData = multiTextLeader.ArrowSize;
                        return;

                    }
                    PositionalLeaderClass positionalLeader;
                    if (XDataClass.XDataRead(objId, out positionalLeader))
                    {
                        pVarData = positionalLeader.ArrowSize;
                        return;
                    }

                    DeadJointClass deadJoint;
                    if (XDataClass.XDataRead(objId, out deadJoint))
                    {
                        pVarData = deadJoint.ArrowSize;
                        return;
                    }
                }
                catch
                {
                    // Any failure while reading empties the value instead of letting the exception
                    // reach the palette.
                    pVarData = null;
                }

            }
		}
		#endregion
		#region IDynamicProperty2.SetCurrentValueData Members

		/// <summary>
		/// Writes to the first kind that reads, in the same order as GetCurrentValueData. The
		/// (double) cast unboxes, so a value that is not a boxed double throws before anything is
		/// written, and that exception is swallowed like any other here.
		/// </summary>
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
					ChainLeaderClass chainLeader;
					if (XDataClass.XDataRead(objId, out chainLeader))
					{
						chainLeader.ArrowSize = (double)varData;
						XDataClass.XDataUpdate(objId, chainLeader);
						return;
					}

					CrestedLeaderClass crestedLeader;
					if (XDataClass.XDataRead(objId, out crestedLeader))
					{
						crestedLeader.ArrowSize = (double)varData;
						XDataClass.XDataUpdate(objId, crestedLeader);
						return;
					}

					LevelMarkClass levelMark;
					if (XDataClass.XDataRead(objId, out levelMark))
					{
						levelMark.ArrowHeight = (double)varData;
						XDataClass.XDataUpdate(objId, levelMark);
						return;
					}

					MultiTextLeaderClass multiTextLeader;
					if (XDataClass.XDataRead(objId, out multiTextLeader))
					{
						multiTextLeader.ArrowSize = (double)varData;
						XDataClass.XDataUpdate(objId, multiTextLeader);
						return;
					}

					PositionalLeaderClass positionalLeader;
					if (XDataClass.XDataRead(objId, out positionalLeader))
					{
						positionalLeader.ArrowSize = (double)varData;
						XDataClass.XDataUpdate(objId, positionalLeader);
						return;
					}

					DeadJointClass deadJoint;
					if (XDataClass.XDataRead(objId, out deadJoint))
					{
						deadJoint.ArrowSize = (double)varData;
						XDataClass.XDataUpdate(objId, deadJoint);
						return;
					}
				}
				catch (System.Exception)
				{
				}
				finally
				{
					// Runs after a write, after a failure and when no kind matched, so the entity
					// is always redrawn from the data it now holds.
					Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId);
				}
			}
		}

		#endregion

		#region IDynamicProperty2.Disconnect Members

		public void Disconnect()
		{
			m_pSink = null;
		}

		#endregion
	}
}
