/*
 * Shows the external-joint side sign of a transverse weld joint as a list property in AutoCAD's
 * Properties palette, through the OPM COM interfaces. IsPropertyEnabled fills the four choice
 * labels. It enables the property only for lightweight polylines whose DeadJointClass XData has
 * ObjectType 0. GetNumPropertyValues, GetPropValueName and GetPropValueData then describe the
 * list, and each choice's value is its own index. GetCurrentValueData returns the stored
 * SubSignExternal as an int, and SetCurrentValueData writes the picked index back into the same
 * XData and regenerates the entity.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Класс реализующий боковой знак внешнего стыка поперечного сварного соединения - интерфейс OPM
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("9BE6177C-7E75-4B14-9518-0B142A83C389")]
    [ProgId("SPDS.Property.SubSignExternal")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropSubSignExternalClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink given by the palette in Connect and cleared again in Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Choice labels shared by the list methods. It stays null, and the reported count stays
        /// zero, until IsPropertyEnabled has run once.
        /// </summary>
        private string[] items = null;
        /// <summary>
        /// Must give the same GUID as the class's Guid attribute, so that both name this one
        /// property.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("9BE6177C-7E75-4B14-9518-0B142A83C389");
        }
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.DeadJoint.SubSignExternal;
        }
        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // Reports VT_USERDEFINED rather than an integer type. The values offered are the
            // entries supplied by the IDynamicEnumProperty methods below.
            varType = (ushort)VarEnum.VT_USERDEFINED;

            return;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {

            // Starts at 0 so that every early exit below leaves the property disabled: a null
            // object, no active document, a non-polyline entity, missing XData or a thrown
            // exception.
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEntity = (AcadEntity)pUnk;
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)acadEntity;
                // Turns the COM object id into the managed ObjectId that the XData helpers take.
                ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
                try
                {

                    // The labels are rewritten on each call, so they follow the current
                    // MainClass.lang strings. Their order fixes the value each label stands for:
                    // index 1 (CutEnforcement) is stored as (SubsidiarySignEnum)1.
                    if (items == null) { items = new string[4]; }
                    items[0] = MainClass.lang.Props.NoSign;
                    items[1] = MainClass.lang.Props.CutEnforcement;
                    items[2] = MainClass.lang.Props.NoClosedContour;
                    items[3] = MainClass.lang.Props.SmoothTransition;
                    DeadJointClass dajoint;
                    if (XDataClass.XDataRead<DeadJointClass>(objId, out dajoint))
                    {
                        // Enabled only when the polyline carries DeadJointClass XData with
                        // ObjectType 0; any other ObjectType disables it.
                        bEnabled = dajoint.ObjectType == 0 ? 1 : 0;
                    }
                }
                catch
                {
                    bEnabled = 0;
                    return;
                }
            }
        }
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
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

            return;
        }
        public void GetNumPropertyValues(out int numValues)
        {
            numValues = items != null ? items.Length : 0;
        }

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }
        /// <summary>
        /// The data of each list entry is just its index, 0 to 3, which SetCurrentValueData later
        /// casts to SubsidiarySignEnum.
        /// </summary>
        public void GetPropValueData(int i, ref object valueData)
        {
            valueData = i;
            return;
        }
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }
        /// <summary>
        /// Relies on IsPropertyEnabled having filled items, and on i lying between 0 and
        /// items.Length - 1.
        /// </summary>
        public void GetPropValueName(int i, out string valueName)
        {
            valueName = items[i];
            return;
        }
        /// <summary>
        /// Every dispid maps to category 0, whose name GetCategoryName supplies.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
            return;
        }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
            return;
        }
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            // If the polyline has no DeadJointClass XData, pVarData is left as it was passed in;
            // only an exception sets it to null.
            AcadEntity acadEntity = (AcadEntity)pUnk;
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)acadEntity;
                ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
                try
                {
                    DeadJointClass dajoint;
                    if (XDataClass.XDataRead<DeadJointClass>(objId, out dajoint))
                    {
                        // The enum is returned as its int value, which matches the index-based
                        // values from GetPropValueData.
                        pVarData = (int)dajoint.SubSignExternal;
                    }
                }
                catch
                {
                    pVarData = null;
                    return;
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
                AcadLWPolyline polyline = (AcadLWPolyline)acadEntity;
                ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
                try
                {
                    DeadJointClass JointClass;
                    if (XDataClass.XDataRead<DeadJointClass>(objId, out JointClass))
                    {
                        // Read-modify-write of the whole record. varData is the boxed int index
                        // from the list, so picking the NoClosedContour entry (index 2) stores
                        // (SubsidiarySignEnum)2.
                        JointClass.SubSignExternal = (SubsidiarySignEnum)(int)varData;
                        XDataClass.XDataUpdate<DeadJointClass>(objId, JointClass);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs whether the update succeeded, threw or found no XData, so the polyline
                    // is regenerated after every set attempt.
                    Utils.RegenEntity(objId);
                }
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }

    }
}
