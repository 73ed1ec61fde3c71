/*
 * Shows the Designation text of a DeadJointClass extended-data record as an editable string in
 * AutoCAD's Properties palette, for lightweight polylines only. IsPropertyEnabled shows it only
 * when the record exists and its ObjectType is 0. Other joint object types therefore never expose
 * this field. GetCurrentValueData returns Designation as stored. SetCurrentValueData writes the
 * edited text back and then regenerates the entity. Each call reconstructs the ObjectId from the
 * COM entity's ObjectID and holds no state between calls.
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
	[Guid("66B233A0-CA17-4ABE-8AC0-0E303B775444")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SPDS.Property.Designation")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	public class SPDSPropDesignationClass : IDynamicProperty2, ICategorizeProperties
	{
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("66B233A0-CA17-4ABE-8AC0-0E303B775444");
		}

		void IDynamicProperty2.GetDisplayName(out string name)
		{
			this.GetDisplayName(out name);
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.DeadJoint.Designation;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// VT_BSTR tells the palette to edit the value as text, and the setter stores
			// varData.ToString() accordingly.
			varType = (ushort)VarEnum.VT_BSTR;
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
			// Only lightweight polylines reach the cast below, and every other entity type leaves
			// bEnabled at 0.
			if (acadEntity.EntityName != "AcDbPolyline")
			{
				return;
			}
			AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
			ObjectId objectId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
			try
			{
				DeadJointClass deadJointClass;
				// Both conditions are required: a polyline without the record, or with ObjectType
				// 1, reports 0. Any exception during the read also falls back to 0 through the
				// catch below.
				bEnabled = (XDataClass.XDataRead<DeadJointClass>(objectId, out deadJointClass) && deadJointClass.ObjectType == 0) ? 1 : 0;
			}
			catch
			{
				bEnabled = 0;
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
				// With no active document or a non-polyline entity, pVarData is not touched.
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName != "AcDbPolyline")
			{
				return;
			}
			AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
			ObjectId objectId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
			try
			{
				DeadJointClass deadJointClass;
				if (XDataClass.XDataRead<DeadJointClass>(objectId, out deadJointClass))
				{
					// Designation is passed as stored, so a null value reaches the palette as
					// null.
					pVarData = deadJointClass.Designation;
				}
			}
			catch
			{
				pVarData = null;
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			if (pUnk == null)
			{
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName != "AcDbPolyline")
			{
				return;
			}
			AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
			ObjectId objectId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
			try
			{
				DeadJointClass deadJointClass;
				if (XDataClass.XDataRead<DeadJointClass>(objectId, out deadJointClass))
				{
					// If varData is null, ToString throws, the catch swallows it and the stored
					// Designation stays as it was.
					deadJointClass.Designation = varData.ToString();
					XDataClass.XDataUpdate<DeadJointClass>(objectId, deadJointClass);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// The entity is regenerated whether or not the update succeeded.
				Utils.RegenEntity(objectId);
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
