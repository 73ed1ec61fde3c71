/*
 * Shows and edits the start marker type of lightweight polylines as a drop-down property in
 * AutoCAD's Properties palette, exposed through COM. The palette calls IsPropertyEnabled for each
 * selected object. That call fills the shared list of marker names and enables the property only
 * for polylines that carry EndMarker extended data. GetNumPropertyValues and GetPropValueName read
 * that list, and each entry's data is simply its index. GetCurrentValueData and
 * SetCurrentValueData convert between that index and the StartType stored in the polyline's xdata.
 * The explicit interface members forward to the public methods.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{
    /// <summary>
    /// The Guid attribute and GetGUID return the same value, so they must be changed together.
    /// </summary>
    [ComDefaultInterface(typeof(IDynamicProperty2)),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.None),
    Guid("8F072137-564B-4D94-9265-64A09449A96A"),
    ProgId("SPDS.Property.StartMarker")]
    public class SPDSPropStartMarkerClass : IDynamicProperty2, IDynamicEnumProperty, ICategorizeProperties
    {
        /// <summary>
        /// Holds the sink passed to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Stays null until IsPropertyEnabled first reaches a polyline, and GetNumPropertyValues
        /// reports 0 until then. It is rebuilt on each enabling check, so it picks up the current
        /// language strings.
        /// </summary>
        private string[] items;

        #region Полиморфные методы
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("8F072137-564B-4D94-9265-64A09449A96A");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.EndMark.StartType;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declares a user-defined variant type, while the values actually exchanged are int
            // indices.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled so that every early return below leaves the property off.
            bEnabled = 0;

            if (pUnk == null) return;

            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity acEntity = (AcadEntity)pUnk;
            // An AcadLWPolyline reports its entity name as "AcDbPolyline", so only lightweight
            // polylines pass this check.
            if (acEntity.EntityName != "AcDbPolyline") return;

            AcadLWPolyline acPol = (AcadLWPolyline)acEntity;
            ObjectId polId = new ObjectId((IntPtr)acPol.ObjectID);

            // The order of this list fixes the mapping between index and enum. Position i is sent
            // as value data i and cast straight to EndMarkerTypeEnum. For example, entry 3
            // (FoldLeft) stores enum value 3. The size 29 must match the number of initializers.
            items = new string[29]
               {
                  MainClass.lang.EndMark.NoDraw,
                  MainClass.lang.EndMark.HookLeft,
                  MainClass.lang.EndMark.HookRight,
                  MainClass.lang.EndMark.FoldLeft,
                  MainClass.lang.EndMark.FoldRight,

                  MainClass.lang.EndMark.Fold45Left,
                  MainClass.lang.EndMark.Fold45Right,
                  MainClass.lang.EndMark.FoldTo,
                  MainClass.lang.EndMark.FoldOfType1,
                  MainClass.lang.EndMark.FoldOfType2,

                  MainClass.lang.EndMark.Plate,
                  MainClass.lang.EndMark.Hoop,
                  MainClass.lang.EndMark.AnchorStrain,
                  MainClass.lang.EndMark.AnchorSealed,
                  MainClass.lang.EndMark.Break,
                  MainClass.lang.EndMark.Circle,
                  MainClass.lang.EndMark.CircleFilled,
                  MainClass.lang.EndMark.Square,
                  MainClass.lang.EndMark.SquareFilled,

                  MainClass.lang.EndMark.TriangleIn,
                  MainClass.lang.EndMark.TriangleInFilled,
                  MainClass.lang.EndMark.TriangleOut,
                  MainClass.lang.EndMark.TriangleOutFilled,

                  MainClass.lang.EndMark.Arrow45,
                  MainClass.lang.EndMark.Arrow10,
                  MainClass.lang.EndMark.ArrowSkewLeft,
                  MainClass.lang.EndMark.ArrowSkewRight,
                  MainClass.lang.EndMark.ArrowFilledNotch,
                  MainClass.lang.EndMark.ArrowFilled,
               };


            // The list is filled before this check, so it is set even for polylines without marker
            // data.
            if (!XDataClass.IsEntHasAnyXData(polId, EntityTypeEnum.EndMarker)) return;


            bEnabled = 1;

        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // The value is always reported as editable.
            bReadonly = 0;
        }

        public void GetCurrentValueName(out string szName)
        { szName = null; }

        public void GetNumPropertyValues(out int numValues)
        {
            numValues = items == null ? 0 : items.Length;
        }

        public void GetPropValueData(int index, ref object valueData)
        {
            // The value data of each entry is its own position in the list.
            valueData = index;
        }

        public void GetPropValueName(int i, out string valueName)
        {
            // i must be below the count given by GetNumPropertyValues.
            valueName = items[i];
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every property goes to category 0, and GetCategoryName returns the application name
            // whatever propcat is.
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
            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity acEntity = (AcadEntity)pUnk;
            if (acEntity.EntityName != "AcDbPolyline") return;

            AcadLWPolyline acPol = (AcadLWPolyline)acEntity;
            ObjectId polId = new ObjectId((IntPtr)acPol.ObjectID);

            try
            {
                // If the polyline has no marker data, pVarData is left as the caller passed it.
                if (XDataClass.XDataRead<EndMarkerClass>(polId, out EndMarkerClass data))
                {
                    pVarData = (int)data.StartType;
                }
            }
            catch
            {
                // If reading fails, the palette receives no value.
                pVarData = null;
            }

        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null) return;
            AcadEntity acEntity = (AcadEntity)pUnk;
            if (acEntity.EntityName != "AcDbPolyline") return;

            AcadLWPolyline acPol = (AcadLWPolyline)acEntity;
            ObjectId polId = new ObjectId((IntPtr)acPol.ObjectID);

            try
            {

                if (XDataClass.XDataRead<EndMarkerClass>(polId, out EndMarkerClass data))
                {
                    // varData arrives as the boxed int index of the chosen entry. For example, 5
                    // becomes Fold45Left.
                    data.StartType = (EndMarkerTypeEnum)((int)varData);
                    XDataClass.XDataUpdate(polId, data);
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even when the read or update fails, so the polyline is redrawn in every
                // case.
                Autodesk.AutoCAD.Internal.Utils.RegenEntity(polId);
            }

        }

        public void Disconnect()
        {
            m_pSink = null;
         }
        #endregion
        #region Явные интерфейсы
        /// <summary>
        /// Each explicit member forwards to the public method with the same name.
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

        void IDynamicEnumProperty.GetPropValueName(int index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }
        void IDynamicEnumProperty.GetPropValueData(int index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }
        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }
        #endregion

    }
}
