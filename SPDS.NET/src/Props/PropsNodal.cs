/*
 * Exposes two numbers of a nodal leader, the horizontal and the vertical radius, as extra rows of
 * the AutoCAD Properties palette through COM classes that implement the OPM dynamic property
 * interfaces. Both classes follow the same path: they accept an entity only when its entity name
 * is AcDbPolyline, turn its COM ObjectID into an ObjectId, and work on the NodalLeaderClass record
 * held in that polyline's XData. A read copies one field out of the record. A write reads the
 * record, changes one field, stores it back with XDataUpdate and then regenerates the entity so
 * the drawing shows the new radius. The two classes differ only in GUID, ProgId, display name and
 * the field they touch.
 */
using System;
using Autodesk.AutoCAD.Windows.OPM;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows.ToolPalette;
using SPDS.NET.Entities;

namespace SPDS.NET.Props {
   /// <summary>
   /// Palette row for the horizontal radius; the GUID in this attribute is the same one GetGUID
   /// returns, and ProgId with ComVisible make the class creatable through COM.
   /// </summary>
   [GuidAttribute("DE9DA070-A9CA-4A15-B829-705C3233602A")]
   [ClassInterface(ClassInterfaceType.None)]
   [ProgId("SPDS.Property.RadiusHorizontal")]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class SPDSPropRadiusHorizontalClass : IDynamicProperty2, ICategorizeProperties {
      /// <summary>
      /// Notification sink held between Connect and Disconnect.
      /// </summary>
      private IDynamicPropertyNotify2 m_pSink;
      public void GetGUID(out Guid propGUID) {
         propGUID = new Guid("DE9DA070-A9CA-4A15-B829-705C3233602A");
      }
      public void GetDisplayName(out string szName) {
         szName = MainClass.lang.Props.RadiusH;
      }
      public void GetCurrentValueType(out ushort varType) {
         // VT_R8 declares the value as a double, matching the double that GetCurrentValueData
         // boxes and SetCurrentValueData unboxes.
         varType = (ushort)VarEnum.VT_R8;
      }
      /// <summary>
      /// Enables the row only for a lightweight polyline that carries nodal leader XData; a null
      /// entity, no active document or any other entity type leaves bEnabled at 0.
      /// </summary>
      public void IsPropertyEnabled(object pUnk, out int bEnabled) {
         bEnabled = 0;
         if(pUnk == null)
            return;
         Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
         if(doc == null)
            return;
         AcadEntity acadEntity = (AcadEntity)pUnk;
         if(acadEntity.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
            ObjectId acObjId;
            // The COM ObjectID number is wrapped as an IntPtr to build the ObjectId that the
            // XDataClass helpers take.
            acObjId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
            bEnabled = XDataClass.IsEntHasAnyXData(acObjId, EntityTypeEnum.NodalLeader) ? 1 : 0;
         }
      }
      public void GetDescription(out string szName) { szName = ""; }
      public void IsPropertyReadOnly(out int bReadonly) { bReadonly = 0; }
      public void GetCurrentValueName(out string szName) { szName = null; }
      public void MapPropertyToCategory(int dispid, out int propcat) { propcat = 0; }
      public void GetCategoryName(int propcat, uint lcid, out string categoryName) {
         categoryName = MainClass.lang.Props.App;
      }
      public void Connect(object pSink) { m_pSink = (IDynamicPropertyNotify2)pSink; }
      /// <summary>
      /// Fills pVarData with RadiusH when the XData record can be read. With no active document, a
      /// non-polyline entity or a read that returns false, pVarData keeps whatever the caller
      /// passed in; an exception sets it to null.
      /// </summary>
      public void GetCurrentValueData(object pUnk, ref object pVarData) {
         if(pUnk == null) { pVarData = null; return; }
         Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
         if(doc == null)
            return;
         AcadEntity acadEntity = (AcadEntity)pUnk;
         if(acadEntity.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
            ObjectId acObjId;
            acObjId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
            try {
               NodalLeaderClass nodal;
               if(XDataClass.XDataRead(acObjId, out nodal)) {
                  pVarData = nodal.RadiusH;
               }
            } catch { pVarData = null; return; }
         }
      }
      /// <summary>
      /// Read-modify-write: only RadiusH changes, and the rest of the record is written back as it
      /// was read. varData must unbox to a double; any failure in the read, cast or update is
      /// swallowed, yet the finally block still regenerates the entity.
      /// </summary>
      public void SetCurrentValueData(object pUnk, object varData) {
         if(pUnk == null) return;
         AcadEntity acadEnt = (AcadEntity)pUnk;
         if(acadEnt.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
            ObjectId acObjId;
            acObjId = new ObjectId((IntPtr)acadLWPoly.ObjectID);
            try {
               NodalLeaderClass nodal;
               if(XDataClass.XDataRead(acObjId, out nodal)) {
                  nodal.RadiusH = (double)varData;
                  XDataClass.XDataUpdate(acObjId, nodal);
               }
            } catch(System.Exception) { return; } finally{ Utils.RegenEntity(acObjId);}
         }
      }

      public void Disconnect() { m_pSink = null; }
    }

   /// <summary>
   /// Same palette row pattern as the horizontal class, bound to RadiusV and registered under its
   /// own GUID and ProgId.
   /// </summary>
   [GuidAttribute("C6DA7CF9-C2CC-4434-90E9-AFA7277A57A3")]
   [ClassInterface(ClassInterfaceType.None)]
   [ProgId("SPDS.Property.RadiusVertical")]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class SPDSPropRadiusVerticalClass : IDynamicProperty2, ICategorizeProperties {
      private IDynamicPropertyNotify2 m_pSink;
      public void GetGUID(out Guid propGUID) {
         propGUID = new Guid("C6DA7CF9-C2CC-4434-90E9-AFA7277A57A3");
      }
      public void GetDisplayName(out string szName) {
         szName = MainClass.lang.Props.RadiusV;
      }
      public void GetCurrentValueType(out ushort varType) {
         varType = (ushort)VarEnum.VT_R8;
      }
      public void IsPropertyEnabled(object pUnk, out int bEnabled) {
         bEnabled = 0;
         if(pUnk == null)
            return;
         Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
         if(doc == null)
            return;
         AcadEntity acadEntity = (AcadEntity)pUnk;
         if(acadEntity.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
            ObjectId acObjId;
            acObjId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
            bEnabled = XDataClass.IsEntHasAnyXData(acObjId, EntityTypeEnum.NodalLeader) ? 1 : 0;
         }
      }
      public void GetDescription(out string szName) { szName = ""; }
      public void IsPropertyReadOnly(out int bReadonly) { bReadonly = 0; }
      public void GetCurrentValueName(out string szName) { szName = null; }
      public void MapPropertyToCategory(int dispid, out int propcat) { propcat = 0; }
      public void GetCategoryName(int propcat, uint lcid, out string categoryName) {
         categoryName = MainClass.lang.Props.App;
      }
      public void Connect(object pSink) { m_pSink = (IDynamicPropertyNotify2)pSink; }
      public void GetCurrentValueData(object pUnk, ref object pVarData) {
         if(pUnk == null) { pVarData = null; return; }
         Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
         if(doc == null)
            return;
         AcadEntity acadEntity = (AcadEntity)pUnk;
         if(acadEntity.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
            ObjectId acObjId;
            acObjId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
            try {
               NodalLeaderClass nodal;
               if(XDataClass.XDataRead(acObjId, out nodal)) {
                  pVarData = nodal.RadiusV;
               }
            } catch { pVarData = null; return; }
         }
      }
      /// <summary>
      /// Same read-modify-write as the horizontal setter, changing only RadiusV; regeneration runs
      /// in finally whether or not the update succeeded.
      /// </summary>
      public void SetCurrentValueData(object pUnk, object varData) {
         if(pUnk == null) return;
         AcadEntity acadEnt = (AcadEntity)pUnk;
         if(acadEnt.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
            ObjectId acObjId;
            acObjId = new ObjectId((IntPtr)acadLWPoly.ObjectID);
            try {
               NodalLeaderClass nodal;
               if(XDataClass.XDataRead(acObjId, out nodal)) {
                  nodal.RadiusV = (double)varData;
                  XDataClass.XDataUpdate(acObjId, nodal);
               }
            } catch(System.Exception) { return; } finally{ Utils.RegenEntity(acObjId);}
         }
      }

      public void Disconnect() { m_pSink = null; }
    }
}
