/*
 * Exposes a Format drawing's sheet orientation as a two-choice drop-down in the AutoCAD Properties
 * palette through the OPM COM dynamic-property interfaces. IsPropertyEnabled limits the property
 * to lightweight polylines that carry Format xdata, and it fills the localized Portrait and
 * Landscape labels. GetNumPropertyValues and GetPropValueName then serve those labels by position.
 * GetCurrentValueData reports the stored orientation as that position. SetCurrentValueData writes
 * the chosen position back into the xdata and redraws the polyline outline at the new sheet size.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using AcCore = Autodesk.AutoCAD.ApplicationServices.Core;
using AcInterop = Autodesk.AutoCAD.Interop.Common;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Props
{
    /// <summary>
    /// GetGUID returns this same GUID, so the two values must change together.
    /// </summary>
    [Guid("F2B4529A-1091-46C6-854F-8796FE8F235E"), ClassInterface(ClassInterfaceType.None), ProgId("SPDS.Property.FormatOrientation"), ComDefaultInterface(typeof(IDynamicProperty2)), ComVisible(true)]
    public class SPDSPropFormatOrientationClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect; no other member here reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        private int index = 0;

        /// <summary>
        /// Null until IsPropertyEnabled passes its polyline check. Until then the list reports zero
        /// entries and GetPropValueName has nothing to index.
        /// </summary>
        private string[] items;

        #region Implementation of IDynamicProperty

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("F2B4529A-1091-46C6-854F-8796FE8F235E");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Format.Orientation;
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

            AcInterop.AcadEntity ant = (AcInterop.AcadEntity)pUnk;
            // Comparing against the managed Polyline class name admits only lightweight polylines
            // before the cast below. A pUnk that is not an AcadEntity already throws on the cast
            // above.
            if (ant.EntityName != RXClass.GetClass(typeof(Polyline)).Name) return;
            AcInterop.AcadLWPolyline acadPolyline = (AcInterop.AcadLWPolyline)ant;
            var plID = new ObjectId((IntPtr)acadPolyline.ObjectID);

            // The labels are reassigned on every call, so they follow the current language object
            // even after the array exists.
            if (items == null)
                items = new string[2];
            items[0] = MainClass.lang.Format.Portrait;
            items[1] = MainClass.lang.Format.Landscape;

            // Only polylines with Format-type xdata report 1; every other entity keeps 0.
            bEnabled = XDataClass.IsEntHasAnyXData(plID, EntityTypeEnum.Format) ? 1 : 0;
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

        /// <summary>
        /// Each entry's value is its list position, 0 for Portrait and 1 for Landscape, and that
        /// integer is what SetCurrentValueData receives.
        /// </summary>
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
            try
            {
                var bcId = new ObjectId((IntPtr)acadPolyline.ObjectID);

                // Without Format xdata, pVarData is left as passed in. The cast assumes the
                // orientation enum's values match the label order.
                if (XDataClass.XDataRead(bcId, out FormatClass formClass))
                {
                    index = (int)formClass.Orientation;
                    pVarData = index;
                }
            }
            catch { pVarData = null; }
        }

        #endregion

        #region Implementation of IDynamicProperty2

        public void SetCurrentValueData(object pUnk, object varData)
        {
            var acadPolyline = pUnk as AcInterop.AcadLWPolyline;
            if (acadPolyline == null) return;
            var bcId = new ObjectId((IntPtr)acadPolyline.ObjectID);
            // Any exception inside is swallowed, and the finally block regenerates the entity
            // whether or not the edit happened.
            try
            {
                if (XDataClass.XDataRead(bcId, out FormatClass formClass))
                {
                    // varData is unboxed straight to int, so any other boxed type throws into the
                    // catch. Choosing portrait also resets Multi to 1.
                    formClass.Orientation = (FormatOrientationTypeEnum)(int)varData;
                    if (formClass.Orientation == FormatOrientationTypeEnum.portrait)
                        formClass.Multi = 1;
                    // The xdata is written first, so GetSize below already reflects the new
                    // orientation.
                    XDataClass.XDataUpdate(bcId, formClass);

                    var factor = DatabaseHelper.GetConversionFactor();
                    var doc = Application.DocumentManager.MdiActiveDocument;
                    var ed = doc.Editor;
                    using (DocumentLock dl = doc.LockDocument())
                    {
                        using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            var pLine = (Polyline)tr.GetObject(bcId, OpenMode.ForWrite, false, true);
                            var faceSize = formClass.GetSize();
                            var faceHeight = faceSize.Y;
                            var faceWidth = faceSize.X;
                            // Working in current-UCS coordinates makes the width and height
                            // offsets run along the UCS axes; the transform after the edits puts
                            // the polyline back.
                            pLine.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());
                            var pt = pLine.StartPoint;
                            // Vertex 0, the start point, stays fixed, and vertices 1 to 3 are
                            // rebuilt from it. For a size of X = 210, Y = 297 and a factor of 1,
                            // they become start + (0, 297), start + (210, 297) and start + (210,
                            // 0).
                            pLine.SetPointAt(1, SupportClass.Point2dIncrease(pt, 0, faceHeight * factor));
                            pLine.SetPointAt(2, SupportClass.Point2dIncrease(pt, faceWidth * factor, faceHeight * factor));
                            pLine.SetPointAt(3, SupportClass.Point2dIncrease(pt, faceWidth * factor, 0));
                            pLine.TransformBy(ed.CurrentUserCoordinateSystem);
                            tr.Commit();
                        }

                    }
                }
            }
            catch (System.Exception) { }
            finally { Autodesk.AutoCAD.Internal.Utils.RegenEntity(bcId); }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #endregion
    }
}
