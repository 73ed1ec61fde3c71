/*
 * Defines six AutoCAD commands that each place one joint symbol. They differ only in the
 * ObjectType code they assign (0 to 5), their help topic and, for the sixth, whether Enter is
 * accepted at the first prompt. Each command runs the same sequence: build a DeadJointClass, show
 * DeadJointDialog modally, ask for a first point, then lock the document, open a transaction and
 * let DeadJointJigClass drag the symbol from that point. On an accepted drag, the jig's polyline
 * gets vertex 1 set from the jig's pnt22, is appended to the current space and has the joint
 * object written into its extended data. No state is shared between commands, since every call
 * builds a fresh joint object.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using acgi = Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Entities;
using SPDS.NET.UI.Joints;
using SPDS.NET.Helpers;

namespace SPDS.NET
{
    /// <summary>
    /// The class is static, so AutoCAD invokes each command as a static method through its
    /// CommandMethod attribute, without creating an instance.
    /// </summary>
    public static class MainDeadJointClass
    {
        /// <summary>
        /// This registers the command under its global name in the TELRAREX group, with F1 help
        /// opening the given topic in the add-in's help file.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DeadJoint1_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\FixedAssembly")]
        public static void SPDSNET_DeadJoint1_Create()
        {
            // The document is the one active when the command runs, so the database and editor
            // used throughout belong to the drawing that issued the command.
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // ObjectType is set before the dialog sees the object. The same instance is later
            // passed to XDataWrite, so whatever it holds after the dialog is what gets stored on
            // the line.
            DeadJointClass deadJoint = new DeadJointClass();
            deadJoint.ObjectType = 0; // Неразъемное соединение
            DeadJointDialog dlg = new DeadJointDialog(deadJoint, true);

            // Any result other than OK, such as Cancel or closing the window, ends the command
            // before any prompt or database change.
            if (Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.DeadJoint.PickFirstPoint);
            // With AllowNone true, pressing Enter ends the prompt with status None, and the check
            // below treats that like Escape by exiting.
            ppo.AllowNone = true;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            // GetPoint returns the point in the current UCS, and it is passed to the jig
            // unchanged.
            Point3d pnt1 = ppr.Value;

            // The lock covers the whole drag and every write below, and the using block releases
            // it even if an exception escapes.
            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                // Commit is reached whether or not the drag is accepted. After a cancelled drag
                // nothing has been opened or added, so committing changes nothing.
                using (OpenCloseTransaction trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    // The jig exists only inside this block, so its pline and pnt22 must be read
                    // before the block ends.
                    using (DeadJointJigClass djJig = new DeadJointJigClass(deadJoint, pnt1))
                    {
                        // Drag keeps running the jig until the user accepts or cancels. Only an OK
                        // status leads to database writes, so a cancelled drag adds no entity.
                        PromptResult pr = ed.Drag(djJig);
                        if (pr.Status == PromptStatus.OK)
                        {
                            Polyline line = djJig.pline;
                            // Vertex index 1 is overwritten with the jig's pnt22 after the drag
                            // ends, which requires the polyline to have at least two vertices.
                            // Polyline vertices are two-dimensional, hence the conversion.
                            line.SetPointAt(1, SupportClass.Point3DTo2D(djJig.pnt22));
                            // CurrentSpaceId is the block record of whichever space is active,
                            // model or a layout. It is opened for read with erased records
                            // excluded, and the last argument forces the open even on a locked
                            // layer.
                            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            // AppendEntity needs write access to the record, so the append is
                            // wrapped in an UpgradeOpen scope around btr.
                            using (UpgradeOpen upgOpen = new UpgradeOpen(btr))
                            {
                                btr.AppendEntity(line);
                            }
                            // This call must follow AppendEntity. It hands the new line to the
                            // transaction so that it is closed when the transaction commits.
                            trans.AddNewlyCreatedDBObject(line, true);

                            // The extended data is written last, once the line already belongs to
                            // the database, so it carries the joint settings as they stand after
                            // the dialog.
                            XDataClass.XDataWrite(line, deadJoint);
                        }
                    }
                    // This line runs for both drag outcomes; without it, the append and the
                    // extended data would not be kept.
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as the first command. Only ObjectType 1 and the Soldering help
        /// topic differ.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DeadJoint2_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\Soldering")]
        public static void SPDSNET_DeadJoint2_Create()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            DeadJointClass deadJoint = new DeadJointClass();
            deadJoint.ObjectType = 1; // Паяное соединение
            DeadJointDialog dlg = new DeadJointDialog(deadJoint, true);

            if (Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.DeadJoint.PickFirstPoint);
            ppo.AllowNone = true;
            // Pressing Enter or Escape at this prompt gives a non-OK status and exits before the
            // document is locked.
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            Point3d pnt1 = ppr.Value;

            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    using (DeadJointJigClass djJig = new DeadJointJigClass(deadJoint, pnt1))
                    {
                        PromptResult pr = ed.Drag(djJig);
                        if (pr.Status == PromptStatus.OK)
                        {
                            Polyline line = djJig.pline;
                            // As in the first command, the point picked during the drag replaces
                            // vertex 1 before the line is stored.
                            line.SetPointAt(1, SupportClass.Point3DTo2D(djJig.pnt22));
                            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen upgOpen = new UpgradeOpen(btr))
                            {
                                btr.AppendEntity(line);
                            }
                            trans.AddNewlyCreatedDBObject(line, true);

                            XDataClass.XDataWrite(line, deadJoint);

                        }
                    }
                    // Commits even when the drag was cancelled, which leaves the drawing
                    // unchanged.
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as the first command. Only ObjectType 2 and the Gluing help
        /// topic differ.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DeadJoint3_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\Gluing")]
        public static void SPDSNET_DeadJoint3_Create()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            DeadJointClass deadJoint = new DeadJointClass();
            deadJoint.ObjectType = 2; // Клеевое соединение
            DeadJointDialog dlg = new DeadJointDialog(deadJoint, true);

            if (Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.DeadJoint.PickFirstPoint);
            ppo.AllowNone = true;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            Point3d pnt1 = ppr.Value;

            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    using (DeadJointJigClass djJig = new DeadJointJigClass(deadJoint, pnt1))
                    {
                        // The jig receives the glued-joint object, so any type-dependent drawing
                        // inside it sees ObjectType 2.
                        PromptResult pr = ed.Drag(djJig);
                        if (pr.Status == PromptStatus.OK)
                        {
                            Polyline line = djJig.pline;
                            line.SetPointAt(1, SupportClass.Point3DTo2D(djJig.pnt22));
                            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen upgOpen = new UpgradeOpen(btr))
                            {
                                btr.AppendEntity(line);
                            }
                            trans.AddNewlyCreatedDBObject(line, true);

                            XDataClass.XDataWrite(line, deadJoint);

                        }
                    }
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as the first command. Only ObjectType 3 and the Stitching help
        /// topic differ.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DeadJoint4_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\Stitching")]
        public static void SPDSNET_DeadJoint4_Create()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            DeadJointClass deadJoint = new DeadJointClass();
            deadJoint.ObjectType = 3; // Сшивное соединение
            DeadJointDialog dlg = new DeadJointDialog(deadJoint, true);

            if (Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.DeadJoint.PickFirstPoint);
            ppo.AllowNone = true;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            Point3d pnt1 = ppr.Value;

            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    using (DeadJointJigClass djJig = new DeadJointJigClass(deadJoint, pnt1))
                    {
                        PromptResult pr = ed.Drag(djJig);
                        if (pr.Status == PromptStatus.OK)
                        {
                            Polyline line = djJig.pline;
                            line.SetPointAt(1, SupportClass.Point3DTo2D(djJig.pnt22));
                            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen upgOpen = new UpgradeOpen(btr))
                            {
                                btr.AppendEntity(line);
                            }
                            trans.AddNewlyCreatedDBObject(line, true);

                            // The stored data includes ObjectType 3, which distinguishes this line
                            // from those made by the other commands.
                            XDataClass.XDataWrite(line, deadJoint);

                        }
                    }
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as the first command. Only ObjectType 4 and the
        /// BracketsOverlap help topic differ.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DeadJoint5_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\BracketsOverlap")]
        public static void SPDSNET_DeadJoint5_Create()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            DeadJointClass deadJoint = new DeadJointClass();
            // The code 4 continues the numbering used by the commands above, with one value per
            // command.
            deadJoint.ObjectType = 4;
            DeadJointDialog dlg = new DeadJointDialog(deadJoint, true);

            if (Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.DeadJoint.PickFirstPoint);
            ppo.AllowNone = true;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            Point3d pnt1 = ppr.Value;

            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    using (DeadJointJigClass djJig = new DeadJointJigClass(deadJoint, pnt1))
                    {
                        PromptResult pr = ed.Drag(djJig);
                        if (pr.Status == PromptStatus.OK)
                        {
                            Polyline line = djJig.pline;
                            line.SetPointAt(1, SupportClass.Point3DTo2D(djJig.pnt22));
                            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen upgOpen = new UpgradeOpen(btr))
                            {
                                btr.AppendEntity(line);
                            }
                            trans.AddNewlyCreatedDBObject(line, true);

                            XDataClass.XDataWrite(line, deadJoint);

                        }
                    }
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Follows the same sequence as the first command, with ObjectType 5 and the BracketsCorner
        /// help topic. Unlike the other five commands, it does not accept Enter at the first point
        /// prompt.
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_DeadJoint6_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm", @"Html\BracketsCorner")]
        public static void SPDSNET_DeadJoint6_Create()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            DeadJointClass deadJoint = new DeadJointClass();
            deadJoint.ObjectType = 5;
            DeadJointDialog dlg = new DeadJointDialog(deadJoint, true);

            if (Application.ShowModalDialog(dlg) != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            PromptPointOptions ppo = new PromptPointOptions(MainClass.lang.DeadJoint.PickFirstPoint);
            // AllowNone false means Enter is not accepted as an empty answer here, unlike the
            // other five commands. Escape still returns a non-OK status and exits below.
            ppo.AllowNone = false;
            PromptPointResult ppr = ed.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK)
            {
                return;
            }
            Point3d pnt1 = ppr.Value;

            using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
            {
                using (OpenCloseTransaction trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                {
                    using (DeadJointJigClass djJig = new DeadJointJigClass(deadJoint, pnt1))
                    {
                        // From here on the flow matches the other commands: only an accepted drag
                        // writes anything.
                        PromptResult pr = ed.Drag(djJig);
                        if (pr.Status == PromptStatus.OK)
                        {
                            Polyline line = djJig.pline;
                            line.SetPointAt(1, SupportClass.Point3DTo2D(djJig.pnt22));
                            BlockTableRecord btr = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (UpgradeOpen upgOpen = new UpgradeOpen(btr))
                            {
                                btr.AppendEntity(line);
                            }
                            trans.AddNewlyCreatedDBObject(line, true);

                            // Writing the joint object here stores ObjectType 5 along with the
                            // settings chosen in the dialog.
                            XDataClass.XDataWrite(line, deadJoint);

                        }
                    }
                    // Reached whether or not the drag was accepted.
                    trans.Commit();
                }
            }
        }
    }
}
