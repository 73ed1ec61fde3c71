/*
 * Exposes a text rotation as an editable numeric row in the AutoCAD Properties palette, for
 * lightweight polylines that carry positional leader extended data. IsPropertyEnabled decides
 * whether the row is offered, GetCurrentValueData returns the stored TextRotation, and
 * SetCurrentValueData writes a new one. Both paths rebuild an ObjectId from the COM entity and
 * load a PositionalLeaderClass with XDataClass.XDataRead. Writes save it with
 * XDataClass.XDataUpdate and then regenerate the entity.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid here and the one returned by GetGUID must be the same string.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), ComVisible(true), ProgId("SPDS.Property.TextRotation"), Guid("C13BD6E7-9E73-484A-B018-B8E580F48A02"), ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropTextRotationClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("C13BD6E7-9E73-484A-B018-B8E580F48A02");
        }
        public void GetDisplayName(out string szName)
        {
            // The label is taken from MainClass.lang on each call.
            szName = MainClass.lang.Props.TextRot;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares a double, matching the double TextRotation returned and the double
            // unboxing in SetCurrentValueData.
            varType = (int)VarEnum.VT_R8;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Stays 0 for a null object, no active document, a non-polyline or a polyline without
            // positional leader data.
            bEnabled = 0;
            if (pUnk is null)
            {
                return;
            }

            var acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc is null) return;

            var acadEnt = (AcadEntity)pUnk;
            // Only AcDbPolyline entities are checked further; the cast below relies on it.
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                var acadPolyline = (AcadLWPolyline)acadEnt;

#pragma warning disable CS0618 // Type or member is obsolete
                // The COM ObjectID number is turned into a managed ObjectId through IntPtr, using
                // a constructor marked obsolete.
                var selObjId = new ObjectId(new IntPtr(acadPolyline.ObjectID));
#pragma warning restore CS0618 // Type or member is obsolete
                // Only one data kind enables this row, in line with the single
                // PositionalLeaderClass read in both value methods.
                bEnabled = XDataClass.IsEntHasAnyXData(selObjId, new[] { EntityTypeEnum.PositionalLeader }) ? 1 : 0;
            }
        }
        public void GetDescription(out string szName)
        {
            szName = "";
        }
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // 0 keeps the row editable.
            bReadonly = 0;
        }
        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, and GetCategoryName returns the application name
            // regardless of propcat and lcid.
            propcat = 0;
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }
        public void Connect(object pSink)
        {
            // Throws InvalidCastException if the object passed in is not an
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk is null)
            {
                // No entity means an empty value.
                pVarData = null;
                return;
            }

            var doc = Application.DocumentManager.MdiActiveDocument;
            // Without an active document pVarData is returned unchanged.
            if (doc is null) return;

            var acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                var acadPolyline = (AcadLWPolyline)acadEnt;

#pragma warning disable CS0618 // Type or member is obsolete
                var selObjId = new ObjectId(new IntPtr(acadPolyline.ObjectID));
#pragma warning restore CS0618 // Type or member is obsolete
                try
                {
                    if (XDataClass.XDataRead<PositionalLeaderClass>(selObjId, out var xdPositionalText))
                    {
                        // The double is boxed into pVarData; if the read finds no data, pVarData
                        // keeps its incoming value.
                        pVarData = xdPositionalText.TextRotation;
                    }
                }
                catch
                {
                    // A failing read shows as an empty value.
                    pVarData = null;
                }
            }
        }
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk is null)
            {
                return;
            }

            // No active-document check is made before writing.
            var acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                var acadPolyline = (AcadLWPolyline)acadEnt;
#pragma warning disable CS0618 // Type or member is obsolete
                var selObjId = new ObjectId(new IntPtr(acadPolyline.ObjectID));
#pragma warning restore CS0618 // Type or member is obsolete
                try
                {
                    if (XDataClass.XDataRead(selObjId, out PositionalLeaderClass positionalText))
                    {
                        // The cast unboxes and needs an exact double: a boxed integer such as 90
                        // throws InvalidCastException, the catch ignores it, and the rotation
                        // stays as it was.
                        positionalText.TextRotation = (double)varData;
                        XDataClass.XDataUpdate(selObjId, positionalText);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Regenerates the entity even when the write failed.
                    Utils.RegenEntity(selObjId);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
        /// <summary>
        /// The explicit interface members forward to the public methods so both call routes share
        /// one implementation.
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
