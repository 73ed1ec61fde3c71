/*
 * Three COM-visible dynamic properties let the AutoCAD property palette show and edit one double
 * value kept in the XData of lightweight polylines that carry axis data. For each selected entity,
 * IsPropertyEnabled checks whether its XData matches the entity types a class serves.
 * GetCurrentValueData then reads that XData through XDataClass.XDataRead and returns one field.
 * SetCurrentValueData reads the same object, changes that field, writes it back with
 * XDataClass.XDataUpdate and redraws the entity with Utils.RegenEntity. Both paths try the
 * straight-line XData class first and the arc class second, and readonly constructor arguments
 * decide which field an instance exposes.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Exposes BegIzlom or EndIzlom of axis-line and axis-arc XData. With ClassInterfaceType.None
    /// and IDynamicProperty2 as the default interface, COM clients reach this class only through
    /// its interfaces, not through a generated class interface.
    /// </summary>
    [Guid("D382EAA7-D6EF-40BB-BFEA-5E93C121B551")]
    [ProgId("SPDS.Property.AxisLineIzlom")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropAxisLineIzlomClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Fixed at construction, this chooses for every call whether the Begin field or the End
        /// field is shown, read and written.
        /// </summary>
        private readonly AxisMarkerSideEnum _side;

        /// <summary>
        /// Создание определения доп свойства для выноски осевой
        /// </summary>
        public SPDSPropAxisLineIzlomClass(AxisMarkerSideEnum side)
        {
            _side = side;
        }

        public void GetGUID(out Guid propGUID)
        {
            // Returns the same GUID as the class attribute, so every instance reports one
            // identifier whatever its _side.
            propGUID = new Guid("D382EAA7-D6EF-40BB-BFEA-5E93C121B551");
        }

        public void GetDisplayName(out string szName)
        {
            // Begin selects the localized BegIzlom caption; any other side value falls to
            // EndIzlom.
            szName = _side == AxisMarkerSideEnum.Begin ? MainClass.lang.Axis.BegIzlom : MainClass.lang.Axis.EndIzlom;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares the value as a COM double, matching the (double) unboxing done in
            // SetCurrentValueData.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts at 0 so that every early return below leaves the property hidden.
            bEnabled = 0;

            if (pUnk == null) return;

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            // Without an active document the property stays disabled.
            if (doc == null) return;

            // Direct cast: pUnk is expected to be an AutoCAD COM entity, and anything else throws
            // here.
            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;

            // Only entities whose class name is AcDbPolyline can qualify; every other entity type
            // keeps bEnabled at 0.
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                // Turns the COM ObjectID into the managed ObjectId that XDataClass works with.
                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                // Only plain axis lines and axis arcs qualify here; their grid variants are served
                // by the other classes in this file.
                var typesBlock = new [] { EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };

                // Enabled (1) when the entity's XData matches either type, otherwise 0.
                bEnabled = XDataClass.IsEntHasAnyXData(objId, typesBlock) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // 0 marks the value editable, so edits in the palette are passed to
            // SetCurrentValueData.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            // Supplies no text of its own; the value is given only as data through
            // GetCurrentValueData.
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, so all properties of this class fall in one group.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Ignores propcat and lcid and always returns the localized MainClass.lang.Props.App
            // name.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// Keeps no sink, so this object never pushes change notifications; values are only pulled.
        /// </summary>
        public void Connect(object pSink)
        {
        }

        /// <summary>
        /// Fills pVarData with the boxed double of the side-selected field, or leaves or clears it
        /// as the branches below describe.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null entity clears the output so no stale value is shown.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            // With no active document the method returns and pVarData keeps whatever the caller
            // passed in.
            if (doc == null) return;

            var acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;


            // For non-polyline entities pVarData is left unchanged.
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                var reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                try
                {
                    Entities.AxisLineClass axisLine;

                    // The axis-line layout is tried first; the arc layout is read only if this
                    // returns false.
                    if (XDataClass.XDataRead(objId, out axisLine))
                    {
                        // With _side Begin the result is axisLine.BegIzlom; with End it is
                        // axisLine.EndIzlom.
                        pVarData = _side == AxisMarkerSideEnum.Begin
                            ? axisLine.BegIzlom
                            : axisLine.EndIzlom;
                    }
                    else
                    {
                        Entities.AxisArcClass axisArc;

                        // If neither the line nor the arc read succeeds, pVarData stays as passed
                        // in.
                        if (XDataClass.XDataRead(objId, out axisArc))
                        {
                            pVarData = _side == AxisMarkerSideEnum.Begin
                                ? axisArc.BegIzlom
                                : axisArc.EndIzlom;
                        }
                    }
                }
                catch
                {
                    // Any exception while reading clears the value rather than escaping to the COM
                    // caller.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Stores varData into the side-selected field of whichever XData layout the polyline
        /// carries.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // A null entity is ignored, and unlike the read path there is no active-document check
            // here.
            if (pUnk == null) return;

            var acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                var reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                try
                {
                    Entities.AxisLineClass axisLine;

                    // Read-modify-write: the whole XData object is read, one field changes and the
                    // whole object is written back, so the other fields keep their stored values.
                    if (XDataClass.XDataRead(objId, out axisLine))
                    {
                        // varData must be a boxed double; any other boxed type throws
                        // InvalidCastException, which the catch below absorbs.
                        if (_side == AxisMarkerSideEnum.Begin)
                            axisLine.BegIzlom = (double)varData;
                        else
                            axisLine.EndIzlom = (double)varData;

                        // The write happens only after the matching read succeeded, so entities
                        // with neither layout are never given new XData.
                        XDataClass.XDataUpdate(objId, axisLine);
                    }
                    else
                    {
                        Entities.AxisArcClass axisArc;

                        if (XDataClass.XDataRead(objId, out axisArc))
                        {
                            if (_side == AxisMarkerSideEnum.Begin)
                                axisArc.BegIzlom = (double)varData;
                            else
                                axisArc.EndIzlom = (double)varData;

                            // Same update for the arc layout, reached only when the line read
                            // returned false.
                            XDataClass.XDataUpdate(objId, axisArc);
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Runs whether the update succeeded, found no XData or threw, so the polyline
                    // is redrawn on every call that gets past the entity-name check.
                    Utils.RegenEntity(objId);
                }
            }
        }

        /// <summary>
        /// Nothing to release, since Connect keeps no sink.
        /// </summary>
        public void Disconnect()
        {
        }

        /// <summary>
        /// The explicit interface members forward to the public methods, so calls through
        /// IDynamicProperty2 and direct calls share one body.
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

        /// <summary>
        /// Forwards for the same reason, keeping one body for the category name.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
    }

    /// <summary>
    /// Works like the class above but serves the grid variants, where two constructor values pick
    /// one of four fields: Begin or End crossed with Digital or not Digital.
    /// </summary>
    [Guid("C6B0CD5F-91D1-4CE1-ABC7-B23A80FDAC5D")]
    [ProgId("SPDS.Property.AxisGridIzlom")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropAxisGridIzlomClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Digital selects the …Digt fields; any other grid type selects the …Alph fields.
        /// </summary>
        private readonly AxisGridTypeEnum _axisGridTypeEnum;

        /// <summary>
        /// Selects the Begin or End side, combined with _axisGridTypeEnum in every getter and
        /// setter.
        /// </summary>
        private readonly AxisMarkerSideEnum _side;

        /// <summary>
        /// Создание определения доп свойства для выноски осевой с сеткой
        /// </summary>
        public SPDSPropAxisGridIzlomClass(AxisGridTypeEnum typeEnum, AxisMarkerSideEnum side)
        {
            _axisGridTypeEnum = typeEnum;
            _side = side;
        }

        public void GetGUID(out Guid propGUID)
        {
            // Matches the class attribute; it is the same for every combination of constructor
            // arguments.
            propGUID = new Guid("C6B0CD5F-91D1-4CE1-ABC7-B23A80FDAC5D");
        }

        public void GetDisplayName(out string szName)
        {
            // For example, Begin with Digital gives the BegIzlomDigt caption, and End with any
            // other type gives EndIzlomAlph.
            if (_side == AxisMarkerSideEnum.Begin)
                szName = _axisGridTypeEnum == AxisGridTypeEnum.Digital
                    ? MainClass.lang.Axis.BegIzlomDigt
                    : MainClass.lang.Axis.BegIzlomAlph;
            else
                szName = _axisGridTypeEnum == AxisGridTypeEnum.Digital
                    ? MainClass.lang.Axis.EndIzlomDigt
                    : MainClass.lang.Axis.EndIzlomAlph;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null) return;

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            // As in the other classes, without an active document the property stays hidden.
            if (doc == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                // Only grid lines and grid arcs enable this property; plain axis lines and arcs
                // keep it at 0.
                var typesBlock = new [] { EntityTypeEnum.AxisLineGrid, EntityTypeEnum.AxisArcGrid };

                bEnabled = XDataClass.IsEntHasAnyXData(objId, typesBlock) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Editable, so palette changes reach SetCurrentValueData.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The same category name as the other classes, so all three appear under one heading.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            // Returns with pVarData untouched when there is no active document.
            if (doc == null) return;

            var acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;


            if (acadEntity.EntityName == "AcDbPolyline")
            {
                var reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                try
                {
                    Entities.AxisLineGridClass axisLineGrid;

                    // Grid-line XData is tried first, and grid-arc XData only if this read returns
                    // false.
                    if (XDataClass.XDataRead(objId, out axisLineGrid))
                    {
                        // The side picks the outer branch and the grid type the inner one: End
                        // with Digital yields EndIzlomDigt, and Begin with a non-Digital type
                        // yields BegIzlomAlph.
                        pVarData = _side == AxisMarkerSideEnum.Begin
                            ? (_axisGridTypeEnum == AxisGridTypeEnum.Digital
                                ? axisLineGrid.BegIzlomDigt
                                : axisLineGrid.BegIzlomAlph)
                            : (_axisGridTypeEnum == AxisGridTypeEnum.Digital
                                ? axisLineGrid.EndIzlomDigt
                                : axisLineGrid.EndIzlomAlph);
                    }
                    else
                    {
                        Entities.AxisArcGridClass axisArcGrid;

                        if (XDataClass.XDataRead(objId, out axisArcGrid))
                        {
                            // The arc layout has the same four fields and uses the same selection.
                            pVarData = _side == AxisMarkerSideEnum.Begin
                                ? (_axisGridTypeEnum == AxisGridTypeEnum.Digital
                                    ? axisArcGrid.BegIzlomDigt
                                    : axisArcGrid.BegIzlomAlph)
                                : (_axisGridTypeEnum == AxisGridTypeEnum.Digital
                                    ? axisArcGrid.EndIzlomDigt
                                    : axisArcGrid.EndIzlomAlph);
                        }
                    }
                }
                catch
                {
                    // A failed read clears the output instead of throwing into the palette.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Writes varData into one of four fields chosen by side and grid type, then redraws the
        /// polyline.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            var acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                var reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                try
                {
                    Entities.AxisLineGridClass axisLineGrid;

                    // Only this one field changes; the other three Izlom values and the rest of
                    // the object are written back as they were read.
                    if (XDataClass.XDataRead(objId, out axisLineGrid))
                    {

                        // Side first, then grid type, mirroring the order used in
                        // GetCurrentValueData.
                        if (_side == AxisMarkerSideEnum.Begin)
                        {
                            // The (double) unboxing throws for a value that is not a boxed double,
                            // and that exception is absorbed below.
                            if (_axisGridTypeEnum == AxisGridTypeEnum.Digital)
                                axisLineGrid.BegIzlomDigt = (double)varData;
                            else
                                axisLineGrid.BegIzlomAlph = (double)varData;
                        }
                        else
                        {
                            if (_axisGridTypeEnum == AxisGridTypeEnum.Digital)
                                axisLineGrid.EndIzlomDigt = (double)varData;
                            else
                                axisLineGrid.EndIzlomAlph = (double)varData;
                        }

                        // Writes the whole grid-line object back after the single field has
                        // changed.
                        XDataClass.XDataUpdate(objId, axisLineGrid);
                    }
                    else
                    {
                        Entities.AxisArcGridClass axisArcGrid;

                        if (XDataClass.XDataRead(objId, out axisArcGrid))
                        {
                            if (_side == AxisMarkerSideEnum.Begin)
                            {
                                if (_axisGridTypeEnum == AxisGridTypeEnum.Digital)
                                    axisArcGrid.BegIzlomDigt = (double)varData;
                                else
                                    axisArcGrid.BegIzlomAlph = (double)varData;
                            }
                            else
                            {
                                if (_axisGridTypeEnum == AxisGridTypeEnum.Digital)
                                    axisArcGrid.EndIzlomDigt = (double)varData;
                                else
                                    axisArcGrid.EndIzlomAlph = (double)varData;
                            }

                            // Same write-back for a polyline that carries grid-arc XData instead.
                            XDataClass.XDataUpdate(objId, axisArcGrid);
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Regeneration runs even when nothing was written, so the polyline is always
                    // redrawn after an edit attempt.
                    Utils.RegenEntity(objId);
                }
            }
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// Forwards to the public implementation, like the first class.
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

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
    }

    /// <summary>
    /// Exposes the step value of grid axes, either DimStepDigt or DimStepAlph, picked only by grid
    /// type with no side, using the same XData read, update and regenerate path as the other two
    /// classes.
    /// </summary>
    [Guid("310CDC46-D79D-4418-9CFB-E9261AFF4C14")]
    [ProgId("SPDS.Property.AxisGridDimStep")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropAxisGridDimStepClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Digital selects DimStepDigt; any other value selects DimStepAlph, in the display name,
        /// the read and the write.
        /// </summary>
        private readonly AxisGridTypeEnum _axisGridTypeEnum;

        /// <summary>
        /// Создание определения доп свойства шага для осевой с сеткой
        /// </summary>
        public SPDSPropAxisGridDimStepClass(AxisGridTypeEnum typeEnum)
        {
            _axisGridTypeEnum = typeEnum;
        }

        public void GetGUID(out Guid propGUID)
        {
            // One fixed GUID, whichever grid type the instance was built with.
            propGUID = new Guid("310CDC46-D79D-4418-9CFB-E9261AFF4C14");
        }

        public void GetDisplayName(out string szName)
        {
            // The caption follows the same Digital versus other split as the value itself.
            szName = _axisGridTypeEnum == AxisGridTypeEnum.Digital ? MainClass.lang.Axis.DimStepDigt : MainClass.lang.Axis.DimStepAlph;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            if (pUnk == null) return;

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                // The same grid-only filter as SPDSPropAxisGridIzlomClass, so both kinds of grid
                // property appear for the same polylines.
                var typesBlock = new[] { EntityTypeEnum.AxisLineGrid, EntityTypeEnum.AxisArcGrid };

                bEnabled = XDataClass.IsEntHasAnyXData(objId, typesBlock) ? 1 : 0;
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
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            // Without an active document pVarData keeps the caller's value.
            if (doc == null) return;

            var acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;


            if (acadEntity.EntityName == "AcDbPolyline")
            {
                var reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                try
                {
                    Entities.AxisLineGridClass axisLineGrid;

                    if (XDataClass.XDataRead(objId, out axisLineGrid))
                    {
                        // Grid line found: Digital returns DimStepDigt, and every other type
                        // returns DimStepAlph.
                        pVarData = _axisGridTypeEnum == AxisGridTypeEnum.Digital
                            ? axisLineGrid.DimStepDigt
                            : axisLineGrid.DimStepAlph;
                    }
                    else
                    {
                        Entities.AxisArcGridClass axisArcGrid;

                        if (XDataClass.XDataRead(objId, out axisArcGrid))
                        {
                            // Used only when the grid-line read returned false; it selects between
                            // the same two fields of the arc layout.
                            pVarData = _axisGridTypeEnum == AxisGridTypeEnum.Digital
                                ? axisArcGrid.DimStepDigt
                                : axisArcGrid.DimStepAlph;
                        }
                    }
                }
                catch
                {
                    // Exceptions during the read leave the palette with a null value.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            var acadEntity =
                (Autodesk.AutoCAD.Interop.Common.AcadEntity) pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                var reb =
                    (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline) pUnk;

                var objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)reb.ObjectID);

                try
                {
                    Entities.AxisLineGridClass axisLineGrid;

                    // Read first so that only the step field changes and every other stored value
                    // is written back unchanged.
                    if (XDataClass.XDataRead(objId, out axisLineGrid))
                    {
                        if (_axisGridTypeEnum == AxisGridTypeEnum.Digital)
                            axisLineGrid.DimStepDigt = (double)varData;
                        else
                            axisLineGrid.DimStepAlph = (double)varData;

                        // Persists the modified grid-line object to the polyline's XData.
                        XDataClass.XDataUpdate(objId, axisLineGrid);
                    }
                    else
                    {
                        Entities.AxisArcGridClass axisArcGrid;

                        if (XDataClass.XDataRead(objId, out axisArcGrid))
                        {
                            if (_axisGridTypeEnum == AxisGridTypeEnum.Digital)
                                axisArcGrid.DimStepDigt = (double)varData;
                            else
                                axisArcGrid.DimStepAlph = (double)varData;

                            // Persists the modified grid-arc object when the polyline carries that
                            // layout instead.
                            XDataClass.XDataUpdate(objId, axisArcGrid);
                        }
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // Redraws the polyline after every edit attempt, successful or not, so its
                    // display reflects the stored XData.
                    Utils.RegenEntity(objId);
                }
            }
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// Forwards to the public implementation so both call paths behave the same.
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

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
    }
}
