/*
 * Offers a pick list of arrow styles in the AutoCAD Properties palette for lightweight polylines
 * that carry the add-in's dead-joint extended data. The display names are built once, on the first
 * IsPropertyEnabled call that reaches a polyline, and the enum methods then serve their count and
 * names, with each entry's value being its index. GetCurrentValueData reports the stored arrow
 * type as an int. SetCurrentValueData casts the chosen index back to the arrow enum, writes the
 * data and regenerates the entity.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.ApplicationServices;
using SPDS.NET.Entities;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
	[Guid("DA09C355-931F-44B0-81D5-0E394F17BB9A")]
	[ProgId("SPDS.Property.ArrowStyle")]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]	
	public class SPDSPropArrowStyleClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
	{
		#region Private Data
		IDynamicPropertyNotify2 m_pSink;
		/// <summary>
		/// Integer of the arrow type last read by GetCurrentValueData.
		/// </summary>
		private int _index;
		private string[] _items;
		#endregion

		public void GetGUID(out System.Guid propGUID)
		{
			propGUID = new System.Guid("DA09C355-931F-44B0-81D5-0E394F17BB9A");
		}

		public void GetDisplayName(out string szName)
		{
            szName = MainClass.lang.Props.ArrowStyle;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			 bEnabled = 0;
			if (pUnk == null)
				return;

			Document doc = AcAp.DocumentManager.MdiActiveDocument;
			
			if (doc == null) 
				return;
			
			AcadEntity ent = (AcadEntity)pUnk;
			if (ent.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline pline = (AcadLWPolyline)ent;
				ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);

                // GetPropValueData gives each entry its index as its value, and the current value
                // is the stored enum as an int, so entry i must name the ArrowEnum member whose
                // integer is i.
                if (_items == null)
                {
                    _items = new string[8];
                    _items[0] = SupportClass.ArrowTypeToString(ArrowEnum.None);
                    _items[1] = SupportClass.ArrowTypeToString(ArrowEnum.HalfArrow);
                    _items[2] = SupportClass.ArrowTypeToString(ArrowEnum.Point);
                    _items[3] = SupportClass.ArrowTypeToString(ArrowEnum.Resection);
                    _items[4] = SupportClass.ArrowTypeToString(ArrowEnum.Angle);
                    _items[5] = SupportClass.ArrowTypeToString(ArrowEnum.Arrow);
                    _items[6] = SupportClass.ArrowTypeToString(ArrowEnum.OpenArrow);
                    _items[7] = SupportClass.ArrowTypeToString(ArrowEnum.CloseArrow);
                }
                // Only dead joints enable the row, although the list above is filled for any
                // polyline that reaches this point.
                bEnabled = XDataClass.IsEntHasAnyXData(objId, new EntityTypeEnum[] { EntityTypeEnum.DeadJoint }) ? 1 : 0;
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
			// Until the list is built the count is 0, so no names are requested.
			numValues = _items?.Length ?? 0;
		}

		public void GetPropValueData(int i, ref object valueData)
		{
			valueData = i;
		}

		public void GetPropValueName(int i, out string valueName)
		{
			// Expects i below the count from GetNumPropertyValues, and no range check is made.
			valueName = _items[i];
		}

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			if (pUnk == null)
			{
				pVarData = null;
				return;
			}

		    Document doc = AcAp.DocumentManager.MdiActiveDocument;

			if (doc == null) 
				return;
			
			AcadEntity ent = (AcadEntity)pUnk;
			if (ent.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline pline = (AcadLWPolyline)ent;
				ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);

				try
				{
                    DeadJointClass xdata;
                    if (XDataClass.XDataRead(objId, out xdata))
                    {
                        // When the polyline has no dead-joint data, neither field changes and
                        // pVarData keeps what the caller passed.
                        _index = (int)xdata.ArrowType;
                        pVarData = (int)xdata.ArrowType;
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
			if (pUnk == null)
				return;
			
			AcadEntity ent = (AcadEntity)pUnk;
			if (ent.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline pline = (AcadLWPolyline)ent;
				ObjectId objId = new ObjectId((IntPtr)pline.ObjectID);

				try
				{
					DeadJointClass xdata;
					if (XDataClass.XDataRead(objId, out xdata))
					{
						// The unboxing cast needs a boxed int, as GetPropValueData supplies. Any
						// other type throws and is swallowed, so nothing is written, but the
						// finally block still regenerates the entity.
						xdata.ArrowType = (ArrowEnum)(int)varData;
                        XDataClass.XDataUpdate(objId, xdata);
                    }
				}
				catch (System.Exception )
				{
				}
				finally
				{
					Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId);
				}
			}
		}

		public void Disconnect()
		{
			m_pSink = null;
		}
	}
}
