/*
 * Shows and edits, in the AutoCAD Properties palette, which of two marker types an axis polyline
 * uses for its second marker. IsPropertyEnabled offers the entry only when exactly one lightweight
 * polyline is selected, its axis-line or axis-arc XData can be read, and that data has its Marker2
 * flag set; in that case it also loads the two choice labels. GetCurrentValueData reports the
 * stored Marker2Type as list position 0 or 1. SetCurrentValueData writes the chosen position back
 * as a marker type. Each of these three opens the polyline through its COM ObjectID, inside a
 * document lock and an OpenCloseTransaction.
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
    [Guid("6C0E5861-F41D-4426-A374-6A4F1041CD47")]
    [ProgId("SPDS.Property.Marker2Type")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class SPDSPropMarler2TypeClass :
        IDynamicProperty2,
        IDynamicEnumProperty,
        ICategorizeProperties
    {
        /// <summary>
        /// Sink handed over by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Position of the current second-marker type, 0 for Type1 and 1 otherwise, recorded by
        /// GetCurrentValueData.
        /// </summary>
        int index;
        /// <summary>
        /// Choice labels, with Type1 at position 0 and Type2 at position 1. Only IsPropertyEnabled
        /// assigns this array, and only when Marker2 is set, so the list members rely on an earlier
        /// enabling call.
        /// </summary>
        string[] items;

        public SPDSPropMarler2TypeClass() { }

        /// <summary>
        /// Members shared by several interfaces are implemented explicitly and forward to the
        /// public methods below, so each interface resolves to a single body.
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
            propGUID = new Guid("6C0E5861-F41D-4426-A374-6A4F1041CD47");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the loaded language strings.
            szName = MainClass.lang.Props.MarkerType2;
        }

        // Указывает тип свойства
        public void GetCurrentValueType(out UInt16 varType)
        {
            varType = (UInt16)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
            // Starts disabled, so each early return leaves the property unavailable.
            bEnabled = 0;

            if (pUnk == null)
                return;

            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            var db = doc.Database;
            var ed = doc.Editor;

            // The pickfirst set must hold exactly one object; with none or several the property
            // stays disabled.
            var selRes = ed.SelectImplied();
            if (selRes.Value == null || selRes.Status != PromptStatus.OK)
                return;
            if (selRes.Value.Count != 1)
                return;

            // Only entities whose COM entity name is AcDbPolyline, the lightweight polyline, are
            // examined further.
            var acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                var acadPolyline = (AcadLWPolyline)acadEnt;

                // Any exception while opening or reading disables the property.
                try
                {
                    Polyline pline;
                    using (var l = doc.LockDocument())
                    {
                        using (var tr = new OpenCloseTransaction())
                        {
                            // The COM ObjectID is a native pointer value, wrapped into a managed
                            // ObjectId so the transaction can open the entity.
                            ObjectId entId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            pline = (Polyline)tr.GetObject(entId, OpenMode.ForWrite);
                            {
                                AxisLineClass line;
                                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine) &&
                                    XDataClass.XDataRead<AxisLineClass>(pline, out line))
                                {
                                    // A second marker type only makes sense when the data says a
                                    // second marker exists. With Marker2 false, the property is
                                    // forced off even if a key was found.
                                    if (line.Marker2)
                                    {
                                        bEnabled = 1;
                                        items = new string[] { MainClass.lang.Props.Type1, MainClass.lang.Props.Type2 };
                                    } else { bEnabled = 0; }
                                }
                            }
                            {
                                // The arc block runs after the line block and can overwrite its
                                // result. For example, when a polyline carries both keys with line
                                // Marker2 true and arc Marker2 false, bEnabled ends at 0.
                                AxisArcClass arc;
                                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc) &&
                                    XDataClass.XDataRead<AxisArcClass>(pline, out arc))
                                {
                                    if (arc.Marker2)
                                    {
                                        bEnabled = 1;
                                        items = new string[] { MainClass.lang.Props.Type1, MainClass.lang.Props.Type2 };
                                    } else { bEnabled = 0; }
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
            // 0 keeps the value editable, so SetCurrentValueData can be reached.
            bReadonly = 0;
        }

        public void GetNumPropertyValues(out int numValues)
        {
            // Equals 2 once IsPropertyEnabled has enabled the property.
            numValues = items.Length;
        }

        public void GetPropValueData(Int32 index, ref Object valueData)
        {
            // Each choice's value is its own position, so choosing Type2 (position 1) sends 1 to
            // SetCurrentValueData, which stores Type2.
            valueData = index;
        }

        public void GetPropValueName(Int32 index, out String valueName)
        {
            valueName = items[index];
        }

        // Связывает свойство с категорией
        public void MapPropertyToCategory(Int32 dispid, out Int32 propcat)
        {
            // Every property of this class falls in category 0.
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
            // Repeats the document and single-selection checks, but not the Marker2 test. On an
            // early return pVarData is left as passed in.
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

                // If opening or reading throws, pVarData becomes null and no value is shown.
                try
                {
                    Polyline pline;
                    using (var l = doc.LockDocument())
                    {
                        using (var tr = new OpenCloseTransaction())
                        {
                            ObjectId entId = new ObjectId((IntPtr)acadPolyline.ObjectID);
                            pline = (Polyline)tr.GetObject(entId, OpenMode.ForWrite);

                            if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass dataAxisLine;
                                XDataClass.XDataRead<AxisLineClass>(pline, out dataAxisLine);
                                // Type1 maps to 0 and any other type maps to 1, matching the
                                // positions in items. For example, a stored Type2 yields 1.
                                if (dataAxisLine.Marker2Type == MarkerTypeEnum.Type1)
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

                            // Read after the line data, so when both keys exist the arc's
                            // Marker2Type decides the reported value.
                            if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass dataAxisarc;
                                XDataClass.XDataRead<AxisArcClass>(pline, out dataAxisarc);
                                if (dataAxisarc.Marker2Type == MarkerTypeEnum.Type1)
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
            // The selection is not checked here; the write goes to whichever polyline pUnk refers
            // to.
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
                    // The active document is locked because the polyline is opened for write from
                    // a palette callback and its XData is rewritten.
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
                                    line.Marker2Type = MarkerTypeEnum.Type1;
                                }
                                else
                                {
                                    line.Marker2Type = MarkerTypeEnum.Type2;
                                }
                                // The edited line data is written back onto the polyline passed by
                                // reference.
                                XDataClass.XDataUpdate(ref pline, line);
                            }

                            // Arc XData gets the same treatment, so a polyline with both keys
                            // receives the new type under each.
                            if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass arc;
                                XDataClass.XDataRead<AxisArcClass>(pline, out arc);
                                if (Convert.ToInt32(varData) == 0)
                                {
                                    arc.Marker2Type = MarkerTypeEnum.Type1;
                                }
                                else
                                {
                                    arc.Marker2Type = MarkerTypeEnum.Type2;
                                }
                                XDataClass.XDataUpdate(ref pline, arc);
                            }

                            // Commit makes the rewritten XData part of the drawing.
                            tr.Commit();
                        }
                    }

                    // Graphics are flushed after the lock is released so the change shows at once.
                    // Any exception in the block is swallowed silently.
                    Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                }
                catch { }
            }
        }

        public void Disconnect()
        {
            // Drops the sink reference that Connect stored.
            m_pSink = null;
        }
    }
}
