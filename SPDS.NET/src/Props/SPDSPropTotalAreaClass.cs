/*
 * Supplies a read-only text property for the AutoCAD Properties palette that shows the total area
 * of a lightweight polyline carrying AreaMark extended data. The palette calls IsPropertyEnabled
 * to decide whether the row appears for the selected object, then GetCurrentValueData to fill it.
 * Both methods turn the COM entity into a managed ObjectId and consult XDataClass. The value comes
 * from AreaMarkerBuilder.GetArea, which receives the opened polyline and its decoded
 * AreaMarkerClass record. Writing is refused: the property reports itself read-only and the setter
 * does nothing.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Windows.OPM;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using SPDS.NET.Entities;

namespace SPDS.NET.Props
{

    /// <summary>
    /// Класс свойства динамического блока для расчета общей площади AreaMarker
    /// </summary>
    [
        Guid("4E250EE9-7169-4B90-B4AE-297D635ABB6C"),
        ProgId("SPDS.Property.TotalArea"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]

    public class SPDSPropTotalAreaClass : IDynamicProperty2, ICategorizeProperties
    {
        //переменная события связанного со свойством
        private IDynamicPropertyNotify2 m_pSink = null;


        //--- interface IDynamicProperty ---
        public void GetGUID(out Guid propGUID)
        {
            // Returns the same identifier as the class's Guid attribute.
            propGUID = new Guid("4E250EE9-7169-4B90-B4AE-297D635ABB6C");
        }


        public void GetDisplayName(out string szName)
        {
            // The display name is taken from the current language table, so it follows whichever
            // localization MainClass.lang holds.
            szName = MainClass.lang.AreaMarker.TotalArea;
        }


        public void GetCurrentValueType(out ushort varType)
        {
            // Declares the value as a COM string (BSTR).
            varType = (ushort)VarEnum.VT_BSTR;
        }


        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early exit below hides the row; only a polyline with
            // AreaMark XData sets it to 1.
            bEnabled = 0;


            //Если объект пустой ничего не делаем
            if (pUnk == null) return;


            //получаем Document если не нашли выходим
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // Entities are told apart by their entity name; anything other than a lightweight
            // polyline leaves the property disabled.
            AcadEntity oAcadEnt = (AcadEntity)pUnk;
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline oLWPoly = (AcadLWPolyline)oAcadEnt;
                // Converts the COM ObjectID into a managed ObjectId so the XData helpers can find
                // the entity in its database.
                ObjectId ent = new ObjectId((IntPtr)oLWPoly.ObjectID);

                // Only the AreaMark type is passed in, so a plain polyline, or one tagged with
                // another type, gets 0 and the row is hidden.
                bEnabled = XDataClass.IsEntHasAnyXData(ent, new EntityTypeEnum[] { EntityTypeEnum.AreaMark })
                    ? 1
                    : 0;
            }
        }


        public void GetDescription(out string szName)
        {
            szName = "";
        }


        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always 1, so the palette shows the area without letting the user edit it;
            // SetCurrentValueData is empty to match.
            bReadonly = 1;
        }


        public void GetCurrentValueName(out string szName)
        {
            szName = null;
        }


        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            // Every dispid maps to category 0, and GetCategoryName names it.
            propcat = 0;
        }


        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            // The same application category name is returned for any category id and locale.
            categoryName = MainClass.lang.Props.App;
        }


        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }


        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Cleared first so that each early return and each swallowed exception leaves an empty
            // value rather than a stale one.
            pVarData = null;

            //Если объект пустой ничего не делаем
            if (pUnk == null) return;


            //получаем Document если не нашли выходим
            Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity oAcadEnt = (AcadEntity)pUnk;
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline oLWPoly = (AcadLWPolyline)oAcadEnt;
                ObjectId ent = new ObjectId((IntPtr)oLWPoly.ObjectID);

                try
                {
                    // If the AreaMark XData cannot be decoded into an AreaMarkerClass there is
                    // nothing to compute, and the value stays null.
                    if (!XDataClass.XDataRead(ent, out AreaMarkerClass entData)) return;
                    // A separate open-close transaction gives read access to the polyline geometry
                    // that the area calculation needs.
                    using (OpenCloseTransaction acTransOC = ent.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        try
                        {
                            // Opened ForRead, skipping erased objects and forcing the open on
                            // locked layers; the 'is Polyline' pattern keeps any other object type
                            // from reaching GetArea.
                            if (acTransOC.GetObject(ent, OpenMode.ForRead, false, true) is Polyline entPoly)
                                pVarData = AreaMarkerBuilder.GetArea(entPoly, entData);
                        }
                        catch
                        {
                            /*ignore*/
                        }

                        // Committed even when the read failed, so the transaction ends normally
                        // instead of being aborted on dispose.
                        acTransOC.Commit();
                    }
                }
                catch
                {
                    /*ignore*/
                }
            }
        }


        public void SetCurrentValueData(object pUnk, object varData)
        {
            //Ничего не делаем
            return;
        }


        public void Disconnect()
        {
            m_pSink = null;
        }


        //--- interface ICategorizeProperties ---
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            // The explicit IDynamicProperty2 members forward to the public methods, so both call
            // paths return identical results.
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


        void ICategorizeProperties.GetCategoryName(int propcat, uint lcid,
                                                   out string categoryName)
        {
            GetCategoryName(propcat, lcid, out categoryName);
        }

    }
}
