/*
 * Exposes the shape of a break line (linear, curvilinear or cylindrical) as a drop-down in the
 * AutoCAD Properties palette through the OPM dynamic-property interfaces. IsPropertyEnabled
 * accepts only lightweight polylines whose Break xdata is present and not flagged IsRec. It also
 * refreshes the three localized labels, which are served by position. GetCurrentValueData maps the
 * stored BreakTypeEnum to position 0, 1 or 2. SetCurrentValueData maps a chosen position back,
 * rewrites only the xdata and regenerates the entity.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using AcCore = Autodesk.AutoCAD.ApplicationServices.Core;
using AcInterop = Autodesk.AutoCAD.Interop.Common;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace SPDS.NET.Props
{
    /// <summary>
    /// GetGUID must return this same GUID.
    /// </summary>
    [Guid("B72E741A-E5BB-42A0-83EE-9308C9767EE2"), ClassInterface(ClassInterfaceType.None), ProgId("SPDS.Property.Form"), ComDefaultInterface(typeof(IDynamicProperty2)), ComVisible(true)]
    public class SPDSPropFormClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect; nothing else here reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Records the last position set by GetCurrentValueData.
        /// </summary>
        private int index = 0;

        private string[] items;

        #region Implementation of IDynamicProperty

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("B72E741A-E5BB-42A0-83EE-9308C9767EE2");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Break.BreakType;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;

            // Check if is active document
            Document dbDoc = AcCore.Application.DocumentManager.MdiActiveDocument;
            if (dbDoc == null) return;

            // This hard cast throws for any object that is not an AcadEntity. A non-null entity of
            // another kind only leaves the property disabled through the name check below.
            AcInterop.AcadEntity ant = (AcInterop.AcadEntity)pUnk;
            if (ant.EntityName != RXClass.GetClass(typeof(Polyline)).Name) return;
            AcInterop.AcadLWPolyline acadPolyline = (AcInterop.AcadLWPolyline)ant;
            var plID = new ObjectId((IntPtr)acadPolyline.ObjectID);

            // The labels are reassigned on every check, so they follow the current language. Until
            // the first successful check, the list reports zero entries.
            if (items == null)
                items = new string[3];
            items[0] = MainClass.lang.Props.Linear;
            items[1] = MainClass.lang.Props.Curvilinear;
            items[2] = MainClass.lang.Props.Cylindrical;

            // A missing Break xdata and one with IsRec set both yield 0, so breaks flagged IsRec
            // never show this choice.
            bEnabled = XDataClass.XDataRead(plID, out BreakClass breakClass) && !breakClass.IsRec ? 1 : 0;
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

        #endregion

        #region Implementation of IDynamicEnumProperty

        public void GetNumPropertyValues(out int numValues)
        {
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            valueName = items[i];
        }

        #endregion

        #region Implementation of IDynamicProperty2

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        #endregion

        #region Implementation of ICategorizeProperties

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        #endregion

        #region Implementation of IDynamicProperty2

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Check if is active document
            Document dbDoc = AcCore.Application.DocumentManager.MdiActiveDocument;
            if (dbDoc == null) return;
            if (!(pUnk is AcInterop.AcadLWPolyline acadPolyline)) return;

            var plID = new ObjectId((IntPtr)acadPolyline.ObjectID);
            try
            {
                if (XDataClass.XDataRead(plID, out BreakClass breakClass))
                {
                    // The switch fixes the mapping Linear 0, Curvilinear 1, Cylindrical 2,
                    // matching the label order. Any other FormType leaves pVarData as passed in.
                    switch (breakClass.FormType)
                    {
                        case BreakTypeEnum.Linear:
                            index = 0;
                            pVarData = 0;
                            break;
                        case BreakTypeEnum.Curvilinear:
                            index = 1;
                            pVarData = 1;
                            break;
                        case BreakTypeEnum.Cylindrical:
                            index = 2;
                            pVarData = 2;
                            break;
                    }
                }
            }
            catch { pVarData = null; }
        }

        #endregion

        #region Implementation of IDynamicProperty2

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            AcInterop.AcadEntity ant = (AcInterop.AcadEntity)pUnk;
            // Same name check as IsPropertyEnabled, but the cast above sits outside the try, so a
            // non-entity throws out of this method.
            if (ant.EntityName == RXClass.GetClass(typeof(Polyline)).Name)
            {
                AcInterop.AcadLWPolyline acadPolyline = (AcInterop.AcadLWPolyline)ant;
                var plID = new ObjectId((IntPtr)acadPolyline.ObjectID);
                try
                {
                    if (XDataClass.XDataRead(plID, out BreakClass breakClass))
                    {
                        // varData is unboxed to int inside the try, so an unexpected type is
                        // swallowed. A position outside 0 to 2 keeps the old FormType but still
                        // rewrites the xdata.
                        switch ((int)varData)
                        {
                            case 0:
                                breakClass.FormType = BreakTypeEnum.Linear;
                                break;
                            case 1:
                                breakClass.FormType = BreakTypeEnum.Curvilinear;
                                break;
                            case 2:
                                breakClass.FormType = BreakTypeEnum.Cylindrical;
                                break;
                        }
                        // Unlike the two Format properties, no vertices are edited here; only the
                        // xdata changes before the finally block regenerates the entity.
                        XDataClass.XDataUpdate(plID, breakClass);
                    }
                }
                catch (System.Exception) { }
                finally { Autodesk.AutoCAD.Internal.Utils.RegenEntity(plID); }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #endregion
    }
}
