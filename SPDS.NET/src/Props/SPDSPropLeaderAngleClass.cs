/*
 * Exposes the line angle of a crested leader as an editable angle in the properties palette and
 * rebuilds the leader's geometry when the value changes. The leader is a lightweight polyline
 * whose settings are kept in CrestedLeaderClass XData, with the angle stored in radians and shown
 * in degrees. On write the value is first checked against a 5–90 degree range and then against the
 * leader's angle step. Only after both checks pass does the code lock the document, rebuild the
 * segments with CrestedLeaderBuilder and copy three vertices of one rebuilt segment onto the
 * edited polyline. Finally it saves the new angle back into the XData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Windows.OPM;
using SPDS.NET.Entities;

using SPDS.NET.Helpers;

namespace SPDS.NET.Props
{
    [ComVisible(true)]
    [Guid("CED628A6-C31C-4CDC-A9FF-F71A530E877C")]
    [ProgId("SPDS.Property.LeaderAngle")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    public class SPDSPropLeaderAngleClass : IDynamicProperty2, ICategorizeProperties
    {
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("CED628A6-C31C-4CDC-A9FF-F71A530E877C");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MainClass.lang.CrestedLeader.LineAngle;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // A single-precision value is declared, so varData arrives as a boxed float and is
            // cast with (float) below.
            varType = (ushort)VarEnum.VT_R4;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = "ACAD_ANGLE";
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            if (pUnk == null)
                return;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;
            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;
            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId objId = new ObjectId((IntPtr)polyline.ObjectID);
            // Shown only for polylines tagged with crested-leader XData.
            bEnabled = XDataClass.IsEntHasAnyXData(objId, new[] { EntityTypeEnum.CrestedLeader }) ? 1 : 0;
        }

        public void GetDescription(out string szName)
        {
            szName = "";
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void MapPropertyToCategory(int dispid, out int propcat)
        {
            propcat = 0;
        }

        public void GetCategoryName(int propcat, uint lcid, out string categoryName)
        {
            categoryName = MainClass.lang.Props.App;
        }

        public void Connect(object pSink)
        {
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            if (pUnk == null)
            {
                pVarData = null;
                return;
            }

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;

            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId ldrId = new ObjectId((IntPtr)polyline.ObjectID);

            try
            {
                // Radians are converted to degrees for display, for example π/6 shows as 30;
                // without a leader record pVarData is left as passed in.
                if (XDataClass.XDataRead(ldrId, out CrestedLeaderClass ldr))
                    pVarData = ((float)ldr.LeaderAngle * 180) / Math.PI;
            }
            catch
            {
                pVarData = null;
            }
        }


        public void SetCurrentValueData(object pUnk, object varData)
        {
            if (pUnk == null)
                return;
            if (((IAcadEntity)pUnk).EntityName != "AcDbPolyline")
                return;
            AcadLWPolyline polyline = (AcadLWPolyline)pUnk;
            ObjectId ldrId = new ObjectId((IntPtr)polyline.ObjectID);

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;

            try
            {
                if (XDataClass.XDataRead(ldrId, out CrestedLeaderClass ldr))
                {
                    // The degrees entered are converted to radians before the range check, for
                    // example 60 becomes about 1.047.
                    double ang = (float)varData * Math.PI / 180;
                    // Accepts 5 to 90 degrees inclusive: 4 degrees (about 0.070 rad) is below 5
                    // degrees (about 0.087 rad) and is rejected, while 90 equals π/2 and passes.
                    if (ang < 5 * Math.PI / 180 || ang > Math.PI / 2)
                    {
                        ed.WriteMessage("Угол должен быть в диапозоне от 5 до 90 градусов");
                        return;
                    }
                    // Stays -1 when the value fits the step or when the leader's AngleStep is none
                    // of the four listed steps, in which case any angle in range is allowed.
                    int start = -1;
                    switch (ldr.AngleStep)
                    {
                        case AngleStepEnum.Angle_15:
                            // A value that is not a whole multiple of the step is rejected; for
                            // example 40 % 15 = 10 sets start to 15, while 45 % 15 = 0 passes.
                            if ((float)varData % 15 != 0)
                                start = 15;
                            break;
                        case AngleStepEnum.Angle_30:
                            if ((float)varData % 30 != 0)
                                start = 30;
                            break;
                        case AngleStepEnum.Angle_45:
                            if ((float)varData % 45 != 0)
                                start = 45;
                            break;
                        case AngleStepEnum.Angle_90:
                            if ((float)varData % 90 != 0)
                                start = 90;
                            break;
                    }

                    // Stopping here leaves both the XData and the geometry unchanged, because
                    // LeaderAngle has not been assigned yet.
                    if (start != -1)
                    {
                        ed.WriteMessage($"Угол должен быть кратным {start} градусам");
                        return;
                    }

                    ldr.LeaderAngle = ang;

                    // The document is locked for the write because the edit comes from the palette
                    // rather than from a running command.
                    using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                    {
                        using (OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                        {
                            // The polyline is opened even when it is erased-checked out
                            // (openErased false) or on a locked layer (force open true); if it is
                            // not a Polyline, the empty transaction is committed and the edit is
                            // abandoned.
                            if (!(tr.GetObject(ldrId, OpenMode.ForRead, false, true) is Polyline pol))
                            {
                                tr.Commit();
                                ed.WriteMessage("Не удалось получить доступ к полилинии");
                                return;
                            }
                            // The builder uses the edited leader settings with the new angle and
                            // the drawing's unit conversion factor; it recomputes the arrow points
                            // from the current polyline and builds all segments from vertex 1.
                            var builder = new CrestedLeaderBuilder(ldr, DatabaseHelper.GetConversionFactor());
                            List<Point2d> arrowPoints = builder.GetArrowPoints(pol);
                            List<Polyline> plines = builder.BuildCrestedLeader(pol.GetPoint2dAt(1), arrowPoints, ang,
                                ldr.Orientation);
                            // With right orientation the first built segment replaces the edited
                            // polyline, otherwise the last one does. The list is assumed to be
                            // non-empty.
                            Polyline upd = ldr.Orientation == OrientationSideEnum.Rigth ? plines[0] : plines[plines.Count - 1];

                            // Upgraded only for the vertex changes and downgraded afterwards, so
                            // the polyline is opened for write for as short a time as possible.
                            pol.UpgradeOpen();

                            // Only the first three vertices are copied, so the edited polyline
                            // must have at least three vertices, and so must the chosen segment.
                            pol.SetPointAt(0, upd.GetPoint2dAt(0));
                            pol.SetPointAt(1, upd.GetPoint2dAt(1));
                            pol.SetPointAt(2, upd.GetPoint2dAt(2));

                            pol.RecordGraphicsModified(true);
                            pol.DowngradeOpen();

                            // The rebuilt polylines serve only as a source of points and are
                            // disposed without being added to the drawing.
                            plines.ForEach(i => i.Dispose());

                            // The new angle is written to the XData only after the geometry has
                            // been updated, in the same transaction, so both are committed
                            // together.
                            XDataClass.XDataUpdate(pol, ldr);
                            tr.Commit();
                        }
                    }
                }
            }
            catch
            {
                // Any failure in reading, rebuilding or writing is reported as a single general
                // message on the command line.
                ed.WriteMessage("Ошибка назначения угла");
            }
        }

        public void Disconnect()
        {
        }
    }
}
