/*
 * Exposes the side of an axis marker as a two-choice drop-down property in AutoCAD's Properties
 * palette, registered as a COM object under a fixed GUID. IsPropertyEnabled turns the property on
 * only for lightweight polylines whose XData marks an axis line or an axis arc. As a side effect
 * it also fills the localized labels that GetNumPropertyValues and GetPropValueName serve.
 * GetCurrentValueData reads Marker0Side from the entity's XData as index 0 or 1.
 * SetCurrentValueData maps the chosen index back, writes the XData and regenerates the entity.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

namespace SPDS.NET.Props
{
	[
		ProgId("SPDS.Property.OrientationSide"),
		ClassInterface(ClassInterfaceType.None),
			ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2)),
			Guid("BFBB39D8-FB6D-4FD8-8F14-C131FAE08E6F")
	]
	[ComVisible(true)]
	public class SPDSPropOrientationSideClass : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2, Autodesk.AutoCAD.Windows.OPM.IDynamicEnumProperty, Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
	{
		/// <summary>
		/// Localized drop-down labels, index 0 for left and 1 for right; null until
		/// IsPropertyEnabled first runs, then refilled on each of its calls.
		/// </summary>
		private string[] items; 
		#region Implementation of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		public void GetGUID(out Guid propGUID)
		{
			// Same value as the class's Guid attribute, identifying this property to the palette.
			propGUID = new Guid("BFBB39D8-FB6D-4FD8-8F14-C131FAE08E6F");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Axis.Marker0Side;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// Paired with the IDynamicEnumProperty members below, which supply the choices by
			// index.
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Starts at 0 (not applicable), so every early return below leaves the property off
			// for that object.
			bEnabled = 0;
			if (pUnk == null)
				return;
			Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (acDoc == null)
				return;


			AcadEntity Entity = (AcadEntity)pUnk;
			// Only AcDbPolyline entities go on; the cast to AcadLWPolyline below relies on this
			// check.
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			// Rebuilds a managed ObjectId from the COM ObjectID so the managed XDataClass helpers
			// can find the entity.
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

            // Labels are filled here on every check, so the choice list stays empty until this
            // method has run once.
            if (items == null)
                items = new string[2];
            items[0] = MainClass.lang.Props.Left2;
            items[1] = MainClass.lang.Props.Right2;

            // Enabled when the XData marks either an axis line or an axis arc, the two record
            // types the get and set methods handle.
            EntityTypeEnum[] types = new EntityTypeEnum[] { EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };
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

		#region Implementation of Autodesk.AutoCAD.Windows.OPM.IDynamicEnumProperty

		public void GetNumPropertyValues(out int numValues)
		{
			// Before IsPropertyEnabled has created items there are no choices and 0 is reported;
			// afterwards the count is 2.
			if (items != null)
			{
				numValues = items.Length;
				return;
			}

			numValues = 0;
		} // GetNumPropertyValues

		public void GetPropValueData(int i, ref object valueData)
		{
			// The value of choice i is its index, so 0 stands for left and 1 for right, matching
			// GetCurrentValueData and SetCurrentValueData.
			valueData = i;
		}

		public void GetPropValueName(int i, out string valueName)
		{
			// Expects i in 0..1 and items already filled by IsPropertyEnabled.
			valueName = items[i];
		}

		#endregion	//	Of Autodesk.AutoCAD.Windows.OPM.IDynamicEnumProperty

		#region Implementation of Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			propcat = 0;    //0 'General
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			// Every property id maps to category 0 above, and any category id and locale get the
			// application's localized title, so the property sits under that heading.
			categoryName = MainClass.lang.Props.App;
		}

		#endregion

		#region Implementation of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		/// <summary>
		/// No sink is kept, so this property sends no change notifications.
		/// </summary>
		public void Connect(object pSink)
		{
		}	//	Connect

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			// With no active document pVarData is left as passed in.
			if (acDoc == null)
				return;

			AcadEntity Entity = (AcadEntity)pUnk;
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

			try
			{
				SPDS.NET.Entities.AxisLineClass axis;
				// The axis-line record is tried first; when it matches, the arc record is never
				// read. A stored side of Left yields 0, any other side yields 1.
				if (XDataClass.XDataRead(plineID, out axis))
				{
					pVarData = (axis.Marker0Side == OrientationSideEnum.Left ? 0 : 1);
					return;
				}
				SPDS.NET.Entities.AxisArcClass arc;
				if (XDataClass.XDataRead(plineID, out arc))
				{
					pVarData = (arc.Marker0Side == OrientationSideEnum.Left ? 0 : 1);
				}
			}
			catch
			{
				// Any read failure reports a null value instead of raising an error into the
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
				SPDS.NET.Entities.AxisLineClass axis;
				if (XDataClass.XDataRead(plineID, out axis))
				{
					// Index 0 maps to Left and any other number to Rigth, so picking the second
					// list item (1) stores Rigth.
					axis.Marker0Side = (Convert.ToInt32(varData) == 0) ? OrientationSideEnum.Left : OrientationSideEnum.Rigth;
					XDataClass.XDataUpdate(plineID, axis);
					return;
				}
				SPDS.NET.Entities.AxisArcClass arc;
				if (XDataClass.XDataRead(plineID, out arc))
				{
					arc.Marker0Side = (Convert.ToInt32(varData) == 0) ? OrientationSideEnum.Left : OrientationSideEnum.Rigth;
					XDataClass.XDataUpdate(plineID, arc);
				}
				return;
			}
			catch (Exception)
			{
				return;
			}
			finally
			{
				// Runs after every return and after a swallowed exception, so the polyline is
				// redrawn whenever a value is set, even if no axis record matched.
				Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineID);
			}

		}	//	SetCurrentValueData

		public void Disconnect()
		{
		}	//	Disconnect

		#endregion
	}
}
