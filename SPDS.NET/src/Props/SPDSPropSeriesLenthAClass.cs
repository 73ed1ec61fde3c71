/*
 * Exposes a weld joint's series length A as an editable double in the AutoCAD Properties palette
 * through the OPM dynamic property COM interfaces. Each call receives the selected object as a COM
 * entity and accepts it only when it is a lightweight polyline. It then turns the entity's COM
 * ObjectID into a managed ObjectId and reads the WeldJointClass stored in its XData.
 * IsPropertyEnabled enables the row only for the eight angular joint types, GetCurrentValueData
 * returns SeriesLengthA, and SetCurrentValueData writes a new value back into the XData and
 * regenerates the entity.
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
    /// The Guid attribute carries the same value that GetGUID returns, so the two must be kept
    /// identical.
    /// </summary>
    [Guid("A61E3CD8-9D5A-4C2C-BC24-11B8126C0C40")]
    [ProgId("SPDS.Property.SeriesLenthA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropSeriesLenthAClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Holds the sink passed to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        /// <summary>
        /// Explicit interface members like this one only forward to the public method of the same
        /// name, so each behaviour lives in one place.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            this.GetDisplayName(out name);
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("A61E3CD8-9D5A-4C2C-BC24-11B8126C0C40");
        }

        public void GetDisplayName(out string szName)
        {
            // The B property shows this same label, so which of the two appears depends on the
            // joint-type list in each IsPropertyEnabled.
            szName = MainClass.lang.WeldJoint.SeriesLength;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (UInt16)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Disabled is the default, so each of these leaves the property off: a null object, no
            // active document, a non-polyline, missing XData, or a read failure.
            bEnabled = 0;

            if (pUnk == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == EntityClass2Str.GetEntityStringName(EntityTypeEnum.AcDbPolyline))
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEntity;
                // The COM ObjectID number is wrapped in an IntPtr to build the managed ObjectId
                // that XDataClass takes.
                ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out WeldJointClass entity))
                    {
                        // Only the eight angular variants enable this property: factory or
                        // mounting, discrete or solid, visible or invisible. Any other joint type
                        // keeps bEnabled at 0.
                        if (entity.JointType == WeldTypeEnum.AngularFactoryDiscreteInvisible ||
                            entity.JointType == WeldTypeEnum.AngularFactoryDiscreteVisible ||
                            entity.JointType == WeldTypeEnum.AngularFactorySolidInvisible ||
                            entity.JointType == WeldTypeEnum.AngularFactorySolidVisible ||
                            entity.JointType == WeldTypeEnum.AngularMountingDiscreteInvisible ||
                            entity.JointType == WeldTypeEnum.AngularMountingDiscreteVisible ||
                            entity.JointType == WeldTypeEnum.AngularMountingSolidInvisible ||
                            entity.JointType == WeldTypeEnum.AngularMountingSolidVisible)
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
            // Every dispid maps to category 0, and GetCategoryName returns the application
            // category text for any propcat or lcid.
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
            // A null object clears the output, but the later early exits leave pVarData as the
            // caller passed it.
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
                        // Only this branch sets a value. A non-polyline or an entity without weld
                        // XData leaves pVarData untouched, and an exception clears it to null.
                        pVarData = entity.SeriesLengthA;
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
                        entity.SeriesLengthA = System.Convert.ToDouble(varData);
                        // The whole WeldJointClass read above is written back, so its other fields
                        // keep the values they had when read.
                        XDataClass.XDataUpdate(id, entity);
                    }
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    // Runs after success, a failed read or a swallowed exception alike, so the
                    // polyline is always redrawn from whatever XData it now holds.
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
