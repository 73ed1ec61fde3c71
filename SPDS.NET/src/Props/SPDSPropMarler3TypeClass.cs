/*
 * Exposes, as a dynamic property in the AutoCAD Properties palette, a two-choice drop-down for the
 * type of marker 3 on a lightweight polyline carrying an axis line or axis arc record in its
 * extended data. IsPropertyEnabled shows the property only for a single implied selection whose
 * record has Marker3 on, and at that moment fills the items list that the enum members read from.
 * GetCurrentValueData maps the stored Marker3Type to list position 0 or 1. SetCurrentValueData
 * maps a chosen position back and writes the record. Items must therefore be filled by an enabling
 * IsPropertyEnabled call before the list is queried.
 */
using System;
using System.Runtime.InteropServices;
using SPDS.NET.Entities;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("033102B7-30BC-44DE-AD7D-78EEDFF9D961")]
    [ProgId("SPDS.Property.Marker3Type")]
    [ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2))]

    public class SPDSPropMarler3TypeClass
        : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2
         , Autodesk.AutoCAD.Windows.OPM.IDynamicEnumProperty
         , Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
    {
        /// <summary>
        /// Standard COM HRESULT for "not implemented", thrown by GetCurrentValueName.
        /// </summary>
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>
        /// Sink passed in by Connect and released by Disconnect.
        /// </summary>
        private Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Position of the stored type as found by the last GetCurrentValueData call: 0 for Type1
        /// and 1 otherwise.
        /// </summary>
        private int index;

        /// <summary>
        /// Localized captions for the drop-down, with position 0 for Type1 and position 1 for
        /// Type2. It is null until IsPropertyEnabled has found marker 3 on, and it keeps its last
        /// contents afterwards.
        /// </summary>
        private string[] items;

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("033102B7-30BC-44DE-AD7D-78EEDFF9D961");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.MarkerType3;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declared user-defined so that the value is picked from the entries supplied through
            // the IDynamicEnumProperty members.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts hidden, and every early return leaves it that way.
            bEnabled = 0;

            if (pUnk == null)
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Database db = doc.Database;
            Editor ed = doc.Editor;
            // Exactly one object must be in the implied selection.
            PromptSelectionResult rs = ed.SelectImplied();
            if (rs.Value == null || rs.Status != PromptStatus.OK || rs.Value.Count != 1)
                return;

            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acadEnt;
                try
                {
                    Polyline aplPoly;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction trans = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId(pl.ObjectID);
                            // Converts the COM entity's ObjectID into a managed id so the polyline
                            // can be opened in the transaction.
                            aplPoly = (Polyline)trans.GetObject(id, OpenMode.ForWrite);
                            AxisLineClass axLine;
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(aplPoly, out axLine))
                            {
                                // The property is shown only when Marker3 is on. The list is
                                // rebuilt from the current language strings on each such call.
                                if (axLine.Marker3)
                                {
                                    bEnabled = 1;
                                    items = new string[2] { MainClass.lang.Props.Type1, MainClass.lang.Props.Type2 };
                                }
                                else
                                    bEnabled = 0;
                            }
                            AxisArcClass axArc;
                            // Both records are checked in turn. When both are present, the arc
                            // result is set last and decides bEnabled.
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisArc) && XDataClass.XDataRead(aplPoly, out axArc))
                            {
                                if (axArc.Marker3)
                                {
                                    bEnabled = 1;
                                    items = new string[2] { MainClass.lang.Props.Type1, MainClass.lang.Props.Type2 };
                                }
                                else
                                    bEnabled = 0;
                            }
                            trans.Commit();
                        }
                    }
                }
                catch
                {
                    // Any failure while opening or reading hides the property.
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

        public void GetCurrentValueName(out string szName)
        {
            throw new COMException(null, E_NOTIMPL);
        }

        #endregion IDynamicProperty2 Members

        #region IDynamicEnumProperty Members

        public void GetNumPropertyValues(out int numValues)
        {
            // Relies on items having been filled by IsPropertyEnabled, and it gives 2 whenever
            // that has happened.
            numValues = items.Length;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // The value of each entry is its position, which SetCurrentValueData reads back as 0
            // or non-zero.
            valueData = index;
        }

        public void GetPropValueName(int index, out string valueName)
        {
            // The index is a position in items, either 0 or 1.
            valueName = items[index];
        }

        #endregion IDynamicEnumProperty Members

        #region ICategorizeProperties Members

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property maps to category 0, which GetCategoryName names after the
            // application.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        #endregion ICategorizeProperties Members

        public void Connect(object pSink)
        {
            m_pSink = (Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Database db = doc.Database;
            Editor ed = doc.Editor;
            PromptSelectionResult rs = ed.SelectImplied();
            if (rs.Value == null || rs.Status != PromptStatus.OK || rs.Value.Count != 1)
                return;

            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acadEnt;
                try
                {
                    Polyline aplPoly;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        using (OpenCloseTransaction trans = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId(pl.ObjectID);
                            aplPoly = (Polyline)trans.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass axLine;
                                XDataClass.XDataRead(aplPoly, out axLine);
                                // Any type other than Type1 shows as position 1, the Type2
                                // caption.
                                if (axLine.Marker3Type == MarkerTypeEnum.Type1)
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
                            // When both records exist, the arc branch runs last, and its type sets
                            // pVarData and index.
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axArc;
                                XDataClass.XDataRead(aplPoly, out axArc);
                                if (axArc.Marker3Type == MarkerTypeEnum.Type1)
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

                            trans.Commit();
                        }
                    }
                }
                catch
                {
                    // A read failure leaves the palette field empty.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            AcadEntity acadEnt = (AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acadEnt;
                try
                {
                    Polyline aplPoly;
                    Document doc = Application.DocumentManager.MdiActiveDocument;
                    using (DocumentLock docLock = doc.LockDocument())
                    {
                        Database db = Application.DocumentManager.MdiActiveDocument.Database;
                        using (OpenCloseTransaction trans = new OpenCloseTransaction())
                        {
                            ObjectId id = new ObjectId(pl.ObjectID);
                            aplPoly = (Polyline)trans.GetObject(id, OpenMode.ForWrite);
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisLine))
                            {
                                AxisLineClass axLine;
                                XDataClass.XDataRead(aplPoly, out axLine);
                                // Only 0 selects Type1. Any other number, such as 1 or a typed 7,
                                // selects Type2. A value that cannot be converted throws, and the
                                // catch below discards the change.
                                if (Convert.ToInt32(varData) == 0)
                                    axLine.Marker3Type = MarkerTypeEnum.Type1;
                                else
                                    axLine.Marker3Type = MarkerTypeEnum.Type2;
                                // Hands the edited record to XDataUpdate together with the opened
                                // polyline before the commit.
                                XDataClass.XDataUpdate(ref aplPoly, axLine);
                            }
                            // If both records exist, the same choice is written to each.
                            if (XDataClass.IsEntHasXData(aplPoly, XDataClass.XDataKeyAxisArc))
                            {
                                AxisArcClass axArc;
                                XDataClass.XDataRead(aplPoly, out axArc);
                                if (Convert.ToInt32(varData) == 0)
                                    axArc.Marker3Type = MarkerTypeEnum.Type1;
                                else
                                    axArc.Marker3Type = MarkerTypeEnum.Type2;
                                XDataClass.XDataUpdate(ref aplPoly, axArc);
                            }

                            // The commit keeps the rewritten extended data in the drawing.
                            trans.Commit();
                        }
                    }
                    // Flushes pending graphics so the new marker type is shown at once.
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
    }
}
