/*
 * Puts a No/Yes dropdown in AutoCAD's Properties palette, through its COM dynamic-property
 * interfaces, that reads and writes the Quardant1 flag kept in HoleFilling extended data on a
 * circle. IsPropertyEnabled fills the two-entry value list and enables the property only for
 * circles that carry HoleFilling xdata. The enum methods then serve that list, and each entry's
 * data equals its index. GetCurrentValueData turns the stored flag into 1 or 0 to pick the
 * matching entry. SetCurrentValueData turns the chosen index back into the flag, rewrites the
 * xdata and regenerates the circle.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
	[ComVisible(true)]
	[ProgId("SPDS.Property.Q1")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[Guid("7555D401-9851-4469-9CF6-54104B3F6344")]
	public class SPDSPropQ1Class : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
	{
		/// <summary>
		/// Localized labels, index 0 = No and index 1 = Yes; null until IsPropertyEnabled sees a
		/// circle, so GetNumPropertyValues reports 0 before then.
		/// </summary>
		private string[] items;

		public void GetGUID(out Guid propGUID)
		{
			// Same GUID as the class's Guid attribute; keep the two literals identical.
			propGUID = new Guid("7555D401-9851-4469-9CF6-54104B3F6344");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.HoleFilling.Q1;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// The value is reported as user-defined; the selectable values come from
			// GetNumPropertyValues, GetPropValueName and GetPropValueData.
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Stays 0 (disabled) for null input, no active document or any entity that is not a
			// circle.
			bEnabled = 0;

			if (pUnk == null)
				return;

			var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (doc == null)
				return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			if (acadEntity.EntityName == "AcDbCircle")
			{
				Autodesk.AutoCAD.Interop.Common.AcadCircle ent = (Autodesk.AutoCAD.Interop.Common.AcadCircle)acadEntity;
				// The COM ObjectID is wrapped in an IntPtr to rebuild the managed ObjectId the
				// xdata helpers take.
				ObjectId oid = new ObjectId(new IntPtr(ent.ObjectID));

				if (items == null)
					items = new string[2];
				// Labels are reassigned on every check, so they follow the current language
				// strings.
				items[0] = MainClass.lang.Props.No;
				items[1] = MainClass.lang.Props.Yes;
				// A circle without HoleFilling xdata leaves the property disabled.
				bEnabled = XDataClass.IsEntHasAnyXData(oid, new EntityTypeEnum[] { EntityTypeEnum.HoleFilling }) ? 1 : 0;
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
			numValues = items != null ? items.Length : 0;
		}

		public void GetPropValueData(int index, ref object valueData)
		{
			// Data equals the index, so choosing Yes (index 1) hands 1 to SetCurrentValueData and
			// No hands 0.
			valueData = index;
		}

		public void GetPropValueName(int i, out string valueName)
		{
			valueName = items[i];
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// Every dispid goes to category 0, which GetCategoryName names with the App label
			// whatever propcat and lcid are.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		/// <summary>
		/// No notification sink is kept here; Connect and Disconnect do nothing.
		/// </summary>
		public void Connect(object pSink)
		{
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (doc == null)
				return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			if (acadEntity.EntityName == "AcDbCircle")
			{
				Autodesk.AutoCAD.Interop.Common.AcadCircle ent = (Autodesk.AutoCAD.Interop.Common.AcadCircle)acadEntity;
				ObjectId objectId = new ObjectId(new IntPtr(ent.ObjectID));

				try
				{
					// If no HoleFilling record is read, pVarData keeps what the caller passed; a
					// true flag yields 1, selecting Yes.
					if (XDataClass.XDataRead(objectId, out HoleFillingClass filling))
						pVarData = filling.Quardant1 ? 1 : 0;
				}
				catch
				{
					// A failing read clears the value instead of letting the exception reach the
					// palette.
					pVarData = null;
				}
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			if (pUnk == null)
				return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
			if (acadEntity.EntityName == "AcDbCircle")
			{
				Autodesk.AutoCAD.Interop.Common.AcadCircle ent = (Autodesk.AutoCAD.Interop.Common.AcadCircle)acadEntity;
				ObjectId objectId = new ObjectId(new IntPtr(ent.ObjectID));

				try
				{
					// Read-modify-write: only Quardant1 is changed and the rest of the record is
					// passed back to XDataUpdate as read.
					if (XDataClass.XDataRead(objectId, out HoleFillingClass filling))
					{
						// Any nonzero value, e.g. index 1, sets the flag; 0 clears it.
						filling.Quardant1 = Convert.ToInt32(varData) != 0;
						XDataClass.XDataUpdate(objectId, filling);
					}
				}
				catch(Exception)
				{
				}
				finally
				{
					// Runs even when the read finds nothing or throws, so the circle is
					// regenerated after every edit attempt.
					Autodesk.AutoCAD.Internal.Utils.RegenEntity(objectId);
				}
			}
		}

		public void Disconnect()
		{
		}

		/// <summary>
		/// The explicit interface members forward to the public methods of the same name.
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

		void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
		{
			GetPropValueName(index, out valueName);
		}

		void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
		{
			GetPropValueData(index, ref varData);
		}

		void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			GetCategoryName(propcat, lcid, out categoryName);
		}
	}
}
