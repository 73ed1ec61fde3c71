/*
 * Shows the BorderType of a level plan marker as a three-choice dropdown in the AutoCAD Properties
 * palette, through the OPM dynamic and enum property COM interfaces. IsPropertyEnabled fills the
 * localized labels and enables the row for polylines carrying LevelPlanMark extended data. The
 * palette then lists GetNumPropertyValues entries, with GetPropValueName giving each label and
 * GetPropValueData giving its position as the value. List position therefore equals the integer
 * value of BorderTypeEnum. GetCurrentValueData reads the marker's BorderType as an int, and
 * SetCurrentValueData casts the chosen int back to the enum, saves it and regenerates the entity.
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
	[ComVisible(true), ProgId("SPDS.Property.BorderType"), Guid("0905928A-8DA0-447E-8764-CEBDE104152B")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	public class SPDSPropBorderTypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
	{
		// The object's Sink
		IDynamicPropertyNotify2 m_pSink;

		/// <summary>
		/// Set by GetCurrentValueData to the integer form of the last BorderType read.
		/// </summary>
		int index;
		/// <summary>
		/// Choice labels, created in IsPropertyEnabled; entry i is the label for value i.
		/// </summary>
		string[] items;

		// *** IDynamicProperty Methods ***
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("0905928A-8DA0-447E-8764-CEBDE104152B");
		}
		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.BorderType;
		}
		public void GetCurrentValueType(out System.UInt16 varType)
		{
			// VT_USERDEFINED is declared instead of a numeric type; the choices come from the
			// IDynamicEnumProperty members.
			varType = (ushort) VarEnum.VT_USERDEFINED;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Starts disabled; every early return keeps the row hidden.
			bEnabled = 0;
			if (pUnk == null) return;
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (doc == null) return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadObj = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			// Labels and the enabled check apply only to AcDbPolyline entities.
			if (acadObj.EntityName == "AcDbPolyline")
			{
				Autodesk.AutoCAD.Interop.Common.AcadLWPolyline line = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadObj;

				Autodesk.AutoCAD.DatabaseServices.ObjectId myId =new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)line.ObjectID);

                // The array is created once, but the three labels are reassigned on each call, so
                // they follow MainClass.lang.
                if (items == null) items = new string[3];
                items[0] = MainClass.lang.Props.None;
				items[1] = MainClass.lang.Props.Underline;
				items[2] = MainClass.lang.Props.Frame;

				// Enabled when the entity has extended data of one of the listed entity types,
				// here only LevelPlanMark.
				bEnabled = XDataClass.IsEntHasAnyXData (myId, new EntityTypeEnum[] { EntityTypeEnum.LevelPlanMark }) ? 1 : 0;
				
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
			// Reports 0 until IsPropertyEnabled has created items, and 3 afterwards.
			numValues = (items?.Length ?? 0);
		}
		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			// With no active document, pVarData keeps the caller's value.
			if (doc == null) return;

			Autodesk.AutoCAD.Interop.Common.AcadEntity acadObj = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

			if (acadObj.EntityName == "AcDbPolyline")
			{
				Autodesk.AutoCAD.Interop.Common.AcadLWPolyline line = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadObj;

				Autodesk.AutoCAD.DatabaseServices.ObjectId myId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)line.ObjectID);

				try
				{
					SPDS.NET.Entities.LevelPlanMarkerClass mark;
					// A false result leaves pVarData unchanged; an exception sets it to null.
					if (XDataClass.XDataRead<SPDS.NET.Entities.LevelPlanMarkerClass>(myId, out mark))
					{
						index = (int) mark.BorderType;
					   
						// Returned as an int so it matches a GetPropValueData value. For example,
						// a stored value of 2 lines up with the entry labelled items[2].
						pVarData =(int) mark.BorderType;

					}
				}
				catch
				{
					pVarData = null;
				}
			}
		}

		public void GetPropValueData(int i, ref object valueData)
		{
			// Choice i carries the value i itself, giving 0, 1 and 2.
			valueData = i;
		}

		public void GetPropValueName(int i, out string valueName)
		{
			// Indexes items directly, so items must already be filled and i must lie between 0 and
			// 2.
			valueName = items[i];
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
					SPDS.NET.Entities.LevelPlanMarkerClass mark;
					if (XDataClass.XDataRead<SPDS.NET.Entities.LevelPlanMarkerClass>(myId, out mark))
					{
						// varData must be a boxed int; choosing the second entry gives 1, which
						// becomes (BorderTypeEnum)1. Any other boxed type throws, is caught, and
						// nothing is saved.
						mark.BorderType = (BorderTypeEnum) (int)varData;
						// Writes the changed marker back to the entity's extended data.
						XDataClass.XDataUpdate<SPDS.NET.Entities.LevelPlanMarkerClass>(myId, mark);
					}
				}
				catch (System.Exception ex)
				{
				}
				finally
				{
					// Regenerates the entity in finally, whether or not the update succeeded.
					Autodesk.AutoCAD.Internal.Utils.RegenEntity(myId);
				}
			}
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// All properties are placed in category 0.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			// The same category name is returned for any propcat and lcid.
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			// Keeps the palette's sink; the cast throws if the object lacks
			// IDynamicPropertyNotify2.
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void Disconnect()
		{
			m_pSink = null;
		}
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

		/// <summary>
		/// The explicit IDynamicEnumProperty members route to the public methods, so the list works
		/// the same through either call path.
		/// </summary>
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
