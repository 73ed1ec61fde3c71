/*
 * Exposes the number text stored in the DeadJointClass extended data of a lightweight polyline as
 * an editable string in the AutoCAD Properties palette, through COM. The explicit interface
 * members forward to the public methods. IsPropertyEnabled shows the property for a polyline that
 * carries DeadJoint extended data. GetCurrentValueData reads Number, and SetCurrentValueData
 * stores the text form of the entered value and then redraws the entity.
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
    /// The Guid matches the value GetGUID returns, which is how the palette identifies this
    /// property.
    /// </summary>
    [Guid("DE5B78C9-5233-4D54-87EC-4E0574E65D6D")]
    [ProgId("SPDS.Property.JointNumber")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropJointNumberClass : IDynamicProperty2, ICategorizeProperties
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
			propGUID = new Guid("DE5B78C9-5233-4D54-87EC-4E0574E65D6D");
		}

		public void GetDisplayName(out string szName)
		{
			//имя свойства в палитре свойств
			szName = MainClass.lang.DeadJoint.Number;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// A string variant, matching the text held in Number.
			varType = (ushort)VarEnum.VT_BSTR;
		}

		/// <summary>
		/// Unlike the joint kind and step properties, this check tests only whether DeadJoint
		/// extended data is present, not ObjectType, so it also applies to polylines whose
		/// ObjectType is not 0.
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
				// helpers can work with it.
				ObjectId idSpline = new ObjectId((System.IntPtr)acadSpline.ObjectID);

				bEnabled = XDataClass.IsEntHasAnyXData(idSpline, new EntityTypeEnum[] { EntityTypeEnum.DeadJoint }) ? 1 : 0;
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
		/// polyline, or it has no data, pVarData keeps whatever value the caller passed in.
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
						pVarData = xData.Number;
					}
				}
				catch
				{
					// A failure while reading clears the shown value instead of propagating to the
					// palette.
					pVarData = null;
				}
			}
		}

		/// <summary>
		/// Writes the entered text into Number. Nothing is written if the polyline has no
		/// DeadJointClass data.
		/// </summary>
		public void SetCurrentValueData(object pUnk, object varData)
		{
			//устанавливает текущее значение девайда в данные выделенного объекта
			if (pUnk == null) return;

			AcadEntity acadEnt = (AcadEntity)pUnk;

			if (acadEnt.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadSpline = (AcadLWPolyline)acadEnt;

				ObjectId idSpline = new ObjectId((System.IntPtr)acadSpline.ObjectID);

				try
				{
					// The record is read, changed and written back whole, so its other fields are
					// kept.
					if (XDataClass.XDataRead<DeadJointClass>(idSpline, out DeadJointClass xData))
					{
						// ToString turns whatever the palette passes into text; a null varData
						// throws here, and the catch turns that into a silent return.
						xData.Number = varData.ToString();
						XDataClass.XDataUpdate<DeadJointClass>(idSpline, xData);
					}
				}
				catch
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
