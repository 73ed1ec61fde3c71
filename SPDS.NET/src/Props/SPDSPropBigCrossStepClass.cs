/*
 * Exposes the BigCrossStep value of a weld joint as an editable number in the AutoCAD Properties
 * palette, through the OPM dynamic property COM interfaces. The palette passes each selected COM
 * object. For lightweight polylines, the ObjectID is converted to an ObjectId and the
 * WeldJointClass held in the entity's extended data is read via XDataClass. The row is enabled
 * only for ButtMounting joint types. Reading returns the stored step, and writing converts the
 * input to a double, updates the extended data and regenerates the entity.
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
	[ComVisible(true), ProgId("SPDS.Property.BigCrossStep"), Guid("3E11E215-8BC9-403E-A503-A79654D6D6AC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	public class SPDSPropBigCrossStepClass : IDynamicProperty2, ICategorizeProperties
	{
		// The object's Sink
		IDynamicPropertyNotify2 m_pSink;
		// *** IDynamicProperty Methods ***
		public void GetGUID(out Guid propGUID)
		{
			// Same value as the Guid attribute on the class.
			propGUID = new Guid("3E11E215-8BC9-403E-A503-A79654D6D6AC");
		}
		public void GetDisplayName(out string szName)
		{
			// The label comes from MainClass.lang each time the palette asks.
			szName = MainClass.lang.WeldJoint.BigCrossStep;
		}
		public void GetCurrentValueType(out System.UInt16 varType)
		{
			// VT_R8 makes the palette treat the value as a double, which matches what is read and
			// written below.
			varType = (ushort)VarEnum.VT_R8;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Defaults to disabled, so every return before the final check hides the row.
			bEnabled = 0;
			if (pUnk == null) return;
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (doc == null) return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadObj = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			// Entities of any class other than AcDbPolyline are left disabled.
			if (acadObj.EntityName == "AcDbPolyline")
			{
				Autodesk.AutoCAD.Interop.Common.AcadLWPolyline line = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadObj;

				// The COM ObjectID, cast to IntPtr, becomes the ObjectId used for the extended
				// data calls.
				Autodesk.AutoCAD.DatabaseServices.ObjectId myId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)line.ObjectID);

				SPDS.NET.Entities.WeldJointClass weld;
				// Enabled only when the weld data reads successfully and its JointType is
				// ButtMountingSolidVisible, ButtMountingSolidInvisible,
				// ButtMountingDiscreteVisible or ButtMountingDiscreteInvisible. A ButtFactory
				// joint, for example, stays hidden.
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
			// 0 marks the property as editable.
			bReadonly = 0;
		}
		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}
		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			// A null object yields a null value.
			if (pUnk == null)
			{
				pVarData = null;
				return;
			};
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			// pVarData is left untouched when no document is active.
			if (doc == null) return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadObj = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			if (acadObj.EntityName == "AcDbPolyline")
			{
				Autodesk.AutoCAD.Interop.Common.AcadLWPolyline line = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadObj;

				Autodesk.AutoCAD.DatabaseServices.ObjectId myId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)line.ObjectID);

				try
				{
					SPDS.NET.Entities.WeldJointClass weld;
					// A false result keeps the incoming pVarData, while an exception sets it to
					// null.
					if (XDataClass.XDataRead<SPDS.NET.Entities.WeldJointClass>(myId, out weld))
					{
						pVarData = weld.BigCrossStep;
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
						// A value such as 50 or "50" converts to 50.0. A non-numeric input throws
						// inside the try, so nothing is written.
						weld.BigCrossStep = Convert.ToDouble(varData);
						// Stores the updated WeldJointClass in the entity's extended data.
						XDataClass.XDataUpdate<SPDS.NET.Entities.WeldJointClass>(myId, weld);
					}
				}
				catch (System.Exception e)
				{
				}
				finally
				{
					// The finally block regenerates the entity whether or not the update
					// succeeded.
					Autodesk.AutoCAD.Internal.Utils.RegenEntity(myId);
				}
			}
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// All properties go to category 0.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			// The category name is the same for every propcat and lcid.
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			// Holds the palette's sink until Disconnect; the cast fails for objects that do not
			// implement IDynamicPropertyNotify2.
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void Disconnect()
		{
			m_pSink = null;
		}
		/// <summary>
		/// Explicit IDynamicProperty2 and ICategorizeProperties members delegate to the public
		/// methods above.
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
