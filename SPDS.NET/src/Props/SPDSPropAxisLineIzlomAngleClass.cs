/*
 * Lets the properties palette show and edit one kink angle of an axis line or axis arc drawn as a
 * lightweight polyline, in degrees. The object keeps the angle in radians in the entity's XData.
 * Each instance is bound to either the begin or the end marker by the side passed to the
 * constructor. Reading tries the axis-line record first and the axis-arc record second. Writing
 * changes only the chosen angle, stores the record back into XData and always asks for the entity
 * to be regenerated.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [Guid("428CAB3C-FAA7-4B76-87CA-9D88B4BB358B")]
    [ProgId("SPDS.Property.AxisLineIzlomOffset")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    public class SPDSPropAxisLineIzlomAngleClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Selects which of the two kink angles the instance shows and edits: Begin maps to
        /// IzlomBegAngle, any other value to IzlomEndAngle.
        /// </summary>
        private readonly AxisMarkerSideEnum _markerSide;

        public SPDSPropAxisLineIzlomAngleClass(AxisMarkerSideEnum markerSide)
        {
            _markerSide = markerSide;
        }

        /// <summary>
        /// Returns the same GUID as the class attribute, so the palette's identity for the property
        /// matches the registered COM class.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("428CAB3C-FAA7-4B76-87CA-9D88B4BB358B");
        }

        public void GetDisplayName(out string szName)
        {
            // The caption depends on the side, so begin and end instances appear as two separate
            // rows in the palette.
            szName = _markerSide == AxisMarkerSideEnum.Begin ? MainClass.lang.Axis.IzlomBegAngle : MainClass.lang.Axis.IzlomEndAngle;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declaring a double (VT_R8) is what lets SetCurrentValueData unbox varData with a
            // plain (double) cast.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            // Only lightweight polylines qualify; other entity types leave the property disabled
            // (0).
            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;
            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
            EntityTypeEnum[] ents = { EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };
            // Enabled only when the polyline carries axis-line or axis-arc XData, so ordinary
            // polylines never show this row.
            bEnabled = XDataClass.IsEntHasAnyXData(objId, ents) ? 1 : 0;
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
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            // Cleared first, so that a missing axis record or a failed read leaves the palette
            // cell empty rather than showing a stale value.
            pVarData = null;

            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;

            try
            {
                ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);

                // An axis-line match returns at once, so the arc record is read only when the
                // entity is not an axis line.
                if (XDataClass.XDataRead(objId, out AxisLineClass axl))
                {
                    // The stored radians are turned into degrees for display, for example π/4
                    // becomes 45.
                    pVarData = _markerSide == AxisMarkerSideEnum.Begin ? SupportClass.ToDegree(axl.IzlomBegAngle) : SupportClass.ToDegree(axl.IzlomEndAngle);
                    return;
                }

                if (XDataClass.XDataRead(objId, out AxisArcClass axa))
                {
                    pVarData = _markerSide == AxisMarkerSideEnum.Begin ? SupportClass.ToDegree(axa.IzlomBegAngle) : SupportClass.ToDegree(axa.IzlomEndAngle);
                }
            }
            catch
            {
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;
            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;
            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
            try
            {
                if (XDataClass.XDataRead(objId, out AxisLineClass axl))
                {
                    if (_markerSide == AxisMarkerSideEnum.Begin)
                    {
                        // The degrees typed in are stored as radians, for example 30 becomes about
                        // 0.5236; a non-double value makes the cast throw, and the empty catch
                        // then drops the edit.
                        axl.IzlomBegAngle = SupportClass.ToRadian((double)varData);
                    }
                    else
                    {
                        axl.IzlomEndAngle = SupportClass.ToRadian((double)varData);
                    }
                    // Writes the whole modified record back, so the other axis settings are kept
                    // as they were read.
                    XDataClass.XDataUpdate(objId, axl);
                }
                else if (XDataClass.XDataRead(objId, out AxisArcClass axa))
                {
                    if (_markerSide == AxisMarkerSideEnum.Begin)
                    {
                        axa.IzlomBegAngle = SupportClass.ToRadian((double)varData);
                    }
                    else
                    {
                        axa.IzlomEndAngle = SupportClass.ToRadian((double)varData);
                    }
                    XDataClass.XDataUpdate(objId, axa);
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even when the entity had no axis record or the update threw, so the drawing
                // is refreshed in every case.
                Utils.RegenEntity(objId);
            }
        }

        public void Disconnect()
        {
        }
    }
}
