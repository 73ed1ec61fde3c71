/*
 * Three commands for hole filling marks. The first places a new circle through a jig. The second
 * rebuilds an older Telrarex hole filling as a new circle with current XData. The third turns a
 * plain circle into a mark in place. Each one writes a HoleFillingClass record into the circle's
 * XData and commits in a single transaction.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Helpers;
using SPDS.NET.Entities;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;

namespace SPDS.NET
{
    public static class MainHoleFillingClass
    {
        [CommandMethod("TELRAREX", "SPDSNET_HoleFilling_Create", CommandFlags.Modal,
            HelpFileName = "SPDSExtension.chm", NavigationID = "Html\\HoleFilling")]
        public static void SPDSNET_HoleFilling_Create()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            // A default HoleFillingClass is passed to the jig, which edits it while dragging.
            var HoleFilling = new HoleFillingClass();
            var jig = new HoleFillingJigClass(HoleFilling);
            var res = ed.Drag(jig);
            if (res.Status != PromptStatus.OK) return;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // The radius is half the stored diameter, e.g. 20 gives 10; the circle is centred
                // on the jig's point with a Z-axis normal.
                using (var c = new Circle(jig.pnt1, Vector3d.ZAxis, HoleFilling.Diameter / 2.0d))
                {
                    // Colour and layer come from the mark's style, so the circle matches the mark
                    // settings.
                    c.Color = HoleFilling.Style.Color;
                    c.SetLayer(HoleFilling.Style.LayerName);
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                    using (new UpgradeOpen(btr)) btr.AppendEntity(c);
                    tr.AddNewlyCreatedDBObject(c, true);
                    // XData is written only after the circle is added to the current space.
                    c.XDataWrite(HoleFilling);
                }

                tr.Commit();
            }
        }


        [CommandMethod("TELRAREX", "SPDSNET_HoleFilling_Convert", CommandFlags.Modal,
            HelpFileName = "SPDSExtension.chm", NavigationID = "Html\\HoleFilling")]
        public static void SPDSNET_HoleFilling_Convert()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            // No type filter is set, so a selected non-circle yields null below and takes the
            // error branch.
            var opt = new PromptEntityOptions(MainClass.lang.HoleFilling.SelectEntToConvert) {AllowNone = true};
            var res = ed.GetEntity(opt);
            if (res.Status != PromptStatus.OK) return;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var c = tr.GetObject(res.ObjectId, OpenMode.ForWrite) as Circle;
                // Only circles tagged as the Telrarex hole filling type are converted.
                if (c != null && c.IsEntIsTelrarex(ConstantClass.SPDSNamesClass.HoleFilling))
                {
                    // The old mark is read from the circle, and a new circle is built from its
                    // position and diameter.
                    var oldMark = new Telrarex.Entities.HoleFilling(c);
                    var c2 = new Circle {Center = oldMark.Position, Diameter = oldMark.Diameter};
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead);
                    using (new UpgradeOpen(btr)) btr.AppendEntity(c2);
                    tr.AddNewlyCreatedDBObject(c2, true);
                    var item = new HoleFillingClass(oldMark);
                    // If the converted data is not Correct, the new circle is erased and the old
                    // one is left untouched.
                    if (item.Correct)
                    {
                        c2.XDataWrite(item);
                        // The old circle is erased only after the new one has its XData.
                        c.Erase(true);
                        ed.WriteMessage(MainClass.lang.HoleFilling.ConvertOK);
                    }
                    else
                    {
                        c2.Erase(true);
                        ed.WriteMessage(MainClass.lang.HoleFilling.ConvertError);
                    }
                }
                else
                {
                    ed.WriteMessage(MainClass.lang.HoleFilling.ConvertError);
                }

                tr.Commit();
            }
        }


        /// <summary>
        /// Converts an ordinary circle in place, with no new entity created.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_HoleFilling_Convert_Entity", CommandFlags.Modal,
            HelpFileName = "SPDSExtension.chm", NavigationID = "Page_52")]
        public static void SPDSNET_HoleFilling_Convert_Entity()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            var opt = new PromptEntityOptions(MainClass.lang.HoleFilling.SelectCircle) {AllowNone = true};
            opt.SetRejectMessage(MainClass.lang.HoleFilling.SelectCircle);
            // Passing true restricts selection to exactly Circle, and any other entity gets the
            // reject message.
            opt.AddAllowedClass(typeof(Circle), true);
            var res = ed.GetEntity(opt);
            if (res.Status != PromptStatus.OK) return;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // The class filter means only circles come back, so a direct cast is used.
                var c = (Circle) tr.GetObject(res.ObjectId, OpenMode.ForWrite);
                var item = new HoleFillingClass(ref c);
                // When the data is not Correct, no XData is written and the circle stays a plain
                // circle.
                if (item.Correct)
                {
                    c.XDataWrite(item);
                    ed.WriteMessage(MainClass.lang.HoleFilling.ConvertOK);
                }
                else
                {
                    ed.WriteMessage(MainClass.lang.HoleFilling.ConvertError);
                }

                // The commit runs in both branches, so a failed conversion still ends the
                // transaction normally.
                tr.Commit();
            }
        }
    }
}
