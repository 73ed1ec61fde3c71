/*
 * Exposes an editable numeric property, A1, in the AutoCAD Properties palette for lightweight
 * polylines tagged with EndMarker extended data. IsPropertyEnabled shows the row only for such
 * polylines. GetCurrentValueData decodes the EndMarkerClass record and returns its A1 field.
 * SetCurrentValueData decodes the same record, replaces A1 with the entered double, hands it to
 * XDataClass.XDataUpdate and then regenerates the entity. Every access converts the COM entity to
 * an ObjectId first, so reads and writes address the same database object.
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
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;

//CLSID
// {006863A8-9521-4BE5-8C17-2917CB9D2E67}

//ProgID
// SPDS.Property.ValueA1

namespace SPDS.NET.Props
{
    [
        Guid("006863A8-9521-4BE5-8C17-2917CB9D2E67"),
        ProgId("SPDS.Property.ValueA1"),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IDynamicProperty2)),
        ComVisible(true)
    ]

    public class SPDSPropValueA1Class : IDynamicProperty2, ICategorizeProperties
    {
        //переменная события связанного со свойством
        private IDynamicPropertyNotify2 m_pSink = null;


        //--- interface IDynamicProperty ---
        public void GetGUID(out Guid propGUID)
        {
            // Returns the same identifier as the class's Guid attribute.
            propGUID = new Guid("006863A8-9521-4BE5-8C17-2917CB9D2E67");
        }


        public void GetDisplayName(out string szName)
        {
            // The label is taken from the EndMark section of the current language table.
            szName = MainClass.lang.EndMark.A1;
        }


        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 makes the palette treat the value as a double, which is the type
            // SetCurrentValueData casts the incoming value to.
            varType = (ushort)VarEnum.VT_R8;
        }


        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled, so every early exit below hides the row for this object.
            bEnabled = 0;


            //Если объект пустой ничего не делаем
            if (pUnk == null) return;


            //получаем Document если не нашли выходим
            Document doc = Acad.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            AcadEntity oAcadEnt = (AcadEntity)pUnk;
            // Only lightweight polylines are considered; any other entity keeps the row hidden.
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline oLWPoly = (AcadLWPolyline)oAcadEnt;
                // Converts the COM ObjectID into a managed ObjectId that the XData helpers work
                // with.
                ObjectId ent = new ObjectId((IntPtr)oLWPoly.ObjectID);

                // Only the EndMarker type is checked, so polylines without that XData keep the row
                // hidden.
                bEnabled = XDataClass.IsEntHasAnyXData(ent, new EntityTypeEnum[] { EntityTypeEnum.EndMarker })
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
            // 0 lets the user type a value, which the palette then passes to SetCurrentValueData.
            bReadonly = 0;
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

            //Если объект пустой ничего не делаем
            if (pUnk == null)
            {
                // A null object clears the displayed value.
                pVarData = null;
                return;
            }


            //получаем Document если не нашли выходим
            Document doc = Acad.DocumentManager.MdiActiveDocument;
            // Without an active document the method returns without assigning pVarData, so the
            // caller's value is left as it was.
            if (doc == null) return;

            AcadEntity oAcadEnt = (AcadEntity)pUnk;
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline oLWPoly = (AcadLWPolyline)oAcadEnt;
                ObjectId ent = new ObjectId((IntPtr)oLWPoly.ObjectID);

                try
                {
                    // If the record cannot be decoded, pVarData is not assigned; only an exception
                    // resets it to null.
                    if (XDataClass.XDataRead(ent, out EndMarkerClass entEdt))
                    {
                        // A1 is returned boxed as a double, matching the VT_R8 type declared
                        // above.
                        pVarData = entEdt.A1;
                    }
                }
                catch
                {
                    /*ignore*/
                    pVarData = null;
                }
            }
        }


        public void SetCurrentValueData(object pUnk, object varData)
        {
            //Если объект пустой ничего не делаем
            if (pUnk == null) return;
            // Unlike the getter, no active-document check is made before writing.
            AcadEntity oAcadEnt = (AcadEntity)pUnk;
            if (oAcadEnt.EntityName == "AcDbPolyline")
            {
                AcadLWPolyline oLWPoly = (AcadLWPolyline)oAcadEnt;
                ObjectId ent = new ObjectId((IntPtr)oLWPoly.ObjectID);

                // The finally block regenerates the entity whether the update succeeded, was
                // skipped or threw, so the display is refreshed from what is stored.
                try
                {
                    // The full EndMarker record is read first, so only A1 changes and the other
                    // fields go back as they were read; a varData that is not a boxed double makes
                    // the cast throw, the catch swallows it and nothing is written.
                    if (XDataClass.XDataRead(ent, out EndMarkerClass entEndr))
                    {
                        //записываем первое значение
                        entEndr.A1 = (double)varData;

                        // The modified record is handed to XDataClass.XDataUpdate for storage on
                        // the same entity.
                        XDataClass.XDataUpdate(ent, entEndr);
                    }
                }
                catch (Exception)
                {
                    /*ignore*/
                }
                finally
                {
                    //перерисовываем объект
                    Utils.RegenEntity(ent);
                }
            }
        }


        public void Disconnect()
        {
            // Drops the sink reference taken in Connect.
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
