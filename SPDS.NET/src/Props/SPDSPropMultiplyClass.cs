/*
 * Shows a multiplier drop-down in the AutoCAD Properties palette for lightweight polylines that
 * carry FormatClass extended data, and reshapes the polyline when a new multiplier is picked.
 * IsPropertyEnabled decides whether the row appears and also fills the items array with the
 * multipliers that FormatClass.GetMultiplies allows for the stored orientation and format value.
 * GetNumPropertyValues, GetPropValueName and GetPropValueData then serve the list from that array,
 * so they rely on IsPropertyEnabled having run first. SetCurrentValueData writes the new Multi
 * into the extended data, rebuilds the polyline's rectangle from the size of the updated
 * FormatClass and regenerates the entity.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    [Guid("3560A42F-0F61-4CD4-B5D0-E66ACB61973A")]
    [ProgId("SPDS.Property.Multiply")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropMultiplyClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Choices for the drop-down. This array is replaced only when IsPropertyEnabled reads the
        /// format data successfully, and it is null until that first happens.
        /// </summary>
        int[] items;
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("3560A42F-0F61-4CD4-B5D0-E66ACB61973A");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Format.Multiply;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // The value is declared as user-defined, and the selectable values are supplied
            // through the IDynamicEnumProperty members below.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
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
            // Uses a type test instead of checking EntityName. Any AcadLWPolyline qualifies, and
            // anything else, including null, leaves 0.
            if (pUnk is AcadLWPolyline plObject)
            {
                try
                {
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    if (XDataClass.XDataRead(objID, out FormatClass xDataClass))
                    {
                        bEnabled = 1;
                        // The list is rebuilt on each check, so it follows the current orientation
                        // and format value. ToArray keeps a fixed copy for the enum members to
                        // index.
                        items = FormatClass.GetMultiplies(xDataClass.Orientation, xDataClass.FormatValue).ToArray();
                    }
                }
                catch
                {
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

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;// №0 реализовано в ICategorizeProperties.
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
        }

        /// <summary>
        /// Reports 1 for a null object and when reading throws. It leaves pVarData as it was when
        /// no document is active or the polyline has no format data.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = 1;
                return;
            }
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            if (pUnk is AcadLWPolyline plObject)
            {
                try
                {
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    if (XDataClass.XDataRead(objID, out FormatClass xDataClass))
                    {
                        pVarData = xDataClass.Multi;
                    }
                }
                catch
                {
                    pVarData = 1;
                }
            }
        }

        /// <summary>
        /// A null or non-polyline object fails the type test, so nothing is written and no regen
        /// runs.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk is AcadLWPolyline plObject)
            {
                var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                try
                {
                    if (XDataClass.XDataRead(objID, out FormatClass xDataClass))
                    {
                        // Convert.ToInt32 takes the boxed int that GetPropValueData supplies, and
                        // rounds a fractional number such as 2.6 to 3.
                        xDataClass.Multi = Convert.ToInt32(varData);
                        // The extended data is written before the geometry changes, and GetSize
                        // below is called on the object that already holds the new Multi.
                        XDataClass.XDataUpdate(objID, xDataClass);
                        // The factor scales both width and height. For example, a width of 210
                        // with a factor of 0.5 places vertices 2 and 3 at 105 along X from the
                        // start point.
                        double convFactor = DatabaseHelper.GetConversionFactor();
                        Document doco = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                        Editor ed = doco.Editor;

                        // Holds the document lock for as long as the polyline is open for write
                        // and being changed.
                        using (doco.LockDocument())
                        {
                            using (OpenCloseTransaction tr = doco.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                // The last argument lets the polyline open for write even on a
                                // locked layer, and the third refuses erased objects.
                                Polyline pl = (Polyline)tr.GetObject(objID, OpenMode.ForWrite, false, true);
                                Point2d size = xDataClass.GetSize();
                                double h = size.Y;
                                double w = size.X;
                                // Vertex 0 (the start point) stays fixed and vertices 1 to 3 are
                                // rebuilt as a w by h rectangle from it; with h = 297, w = 210 and
                                // a factor of 1, they become (0,297), (210,297) and (210,0) from
                                // the start. The polyline must already have at least four
                                // vertices.
                                // Brings the polyline into UCS coordinates first, so the transform
                                // below returns it to where it was instead of moving it again.
                                pl.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());
                                // Taken after the inverse UCS transform, so the offsets below run
                                // along the UCS axes rather than the world axes.
                                Point3d sp = pl.StartPoint;
                                pl.SetPointAt(1, SupportClass.Point2dIncrease(sp, 0, (h * convFactor)));
                                pl.SetPointAt(2, SupportClass.Point2dIncrease(sp, w * convFactor, h * convFactor));
                                pl.SetPointAt(3, SupportClass.Point2dIncrease(sp, w * convFactor, 0));
                                // Moves the edited polyline from UCS back to world coordinates.
                                pl.TransformBy(ed.CurrentUserCoordinateSystem);
                                // Without Commit, the vertex changes are discarded when the
                                // transaction is disposed.
                                tr.Commit();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {

                    // Regenerates on every path, including a caught failure and a polyline without
                    // format data.
                    Utils.RegenEntity(objID);
                }
            }
        }

        public void Disconnect()
        {
        }

        public void GetNumPropertyValues(out int numValues)
        {
            // Reports zero choices while items is still null, that is, before any successful
            // IsPropertyEnabled.
            numValues = items?.Length ?? 0;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // Formats with the invariant culture so a multiplier reads the same under any regional
            // settings. The index is expected to be below the count from GetNumPropertyValues.
            valueName = items[i].ToString(CultureInfo.InvariantCulture);
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // Hands back the boxed int, which is what SetCurrentValueData later converts with
            // Convert.ToInt32.
            valueData = items[index];
        }

        /// <summary>
        /// The explicit interface members forward to the public methods, so palette calls through
        /// IDynamicProperty2, IDynamicEnumProperty or ICategorizeProperties return the same values.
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

        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
    }
}
