/*
 * Four COM-visible dynamic properties add editable double values to the AutoCAD Properties palette
 * for lightweight polylines that carry this program's extended data. Each class follows the same
 * path. The palette passes the selected COM entity as pUnk, and the class checks that its
 * EntityName is "AcDbPolyline". It then turns the COM ObjectID into a managed ObjectId and asks
 * XDataClass.XDataRead for a WeldJointClass or BoundingFormClass record. IsPropertyEnabled decides
 * from the record's joint or form type whether the row is active, GetCurrentValueData returns one
 * field of that record, and SetCurrentValueData writes the field back with XDataUpdate and
 * regenerates the entity. All four report category 0 under the name MainClass.lang.Props.App.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using System;

using System.Runtime.InteropServices;
using SPDS.NET;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// COM registration for the small strip height property; GetGUID returns this same GUID, so the
    /// attribute and that method have to change together.
    /// </summary>
    [
        Guid("4C702063-81D6-4BED-BF4D-8BEB2ABAC897"),
        ProgId("SPDS.Property.SmallStripHeight"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropSmallStripHeightClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Assigned in Connect and set back to null in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink; //define private variable for property change notification

        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the Guid attribute on the class.
            propGUID = new Guid("4C702063-81D6-4BED-BF4D-8BEB2ABAC897");
        }

        public void GetDisplayName(out string szName)
        {
            // The label is read from MainClass.lang on every call rather than cached in the
            // object.
            szName = MainClass.lang.WeldJoint.SmallStripHeight;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <summary>
        /// Reports 1 only when pUnk is an AcDbPolyline whose weld xdata reads and whose JointType
        /// is one of the four AngularFactory values; every other path, including a thrown
        /// exception, leaves 0.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starting at 0 makes each early return report the property as disabled.
            bEnabled = 0;

            //Check for empty selection set
            if (pUnk == null)
                return;
            // Without an active document, no xdata lookup is attempted.
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                // The EntityName test just above guarantees this cast targets a lightweight
                // polyline.
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                // The COM ObjectID value is wrapped as a pointer to build the managed ObjectId
                // that XDataClass works with.
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    // On a false result pWeldJoint is ignored and the row stays disabled.
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        // Only the angular factory types, solid or discrete, visible or invisible,
                        // enable the row; for example AngularMountingSolidVisible or
                        // ButtFactorySolidVisible leave it at 0.
                        if(pWeldJoint.JointType == WeldTypeEnum.AngularFactorySolidVisible || 
                        pWeldJoint.JointType == WeldTypeEnum.AngularFactorySolidInvisible ||
                        pWeldJoint.JointType == WeldTypeEnum.AngularFactoryDiscreteVisible ||
                        pWeldJoint.JointType == WeldTypeEnum.AngularFactoryDiscreteInvisible)
                        {
                            bEnabled = 1;
                        }
                    }
                }
                catch
                {
                    // A failed read or cast disables the row instead of letting the exception
                    // reach the palette.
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
            // 0 lets the user edit the value in the palette.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every class here returns category 0 for any dispid, so all four rows share one
            // category.
            propcat = 0; //Defines the default category
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // propcat and lcid are ignored, so the category name is the same for every language id
            // passed in.
            categoryName = MainClass.lang.Props.App; //Defines the name of the category
        }

        /// <summary>
        /// The palette hands its notification sink in here; it is held until Disconnect.
        /// </summary>
        public void Connect(object pSink)
        {
            //This function is called when the object is created.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Boxes SmallStripHeight into pVarData when the weld record reads, without checking
        /// JointType as IsPropertyEnabled does. Because pVarData is passed by ref, the returns for
        /// no document, a non-polyline entity or a false read leave the caller's value untouched.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            //Check for empty selection set
            if (pUnk == null)
            {
                // An empty selection explicitly clears the value instead of leaving the incoming
                // one.
                pVarData = null;
                return;
            }
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        pVarData = pWeldJoint.SmallStripHeight;
                    }
                }
                catch
                {
                    // An exception during the read clears the value.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Writes varData into SmallStripHeight and saves the record. No active-document check is
        /// made here, and the entity is regenerated in finally whether or not the write succeeded.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    // Read-modify-write: the whole record is loaded so XDataUpdate can store it
                    // back with only this field changed.
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        pWeldJoint.SmallStripHeight = Convert.ToDouble(varData);
                        // Only reached after a successful read and conversion, so a failure never
                        // writes a partial record.
                        XDataClass.XDataUpdate(entId, pWeldJoint);
                    }

                }
                catch (System.Exception)
                { }
                finally
                {
                    // Runs after a write, a false read or a swallowed exception alike, so the
                    // entity is redrawn from whatever xdata is stored now.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entId);
                }
            }
        }

        /// <summary>
        /// Releases the sink reference taken in Connect.
        /// </summary>
        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// The explicit interface members forward to the public methods, so both call paths share
        /// one implementation.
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
        #region ICategorizeProperties Members

        /// <summary>
        /// Forwards to the public GetCategoryName, which returns the same name for every category.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
namespace SPDS.NET.Props
{
    /// <summary>
    /// COM registration for the small strip step property, with its own GUID and ProgId mirrored by
    /// GetGUID.
    /// </summary>
    [
        Guid("856A12F6-B25E-44E9-96BC-17610FDFD15B"),
        ProgId("SPDS.Property.SmallStripStep"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropSmallStripStepClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Assigned in Connect and cleared in Disconnect, as in the other property classes.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink; //define private variable for property change notification

        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the Guid attribute on this class.
            propGUID = new Guid("856A12F6-B25E-44E9-96BC-17610FDFD15B");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.WeldJoint.SmallStripStep;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <summary>
        /// Same flow as the height property, but the enabling set is wider: eight factory types
        /// covering angular and butt, solid and discrete, visible and invisible.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starting at 0 makes each early return report the property as disabled.
            bEnabled = 0;

            //Check for empty selection set
            if (pUnk == null)
                return;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                // The COM ObjectID is wrapped as a pointer to form the managed ObjectId.
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        // Only mounting joints leave the row disabled; for example
                        // ButtFactoryDiscreteInvisible enables it, while
                        // ButtMountingDiscreteInvisible does not.
                        if (pWeldJoint.JointType == WeldTypeEnum.AngularFactorySolidVisible || 
                        pWeldJoint.JointType == WeldTypeEnum.AngularFactorySolidInvisible ||
                        pWeldJoint.JointType == WeldTypeEnum.AngularFactoryDiscreteVisible ||
                        pWeldJoint.JointType == WeldTypeEnum.AngularFactoryDiscreteInvisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtFactorySolidVisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtFactorySolidInvisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtFactoryDiscreteVisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtFactoryDiscreteInvisible) 
                        {
                            bEnabled = 1;
                        }
                    }
                }
                catch
                {
                    // An exception while reading disables the row.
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

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Category 0, shared with the other property classes.
            propcat = 0; //Defines the default category
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App; //Defines the name of the category
        }

        public void Connect(object pSink)
        {
            //This function is called when the object is created.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Returns SmallStripStep for any weld record that reads, whatever its JointType; the early
        /// returns keep the caller's pVarData, while an empty selection or an exception sets it to
        /// null.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            //Check for empty selection set
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        pVarData = pWeldJoint.SmallStripStep;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Same read-modify-write and regeneration as the height property, applied to
        /// SmallStripStep.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        // Input that cannot be converted throws and is caught below, so
                        // SmallStripStep keeps its old value and XDataUpdate is skipped.
                        pWeldJoint.SmallStripStep = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, pWeldJoint);
                    }

                }
                catch (System.Exception)
                { }
                finally
                {
                    // The redraw happens even when nothing was written.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entId);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// The explicit members forward to the public implementations.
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
        #region ICategorizeProperties Members

        /// <summary>
        /// Forwards to the public GetCategoryName.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
namespace SPDS.NET.Props
{
    /// <summary>
    /// COM registration for the hatch space length property. Unlike the other three classes, it
    /// reads BoundingFormClass xdata rather than weld data.
    /// </summary>
    [
        Guid("2AB21FED-3834-4C32-B71A-A55CCD3D3FDB"),
        ProgId("SPDS.Property.SpaceLength"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropSpaceLengthClass : IDynamicProperty2, ICategorizeProperties
    {
        private IDynamicPropertyNotify2 m_pSink; //define private variable for property change notification

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("2AB21FED-3834-4C32-B71A-A55CCD3D3FDB");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the BoundingForm section of MainClass.lang, not the WeldJoint
            // one.
            szName = MainClass.lang.BoundingForm.HatchSpaceLength;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <summary>
        /// Enabled only when the bounding form record reads and its FormType is WaterProofing; any
        /// other form type, a failed read or an exception leaves 0.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            //Check for empty selection set
            if (pUnk == null)
                return;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                // The COM ObjectID is wrapped as a pointer to form the managed ObjectId.
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    BoundingFormClass pBoundingForm;
                    // Here XDataRead fills a BoundingFormClass instead of a WeldJointClass.
                    if (XDataClass.XDataRead(entId, out pBoundingForm))
                    {
                        if (pBoundingForm.FormType == BoundingFormTypeEnum.WaterProofing)
                        {
                            bEnabled = 1;
                        }
                        else
                        {
                            // The explicit else repeats the initial 0, so non-waterproofing forms
                            // stay disabled.
                            bEnabled = 0;
                        } 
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

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0; //Defines the default category
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App; //Defines the name of the category
        }

        public void Connect(object pSink)
        {
            //This function is called when the object is created.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Returns WP_SpaceLength only for WaterProofing forms. For other form types, a failed read
        /// or the early returns, pVarData keeps the caller's value; an empty selection or an
        /// exception sets it to null.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            //Check for empty selection set
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    BoundingFormClass pBoundingForm;
                    if (XDataClass.XDataRead(entId, out pBoundingForm))
                    {
                        // This repeats the check in IsPropertyEnabled, so no value is produced for
                        // other form types even if the palette asks.
                        if (pBoundingForm.FormType == BoundingFormTypeEnum.WaterProofing)
                        {
                            pVarData = pBoundingForm.WP_SpaceLength;
                        }
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Updates WP_SpaceLength on waterproofing forms and regenerates the entity in finally,
        /// even after a failure.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    BoundingFormClass pBoundingForm;
                    if (XDataClass.XDataRead(entId, out pBoundingForm))
                    {
                        // The field changes only for WaterProofing forms, but the XDataUpdate
                        // below runs for every record that reads, so other form types are written
                        // back unchanged.
                        if (pBoundingForm.FormType == BoundingFormTypeEnum.WaterProofing)
                        {
                            pBoundingForm.WP_SpaceLength = (double)varData;
                        }
                        XDataClass.XDataUpdate(entId, pBoundingForm);
                    }

                }
                catch (System.Exception)
                { }
                finally
                {
                    // Regeneration follows every attempt on a polyline, whether or not the update
                    // succeeded.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entId);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// The explicit members forward to the public implementations.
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
        #region ICategorizeProperties Members

        /// <summary>
        /// Forwards to the public GetCategoryName.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
namespace SPDS.NET.Props
{
    /// <summary>
    /// COM registration for the weld space length property. It follows the same weld-record flow as
    /// the strip classes but edits SpaceLength.
    /// </summary>
    [
        Guid("41CC5152-1216-4104-BBDE-2EC57AE9DBD4"),
        ProgId("SPDS.Property.SpaceLengthW"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]
    public class SPDSPropSpaceLengthWClass : IDynamicProperty2, ICategorizeProperties
    {
        private IDynamicPropertyNotify2 m_pSink; //define private variable for property change notification

        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the Guid attribute on this class.
            propGUID = new Guid("41CC5152-1216-4104-BBDE-2EC57AE9DBD4");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.WeldJoint.SpaceLength;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <summary>
        /// Enabled for the eight Invisible joint types, covering angular or butt, factory or
        /// mounting, solid or discrete; every Visible type leaves 0.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            //Check for empty selection set
            if (pUnk == null)
                return;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                // The COM ObjectID is wrapped as a pointer to form the managed ObjectId.
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        // For example, ButtMountingSolidInvisible enables the row, while
                        // ButtMountingSolidVisible does not.
                        if (pWeldJoint.JointType == WeldTypeEnum.AngularFactorySolidInvisible || 
                        pWeldJoint.JointType == WeldTypeEnum.AngularFactoryDiscreteInvisible ||
                        pWeldJoint.JointType == WeldTypeEnum.AngularMountingSolidInvisible ||
                        pWeldJoint.JointType == WeldTypeEnum.AngularMountingDiscreteInvisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtFactorySolidInvisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtFactoryDiscreteInvisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtMountingSolidInvisible || 
                        pWeldJoint.JointType == WeldTypeEnum.ButtMountingDiscreteInvisible) 
                        {
                            bEnabled = 1;
                        }
                    }
                }
                catch
                {
                    // An exception while reading disables the row.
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

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0; //Defines the default category
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App; //Defines the name of the category
        }

        public void Connect(object pSink)
        {
            //This function is called when the object is created.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Returns SpaceLength for any weld record that reads, without checking JointType; the
        /// early returns keep the caller's pVarData, while an empty selection or an exception sets
        /// it to null.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            //Check for empty selection set
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            //document null
            if (acDoc == null)
                return;
            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        pVarData = pWeldJoint.SpaceLength;
                    }
                }
                catch
                {
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// Writes SpaceLength back through the same read-modify-write and regeneration sequence as
        /// the strip properties.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;

            AcadEntity acadEntity = (AcadEntity)pUnk;
            //Line
            if (acadEntity.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline line = (AcadLWPolyline)acadEntity;
                ObjectId entId = new ObjectId((IntPtr)line.ObjectID);

                try
                {
                    WeldJointClass pWeldJoint;
                    if (XDataClass.XDataRead(entId, out pWeldJoint))
                    {
                        pWeldJoint.SpaceLength = Convert.ToDouble(varData);
                        XDataClass.XDataUpdate(entId, pWeldJoint);
                    }

                }
                catch (System.Exception)
                { }
                finally
                {
                    // Runs whether or not the update happened, redrawing the polyline from its
                    // stored xdata.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(entId);
                }
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// The explicit members forward to the public implementations.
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
        #region ICategorizeProperties Members

        /// <summary>
        /// Forwards to the public GetCategoryName, which returns one name for every category.
        /// </summary>
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

        #endregion
    }
}
