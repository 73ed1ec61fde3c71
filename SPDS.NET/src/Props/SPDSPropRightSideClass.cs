/*
 * Adds a boolean row to the Properties palette for weld assembly polylines, using the same COM
 * dynamic property pattern as the other property classes. The row is enabled only for lightweight
 * polylines whose WeldAssemblyClass XData names one of two weld types. The current value is the
 * record's RightSide flag. A change reads the record, sets the flag, writes the record back and
 * regenerates the entity.
 */
using System;
using Autodesk.AutoCAD.Windows.OPM;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Entities;

namespace SPDS.NET.Props {
   [GuidAttribute("19FF4E39-EDC1-4BB9-A005-D828A021FDD0")]
   [ClassInterface(ClassInterfaceType.None)]
   [ProgId("SPDS.Property.RightSide")]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class SPDSPropRightSideClass : IDynamicProperty2, ICategorizeProperties {
      private IDynamicPropertyNotify2 m_pSink;
      public void GetGUID(out Guid propGUID) {
         propGUID = new Guid("19FF4E39-EDC1-4BB9-A005-D828A021FDD0");
      }
      public void GetDisplayName(out string szName) {
         szName = MainClass.lang.WeldAssembly.SideRight;
      }
      public void GetCurrentValueType(out ushort varType) {
         // VT_BOOL makes the value a true/false flag; GetCurrentValueData returns the record's
         // bool field directly.
         varType = (ushort)VarEnum.VT_BOOL;
      }
      /// <summary>
      /// XData being present is not enough here: the record must be read and its WeldType must be
      /// LapBoltBolt or TavrPlatePlate. For any other weld type, a read that returns false, or a
      /// thrown exception, bEnabled stays 0.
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
            acObjId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
            try {
               WeldAssemblyClass wa;
               if(XDataClass.XDataRead(acObjId, out wa)) {
                  if(wa.WeldType == WeldAssemblyTypeEnum.LapBoltBolt
                  || wa.WeldType == WeldAssemblyTypeEnum.TavrPlatePlate) { bEnabled= 1; }
               }
            } catch { bEnabled= 0;}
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
      /// pVarData is left as passed in when no document is active, the entity is not a polyline or
      /// the read returns false; only an exception resets it to null.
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
               WeldAssemblyClass weldAssembly;
               if(XDataClass.XDataRead(acObjId, out weldAssembly)) {
                  pVarData = weldAssembly.RightSide;
               }
            } catch { pVarData = null; return; }
         }
      }
      public void SetCurrentValueData(object pUnk, object varData) {
         if(pUnk == null) return;
         AcadEntity acadEnt = (AcadEntity)pUnk;
         if(acadEnt.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPoly = (AcadLWPolyline)acadEnt;
            ObjectId acObjId;
            acObjId = new ObjectId((IntPtr)acadLWPoly.ObjectID);
            try {
               WeldAssemblyClass weldAssembly;
               if(XDataClass.XDataRead(acObjId, out weldAssembly)) {
                  // Convert.ToBoolean accepts the palette's boolean as well as other convertible
                  // values such as 0 or 1; a value it cannot convert throws, and the catch
                  // swallows the change.
                  weldAssembly.RightSide = Convert.ToBoolean(varData);
                  XDataClass.XDataUpdate(acObjId, weldAssembly);
               }
            } catch (System.Exception) { return; } finally{ Utils.RegenEntity(acObjId);}
         }
      }

      public void Disconnect() { m_pSink = null; }
    }
}
