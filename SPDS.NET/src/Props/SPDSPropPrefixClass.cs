/*
 * Exposes the name prefix of sections, views and view labels as an editable text property in
 * AutoCAD's Properties palette. IsPropertyEnabled limits it to lightweight polylines whose XData
 * names one of those three types. Reading and writing probe the section, view and view-label XData
 * records in that order and use the first that reads. Writing stores the text back and regenerates
 * the polyline. Connect keeps the notify sink until Disconnect clears it.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;

namespace SPDS.NET.Props
{
	[
		ProgId("SPDS.Property.Prefix"),
		ClassInterface(ClassInterfaceType.None),
			ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2)),
			Guid("2FA349C7-2477-48BB-9D52-6582F4941E4E")
	]
	[ComVisible(true)]
	public class SPDSPropPrefixClass : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2, Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
	{
		/// <summary>
		/// Sink from Connect, cleared again by Disconnect.
		/// </summary>
		private IDynamicPropertyNotify2 m_pSink = null;
		#region Implementation of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("2FA349C7-2477-48BB-9D52-6582F4941E4E");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MainClass.lang.Props.Prefix;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// VT_BSTR: the palette shows and returns the value as a string.
			varType = (ushort)VarEnum.VT_BSTR;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Remains 0 unless the object is a lightweight polyline tagged with one of the three
			// types below.
			bEnabled = 0;
			if (pUnk == null)
				return;
			Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (acDoc == null)
				return;


			AcadEntity Entity = (AcadEntity)pUnk;
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			// ObjectId rebuilt from the COM ObjectID so XDataClass can read the managed entity.
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

            // Matches the three record types that the get and set methods probe.
            EntityTypeEnum[] types = new EntityTypeEnum[] { EntityTypeEnum.Section, EntityTypeEnum.View, EntityTypeEnum.ViewLabel };

			bEnabled = XDataClass.IsEntHasAnyXData(plineID, types) ? 1 : 0;

		}	//	IsPropertyEnabled

		public void GetDescription(out string szName)
		{
			szName = "";
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;  //False 1-True
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = null;
		}

		#endregion	//	Of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		#region Implementation of Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties

		public void MapPropertyToCategory(int dispid, out int propcat)
		{
			propcat = 0;    //0 'General
		}

		public void GetCategoryName(int propcat, uint lcid, out string categoryName)
		{
			categoryName = MainClass.lang.Props.App;
		}

		#endregion

		#region Implementation of Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2

		public void Connect(object pSink)
		{
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}	//	Connect

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			if (pUnk == null)
			{
				// A null object reports a null value.
				pVarData = null;
				return;
			}
			Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			if (acDoc == null)
				return;


			AcadEntity Entity = (AcadEntity)pUnk;
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

			try
			{
				// Section first, then view, then view label; the first record that reads supplies
				// NamePrefix.
				SPDS.NET.Entities.SectionClass section;
				if (XDataClass.XDataRead(plineID, out section))
				{
					pVarData = section.NamePrefix;
					return;
				}
				SPDS.NET.Entities.ViewClass view;
				if (XDataClass.XDataRead(plineID, out view))
				{
					pVarData = view.NamePrefix;
					return;
				}
				SPDS.NET.Entities.ViewLabelClass viewLabel;
				if (XDataClass.XDataRead(plineID, out viewLabel))
				{
					pVarData = viewLabel.NamePrefix;
				}
			}
			catch
			{
				// A failed read reports null instead of raising an error.
				pVarData = null;
			}
		}	//	GetCurrentValueData

		public void SetCurrentValueData(object pUnk, object varData)
		{
			if (pUnk == null)
				return;

			AcadEntity Entity = (AcadEntity)pUnk;
			if (Entity.EntityName != "AcDbPolyline")
				return;
			AcadLWPolyline pline = (AcadLWPolyline)Entity;
			Autodesk.AutoCAD.DatabaseServices.ObjectId plineID = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)pline.ObjectID);

			try
			{
				SPDS.NET.Entities.SectionClass section;
				if (XDataClass.XDataRead(plineID, out section))
				{
					// The incoming value is stored as its string form; a null value throws here
					// and the catch leaves the prefix unchanged.
					section.NamePrefix = varData.ToString();
					XDataClass.XDataUpdate(plineID, section);
					return;
				}
				SPDS.NET.Entities.ViewClass view;
				if (XDataClass.XDataRead(plineID, out view))
				{
					view.NamePrefix = varData.ToString();
					XDataClass.XDataUpdate(plineID, view);
					return;
				}
				SPDS.NET.Entities.ViewLabelClass viewLabel;
				if (XDataClass.XDataRead(plineID, out viewLabel))
				{
					viewLabel.NamePrefix = varData.ToString();
					XDataClass.XDataUpdate(plineID, viewLabel);
				}
				return;
			}
			catch (Exception)
			{
				// Exceptions end the edit silently without reaching the palette.
				return;
			}
			finally
			{
				// Executes on every path out of the try, so the polyline is regenerated after each
				// edit attempt, including one where no record matched.
				Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineID);
			}

		}	//	SetCurrentValueData

		public void Disconnect()
		{
			m_pSink = null;
		}	//	Disconnect

		#endregion
	}
}
