/*
 * Shows the text alignment of several leader-type objects as a three-choice list property in the
 * Properties palette, through the OPM COM interfaces. IsPropertyEnabled fills the Right, Left and
 * Center labels. It enables the property for lightweight polylines that carry XData of any of
 * seven entity types. Reads and writes probe those types in a fixed order, from ChainLeaderClass
 * to PositionalLeaderClass, and act on the first type whose XData is found. The picked list index
 * is cast to AlignmentSideEnum, stored in that record's TextAlignment and written back, and the
 * polyline is then regenerated.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;
using SPDS.NET.Interfaces;
using Document = Autodesk.AutoCAD.ApplicationServices.Document;

namespace SPDS.NET.Props
{
    /// <summary>
    /// Класс реализующий выключка текста выносных линий для объекта
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("0368B7F5-3744-41CA-8964-40FC48CF4620")]
    [ProgId("SPDS.Property.TextAlignment")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropTextAlignmemntClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Notification sink kept from Connect until Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;
        /// <summary>
        /// Alignment labels used by the list methods. The field is null, with a count of 0, until
        /// IsPropertyEnabled has run.
        /// </summary>
        private string[] items = null;
        /// <summary>
        /// Must equal the GUID in the class's Guid attribute.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("0368B7F5-3744-41CA-8964-40FC48CF4620");
        }
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.TextAlignment;
        }
        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }
        public void GetCurrentValueType(out ushort varType)
        {
            // Marks the value as user-defined. The palette's choices are the three entries from
            // the IDynamicEnumProperty methods.
            varType = (ushort)VarEnum.VT_USERDEFINED;

            return;
        }
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {

            // Stays 0 for a null object, no active document or a non-polyline entity. Otherwise
            // the XData check below decides.
            bEnabled = 0;
            if (pUnk == null)
            {
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEntity = (AcadEntity)pUnk;
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)acadEntity;
                // Converts the COM object id into a managed ObjectId for the XData helpers.
                ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
                // Refreshed on each call from MainClass.lang. The order fixes the stored values:
                // Right is 0, Left is 1 and Center is 2, each as AlignmentSideEnum.
                if (items == null) { items = new string[3]; }
                items[0] = MainClass.lang.Props.Right;
                items[1] = MainClass.lang.Props.Left;
                items[2] = MainClass.lang.Props.Center;
                // The seven entity types whose XData records have a TextAlignment field. These are
                // the same types that the get and set methods probe one by one.
                EntityTypeEnum[] entity = new EntityTypeEnum[]
                {
                EntityTypeEnum.ChainLeader,
                EntityTypeEnum.ConstructionMarkLine,
                EntityTypeEnum.CrestedLeader,
                EntityTypeEnum.MultiTextLeader,
                EntityTypeEnum.NodalLeader,
                EntityTypeEnum.NodalSecantLeader,
                EntityTypeEnum.PositionalLeader
                };
                // Enabled if the polyline has XData of at least one listed type; which type it is
                // does not matter here.
                bEnabled = XDataClass.IsEntHasAnyXData(objId, entity) ? 1 : 0;
            }
            return;
        }
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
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

            return;
        }
        public void GetNumPropertyValues(out int numValues)
        {
            numValues = items != null ? items.Length : 0;
        }

        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }
        public void GetPropValueData(int index, ref object valueData)
        {
            // The value of each entry is its index (0, 1 or 2), which later becomes
            // AlignmentSideEnum.
            valueData = index;
            return;
        }
        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }
        public void GetPropValueName(int i, out string valueName)
        {
            // Needs items filled by IsPropertyEnabled, and i between 0 and 2.
            valueName = items[i];
            return;
        }
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid lands in category 0, named by GetCategoryName.
            propcat = 0;
            return;
        }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
            return;
        }
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEntity = (AcadEntity)pUnk;
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)acadEntity;
                ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
                // Tries each record type in turn and returns on the first match. If a polyline
                // somehow had XData of two listed types, the earlier type in this order would win.
                // If none matches, pVarData keeps the value it was passed in.
                try
                {
                    ChainLeaderClass chain;
                    if (XDataClass.XDataRead<ChainLeaderClass>(objId, out chain))
                    {
                        pVarData = (int)chain.TextAlignment;
                        return;
                    }
                    ConstructionMarkLineClass track;
                    if (XDataClass.XDataRead<ConstructionMarkLineClass>(objId, out track))
                    {
                        pVarData = (int)track.TextAlignment;
                        return;
                    }
                    CrestedLeaderClass crested;
                    if (XDataClass.XDataRead<CrestedLeaderClass>(objId, out crested))
                    {
                        pVarData = (int)crested.TextAlignment;
                        return;
                    }
                    MultiTextLeaderClass multitext;
                    if (XDataClass.XDataRead<MultiTextLeaderClass>(objId, out multitext))
                    {
                        pVarData = (int)multitext.TextAlignment;
                        return;
                    }
                    NodalLeaderClass Nodal;
                    if (XDataClass.XDataRead<NodalLeaderClass>(objId, out Nodal))
                    {
                        pVarData = (int)Nodal.TextAlignment;
                        return;
                    }
                    NodalSecantLeaderClass leaders;
                    if (XDataClass.XDataRead<NodalSecantLeaderClass>(objId, out leaders))
                    {
                        pVarData = (int)leaders.TextAlignment;
                        return;
                    }
                    PositionalLeaderClass positional;
                    if (XDataClass.XDataRead<PositionalLeaderClass>(objId, out positional))
                    {
                        pVarData = (int)positional.TextAlignment;
                        return;
                    }
                }
                catch
                {
                    // Only an exception clears the value to null.
                    pVarData = null;
                    return;
                }
            }
            return;
        }
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
            {
                return;
            }
            AcadEntity acadEntity = (AcadEntity)pUnk;
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline polyline = (AcadLWPolyline)acadEntity;
                ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
                // The same probing order as GetCurrentValueData, so the record that is read for
                // display is the one that gets updated.
                try
                {
                    ChainLeaderClass chain;
                    if (XDataClass.XDataRead<ChainLeaderClass>(
                        objId, out chain))
                    {
                        // varData is the boxed int index from the list; for example 2 (the Center
                        // entry) becomes (AlignmentSideEnum)2.
                        chain.TextAlignment =
                            (AlignmentSideEnum)(int)varData;
                        XDataClass.XDataUpdate<ChainLeaderClass>(
                        objId, chain);
                        // A return inside try still runs the finally block, so the polyline is
                        // regenerated after this update as well.
                        return;
                    }
                    ConstructionMarkLineClass track;
                    if (XDataClass.XDataRead<ConstructionMarkLineClass>(
                        objId, out track))
                    {
                        track.TextAlignment =
                            (AlignmentSideEnum)(int)varData;
                        XDataClass.XDataUpdate<ConstructionMarkLineClass>(
                        objId, track);
                        return;
                    }
                    CrestedLeaderClass crested;
                    if (XDataClass.XDataRead<CrestedLeaderClass>(
                        objId, out crested))
                    {
                        crested.TextAlignment =
                            (AlignmentSideEnum)(int)varData;
                        XDataClass.XDataUpdate<CrestedLeaderClass>(
                        objId, crested);
                        return;
                    }
                    MultiTextLeaderClass multitext;
                    if (XDataClass.XDataRead<MultiTextLeaderClass>(
                        objId, out multitext))
                    {
                        multitext.TextAlignment =
                            (AlignmentSideEnum)(int)varData;
                        XDataClass.XDataUpdate<MultiTextLeaderClass>(
                        objId, multitext);
                        return;
                    }
                    NodalLeaderClass Nodal;
                    if (XDataClass.XDataRead<NodalLeaderClass>(
                        objId, out Nodal))
                    {
                        Nodal.TextAlignment =
                            (AlignmentSideEnum)(int)varData;
                        XDataClass.XDataUpdate<NodalLeaderClass>(
                        objId, Nodal);
                        return;
                    }
                    NodalSecantLeaderClass leaders;
                    if (XDataClass.XDataRead<NodalSecantLeaderClass>(
                        objId, out leaders))
                    {
                        leaders.TextAlignment =
                            (AlignmentSideEnum)(int)varData;
                        XDataClass.XDataUpdate<NodalSecantLeaderClass>(
                        objId, leaders);
                        return;
                    }
                    PositionalLeaderClass positional;
                    if (XDataClass.XDataRead<PositionalLeaderClass>(
                        objId, out positional))
                    {
                        positional.TextAlignment =
                            (AlignmentSideEnum)(int)varData;
                        XDataClass.XDataUpdate<PositionalLeaderClass>(
                        objId, positional);
                    }
                    // Reached after the last type, whether or not it matched. If no record was
                    // found, nothing is written, but finally still regenerates the entity.
                    return;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs on every exit from the try block for a polyline, including early
                    // returns and swallowed exceptions, so the drawing always reflects the latest
                    // XData.
                    Utils.RegenEntity(objId);
                }
            }
        }
        public void Disconnect()
        {
            m_pSink = null;
        }

    }
}
