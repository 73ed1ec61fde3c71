/*
 * Exposes a text-height value as a dynamic property in AutoCAD's Properties palette, for
 * lightweight polylines and circles that carry this plugin's extended data. The palette calls
 * IsPropertyEnabled to decide whether to show the row, GetCurrentValueData to read the value and
 * SetCurrentValueData to write it. Each of these casts the COM entity, turns its ObjectID into a
 * managed ObjectId, then tries XDataClass readers in a fixed order, and the first record that
 * reads successfully decides the result. A write stores the new height in that record, saves it
 * back with XDataUpdate and regenerates the entity. Connect and Disconnect only set and clear the
 * notification sink field.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

using SPDS.NET.Entities;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute and the value returned by GetGUID are the same literal, so the class
    /// identity reported to the palette matches the registered COM class; change both together or
    /// neither.
    /// </summary>
    [ProgId("SPDS.Property.TextHeight")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("971356EE-E3E0-440C-8AAB-5151D7122237")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropTextHeightClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect; no other member in this class reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the Guid attribute on the class.
            propGUID = new Guid("971356EE-E3E0-440C-8AAB-5151D7122237");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the localized language table, so it follows the plugin's
            // current language rather than a fixed string.
            szName = MainClass.lang.Props.TextHeight;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares the value as a double, which matches the TextHeight values handed
            // back by GetCurrentValueData and the (double) casts in SetCurrentValueData.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Disabled is the default, and it is what the palette gets for a null object, no
            // active document, or an entity that is neither a polyline nor a circle.
            bEnabled = 0;
            if (pUnk == null) { return; }

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) { return; }

            // A cast on a COM object queries the interface and throws InvalidCastException if the
            // object is not an AutoCAD entity; nothing here catches it.
            Autodesk.AutoCAD.Interop.Common.AcadEntity entComObject = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            // "AcDbPolyline" is the class name of the lightweight polyline, so only that entity
            // kind goes down this branch; old-style 2D and 3D polylines have other names.
            if (entComObject.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline LWPolyline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)entComObject;
                // The COM ObjectID is the raw id value; wrapping it in IntPtr yields the managed
                // ObjectId that the XData helpers take.
                ObjectId objId = new ObjectId((IntPtr)LWPolyline.ObjectID);

                // These are the same types, in the same order, that the read and write methods try
                // for polylines; a type listed here without a matching branch below would show the
                // row but supply no value.
                EntityTypeEnum[] entTypeXd = { EntityTypeEnum.AxisLine,
                                               EntityTypeEnum.AreaMark,
                    EntityTypeEnum.AxisArc,
                    EntityTypeEnum.AxisLineGrid,
                    EntityTypeEnum.AxisArcGrid,
                    EntityTypeEnum.ChainLeader,
                    EntityTypeEnum.ConstructionMarkLine,
                    EntityTypeEnum.CrestedLeader,
                    EntityTypeEnum.DeadJoint,
                    EntityTypeEnum.DipKey,
                    EntityTypeEnum.LevelMark,
                    EntityTypeEnum.LevelPlanMark,
                    EntityTypeEnum.MultiTextLeader,
                    EntityTypeEnum.NodalLeader,
                    EntityTypeEnum.NodalSecantLeader,
                    EntityTypeEnum.NodeMark,
                    EntityTypeEnum.RevisionMark,
                    EntityTypeEnum.Section,
                    EntityTypeEnum.View,
                    EntityTypeEnum.ViewLabel,
                    EntityTypeEnum.FragmentMark
                    };
                // The row is enabled if the polyline carries extended data for any one of the
                // listed types.
                bEnabled = (XDataClass.IsEntHasAnyXData(objId, entTypeXd)) ? 1 : 0;
            }
            // Not an else-if, but an entity has a single class name, so at most one of the two
            // branches runs.
            if (entComObject.EntityName == "AcDbCircle")
            {
                Autodesk.AutoCAD.Interop.Common.AcadCircle LWPolyline = (Autodesk.AutoCAD.Interop.Common.AcadCircle)entComObject;
                ObjectId objId = new ObjectId((IntPtr)LWPolyline.ObjectID);
                // Circles are only checked for the positional mark record.
                EntityTypeEnum[] entTypeXd = { EntityTypeEnum.PositionalMark
                    };
                bEnabled = (XDataClass.IsEntHasAnyXData(objId, entTypeXd)) ? 1 : 0;
            }
        }

        public void GetDescription(out string szName)
        {
            // An empty description gives the palette no help text for this row.
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Zero means the height can be edited, so the palette will call SetCurrentValueData.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            // No text form of the value is supplied; the palette gets the number only through
            // GetCurrentValueData.
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid is mapped to category 0, so all rows from this class fall under one
            // heading.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // Because everything maps to category 0, propcat and lcid are ignored and the heading
            // is always the localized application name.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            // The cast throws if the palette passes a sink that does not implement
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // A null object yields an empty value rather than a height.
            if (pUnk == null) { pVarData = null; return; }

            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active document the method returns without touching pVarData, so the caller
            // keeps whatever it passed in.
            if (acDoc == null) { return; }

            Autodesk.AutoCAD.Interop.Common.AcadEntity entComObject = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (entComObject.EntityName == "AcDbPolyline")
            {
                // The same lookup as in IsPropertyEnabled: the COM id is wrapped into an ObjectId
                // for the XData readers.
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline LWPolyline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)entComObject;
                ObjectId objId = new ObjectId((IntPtr)LWPolyline.ObjectID);
                try
                {
                    // The order of these attempts decides which record wins if an entity carries
                    // several; for example, a polyline with both axis-line and section data
                    // reports the axis-line height. If none match, pVarData is left as it came in.
                    AxisLineClass axL;
                    if (XDataClass.XDataRead(objId, out axL))
                    {
                        // The getter reads TextHeight on every record type, while the setter
                        // writes through a nested text-properties member for most types, so the
                        // two paths use different members of the same record.
                        pVarData = axL.TextHeight;
                        return;
                    }

                    AreaMarkerClass am;
                    if (XDataClass.XDataRead(objId, out am))
                    {
                        pVarData = am.TextHeight;
                        return;
                    }

                    AxisArcClass axR;
                    if (XDataClass.XDataRead(objId, out axR))
                    {
                        pVarData = axR.TextHeight;
                        return;
                    }

                    AxisLineGridClass axlG;
                    if (XDataClass.XDataRead(objId, out axlG))
                    {
                        pVarData = axlG.TextHeight;
                        return;
                    }

                    AxisArcGridClass axaG;
                    if (XDataClass.XDataRead(objId, out axaG))
                    {
                        pVarData = axaG.TextHeight;
                        return;
                    }

                    ChainLeaderClass chl;
                    if (XDataClass.XDataRead(objId, out chl))
                    {
                        pVarData = chl.TextHeight;
                        return;
                    }

                    ConstructionMarkLineClass cml;
                    if (XDataClass.XDataRead(objId, out cml))
                    {
                        pVarData = cml.TextHeight;
                        return;
                    }

                    CrestedLeaderClass crl;
                    if (XDataClass.XDataRead(objId, out crl))
                    {
                        pVarData = crl.TextHeight;
                        return;
                    }

                    DeadJointClass djl;
                    if (XDataClass.XDataRead(objId, out djl))
                    {
                        pVarData = djl.TextHeight;
                        return;
                    }

                    DipKeyClass dkl;
                    if (XDataClass.XDataRead(objId, out dkl))
                    {
                        pVarData = dkl.TextHeight;
                        return;
                    }

                    LevelMarkClass lml;
                    if (XDataClass.XDataRead(objId, out lml))
                    {
                        pVarData = lml.TextHeight;
                        return;
                    }

                    LevelPlanMarkerClass plm;
                    if (XDataClass.XDataRead(objId, out plm))
                    {
                        pVarData = plm.TextHeight;
                        return;
                    }

                    MultiTextLeaderClass mlt;
                    if (XDataClass.XDataRead(objId, out mlt))
                    {
                        pVarData = mlt.TextHeight;
                        return;
                    }

                    NodalLeaderClass nll;
                    if (XDataClass.XDataRead(objId, out nll))
                    {
                        pVarData = nll.TextHeight;
                        return;
                    }

                    NodalSecantLeaderClass nsl;
                    if (XDataClass.XDataRead(objId, out nsl))
                    {
                        pVarData = nsl.TextHeight;
                        return;
                    }

                    NodeMarkClass nmr;
                    if (XDataClass.XDataRead(objId, out nmr))
                    {
                        pVarData = nmr.TextHeight;
                        return;
                    }

                    RevisionMarkClass rem;
                    if (XDataClass.XDataRead(objId, out rem))
                    {
                        pVarData = rem.TextHeight;
                        return;
                    }

                    SectionClass sec;
                    if (XDataClass.XDataRead(objId, out sec))
                    {
                        pVarData = sec.TextHeight;
                        return;
                    }

                    ViewClass vie;
                    if (XDataClass.XDataRead(objId, out vie))
                    {
                        pVarData = vie.TextHeight;
                        return;
                    }

                    ViewLabelClass veL;
                    if (XDataClass.XDataRead(objId, out veL))
                    {
                        pVarData = veL.TextHeight;
                        return;
                    }

                    FragmentMarkClass frm;
                    if (XDataClass.XDataRead(objId, out frm))
                    {
                        pVarData = frm.TextHeight;
                        return;
                    }
                }
                catch { pVarData = null; return; }
            }
            if (entComObject.EntityName == "AcDbCircle")
            {
                Autodesk.AutoCAD.Interop.Common.AcadCircle LWPolyline = (Autodesk.AutoCAD.Interop.Common.AcadCircle)entComObject;
                ObjectId objId = new ObjectId((IntPtr)LWPolyline.ObjectID);
                try
                {
                    // No return is needed after this read because it is the last step for circles.
                    PositionalMarkClass posa;
                    if (XDataClass.XDataRead(objId, out posa))
                    {
                        pVarData = posa.TextHeight;
                    }
                }
                catch
                {
                    // A failed read on a circle clears the value, as on the polyline branch.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Unlike the other two entry points, no active-document check is made before writing.
            if (pUnk == null) return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity entComObject = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (entComObject.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline LWPolyline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)entComObject;
                ObjectId objId = new ObjectId((IntPtr)LWPolyline.ObjectID);
                // The finally block runs even after the return inside a matched branch, so the
                // entity is regenerated on every path, whether the write succeeds, throws or
                // matches no record.
                try
                {
                    AxisLineClass axL;
                    if (XDataClass.XDataRead(objId, out axL))
                    {
                        // Unboxing with (double) needs varData to hold a boxed double; a boxed
                        // float or int, say 2.5f or 3, throws InvalidCastException, which the
                        // empty catch swallows, leaving the stored height unchanged.
                        axL.TextProps.Height = (double)varData;
                        // The record read above is only a copy in memory until XDataUpdate writes
                        // it back onto the entity.
                        XDataClass.XDataUpdate(objId, axL);
                        return;
                    }

                    AreaMarkerClass am;
                    if (XDataClass.XDataRead(objId, out am))
                    {
                        // Record types keep the height in differently named members (TextProps,
                        // TextProp1, TextProp, TextProps1); when adding a type, use the member
                        // that type actually has.
                        am.TextProp1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, am);
                        return;
                    }
                    AxisArcClass axR;
                    if (XDataClass.XDataRead(objId, out axR))
                    {
                        axR.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, axR);
                        return;
                    }

                    AxisLineGridClass axlG;
                    if (XDataClass.XDataRead(objId, out axlG))
                    {
                        axlG.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, axlG);
                        return;
                    }

                    AxisArcGridClass axaG;
                    if (XDataClass.XDataRead(objId, out axaG))
                    {
                        axaG.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, axaG);
                        return;
                    }

                    ChainLeaderClass chl;
                    if (XDataClass.XDataRead(objId, out chl))
                    {
                        chl.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, chl);
                        return;
                    }

                    ConstructionMarkLineClass cml;
                    if (XDataClass.XDataRead(objId, out cml))
                    {
                        cml.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, cml);
                        return;
                    }

                    CrestedLeaderClass crl;
                    if (XDataClass.XDataRead(objId, out crl))
                    {
                        crl.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, crl);
                        return;
                    }

                    DeadJointClass djl;
                    if (XDataClass.XDataRead(objId, out djl))
                    {
                        // Dead joints, sections, views and view labels hold the height in
                        // TextProps1 rather than TextProps.
                        djl.TextProps1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, djl);
                        return;
                    }

                    DipKeyClass dkl;
                    if (XDataClass.XDataRead(objId, out dkl))
                    {
                        dkl.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, dkl);
                        return;
                    }

                    LevelMarkClass lml;
                    if (XDataClass.XDataRead(objId, out lml))
                    {
                        // Level marks, nodal leaders, nodal secant leaders and node marks use
                        // TextProp1, as area marks do.
                        lml.TextProp1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, lml);
                        return;
                    }

                    LevelPlanMarkerClass plm;
                    if (XDataClass.XDataRead(objId, out plm))
                    {
                        // Level plan marks and revision marks use TextProp, with no numeric
                        // suffix.
                        plm.TextProp.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, plm);
                        return;
                    }

                    MultiTextLeaderClass mlt;
                    if (XDataClass.XDataRead(objId, out mlt))
                    {
                        mlt.TextProps.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, mlt);
                        return;
                    }

                    NodalLeaderClass nll;
                    if (XDataClass.XDataRead(objId, out nll))
                    {
                        nll.TextProp1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, nll);
                        return;
                    }

                    NodalSecantLeaderClass nsl;
                    if (XDataClass.XDataRead(objId, out nsl))
                    {
                        nsl.TextProp1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, nsl);
                        return;
                    }

                    NodeMarkClass nmr;
                    if (XDataClass.XDataRead(objId, out nmr))
                    {
                        nmr.TextProp1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, nmr);
                        return;
                    }

                    RevisionMarkClass rem;
                    if (XDataClass.XDataRead(objId, out rem))
                    {
                        rem.TextProp.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, rem);
                        return;
                    }

                    SectionClass sec;
                    if (XDataClass.XDataRead(objId, out sec))
                    {
                        sec.TextProps1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, sec);
                        return;
                    }

                    ViewClass vie;
                    if (XDataClass.XDataRead(objId, out vie))
                    {
                        vie.TextProps1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, vie);
                        return;
                    }

                    ViewLabelClass veL;
                    if (XDataClass.XDataRead(objId, out veL))
                    {
                        veL.TextProps1.Height = (double)varData;
                        XDataClass.XDataUpdate(objId, veL);
                        return;
                    }

                    FragmentMarkClass frm;
                    if (XDataClass.XDataRead(objId, out frm))
                    {
                        // The fragment mark sets TextHeight directly instead of going through a
                        // text-properties member.
                        frm.TextHeight = (double)varData;
                        XDataClass.XDataUpdate(objId, frm);
                        return;
                    }

                }
                catch (Exception) { }
                finally { Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId); }
            }

            if (entComObject.EntityName == "AcDbCircle")
            {
                Autodesk.AutoCAD.Interop.Common.AcadCircle LWPolyline = (Autodesk.AutoCAD.Interop.Common.AcadCircle)entComObject;
                ObjectId objId = new ObjectId((IntPtr)LWPolyline.ObjectID);
                // As on the polyline branch, exceptions are swallowed and the entity is
                // regenerated on every path.
                try
                {
                    PositionalMarkClass posa;
                    if (XDataClass.XDataRead(objId, out posa))
                    {
                        // Positional marks set TextHeight directly, and the same double unboxing
                        // rule applies.
                        posa.TextHeight = (double)varData;
                        XDataClass.XDataUpdate(objId, posa);
                    }
                }
                catch (Exception) { }
                finally { Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId); }
            }
        }

        public void Disconnect()
        {
            // Drops the reference to the sink supplied by Connect.
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members below forward to the public methods, so a call through
        /// the interface runs the same code as a direct call.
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
        /// Forwards the category lookup to the public method, which returns the same heading for
        /// any category.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
    }
}
