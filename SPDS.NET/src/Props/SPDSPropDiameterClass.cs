/*
 * Exposes a numeric diameter in AutoCAD's Properties palette for two kinds of entities. For
 * lightweight polylines the value comes from a NodeMarkClass record. For circles it comes from a
 * HoleFillingClass record. Each of IsPropertyEnabled, GetCurrentValueData and SetCurrentValueData
 * branches on the COM entity name and picks the record type to match. The polyline setter only
 * rewrites the record. The circle setter also resizes the circle itself inside a locked document
 * and an open-close transaction, so the geometry and the stored value change together. Every path
 * ends its edit by regenerating the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
	/// <summary>
	/// The Guid on the class must match the one GetGUID returns, because the palette identifies the
	/// property by it.
	/// </summary>
	[Guid("EA18569F-74E1-4F4F-AF93-21038D0005AF")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SPDS.Property.Diameter")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	public class SPDSPropDiameterClass : IDynamicProperty2, ICategorizeProperties
	{
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("EA18569F-74E1-4F4F-AF93-21038D0005AF");
		}

		void IDynamicProperty2.GetDisplayName(out string name)
		{
			this.GetDisplayName(out name);
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.Diameter;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// VT_R8 makes the palette edit the value as a double, which both setter branches
			// convert back to double.
			varType = (ushort)VarEnum.VT_R8;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			bEnabled = 0;
			if (pUnk == null)
			{
				return;
			}
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			if (mdiActiveDocument == null)
			{
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			// A polyline is enabled only with NodeMark data, and it returns immediately so the
			// circle branch is never consulted for it.
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
				ObjectId polylineId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
				EntityTypeEnum[] entityTypes = new EntityTypeEnum[]
				{
					EntityTypeEnum.NodeMark
				};
				bEnabled = (XDataClass.IsEntHasAnyXData(polylineId, entityTypes) ? 1 : 0);
				return;
			}
			// A circle is enabled only with HoleFilling data. Any other entity type falls through
			// with bEnabled still 0.
			if (acadEntity.EntityName == "AcDbCircle")
			{
				AcadCircle acadCircle = (AcadCircle)acadEntity;
				ObjectId circleId = new ObjectId((IntPtr)acadCircle.ObjectID);
				EntityTypeEnum[] entityTypes2 = new EntityTypeEnum[]
				{
					EntityTypeEnum.HoleFilling
				};
				bEnabled = (XDataClass.IsEntHasAnyXData(circleId, entityTypes2) ? 1 : 0);
			}
		}

		void IDynamicProperty2.GetDescription(out string description)
		{
			this.GetDescription(out description);
		}

		public void GetDescription(out string szName)
		{
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;
		}

		void IDynamicProperty2.GetCurrentValueName(out string name)
		{
			this.GetCurrentValueName(out name);
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			propcat = 0;
		}

		void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			this.GetCategoryName(propcat, lcid, out categoryName);
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			this.m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
		{
			this.GetCurrentValueData(pUnk, ref varData);
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			if (pUnk == null)
			{
				pVarData = null;
				return;
			}
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
			if (mdiActiveDocument == null)
			{
				// With no active document, pVarData is returned unchanged. An entity that is
				// neither a polyline nor a circle also leaves it unchanged.
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
				ObjectId polylineId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
				try
				{
					NodeMarkClass nodeMarkClass;
					if (XDataClass.XDataRead<NodeMarkClass>(polylineId, out nodeMarkClass))
					{
						// When no NodeMark record exists, pVarData keeps its incoming value.
						pVarData = nodeMarkClass.Diameter;
					}
				}
				catch
				{
					pVarData = null;
				}
				return;
			}
			if (acadEntity.EntityName == "AcDbCircle")
			{
				AcadCircle acadCircle = (AcadCircle)acadEntity;
				ObjectId circleId = new ObjectId((IntPtr)acadCircle.ObjectID);
				try
				{
					HoleFillingClass holeFillingClass;
					if (XDataClass.XDataRead<HoleFillingClass>(circleId, out holeFillingClass))
					{
						pVarData = holeFillingClass.Diameter;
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
			{
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
				ObjectId polylineId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
				try
				{
					NodeMarkClass nodeMarkClass;
					if (XDataClass.XDataRead<NodeMarkClass>(polylineId, out nodeMarkClass))
					{
						nodeMarkClass.Diameter = Convert.ToDouble(varData);
						XDataClass.XDataUpdate<NodeMarkClass>(polylineId, nodeMarkClass);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					Utils.RegenEntity(polylineId);
				}
				return;
			}
			if (acadEntity.EntityName == "AcDbCircle")
			{
				AcadCircle acadCircle = (AcadCircle)acadEntity;
				ObjectId circleId = new ObjectId((IntPtr)acadCircle.ObjectID);
				try
				{
					HoleFillingClass holeFillingClass;
					if (XDataClass.XDataRead<HoleFillingClass>(circleId, out holeFillingClass))
					{
						// This cast only unboxes a boxed double. A boxed int 12 raises
						// InvalidCastException, which the catch swallows, leaving both record and
						// circle unchanged.
						holeFillingClass.Diameter = (double)varData;
						Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
						// Writing to the database from the palette, outside a command, requires
						// the document lock taken here.
						using (mdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
						{
							using (OpenCloseTransaction openCloseTransaction = mdiActiveDocument.Database.TransactionManager.StartOpenCloseTransaction())
							{
								// The false/true arguments skip erased objects but still open the
								// circle when its layer is locked, so the edit applies regardless
								// of layer lock.
								Circle circle = (Circle)openCloseTransaction.GetObject(circleId, OpenMode.ForWrite, false, true);
								// The circle's geometry follows the stored value, so entering 10
								// produces a circle of radius 5.
								circle.Diameter = holeFillingClass.Diameter;
								// The record is written through the circle opened in this
								// transaction rather than by id, so it commits together with the
								// new diameter.
								XDataClass.XDataUpdate<HoleFillingClass>(circle, holeFillingClass);
								// Without Commit, disposing the transaction would discard both the
								// diameter change and the record update.
								openCloseTransaction.Commit();
							}
						}
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					// The circle is regenerated even if the cast, lock or transaction failed.
					Utils.RegenEntity(circleId);
				}
			}
		}

		public void Disconnect()
		{
			this.m_pSink = null;
		}

		/// <summary>
		/// This holds the notification sink from Connect until Disconnect clears it.
		/// </summary>
		private IDynamicPropertyNotify2 m_pSink;
	}
}
