/*
 * Shows the size of positional marks as an editable number in the AutoCAD Properties palette, but
 * only for circles that carry positional-mark XData. IsPropertyEnabled controls whether the row
 * appears. GetCurrentValueData reads PositionalMarkClass.Size through XDataClass, and
 * SetCurrentValueData writes a new size back with XDataUpdate and then regenerates the circle.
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
    [ProgId("SPDS.Property.Size")]
    [Guid("E592C8E5-12E7-495D-BFF2-D0721EE1960B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropSizeClass : IDynamicProperty2, ICategorizeProperties
    {
        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // E592C8E5-12E7-495D-BFF2-D0721EE1960B
            propGUID = new Guid("E592C8E5-12E7-495D-BFF2-D0721EE1960B");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.PositionalMark.Size;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares the value as a double. This matches the boxed double that
            // GetCurrentValueData returns and the unboxing cast in SetCurrentValueData.
            varType = (ushort) VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // The value starts at 0, so each early return hides the row.
            bEnabled = 0;
            if (pUnk == null) return;

            var acadDoc = AcAp.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;

            var acadEntity = pUnk as AcadEntity;
            // Only circles can carry this property, and their entity name is AcDbCircle.
            if (acadEntity.EntityName != "AcDbCircle")
            {
                return;
            }

            var circle = acadEntity as AcadCircle;

            var objectId = new AcObjId((IntPtr) circle.ObjectID);

            EntityTypeEnum[] ents =
            {
                EntityTypeEnum.PositionalMark
            };
            // The row is enabled only when IsEntHasAnyXData finds positional-mark data on the
            // circle.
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

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, which is labelled with the localized App string.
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
            // circle, the method returns with pVarData unchanged.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            var acadDoc = AcAp.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;

            var acadEntity = pUnk as AcadEntity;
            if (acadEntity.EntityName != "AcDbCircle")
            {
                return;
            }

            var circle = acadEntity as AcadCircle;
            var objectId = new AcObjId((IntPtr) circle.ObjectID);

            try
            {
                // If no positional-mark data is found, pVarData keeps the value passed in. It
                // becomes null only when an exception is thrown.
                if (XDataClass.XDataRead(objectId, out PositionalMarkClass positionalMark))
                {
                    pVarData = positionalMark.Size;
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
            if (acadEntity.EntityName != "AcDbCircle") return;

            var circle = acadEntity as AcadCircle;
            var objectId = new AcObjId((IntPtr) circle.ObjectID);

            try
            {
                if (XDataClass.XDataRead(objectId, out PositionalMarkClass positionalMark))
                {
                    // (double) is an unboxing cast, so varData must hold a boxed double. A boxed
                    // int or a string throws here, the catch skips XDataUpdate, and the stored
                    // size stays as it was.
                    positionalMark.Size = (double) varData;
                    XDataClass.XDataUpdate(objectId, positionalMark);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // The circle is regenerated whether or not the new size was written.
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

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion Men code
    }
}
