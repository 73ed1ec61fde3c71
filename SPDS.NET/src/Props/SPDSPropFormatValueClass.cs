/*
 * Exposes a Format drawing's sheet size, A0 to A4, as a drop-down in the AutoCAD Properties
 * palette through the OPM dynamic-property interfaces. IsPropertyEnabled admits only lightweight
 * polylines that carry Format xdata, and it builds the fixed label list once; each label's list
 * position is its value. GetCurrentValueData reports the stored size and falls back to A4.
 * SetCurrentValueData stores the new size and lowers the multiplier until the orientation and size
 * pair allows it. It then rewrites the xdata and resizes the polyline outline from its start
 * point.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using AcCore = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AcInterop = Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Props
{
    [Guid("626948B6-77A4-4D96-8B5B-9DF4E3334DDC"), ClassInterface(ClassInterfaceType.None), ProgId("SPDS.Property.FormatValue"), ComDefaultInterface(typeof(IDynamicProperty2)), ComVisible(true)]
    public class SPDSPropFormatValueClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Held between Connect and Disconnect and not read elsewhere here.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Built once on the first enabled check. The labels are fixed text rather than localized
        /// strings, so they are never rebuilt.
        /// </summary>
        private string[] items;

        #region Implementation of IDynamicProperty

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("626948B6-77A4-4D96-8B5B-9DF4E3334DDC");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Format.Format;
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
            // Here a type test on the COM wrapper alone decides whether the entity is a
            // lightweight polyline; any other object leaves the property disabled.
            if (!(pUnk is AcInterop.AcadLWPolyline acadPolyline)) return;

            if (items == null)
            {
                items = new string[5];
                items[0] = "A0";
                items[1] = "A1";
                items[2] = "A2";
                items[3] = "A3";
                items[4] = "A4";
            }

            var plID = new ObjectId((IntPtr)acadPolyline.ObjectID);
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

        public void GetPropValueData(int index, ref object valueData)
        {
            // Position 0 is A0 and position 4 is A4. SetCurrentValueData casts that integer
            // straight to FormatTypeEnum, so the enum's numbering must match this label order.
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
                var plID = new ObjectId((IntPtr)acadPolyline.ObjectID);

                if (XDataClass.XDataRead(plID, out FormatClass formClass))
                {
                    // Stored as a plain int so it matches the positions handed out by
                    // GetPropValueData.
                    pVarData = (int)formClass.FormatValue;                    
                }
                else
                {
                    // Without Format xdata, or after any read error, the palette shows A4. This
                    // branch stores the enum value itself rather than an int.
                    pVarData = FormatTypeEnum.A4;
                }
            }
            catch { pVarData = FormatTypeEnum.A4; }
        }

        #endregion

        #region Implementation of IDynamicProperty2

        public void SetCurrentValueData(object pUnk, object varData)
        {
            var acadPolyline = pUnk as AcInterop.AcadLWPolyline;
            if (acadPolyline == null) return;
            var plID = new ObjectId((IntPtr)acadPolyline.ObjectID);
            // Exceptions from the edit are swallowed. The finally block regenerates the entity in
            // every case, including when no Format xdata was found.
            try
            {
                if (XDataClass.XDataRead(plID, out FormatClass formClass))
                {
                    formClass.FormatValue = (FormatTypeEnum)(int)varData;
                    // GetMultiplies returns the Multi values allowed for this orientation and
                    // size, and Multi is stepped down one at a time until it is among them. For
                    // example, Multi 5 with allowed values 1, 2 and 3 goes 5, 4, 3 and stops at 3.
                    var multiplies = FormatClass.GetMultiplies(formClass.Orientation, formClass.FormatValue);
                    while (!multiplies.Contains(formClass.Multi))
                        formClass.Multi--;
                    // The new size and the adjusted Multi are both written before GetSize is used
                    // to rebuild the outline.
                    XDataClass.XDataUpdate(plID, formClass);

                    var factor = DatabaseHelper.GetConversionFactor();
                    var doc = Application.DocumentManager.MdiActiveDocument;
                    var ed = doc.Editor;
                    using (DocumentLock dl = doc.LockDocument())
                    {
                        using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            // The last argument opens the polyline even on a locked layer; erased
                            // objects are not opened.
                            var pLine = (Polyline)tr.GetObject(plID, OpenMode.ForWrite, false, true);
                            var faceSize = formClass.GetSize();
                            var faceHeight = faceSize.Y;
                            var faceWidth = faceSize.X;
                            // The outline is edited in current-UCS coordinates so that width runs
                            // along UCS X and height along UCS Y; it is transformed back
                            // afterwards.
                            pLine.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());
                            var pt = pLine.StartPoint;
                            // The start vertex stays put, and vertices 1, 2 and 3 get offsets (0,
                            // h), (w, h) and (w, 0), where w and h are the size times the factor.
                            // For example, a size of 420 by 297 at factor 2 gives (0, 594), (840,
                            // 594) and (840, 0).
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
            finally { Autodesk.AutoCAD.Internal.Utils.RegenEntity(plID); }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #endregion

    }
}
