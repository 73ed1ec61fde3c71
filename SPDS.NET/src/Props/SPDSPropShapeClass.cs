/*
 * Exposes the shape of a positional mark as a drop-down choice in the AutoCAD Properties palette
 * through the OPM dynamic and enum property COM interfaces. The selected object must be a circle.
 * IsPropertyEnabled fills the items array with the three localized shape names and enables the row
 * when the circle carries positional mark XData. The enum methods then serve those names by index
 * and give each choice its own index as its value. GetCurrentValueData maps the stored Shape to 0,
 * 1 or 2. SetCurrentValueData maps a chosen index back to a shape, writes the PositionalMarkClass
 * into the XData and regenerates the circle.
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
    /// The Guid attribute holds the same value that GetGUID returns.
    /// </summary>
    [Guid("A0F00E6D-15DB-4EE9-A566-ABB7A2E53198")]
    [ProgId("SPDS.Property.Shape")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropShapeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Keeps the sink given to Connect until Disconnect sets it to null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        /// <summary>
        /// Each explicit interface member only forwards to the public method of the same name.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            this.GetDisplayName(out name);
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("A0F00E6D-15DB-4EE9-A566-ABB7A2E53198");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.PositionalMark.Shape;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED is used instead of a numeric type. The list of choices and their
            // values comes from GetNumPropertyValues, GetPropValueName and GetPropValueData.
            varType = (UInt16)VarEnum.VT_USERDEFINED;
        }

        /// <summary>
        /// Holds the names shown in the list: index 0 is Circle, 1 is Square and 2 is Rhomb. It
        /// stays null until IsPropertyEnabled first sees a circle, and each such call refills the
        /// three texts from the current language resources.
        /// </summary>
        string[] items;
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Disabled by default, so a null object, no active document or a non-circle leaves the
            // property off.
            bEnabled = 0;

            if (pUnk == null)
                return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == EntityClass2Str.GetEntityStringName(EntityTypeEnum.AcDbCircle))
            {
                Autodesk.AutoCAD.Interop.Common.AcadCircle circle = (Autodesk.AutoCAD.Interop.Common.AcadCircle)acadEntity;
                // Converts the COM ObjectID to the managed ObjectId that the XData helpers take.
                ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)circle.ObjectID);

                if (items == null)
                {
                    items = new string[3];
                }

                items[0] = MainClass.lang.PositionalMark.Circle;
                items[1] = MainClass.lang.PositionalMark.Square;
                items[2] = MainClass.lang.PositionalMark.Rhomb;

                // Enabling only checks that positional mark XData is present. The data itself is
                // not read here, and no exception handling surrounds the check.
                if (XDataClass.IsEntHasAnyXData(id, new EntityTypeEnum[] { EntityTypeEnum.PositionalMark }))
                {
                    bEnabled = 1;
                }
                else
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

        public void GetNumPropertyValues(out System.Int32 numValues)
        {
            // Before any circle has been checked, items is null and the list reports zero choices.
            numValues = items?.Length ?? 0;
        }

        void IDynamicEnumProperty.GetPropValueName(System.Int32 index, out System.String valueName)
        {
            this.GetPropValueName(index, out valueName);
        }

        void IDynamicEnumProperty.GetPropValueData(System.Int32 index, ref System.Object varData)
        {
            this.GetPropValueData(index, ref varData);
        }

        public void GetPropValueData(System.Int32 i, ref System.Object valueData)
        {
            // Each choice's value is its own index, the same number that GetCurrentValueData
            // returns and that SetCurrentValueData switches on. For example, picking Square yields
            // 1.
            valueData = i;
        }

        public void GetPropValueName(System.Int32 i, out System.String valueName)
        {
            // Indexes items directly, so the array must already be filled and i must lie between 0
            // and 2.
            valueName = items[i];
        }

        public void MapPropertyToCategory(System.Int32 dispid, out System.Int32 propcat)
        {
            // Every dispid goes to category 0, and GetCategoryName returns the application text
            // for any propcat or lcid.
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
            // With no active document, pVarData is returned unchanged.
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == EntityClass2Str.GetEntityStringName(EntityTypeEnum.AcDbCircle))
            {
                Autodesk.AutoCAD.Interop.Common.AcadCircle circle = (Autodesk.AutoCAD.Interop.Common.AcadCircle)acadEntity;
                ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)circle.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out PositionalMarkClass entity))
                    {
                        // These numbers must match the order of items, so that the palette shows
                        // the matching name. A shape outside these three cases leaves pVarData
                        // unchanged.
                        switch (entity.Shape)
                        {
                            case PositionalMarkShapeEnum.Circle:
                                pVarData = 0;
                                break;
                            case PositionalMarkShapeEnum.Square:
                                pVarData = 1;
                                break;
                            case PositionalMarkShapeEnum.Rhomb:
                                pVarData = 2;
                                break;
                        }
                    }
                }
                catch
                {
                    // A failed read clears the displayed value to null.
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

            if (acadEntity.EntityName == EntityClass2Str.GetEntityStringName(EntityTypeEnum.AcDbCircle))
            {
                Autodesk.AutoCAD.Interop.Common.AcadCircle circle = (Autodesk.AutoCAD.Interop.Common.AcadCircle)acadEntity;
                ObjectId id = new Autodesk.AutoCAD.DatabaseServices.ObjectId((System.IntPtr)circle.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out PositionalMarkClass entity))
                    {
                        // The chosen index may arrive boxed as any numeric type, and
                        // Convert.ToInt32 normalizes it. For example, choosing Rhomb passes 2,
                        // which sets Rhomb below.
                        switch (Convert.ToInt32(varData))
                        {
                            case 0:
                                entity.Shape = PositionalMarkShapeEnum.Circle;
                                break;
                            case 1:
                                entity.Shape = PositionalMarkShapeEnum.Square;
                                break;
                            case 2:
                                entity.Shape = PositionalMarkShapeEnum.Rhomb;
                                break;
                            // Any other integer, such as 5, falls back to Circle and does not keep
                            // the previous shape.
                            default:
                                entity.Shape = PositionalMarkShapeEnum.Circle;
                                break;
                        }
                        // Writes the whole PositionalMarkClass back, so only Shape differs from
                        // what was read.
                        XDataClass.XDataUpdate(id, entity);
                    }
                }
                catch (Exception ex)
                {

                }
                finally
                {
                    // Redraws the circle after success, a failed read or a swallowed exception
                    // alike.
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
