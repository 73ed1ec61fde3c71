/*
 * Adds an editable string row to the AutoCAD Properties palette that shows and changes the Text1
 * field of a positional leader stored as extended data on a lightweight polyline. The palette asks
 * IsPropertyEnabled whether the row belongs to the first selected object. It reads the value
 * through GetCurrentValueData and passes edits to SetCurrentValueData. Both convert the COM entity
 * into a managed ObjectId and use XDataClass to read the PositionalLeaderClass record and, on
 * edit, store it again. The sink given to Connect and cleared by Disconnect is the only state held
 * between calls.
 */
using System;
using Autodesk.AutoCAD.Internal;

namespace SPDS.NET.Props
{
    /// <summary>
    /// 属性在属性窗口中显示的类，不建议修改
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true),
    System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.Guid("E36F65A1-FEE6-4D45-9CAA-EF4B226F2E09"),
    System.Runtime.InteropServices.ProgId("SPDS.Property.TextUpperLine"),
    System.Runtime.InteropServices.ComDefaultInterface(typeof(Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2))]
    public class SPDSPropTextUpperLineClass : Autodesk.AutoCAD.Windows.OPM.IDynamicProperty2, Autodesk.AutoCAD.Windows.OPM.ICategorizeProperties
    {
        /// <summary>
        /// Property事件回调
        /// </summary>
        private Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Property ID
        /// </summary>
        /// <param name="propGUID">GUID</param>
        public void GetGUID(out Guid propGUID)
        {
            // Same value as the Guid attribute on the class; keep the two identical so the
            // reported property ID and the COM class ID agree.
            propGUID = new Guid("E36F65A1-FEE6-4D45-9CAA-EF4B226F2E09");
        }

        /// <summary>
        /// Property显示名称
        /// </summary>
        /// <param name="szName">名称</param>
        public void GetDisplayName(out string szName)
        {
            // The label is read from MainClass.lang each time, not cached.
            szName = MainClass.lang.Props.TextUpperLine;
        }

        /// <summary>
        /// Property值类型
        /// </summary>
        /// <param name="varType">类型</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR marks the value as a string, matching the Text1 string returned by
            // GetCurrentValueData.
            varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Property是否启用
        /// </summary>
        /// <param name="pUnk">当前选中变量的第一个变量</param>
        /// <param name="bEnabled">TRUE, if the property can be enabled; otherwise, FALSE</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so every early return hides the row: no object, no active drawing,
            // or not a lightweight polyline.
            bEnabled = 0;
            if (pUnk == null) return;
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (acadDoc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName == "AcDbPolyline")
            {
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
                // Turns the COM object's ID into a managed ObjectId for the XDataClass helpers.
                Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
                // Only polylines carrying positional-leader extended data show the row.
                bEnabled = XDataClass.IsEntHasAnyXData(objId, new EntityTypeEnum[] { EntityTypeEnum.PositionalLeader }) ? 1 : 0;
            }
            return;
        }

        /// <summary>
        /// 描述
        /// </summary>
        /// <param name="szName">描述内容</param>
        public void GetDescription(out string szName)
        {
            // An empty description, so no help text is shown.
            szName = "";
        }

        /// <summary>
        /// Property是否只读
        /// </summary>
        /// <param name="bReadonly">ReadOnly</param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Zero keeps the row editable so edits reach SetCurrentValueData.
            bReadonly = 0;
        }

        /// <summary>
        /// Property所属值引用名称
        /// </summary>
        /// <param name="szName">引用名称</param>
        public void GetCurrentValueName(out string szName)
        {
            // no value name
            szName = null;
        }

        /// <summary>
        /// 分类
        /// </summary>
        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid is placed in category 0, the one GetCategoryName labels.
            propcat = 0;
        }

        /// <summary>
        /// 类别名称
        /// </summary>
        /// <param name="propcat">Property category</param>
        /// <param name="lcid">Locale identifier</param>
        /// <param name="categoryName">label</param>
        public void GetCategoryName(int propcat, UInt32 lcid, out string categoryName)
        {
            // The same label is returned whatever propcat and lcid are passed.
            categoryName = MainClass.lang.Props.App;
        }

        /// <summary>
        /// 设置事件
        /// </summary>
        /// <param name="pSink">事件>EventCallback</param>
        public void Connect(object pSink)
        {
            // Holds the palette's sink until Disconnect; a sink of another type makes this cast
            // throw.
            m_pSink = (Autodesk.AutoCAD.Windows.OPM.IDynamicPropertyNotify2)pSink;
            return;
        }

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="pUnk">对象</param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                // No selected object: the row is given an empty value.
                pVarData = null;
                return;
            }
            Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // With no active drawing, or for a non-polyline on the next check, pVarData is left as
            // the caller supplied it.
            if (acadDoc == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName != "AcDbPolyline") return;
            Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
            Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
            try
            {
                Entities.PositionalLeaderClass pL;
                // A failed read also leaves pVarData untouched; only an exception sets it to null.
                if (XDataClass.XDataRead(objId, out pL))
                {
                    pVarData = pL.Text1;
                }
            }
            catch
            {
                pVarData = null;
            }
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="pUnk">对象</param>
        /// <param name="varData">新value</param>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // There is no active-document check here, unlike the getter; only a null object and
            // non-polylines are refused.
            if (pUnk == null) return;
            Autodesk.AutoCAD.Interop.Common.AcadEntity pEntity = (Autodesk.AutoCAD.Interop.Common.AcadEntity)pUnk;
            if (pEntity.EntityName != "AcDbPolyline") return;
                Autodesk.AutoCAD.Interop.Common.AcadLWPolyline polyl = (Autodesk.AutoCAD.Interop.Common.AcadLWPolyline)pEntity;
                Autodesk.AutoCAD.DatabaseServices.ObjectId objId = new Autodesk.AutoCAD.DatabaseServices.ObjectId((IntPtr)polyl.ObjectID);
                try
                {
                    Entities.PositionalLeaderClass pL;
                    // Reads the full leader object, replaces Text1, and passes the whole object to
                    // XDataUpdate to be stored again.
                    if (XDataClass.XDataRead(objId, out pL))
                    {
                        // A null varData makes ToString throw; the empty catch absorbs it and no
                        // write happens.
                        pL.Text1 = varData.ToString();
                        XDataClass.XDataUpdate(objId, pL);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs on success, failure or a skipped update, so the entity is always
                    // redrawn from its current data.
                    Autodesk.AutoCAD.Internal.Utils.RegenEntity(objId);
                }
            }

        /// <summary>
        /// 断开回调
        /// </summary>
        public void Disconnect()
        {
            // Drops the sink reference kept since Connect.
            m_pSink = null;
        }
    }
}
