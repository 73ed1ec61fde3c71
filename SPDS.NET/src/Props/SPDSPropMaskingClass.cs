/*
 * Shows one yes/no property in the AutoCAD Properties palette for lightweight polylines that carry
 * LevelPlanMark extended data. The palette calls IsPropertyEnabled to decide whether to show the
 * row, GetCurrentValueData to fill it, and SetCurrentValueData when the user edits it. Reading and
 * writing both go through XDataClass, which loads and stores the LevelPlanMarkerClass kept on the
 * polyline. Every write ends with a regen of the entity so the drawing picks up the changed flag.
 * Labels come from the MainClass.lang strings.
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
    [Guid("D5951839-19A7-4A2B-8B3F-EF34BF486E2E")]
    [ProgId("SPDS.Property.Masking")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropMaskingClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink handed over by the palette in Connect and released again in
        /// Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;
        public void GetGUID(out Guid propGUID)
        {
            // Must stay equal to the Guid attribute on the class, so the identity the palette asks
            // for matches the registered COM class.
            propGUID = new Guid("D5951839-19A7-4A2B-8B3F-EF34BF486E2E");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.Mask;
        }


        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Reports 1 only when there is an active document, the object's EntityName is AcDbPolyline
        /// and that polyline has LevelPlanMark extended data. Any other entity name falls through
        /// the switch and leaves 0, which keeps the row hidden.
        /// </summary>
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
                    // Turns the COM object's numeric ID into a managed ObjectId so the
                    // extended-data helpers can find the entity in the database.
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    bEnabled = XDataClass.IsEntHasAnyXData(objID, EntityTypeEnum.LevelPlanMark) ? 1 : 0;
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
            // Returns the same category name whatever propcat or lcid is passed in.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// pVarData becomes null only for a null object or when reading throws. It stays as it was
        /// when no document is active or the polyline holds no readable LevelPlanMarkerClass.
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
                        if (XDataClass.XDataRead(objID, out LevelPlanMarkerClass lpMarker))
                        {
                            pVarData = lpMarker.Mask;
                        }
                    }
                    catch
                    {
                        pVarData = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads the stored marker, replaces its Mask, writes it back and regenerates the entity.
        /// The finally block runs the regen even when reading or writing throws, and the exception
        /// itself is discarded.
        /// </summary>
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
                        if (XDataClass.XDataRead(objID, out LevelPlanMarkerClass lpMarker))
                        {
                            // Convert.ToBoolean takes the palette's boxed bool and also plain
                            // numbers, where any non-zero value becomes true.
                            lpMarker.Mask = Convert.ToBoolean(varData);
                            XDataClass.XDataUpdate(objID, lpMarker);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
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
        /// These explicit interface members pass each call to the public method of the same name,
        /// so both call paths give the same answers.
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
