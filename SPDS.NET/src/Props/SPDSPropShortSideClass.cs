/*
 * Adds a two-choice No/Yes property to the AutoCAD Properties palette through COM, backed by the
 * ShortSide flag stored in a lightweight polyline's format xdata. IsPropertyEnabled turns the
 * property on only when exactly one preselected object is such a polyline and its format xdata can
 * be read. That same method also fills the choice names, which GetNumPropertyValues and
 * GetPropValueName later read, so they depend on it having run first. GetCurrentValueData reports
 * the flag as 0 or 1, and SetCurrentValueData writes a chosen value back into the xdata. Each of
 * these accesses locks the document and opens the polyline in an OpenCloseTransaction, using the
 * ObjectId built from its COM ObjectID.
 */
namespace SPDS.NET.Props
{
    #region Using directives

    using System;
    using System.Runtime.InteropServices;
    using Autodesk.AutoCAD.Windows.OPM;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.Runtime;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Internal;

    using CIO = System.Runtime.InteropServices.ComTypes;
    using Entities;
    #endregion

    /// <summary>
    /// The Guid and ProgId register this class with COM; GetGUID returns the same Guid.
    /// </summary>
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(IDynamicProperty2)),
    Guid("898437E8-C224-4042-BDF6-AF88FF04A1D2"),
    ProgId("SPDS.Property.ShortSide")]
    public class SPDSPropShortSideClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Holds the notification sink that Connect receives and that Disconnect clears.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Records the last choice reported by GetCurrentValueData: 0 for No, 1 for Yes.
        /// </summary>
        private int index;
        /// <summary>
        /// Choice names in index order. The array stays null until IsPropertyEnabled succeeds for a
        /// polyline with readable format xdata.
        /// </summary>
        string[] items;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("898437E8-C224-4042-BDF6-AF88FF04A1D2");
        }
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Format.ByShortSide;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED reports the value as a user-defined type, and the choices are offered
            // through the IDynamicEnumProperty members.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // The property starts disabled, so each early return below leaves it turned off.
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            Document DwgDoc = Application.DocumentManager.MdiActiveDocument;
            if (DwgDoc == null)
            {
                return;
            }

            Database db = DwgDoc.Database;
            Editor ed = DwgDoc.Editor;
            // SelectImplied reads the pickfirst selection. The checks below accept it only when it
            // is non-null, its status is OK, and it holds exactly one object.
            PromptSelectionResult selRes = ed.SelectImplied();
            if (selRes.Value == null)
            {
                return;
            }
            else
            {
                if (selRes.Status != PromptStatus.OK) //Не корректный выбор
                {
                    return;
                }
                else if (selRes.Value.Count != 1)//больше 1 объекта выбрано
                {
                    return;
                }
            }
            // The COM entity name must be AcDbPolyline, which limits the property to lightweight
            // polylines before the cast to AcadLWPolyline.
            Autodesk.AutoCAD.Interop.Common.AcadEntity oAcadEnt = (Autodesk.AutoCAD.Interop.Common
                .AcadEntity)pUnk;
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline oAcadPol =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)oAcadEnt;

                try
                {
                    // The document lock is held while the polyline is opened for write, because
                    // this call comes from the palette rather than from a command.
                    using (DocumentLock docLock = DwgDoc.LockDocument())
                    {
                        using (OpenCloseTransaction ocTransaction = new OpenCloseTransaction())
                        {
                            // The COM ObjectID is a pointer-sized integer, and wrapping it as an
                            // IntPtr yields the managed ObjectId of the same polyline.
                            ObjectId id = new ObjectId((IntPtr)oAcadPol.ObjectID);
                            Polyline obj = (Polyline)ocTransaction.GetObject(id, OpenMode.ForWrite);
                            FormatClass format;
                            if (XDataClass.IsEntHasXData(obj, XDataClass.XDataKeyFormat))
                            {
                                if (XDataClass.XDataRead(obj, out format))
                                {
                                    // The property is enabled only when the format key exists and
                                    // XDataRead also succeeds.
                                    bEnabled = 1;
                                    // Index 0 is No and index 1 is Yes, matching the 0/1 values
                                    // used by GetCurrentValueData and SetCurrentValueData.
                                    items = new string[2] { MainClass.lang.Props.No, MainClass.lang.Props.Yes } ;
                                }
                            }
                            ocTransaction.Commit();
                        }                        
                    }
                }
                catch
                {
                    // Any exception while opening or reading the polyline leaves the property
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
            bReadonly = 0;/*Editable*/
        }
        public void GetCurrentValueName(out string szName)
        {
            // The current value is reported only as data through GetCurrentValueData; asking for
            // its name fails with E_NOTIMPL.
            throw new COMException(null, unchecked((int)0x80004001));/*E_NOTIMPL*/
        }
        public void GetNumPropertyValues(out int numValues)
        {
            // After IsPropertyEnabled has succeeded, this returns 2.
            numValues = items.Length;
        }
        public void GetPropValueData(int index, ref object valueData)
        {
            // Each choice's data equals its index, so choosing Yes passes 1 to
            // SetCurrentValueData.
            valueData = index;
        }
        public void GetPropValueName(int index, out string valueName)
        {
            valueName = items[index];
        }
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property of this class maps to category 0, whose name GetCategoryName takes
            // from the language settings.
            propcat = 0;
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }
        public void Connect(object pSink)
        {
            // The cast throws InvalidCastException when the sink does not implement
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Applies the same single-object preselection guard as IsPropertyEnabled; an early
            // return leaves pVarData as the caller passed it.
            Document DwgDoc = Application.DocumentManager.MdiActiveDocument;

            if (DwgDoc == null)
            {
                return;
            }

            Database db = DwgDoc.Database;
            Editor ed = DwgDoc.Editor;
            PromptSelectionResult selRes = ed.SelectImplied();
            if (selRes.Value == null)
            {
                return;
            }
            else
            {
                if (selRes.Status != PromptStatus.OK) //Не корректный выбор
                {
                    return;
                }
                else if (selRes.Value.Count != 1)//больше 1 объекта выбрано
                {
                    return;
                }
            }

            Autodesk.AutoCAD.Interop.Common.AcadEntity oAcadEnt = (Autodesk.AutoCAD.Interop.Common
                .AcadEntity)pUnk;
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline oAcadPol =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)oAcadEnt;

                try
                {
                    using (DocumentLock docLock = DwgDoc.LockDocument())
                    {
                        using (OpenCloseTransaction ocTransaction = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId((IntPtr)oAcadPol.ObjectID);
                            Polyline obj = (Polyline)ocTransaction.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(obj, XDataClass.XDataKeyFormat))
                            {
                                FormatClass format;
                                XDataClass.XDataRead(obj, out format);
                                // The flag maps to the choice index: false reports 0 (No), and
                                // true reports 1 (Yes).
                                if (format.ShortSide == false)
                                {
                                    index = 0;
                                    pVarData = 0;
                                }
                                else
                                {
                                    index = 1;
                                    pVarData = 1;
                                }
                            }
                            ocTransaction.Commit();
                        }
                        
                    }
                }
                catch
                {
                    // If opening or reading the polyline throws, the palette receives null as the
                    // value.
                    pVarData = null;
                }
            }
        }
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // No selection check is made here; any non-null COM polyline passed in is updated.
            if (pUnk == null)
            {
                return;
            }

            Autodesk.AutoCAD.Interop.Common.AcadEntity oAcadEnt = (Autodesk.AutoCAD.Interop.Common
                .AcadEntity)pUnk;

            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline oAcadPol =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)oAcadEnt;

                try
                {
                    Document docCur = Autodesk.AutoCAD.ApplicationServices.Core
                        .Application.DocumentManager.MdiActiveDocument;

                    using (DocumentLock docLock = docCur.LockDocument())
                    {
                        Database dbCur = Autodesk.AutoCAD.ApplicationServices.Core
                            .Application.DocumentManager.MdiActiveDocument.Database;

                        using (OpenCloseTransaction ocTransaction = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId((IntPtr)oAcadPol.ObjectID);
                            Polyline obj = (Polyline)ocTransaction.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(obj, XDataClass.XDataKeyFormat))
                            {
                                FormatClass format;
                                XDataClass.XDataRead(obj, out format);
                                // varData is converted to int before the test, so 0 clears
                                // ShortSide and any other value, such as 1, sets it.
                                if (Convert.ToInt32(varData) == 0)
                                {
                                    format.ShortSide = false;
                                }
                                else
                                {
                                    format.ShortSide = true;
                                } 
                                // Marks the polyline's graphics as changed so the new setting is
                                // redrawn.
                                obj.RecordGraphicsModified(true);
                                // The updated format object is written back into the polyline's
                                // xdata before the transaction commits.
                                XDataClass.XDataUpdate(ref obj, format);
                            }

                            ocTransaction.Commit();
                        }
                    }

                    // Runs after the transaction and the lock are released, pushing the pending
                    // redraw to the screen.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch
                {
                }
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }
        /// <summary>
        /// The explicit interface members below forward to the public methods of the same name, so
        /// both call paths give the same results.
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
