/*
 * Makes the step value of a thermo-insulation bounding form, stored as extended data on a
 * lightweight polyline, editable as a double in AutoCAD's Properties palette. IsPropertyEnabled
 * decides whether the palette lists it, GetCurrentValueData supplies TI_StepRatio, and
 * SetCurrentValueData stores a new value. Each method resolves the COM entity to a managed
 * ObjectId and parses a BoundingFormClass from it with XDataClass.XDataRead. Each acts only for
 * FormType ThermoInsulation. A write saves the entire form through XDataUpdate and regenerates the
 * entity.
 */
using System;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.EditorInput;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Props
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IDynamicProperty2))]
    [ProgId("SPDS.Property.ElementStep"), Guid("D4B4F022-F88C-46A7-B282-1574A472BCED")]
    public class SPDSPropElementStepClass: IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Receives the palette's notification sink in Connect and holds it until Disconnect resets
        /// it to null.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        public void GetGUID(out Guid propGUID)
        {
            // Identical to the class's Guid attribute, so the property and its COM class are
            // identified by the same value.
            propGUID = new Guid("D4B4F022-F88C-46A7-B282-1574A472BCED");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.BoundingForm.ElementStep;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;    // Double
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Begins hidden. Each early exit keeps it that way: null object, no active document, a
            // non-polyline entity, or unreadable extended data.
            bEnabled = 0;
            if (pUnk == null) return;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadP = (AcadLWPolyline)acadEnt;
                // Builds the managed ObjectId from the COM ObjectID number so XDataClass can find
                // the entity.
                ObjectId _id = new ObjectId(new IntPtr(acadP.ObjectID));

                try
                {
                    BoundingFormClass _bfc;
                    // A false result means the polyline holds no readable form, so the field is
                    // not offered.
                    if (XDataClass.XDataRead(_id, out _bfc))
                    {
                        switch (_bfc.FormType)
                        {
                            // The step field is enabled only for thermo-insulation forms, and any
                            // other FormType disables it.
                            case BoundingFormTypeEnum.ThermoInsulation:
                                bEnabled = 1;
                                break;

                            default:
                                bEnabled = 0;
                                break;
                        }
                    }
                }
                catch
                {
                    // Exceptions from reading the extended data are swallowed and leave the field
                    // disabled.
                    bEnabled = 0;
                }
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
            // Every dispid returns category 0, and GetCategoryName returns the application's
            // category name whatever it receives, so the field is always grouped there.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, System.UInt32 lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Puts TI_StepRatio in pVarData for a thermo-insulation polyline. A null entity or an
        /// exception gives null. No active document, a non-polyline, no form, or another FormType
        /// leaves pVarData as the caller set it.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;

            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadP = (AcadLWPolyline)acadEnt;
                ObjectId _id = new ObjectId(new IntPtr(acadP.ObjectID));

                try
                {
                    BoundingFormClass _bfc;
                    if (XDataClass.XDataRead(_id, out _bfc))
                    {
                        switch (_bfc.FormType)
                        {
                            case BoundingFormTypeEnum.ThermoInsulation:
                                pVarData = _bfc.TI_StepRatio;
                                break;
                        }
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Reads the current form, replaces TI_StepRatio, and writes the form back whole. For a
        /// non-ThermoInsulation form, the write-back stores it unchanged.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;

            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline acadP = (AcadLWPolyline)acadEnt;
                ObjectId _id = new ObjectId(new IntPtr(acadP.ObjectID));

                try
                {
                    BoundingFormClass _bfc;
                    if (XDataClass.XDataRead(_id, out _bfc))
                    {
                        switch (_bfc.FormType)
                        {
                            case BoundingFormTypeEnum.ThermoInsulation:
                                // The unboxing cast accepts only a boxed double. Any other variant
                                // type throws, the empty catch absorbs the exception, and the
                                // stored form stays as it was.
                                _bfc.TI_StepRatio = (double)varData;
                                break;
                        }

                        // Saves every field of the form, not just the step, because the whole
                        // object read above is written back.
                        XDataClass.XDataUpdate<BoundingFormClass>(_id, _bfc);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // Executes whether or not the update succeeded, so the polyline is regenerated
                    // after every edit attempt.
                    ObjectId ID = new ObjectId(new IntPtr(acadP.ObjectID));
                    Utils.RegenEntity(ID);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members forward to the public methods with the same names, so
        /// both call routes share one implementation.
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
    }
}
