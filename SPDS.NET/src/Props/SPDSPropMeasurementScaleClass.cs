/*
 * Shows a numeric measurement-scale property in the AutoCAD Properties palette for lightweight
 * polylines that carry either AreaMark or LevelMark extended data. IsPropertyEnabled decides
 * whether the row appears, GetCurrentValueData fills it and SetCurrentValueData stores the edited
 * value. Both of the last two try AreaMarkerClass first and fall back to LevelMarkClass, so a
 * polyline that reads as an area marker is never handled as a level marker. Every write ends with
 * a regen of the entity.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    [Guid("900E9381-2FA5-4755-AA2C-9BAD0D00B1F9")]
    [ProgId("SPDS.Property.MeasurementScale")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropMeasurementScaleClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Sink passed in by Connect and set back to null by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;
        public void GetGUID(out Guid propGUID)
        {
            // Kept equal to the class's Guid attribute so the palette sees the registered
            // identity.
            propGUID = new Guid("900E9381-2FA5-4755-AA2C-9BAD0D00B1F9");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.MeasurementScale;
        }


        public void GetCurrentValueType(out ushort varType)
        {
            // Declares the value as a double, which is the type SetCurrentValueData unboxes.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null) return;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEnt = ((AcadEntity)pUnk);
            switch (acadEnt.EntityName)
            {
                case "AcDbPolyline":
                    var plObject = (AcadLWPolyline)acadEnt;
                    // Turns the COM object ID into a managed ObjectId for the extended-data
                    // lookups below.
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    // The row shows if the polyline has either kind of marker data, because
                    // IsEntHasAnyXData checks the whole list. The read and write methods below
                    // handle only these two marker classes.
                    EntityTypeEnum[] entityTypesEnums = new EntityTypeEnum[]
                    {
                        EntityTypeEnum.AreaMark,
                        EntityTypeEnum.LevelMark
                    };
                    bEnabled = XDataClass.IsEntHasAnyXData(objID, entityTypesEnums) ? 1 : 0;
                    break;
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
            propcat = 0;// №0 реализовано в ICategorizeProperties.
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Returns the same category name whatever category number or locale is asked for.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// pVarData becomes null for a null object or when reading throws. It stays unchanged when
        /// no document is active or neither marker class can be read.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEnt = ((AcadEntity)pUnk);
            switch (acadEnt.EntityName)
            {
                case "AcDbPolyline":
                    var plObject = (AcadLWPolyline)acadEnt;
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    try
                    {
                        // The area marker is checked first, and returning here skips the
                        // level-marker read. If both could be read, the area marker's scale is the
                        // one shown.
                        if (XDataClass.XDataRead(objID, out AreaMarkerClass areaMarker))
                        {
                            pVarData = areaMarker.MeasurementScale;
                            return;
                        }
                        if (XDataClass.XDataRead(objID, out LevelMarkClass levelMarker))
                        {
                            pVarData = levelMarker.MeasurementScale;
                            return;
                        }
                    }
                    catch
                    {
                        pVarData = null;
                    }
                    break;
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity acadEnt = (AcadEntity)pUnk;
            switch (acadEnt.EntityName)
            {
                case "AcDbPolyline":
                    var plObject = (AcadLWPolyline)acadEnt;
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    try
                    {
                        if (XDataClass.XDataRead(objID, out AreaMarkerClass areaMarker))
                        {
                            // The cast unboxes directly, so varData must arrive as a boxed double.
                            // Any other boxed type throws InvalidCastException, which the empty
                            // catch absorbs, and the stored value stays unchanged.
                            areaMarker.MeasurementScale = (double)varData;
                            XDataClass.XDataUpdate(objID, areaMarker);
                            // Returning from inside the try still runs the finally block, so the
                            // regen happens on this path too.
                            return;
                        }
                        if (XDataClass.XDataRead(objID, out LevelMarkClass levelMarker))
                        {
                            levelMarker.MeasurementScale = (double)varData;
                            XDataClass.XDataUpdate(objID, levelMarker);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Runs on every path through the try, including failures and a polyline
                        // that matched neither marker class.
                        Utils.RegenEntity(objID);
                    }
                    break;
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members forward to the public methods above, so palette calls
        /// through either interface get the same results.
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
