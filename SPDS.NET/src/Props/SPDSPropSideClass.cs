/*
 * Shows a left/right side choice in the AutoCAD Properties palette for lightweight polylines that
 * carry bounding-form or positional-leader XData. IsPropertyEnabled decides whether the row
 * appears, and it also fills the localized choice list that GetNumPropertyValues and
 * GetPropValueName read. A stored side is turned into index 0 for left or 1 for right. A chosen
 * index is turned back into a side, written with XDataUpdate, and the entity is then regenerated.
 * In both directions, bounding-form data is tried before positional-leader data.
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
    [ProgId("SPDS.Property.Side")]
    [Guid("57E85B24-2E29-467A-981C-70CB7E946239")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropSideClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // 57E85B24-2E29-467A-981C-70CB7E946239
            propGUID = new Guid("57E85B24-2E29-467A-981C-70CB7E946239");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.BoundingForm.Side;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED goes with the IDynamicEnumProperty members below, so the value is
            // offered as a pick list built from the items array and not typed in freely.
            varType = (ushort) VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // The value starts at 0, so each early return hides the row: for null input, for no
            // active document and for an entity that is not a polyline.
            bEnabled = 0;
            if (pUnk == null)
                return;

            var acadDoc = AcAp.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;

            var acadEntity = pUnk as AcadEntity;
            // Only lightweight polylines qualify, and their entity name is AcDbPolyline.
            if (acadEntity.EntityName != "AcDbPolyline") return;
            var polyline = acadEntity as AcadLWPolyline;

            // The COM ObjectID is wrapped in a managed ObjectId, which is the handle XDataClass
            // works with.
            var objectId = new AcObjId((IntPtr) polyline.ObjectID);

            // The array is made once and relabelled on every enable check, so the labels follow
            // MainClass.lang. Index 0 is left and index 1 is right, which matches the 0/1 values
            // used when reading and writing.
            if (items == null)
            {
                items = new string[2];
            }
            items[0] = MainClass.lang.Props.Left2;
            items[1] = MainClass.lang.Props.Right2;

            EntityTypeEnum[] ents =
            {
                EntityTypeEnum.BoundingForm,
                EntityTypeEnum.PositionalLeader
            };
            // The result is 1 when IsEntHasAnyXData reports data of either listed type on the
            // polyline, and 0 otherwise.
            bEnabled = XDataClass.IsEntHasAnyXData(objectId, ents) ? 1 : 0;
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

        /// <summary>
        /// Stays null until IsPropertyEnabled has run, and while it is null GetNumPropertyValues
        /// reports 0 choices.
        /// </summary>
        private string[] items;

        public void GetNumPropertyValues(out int numValues)
        {
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // Each choice's data is its own index, so picking the second label passes 1 to
            // SetCurrentValueData.
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, which GetCategoryName labels with the localized App
            // string.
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
            var acadDoc = AcAp.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;

            // The pattern match rejects null and non-entity input. On any rejection pVarData keeps
            // the value the caller passed in.
            if (!(pUnk is AcadEntity acadEntity) || acadEntity.EntityName != "AcDbPolyline")
            {
                return;
            }

            try
            {
                var polyline = acadEntity as AcadLWPolyline;
                var objectId = new AcObjId((IntPtr) polyline.ObjectID);

                // When bounding-form data exists, positional-leader data is never read. Rigth
                // gives 1, while Left or any other side gives 0, so an unknown side shows as the
                // left choice. If neither kind of data is found, pVarData is left untouched.
                if (XDataClass.XDataRead(objectId,
                    out BoundingFormClass boundingForm))
                {
                    switch (boundingForm.Side)
                    {
                        case OrientationSideEnum.Rigth:
                            pVarData = 1;
                            break;
                        case OrientationSideEnum.Left:
                            pVarData = 0;
                            break;
                        default:
                            pVarData = 0;
                            break;
                    }
                }
                else if (XDataClass.XDataRead(objectId,
                    out PositionalLeaderClass positionalLeader))
                {
                    switch (positionalLeader.Orientation)
                    {
                        case OrientationSideEnum.Rigth:
                            pVarData = 1;
                            break;
                        case OrientationSideEnum.Left:
                            pVarData = 0;
                            break;
                        default:
                            pVarData = 0;
                            break;
                    }
                }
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
                if (XDataClass.XDataRead(objectId,
                    out BoundingFormClass boundingForm))
                {
                    // varData is unboxed to int. A value of 0 selects Left, and any other value
                    // selects Rigth (for example 1, from the right choice).
                    boundingForm.Side = (int) varData == 0
                        ? OrientationSideEnum.Left
                        : OrientationSideEnum.Rigth;
                    XDataClass.XDataUpdate(objectId, boundingForm);
                }
                else if (XDataClass.XDataRead(objectId,
                    out PositionalLeaderClass positionalLeader))
                {
                    positionalLeader.Orientation = (int) varData == 0
                        ? OrientationSideEnum.Left
                        : OrientationSideEnum.Rigth;
                    XDataClass.XDataUpdate(objectId, positionalLeader);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Because this is in finally, the entity is regenerated even when no matching
                // XData exists or the update throws.
                Utils.RegenEntity(objectId);
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region Men code

        /// <summary>
        /// These explicit interface members forward to the public methods, so calls through either
        /// path return the same values.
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

        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion Men code
    }
}
