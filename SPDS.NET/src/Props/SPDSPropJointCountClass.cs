/*
 * Exposes the Count text of a dead-joint polyline's XData as an editable string in the Properties
 * palette. The row is enabled only for lightweight polylines carrying DeadJoint XData. Reading and
 * writing both go through XDataClass: the read returns a DeadJointClass whose Count is shown, and
 * the write reads that object again, replaces Count with the typed text and hands it to
 * XDataUpdate. Geometry is never touched, and this class opens no lock or transaction itself. The
 * sink from Connect is only stored and later cleared.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// 【节间数】属性框对象实类<para />
    /// 所有的方法都会被COM同名方法调用
    /// </summary>
    [Guid("17E88A8B-4C46-4E33-B084-8DDEF1D88DA3")]
    [ProgId("SPDS.Property.JointCount")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropJointCountClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Held between Connect and Disconnect; never called in this class.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// 获取属性框的GUID<para />
        /// 和IDynamicProperty2有区别
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            // Kept equal to the class's Guid attribute.
            propGUID = new Guid("17E88A8B-4C46-4E33-B084-8DDEF1D88DA3");
        }

        /// <summary>
        /// 获取属性框的名称
        /// </summary>
        public void GetDisplayName(out string szName)
        {
            // The label is read from the DeadJoint section of MainClass.lang, not the Props
            // section the other rows use.
            szName = MainClass.lang.DeadJoint.Count;
        }

        /// <summary>
        /// 返回区域的允许类型
        /// </summary>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR makes the cell a string, so Count is shown and stored as text, not as a
            // number.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// 属性框是否激活
        /// </summary>
        public void IsPropertyEnabled(Object pUnk, out Int32 bEnabled)
        {
            // Starts disabled; a null object, no active document or a non-polyline entity return
            // with the row hidden.
            bEnabled = 0;
            //需要区域实体是polyline
            if (pUnk == null) return;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEnt = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acadPline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEnt;
                ObjectId plineId = new ObjectId((IntPtr)(acadPline.ObjectID));    //取得Polyline的ObjectID
                // Only DeadJoint XData enables the row; polylines tagged as grids or not tagged at
                // all stay disabled.
                if (XDataClass.IsEntHasAnyXData(plineId, new EntityTypeEnum[] { EntityTypeEnum.DeadJoint })) bEnabled = 1;
            }
        }

        /// <summary>
        /// 获取网格线的XData
        /// </summary>
        public void GetDescription(out string szName)
        {
            szName = "";    //获取区域描述，如网格线的XDATA
        }

        /// <summary>
        /// 属性框是否只读
        /// </summary>
        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            // Editable, so typed values reach SetCurrentValueData.
            bReadonly = 0;
        }

        /// <summary>
        /// 获取button控件的字符串
        /// </summary>
        public void GetCurrentValueName(out string szName)
        {
            //如果属性框上有“···”按钮，则获取按钮的名称
            szName = null;
        }

        /// <summary>
        /// 属性框的分类是否有效
        /// </summary>
        public void MapPropertyToCategory(Int32 dispid, out Int32 propcat)
        {
            //如果有按钮，设置属性框的分类是否有效
            propcat = 0;
        }

        /// <summary>
        /// 属性框分类的中文描述<para />
        /// 可以自己增加属性框的类别(除App外,App是为PropLink保留的属性框分类)
        /// </summary>
        public void GetCategoryName(Int32 propcat, UInt32 lcid, out string categoryName)
        {
            // The same category name is returned for every propcat.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// 开始监听属性框有关的事件
        /// </summary>
        public void Connect(Object pSink)
        {
            //与属性框动态链接，自动更新绘图区
            m_pSink = (IDynamicPropertyNotify2)pSink;   //请查看动态链接库的实现
        }

        /// <summary>
        /// 读入节间数
        /// </summary>
        public void GetCurrentValueData(Object pUnk, ref Object pVarData)
        {
            // A null entity yields a null value.
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // Without an active document pVarData is left as passed.
            if (doc == null)
            {
                return;
            }
            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEnt = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acadPline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEnt;
                ObjectId plineId = new ObjectId((IntPtr)(acadPline.ObjectID));    //取得Polyline的ObjectID
                try
                {
                    // When XDataRead reports false, pVarData is left unchanged rather than
                    // cleared.
                    if (XDataClass.XDataRead(plineId, out DeadJointClass read))
                    {
                        // A null Count is shown as an empty string instead of null.
                        pVarData = read.Count ?? "";   //返回节间数
                    }
                }
                catch
                {
                    // Any exception from the XData read gives a null value.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// 设置节间数
        /// </summary>
        public void SetCurrentValueData(Object pUnk, Object varData)
        {
            if (pUnk == null)
            {
                return;
            }
            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEnt = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acadPline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEnt;
                ObjectId plineId = new ObjectId((IntPtr)(acadPline.ObjectID));    //取得Polyline的ObjectID
                try
                {
                    // The whole DeadJointClass is read first, so the update below carries the
                    // other values read from the entity along with the new Count.
                    if (XDataClass.XDataRead(plineId, out DeadJointClass write))
                    {
                        // The typed value is stored as its ToString text, e.g. 6 becomes "6". A
                        // null varData throws into the empty catch, and the XData is left as it
                        // was.
                        write.Count = varData.ToString();
                        XDataClass.XDataUpdate(plineId, write);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The entity is redrawn whether or not the update succeeded.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(plineId);   //使用Entity Object更新图形 不可使用acadPline.Update()
                }
            }
        }

        /// <summary>
        /// 不监听属性框有关的事件
        /// </summary>
        public void Disconnect()
        {
            m_pSink = null;
        }
    }
}
