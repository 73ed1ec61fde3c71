/*
 * Shows a true/false flag in AutoCAD's Properties palette for lightweight polylines that carry a
 * DipKeyClass extended-data record, and lets the user edit it. The palette calls IsPropertyEnabled
 * to decide whether to show the property. The property appears only when the record exists and its
 * OnPlan is false. GetCurrentValueData reports the record's ConeView flag. SetCurrentValueData
 * converts the edited value to bool, writes the record back and regenerates the entity. Each entry
 * point rebuilds a managed ObjectId from the COM object's ObjectID, so no entity state is held
 * between calls.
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
	/// The Guid on the class must stay identical to the one GetGUID returns, because the palette
	/// identifies the property by that value.
	/// </summary>
	[Guid("A848E092-29FE-44EB-9D23-3909A8D8DA47")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SPDS.Property.ConeView")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	public class SPDSPropConeViewClass : IDynamicProperty2, ICategorizeProperties
	{
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("A848E092-29FE-44EB-9D23-3909A8D8DA47");
		}

		/// <summary>
		/// The explicit interface members forward to the public methods, so COM callers and .NET
		/// callers run the same code.
		/// </summary>
		void IDynamicProperty2.GetDisplayName(out string name)
		{
			this.GetDisplayName(out name);
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.Cone;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// VT_BOOL makes the palette offer a true/false choice, and SetCurrentValueData turns
			// that choice back into a bool with Convert.ToBoolean.
			varType = (ushort)VarEnum.VT_BOOL;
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
			// "AcDbPolyline" is the entity name of a lightweight polyline, so the cast to
			// AcadLWPolyline below is valid only after this check.
			if (acadEntity.EntityName != "AcDbPolyline")
			{
				return;
			}
			AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
			// ObjectID is the COM-side id, and wrapping it in an IntPtr yields the managed
			// ObjectId that XDataClass expects.
			ObjectId objectId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
			DipKeyClass dipKeyClass;
			// The property stays hidden when the record is missing or OnPlan is true.
			bEnabled = (XDataClass.XDataRead<DipKeyClass>(objectId, out dipKeyClass) && !dipKeyClass.OnPlan) ? 1 : 0;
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
			// With no active document or a non-polyline entity, pVarData is returned unchanged
			// rather than cleared.
			if (mdiActiveDocument == null)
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
				DipKeyClass dipKeyClass;
				if (XDataClass.XDataRead<DipKeyClass>(objectId, out dipKeyClass))
				{
					pVarData = dipKeyClass.ConeView;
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
			// Any exception from reading, converting or writing is swallowed here, so the palette
			// sees no error.
			try
			{
				DipKeyClass dipKeyClass;
				if (XDataClass.XDataRead<DipKeyClass>(objectId, out dipKeyClass))
				{
					dipKeyClass.ConeView = Convert.ToBoolean(varData);
					XDataClass.XDataUpdate<DipKeyClass>(objectId, dipKeyClass);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// This runs even when nothing was stored, so the entity is redrawn from whatever
				// its record now holds.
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
