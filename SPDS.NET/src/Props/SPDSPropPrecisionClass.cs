/*
 * Exposes the number precision of area marks, dip keys, level marks and plan level marks as an
 * editable numeric property in AutoCAD's Properties palette. IsPropertyEnabled turns it on only
 * for lightweight polylines whose XData names one of those four types. GetCurrentValueData and
 * SetCurrentValueData try the four XData record types in a fixed order, and the first one that
 * reads wins. Setting writes that record back and regenerates the polyline. The sink received by
 * Connect is held until Disconnect clears it.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

namespace SPDS.NET.Props
{
	[
		ProgId("SPDS.Property.Precision"),
		ClassInterface(ClassInterfaceType.None),
			ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2)),
			Guid("D5B32AD7-0FB0-4090-9554-74189E463274")
	]
	[ComVisible(true)]
	public class SPDSPropPrecisionClass : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2, Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
	{
		/// <summary>
		/// Notification sink handed in by Connect and released by Disconnect; null outside that
		/// span.
		/// </summary>
		private IDynamicPropertyNotify2 m_pSink = null;
		#region Implementation of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("D5B32AD7-0FB0-4090-9554-74189E463274");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.Precision;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// Declared to the palette as a double (VT_R8), while the stored Precision is an
			// integer converted in SetCurrentValueData.
			varType = (ushort)VarEnum.VT_R8;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Stays 0 (not applicable) for null input, no active document, non-polyline entities
			// or polylines without a matching XData type.
			bEnabled = 0;
			if (pUnk == null)
				return;
			Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (acDoc == null)
				return;


			AcadEntity Entity = (AcadEntity)pUnk;
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			// Managed ObjectId rebuilt from the COM ObjectID for the XDataClass helpers.
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

            // The same four types that the get and set methods probe, so enabling and reading
            // agree on which polylines carry a precision.
            EntityTypeEnum[] types = new EntityTypeEnum[] { 
                EntityTypeEnum.AreaMark, EntityTypeEnum.DipKey, EntityTypeEnum.LevelMark, EntityTypeEnum.LevelPlanMark
            };

			bEnabled = XDataClass.IsEntHasAnyXData(plineID, types) ? 1 : 0;

		}	//	IsPropertyEnabled

		public void GetDescription(out string szName)
		{
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;  //False 1-True
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		#endregion	//	Of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		#region Implementation of Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			propcat = 0;    //0 'General
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		#endregion

		#region Implementation of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		public void Connect(object pSink)
		{
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}	//	Connect

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			if (pUnk == null)
			{
				// A null object reports no value.
				pVarData = null;
				return;
			}
			Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			// Without an active document pVarData keeps whatever the caller passed.
			if (acDoc == null)
				return;

			AcadEntity Entity = (AcadEntity)pUnk;
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

			try
			{
				// Records are probed as area mark, then dip key, then level mark, then plan level
				// mark; the first successful read supplies the value and ends the search.
				SPDS.NET.Entities.AreaMarkerClass marker;
				if (XDataClass.XDataRead(plineID, out marker))
				{
					pVarData = marker.Precision;
					return;
				}
				SPDS.NET.Entities.DipKeyClass list;
				if (XDataClass.XDataRead(plineID, out list))
				{
					pVarData = list.Precision;
					return;
				}
				SPDS.NET.Entities.LevelMarkClass level;
				if (XDataClass.XDataRead(plineID, out level))
				{
					pVarData = level.Precision;
					return;
				}
				SPDS.NET.Entities.LevelPlanMarkerClass levelPlan;
				if (XDataClass.XDataRead(plineID, out levelPlan))
				{
					pVarData = levelPlan.Precision;
				}
			}
			catch
			{
				// Any exception while reading yields a null value rather than an error in the
				// palette.
				pVarData = null;
			}
		}	//	GetCurrentValueData

		public void SetCurrentValueData(object pUnk, object varData)
		{
			if (pUnk == null)
				return;

			AcadEntity Entity = (AcadEntity)pUnk;
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

			try
			{
				SPDS.NET.Entities.AreaMarkerClass marker;
				if (XDataClass.XDataRead(plineID, out marker))
				{
					// Convert.ToInt32 rounds a double to the nearest integer, with halves going to
					// the even neighbour, so 3.7 becomes 4 and 2.5 becomes 2. A value that cannot
					// be converted throws and is caught below.
					marker.Precision = Convert.ToInt32(varData);
					XDataClass.XDataUpdate(plineID, marker);
					return;
				}
				SPDS.NET.Entities.DipKeyClass list;
				if (XDataClass.XDataRead(plineID, out list))
				{
					list.Precision = Convert.ToInt32(varData);
					XDataClass.XDataUpdate(plineID, list);
					return;
				}
				SPDS.NET.Entities.LevelMarkClass level;
				if (XDataClass.XDataRead(plineID, out level))
				{
					level.Precision = Convert.ToInt32(varData);
					XDataClass.XDataUpdate(plineID, level);
					return;
				}
				SPDS.NET.Entities.LevelPlanMarkerClass levelPlan;
				if (XDataClass.XDataRead(plineID, out levelPlan))
				{
					// The last candidate; if none of the four records reads, nothing is written
					// but the entity is still regenerated.
					levelPlan.Precision = Convert.ToInt32(varData);
					XDataClass.XDataUpdate(plineID, levelPlan);
				}
				return;
			}
			catch (Exception)
			{
				// Errors are swallowed, so a failed edit leaves the palette without any error
				// report.
				return;
			}
			finally
			{
				// Runs on every exit, including the early returns and the swallowed exception,
				// redrawing the polyline so a new precision becomes visible.
				Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineID);
			}

		}	//	SetCurrentValueData

		public void Disconnect()
		{
			m_pSink = null;
		}	//	Disconnect

		#endregion
	}
}
