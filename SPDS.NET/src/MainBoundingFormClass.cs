/*
 * Registers AutoCAD commands that draw polyline outlines for the BoundingForm, WaterProofing,
 * GroundBorder, ThermoInsulation and HatchStrip form types, plus one command that tags an existing
 * polyline as a bounding form. Each create command follows the same path. A settings dialog fills
 * a fresh BoundingFormClass, the user picks a first point, and a jig collects more vertices in a
 * drag loop and then a side in a second drag. The jig's vertices are then copied into a new
 * polyline in the current space. The one form object is shared by the dialog, the jig and the
 * final XDataWrite call, so FormType must be set before the dialog opens and Side must be copied
 * from the jig before the data is written. Database changes happen under a document lock inside an
 * open-close transaction.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Windows.Forms;

using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using DBPoint = Autodesk.AutoCAD.DatabaseServices.DBPoint;
using Exception = System.Exception;
using IO = System.IO;

using SPDS.NET.UI;
using SPDS.NET.Helpers;
using SPDS.NET.Entities;

namespace SPDS.NET
{
    /// <summary>
    /// Holds only static command entry points and no fields, so no state carries over between runs.
    /// Each command builds its own form, dialog and jig objects.
    /// </summary>
    public static class MainBoundingFormClass
    {
        /// <summary>
        /// The attribute sets the command group, the global command name, no localized name, the
        /// Modal flag, no context menu, and the help file and topic opened for the command.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_BoundingForm_Create", null,
            CommandFlags.Modal,
            null, "SPDSExtension.chm", @"Html\BoundingForms")]
        public static void SPDSNET_BoundingForm_Create()
        {
            // The command works on whichever drawing is active when it is invoked. The database
            // and editor below both come from this document.
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            // FormType is set before the dialog receives the object, so the dialog and the later
            // jig both see which kind of outline is being drawn.
            BoundingFormClass _newBoundingForm = new BoundingFormClass();
            _newBoundingForm.FormType = BoundingFormTypeEnum.BoundingForm;
            using (BoundingFormDialog dlg = new BoundingFormDialog(_newBoundingForm))
            {
                // Any dialog result other than OK, for example closing the dialog or pressing
                // Cancel, ends the command before any prompt appears.
                if (Application.ShowModalDialog(dlg) != DialogResult.OK)
                    return;
                PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.BoundingForm.PickFirstPoint);
                // The prompt accepts an empty Enter, but that returns status None, which fails the
                // OK check below. Pressing Enter at the first point therefore ends the command.
                ppo.AllowNone = true;
                PromptPointResult ppr = ed.GetPoint(ppo);
                if (ppr.Status != PromptStatus.OK)
                    return;
                // Only X and Y are kept, so the picked Z is dropped. The point is widened back to
                // 3D with the helper before it is given to the jig.
                Point2d pt1 = new Point2d(ppr.Value.X, ppr.Value.Y);
                BoundingFormJigClass _newBoundingJig = new BoundingFormJigClass(_newBoundingForm);
                _newBoundingJig.AppendPoint(SupportClass.Point2DTo3D(pt1));
                // CurrentInput 0 puts the jig in its vertex-collecting phase for the drag loop
                // that follows.
                _newBoundingJig.CurrentInput = 0;
                PromptResult pr;
                // Each successful drag appends the jig's current point as a new vertex. The loop
                // stops on the first status that is not OK, such as Enter, Cancel or a keyword.
                do
                {
                    pr = ed.Drag(_newBoundingJig);
                    if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        _newBoundingJig.AppendPoint(_newBoundingJig.pnt_cur);
                }
                while (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK);
                // A keyword ends the command without drawing anything. Every other non-OK status,
                // including Cancel, falls through to the vertex-count check.
                if (pr.Status == PromptStatus.Keyword) return;
                // The jig's polyline needs at least three vertices. With only the first point and
                // one more pick it has two, and the command ends silently with nothing added.
                if (_newBoundingJig.pline.NumberOfVertices < 3) return;
                // Switching to CurrentInput 1 starts the jig's second phase. Its result is the
                // side value that is read from the jig afterwards.
                _newBoundingJig.CurrentInput = 1;
                pr = ed.Drag(_newBoundingJig);
                // Cancelling the side pick discards every collected vertex, because nothing has
                // been written to the database yet.
                if (pr.Status != PromptStatus.OK) return;
                // The lock is taken only after both drags have finished. In this command no
                // interactive input happens while the document is locked.
                using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                {
                    // An open-close transaction is used, so objects fetched through it are opened
                    // and closed directly. The new polyline becomes part of it through
                    // AddNewlyCreatedDBObject.
                    using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // A new polyline is built instead of adding the jig's own polyline.
                        // Vertices are appended at the end with zero bulge and zero start and end
                        // widths, so every segment comes out straight and thin even if the jig's
                        // segments differ.
                        Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                        for (int i = 0; i < _newBoundingJig.pline.NumberOfVertices; i++)
                            pl.AddVertexAt(pl.NumberOfVertices, _newBoundingJig.pline.GetPoint2dAt(i), 0.0, 0.0, 0.0);
                        // The chosen side is copied into the form before XDataWrite, so the stored
                        // data reflects the second drag.
                        _newBoundingForm.Side = _newBoundingJig.side;
                        // Only a polyline with at least two vertices is added to the drawing.
                        // Otherwise the else branch disposes it, because it never became
                        // database-resident.
                        if (pl.NumberOfVertices > 1)
                        {
                            // Color and layer both come from the style picked in the dialog.
                            // Ownership of the polyline passes to the database only at the append
                            // below.
                            pl.Color = _newBoundingForm.Style.Color;
                            SupportClass.SetLayer(pl, _newBoundingForm.Style.LayerName);
                            // The current space, model or paper, is opened for read. The two
                            // trailing arguments skip erased objects and allow opening on a locked
                            // layer.
                            Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true);
                            // The append runs inside an UpgradeOpen scope around the record that
                            // was opened for read, so the write access is limited to this one
                            // call.
                            using (UpgradeOpen up = new UpgradeOpen(btr))
                            {
                                btr.AppendEntity(pl);
                            }
                            // This call must come after AppendEntity, since it registers an object
                            // that already belongs to the database. Without it the transaction
                            // would not track the new polyline.
                            tr.AddNewlyCreatedDBObject(pl, true);
                            // The form data is attached only after the polyline is in the database
                            // and has all its vertices, color and layer.
                            XDataClass.XDataWrite(pl, _newBoundingForm);
                        }
                        else
                        {
                            // A polyline that was never appended is still owned by this code, so
                            // it is disposed here to free the native object.
                            pl.Dispose();
                        }
                        // Commit runs whether or not a polyline was appended. With nothing
                        // appended it writes nothing.
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Same command attributes as the bounding-form command but under another command name. The
        /// body differs only in the form type and in where the second drag runs.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WaterProffing_Create", null,
            CommandFlags.Modal,
            null, "SPDSExtension.chm", @"Html\BoundingForms")]
        public static void SPDSNET_WaterProffing_Create()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            BoundingFormClass _newBoundingForm = new BoundingFormClass();
            // WaterProofing is fixed here before the dialog opens, so the same dialog and jig
            // classes produce a waterproofing outline.
            _newBoundingForm.FormType = BoundingFormTypeEnum.WaterProofing;
            using (BoundingFormDialog dlg = new BoundingFormDialog(_newBoundingForm))
            {
                if (Application.ShowModalDialog(dlg) != DialogResult.OK)
                    return;
                PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.BoundingForm.PickFirstPoint);
                ppo.AllowNone = true;
                PromptPointResult ppr = ed.GetPoint(ppo);
                if (ppr.Status != PromptStatus.OK)
                    return;
                Point2d pt1 = new Point2d(ppr.Value.X, ppr.Value.Y);
                BoundingFormJigClass _newBoundingJig = new BoundingFormJigClass(_newBoundingForm);
                _newBoundingJig.AppendPoint(SupportClass.Point2DTo3D(pt1));
                _newBoundingJig.CurrentInput = 0;
                PromptResult pr;
                do
                {
                    pr = ed.Drag(_newBoundingJig);
                    if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        _newBoundingJig.AppendPoint(_newBoundingJig.pnt_cur);
                }
                while (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK);
                if (pr.Status == PromptStatus.Keyword) return;
                if (_newBoundingJig.pline.NumberOfVertices < 3) return;
                // The lock and transaction are opened before the side is picked, so the second
                // drag below runs while the document is locked.
                using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                {
                    using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // The side pick happens inside the open transaction. If it is cancelled,
                        // the code skips straight to Commit with no polyline added.
                        _newBoundingJig.CurrentInput = 1;
                        pr = ed.Drag(_newBoundingJig);
                        if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        {
                            // The polyline sits in a using block. It is disposed when the block
                            // ends, whether or not it was appended and registered with the
                            // transaction.
                            using (Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline())
                            {
                                for (int i = 0; i < _newBoundingJig.pline.NumberOfVertices; i++)
                                    pl.AddVertexAt(pl.NumberOfVertices, _newBoundingJig.pline.GetPoint2dAt(i), 0.0, 0.0, 0.0);
                                _newBoundingForm.Side = _newBoundingJig.side;
                                // The jig was already checked to hold three or more vertices, and
                                // this guard requires at least two before the polyline is added.
                                if (pl.NumberOfVertices > 1)
                                {
                                    pl.Color = _newBoundingForm.Style.Color;
                                    SupportClass.SetLayer(pl, _newBoundingForm.Style.LayerName);
                                    Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true);
                                    using (UpgradeOpen up = new UpgradeOpen(btr))
                                    {
                                        btr.AppendEntity(pl);
                                    }
                                    tr.AddNewlyCreatedDBObject(pl, true);
                                    XDataClass.XDataWrite(pl, _newBoundingForm);
                                }
                            }
                        }
                        // This commit covers both the appended polyline and the case where the
                        // side drag was cancelled.
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Third create command. It differs from the waterproofing command only in the form type
        /// set below.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_GroundBorder_Create", null,
            CommandFlags.Modal,
            null, "SPDSExtension.chm", @"Html\BoundingForms")]
        public static void SPDSNET_GroundBorder_Create()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            BoundingFormClass _newBoundingForm = new BoundingFormClass();
            // GroundBorder is the type passed to the dialog and the jig, and it is stored with the
            // outline through XDataWrite.
            _newBoundingForm.FormType = BoundingFormTypeEnum.GroundBorder;
            using (BoundingFormDialog dlg = new BoundingFormDialog(_newBoundingForm))
            {
                if (Application.ShowModalDialog(dlg) != DialogResult.OK)
                    return;
                PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.BoundingForm.PickFirstPoint);
                ppo.AllowNone = true;
                PromptPointResult ppr = ed.GetPoint(ppo);
                if (ppr.Status != PromptStatus.OK)
                    return;
                Point2d pt1 = new Point2d(ppr.Value.X, ppr.Value.Y);
                BoundingFormJigClass _newBoundingJig = new BoundingFormJigClass(_newBoundingForm);
                _newBoundingJig.AppendPoint(SupportClass.Point2DTo3D(pt1));
                _newBoundingJig.CurrentInput = 0;
                PromptResult pr;
                do
                {
                    pr = ed.Drag(_newBoundingJig);
                    if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        _newBoundingJig.AppendPoint(_newBoundingJig.pnt_cur);
                }
                while (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK);
                if (pr.Status == PromptStatus.Keyword) return;
                if (_newBoundingJig.pline.NumberOfVertices < 3) return;
                using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                {
                    using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                    {
                        // As in the waterproofing command, the side is picked while the lock and
                        // transaction are active.
                        _newBoundingJig.CurrentInput = 1;
                        pr = ed.Drag(_newBoundingJig);
                        if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        {
                            using (Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline())
                            {
                                for (int i = 0; i < _newBoundingJig.pline.NumberOfVertices; i++)
                                    pl.AddVertexAt(pl.NumberOfVertices, _newBoundingJig.pline.GetPoint2dAt(i), 0.0, 0.0, 0.0);
                                _newBoundingForm.Side = _newBoundingJig.side;
                                if (pl.NumberOfVertices > 1)
                                {
                                    pl.Color = _newBoundingForm.Style.Color;
                                    SupportClass.SetLayer(pl, _newBoundingForm.Style.LayerName);
                                    Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true);
                                    using (UpgradeOpen up = new UpgradeOpen(btr))
                                    {
                                        btr.AppendEntity(pl);
                                    }
                                    tr.AddNewlyCreatedDBObject(pl, true);
                                    XDataClass.XDataWrite(pl, _newBoundingForm);
                                }
                            }
                        }
                        // Commit is reached whether the side drag succeeded or not. A cancelled
                        // drag leaves the drawing unchanged.
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Fourth create command, using the ThermoInsulation form type with the same two-phase jig
        /// flow.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_ThermoInsulation_Create", null,
            CommandFlags.Modal,
            null, "SPDSExtension.chm", @"Html\BoundingForms")]
        public static void SPDSNET_ThermoInsulation_Create()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            BoundingFormClass _newBoundingForm = new BoundingFormClass();
            // ThermoInsulation is set before the dialog so that the style and settings the dialog
            // shows match this form type.
            _newBoundingForm.FormType = BoundingFormTypeEnum.ThermoInsulation;
            // This dialog is created outside a using block. All later steps read the same form
            // object that the dialog edited.
            BoundingFormDialog dlg = new BoundingFormDialog(_newBoundingForm);
            if (Application.ShowModalDialog(dlg) != DialogResult.OK)
                return;
            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.BoundingForm.PickFirstPoint);
            ppo.AllowNone = true;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
                return;
            Point2d pt1 = new Point2d(ppr.Value.X, ppr.Value.Y);
            BoundingFormJigClass _newBoundingJig = new BoundingFormJigClass(_newBoundingForm);
            _newBoundingJig.AppendPoint(SupportClass.Point2DTo3D(pt1));
            _newBoundingJig.CurrentInput = 0;
            PromptResult pr;
            do
            {
                pr = ed.Drag(_newBoundingJig);
                if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    _newBoundingJig.AppendPoint(_newBoundingJig.pnt_cur);
            }
            while (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK);
            if (pr.Status == PromptStatus.Keyword) return;
            if (_newBoundingJig.pline.NumberOfVertices < 3) return;
            using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // The second phase runs inside the transaction, as in the waterproofing and
                    // ground border commands.
                    _newBoundingJig.CurrentInput = 1;
                    pr = ed.Drag(_newBoundingJig);
                    if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        using (Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline())
                        {
                            for (int i = 0; i < _newBoundingJig.pline.NumberOfVertices; i++)
                                pl.AddVertexAt(pl.NumberOfVertices, _newBoundingJig.pline.GetPoint2dAt(i), 0.0, 0.0, 0.0);
                            // Side is copied from the jig before the vertex-count guard, so it is
                            // set on the form even when the polyline is not appended.
                            _newBoundingForm.Side = _newBoundingJig.side;
                                
                            if (pl.NumberOfVertices > 1)
                            {
                                pl.Color = _newBoundingForm.Style.Color;
                                SupportClass.SetLayer(pl, _newBoundingForm.Style.LayerName);
                                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true);
                                using (UpgradeOpen up = new UpgradeOpen(btr))
                                {
                                    btr.AppendEntity(pl);
                                }
                                tr.AddNewlyCreatedDBObject(pl, true);
                                XDataClass.XDataWrite(pl, _newBoundingForm);
                            }
                        }
                    }
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Fifth create command, using the HatchStrip form type. The flow is the same as the
        /// thermal insulation command.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_HatchStrip_Create", null,
            CommandFlags.Modal,
            null, "SPDSExtension.chm", @"Html\BoundingForms")]
        public static void SPDSNET_HatchStrip_Create()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.DatabaseServices.Database db = doc.Database;
            Editor ed = doc.Editor;
            BoundingFormClass _newBoundingForm = new BoundingFormClass();
            // HatchStrip tells the dialog, the jig and the stored data that this outline is a
            // hatch strip.
            _newBoundingForm.FormType = BoundingFormTypeEnum.HatchStrip;
            BoundingFormDialog dlg = new BoundingFormDialog(_newBoundingForm);
            if (Application.ShowModalDialog(dlg) != DialogResult.OK)
                return;
            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.BoundingForm.PickFirstPoint);
            ppo.AllowNone = true;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
                return;
            Point2d pt1 = new Point2d(ppr.Value.X, ppr.Value.Y);
            BoundingFormJigClass _newBoundingJig = new BoundingFormJigClass(_newBoundingForm);
            _newBoundingJig.AppendPoint(SupportClass.Point2DTo3D(pt1));
            _newBoundingJig.CurrentInput = 0;
            PromptResult pr;
            do
            {
                pr = ed.Drag(_newBoundingJig);
                if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    _newBoundingJig.AppendPoint(_newBoundingJig.pnt_cur);
            }
            while (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK);
            if (pr.Status == PromptStatus.Keyword) return;
            if (_newBoundingJig.pline.NumberOfVertices < 3) return;
            using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    _newBoundingJig.CurrentInput = 1;
                    // The side pick decides whether anything is created. Only an OK result builds
                    // and appends the polyline.
                    pr = ed.Drag(_newBoundingJig);
                    if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        using (Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline())
                        {
                            for (int i = 0; i < _newBoundingJig.pline.NumberOfVertices; i++)
                                pl.AddVertexAt(pl.NumberOfVertices, _newBoundingJig.pline.GetPoint2dAt(i), 0.0, 0.0, 0.0);
                            _newBoundingForm.Side = _newBoundingJig.side;

                            if (pl.NumberOfVertices > 1)
                            {
                                pl.Color = _newBoundingForm.Style.Color;
                                SupportClass.SetLayer(pl, _newBoundingForm.Style.LayerName);
                                Autodesk.AutoCAD.DatabaseServices.BlockTableRecord btr = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)tr.GetObject(db.CurrentSpaceId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead, false, true);
                                using (UpgradeOpen up = new UpgradeOpen(btr))
                                {
                                    btr.AppendEntity(pl);
                                }
                                tr.AddNewlyCreatedDBObject(pl, true);
                                XDataClass.XDataWrite(pl, _newBoundingForm);
                            }
                        }
                    }
                    // Commit closes the transaction the same way in both branches.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Convert command: it tags an existing polyline instead of drawing a new one, and it
        /// always uses the BoundingForm type.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_BoundingForm_Convert", null,
            CommandFlags.Modal,
            null, "SPDSExtension.chm", @"Html\BoundingForms")]
        public static void SPDSNET_BoundingForm_Convert()
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc =
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // The same text serves as both the prompt and the reject message. The true flag in
            // AddAllowedClass accepts only exactly Polyline, not derived classes.
            PromptEntityOptions peo1 = new PromptEntityOptions(MainClass.lang.BoundingForm.SelectPline);
            peo1.SetRejectMessage(MainClass.lang.BoundingForm.SelectPline);
            peo1.AddAllowedClass(typeof(Autodesk.AutoCAD.DatabaseServices.Polyline), true);
            PromptEntityResult per1 = ed.GetEntity(peo1);
            // Selection happens before the dialog, so cancelling the pick ends the command without
            // showing any settings.
            if (per1.Status != PromptStatus.OK)
                return;
            // The form is built and filled by the dialog just as in the create commands, but no
            // jig runs, so its Side is never set here.
            BoundingFormClass _newBoundingForm = new BoundingFormClass();
            _newBoundingForm.FormType = BoundingFormTypeEnum.BoundingForm;
            BoundingFormDialog dlg = new BoundingFormDialog(_newBoundingForm);
            if (Application.ShowModalDialog(dlg) != DialogResult.OK)
                return;
            // No geometry is created. The lock and transaction only cover changing the chosen
            // polyline and writing its data.
            using (DocumentLock docLock = doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (Autodesk.AutoCAD.DatabaseServices.OpenCloseTransaction tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // The entity is opened for write directly, because both its vertices and its
                    // data may change. The as-cast yields null if the object is not a Polyline.
                    Autodesk.AutoCAD.DatabaseServices.Polyline pl = tr.GetObject(per1.ObjectId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite, false, true) as Autodesk.AutoCAD.DatabaseServices.Polyline;
                    // Polylines with fewer than two vertices are left untouched and get no data,
                    // but the transaction is still committed.
                    if (pl != null && pl.NumberOfVertices > 1)
                    {
                        // An already closed polyline keeps its vertices. Only an open one whose
                        // ends meet is changed.
                        if (!pl.Closed)
                        {
                            Point3d start = pl.StartPoint;
                            Point3d end = pl.EndPoint;
                            // If the ends are closer than ConstantClass.Approx, the duplicate last
                            // vertex is dropped and the closed flag is set instead. For example,
                            // vertices (0,0), (10,0), (10,5), (0,0) become a closed triangle with
                            // three vertices.
                            if (start.DistanceTo(end) < ConstantClass.Approx)
                            {
                                pl.RemoveVertexAt(pl.NumberOfVertices - 1);
                                pl.Closed = true;
                            }
                        }
                        // The data comes from the dialog's BoundingForm property, not directly
                        // from the local form. Color and layer are not changed, so the polyline
                        // keeps its own.
                        XDataClass.XDataWrite(pl, dlg.BoundingForm);
                    }
                    // Commit keeps the vertex change and the data together. Both are written in
                    // this one transaction.
                    tr.Commit();
                }
            }
        }
    }
}
