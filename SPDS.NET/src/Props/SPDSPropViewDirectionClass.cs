/*
 * Adds a two-choice property to the AutoCAD Properties palette through COM, backed by the view
 * direction (left-to-right or right-to-left) stored in a lightweight polyline's view xdata.
 * IsPropertyEnabled enables the property only when exactly one preselected object is such a
 * polyline and its view xdata can be read, and it is also where the choice names are filled.
 * GetNumPropertyValues and GetPropValueName read those names, so they rely on that call having
 * happened first. GetCurrentValueData reports the direction as 0 or 1, and SetCurrentValueData
 * stores a chosen value back into the xdata. Each access locks the document and opens the polyline
 * in an OpenCloseTransaction.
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
    /// The Guid and ProgId identify this class to COM; GetGUID returns the same Guid.
    /// </summary>
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    ComDefaultInterface(typeof(IDynamicProperty2)),
    Guid("7486BBC3-4BA2-420D-98AD-BB9AF67EB2AB"),
    ProgId("SPDS.Property.ViewDirection")]
    public class SPDSPropViewDirectionClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Receives the palette's notification sink in Connect and is reset to null in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Keeps the last choice reported by GetCurrentValueData: 0 for left-to-right, 1 for
        /// right-to-left.
        /// </summary>
        private int index;
        /// <summary>
        /// Direction names in choice order. The array is null until IsPropertyEnabled finds
        /// readable view xdata.
        /// </summary>
        string[] items;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("7486BBC3-4BA2-420D-98AD-BB9AF67EB2AB");
        }
        public void GetDisplayName(out string szName)
        {
            szName   = MainClass.lang.Props.ViewDirection;
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // Declares the value as VT_USERDEFINED, and the choices are supplied through the
            // IDynamicEnumProperty members.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so any early return keeps the property switched off.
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
            // The pickfirst selection is accepted only when it exists, its status is OK, and it
            // contains exactly one object.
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
                else if(selRes.Value.Count!=1)//больше 1 объекта выбрано
                {
                    return;
                }
            }

            Autodesk.AutoCAD.Interop.Common.AcadEntity oAcadEnt = (Autodesk.AutoCAD.Interop.Common
                .AcadEntity)pUnk;
            // Only objects whose COM entity name is AcDbPolyline are handled, so the cast to
            // AcadLWPolyline follows that check.
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline oAcadPol =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)oAcadEnt;

                try
                {
                    // The document is locked because the polyline is opened for write from a
                    // palette call that runs outside any command.
                    using (DocumentLock docLock = DwgDoc.LockDocument())
                    {
                        using (OpenCloseTransaction ocTransaction = new OpenCloseTransaction())
                        {
                            // The COM ObjectID, taken as an IntPtr, becomes the managed ObjectId
                            // used to open the same polyline.
                            ObjectId id = new ObjectId((IntPtr)oAcadPol.ObjectID);
                            Polyline obj = (Polyline)ocTransaction.GetObject(id, OpenMode.ForWrite);
                            ViewClass view;
                            if (XDataClass.IsEntHasXData(obj, XDataClass.XDataKeyView))
                            {
                                if (XDataClass.XDataRead(obj, out view))
                                {
                                    // Both the view key check and a successful XDataRead are
                                    // needed before the property is shown as enabled.
                                    bEnabled = 1;
                                    // Index 0 is left-to-right and index 1 is right-to-left, the
                                    // same numbering used when reading and writing the direction.
                                    items = new string[2] { MainClass.lang.Props.LeftToRight, MainClass.lang.Props.RightToLeft };
                                }
                            }
                            ocTransaction.Commit();
                        }
                    }
                }
                catch
                {
                    // Any exception during the lookup keeps the property disabled.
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
            // No value name is produced; the palette gets the value as data from
            // GetCurrentValueData, and this call fails with E_NOTIMPL.
            throw new COMException(null, unchecked((int)0x80004001));/*E_NOTIMPL*/
        }
        public void GetNumPropertyValues(out int numValues)
        {
            // Returns 2 once IsPropertyEnabled has filled the names.
            numValues = items.Length;
        }
        public void GetPropValueData(int index, ref object valueData)
        {
                // A choice's data is its own index, so selecting right-to-left sends 1 to
                // SetCurrentValueData.
                valueData    = index;
        }
        public void GetPropValueName(int index, out string valueName)
        {
            valueName    = items[index];
        }
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Everything is placed in category 0, named by GetCategoryName from the language
            // settings.
            propcat = 0;
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName    = MainClass.lang.Props.App;
        }
        public void Connect(object pSink)
        {
            // Throws InvalidCastException if the supplied sink does not implement
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Uses the same single-object preselection check as IsPropertyEnabled; when it fails,
            // pVarData is left as it came in.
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
                else if(selRes.Value.Count!=1)//больше 1 объекта выбрано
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
                            if (XDataClass.IsEntHasXData(obj, XDataClass.XDataKeyView))
                            {
                                ViewClass view;
                                XDataClass.XDataRead(obj, out view);
                                // Left-to-right reports 0, and any other direction reports 1.
                                if (view.Direction == LeftRightSideEnum.LeftToRight)
                                {
                                    index      = 0;
                                    pVarData   = 0;
                                }
                                else
                                {
                                    index      = 1;
                                    pVarData   = 1;
                                }
                            }
                            ocTransaction.Commit();
                        }
                    }
                }
                catch
                {
                    // A failure while opening or reading the polyline yields null for the palette.
                    pVarData = null;
                }
            }
        }
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // This method does not check the selection; it updates whatever non-null COM polyline
            // it receives.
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
                            if (XDataClass.IsEntHasXData(obj, XDataClass.XDataKeyView))
                            {
                                ViewClass view;
                                XDataClass.XDataRead(obj, out view);
                                // The incoming value is converted to int: 0 selects left-to-right,
                                // and any other value, for example 1, selects right-to-left.
                                if (Convert.ToInt32(varData) == 0)
                                {
                                    view.Direction = LeftRightSideEnum.LeftToRight;
                                }
                                else
                                {
                                    view.Direction = LeftRightSideEnum.RightToLeft;
                                }
                                // Writes the changed view settings back into the polyline's xdata
                                // inside the same transaction.
                                XDataClass.XDataUpdate(ref obj, view);
                            }
                            ocTransaction.Commit();
                        }
                    }

                    // Called after the commit and after the lock is released, so the changed
                    // direction reaches the screen.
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
        /// Each explicit interface member below forwards to the public method of the same name, so
        /// COM callers get identical results through either path.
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
