/*
 * Exposes the LeftSide flag stored in the WeldAssemblyClass extended data of a lightweight
 * polyline as a boolean property in the AutoCAD Properties palette, through COM. The explicit
 * interface members forward to the public methods. IsPropertyEnabled shows the property only for
 * certain weld types. GetCurrentValueData reads the flag, and SetCurrentValueData converts the
 * palette value to a bool, stores it and redraws the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using System;
using System.Runtime.InteropServices;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.Internal;


namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid matches the value returned by GetGUID.
    /// </summary>
    [Guid("41A4202E-1D9B-4D31-BDA7-761F8F5EFE49")]
    [ProgId("SPDS.Property.LeftSide")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropLeftSideClass : IDynamicProperty2, ICategorizeProperties
    {
		/// <summary>
		/// Notification sink kept between Connect and Disconnect; within this class it is only
		/// stored.
		/// </summary>
		IDynamicPropertyNotify2 m_pSink;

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

		public void GetGUID(out System.Guid propGUID)
		{
			propGUID = new Guid("41A4202E-1D9B-4D31-BDA7-761F8F5EFE49");
		}

		public void GetDisplayName(out string szName)
		{
			//имя свойства в палитре свойств
			szName = MainClass.lang.WeldAssembly.SideLeft;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// A boolean variant, matching the bool held in LeftSide.
			varType = (ushort)VarEnum.VT_BOOL;
		}

		/// <summary>
		/// Starts hidden; the property becomes visible only when the polyline's WeldAssemblyClass
		/// data passes the weld type test below.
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
					if (XDataClass.XDataRead<WeldAssemblyClass>(idSpline, out WeldAssemblyClass xData))
					{
						// Only the enum's zero value and TavrPlatePlate show the left-side flag;
						// every other weld type keeps it hidden.
						if (xData.WeldType == 0 || xData.WeldType == WeldAssemblyTypeEnum.TavrPlatePlate)
						{
							bEnabled = 1;
						}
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
		/// Returns null for a null entity. If there is no active document, the entity is not a
		/// polyline, or it has no data, pVarData keeps the caller's value.
		/// </summary>
		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			//получает текущее значение в системе выделенного объекта
			if (pUnk == null)
			{
				pVarData = null;
				return;
			}

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

			if (doc == null) return;

			AcadEntity acadEnt = (AcadEntity)pUnk;

			if (acadEnt.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadSpline = (AcadLWPolyline)acadEnt;

				ObjectId idSpline = new ObjectId((System.IntPtr)acadSpline.ObjectID);

				try
				{
					if (XDataClass.XDataRead<WeldAssemblyClass>(idSpline, out WeldAssemblyClass xData))
					{
						// The bool is boxed directly into pVarData.
						pVarData = xData.LeftSide;
					}
				}
				catch
				{
					// A failure while reading clears the shown value instead of reaching the
					// palette.
					pVarData = null;
				}
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			//устанавливает текущее значение в данные выделенного объекта
			if (pUnk == null) return;

			AcadEntity acadEnt = (AcadEntity)pUnk;

			if (acadEnt.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadSpline = (AcadLWPolyline)acadEnt;

				ObjectId idSpline = new ObjectId((IntPtr)acadSpline.ObjectID);

				try
				{

					// The record is read, LeftSide is changed and the record is written back, so
					// its other fields are kept.
					if (XDataClass.XDataRead<WeldAssemblyClass>(idSpline, out WeldAssemblyClass xData))
					{
						// Convert.ToBoolean accepts a boxed bool, a number (non-zero gives true)
						// or the strings "True" and "False" in any case. A null value gives false,
						// and an unparsable string throws a FormatException, which the catch
						// absorbs.
						xData.LeftSide = Convert.ToBoolean(varData);
						XDataClass.XDataUpdate<WeldAssemblyClass>(idSpline, xData);
					}
				}
				catch (System.Exception)
				{
					return;
				}
				finally
				{
					// This runs even after the return in the catch block, so the entity is redrawn
					// whether or not the write succeeded.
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
