/*
 * Exposes a user-scale number as a COM dynamic property that AutoCAD's property palette can show
 * for lightweight polylines and circles. Enablement, reading and writing all follow the same path:
 * cast the COM object, branch on its EntityName, build a managed ObjectId from its numeric
 * ObjectID, then ask XDataClass about a fixed list of entity types. Reading and writing act on the
 * first type whose XDataRead call returns true. A write stores the converted double through
 * XDataUpdate and then regenerates the entity. Name, description, category and value type are
 * fixed answers, and the category and name texts come from MainClass.lang.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid here must stay equal to the one returned by GetGUID. ClassInterfaceType.None with
    /// IDynamicProperty2 as the default interface means COM clients reach the object only through
    /// the interfaces it implements. ProgId gives the registered name.
    /// </summary>
    [System.Runtime.InteropServices.Guid("4ED5D146-EA0E-4350-876D-04B83218CFF6")]
    [System.Runtime.InteropServices.ProgId("SPDS.Property.Scale")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComDefaultInterface(typeof(IDynamicProperty2))]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SPDSPropScaleClass : IDynamicProperty2, ICategorizeProperties
    {
        #region IDynamicProperty2 Members

        /// <summary>
        /// GUID
        /// </summary>
        /// <param name="propGUID"></param>
        public void GetGUID(out Guid propGUID)
        {
            // Hard-coded to the same value as the class Guid attribute. If one is changed without
            // the other, the id this property reports no longer matches the registered class.
            propGUID = new Guid("4ED5D146-EA0E-4350-876D-04B83218CFF6");
        }

        /// <summary>
        /// Отображаемое имя свойства.
        /// </summary>
        /// <param name="szName"></param>
        public void GetDisplayName(out string szName)
        {
            // Read from the localized resource on every call, so the palette picks up whatever
            // text MainClass.lang currently holds.
            szName = MainClass.lang.Props.UserScale;
        }

        /// <summary>
        /// Тип значения.
        /// </summary>
        /// <param name="varType"></param>
        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_R8;
        }

        /// <summary>
        /// Показать свойства.
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="bEnabled"></param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts as disabled, so every early return leaves the property off. Any entity name
            // other than the two handled below also leaves it off.
            bEnabled = 0;
            if (pUnk == null)
                return;
            // Without an active document nothing is inspected and the property stays disabled.
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
                return;
            // EntityName selects at most one of the two independent branches below, because an
            // entity has a single class name.
            AcadEntity e = (AcadEntity)pUnk;
            // "AcDbPolyline" is the class name of a lightweight polyline, which is why the object
            // can be cast to AcadLWPolyline.
            if (e.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline entity = (AcadLWPolyline)pUnk;
                // The numeric COM ObjectID is cast to IntPtr to construct the managed ObjectId
                // that XDataClass works with.
                ObjectId entId = new ObjectId((System.IntPtr)entity.ObjectID);
                // This list must cover the same types, in the same order, as the polyline branches
                // of GetCurrentValueData and SetCurrentValueData. A type enabled here but missing
                // there would show the property but never read or write a value.
                EntityTypeEnum[] entityTypes = new[]
                {
                    EntityTypeEnum.AxisLine,
                    EntityTypeEnum.AllocationRange,
                    EntityTypeEnum.AreaMark,
                    EntityTypeEnum.AxisArc,
                    EntityTypeEnum.AxisLineGrid,
                    EntityTypeEnum.AxisArcGrid,
                    EntityTypeEnum.BoundingForm,
                    EntityTypeEnum.Breaking,
                    EntityTypeEnum.ChainLeader,
                    EntityTypeEnum.ConstructionMarkLine,
                    EntityTypeEnum.CrestedLeader,
                    EntityTypeEnum.DeadJoint,
                    EntityTypeEnum.DipKey,
                    EntityTypeEnum.EndMarker,
                    EntityTypeEnum.FragmentMark,
                    EntityTypeEnum.LevelMark,
                    EntityTypeEnum.LevelPlanMark,
                    EntityTypeEnum.MultiTextLeader,
                    EntityTypeEnum.NodalLeader,
                    EntityTypeEnum.NodalSecantLeader,
                    EntityTypeEnum.NodeMark,
                    EntityTypeEnum.PositionalLeader,
                    EntityTypeEnum.RevisionMark,
                    EntityTypeEnum.Section,
                    EntityTypeEnum.View,
                    EntityTypeEnum.ViewLabel,
                    EntityTypeEnum.WeldJoint,
                    EntityTypeEnum.WeldLeg
                };
                // The property is enabled only when IsEntHasAnyXData reports a match for one of
                // the listed types. A polyline with no such match stays disabled.
                bEnabled = XDataClass.IsEntHasAnyXData(entId, entityTypes) ? 1 : 0;
            }
            // Circles are checked against only two types, the same pair, in the same order, that
            // the circle branches of the getter and setter try.
            if (e.EntityName == "AcDbCircle")
            {
                AcadCircle entity = (AcadCircle)pUnk;
                ObjectId entId = new ObjectId((System.IntPtr)entity.ObjectID);
                // Must stay in step with the HoleFilling and PositionalMark checks in the getter
                // and setter.
                EntityTypeEnum[] entityTypes = new[]
                {
                    EntityTypeEnum.HoleFilling,
                    EntityTypeEnum.PositionalMark
                };
                bEnabled = XDataClass.IsEntHasAnyXData(entId, entityTypes) ? 1 : 0;
            }
        }

        /// <summary>
        /// Описание свойства.
        /// </summary>
        /// <param name="szName"></param>
        public void GetDescription(out string szName)
        {
            // No description text is supplied.
            szName = "";
        }

        /// <summary>
        /// Только для чтения.
        /// </summary>
        /// <param name="bReadonly"></param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Zero means the property is editable, so palette edits are passed to
            // SetCurrentValueData.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            // No separate display string for the value is supplied; only the data from
            // GetCurrentValueData is provided.
            szName = null;
        }

        /// <summary>
        /// Категория свойства.
        /// </summary>
        /// <param name="dispid"></param>
        /// <param name="propcat"></param>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, so GetCategoryName is asked about that single
            // category.
            propcat = 0;
        }

        /// <summary>
        /// Если вам интересны локально зависимые свойства, вам необходимо использовать LCID
        /// </summary>
        /// <param name="propcat"></param>
        /// <param name="lcid"></param>
        /// <param name="categoryName"></param>
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Both propcat and lcid are ignored. The category name comes from the localized
            // resource, the same source as the display name.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// No sink is stored, so this property pushes no change notifications. Disconnect has
        /// nothing to release.
        /// </summary>
        public void Connect(object pSink)
        {
        }

        /// <summary>
        /// Возвращает текущее значение.
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="pVarData"></param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null object yields a null value, which gives the palette nothing to display.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            // Unlike the null-object case, a missing active document returns without touching
            // pVarData, so the caller's incoming value is left as it was.
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
                return;
            AcadEntity e = (AcadEntity)pUnk;
            // The polyline branch tries each type that IsPropertyEnabled lists for polylines.
            if (e.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline entity = (AcadLWPolyline)pUnk;
                ObjectId entId = new ObjectId((System.IntPtr)entity.ObjectID);
                // A single try covers every read. Any exception from XDataClass becomes a null
                // value instead of escaping into the COM caller.
                try
                {
                    // The checks run in the same order as the enablement list and the setter. The
                    // first XDataRead that returns true supplies the value, and later types are
                    // not tried. For example, an entity that matched both AxisLine and Section
                    // would show the AxisLine scale.
                    if (XDataClass.XDataRead(entId, out AxisLineClass axial))
                    {
                        // UserScale is boxed into pVarData and returned at once, so later checks
                        // cannot overwrite it.
                        pVarData = axial.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AllocationRangeClass dist))
                    {
                        pVarData = dist.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AreaMarkerClass areaMar))
                    {
                        pVarData = areaMar.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AxisArcClass arcAxis))
                    {
                        pVarData = arcAxis.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AxisLineGridClass gridAxial))
                    {
                        pVarData = gridAxial.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AxisArcGridClass gridArc))
                    {
                        pVarData = gridArc.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out BoundingFormClass frame))
                    {
                        pVarData = frame.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out BreakClass breaking))
                    {
                        pVarData = breaking.UserScale;
                        return;
                    }
                    // The variable name does not match the type. The value still comes from
                    // ChainLeaderClass.
                    if (XDataClass.XDataRead(entId, out ChainLeaderClass elevation))
                    {
                        pVarData = elevation.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out ConstructionMarkLineClass markL))
                    {
                        pVarData = markL.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out CrestedLeaderClass crestLead))
                    {
                        pVarData = crestLead.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out DeadJointClass deadJoint))
                    {
                        pVarData = deadJoint.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out DipKeyClass dipKey))
                    {
                        pVarData = dipKey.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out EndMarkerClass endMark))
                    {
                        pVarData = endMark.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out FragmentMarkClass fragmentMark))
                    {
                        pVarData = fragmentMark.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out LevelMarkClass levelMark))
                    {
                        pVarData = levelMark.UserScale;
                        return;
                    }
                    // LevelPlanMarkerClass is read for the LevelPlanMark entry in the enablement
                    // list.
                    if (XDataClass.XDataRead(entId, out LevelPlanMarkerClass levelPlanMark))
                    {
                        pVarData = levelPlanMark.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out MultiTextLeaderClass mTextLead))
                    {
                        pVarData = mTextLead.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out NodalLeaderClass nodalLead))
                    {
                        pVarData = nodalLead.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out NodalSecantLeaderClass nodalSecLead))
                    {
                        pVarData = nodalSecLead.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out NodeMarkClass nodeMark))
                    {
                        pVarData = nodeMark.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out PositionalLeaderClass posLead))
                    {
                        pVarData = posLead.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out RevisionMarkClass revisMark))
                    {
                        pVarData = revisMark.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out SectionClass section))
                    {
                        pVarData = section.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out ViewClass viewClass))
                    {
                        pVarData = viewClass.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out ViewLabelClass viewMark))
                    {
                        pVarData = viewMark.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out WeldJointClass weldJoint))
                    {
                        pVarData = weldJoint.UserScale;
                        return;
                    }
                    // This is the last polyline type. If it also fails, the try ends with pVarData
                    // unchanged.
                    if (XDataClass.XDataRead(entId, out WeldLegClass weldLeg))
                    {
                        pVarData = weldLeg.UserScale;
                        return;
                    }
                }
                catch
                {
                    // An exception during any read clears the value, so a partly failed read never
                    // shows a stale number.
                    pVarData = null;
                    return;
                }
            }
            // This is reached when the entity is not a polyline, or when the polyline branch found
            // no matching type. In that case pVarData still holds whatever the caller passed in.
            if (e.EntityName == "AcDbCircle")
            {
                AcadCircle entity = (AcadCircle)pUnk;
                ObjectId entId = new ObjectId((System.IntPtr)entity.ObjectID);
                try
                {
                    // HoleFilling is tried before PositionalMark, the same order as the setter, so
                    // the object shown is the one that gets written.
                    if (XDataClass.XDataRead(entId, out HoleFillingClass holeFilling))
                    {
                        pVarData = holeFilling.UserScale;
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out PositionalMarkClass posMark))
                    {
                        pVarData = posMark.UserScale;
                        return;
                    }
                }
                catch
                {
                    // As in the polyline branch, a read failure yields null.
                    pVarData = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Сохраняет изменения свойств.
        /// </summary>
        /// <param name="pUnk"></param>
        /// <param name="varData"></param>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // A null object causes no write and no regeneration.
            if (pUnk == null) return;
            
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Without an active document nothing is written and the entity is not regenerated.
            if (acDoc == null)
                return;
            AcadEntity e = (AcadEntity)pUnk;
            // The branch mirrors the getter: cast, build the ObjectId, then try the same types in
            // the same order.
            if (e.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline entity = (AcadLWPolyline)pUnk;
                ObjectId entId = new ObjectId((System.IntPtr)entity.ObjectID);
                // Because of try/finally, RegenEntity at 544 runs after every path through this
                // block. That includes the early returns after a successful update, a swallowed
                // exception, and the case where no type matched.
                try
                {
                    // Using the getter's order means the object updated is the same one whose
                    // scale the palette displayed.
                    if (XDataClass.XDataRead(entId, out AxisLineClass axial))
                    {
                        axial.UserScale = Convert.ToDouble(varData);
                        // XDataUpdate writes the modified object back to the entity. Setting
                        // UserScale alone changes only the local object returned by XDataRead.
                        XDataClass.XDataUpdate(entId, axial);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AllocationRangeClass dist))
                    {
                        dist.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, dist);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AreaMarkerClass areaMar))
                    {
                        areaMar.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, areaMar);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AxisArcClass arcAxis))
                    {
                        arcAxis.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, arcAxis);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AxisLineGridClass gridAxial))
                    {
                        gridAxial.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, gridAxial);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out AxisArcGridClass gridArc))
                    {
                        gridArc.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, gridArc);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out BoundingFormClass frame))
                    {
                        frame.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, frame);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out BreakClass breaking))
                    {
                        breaking.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, breaking);
                        return;
                    }
                    // The variable name does not match the type. The value written belongs to
                    // ChainLeaderClass.
                    if (XDataClass.XDataRead(entId, out ChainLeaderClass elevation))
                    {
                        elevation.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, elevation);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out ConstructionMarkLineClass markL))
                    {
                        markL.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, markL);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out CrestedLeaderClass crestLead))
                    {
                        crestLead.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, crestLead);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out DeadJointClass deadJoint))
                    {
                        deadJoint.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, deadJoint);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out DipKeyClass dipKey))
                    {
                        dipKey.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, dipKey);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out EndMarkerClass endMark))
                    {
                        endMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, endMark);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out FragmentMarkClass fragmentMark))
                    {
                        fragmentMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, fragmentMark);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out LevelMarkClass levelMark))
                    {
                        levelMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, levelMark);
                        return;
                    }
                    // LevelPlanMarkerClass corresponds to the LevelPlanMark entry in the
                    // enablement list.
                    if (XDataClass.XDataRead(entId, out LevelPlanMarkerClass levelPlanMark))
                    {
                        levelPlanMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, levelPlanMark);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out MultiTextLeaderClass mTextLead))
                    {
                        mTextLead.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, mTextLead);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out NodalLeaderClass nodalLead))
                    {
                        nodalLead.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, nodalLead);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out NodalSecantLeaderClass nodalSecLead))
                    {
                        nodalSecLead.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, nodalSecLead);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out NodeMarkClass nodeMark))
                    {
                        nodeMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, nodeMark);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out PositionalLeaderClass posLead))
                    {
                        posLead.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, posLead);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out RevisionMarkClass revisMark))
                    {
                        revisMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, revisMark);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out SectionClass section))
                    {
                        section.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, section);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out ViewClass viewClass))
                    {
                        viewClass.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, viewClass);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out ViewLabelClass viewMark))
                    {
                        viewMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, viewMark);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out WeldJointClass weldJoint))
                    {
                        weldJoint.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, weldJoint);
                        return;
                    }
                    // This is the last polyline type. Control falls through to the finally block
                    // whether or not it matched.
                    if (XDataClass.XDataRead(entId, out WeldLegClass weldLeg))
                    {
                        weldLeg.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, weldLeg);
                    }
                }
                catch (System.Exception) { }
                finally
                {
                    // Regenerates the entity so its drawing reflects the new scale, or simply
                    // redraws it when nothing was changed.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entId);
                }
            }
            // The circle branch follows the polyline pattern with only the two circle types, again
            // in getter order.
            if (e.EntityName == "AcDbCircle")
            {
                AcadCircle entity = (AcadCircle)pUnk;
                ObjectId entId = new ObjectId((System.IntPtr)entity.ObjectID);
                try
                {
                    // HoleFilling is checked first, matching IsPropertyEnabled and
                    // GetCurrentValueData.
                    if (XDataClass.XDataRead(entId, out HoleFillingClass holeFilling))
                    {
                        // A conversion failure here is swallowed the same way, leaving the stored
                        // scale untouched.
                        holeFilling.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, holeFilling);
                        return;
                    }
                    if (XDataClass.XDataRead(entId, out PositionalMarkClass posMark))
                    {
                        posMark.UserScale = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, posMark);
                    }
                }
                catch (System.Exception) { }
                finally
                {
                    // This runs after the circle update, after a swallowed exception, or after no
                    // match, just like the polyline branch.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entId);
                }
            }
        }

        /// <summary>
        /// Nothing to release, because Connect keeps no reference to the sink.
        /// </summary>
        public void Disconnect()
        {
        }
        #endregion

        #region IDynamicProperty Members

        // Интерфейс используется для устарелых объектов, унаследированных от IDynamicProperty
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            // Each explicit interface implementation forwards to the public method of the same
            // name. Calls through IDynamicProperty2 and direct calls therefore return identical
            // results.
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
            // pVarData is passed by ref, so the getter's assignment, or its decision to leave the
            // value alone, reaches the interface caller unchanged.
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion

        #region ICategorizeProperties Members

        /// <summary>
        /// Forwards to the public GetCategoryName, so the ICategorizeProperties caller gets the
        /// same single localized category name for every propcat.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
