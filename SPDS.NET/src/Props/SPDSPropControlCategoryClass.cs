/*
 * Shows the Category text of a DeadJointClass extended-data record on lightweight polylines as an
 * editable string in AutoCAD's Properties palette. IsPropertyEnabled shows the property only for
 * polylines that carry DeadJoint extended data. GetCurrentValueData returns Category, substituting
 * an empty string for null. SetCurrentValueData stores the edited text and regenerates the entity.
 * Every call derives the ObjectId afresh from the COM object, so no entity state is held between
 * calls.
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
	[Guid("264F2631-2EB5-4683-90FC-C439CF66CDE7")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SPDS.Property.ControlCategory")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	public class SPDSPropControlCategoryClass : IDynamicProperty2, ICategorizeProperties
	{
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("264F2631-2EB5-4683-90FC-C439CF66CDE7");
		}

		void IDynamicProperty2.GetDisplayName(out string name)
		{
			this.GetDisplayName(out name);
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.DeadJoint.Category;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// VT_BSTR makes the palette treat the value as text, which is why the read path never
			// hands back a null Category when a record exists.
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
			if (acadEntity.EntityName != "AcDbPolyline")
			{
				return;
			}
			AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
			ObjectId objectId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
			// IsEntHasAnyXData takes a list of types. It is given only DeadJoint here, so a
			// polyline with other extended data still leaves the property hidden.
			EntityTypeEnum[] entityTypes = new EntityTypeEnum[]
			{
				EntityTypeEnum.DeadJoint
			};
			bEnabled = (XDataClass.IsEntHasAnyXData(objectId, entityTypes) ? 1 : 0);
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

		/// <summary>
		/// Every dispid maps to category 0, and GetCategoryName ignores both propcat and lcid. The
		/// property is therefore grouped under the localized Props.App name, the same one the other
		/// property classes here return.
		/// </summary>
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
				// With no active document or a non-polyline entity, pVarData is left as the caller
				// passed it.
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
					// For example, a record whose Category is null reaches the palette as ""
					// instead of an empty variant.
					pVarData = (deadJointClass.Category ?? "");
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
					// A null varData throws on ToString inside the try block, so the record is
					// left unchanged. An empty string from the palette is stored as an empty
					// Category.
					deadJointClass.Category = varData.ToString();
					XDataClass.XDataUpdate<DeadJointClass>(objectId, deadJointClass);
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// The entity is regenerated even when no record was found or the write failed.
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
