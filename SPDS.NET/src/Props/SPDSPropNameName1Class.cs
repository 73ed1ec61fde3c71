/*
 * Adds an editable text property for the first label of axis entities to AutoCAD's Properties
 * palette through the OPM IDynamicProperty2 and ICategorizeProperties COM interfaces.
 * IsPropertyEnabled shows the row only for lightweight polylines whose extended data holds an
 * AxisLine or AxisArc record. GetCurrentValueData returns that record's Text1.Name.
 * SetCurrentValueData changes the name, writes the record back with XDataUpdate and regenerates
 * the entity. All three turn the COM entity into an ObjectId before calling the XDataClass
 * helpers.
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
    /// The COM attributes fix the class's identity and make IDynamicProperty2 its default
    /// interface.
    /// </summary>
    [Guid("826647B3-6505-41E6-9F15-828ECCE7868C")]
    [ProgId("SPDS.Property.NameName1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropNameName1Class : IDynamicProperty2, ICategorizeProperties
    {
        public SPDSPropNameName1Class() { }

        /// <summary>
        /// Holds the sink set in Connect and cleared in Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink = null;

        
        /// <summary>
        /// This must stay equal to the Guid attribute above; the value is written out twice.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("826647B3-6505-41E6-9F15-828ECCE7868C");
        }

        public void GetDisplayName(out string szName)
        {
            // The row label is looked up in the current language table.
            szName = MainClass.lang.Props.Name1;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // The value is declared as text (BSTR), which matches the string the getter returns.
            varType = (ushort)VarEnum.VT_BSTR;
        }


        /// <summary>
        /// The explicit interface members just delegate to the public methods of the same name.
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
        /// The result stays 0 for a null object, for no active document, and for anything that is
        /// not a lightweight polyline.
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

            // Checking EntityName first keeps the AcadLWPolyline cast to objects that are
            // lightweight polylines.
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline pline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pUnk;
                // Converts the COM ObjectID number into the ObjectId the XData helpers expect.
                ObjectId id = new ObjectId((IntPtr)pline.ObjectID);

                // Enable/Disable property if such entitie exists in model
                EntityTypeEnum[] ents = {
                    EntityTypeEnum.AxisLine,
                    EntityTypeEnum.AxisArc,
                };

                // Either axis type is enough, so a polyline carrying only AxisArc data gets 1.
                bEnabled = XDataClass.IsEntHasAnyXData(id, ents) ? 1 : 0;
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
        /// The single category 0, together with GetCategoryName ignoring its arguments, groups the
        /// property under the application heading.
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
        /// A null object gives null, while no active document or a non-polyline leaves pVarData
        /// untouched.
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
                    // AxisLine is tried before AxisArc, and the first record that reads supplies
                    // Text1.Name; a polyline with neither leaves the value unassigned.
                    if (XDataClass.XDataRead(id, out AxisLineClass xdataLine))
                    {
                        pVarData = xdataLine.Text1.Name;
                    }
                    else if (XDataClass.XDataRead(id, out AxisArcClass xdataArc))
                    {
                        pVarData = xdataArc.Text1.Name;
                    }
                }
                catch
                {
                    // An exception during the read becomes an empty value instead of reaching the
                    // palette.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Mirrors the getter's order: the first axis record that reads has Text1.Name replaced and
        /// is stored again.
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
                        // A null varData throws at ToString; the catch below swallows it and the
                        // stored label is left unchanged.
                        xdataLine.Text1.Name = varData.ToString();
                        XDataClass.XDataUpdate(id, xdataLine);
                    }
                    else if (XDataClass.XDataRead(id, out AxisArcClass xdataArc))
                    {
                        xdataArc.Text1.Name = varData.ToString();
                        XDataClass.XDataUpdate(id, xdataArc);
                    }
                }
                catch (System.Exception)
                {
                    // ignored
                }
                finally
                {
                    // The entity is regenerated after every edit attempt on a polyline, including
                    // one that failed.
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
