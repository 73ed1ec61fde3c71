/*
 * Offers the type of marker 0 on a linear or arc axis as a two-item choice in the AutoCAD
 * Properties palette. IsPropertyEnabled shows the entry only when the single selected lightweight
 * polyline has linear-axis or arc-axis extended data with Marker0 set. It is also where the items
 * labels are filled, so GetNumPropertyValues and GetPropValueName rely on it having run first.
 * List position 0 stands for MarkerTypeEnum.Type1 and 1 for Type2. GetCurrentValueData maps the
 * stored type to that position, GetPropValueData hands the position back as the value, and
 * SetCurrentValueData maps it back and writes the axis data to the polyline.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;

using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.ApplicationServices;



namespace SPDS.NET.Props
{
    /// <summary>
    /// Тип маркера 0 линейных осей
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    [Guid("453A2FED-9AC9-41AB-A86E-12C4BD1FA38D")]
    [ProgId("SPDS.Property.Marker0Type")]
    public class SPDSPropMarler0TypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink set by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Last list position found by GetCurrentValueData: 0 for Type1 and 1 for any other type.
        /// The GetPropValueData parameter of the same name hides this field inside that method.
        /// </summary>
        private int index;
        /// <summary>
        /// Choice labels; null until IsPropertyEnabled finds an axis with marker 0 on, then always
        /// two entries in Type1, Type2 order.
        /// </summary>
        string[] items;

        #region IDynamicProperty2 Members
        public void GetGUID(out Guid propGUID)
        {
            // Must stay equal to the Guid attribute on the class.
            propGUID = new Guid("453A2FED-9AC9-41AB-A86E-12C4BD1FA38D");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.MarkerType0;
        }

        public void GetCurrentValueType(out UInt16 varType)
        {
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts hidden; an early return, a polyline without either axis key, an axis with
            // Marker0 off, or an exception all leave it at 0.
            bEnabled = 0;

            if (pUnk == null) return;

            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionResult res;
            res = ed.SelectImplied();

            // Only a pickfirst selection of exactly one object can enable the entry; two axes
            // selected together give Count 2 and hide it.
            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1) return;

            AcadEntity ent = (AcadEntity)pUnk;
            // Only lightweight polylines are checked for axis data.
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                //читаем 
                try
                {
                    Polyline acadLWPolyline;
                    using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docklock = doc.LockDocument())
                    {
                        try
                        {
                            using (OpenCloseTransaction t = new OpenCloseTransaction())
                            {
                                // The COM ObjectID is turned back into a managed ObjectId to open
                                // the same polyline for read.
                                acadLWPolyline =
                                    (Polyline)t.GetObject(new ObjectId((IntPtr)pline.ObjectID),
                                                              OpenMode.ForRead);
                                //оси(линейные) - есть расширительные данные
                               
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisLine))
                                {
                                    AxisLineClass bc;
                                    XDataClass.XDataRead(acadLWPolyline, out bc);
                                    // Marker0 decides visibility: an axis with Marker0 false keeps
                                    // the entry hidden and leaves items as it was.
                                    if (bc.Marker0)
                                    {
                                        bEnabled = 1;
                                        // A fresh array is built on every successful check, so the
                                        // labels follow the current language resources.
                                        items = new string[2];
                                        items[0] = MainClass.lang.Props.Type1;
                                        items[1] = MainClass.lang.Props.Type2;
                                    }

                                }

                                //оси(дуговые) - есть расширительные данные
                                
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisArc))
                                {
                                    AxisArcClass bc;
                                    XDataClass.XDataRead(acadLWPolyline, out bc);
                                    // Same rule for arc axes; a polyline carrying both keys would
                                    // have the arc branch rebuild the same two labels.
                                    if (bc.Marker0)
                                    {
                                        bEnabled = 1;
                                        items = new string[2];
                                        items[0] = MainClass.lang.Props.Type1;
                                        items[1] = MainClass.lang.Props.Type2;
                                    }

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

        /// <summary>
        /// 0 keeps the entry editable, so a pick in the list reaches SetCurrentValueData.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        //режим всегда read/write

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }


        #region IDynamicEnumProperty Members

        public void GetNumPropertyValues(out int numValues)
        {
            // Reads items as filled by IsPropertyEnabled, so the count is 2 once the entry has
            // been enabled.
            numValues = items.Length;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // The value for a list entry is its position: picking the second label passes 1 to
            // SetCurrentValueData, which stores Type2.
            valueData = index;
        }

        public void GetPropValueName(int index, out string valueName)
        {
            // Label at that position: the Type1 text at 0 and the Type2 text at 1.
            valueName = items[index];
        }

        #endregion

        #region ICategorizeProperties Members

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // All property ids go to category 0, named by GetCategoryName from the language
            // resources.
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
            Document doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionResult res;
            res = ed.SelectImplied();

            // Same one-object pickfirst rule as IsPropertyEnabled; otherwise pVarData keeps what
            // the caller passed in.
            if (res.Value == null || res.Status != PromptStatus.OK || res.Value.Count != 1) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                //читаем 
                try
                {
                    Polyline acadLWPolyline;
                    using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docklock = doc.LockDocument())
                    {
                        try
                        {
                            using (OpenCloseTransaction t = new OpenCloseTransaction())
                            {
                                acadLWPolyline =
                                    (Polyline)t.GetObject(new ObjectId((IntPtr)pline.ObjectID),
                                                              OpenMode.ForRead);
                                //линейные оси - есть расширительные данные
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisLine))
                                {
                                    
                                    AxisLineClass dl;
                                    XDataClass.XDataRead(acadLWPolyline, out dl);
                                    // Type1 maps to position 0 and every other MarkerTypeEnum
                                    // value to 1, matching the items order; for example, a stored
                                    // Type2 yields 1.
                                    if (dl.Marker0Type == MarkerTypeEnum.Type1)
                                        { index = 0; pVarData = 0; }
                                    
                                    else
                                        { index = 1; pVarData = 1; }
                                }

                                //Дуговые оси - есть расширительные данные
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisArc))
                                {

                                    AxisArcClass dl;
                                    XDataClass.XDataRead(acadLWPolyline, out dl);
                                    // Arc axes use the same mapping; with both keys present, the
                                    // arc result is the one returned.
                                    if (dl.Marker0Type == MarkerTypeEnum.Type1)
                                    { index = 0; pVarData = 0; }

                                    else
                                    { index = 1; pVarData = 1; }
                                   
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
        /// Maps the picked list position back to a marker type and saves it into the axis extended
        /// data of the polyline.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            AcadEntity ent = (AcadEntity)pUnk;
            if (ent.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pline = (AcadLWPolyline)ent;
                //производим запись в чертеж 
                try
                {
                    Polyline acadLWPolyline;
                    Document doc = AcApp.DocumentManager.MdiActiveDocument;
                    using (Autodesk.AutoCAD.ApplicationServices.DocumentLock docklock = doc.LockDocument())
                    {
                        try
                        {
                            Database tdb = AcApp.DocumentManager.MdiActiveDocument.Database;
                            using (OpenCloseTransaction t = new OpenCloseTransaction())
                            {
                                // Opened for write because XDataUpdate replaces the axis data on
                                // this polyline.
                                acadLWPolyline =
                                        (Polyline)t.GetObject(new ObjectId((IntPtr)pline.ObjectID),
                                                              OpenMode.ForWrite);


                                //линейных осей - есть расширительные данные
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisLine))
                                {
                                    
                                    AxisLineClass dl;
                                    XDataClass.XDataRead(acadLWPolyline, out dl);
                                    // 0 selects Type1 and any other integer selects Type2, so 1
                                    // gives Type2; a value Convert.ToInt32 cannot handle throws
                                    // before Commit, and the uncommitted transaction leaves the
                                    // drawing unchanged.
                                    if (Convert.ToInt32(varData) == 0)
                                        dl.Marker0Type = MarkerTypeEnum.Type1;
                                    else
                                        dl.Marker0Type = MarkerTypeEnum.Type2;

                                    // Writes the changed axis data back; the polyline is passed by
                                    // ref to XDataUpdate.
                                    XDataClass.XDataUpdate(ref acadLWPolyline, dl);
                                }

                                //дуговых осей - есть расширительные данные
                                if (XDataClass.IsEntHasXData(acadLWPolyline, XDataClass.XDataKeyAxisArc))
                                {

                                    AxisArcClass dl;
                                    XDataClass.XDataRead(acadLWPolyline, out dl);
                                    // Same mapping for arc axes: 0 gives Type1 and anything else
                                    // Type2.
                                    if (Convert.ToInt32(varData) == 0)
                                        dl.Marker0Type = MarkerTypeEnum.Type1;
                                    else
                                        dl.Marker0Type = MarkerTypeEnum.Type2;

                                    XDataClass.XDataUpdate(ref acadLWPolyline, dl);
                                }


                               

                                

                                //обязательно - клозим транзакцию
                                t.Commit();
                            }
                        }
                        finally
                        {
                        }
                    }
                    //форсим перерисовку
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch { }
            }


        }

        public void Disconnect()
        {
            // The sink is null again until the next Connect.
            m_pSink = null;
        }

        #endregion
    }
}
