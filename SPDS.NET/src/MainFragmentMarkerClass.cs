/*
 * Creates a fragment marker. A dialog first collects the fragment data, and cancelling it ends the
 * command before any prompt. The user then picks a start point and goes through two jig stages
 * that shape a polyline. That polyline is added to the current space with the dialog's fragment
 * stored in its XData.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.UI.Marks;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Exception = System.Exception;

namespace SPDS.NET
{
    public static class MainFragmentMarkerClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_FragmentMarker_Create", CommandFlags.Modal, HelpFileName = "SPDSExtension.chm", NavigationID = "Html\\FragmentKey")]
        public static void SPDSNET_FragmentMarker_Create(){
var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;

var dlgForm = new FragmentMarkDialog(null);
            if (Application.ShowModalDialog(dlgForm) != System.Windows.Forms.DialogResult.OK)
                return;
            var opt = new PromptPointOptions(MainClass.lang.Fragment.PickFirstPoint){AllowNone = true};
            var res = ed.GetPoint(opt);
            if (res.Status != PromptStatus.OK) return;
            var pt_Start = res.Value;
            // The jig starts with the dialog's fragment and the picked point, in input stage 0.
            var jig = new FragmentMarkJigClass(dlgForm.Fragment, pt_Start){CurrentInput = 0};
            var res1 = ed.Drag(jig);
            if (res1.Status != PromptStatus.OK)
            {
                // The jig's polyline was never added to the database, so on a failed drag it is
                // disposed here.
                jig.Pline?.Dispose();
                return;
            }
            // Stage 1 reuses the same jig for its second drag.
            jig.CurrentInput = 1;
            res1 = ed.Drag(jig);
            if (res1.Status != PromptStatus.OK)
            {
                jig.Pline?.Dispose();
                return;
            }

            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                using (new UpgradeOpen(btr))  btr.AppendEntity(jig.Pline);
                tr.AddNewlyCreatedDBObject(jig.Pline, true);
                // The XData comes from the dialog's fragment object, not from the jig.
                jig.Pline.XDataWrite(dlgForm.Fragment);
                tr.Commit();
            }
        }
    }
}
