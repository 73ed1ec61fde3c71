/*
 * Exposes the joint kind stored in the DeadJointClass extended data of a lightweight polyline as a
 * drop-down property in the AutoCAD Properties palette, through COM. The explicit interface
 * members forward to the public methods of the same name. IsPropertyEnabled decides whether the
 * property is shown, and it also fills the three localized choice names. GetNumPropertyValues and
 * GetPropValueName read those names, so they depend on IsPropertyEnabled having run first.
 * GetCurrentValueData reports the stored kind as a list index, and SetCurrentValueData writes the
 * chosen index back and then redraws the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.EditorInput;
using System.Runtime.InteropServices;
using System;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.Internal;


namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid here matches the one GetGUID returns. With ClassInterfaceType.None and
    /// IDynamicProperty2 as the default interface, callers reach the object only through the
    /// interfaces it implements.
    /// </summary>
    [Guid("1A055401-AC4A-48E7-BD03-F613DD3CFCC0")]
    [ProgId("SPDS.Property.JointKind")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropJointKindClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
		/// <summary>
		/// Notification sink handed over by Connect and cleared by Disconnect; within this class it
		/// is only stored.
		/// </summary>
		IDynamicPropertyNotify2 m_pSink; 
		/// <summary>
		/// Set by GetCurrentValueData to the joint kind last read from an entity's extended data.
		/// </summary>
		int index;
		/// <summary>
		/// Localized names of the three choices, created and refreshed by IsPropertyEnabled. It
		/// stays null until that method has handled a polyline, and until then GetNumPropertyValues
		/// reports 0.
		/// </summary>
		string[] items;

		/// <summary>
		/// The explicit interface members only forward, so the palette and direct callers run the
		/// same code.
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

		public void GetGUID(out System.Guid propGUID)
		{
			propGUID = new Guid("1A055401-AC4A-48E7-BD03-F613DD3CFCC0");
		}

		public void GetDisplayName(out string szName)
		{
			//имя свойства в палитре свойств
			szName = MainClass.lang.DeadJoint.JointKind;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// Reported as a user-defined type; the choices themselves come from
			// GetNumPropertyValues, GetPropValueName and GetPropValueData.
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		/// <summary>
		/// Shows the property only for a lightweight polyline whose DeadJointClass data has
		/// ObjectType 0. A null entity, no active document, another entity type, absent data or a
		/// thrown exception all leave bEnabled at 0.
		/// </summary>
		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			//настройка видимости свойства в палитре свойств
			// если объект не граф примитив, то невидимо
			bEnabled = 0;

			if (pUnk == null) return;

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

			if (doc == null) return;

			AcadEntity acadEnt = (AcadEntity)pUnk;

			if (acadEnt.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadSpline = (AcadLWPolyline)acadEnt;

				// The COM ObjectID is turned into a managed ObjectId so that the XDataClass
				// helpers can read the entity.
				ObjectId idSpline = new ObjectId((System.IntPtr)acadSpline.ObjectID);

				try
				{
					// The names are re-read from MainClass.lang on every call, so the drop-down
					// uses whatever texts that object holds at this moment.
					if (items == null)
					{
						items = new string[3];
					}
					items[0] = MainClass.lang.Props.NoSign2;
					items[1] = MainClass.lang.Props.ChainSign;
					items[2] = MainClass.lang.Props.ChessSign;

					if (XDataClass.XDataRead<DeadJointClass>(idSpline, out DeadJointClass xData))
					{
						bEnabled = xData.ObjectType == 0 ? 1 : 0;
					}
				}
				catch
				{
					bEnabled = 0;
				}
			}
		}

		public void GetDescription(out string szName)
		{
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			//свойство только для чтения = нет
			bReadonly = 0;
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		public void GetNumPropertyValues(out int numValues)
		{
			// Returns 0 while items is still null, and 3 once IsPropertyEnabled has filled it.
			numValues = items?.Length ?? 0;
		}


		/// <summary>
		/// Each choice's value is simply its position. These are the same integers that
		/// GetCurrentValueData returns and that SetCurrentValueData casts back to the enum.
		/// </summary>
		public void GetPropValueData(int i, ref object valueData)
		{
			// returns an index of combobox to show
			valueData = i;
		}

		/// <summary>
		/// Relies on items having been filled by IsPropertyEnabled, with i in the range 0 to 2.
		/// </summary>
		public void GetPropValueName(int i, out string valueName)
		{
			//получает название выбранного девайда комбобокса по его индексу
			valueName = items[i];
		}

		/// <summary>
		/// Every property goes to category 0, and GetCategoryName supplies that category's
		/// localized name.
		/// </summary>
		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			//размещение свойства в палитре свойств из выпадающего списка
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			//размещение свойства в палитре свойств из выпадающего списка
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		/// <summary>
		/// Leaves pVarData unchanged if there is no active document, the entity is not a polyline,
		/// or the entity has no DeadJointClass data. It sets pVarData to null only when reading
		/// throws.
		/// </summary>
		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			//получает текущее значение в системе выделенного объекта 
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

			if (doc == null) return;

			AcadEntity acadEnt = (AcadEntity)pUnk;

			if (acadEnt.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadSpline = (AcadLWPolyline)acadEnt;

				ObjectId idSpline = new ObjectId((System.IntPtr)acadSpline.ObjectID);

				try
				{
					if (XDataClass.XDataRead<DeadJointClass>(idSpline, out DeadJointClass xData))
					{
						// The index is kept as the current selection; the enum
						// value is taken as a position in the list of three names.
						index = (int)xData.JointKind;
						// Example: a stored kind with enum value 2 is returned as 2, which selects
						// items[2], the third name.
						pVarData = (int)xData.JointKind;
					}
				}
				catch
				{
					pVarData = null;
				}
			}
		}

		/// <summary>
		/// Writes the chosen drop-down index back into the DeadJointClass data. varData is expected
		/// to be a boxed int; for example, 1 becomes the enum value 1.
		/// </summary>
		public void SetCurrentValueData(object pUnk, object varData)
		{

			//устанавливает текущее значение девайда в данные выделенного объекта
			if (pUnk == null) return;

			AcadEntity acadEnt = (AcadEntity)pUnk;

			if (acadEnt.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadSpline = (AcadLWPolyline)acadEnt;

				ObjectId idSpline = new ObjectId((IntPtr)acadSpline.ObjectID);

				try
				{

					// The whole record is read, one field is changed and the record is written
					// back, so the other fields keep their stored values.
					if (XDataClass.XDataRead<DeadJointClass>(idSpline, out DeadJointClass xData))
					{
						xData.JointKind = (RoughnessSignEnum)(int)varData;
						XDataClass.XDataUpdate<DeadJointClass>(idSpline, xData);
					}
				}
				catch (System.Exception)
				{
					return;
				}              
				finally
				{
					// This also runs after the return in the catch block, so the entity is redrawn
					// whenever a polyline was found, even if nothing was written.
					Utils.RegenEntity(idSpline);
				}
			}
		}

		public void Disconnect()
		{
			m_pSink = null;
		}
	}
}
