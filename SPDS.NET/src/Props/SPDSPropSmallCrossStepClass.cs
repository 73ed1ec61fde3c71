/*
 * Shows the small cross step of weld joints as a numeric value in the Properties palette, for
 * lightweight polylines. The row is enabled only when the polyline's weld-joint XData has one of
 * the four angular mounting joint types. GetCurrentValueData and SetCurrentValueData read the
 * WeldJointClass through XDataClass without testing the read's result, and their catch blocks
 * absorb any failure on that path. Every write attempt ends with a regen of the polyline.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcObjId = Autodesk.AutoCAD.DatabaseServices.ObjectId;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [ProgId("SPDS.Property.SmallCrossStep")]
    [Guid("8EDD7E6B-8BB7-4AAA-B236-66F6C9073A5C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropSmallCrossStepClass : IDynamicProperty2, ICategorizeProperties
    {
        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // 8EDD7E6B-8BB7-4AAA-B236-66F6C9073A5C
            propGUID = new Guid("8EDD7E6B-8BB7-4AAA-B236-66F6C9073A5C");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.WeldJoint.SmallCrossStep;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares the value as a double, matching the SmallCrossStep value returned
            // below.
            varType = (ushort) VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // The value starts at 0, so early returns and the catch keep the row hidden.
            bEnabled = 0;
            if (pUnk == null) return;

            var acadDoc = AcAp.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;

            var acadEntity = pUnk as AcadEntity;
            // Only lightweight polylines are considered, and their entity name is AcDbPolyline.
            if (acadEntity.EntityName != "AcDbPolyline") return;

            var polyline = acadEntity as AcadLWPolyline;
            var objectId = new AcObjId((IntPtr) polyline.ObjectID);

            try
            {
                if (XDataClass.XDataRead(objectId,
                    out WeldJointClass weldJoint))
                {
                    // The joint type must be one of the four angular mounting variants (solid or
                    // discrete, visible or invisible). Weld-joint data of any other type leaves
                    // the row disabled.
                    if (weldJoint.JointType == WeldTypeEnum.AngularMountingSolidVisible ||
                        weldJoint.JointType == WeldTypeEnum.AngularMountingSolidInvisible ||
                        weldJoint.JointType == WeldTypeEnum.AngularMountingDiscreteVisible ||
                        weldJoint.JointType == WeldTypeEnum.AngularMountingDiscreteInvisible)
                    {
                        bEnabled = 1;
                    }
                }
            }
            catch
            {
                bEnabled = 0;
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
            // Every dispid maps to category 0, which carries the localized App name.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        #endregion

        private IDynamicPropertyNotify2 m_pSink;

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2) pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Null input clears the value. When there is no active document or the entity is not a
            // polyline, pVarData is left as passed.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            var acadDoc = AcAp.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;

            var acadEntity = pUnk as AcadEntity;
            if (acadEntity.EntityName != "AcDbPolyline")
            {
                return;
            }

            var polyline = acadEntity as AcadLWPolyline;
            var objectId = new AcObjId((IntPtr) polyline.ObjectID);

            try
            {
                // XDataRead's return value is not tested, and the step is taken from whatever
                // weldJoint holds afterwards. Any exception on this path lands in the catch, which
                // reports null.
                XDataClass.XDataRead(objectId,
                    out WeldJointClass weldJoint);

                pVarData = weldJoint.SmallCrossStep;
            }
            catch
            {
                pVarData = null;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            var acadEntity = pUnk as AcadEntity;
            if (acadEntity.EntityName != "AcDbPolyline") return;

            var polyline = acadEntity as AcadLWPolyline;
            var objectId = new AcObjId((IntPtr) polyline.ObjectID);

            try
            {
                // Here too the read's result is not tested. The step is set on whatever the read
                // produced and written back, and any exception skips the rest of the try.
                XDataClass.XDataRead(objectId,
                    out WeldJointClass weldJoint);

                weldJoint.SmallCrossStep = Convert.ToDouble(varData);
                XDataClass.XDataUpdate(objectId, weldJoint);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Because this is in finally, the polyline is regenerated on every path once its
                // id is built, including failed writes.
                Utils.RegenEntity(objectId);
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region Men code

        /// <summary>
        /// These explicit interface members forward to the public methods, so both call paths
        /// agree.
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

        #endregion Men code
    }
}
