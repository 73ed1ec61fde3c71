/*
 * Exposes the BigCrossHeight value of a weld joint as an editable number in the AutoCAD Properties
 * palette, using the OPM dynamic property COM interfaces. For each selected entity the palette
 * passes a COM object. When that object is a lightweight polyline, its ObjectID is turned into an
 * ObjectId and the WeldJointClass stored in its extended data is read through XDataClass.
 * IsPropertyEnabled shows the row only for the four ButtMounting joint types. GetCurrentValueData
 * returns the stored height, and SetCurrentValueData writes a new value back and then regenerates
 * the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.OPM;
using System;
using System.Runtime.InteropServices;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Application;
namespace SPDS.NET.Props
{
	// PROGID for COM
	[ComVisible(true), ProgId("SPDS.Property.BigCrossHalfHeight"), Guid("3DB625D6-44DC-45E7-9372-2F8A3D77664D")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	public class SPDSPropBigCrossHalfHeightClass : IDynamicProperty2, ICategorizeProperties
	{
		// The object's Sink
		IDynamicPropertyNotify2 m_pSink;
		// *** IDynamicProperty Methods ***
		public void GetGUID(out Guid propGUID)
		{
			// Matches the Guid attribute on the class declaration.
			propGUID = new Guid("3DB625D6-44DC-45E7-9372-2F8A3D77664D");
		}
		public void GetDisplayName(out string szName)
		{
			// The caption is read from MainClass.lang on every call instead of being stored.
			szName = MainClass.lang.WeldJoint.BigCrossHeight;
		}
		public void GetCurrentValueType(out System.UInt16 varType)
		{
			varType = (ushort) VarEnum.VT_R8;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Starts disabled, so each early return below leaves the row hidden: no object, no
			// active drawing, a non-polyline entity, or unreadable weld data.
			bEnabled = 0;
			if (pUnk == null) return;
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (doc == null) return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadObj = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			// Only entities whose class name is AcDbPolyline are checked; any other entity keeps
			// bEnabled at 0.
			if (acadObj.EntityName == "AcDbPolyline")
			{
				Autodesk.AutoCAD.Interop.Common.AcadLWPolyline line = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadObj;

				// Wraps the COM object's ObjectID as an IntPtr to get the managed ObjectId that
				// XDataClass works with.
				Autodesk.AutoCAD.DatabaseServices.ObjectId myId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)line.ObjectID);

				SPDS.NET.Entities.WeldJointClass weld;
				// Both checks must pass: the extended data must decode as WeldJointClass, and
				// JointType must be one of the four ButtMounting variants (solid or discrete,
				// visible or invisible).
				if (XDataClass.XDataRead<SPDS.NET.Entities.WeldJointClass>(myId, out weld) &&
					(weld.JointType == WeldTypeEnum.ButtMountingSolidVisible || 
					weld.JointType == WeldTypeEnum.ButtMountingSolidInvisible || 
					weld.JointType == WeldTypeEnum.ButtMountingDiscreteVisible || 
					weld.JointType == WeldTypeEnum.ButtMountingDiscreteInvisible)) bEnabled = 1;
				else bEnabled = 0;
			}

		}
		public void GetDescription(out string szName)
		{
			szName = "";
		}
		public void IsPropertyReadOnly(out int bReadonly)
		{
			// 0 lets the user edit the value in the palette.
			bReadonly = 0;
		}
		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}
		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			// With no object, null is returned as the value.
			if (pUnk == null)
			{
				pVarData = null;
				return;
			};
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			// With no active document, pVarData is left as the caller passed it.
			if (doc == null) return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadObj = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			if (acadObj.EntityName == "AcDbPolyline")
			{
				Autodesk.AutoCAD.Interop.Common.AcadLWPolyline line = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadObj;

				Autodesk.AutoCAD.DatabaseServices.ObjectId myId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)line.ObjectID);

				try
				{
					SPDS.NET.Entities.WeldJointClass weld;
					// If the read reports failure, pVarData is left unchanged; if it throws, the
					// catch below sets it to null.
					if (XDataClass.XDataRead<SPDS.NET.Entities.WeldJointClass>(myId, out weld))
					{
						pVarData = weld.BigCrossHeight;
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
			if (pUnk == null) return;
			Autodesk.AutoCAD.Interop.Common.AcadEntity acadObj = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			if (acadObj.EntityName == "AcDbPolyline")
			{
				Autodesk.AutoCAD.Interop.Common.AcadLWPolyline line = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadObj;

				Autodesk.AutoCAD.DatabaseServices.ObjectId myId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)line.ObjectID);

				try
				{
					SPDS.NET.Entities.WeldJointClass weld;
					if (XDataClass.XDataRead<SPDS.NET.Entities.WeldJointClass>(myId, out weld))
					{
						weld.BigCrossHeight = Convert.ToDouble(varData);
						// Writes the changed object back to the extended data of the same entity.
						XDataClass.XDataUpdate<SPDS.NET.Entities.WeldJointClass>(myId, weld);
					}
				}
				catch (System.Exception)
				{
				}
				finally
				{
					// Runs in finally, so the entity is regenerated even after a failed read,
					// conversion or update.
					Autodesk.AutoCAD.Internal.Utils.RegenEntity(myId);
				}
			}
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// Every dispid is placed in category 0.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			// Returns the same category name for any category id and locale.
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			// Keeps the palette's notification sink; the cast throws if the object does not
			// implement IDynamicPropertyNotify2.
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void Disconnect()
		{
			m_pSink = null;
		}
		/// <summary>
		/// The explicit interface members forward to the public methods, so COM calls and direct
		/// calls behave the same.
		/// </summary>
		void IDynamicProperty2.GetDisplayName(out string name)
		{
			GetDisplayName(out name);
		}

		void IDynamicProperty2.GetDescription(out string description)
		{
			GetDescription(out description);
		}

		void IDynamicProperty2.GetCurrentValueName(out string name)
		{
			GetCurrentValueName(out name);
		}

		void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
		{
			GetCurrentValueData(pUnk, ref varData);
		}

		void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			GetCategoryName(propcat, lcid, out categoryName);
		}
	}
}
