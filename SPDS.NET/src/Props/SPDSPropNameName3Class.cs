/*
 * Adds an editable text property for the third label of axis entities to AutoCAD's Properties
 * palette through the OPM IDynamicProperty2 and ICategorizeProperties COM interfaces. The row is
 * enabled only when the polyline's AxisLine or AxisArc record has its Marker3 flag set.
 * GetCurrentValueData then shows that record's Text3.Name. SetCurrentValueData overwrites the
 * name, writes the record back with XDataUpdate and regenerates the entity. Every call converts
 * the COM entity into an ObjectId before reaching the XDataClass helpers.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;
using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
#pragma warning disable IDE0060, IDE0044, CS1591, IDE0059, IDE1006

namespace SPDS.NET.Props
{
    /// <summary>
    /// The COM attributes register the class's identity and make IDynamicProperty2 the default
    /// interface.
    /// </summary>
    [Guid("3C4A5B83-FA1E-4AE7-9BFA-AF2134D23700")]
    [ProgId("SPDS.Property.NameName3")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropNameName3Class : IDynamicProperty2, ICategorizeProperties
    {
        public SPDSPropNameName3Class() { }

        /// <summary>
        /// Holds the sink given to Connect until Disconnect clears it.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink = null;
        
        /// <summary>
        /// This has to match the Guid attribute, which holds the same value as a separate literal.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("3C4A5B83-FA1E-4AE7-9BFA-AF2134D23700");
        }

        public void GetDisplayName(out string szName)
        {
            // The label is looked up in the current language table.
            szName = MainClass.lang.Props.Name3;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // The value travels as a BSTR, so the palette treats it as text.
            varType = (ushort)VarEnum.VT_BSTR;
        }


        /// <summary>
        /// These explicit interface members delegate to the public methods.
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

        void IDynamicProperty2.GetCurrentValueData(System.Object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        /// <summary>
        /// Enabling depends on the record's Marker3 flag: an AxisLine with Marker3 set gives 1, and
        /// one without it gives 0. No axis record, a read that throws, a null object or no open
        /// document also give 0.
        /// </summary>
        public void IsPropertyEnabled(System.Object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;

            Document doc = AcAp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            // EntityName is checked first, so the AcadLWPolyline cast is only attempted on
            // lightweight polylines.
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;
                // Converts the COM ObjectID number into the managed ObjectId the XData helpers
                // accept.
                ObjectId id = new ObjectId((IntPtr)pline.ObjectID);

                try
                {
                    // An AxisLine record is tried before an AxisArc record, and only the first one
                    // that reads decides the flag.
                    if (XDataClass.XDataRead(id, out AxisLineClass xdataLine))
                    {
                        bEnabled = xdataLine.Marker3 ? 1 : 0;
                    }
                    else if (XDataClass.XDataRead(id, out AxisArcClass xdataArc))
                    {
                        bEnabled = xdataArc.Marker3 ? 1 : 0;
                    }
                }
                catch
                {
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
            szName = null;
        }

        /// <summary>
        /// Every dispid goes to category 0, and GetCategoryName ignores its arguments, so the row
        /// stays in the application group.
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(System.Object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// A null object yields null, while no document or a non-polyline returns without setting
        /// pVarData.
        /// </summary>
        public void GetCurrentValueData(System.Object pUnk, ref System.Object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = AcAp.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;
                ObjectId id = new ObjectId((IntPtr)pline.ObjectID);

                try
                {
                    // The first record that reads, AxisLine before AxisArc, provides Text3.Name.
                    if (XDataClass.XDataRead(id, out AxisLineClass xdataLine))
                    {
                        pVarData = xdataLine.Text3.Name;
                    }
                    else if (XDataClass.XDataRead(id, out AxisArcClass xdataArc))
                    {
                        pVarData = xdataArc.Text3.Name;
                    }
                }
                catch
                {
                    // A failure while reading shows an empty value instead of raising an
                    // exception.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Follows the getter's order, so the name written is the one the palette displayed.
        /// </summary>
        public void SetCurrentValueData(System.Object pUnk, System.Object varData)
        {
            if (pUnk == null)
                return;

            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;

            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;
                ObjectId id = new ObjectId((IntPtr)pline.ObjectID);

                try
                {
                    if (XDataClass.XDataRead(id, out AxisLineClass xdataLine))
                    {
                        // A null varData throws at ToString; the catch discards it and the stored
                        // Text3 name stays as before.
                        xdataLine.Text3.Name = varData.ToString();
                        XDataClass.XDataUpdate(id, xdataLine);
                    }
                    else if (XDataClass.XDataRead(id, out AxisArcClass xdataArc))
                    {
                        xdataArc.Text3.Name = varData.ToString();
                        XDataClass.XDataUpdate(id, xdataArc);
                    }
                }
                catch (System.Exception)
                {
                    // ignored
                }
                finally
                {
                    // Runs after every edit attempt on a polyline, successful or not.
                    Utils.RegenEntity(id);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
