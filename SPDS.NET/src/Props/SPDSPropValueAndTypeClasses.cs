/*
 * Lets AutoCAD's Properties palette show and edit values that this program stores as xdata on
 * lightweight polylines, with one COM-visible class per property. For each selected object, the
 * palette calls IsPropertyEnabled, which shows a property only when the polyline carries the
 * matching kind of xdata record. GetCurrentValueData reads that record through
 * XDataClass.XDataRead and returns one of its fields. SetCurrentValueData reads the record,
 * replaces one field, writes it back with XDataUpdate and then regenerates the entity.
 * SPDSPropValueTypeClass fills its drop-down labels inside IsPropertyEnabled, so its enum methods
 * depend on that call having run first.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Exposes the B2 field of an EndMarkerClass record as an editable double on polylines that
    /// carry EndMarker xdata.
    /// </summary>
    [Guid("016BEB89-9172-40D2-A7CA-A5702B4B640A")]
    [ProgId("SPDS.Property.ValueB2")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComVisible(true)]
    public class SPDSPropValueB2Class : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect; no other member of this class calls into it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Returns the same identifier as the class's Guid attribute, so the palette and the COM
        /// registration refer to one property.
        /// </summary>
        public void GetGUID(out Guid propGUID)            { propGUID = new Guid("016BEB89-9172-40D2-A7CA-A5702B4B640A"); }
        public void GetDisplayName(out string szName)     { szName = MainClass.lang.EndMark.B2; }
       
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares a double, which matches the boxed double that GetCurrentValueData
            // returns and the cast in SetCurrentValueData.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early return hides the property. Only a lightweight
            // polyline in an open document whose xdata marks it as an EndMarker gets 1.
            bEnabled = 0;
            if (pUnk == null) return;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            // "AcDbPolyline" is the class name of lightweight polylines, so every other entity
            // kind stops here before the cast below.
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            // The COM ObjectID holds the raw object pointer value, and wrapping it in an ObjectId
            // lets the managed XDataClass helpers address the same entity.
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            
            bEnabled = XDataClass.IsEntHasAnyXData(id, EntityTypeEnum.EndMarker) ? 1 : 0;
        }

        public void GetDescription(out string szName)     { szName = ""; }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always 0, so the palette lets the user type a new B2 value.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName) { szName = null; }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, and GetCategoryName ignores propcat, so this
            // property is listed under the program's single category name.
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

        /// <summary>
        /// Sets pVarData to null when pUnk is null or the read throws. It leaves pVarData as passed
        /// in when there is no active document, the entity is not a polyline, or no EndMarkerClass
        /// record is found.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            try
            {
                // The palette receives B2 only when an EndMarkerClass record is read successfully.
                if (XDataClass.XDataRead(id, out EndMarkerClass data))
                    pVarData = data.B2;
            }
            catch
            {
                pVarData = null;
                return;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            // This is a read-modify-write: the whole record is read again, only B2 is replaced,
            // and the record is written back, so the other fields keep their stored values.
            try
            {
                if (XDataClass.XDataRead(id, out EndMarkerClass data))
                {
                    // The cast unboxes and needs a boxed double. For example, a boxed int 5 throws
                    // InvalidCastException, the catch returns, and nothing is written.
                    data.B2 = (double)varData;
                    XDataClass.XDataUpdate(id, data);
                }
            }
            catch (System.Exception) { return; }
            finally 
            {
                // The finally block runs after a successful write, after a swallowed exception,
                // and when no record was found, so the entity is regenerated in each of these
                // cases.
                Utils.RegenEntity(id);
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// These explicit interface members forward to the public methods, so COM calls and direct
        /// calls share one body.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) { GetDisplayName(out name); }
        void IDynamicProperty2.GetDescription(out string description) { GetDescription(out description); }
        void IDynamicProperty2.GetCurrentValueName(out string name) { GetCurrentValueName(out name); }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) { GetCurrentValueData(pUnk, ref varData); }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) { GetCategoryName(propcat, lcid, out categoryName); }
    }


    /// <summary>
    /// Exposes one editable double called Value, shared by LevelMark and LevelPlanMark records on
    /// polylines.
    /// </summary>
    [Guid("13EAAA4B-66F3-4261-8B98-803BB83C55D7")]
    [ProgId("SPDS.Property.Value")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComVisible(true)]
    public class SPDSPropValueClass : IDynamicProperty2, ICategorizeProperties
    {
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Reset to 0 by each IsPropertyEnabled call and reported by IsPropertyReadOnly. Nothing
        /// else here assigns it, so the property stays editable.
        /// </summary>
        int isreadonly;

        public void GetGUID(out Guid propGUID)            { propGUID = new Guid("13EAAA4B-66F3-4261-8B98-803BB83C55D7"); }
        public void GetDisplayName(out string szName)     { szName = MainClass.lang.Props.Value; }
        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            isreadonly = 0;
            if (pUnk == null) return;
            
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);

            // Either of the two record kinds enables the property, because IsEntHasAnyXData
            // receives both types.
            EntityTypeEnum[] tip = new EntityTypeEnum[] { EntityTypeEnum.LevelMark , EntityTypeEnum.LevelPlanMark };
            bEnabled = XDataClass.IsEntHasAnyXData(id, tip) ? 1 : 0;
        }
        
        public void GetDescription(out string szName)     { szName = "";}
        
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = isreadonly;
        }

        public void GetCurrentValueName(out string szName) { szName = null; }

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
            
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            try
            {
                // LevelMarkClass is tried first. If it reads, its Value is returned and the
                // plan-mark record is not consulted.
                if (XDataClass.XDataRead(id, out LevelMarkClass data1))
                {
                    pVarData = data1.Value;
                    return;
                }
                if (XDataClass.XDataRead(id, out LevelPlanMarkerClass data2))
                    pVarData = data2.Value;
            }
            catch
            {
                pVarData = null;
                return;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;

            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            try
            {
                // The two blocks run independently. An entity with both records gets the same new
                // value in each, and one with neither record is only regenerated.
                if (XDataClass.XDataRead(id, out LevelMarkClass data1))
                {
                    // Like the B2 setter, this needs a boxed double. Any other boxed type throws,
                    // and the catch returns before the plan-mark block runs.
                    data1.Value = (double)varData;
                    XDataClass.XDataUpdate(id, data1);
                }
                if (XDataClass.XDataRead(id, out LevelPlanMarkerClass data2))
                {
                    data2.Value = (double)varData;
                    XDataClass.XDataUpdate(id, data2);
                }
            }
            catch (System.Exception) { return; }
            finally
            {
                Utils.RegenEntity(id);
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        void IDynamicProperty2.GetDisplayName(out string name) { GetDisplayName(out name); }
        void IDynamicProperty2.GetDescription(out string description) { GetDescription(out description); }
        void IDynamicProperty2.GetCurrentValueName(out string name) { GetCurrentValueName(out name); }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) { GetCurrentValueData(pUnk, ref varData); }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) { GetCategoryName(propcat, lcid, out categoryName); }

    }


    /// <summary>
    /// Shows the ValueType of a DipKey record as a drop-down list of five localized labels.
    /// </summary>
    [Guid("9825F266-EC92-4ECF-8DD1-C37038D3B856")]
    [ProgId("SPDS.Property.ValueType")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComVisible(true)]
    public class SPDSPropValueTypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Holds the drop-down labels and is filled only by IsPropertyEnabled. Until that call has
        /// passed the polyline check, GetNumPropertyValues reports 0 and GetPropValueName has no
        /// array to index.
        /// </summary>
        private string[] items;

        public void GetGUID(out Guid propGUID)          { propGUID = new Guid("9825F266-EC92-4ECF-8DD1-C37038D3B856"); }
        public void GetDisplayName(out string szName)   { szName = MainClass.lang.Props.AngleType; }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED together with IDynamicEnumProperty makes the palette build a list
            // from GetNumPropertyValues, GetPropValueName and GetPropValueData.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null) return;
            
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);

            // The array is allocated once but its labels are reassigned on every call, so the list
            // shows the strings MainClass.lang holds at the latest enablement check.
            if (items == null)
                items = new string[5];
            // Each label's position is its code: positions 0 to 4 are the values GetPropValueData
            // hands back for these labels.
            items[0] = MainClass.lang.DipKey.Ratio;
            items[1] = MainClass.lang.DipKey.Decimal;
            items[2] = MainClass.lang.DipKey.Percent;
            items[3] = MainClass.lang.DipKey.Permille;
            items[4] = MainClass.lang.DipKey.Degree;

            bEnabled = XDataClass.IsEntHasAnyXData(id, EntityTypeEnum.DipKey) ? 1 : 0;
        }

        public void GetDescription(out string szName) { szName = ""; }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }
       
        public void GetCurrentValueName(out string szName) { szName = null; }

        public void GetNumPropertyValues(out int numValues)
        {
            // Gives 5 once items exists and 0 before, through the null-conditional fallback.
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // Each list entry's value is its index. Picking the label at index 2 passes 2 to
            // SetCurrentValueData, which stores (AngleTypeEnum)2, and GetCurrentValueData later
            // returns (int)ValueType so the palette selects that same entry. The list and
            // AngleTypeEnum line up only when the enum's numeric values follow the label order.
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // i indexes items directly, so it must be below the count that GetNumPropertyValues
            // reported.
            valueName = items[i];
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

        /// <summary>
        /// Unlike the other getters, this one does not check pUnk first. pVarData is left unchanged
        /// when there is no document, no polyline or no DipKeyClass record.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            try
            {
                if (XDataClass.XDataRead(id, out DipKeyClass data))
                    pVarData = (int)data.ValueType;
            }
            catch
            {
                pVarData = null;
                return;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            try
            {
                if (XDataClass.XDataRead(id, out DipKeyClass data))
                {
                    // varData is unboxed to int and then converted to the enum, so the palette
                    // must send back the int index that GetPropValueData supplied.
                    data.ValueType = (AngleTypeEnum)(int)varData;
                    XDataClass.XDataUpdate(id, data);
                }
            }
            catch (System.Exception) { return; }
            finally
            {
                Utils.RegenEntity(id);
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        void IDynamicProperty2.GetDisplayName(out string name) { GetDisplayName(out name); }
        void IDynamicProperty2.GetDescription(out string description) { GetDescription(out description); }
        void IDynamicProperty2.GetCurrentValueName(out string name) { GetCurrentValueName(out name); }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) { GetCurrentValueData(pUnk, ref varData); }
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName) { GetPropValueName(index, out valueName); }
        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData) { GetPropValueData(index, ref varData); }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) { GetCategoryName(propcat, lcid, out categoryName); }
    }

    /// <summary>
    /// Shows the weld assembly type of a WeldAssembly record as localized, read-only text.
    /// </summary>
    [Guid("1A4D929A-3377-4293-A50B-9EE97BA7B478")]
    [ProgId("SPDS.Property.WeldAssemblyType")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComVisible(true)]
    public class SPDSPropWeldAssemblyTypeClass : IDynamicProperty2, ICategorizeProperties
    {
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)            { propGUID = new Guid("1A4D929A-3377-4293-A50B-9EE97BA7B478"); }
        public void GetDisplayName(out string szName)     { szName = MainClass.lang.WeldAssembly.WeldType; }
        /// <summary>
        /// VT_BSTR declares a string, which matches the localized name that GetCurrentValueData
        /// returns instead of the numeric enum.
        /// </summary>
        public void GetCurrentValueType(out ushort varType) { varType = (ushort)VarEnum.VT_BSTR; }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null) return;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);

            // The property appears only for polylines that carry WeldAssembly xdata.
            bEnabled = XDataClass.IsEntHasAnyXData(id, EntityTypeEnum.WeldAssembly) ? 1 : 0;
        }

        public void GetDescription(out string szName)     { szName = ""; }

        /// <summary>
        /// 1 marks the property read-only, so the palette shows the text without an editor.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly) { bReadonly = 1; }

        public void GetCurrentValueName(out string szName) { szName = null; }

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

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity ent = pUnk as AcadEntity;
            if (ent.EntityName != "AcDbPolyline") return;
            AcadLWPolyline line = (AcadLWPolyline)ent;
            ObjectId id = new ObjectId((IntPtr)line.ObjectID);
            try
            {
                // Each of the seven listed WeldAssemblyTypeEnum members maps to its own localized
                // label. Any other value falls to the default case and returns null, which shows
                // an empty field.
                if (XDataClass.XDataRead(id, out WeldAssemblyClass data))
                    switch (data.WeldType)
                    {
                        case WeldAssemblyTypeEnum.LapBoltBolt:
                            pVarData = MainClass.lang.Props.LapBoltBolt; break;
                        case WeldAssemblyTypeEnum.LapBoltPlate:
                            pVarData = MainClass.lang.Props.LapBoltPlate; break;
                        case WeldAssemblyTypeEnum.LapPlatePlate:
                            pVarData = MainClass.lang.Props.LapPlatePlate; break;
                        case WeldAssemblyTypeEnum.ButtPlatePlate:
                            pVarData = MainClass.lang.Props.ButtPlatePlate; break;
                        case WeldAssemblyTypeEnum.TavrPlatePlate:
                            pVarData = MainClass.lang.Props.TavrPlatePlate; break;
                        case WeldAssemblyTypeEnum.AngularPlatePlateNoBevel:
                            pVarData = MainClass.lang.Props.AngularPlatePlateNoBevel; break;
                        case WeldAssemblyTypeEnum.AngularPlatePlateBevel:
                            pVarData = MainClass.lang.Props.AngularPlatePlateBevel; break;
                        default:
                            {
                                pVarData = null;
                                break;
                            }
                    }
            }
            catch
            {
                // A failed read also gives null, so errors and unknown types look the same in the
                // palette.
                pVarData = null;
                return;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {

        }

        public void Disconnect()
        {
            // Drops the sink reference that Connect stored.
            m_pSink = null;
        }

        void IDynamicProperty2.GetDisplayName(out string name) { GetDisplayName(out name); }
        void IDynamicProperty2.GetDescription(out string description) { GetDescription(out description); }
        void IDynamicProperty2.GetCurrentValueName(out string name) { GetCurrentValueName(out name); }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) { GetCurrentValueData(pUnk, ref varData); }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName) { GetCategoryName(propcat, lcid, out categoryName); }
    }

}
