/*
 * Adds a drop-down row to the Properties palette that picks the room marker type of an area marker
 * polyline, using the enum variant of the OPM dynamic property interfaces. The palette works with
 * an index, not a type: items holds five localized type names, each choice's value is its position
 * in that array, and SupportClass.RoomMarkerTypeConvert turns a name into the RoomMarkerType kept
 * in the AreaMarkerClass XData. items is created and filled only in IsPropertyEnabled for a
 * polyline, so the choice count, the names, the current value and the setter all rely on that call
 * having run first.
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
   [GuidAttribute("4365D119-FE1F-412C-9BB0-1111345CB4F7")]
   [ClassInterface(ClassInterfaceType.None)]
   [ProgId("SPDS.Property.RoomMarkerType")]
   [ComDefaultInterface(typeof(IDynamicProperty2))]
   [ComVisible(true)]
   public class SPDSPropRoomMarkerTypeClass : IDynamicProperty2, ICategorizeProperties, IDynamicEnumProperty {
      private IDynamicPropertyNotify2 m_pSink;
      /// <summary>
      /// Localized names of the five marker types, in the same order as the palette choices; null
      /// until IsPropertyEnabled first sees a polyline.
      /// </summary>
      private string[] items;
      public void GetGUID(out Guid propGUID) {
         propGUID = new Guid("4365D119-FE1F-412C-9BB0-1111345CB4F7");
      }
      public void GetDisplayName(out string szName) {
         szName = MainClass.lang.Props.AreaMark; //"Тип маркер помещения";
      }
      public void GetCurrentValueType(out ushort varType) {
         varType = (ushort)VarEnum.VT_I4;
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
            // The array is allocated once, but the names are rewritten on every call, so the texts
            // follow the current MainClass.lang.
            if(this.items == null) this.items = new string[5];
            this.items[0] = MainClass.lang.AreaMarker.Type1;
            this.items[1] = MainClass.lang.AreaMarker.Type2;
            this.items[2] = MainClass.lang.AreaMarker.Type3;
            this.items[3] = MainClass.lang.AreaMarker.Type4;
            this.items[4] = MainClass.lang.AreaMarker.Type5;
            bEnabled = XDataClass.IsEntHasAnyXData(acObjId, EntityTypeEnum.AreaMark) ? 1 : 0;
         } 
      }
      public void GetDescription(out string szName) { szName = ""; }
      public void IsPropertyReadOnly(out int bReadonly) { bReadonly = 0; }
      public void GetCurrentValueName(out string szName) { szName = null; }
      /// <summary>
      /// Reports 0 choices while items is still null.
      /// </summary>
      public void GetNumPropertyValues(out int numValues) { numValues = this.items == null ? 0
                                                                          : this.items.Length; }
      /// <summary>
      /// The data of each choice is its own index; for example, choice 2 yields the integer 2,
      /// which SetCurrentValueData later uses to index items.
      /// </summary>
      public void GetPropValueData(int index, ref object valueData) { valueData = index; }
      public void GetPropValueName(int i, out string valueName) { valueName = this.items[i]; }
      public void MapPropertyToCategory(int dispid, out int propcat) { propcat = 0; }
      public void GetCategoryName(int propcat, uint lcid, out string categoryName) {
         categoryName = MainClass.lang.Props.App;
      }
      public void Connect(object pSink) { m_pSink = (IDynamicPropertyNotify2)pSink; }
      /// <summary>
      /// Finds the index whose name converts to the stored RoomMarkerType. If the record holds the
      /// type that items[3] converts to, pVarData becomes 3. When no name matches, pVarData keeps
      /// its incoming value.
      /// </summary>
      public void GetCurrentValueData(object pUnk, ref object pVarData) {
         Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
         if(doc == null)
            return;
         AcadEntity acadEntity = (AcadEntity)pUnk;
         if(acadEntity.EntityName == "AcDbPolyline") {
            AcadLWPolyline acadLWPolyline = (AcadLWPolyline)acadEntity;
            ObjectId acObjId;
            acObjId = new ObjectId((IntPtr)acadLWPolyline.ObjectID);
            try {
               AreaMarkerClass areaMarker;
               if(XDataClass.XDataRead(acObjId, out areaMarker)) {
                  for(int i = 0; i < this.items.Length; i++) {
                     if(SupportClass.RoomMarkerTypeConvert(this.items[i]) == areaMarker.RoomMarkerType) {
                        pVarData = i;
                        break;
                     }
                  }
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
               AreaMarkerClass areaMarker;
               if(XDataClass.XDataRead(acObjId, out areaMarker)) {
                  // varData is the index chosen in the list. Both the unboxing to int and the
                  // lookup in items must succeed, or the catch drops the change while the finally
                  // still regenerates the entity.
                  areaMarker.RoomMarkerType = SupportClass.RoomMarkerTypeConvert(this.items[(int)varData]);
                  XDataClass.XDataUpdate(acObjId, areaMarker);
               }
            } catch(System.Exception) { return; } finally{ Utils.RegenEntity(acObjId);}
         }
      }

      public void Disconnect() { m_pSink = null; }
    }
}
