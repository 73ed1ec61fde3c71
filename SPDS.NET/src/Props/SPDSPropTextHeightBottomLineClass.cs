/*
 * Adds a double-valued property to the AutoCAD Properties palette for lightweight polylines that
 * carry positional-leader XData. The palette calls IsPropertyEnabled to decide whether to show the
 * property. It calls GetCurrentValueData, which reads the leader from XData and reports
 * TextHeight2. It calls SetCurrentValueData, which writes the new value into TextProps2.Height,
 * stores the leader back and regenerates the entity. Display and category names come from
 * MainClass.lang.Props, and the explicit interface members forward to the public methods.
 */
using System;

using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Internal;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;


namespace SPDS.NET.Props
{
	/// <summary>
	/// GetGUID returns the same GUID as this attribute.
	/// </summary>
	[ComVisible(true)]
	[Guid("46B531CB-5AEC-44A7-BF1E-F44FA0B6DDB9")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ProgId("SPDS.Property.TextHeightBottomLine")]
	public class SPDSPropTextHeightBottomLineClass : IDynamicProperty2, ICategorizeProperties
	{
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("46B531CB-5AEC-44A7-BF1E-F44FA0B6DDB9");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.TextHeightDown;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// VT_R8 declares an 8-byte double, matching the double cast in SetCurrentValueData.
			varType = (ushort)VarEnum.VT_R8;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Starts disabled and becomes 1 only when there is an active document, the object is
			// an AcDbPolyline, and it holds positional-leader XData.
			bEnabled = 0;
			if (pUnk == null)
			{
				return;
			}
			Document document = AcAp.DocumentManager.MdiActiveDocument;
			if (document == null)
			{
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
				// The COM ObjectID is wrapped in an IntPtr to build the managed ObjectId that the
				// XData helpers take.
				ObjectId h = new ObjectId(new IntPtr(acadLWPolyline.ObjectID));

				if (XDataClass.IsEntHasAnyXData(h, EntityTypeEnum.PositionalLeader))
				{
					bEnabled = 1;
				}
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

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			// Every dispid maps to category 0, and GetCategoryName returns the same name whatever
			// propcat or lcid it gets.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			// The sink is kept until Disconnect clears it.
			this.m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			if (pUnk == null)
			{
				pVarData = null;
				return;
			}
			Document document = AcAp.DocumentManager.MdiActiveDocument;
			if (document == null)
			{
				// With no active document, pVarData keeps the value it came in with. The same
				// happens when XDataRead returns false.
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
				ObjectId h = new ObjectId(new IntPtr(acadLWPolyline.ObjectID));

				try
				{
					PositionalLeaderClass arg;
					if (XDataClass.XDataRead<PositionalLeaderClass>(h, out arg))
					{
						// A leader whose TextHeight2 is 2.5 yields a boxed double 2.5, and a null
						// leader yields null.
						pVarData = ((arg != null) ? new double?(arg.TextHeight2) : null);
					}
				}
				catch
				{
					// Any failure while reading or unpacking the XData is reported to the palette
					// as null.
					pVarData = null;
				}
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			if (pUnk == null)
			{
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
				ObjectId objectId = new ObjectId(new IntPtr(acadLWPolyline.ObjectID));

				try
				{
					PositionalLeaderClass positionalLeaderClass;
					if (XDataClass.XDataRead<PositionalLeaderClass>(objectId, out positionalLeaderClass))
					{
						// The unboxing cast needs a boxed double. A boxed int throws
						// InvalidCastException, the catch below swallows it, and XDataUpdate is
						// never reached.
						positionalLeaderClass.TextProps2.Height = (double)varData;
						XDataClass.XDataUpdate<PositionalLeaderClass>(objectId, positionalLeaderClass);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					// Runs whether the update succeeded or threw, so the entity is redrawn in both
					// cases.
					Utils.RegenEntity(objectId);
				}
			}
		}

	      public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members only forward to the public methods above.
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

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        /// <summary>
        /// Set by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
	}
}
