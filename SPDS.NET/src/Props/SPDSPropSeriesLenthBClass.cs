/*
 * Exposes a weld joint's series length B as an editable double in the AutoCAD Properties palette
 * through the OPM dynamic property COM interfaces. The selected COM entity must be a lightweight
 * polyline. Its ObjectID is converted to a managed ObjectId, which is used to read and write the
 * WeldJointClass kept in the entity's XData. IsPropertyEnabled turns the row on only for the eight
 * butt joint types. GetCurrentValueData returns SeriesLengthB, and SetCurrentValueData stores a
 * new value, updates the XData and regenerates the polyline.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using System;
using System.Runtime.InteropServices;
using SPDS.NET;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Props
{
    /// <summary>
    /// GetGUID must report the same Guid as this attribute.
    /// </summary>
    [Guid("E381058F-6231-45DD-9652-0EE24F820607")]
    [ProgId("SPDS.Property.SeriesLenthB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropSeriesLenthBClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Receives the sink in Connect and is set back to null by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        /// <summary>
        /// Forwards to the public GetDisplayName, as the other explicit members forward to their
        /// public counterparts.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            this.GetDisplayName(out name);
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("E381058F-6231-45DD-9652-0EE24F820607");
        }

        public void GetDisplayName(out string szName)
        {
            // The label is shared with the A property, so only the butt-type check in
            // IsPropertyEnabled separates this row from that one.
            szName = MainClass.lang.WeldJoint.SeriesLength;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 tells the palette the value is a double.
            varType = (UInt16)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts as disabled, so every early return and the catch leave the property off.
            bEnabled = 0;

            if (pUnk == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == EntityClass2Str.GetEntityStringName(EntityTypeEnum.AcDbPolyline))
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEntity;
                // Builds the managed ObjectId from the COM ObjectID so that XDataClass can find
                // the entity's weld data.
                ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out WeldJointClass entity))
                    {
                        // Enabled only for butt joints, factory or mounting, discrete or solid,
                        // visible or invisible. Every other joint type, including the angular
                        // ones, stays disabled.
                        if (
                            entity.JointType == WeldTypeEnum.ButtFactoryDiscreteInvisible ||
                            entity.JointType == WeldTypeEnum.ButtFactoryDiscreteVisible ||
                            entity.JointType == WeldTypeEnum.ButtFactorySolidInvisible ||
                            entity.JointType == WeldTypeEnum.ButtFactorySolidVisible ||
                            entity.JointType == WeldTypeEnum.ButtMountingDiscreteInvisible ||
                            entity.JointType == WeldTypeEnum.ButtMountingDiscreteVisible ||
                            entity.JointType == WeldTypeEnum.ButtMountingSolidInvisible ||
                            entity.JointType == WeldTypeEnum.ButtMountingSolidVisible)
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
        }

        public void GetDescription(out string szName) { szName = ""; }

        void IDynamicProperty2.GetDescription(out string description)
        {
            this.GetDescription(out description);
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Never read-only, so an enabled row can always be edited.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            this.GetCurrentValueName(out name);
        }

        public void MapPropertyToCategory(System.Int32 dispid, out System.Int32 propcat)
        {
            // All properties go to category 0, and GetCategoryName names it with the application
            // text no matter which propcat or lcid arrives.
            propcat = 0;
        }

        void ICategorizeProperties.GetCategoryName(System.Int32 propcat, System.UInt32 lcid, out System.String categoryName)
        {
            this.GetCategoryName(propcat, lcid, out categoryName);
        }

        public void GetCategoryName(System.Int32 propcat, System.UInt32 lcid, out System.String categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }
        public void Connect(System.Object pSink)
        {
            this.m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        void IDynamicProperty2.GetCurrentValueData(Object pUnk, ref Object pVarData)
        {
            this.GetCurrentValueData(pUnk, ref pVarData);
        }
        public void GetCurrentValueData(Object pUnk, ref Object pVarData)
        {
            // With no object the value is cleared. A missing document, a non-polyline or absent
            // XData returns without touching pVarData.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == EntityClass2Str.GetEntityStringName(EntityTypeEnum.AcDbPolyline))
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEntity;
                ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out WeldJointClass entity))
                    {
                        // Returns the stored double as-is. If reading the XData throws, the catch
                        // sets the value to null.
                        pVarData = entity.SeriesLengthB;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        void IDynamicProperty2.SetCurrentValueData(object pUnk, object varData)
        {
            this.SetCurrentValueData(pUnk, varData);
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == EntityClass2Str.GetEntityStringName(EntityTypeEnum.AcDbPolyline))
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEntity;
                ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out WeldJointClass entity))
                    {
                        entity.SeriesLengthB = System.Convert.ToDouble(varData);
                        // Stores the full object read above, so only SeriesLengthB changes.
                        XDataClass.XDataUpdate(id, entity);
                    }
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    // The finally block regenerates the entity even when the read failed or an
                    // exception was swallowed.
                    Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            this.m_pSink = null;
        }
    }
}
