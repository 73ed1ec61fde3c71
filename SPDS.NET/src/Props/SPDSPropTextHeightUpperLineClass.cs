/*
 * Exposes a double-valued Properties palette entry for lightweight polylines tagged with
 * positional-leader XData. It reads TextHeight from the stored leader and writes edits into
 * TextProps.Height. The palette checks IsPropertyEnabled first, then calls GetCurrentValueData to
 * display the value and SetCurrentValueData to apply an edit. An edit is a read-modify-write of
 * the XData, followed by a regeneration of the entity. Names are taken from MainClass.lang.Props,
 * and the explicit interface members delegate to the public ones.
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
	/// The GUID here is the one GetGUID hands back.
	/// </summary>
	[ComVisible(true)]
	[Guid("FA30A9BD-5C66-4A4A-956C-CA073B4342DF")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDynamicProperty2))]
	[ProgId("SPDS.Property.TextHeightUpperLine")]
	public class SPDSPropTextHeightUpperLineClass : IDynamicProperty2, ICategorizeProperties
	{
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("FA30A9BD-5C66-4A4A-956C-CA073B4342DF");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.TextHeightUp;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// Reported as VT_R8, an 8-byte double, which is what SetCurrentValueData unboxes.
			varType = (ushort)VarEnum.VT_R8;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Stays 0 unless a document is active and the entity is an AcDbPolyline holding
			// positional-leader XData, in which case it is 1.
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
			// The entity name is checked before the cast to AcadLWPolyline, so other entity types
			// never reach the cast.
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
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
			// Every dispid is placed in category 0. GetCategoryName ignores propcat and lcid.
			propcat = 0;
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		public void Connect(object pSink)
		{
			// Holds the palette's notification sink between Connect and Disconnect.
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
				// Without an active document the ref parameter is left as the caller passed it. It
				// is also left unchanged if XDataRead returns false.
				return;
			}
			AcadEntity acadEntity = (AcadEntity)pUnk;
			if (acadEntity.EntityName == "AcDbPolyline")
			{
				AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
						
				ObjectId h = new ObjectId(new IntPtr(acadLWPolyline.ObjectID));
				
				try
				{
					PositionalLeaderClass positionalLeaderClass;
					if (XDataClass.XDataRead<PositionalLeaderClass>(h, out positionalLeaderClass))
					{
						// A leader with TextHeight 3.0 gives a boxed double 3.0, and a null leader
						// gives null.
						pVarData = ((positionalLeaderClass != null) ? new double?(positionalLeaderClass.TextHeight) : null);
					}
				}
				catch
				{
					// An exception from the XData read turns the displayed value into null.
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
						// varData must unbox as double. Any other boxed type throws, the empty
						// catch absorbs it, and XDataUpdate is skipped.
						positionalLeaderClass.TextProps.Height = (double)varData;
						XDataClass.XDataUpdate<PositionalLeaderClass>(objectId, positionalLeaderClass);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					// Placed in finally so the entity is regenerated after both successful and
					// failed edits.
					Utils.RegenEntity(objectId);
				}
			}
		}

		public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// These explicit implementations just call the matching public methods.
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
        /// Assigned in Connect and reset to null in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
	}
}
