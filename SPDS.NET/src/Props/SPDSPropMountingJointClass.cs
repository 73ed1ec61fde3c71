/*
 * Shows a yes/no Mounting property in the AutoCAD Properties palette for lightweight polylines
 * that carry DeadJoint extended data. IsPropertyEnabled decides whether the row appears,
 * GetCurrentValueData reads the flag from the stored DeadJointClass, and SetCurrentValueData
 * writes a changed flag back through XDataClass. Every write then regenerates the entity. Both
 * IsPropertyEnabled and SetCurrentValueData stop early when no document is active.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;
using System;
using System.Runtime.InteropServices;

namespace SPDS.NET.Props
{
    [Guid("370B0C4D-26C2-4DB8-BC6B-E6DC8C22352B")]
    [ProgId("SPDS.Property.MountingJoint")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class SPDSPropMountingJointClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Sink stored by Connect and cleared by Disconnect.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;
        public void GetGUID(out Guid propGUID)
        {
            // Matches the Guid attribute on the class so the palette resolves this property to the
            // registered COM class.
            propGUID = new Guid("370B0C4D-26C2-4DB8-BC6B-E6DC8C22352B");
        }

        public void GetDisplayName(out string szName)
        {
            // The label comes from the DeadJoint section of the language strings, while the
            // category name below comes from the Props section.
            szName = MainClass.lang.DeadJoint.Mounting;
        }


        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Yields 1 only when a document is active, the EntityName is AcDbPolyline and the polyline
        /// has DeadJoint extended data. Other entity names skip the switch and leave 0, hiding the
        /// row.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null) return;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEnt = ((AcadEntity)pUnk);
            switch (acadEnt.EntityName)
            {
                case "AcDbPolyline":
                    var plObject = (AcadLWPolyline)acadEnt;
                    // Builds a managed ObjectId from the COM object's ID so XDataClass can open
                    // the entity.
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    bEnabled = XDataClass.IsEntHasAnyXData(objID, EntityTypeEnum.DeadJoint) ? 1 : 0;
                    break;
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
            propcat = 0;// №0 реализовано в ICategorizeProperties.
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The category name does not depend on propcat or lcid.
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// A null object or a throwing read sets pVarData to null. With no active document or no
        /// readable DeadJointClass, it is left unchanged.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEnt = ((AcadEntity)pUnk);
            switch (acadEnt.EntityName)
            {
                case "AcDbPolyline":
                    var plObject = (AcadLWPolyline)acadEnt;
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    try
                    {
                        if (XDataClass.XDataRead(objID, out DeadJointClass deadJoint))
                        {
                            pVarData = deadJoint.Mounting;
                        }
                    }
                    catch
                    {
                        pVarData = null;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns before touching the entity when no document is active, so no regen happens in
        /// that case either.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                return;
            }
            AcadEntity acadEnt = ((AcadEntity)pUnk);
            switch (acadEnt.EntityName)
            {
                case "AcDbPolyline":
                    var plObject = (AcadLWPolyline)acadEnt;
                    var objID = new ObjectId(new IntPtr(plObject.ObjectID));
                    try
                    {
                        if (XDataClass.XDataRead(objID, out DeadJointClass deadJoint))
                        {
                            // Convert.ToBoolean accepts the boxed bool from the palette, and turns
                            // numbers into true when they are non-zero.
                            deadJoint.Mounting = Convert.ToBoolean(varData);
                            XDataClass.XDataUpdate(objID, deadJoint);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // The regen runs on success and also after a caught failure, since it sits
                        // in finally.
                        Utils.RegenEntity(objID);
                    }
                    break;
            }
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// Explicit interface members that hand each call to the public method with the same name,
        /// so results match on both paths.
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
