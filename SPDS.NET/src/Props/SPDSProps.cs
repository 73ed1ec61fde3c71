/*
 * Adds three editable rows to AutoCAD's Properties palette through COM dynamic properties. Each
 * row is enabled only for lightweight polylines whose xdata marks them as one kind of object. Each
 * class answers the palette through IsPropertyEnabled, GetCurrentValueData and
 * SetCurrentValueData. Each of these turns the COM entity it is handed into an ObjectId and uses
 * XDataClass to test, read and write the stored record. A write reads the record, changes one
 * field, writes it back and then regenerates the entity in a finally block. The explicit interface
 * members only forward to the public methods of the same name, and all three rows report the same
 * category name.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.OPM;
using Exception = System.Exception;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Enum-style row that edits HatchType on polylines carrying NodalSecantLeader xdata. It offers
    /// two localized names, and the index of the chosen name is the value passed back.
    /// </summary>
    [Guid("C9EA5662-7FB1-4D6D-9ED7-5F5D6D30E326")]
    [ProgId("SPDS.Property.HatchType")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropHatchTypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Choice labels, filled by IsPropertyEnabled. They stay null until a polyline has been
        /// checked, so GetNumPropertyValues reports 0 before that. Their order fixes which integer
        /// each name sends to SetCurrentValueData.
        /// </summary>
        private string[] items;

        public void GetGUID(out Guid propGUID) => propGUID = new Guid("C9EA5662-7FB1-4D6D-9ED7-5F5D6D30E326");

        public void GetDisplayName(out string szName) => szName = MainClass.lang.Props.HatchType;

        public void GetCurrentValueType(out ushort varType) => varType = (ushort)VarEnum.VT_USERDEFINED;

        /// <summary>
        /// The result starts at 0, so a null entity, no active document or any entity other than
        /// AcDbPolyline leaves the row disabled.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null)
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);

                // The labels are rewritten on every call, so they follow whatever MainClass.lang
                // holds at that moment.
                if (items == null)
                    items = new string[2];

                items[0] = MainClass.lang.Props.Intermittent;
                items[1] = MainClass.lang.Props.Continuous;

                // Enabled only when the polyline's xdata matches the single entity type in this
                // one-element array.
                bEnabled = XDataClass.IsEntHasAnyXData(id, new[] { EntityTypeEnum.NodalSecantLeader }) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName) => szName = "";

        public void IsPropertyReadOnly(out int bReadonly) => bReadonly = 0;

        public void GetCurrentValueName(out string szName) => szName = null;

        /// <summary>
        /// Reports 2 once IsPropertyEnabled has filled items, and 0 before that.
        /// </summary>
        public void GetNumPropertyValues(out int numValues) => numValues = items?.Length ?? 0;

        /// <summary>
        /// The index itself is the value data. For example, picking the second label sends 1, which
        /// SetCurrentValueData converts with Convert.ToInt32 and casts to HatchTypeEnum.
        /// </summary>
        public void GetPropValueData(int i, ref object valueData) => valueData = i;

        public void GetPropValueName(int i, out string valueName) => valueName = items[i];

        public void MapPropertyToCategory(int dispid, out int propcat) => propcat = 0;

        public void GetCategoryName(int propcat, uint lcid, out string categoryName) =>
            categoryName = MainClass.lang.Props.App;


        /// <summary>
        /// The sink is not kept here, unlike the other two classes, which store it in m_pSink.
        /// </summary>
        public void Connect(object pSink)
        {
        }

        /// <summary>
        /// Boxes the stored enum as an int. If XDataRead returns false or there is no active
        /// document, pVarData is left as the caller passed it. Any exception clears it to null.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);
                try
                {

                    if (XDataClass.XDataRead(id, out Entities.NodalSecantLeaderClass props))
                        pVarData = (int)props.HatchType;
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// No document check here. A conversion or xdata failure is swallowed, so the record keeps
        /// its old value and the palette gets no error.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);

                try
                {

                    if (XDataClass.XDataRead(id, out Entities.NodalSecantLeaderClass props))
                    {
                        // Convert.ToInt32 accepts the boxed index from GetPropValueData as well as
                        // other numeric or string forms. A value that cannot convert throws into
                        // the catch before XDataUpdate runs.
                        props.HatchType = (HatchTypeEnum)Convert.ToInt32(varData);
                        XDataClass.XDataUpdate(id, props);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Runs in finally, so the polyline is regenerated even when the read returned
                    // false or the update threw.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
        }

        #region Interface IDynamicProperty

        /// <summary>
        /// The explicit IDynamicProperty2 members only forward to the public methods so that both
        /// call paths give the same results.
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

        #endregion

        /// <summary>
        /// IDynamicEnumProperty members forward in the same way, so the index-to-name and
        /// index-to-data mapping stays in one place.
        /// </summary>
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

    /// <summary>
    /// Numeric row that edits the Height field of polylines carrying LevelMark xdata, reported to
    /// the palette as a double.
    /// </summary>
    [Guid("B15F7E23-E168-439E-A607-2319BD31E0F9")]
    [ProgId("SPDS.Property.ShelfHeight")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropShelfHeightClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Holds the notification sink handed to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID) => propGUID = new Guid("B15F7E23-E168-439E-A607-2319BD31E0F9");

        public void GetDisplayName(out string szName) => szName = MainClass.lang.Props.ShelfHeight;

        public void GetCurrentValueType(out ushort varType) => varType = (ushort)VarEnum.VT_R8;

        /// <summary>
        /// Same gate as the hatch row, but it tests for LevelMark xdata, and no choice list is
        /// built.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null)
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);

                bEnabled = XDataClass.IsEntHasAnyXData(id, new[] { EntityTypeEnum.LevelMark }) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName) => szName = "";

        public void IsPropertyReadOnly(out int bReadonly) => bReadonly = 0;

        public void GetCurrentValueName(out string szName) => szName = null;

        public void MapPropertyToCategory(int dispid, out int propcat) => propcat = 0;

        public void GetCategoryName(int propcat, uint lcid, out string categoryName) =>
            categoryName = MainClass.lang.Props.App;

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null entity clears the value instead of leaving the caller's one in place.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);
                try
                {
                    // When no LevelMark record is read, pVarData keeps its incoming value. An
                    // exception sets it to null.
                    if (XDataClass.XDataRead(id, out Entities.LevelMarkClass props))
                    {
                        pVarData = props.Height;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out Entities.LevelMarkClass props))
                    {
                        // The value is narrowed to single precision before storing. For example,
                        // 1.1 is kept as the nearest float, so reading it back can show a slightly
                        // different double.
                        props.Height = Convert.ToSingle(varData);
                        XDataClass.XDataUpdate(id, props);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Regenerates the polyline whether or not the update succeeded.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }


        #region Interface IDynamicProperty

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

        #endregion

        #region Interface ICategorizeProperties

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }

    /// <summary>
    /// Numeric row that edits CathLen of polylines carrying WeldLeg xdata. It also moves the
    /// polyline's second and third vertices so the drawn legs match the new length.
    /// </summary>
    [Guid("94033A75-9140-48DC-8F05-879C1C29EA10")]
    [ProgId("SPDS.Property.LegLen")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropLegLenClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Holds the notification sink between Connect and Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID) => propGUID = new Guid("94033A75-9140-48DC-8F05-879C1C29EA10");

        public void GetDisplayName(out string szName) => szName = MainClass.lang.WeldLeg.CatLen;

        public void GetCurrentValueType(out ushort varType) => varType = (ushort)VarEnum.VT_R8;

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null)
                return;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);

                bEnabled = XDataClass.IsEntHasAnyXData(id, new[] { EntityTypeEnum.WeldLeg }) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName) => szName = "";

        public void IsPropertyReadOnly(out int bReadonly) => bReadonly = 0;

        public void GetCurrentValueName(out string szName) => szName = null;

        public void MapPropertyToCategory(int dispid, out int propcat) => propcat = 0;

        public void GetCategoryName(int propcat, uint lcid, out string categoryName) =>
            categoryName = MainClass.lang.Props.App;

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Same flow as the shelf-height read: null entity clears the value, no record leaves it
        /// unchanged, and an exception sets it to null.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);
                try
                {
                    if (XDataClass.XDataRead(id, out Entities.WeldLegClass props))
                    {
                        pVarData = props.CathLen;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Sets the new length in the record, reshapes the polyline geometry, then writes the
        /// record back. Any failure along the way is swallowed.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            var item = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (item.EntityName == "AcDbPolyline")
            {
                var pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)item;
                ObjectId id = new ObjectId((System.IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out Entities.WeldLegClass props))
                    {
                        props.CathLen = Convert.ToDouble(varData);

                        // Reads vertices 0, 1 and 2. A polyline with fewer than three vertices
                        // throws here and the record is left unsaved. A result that is not a
                        // double[] skips only the geometry step, and the record is still written.
                        double[] p1 = pline.Coordinate[0] as double[];
                        double[] p2 = pline.Coordinate[1] as double[];
                        double[] p3 = pline.Coordinate[2] as double[];

                        if (p1 != null && p2 != null && p3 != null)
                        {
                            // Vertex 0 is the shared corner of both legs. Z is forced to 0, so the
                            // work is done in the XY plane.
                            Point3d p = new Point3d(p1[0], p1[1], 0);

                            // line1 and line2 follow the current legs. line3 and line4 both start
                            // at p with an end point built from CathLen / UserScale, so a CathLen
                            // of 6 with a UserScale of 2 passes 3 to Point3dIncrease. The two are
                            // identical until rotated.
                            using (Line line1 = new Line(p, new Point3d(p2[0], p2[1], 0)),
                                        line2 = new Line(p, new Point3d(p3[0], p3[1], 0)),
                                        line3 = new Line(p, SupportClass.Point3dIncrease(p, props.CathLen / props.UserScale, 0, 0)),
                                        line4 = new Line(p, SupportClass.Point3dIncrease(p, props.CathLen / props.UserScale, 0, 0)))
                            {
                                // Each new leg is rotated about the Z axis through p by its old
                                // leg's angle. If the unrotated end lies along +X from p, each new
                                // leg points the same way as the old one, just with the new
                                // length.
                                line3.TransformBy(Matrix3d.Rotation(line1.Angle, new Vector3d(0, 0, 1), p));
                                line4.TransformBy(Matrix3d.Rotation(line2.Angle, new Vector3d(0, 0, 1), p));

                                // Only vertices 1 and 2 are replaced, with X and Y only. Vertex 0
                                // and the remaining vertices keep their positions.
                                pline.Coordinate[1] = new[] { line3.EndPoint.X, line3.EndPoint.Y };
                                pline.Coordinate[2] = new[] { line4.EndPoint.X, line4.EndPoint.Y };
                            }
                        }

                        // Runs after the geometry step, and also when that step was skipped
                        // because a vertex could not be read as double[].
                        XDataClass.XDataUpdate(id, props);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Regenerates the polyline so the moved vertices show, even if an exception
                    // stopped the update partway.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }


        #region Interface IDynamicProperty

        /// <summary>
        /// Forwarding members, as in the other two classes.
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

        #endregion

        #region Interface ICategorizeProperties

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
