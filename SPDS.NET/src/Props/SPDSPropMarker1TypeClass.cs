/*
 * Publishes the first-marker type of axis polylines as a two-choice COM dynamic property in
 * AutoCAD's Properties palette. The palette first calls IsPropertyEnabled for each selected
 * entity. That call decides whether the property shows and fills the localized choice list, which
 * GetNumPropertyValues and GetPropValueName then read. GetCurrentValueData reports the stored
 * Marker1Type from the entity's axis line or axis arc extended data as index 0 or 1.
 * SetCurrentValueData maps a picked index back to the enum, writes the xdata and regenerates the
 * entity.
 */
namespace SPDS.NET.Props
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Interop;
    using Autodesk.AutoCAD.Interop.Common;
    using Autodesk.AutoCAD.Internal;
    using Autodesk.AutoCAD.Windows.OPM;
    using System;
    using System.Runtime.InteropServices;
    using SPDS.NET.Entities;

    /// <summary>
    /// This GUID must stay identical to the one GetGUID returns, since both identify the same
    /// property.
    /// </summary>
    [Guid("DA3224F2-23CF-4096-B34A-D1B904352B59")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None), ProgId("SPDS.Property.Marker1Type")]
    [ComVisible(true)]
    public class SPDSPropMarker1TypeClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Holds the notification sink between Connect and Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Localized names of the two choices, with index 0 for Type1 and index 1 for Type2. The
        /// array stays null until IsPropertyEnabled first receives a polyline, so the list members
        /// depend on that call having run.
        /// </summary>
        private string[] items;

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("DA3224F2-23CF-4096-B34A-D1B904352B59");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.MarkerType1;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Reporting VT_USERDEFINED pairs with the IDynamicEnumProperty members, which supply
            // the entries the user picks from.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            // With no entity, the property stays disabled.
            if (pUnk == null) return;

            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;

            AcadEntity acEnt = (AcadEntity)pUnk;
            // Only lightweight polylines, whose entity name is AcDbPolyline, can carry the
            // property; any other entity leaves it disabled.
            if (acEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acEnt;
                // Converts the COM object id into a managed ObjectId so that the xdata helpers can
                // look the entity up.
                ObjectId pid = new ObjectId(new IntPtr(pl.ObjectID));

                // The array is allocated once, but its texts are reassigned on every call, so the
                // current language strings are always used.
                if (items == null) items = new string[2];
                items[0] = MainClass.lang.Props.Type1;
                items[1] = MainClass.lang.Props.Type2;

                EntityTypeEnum[] types = { EntityTypeEnum.AxisLine, EntityTypeEnum.AxisArc };
                // Enables the property for any polyline carrying either axis line or axis arc
                // xdata. No marker flag is checked here.
                bEnabled = XDataClass.IsEntHasAnyXData(pid, types) ? 1 : 0;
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

        public void GetNumPropertyValues(out int numValues)
        {
            // Returns 2 once items has been filled and 0 before then.
            numValues = (items == null ? 0 : items.Length);
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // Each choice's data is its own index, so the palette passes 0 or 1 back to
            // SetCurrentValueData.
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Puts every property in category 0, and GetCategoryName names it after the
            // application whatever propcat and lcid are.
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;

            AcadEntity acEnt = (AcadEntity)pUnk;
            // Non-polyline entities, and polylines with neither kind of xdata, leave pVarData as
            // the caller passed it.
            if (acEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acEnt;
                ObjectId pid = new ObjectId(new IntPtr(pl.ObjectID));

                try
                {
                    AxisLineClass line;
                    // Axis line xdata is tried first, and the arc is read only when that read
                    // fails. Type1 becomes 0 and any other value becomes 1, matching the order of
                    // items. For example, a stored Type2 gives 1, so the palette shows items[1].
                    if (XDataClass.XDataRead(pid, out line))
                    {
                        pVarData = Convert.ToInt32(line.Marker1Type == MarkerTypeEnum.Type1 ? 0 : 1);
                        return;
                    }

                    AxisArcClass arc;
                    if (XDataClass.XDataRead(pid, out arc))
                        pVarData = Convert.ToInt32(arc.Marker1Type == MarkerTypeEnum.Type1 ? 0 : 1);
                }
                catch
                {
                    // If either read throws, the palette receives a null value instead of an
                    // index.
                    pVarData = null;
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;

            AcadEntity acEnt = (AcadEntity)pUnk;
            if (acEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline pl = (AcadLWPolyline)acEnt;
                ObjectId pid = new ObjectId(new IntPtr(pl.ObjectID));

                try
                {
                    AxisLineClass line;
                    if (XDataClass.XDataRead(pid, out line))
                    {
                        // Any nonzero index maps to Type2. For example, picking items[1] passes 1,
                        // which gives Type2, while 0 gives Type1. A varData that cannot convert
                        // throws and is caught below.
                        line.Marker1Type = Convert.ToInt32(varData) == 0 ? MarkerTypeEnum.Type1 : MarkerTypeEnum.Type2;
                        XDataClass.XDataUpdate(pid, line);
                        // Returning here still runs the finally block, so the entity is
                        // regenerated after this update too.
                        return;
                    }

                    AxisArcClass arc;
                    if (XDataClass.XDataRead(pid, out arc))
                    {
                        arc.Marker1Type = Convert.ToInt32(varData) == 0 ? MarkerTypeEnum.Type1 : MarkerTypeEnum.Type2;
                        XDataClass.XDataUpdate(pid, arc);
                    }
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // Regeneration runs whether the update succeeded, found no xdata or threw, so
                    // the drawing redraws from whatever xdata is now stored.
                    Utils.RegenEntity(pid);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members only forward to the public methods, so a COM call and a
        /// direct call share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            this.GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            this.GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            this.GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            this.GetCurrentValueData(pUnk, ref varData);
        }

        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            this.GetPropValueName(index, out valueName);
        }

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            this.GetPropValueData(index, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            this.GetCategoryName(propcat, lcid, out categoryName);
        }
    }
}
