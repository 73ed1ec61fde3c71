/*
 * Adds one editable number to the Properties palette: the Y of a grid polyline's first vertex. The
 * row is shown only for lightweight polylines carrying axis line grid or axis arc grid XData.
 * Reading takes StartPoint.Y inside a document lock and a read transaction. Writing moves the
 * first two vertices up or down by the gap between the typed Y and the current start Y. The sink
 * given to Connect is only stored in m_pSink and dropped by Disconnect.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Props
{
    /// <summary>
    /// 【绘图数据】节点下的插入点属性框对象实类<para />
    /// 所有的方法都会被COM同名方法调用
    /// </summary>
    [Guid("49308B88-59B6-4C30-901C-4576D7C022D4")]
    [ProgId("SPDS.Property.InsertionPointY")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class SPDSPropInsertionPointYClass : IDynamicProperty2, ICategorizeProperties
    {
        /// <summary>
        /// Stored by Connect and cleared by Disconnect; no method here calls through it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// 获取属性框的GUID<para />
        /// 和IDynamicProperty2有区别
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            // Must stay equal to the Guid attribute on this class.
            propGUID = new Guid("49308B88-59B6-4C30-901C-4576D7C022D4");
        }

        /// <summary>
        /// 获取属性框的名称
        /// </summary>
        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.Props.OriginY;
        }

        /// <summary>
        /// 返回区域的允许类型
        /// </summary>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares a double, the same type GetCurrentValueData returns.
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <summary>
        /// 属性框是否激活
        /// </summary>
        public void IsPropertyEnabled(Object pUnk, out Int32 bEnabled)
        {
            // Disabled by default, so a null object, a missing active document or a non-polyline
            // entity all leave the row hidden.
            bEnabled = 0;
            //需要区域实体是polyline
            if (pUnk == null) return;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity acadEnt = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            // Lightweight polylines report the entity name AcDbPolyline, so the AcadLWPolyline
            // cast below matches it.
            if (acadEnt.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline acadPline = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)acadEnt;
                // The wrapper's ObjectID is turned into a managed ObjectId so that XData and
                // geometry can be read through the database API.
                ObjectId plineId = new ObjectId((IntPtr)(acadPline.ObjectID));    //取得Polyline的ObjectID
                EntityTypeEnum[] gridEntityType = new EntityTypeEnum[]
                {
                    EntityTypeEnum.AxisLineGrid,
                    EntityTypeEnum.AxisArcGrid,
                };
                // Enabled for a polyline tagged as either grid type; any other polyline stays
                // disabled.
                if (XDataClass.IsEntHasAnyXData(plineId, gridEntityType)) bEnabled = 1;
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
            // Editable cell; a nonzero value here would block SetCurrentValueData from being
            // reached by user edits.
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
            // One category name is returned whatever propcat is passed.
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
        /// 读入一个区域实体的原点Y
        /// </summary>
        public void GetCurrentValueData(Object pUnk, ref Object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // With no active document the method returns without touching pVarData; a non-polyline
            // entity also leaves it unchanged.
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
                    // The document is locked before the transaction opens the polyline; both are
                    // disposed by their using blocks, even on an exception.
                    using (DocumentLock docLock = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                    {
                        using (Transaction trans = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())  //启动事务
                        {
                            Polyline tarPline;
                            // An erased polyline cannot be opened with openErased false, so it
                            // ends in the catch with a null value.
                            tarPline = (Polyline)trans.GetObject(plineId, OpenMode.ForRead, false);    //读取区域实体
                            // The value shown is vertex 0's Y; a polyline starting at (120.5, 40)
                            // shows 40.
                            pVarData = tarPline.StartPoint.Y;    //返回区域的原点Y
                            trans.Commit(); //成功提交主事务
                        }
                    }
                }
                catch
                {
                    // Errors are swallowed and reported as a null value.
                    pVarData = null;
                }
            }
        }

        /// <summary>
        /// 设置区域实体Y，使其平移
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
                    using (DocumentLock docLock = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                    {
                        // Changes go through an open-close transaction taken from the polyline's
                        // own database.
                        using (OpenCloseTransaction trans = plineId.Database.TransactionManager.StartOpenCloseTransaction())  //启动事务
                        {
                            // forceOpenOnLockedLayer is true, so locked layers do not stop the
                            // edit.
                            Polyline plineTmp = (Polyline)trans.GetObject(plineId, OpenMode.ForWrite, false, true);  //获取要修改的Polyline对象
                            double offsetY = Convert.ToDouble(varData) - plineTmp.StartPoint.Y;
                            // Vertices 0 and 1 keep their X and move by offsetY: (100, 20) becomes
                            // (100, 70) and (300, 20) becomes (300, 70); no other vertex is
                            // touched.
                            plineTmp.SetPointAt(0, new Autodesk.AutoCAD.Geometry.Point2d(plineTmp.GetPoint3dAt(0).X, plineTmp.GetPoint3dAt(0).Y + offsetY));
                            plineTmp.SetPointAt(1, new Autodesk.AutoCAD.Geometry.Point2d(plineTmp.GetPoint3dAt(1).X, plineTmp.GetPoint3dAt(1).Y + offsetY));
                            // Without reaching this commit, disposing the transaction leaves the
                            // polyline's points unchanged.
                            trans.Commit(); //主事务提交写入
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Always redraws the entity, whether or not the edit above succeeded.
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
