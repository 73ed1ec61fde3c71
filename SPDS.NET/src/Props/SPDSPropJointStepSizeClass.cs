/*
 * Exposes the step text stored in the DeadJointClass extended data of a lightweight polyline as an
 * editable string in the AutoCAD Properties palette, through COM. The explicit interface members
 * forward to the public methods. IsPropertyEnabled shows the property only when the stored
 * ObjectType is 0. GetCurrentValueData reads Step, and SetCurrentValueData stores the entered text
 * and then redraws the entity.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Runtime.InteropServices;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.Internal;


namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid matches the value returned by GetGUID.
    /// </summary>
    [Guid("6AE4AF7B-D8EE-49F4-A48E-2EFEB8C8AAFA")]
    [ProgId("SPDS.Property.JointStepSize")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropJointStepSizeClass : IDynamicProperty2, ICategorizeProperties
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
			propGUID = new Guid("6AE4AF7B-D8EE-49F4-A48E-2EFEB8C8AAFA");
		}

		public void GetDisplayName(out string szName)
		{
			//имя свойства в палитре свойств
			szName = MainClass.lang.DeadJoint.Step;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// A string variant, matching the text held in Step.
			varType = (ushort)VarEnum.VT_BSTR;
		}

		/// <summary>
		/// Visible only for a lightweight polyline whose DeadJointClass data has ObjectType 0.
		/// Missing data, another entity type, no active document or an exception all keep bEnabled
		/// at 0.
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
		/// polyline, or it has no data, pVarData is left as passed in.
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
					if (XDataClass.XDataRead<DeadJointClass>(idSpline, out DeadJointClass xData))
					{
						// A null Step is shown as an empty string, so the palette shows a blank
						// field rather than no value.
						pVarData = xData.Step ?? "";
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
					// The whole record is read, Step is replaced and the record is written back,
					// so the other fields are kept.
					if (XDataClass.XDataRead<DeadJointClass>(idSpline, out DeadJointClass xData))
					{
						// ToString stores any entered value as text, so numbers are kept as
						// strings; a null varData throws here and is absorbed by the catch.
						xData.Step = varData.ToString();
						XDataClass.XDataUpdate<DeadJointClass>(idSpline, xData);
					}
				}
				catch (System.Exception)
				{
					return;
				}
				finally
				{
					// This runs even after the return in the catch block, so the entity is redrawn
					// whether or not the write happened.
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
