/*
 * Shows and edits the elevation of a lightweight polyline as a double-valued Z entry in the
 * AutoCAD Properties palette, but only for polylines that carry linear-grid or arc-grid extended
 * data. The palette asks IsPropertyEnabled whether to show the entry, GetCurrentValueData for its
 * value and SetCurrentValueData to apply an edit. Each of these casts the COM entity and opens the
 * matching Polyline by its ObjectID under a document lock inside an OpenCloseTransaction, then
 * checks the grid extended data keys. The two read paths also require exactly one object in the
 * pickfirst selection. Connect and Disconnect set and clear the notification sink.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;



namespace SPDS.NET.Props
{
    /// <summary>
    /// Insertion Point Z
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    [Guid("B625FD1D-8C65-4E21-87D8-7431216C0F5E")]
    [ProgId("SPDS.Property.InsertionPointZ")]
    public class SPDSPropInsertionPointZClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink handed over by Connect and cleared by Disconnect; it is null before
        /// the first Connect and after Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;



        #region IDynamicProperty2 Members
        public void GetGUID(out Guid propGUID)
        {
            // Must stay equal to the Guid attribute on the class, so a change to one needs the
            // same change to the other.
            propGUID = new Guid("B625FD1D-8C65-4E21-87D8-7431216C0F5E");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.OriginZ;
        }

        public void GetCurrentValueType(out UInt16 varType)
        {
            // VT_R8 tells the palette the value is a double, which is what GetCurrentValueData
            // returns from Elevation.
            varType = (UInt16)VarEnum.VT_R8; //Double
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early return below, a polyline without either grid key,
            // and the catch all leave the entry hidden.
            bEnabled = 0;

            if (pUnk == null) return;

            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionResult res;
            // SelectImplied returns the pickfirst set; with nothing selected, or with two or more
            // objects such as two grids picked together, Count is not 1 and the entry stays
            // hidden.
            res = ed.SelectImplied();

            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1) return;

            // AcDbPolyline is the class name of a lightweight polyline, so any other entity type
            // leaves bEnabled at 0.
            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                //читаем 
                try
                {
                    Polyline acadLWPolyline;
                    // The polyline is opened only while the document is locked and inside a
                    // transaction that is disposed at the end of the block.
                    using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docklock = doc.LockDocument())
                    {
                        try
                        {
                            using (OpenCloseTransaction t = new OpenCloseTransaction())
                            {
                                // The COM ObjectID is turned back into a managed ObjectId through
                                // IntPtr so the same polyline can be opened for read.
                                acadLWPolyline =
                                    (Polyline)t.GetObject(new ObjectId((IntPtr)pline.ObjectID),
                                                              OpenMode.ForRead);
                                //сетка линейных осей - есть расширительные данные
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisLineGrid))
                                {
                                    AxisLineGridClass lg;
                                    XDataClass.XDataRead(acadLWPolyline, out lg);
                                    // Either grid key enables the entry; both checks run, and a
                                    // polyline carrying both keys still ends with 1.
                                    bEnabled = 1;
                                }

                                AxisArcGridClass ag;
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisArcGrid))
                                {
                                    
                                    XDataClass.XDataRead(acadLWPolyline, out ag);
                                    bEnabled = 1;
                                }

                                

                                

                                //обязательно - клозим транзакцию
                                t.Commit();
                            }
                        }
                        finally
                        {
                        }
                    }


                }
                catch { bEnabled = 0; }
            }

        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // 0 keeps the value editable, so an edit in the palette reaches SetCurrentValueData.
            bReadonly = 0;
        }

        //режим всегда read/write
        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        #region ICategorizeProperties Members

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property id maps to category 0, whose name GetCategoryName takes from the
            // language resources for any lcid.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        #endregion
        #endregion

        #region IDynamicProperty2 Members


        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null entity clears the value; the later early returns leave pVarData as the caller
            // passed it in.
            if (pUnk == null) { pVarData = null; return; }

            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionResult res;
            res = ed.SelectImplied();

            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                //читаем 
                try
                {
                    using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docklock = doc.LockDocument())
                    {
                        Polyline acadLWPolyline;
                        try
                        {
                            using (OpenCloseTransaction t = new OpenCloseTransaction())
                            {
                                // Opened for read only; the shown value comes straight from the
                                // polyline's Elevation, not from the grid data read below.
                                acadLWPolyline = (Polyline)t.GetObject(new ObjectId((IntPtr)pline.ObjectID), OpenMode.ForRead);

                                //сетка линейных осей - есть расширительные данные
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisLineGrid))
                                {
                                    
                                    AxisLineGridClass lg;
                                    XDataClass.XDataRead(acadLWPolyline, out lg);
                                    // Elevation is boxed as a double to match VT_R8; if both grid
                                    // keys are present, the arc branch assigns the same value
                                    // again.
                                    pVarData = acadLWPolyline.Elevation;
                                }

                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisArcGrid))
                                {
                                    
                                    AxisArcGridClass ag;
                                    XDataClass.XDataRead(acadLWPolyline, out ag);
                                    pVarData = acadLWPolyline.Elevation;
                                }

                              
                                

                                //обязательно - клозим транзакцию
                                t.Commit();
                            }
                        }
                        finally
                        {
                        }
                    }


                }
                catch { pVarData = null; }
            }





        }

        /// <summary>
        /// Sets the new Z as the grid polyline's elevation; its vertices keep their X and Y.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // A null entity is ignored, and entities that are not lightweight polylines are
            // skipped without error.
            if (pUnk == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                //Записываем свойство Oрigin Z
                try
                {
                    
                       
                       Document doc = AcApp.DocumentManager.MdiActiveDocument;
                       using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docklock = doc.LockDocument())
                        {
                            try
                            {
                                Database tdb = AcApp.DocumentManager.MdiActiveDocument.Database;
                                using (OpenCloseTransaction t = new OpenCloseTransaction())
                                {
                                // Opened for write so that Elevation and the extended data can
                                // both be changed in the same transaction.
                                Polyline acadLWPolyline =
                                        (Polyline)t.GetObject(new ObjectId((IntPtr)pline.ObjectID),
                                                              OpenMode.ForWrite);
                                    //сетка линейных осей - есть расширительные данные
                                    if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisLineGrid))
                                    {
                                        AxisLineGridClass lg;
                                        XDataClass.XDataRead(acadLWPolyline, out lg);
                                        acadLWPolyline.Elevation = Convert.ToDouble(varData);
                                      
                                        // The grid data read just above is written back through
                                        // XDataUpdate, which takes the polyline by ref.
                                        XDataClass.XDataUpdate(ref acadLWPolyline, lg);
                                    }

                                    if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisArcGrid))
                                    {
                                        AxisArcGridClass ag;
                                        XDataClass.XDataRead(acadLWPolyline, out ag);
                                        acadLWPolyline.Elevation = Convert.ToDouble(varData);

                                        XDataClass.XDataUpdate(ref acadLWPolyline, ag);
                                    }

                                    




                                    //обязательно - клозим транзакцию
                                    t.Commit();
                                }
                            }
                            finally
                            {
                            }
                        }
                       // Forces a redraw after the transaction has closed and the lock is
                       // released, so the grid shows at its new elevation at once.
                       Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch { }
            }



        }

        public void Disconnect()
        {
            // The sink field is null again until the next Connect.
            m_pSink = null;
        }

        #endregion
    }
}
