/*
 * Shows and edits, in the AutoCAD Properties palette, which of two marker types an axis polyline
 * uses for its first marker. The palette first calls IsPropertyEnabled. It enables the entry only
 * when exactly one lightweight polyline is selected and that polyline carries readable axis-line
 * or axis-arc XData, and it also fills the list of choices that the enum-list members read.
 * GetCurrentValueData turns the stored Marker1Type into list position 0 or 1. SetCurrentValueData
 * turns the chosen position back into a marker type and rewrites the XData. Each of these three
 * opens the polyline through its COM ObjectID, inside a document lock and an OpenCloseTransaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    [Guid("DA3224F2-23CF-4096-B34A-D1B904352B59")]
    [ProgId("SPDS.Property.Marker1Type")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class SPDSPropMarler1TypeClass :
        IDynamicProperty2,
        IDynamicEnumProperty,
        ICategorizeProperties
    {
        /// <summary>
        /// Sink handed over by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Position of the current marker type, 0 for Type1 and 1 for anything else, recorded by
        /// GetCurrentValueData.
        /// </summary>
        int index;
        /// <summary>
        /// Choice labels, with Type1 at position 0 and Type2 at position 1. Only IsPropertyEnabled
        /// assigns this array, so GetNumPropertyValues and GetPropValueName rely on an earlier call
        /// that enabled the property.
        /// </summary>
        string[] items;

        public SPDSPropMarler1TypeClass() { }

        /// <summary>
        /// Members that appear on several interfaces are implemented explicitly and forward to the
        /// public methods below, so each interface ends up in a single body.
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

        public void GetGUID(out Guid propGUID)
        {
            // Returns the same GUID as the class's Guid attribute, so the property and its COM
            // class share one identity.
            propGUID = new Guid("DA3224F2-23CF-4096-B34A-D1B904352B59");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the loaded language strings rather than a literal.
            szName = MainClass.lang.Props.MarkerType1;
        }

        // Указывает тип свойства
        public void GetCurrentValueType(out UInt16 varType)
        {
            varType = (UInt16)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
            // Starts disabled, so every early return below leaves the property unavailable.
            bEnabled = 0;

            if (pUnk == null)
                return;

            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var db = doc.Database;
            var ed = doc.Editor;

            // The implied selection is the pickfirst set. With zero objects or several objects
            // selected the property stays disabled, so it edits one polyline at a time.
            var selRes = ed.SelectImplied();
            if (selRes.Value == null || selRes.Status != PromptStatus.OK)
                return;
            if (selRes.Value.Count != 1)
                return;

            // pUnk is the COM wrapper of the inspected entity. Only lightweight polylines, whose
            // COM entity name is AcDbPolyline, go further; anything else keeps bEnabled at 0.
            var acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                var acadPolyline = (AcadLWPolyline)acadEnt;

                // Any failure while opening the polyline or reading its XData is swallowed and
                // disables the property.
                try
                {
                    Polyline pline;
                    using (var l = doc.LockDocument())
                    {
                        using (var tr = new OpenCloseTransaction())
                        {
                            // The COM ObjectID is a native pointer value, and it is wrapped into a
                            // managed ObjectId so the transaction can open the entity.
                            ObjectId entId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            pline = (Polyline)tr.GetObject(entId, OpenMode.ForWrite);
                            {
                                AxisLineClass line;
                                // The two keys are checked independently. Readable XData under
                                // either one enables the property and loads the same two labels,
                                // so a polyline carrying both gives the same outcome.
                                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine) &&
                                    XDataClass.XDataRead<AxisLineClass>(pline, out line))
                                {
                                        bEnabled = 1;
                                        items = new string[] { MainClass.lang.Props.Type1, MainClass.lang.Props.Type2 };
                                }
                            }
                            {
                                AxisArcClass arc;
                                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc) &&
                                    XDataClass.XDataRead<AxisArcClass>(pline, out arc))
                                {
                                        bEnabled = 1;
                                        items = new string[] { MainClass.lang.Props.Type1, MainClass.lang.Props.Type2 };
                                }
                            }
                            // Committing closes the polyline that was opened for write.
                            tr.Commit();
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

        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            // 0 keeps the value editable, so the palette can reach SetCurrentValueData.
            bReadonly = 0;
        }

        public void GetNumPropertyValues(out int numValues)
        {
            // Equals 2 once IsPropertyEnabled has enabled the property.
            numValues = items.Length;
        }

        public void GetPropValueData(Int32 index, ref Object valueData)
        {
            // Each choice's value is its own position. For example, picking the Type2 label
            // (position 1) hands 1 to SetCurrentValueData, which stores Type2.
            valueData = index;
        }

        public void GetPropValueName(Int32 index, out String valueName)
        {
            valueName = items[index];
        }

        // Связывает свойство с категорией
        public void MapPropertyToCategory(Int32 dispid, out Int32 propcat)
        {
            // Every property of this class falls in category 0, whose name GetCategoryName
            // supplies.
            propcat = 0; // По умолчанию
        }

        public void GetCategoryName(Int32 propcat, UInt32 lcid, out String categoryName)
        {
            // Returns the application's category label whatever category id or locale is asked
            // for.
            categoryName = MainClass.lang.Props.App;
        }

        // Подключение и отключение (обязательные функции для IDynamicProperty)
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Repeats the document and single-selection checks of IsPropertyEnabled. On any early
            // return pVarData keeps whatever the caller passed in.
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var db = doc.Database;
            var ed = doc.Editor;

            var selRes = ed.SelectImplied();
            if (selRes.Value == null || selRes.Status != PromptStatus.OK)
                return;
            if (selRes.Value.Count != 1)
                return;

            var acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                var acadPolyline = (AcadLWPolyline)acadEnt;

                // If opening or reading throws, pVarData is set to null so the palette receives no
                // value.
                try
                {
                    Polyline pline;
                    using (var l = doc.LockDocument())
                    {
                        using (var tr = new OpenCloseTransaction())
                        {
                            ObjectId entId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            pline = (Polyline)tr.GetObject(entId, OpenMode.ForWrite);

                            // Type1 maps to 0 and any other marker type maps to 1, matching the
                            // positions in items. For example, a stored Type2 yields 1, which the
                            // palette shows as the second label.
                            if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass dataAxisLine;
                                XDataClass.XDataRead<AxisLineClass>(pline, out dataAxisLine);
                                if (dataAxisLine.Marker1Type == MarkerTypeEnum.Type1)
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

                            // The arc check runs after the line check, so when a polyline carries
                            // both keys the arc's Marker1Type decides the reported value.
                            if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass dataAxisarc;
                                XDataClass.XDataRead<AxisArcClass>(pline, out dataAxisarc);
                                if (dataAxisarc.Marker1Type == MarkerTypeEnum.Type1)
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

                            tr.Commit();
                        }
                    }
                }
                catch { pVarData = null; }
            }
        }

        // Установка выбранного значения
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Unlike the readers, this method does not look at the selection; it writes to
            // whichever polyline pUnk refers to.
            if (pUnk == null)
                return;

                var acadEnt = (AcadEntity)pUnk;
                if (acadEnt.EntityName == "AcDbPolyline")
                {
                    var acadPolyline = (AcadLWPolyline)acadEnt;

                    try
                    {
                        Polyline pline;
                        var doc = Application.DocumentManager.MdiActiveDocument;
                        // The active document is locked because the polyline is opened for write
                        // from a palette callback, and XDataUpdate rewrites its XData.
                        using (var l = doc.LockDocument())
                        {
                            var db = Application.DocumentManager.MdiActiveDocument.Database;
                            using (var tr = new OpenCloseTransaction())
                            {
                                ObjectId entId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                                pline = (Polyline)tr.GetObject(entId, OpenMode.ForWrite);
                                
                                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine))
                                {
                                    AxisLineClass line;
                                    XDataClass.XDataRead<AxisLineClass>(pline, out line);
                                    // 0 selects Type1 and any other integer selects Type2. For
                                    // example, varData 1 stores Type2.
                                    if (Convert.ToInt32(varData) == 0)
                                    {
                                        line.Marker1Type = MarkerTypeEnum.Type1;
                                    }
                                    else
                                    {
                                        line.Marker1Type = MarkerTypeEnum.Type2;
                                    }
                                    // The edited line data is written back onto the same polyline,
                                    // which is passed by reference.
                                    XDataClass.XDataUpdate(ref pline, line);
                                }

                                // Arc XData is handled the same way, so a polyline carrying both
                                // keys gets the new type under each.
                                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc))
                                {
                                    AxisArcClass arc;
                                    XDataClass.XDataRead<AxisArcClass>(pline, out arc);
                                    if (Convert.ToInt32(varData) == 0)
                                    {
                                        arc.Marker1Type = MarkerTypeEnum.Type1;
                                    }
                                    else
                                    {
                                        arc.Marker1Type = MarkerTypeEnum.Type2;
                                    }
                                    XDataClass.XDataUpdate(ref pline, arc);
                                }

                                // Commit makes the XData change part of the drawing; without it
                                // the update is not kept.
                                tr.Commit();
                            }
                        }

                        // Pending graphics are flushed after the lock and transaction are closed,
                        // so the palette edit becomes visible. Exceptions anywhere in the block
                        // are swallowed without a message.
                        Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                    } catch { }
                }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
