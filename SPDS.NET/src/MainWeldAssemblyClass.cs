/*
 * Registers AutoCAD commands that each have the user pick two drawing entities (two circles, a
 * circle and a polyline, or two polylines). Each command checks that the entities touch, overlap
 * or share an edge in the way its joint kind needs, builds a closed marker polyline around that
 * contact and appends it to the current space. Every command locks the active document, opens one
 * open-close transaction and asks for the two entities. It then computes geometry on temporary
 * lines or on clones of the picked outlines, colours and layers the result from
 * WeldAssemblyClass.Style, and writes the settings object onto the new polyline as extended data.
 * Four-vertex plate outlines get a fifth vertex equal to the first, so their closing edge takes
 * part in intersection and edge searches. Most outlines come from SupportClass helpers, while the
 * bolt-to-plate and single-sided corner commands compute theirs in this class.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace SPDS.NET
{
    /// <summary>
    /// Static holder of the command methods with no fields, so each command takes all its state
    /// from the active document and from the answers to its own prompts.
    /// </summary>
    public static class MainWeldAssemblyClass
    {
        /// <summary>
        ///     Наложка болт-болт добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly1_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly1_Create()
        {
            // Bolt-to-bolt lap: two circles that touch or nearly touch. The document that is
            // active when the command starts supplies the database for the append and the editor
            // for every prompt.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            // The lock spans all prompts and database writes. The open-close transaction is the
            // only one used, and leaving it without Commit keeps nothing that was opened or added.
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
              // Settings object for this joint. WeldType marks a bolt-to-bolt lap, and the same
              // object is later written onto the outline as extended data together with the side
              // and overlap flags set below.
              var weldAssemblyClass = new WeldAssemblyClass
              {
                WeldType = WeldAssemblyTypeEnum.LapBoltBolt
              };
              PromptEntityOptions keywordOptions1;
              PromptEntityResult pk1;
              Circle cir1;
              // Asks until a circle is picked. Any other entity prints NotBolt and asks again,
              // while Esc or any other non-OK status aborts the transaction and ends the command.
              while (true)
              {
                keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstEnt)
                {
                  AllowNone = false
                };
                pk1 = ed.GetEntity(keywordOptions1);
                if (pk1.Status != PromptStatus.OK)
                {
                  tr.Abort();
                  return;
                }
                // The as-cast yields null for anything that is not a circle. The last two
                // arguments skip erased objects and still open entities on locked layers,
                // read-only.
                cir1 = tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true) as Circle;
                if (cir1 != null)
                  break;
                ed.WriteMessage(MainClass.lang.WeldAssembly.NotBolt);
              }
              PromptEntityOptions keywordOptions2;
              PromptEntityResult pk2;
              Circle cir2;
              // Same loop for the second bolt. Picking the first circle again passes this loop,
              // but a zero center distance is caught by the size check below.
              while (true)
              {
                keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondEnt)
                {
                  AllowNone = false
                };
                pk2 = ed.GetEntity(keywordOptions2);
                if (pk2.Status != PromptStatus.OK)
                {
                  tr.Abort();
                  return;
                }
                cir2 = tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true) as Circle;
                if (cir2 != null)
                  break;
                ed.WriteMessage(MainClass.lang.WeldAssembly.NotBolt);
              }
              // Temporary line between the two centers. Its length is the center distance used in
              // every test below, and its direction is the reference for the side pick.
              var centerLine = new Line(cir1.Center, cir2.Center);
              // Crosseds records whether the circles overlap, that is, whether the center distance
              // is shorter than the sum of the radii.
              weldAssemblyClass.Crosseds = centerLine.Length < cir1.Radius + cir2.Radius;
              // Accepts only circles that touch or sit within a small gap. The centers must
              // differ, overlap is rejected, and the gap may be at most 10% of the smaller radius.
              // Example: radii 5 and 8 give a sum of 13 and an allowed gap of 0.5, so center
              // distances from 13 to 13.5 pass, while 12.9 (overlap) and 13.6 (too far) print
              // CantCreate and abort.
              if (Math.Abs(centerLine.Length) < ConstantClass.Approx || centerLine.Length < cir1.Radius + cir2.Radius || centerLine.Length - (cir1.Radius + cir2.Radius) > 0.1 * Math.Min(cir1.Radius, cir2.Radius))
              {
                ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                tr.Abort();
              }
              else
              {
                // The point only chooses a side. It is compared with the center line, which runs
                // from the first circle's center to the second's, so swapping the pick order swaps
                // left and right.
                var keywordOptions3 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                {
                  AllowNone = false
                };
                // A cancelled point prompt aborts the transaction. The command then ends through
                // the using blocks without drawing anything.
                var result3 = ed.GetPoint(keywordOptions3);
                if (result3.Status != PromptStatus.OK)
                {
                  tr.Abort();
                }
                else
                {
                  var side = result3.Value;
                  // GetSide classifies the point against centerLine. Both flags are cleared first
                  // and exactly one is set again, and any result other than Left counts as Right.
                  var sd = SupportClass.GetSide(side, centerLine);
                  weldAssemblyClass.LeftSide = false;
                  weldAssemblyClass.RightSide = false;
                  if (sd == OrientationSideEnum.Left)
                    weldAssemblyClass.LeftSide = true;
                  else
                    weldAssemblyClass.RightSide = true;
                  // The outline is built from the two circles alone. The side flags go into the
                  // stored settings but are not passed to this helper.
                  var pln = SupportClass.GetPlineForWeldAssembly1(cir1, cir2);
                  // A null result appends nothing and writes no extended data. The transaction is
                  // still committed below.
                  if (pln != null)
                  {
                    // Colour and layer are taken from the Style of the settings object before the
                    // polyline enters the database.
                    pln.Color = weldAssemblyClass.Style.Color;
                    SupportClass.SetLayer(pln, weldAssemblyClass.Style.LayerName);
                    // The current space (model space or the active layout) is opened ForRead.
                    // AppendEntity is therefore wrapped in an UpgradeOpen scope that covers only
                    // that call.
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    using (new UpgradeOpen(btr))
                    {
                      btr.AppendEntity(pln);
                    }
                    // Registering the new polyline with the transaction makes the transaction
                    // close it on commit or drop it on abort.
                    tr.AddNewlyCreatedDBObject(pln, true);
                    // Extended data is written only after the polyline belongs to the drawing. It
                    // carries the weld type, side flags and overlap flag of this joint.
                    XDataClass.XDataWrite(pln, weldAssemblyClass);
                  }
                  // Commit is reached only after the side pick succeeded, whether or not the
                  // helper returned an outline.
                  tr.Commit();
                }
              }
            }
        }

        /// <summary>
        ///     Наложка болт-пластина добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly2_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly2_Create()
        {
            // Bolt-to-plate lap: a circle and a polyline that meet in exactly one point. The
            // outline is computed here from helper circles, lines and arcs placed around that
            // contact point, in two halves of four and three vertices.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // WeldType marks a bolt-to-plate lap. The geometry fields are filled near the end,
                // once both halves of the outline exist.
                var weldAssemblyClass = new WeldAssemblyClass();
                weldAssemblyClass.WeldType = WeldAssemblyTypeEnum.LapBoltPlate;
                // points and points1 are reused scratch collections. Every intersection step
                // clears and refills one of them, so earlier results survive only in named
                // variables such as pnt and centerLine.
                using (var points = new Point3dCollection())
                {
                    using (var points1 = new Point3dCollection())
                    {
                        // newPln is the outline that finally goes into the database. Because it
                        // sits in a using block, any early return disposes it without it ever
                        // reaching the drawing.
                        using (var newPln = new Polyline())
                        {
                            Entity en1;
                            PromptEntityOptions keywordOptions;
                            PromptEntityResult pk;
                            // The first pick must be a circle (the bolt). Other entities print
                            // NotBolt and repeat, and cancel aborts the transaction.
                            while (true)
                            {
                                keywordOptions = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickBolt);
                                keywordOptions.AllowNone = false;
                                pk = ed.GetEntity(keywordOptions);
                                if (pk.Status != PromptStatus.OK)
                                {
                                    tr.Abort();
                                    return;
                                }
                                // The hard cast to Entity only opens the object, and the type test
                                // that follows decides whether the loop ends.
                                en1 = (Entity) tr.GetObject(pk.ObjectId, OpenMode.ForRead, false, true);
                                if (en1 is Circle)
                                    break;
                                ed.WriteMessage(MainClass.lang.WeldAssembly.NotBolt);
                            }
                            Entity en2;
                            // The second pick must be a polyline (the plate). Other entities print
                            // NotPlate and repeat, and cancel aborts.
                            while (true)
                            {
                                keywordOptions = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickPlate);
                                keywordOptions.AllowNone = false;
                                pk = ed.GetEntity(keywordOptions);
                                if (pk.Status != PromptStatus.OK)
                                {
                                    tr.Abort();
                                    return;
                                }
                                en2 = (Entity) tr.GetObject(pk.ObjectId, OpenMode.ForRead, false, true);
                                if (en2 is Polyline)
                                    break;
                                ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                            }
                            // Both casts hold because the loops above exit only on a Circle and a
                            // Polyline.
                            var c = (Circle) en1;
                            var p = (Polyline) en2;
                            var pnt = new Point3d();
                            // Finds the points where the bolt circle and the plate outline meet,
                            // counting only points that lie on both entities.
                            c.IntersectWith(p, Intersect.OnBothOperands, points, IntPtr.Zero, IntPtr.Zero);
                            // No contact at all stops the command with CantCreate.
                            if (points.Count == 0)
                            {
                                ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                                tr.Abort();
                                return;
                            }
                            Line centerLine = null;
                            // Only a single contact point is accepted. Two or more crossings, for
                            // example a circle cutting through an edge, also print CantCreate.
                            if (points.Count == 1)
                            {
                                // centerLine runs from the bolt center to the contact point pnt.
                                // Because pnt lies on the circle, its length equals the bolt
                                // radius. Example used below: center (0,0), radius 10 and contact
                                // (10,0) give length 10.
                                centerLine = new Line(c.Center, points[0]);
                                pnt = points[0];
                            }
                            else
                            {
                                ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                                tr.Abort();
                                return;
                            }
                            // The rotations below take their direction from this line, so a
                            // zero-length line (a zero-radius circle) stops the command.
                            if (centerLine.Length == 0)
                            {
                                centerLine.Dispose();
                                ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                                tr.Abort();
                                return;
                            }
                            // p11 is the bolt center and p22 the contact point, (0,0) and (10,0)
                            // in the running example.
                            var p11 = centerLine.StartPoint;
                            var p22 = centerLine.EndPoint;
                            // innerCir1 is a free-standing copy of the bolt circle. Both halves of
                            // the outline end at points where helper shapes cross it.
                            using (var innerCir1 = new Circle(p11, Vector3d.ZAxis,
                                c.Radius))
                            {
                                // ln1 only supplies the direction from center to contact for the
                                // rotations of ln2 and ln3.
                                using (var ln1 = new Line(p11,
                                    centerLine.EndPoint))
                                {
                                    using (var ln2 = new Line(p11,
                                        new Point3d(p11.X + centerLine.Length * 1.095, p11.Y, p11.Z)))
                                    {
                                        using (var ln3 = new Line(p11,
                                            new Point3d(p11.X + centerLine.Length * 1.095, p11.Y, p11.Z)))
                                        {
                                            // Turning them to ln1's angle plus and minus 0.2055
                                            // radians places their ends symmetrically either side
                                            // of the center line. In the example they end near
                                            // (10.72, 2.23) and (10.72, -2.23).
                                            ln2.TransformBy(Matrix3d.Rotation(ln1.Angle + 0.2055, Vector3d.ZAxis, p11));
                                            ln3.TransformBy(Matrix3d.Rotation(ln1.Angle - 0.2055, Vector3d.ZAxis, p11));
                                            // Two larger helper circles, 1.645 times the bolt
                                            // radius (16.45 in the example), are centred on those
                                            // line ends. innerCir3, on ln3's end, drives the first
                                            // half of the outline and innerCir2, on ln2's end, the
                                            // second.
                                            using (var innerCir2 = new Circle(ln2.EndPoint,
                                                Vector3d.ZAxis, innerCir1.Radius*1.645))
                                            {
                                                using (var innerCir3 = new Circle(
                                                    ln3.EndPoint,
                                                    Vector3d.ZAxis, innerCir1.Radius*1.645))
                                                {
                                                    using (var ln4 = new Line(p11, p22))
                                                    {
                                                        using (var ln5 = new Line(p11, p22))
                                                        {
                                                            using (var fromCenterPln = new Polyline())
                                                            {
                                                                using (var angleBisectorPln = new Polyline())
                                                                {
                                                                    using (var toInterceptionPln = new Polyline())
                                                                    {
                                                                        using (var forCornerPln = new Polyline())
                                                                        {
                                                                            // Turning copies of the center line a quarter turn
                                                                            // either way about p22 moves their start points to
                                                                            // p22 plus or minus a perpendicular offset equal to
                                                                            // the center distance. Example: rotating (0,0) about
                                                                            // (10,0) gives (10,-10) for ln4 and (10,10) for ln5.
                                                                            ln4.TransformBy(Matrix3d.Rotation(Math.PI/2,
                                                                                Vector3d.ZAxis, p22));
                                                                            ln5.TransformBy(Matrix3d.Rotation(-Math.PI/2,
                                                                                Vector3d.ZAxis, p22));
                                                                            // ln99 joins those two start points, so it passes
                                                                            // through the contact point square to the center
                                                                            // line. In the example it runs from (10,-10) to
                                                                            // (10,10).
                                                                            using (
                                                                                var ln99 = new Line(ln4.StartPoint, ln5.StartPoint)
                                                                                )
                                                                            {
                                                                                points.Clear();
                                                                                // ExtendBoth treats ln99 as unbounded, so it meets
                                                                                // innerCir3 twice whenever the circle reaches across
                                                                                // that line.
                                                                                ln99.IntersectWith(innerCir3,
                                                                                    Intersect.ExtendBoth,
                                                                                    points, IntPtr.Zero, IntPtr.Zero);
                                                                                // With fewer than two points this whole branch is
                                                                                // skipped and the vertex count check below reports
                                                                                // the failure.
                                                                                if (points.Count == 2)
                                                                                {
                                                                                    // fromCenterPln is a closed two-segment shape: a
                                                                                    // straight chord from points[0] to points[1], then
                                                                                    // an arc back to points[0].
                                                                                    fromCenterPln.AddVertexAt(0,
                                                                                        SupportClass.Point3DTo2D(points[0]),
                                                                                        0, 0, 0);
                                                                                    // The fixed bulge 0.944 sits on vertex 1, and a
                                                                                    // bulge on vertex i shapes the segment from vertex i
                                                                                    // to vertex i+1, so only the return leg is curved.
                                                                                    fromCenterPln.AddVertexAt(1,
                                                                                        SupportClass.Point3DTo2D(points[1]),
                                                                                        0.944, 0, 0);
                                                                                    fromCenterPln.AddVertexAt(2,
                                                                                        SupportClass.Point3DTo2D(points[0]),
                                                                                        0, 0, 0);
                                                                                    points.Clear();
                                                                                    // ExtendArgument extends only centerLine. The points
                                                                                    // found therefore lie on the chord-and-arc shape
                                                                                    // wherever the infinite center line crosses it.
                                                                                    fromCenterPln.IntersectWith(centerLine,
                                                                                        Intersect.ExtendArgument,
                                                                                        points, IntPtr.Zero, IntPtr.Zero);
                                                                                    // At least two crossings with the center line are
                                                                                    // needed to build the next helper shape.
                                                                                    if (points.Count > 1)
                                                                                    {
                                                                                        // angleBisectorPln starts and ends at the chord's
                                                                                        // second point and passes through the first two
                                                                                        // center-line crossings.
                                                                                        angleBisectorPln.AddVertexAt(0,
                                                                                            fromCenterPln.GetPoint2dAt(1), 0, 0,
                                                                                            0);
                                                                                        angleBisectorPln.AddVertexAt(1,
                                                                                            SupportClass.Point3DTo2D(points[0]),
                                                                                            0, 0, 0);
                                                                                        // The last leg, from the second crossing back to the
                                                                                        // start, is an arc with bulge -0.358.
                                                                                        angleBisectorPln.AddVertexAt(2,
                                                                                            SupportClass.Point3DTo2D(points[1]),
                                                                                            -0.358, 0, 0);
                                                                                        angleBisectorPln.AddVertexAt(3,
                                                                                            fromCenterPln.GetPoint2dAt(1), 0, 0,
                                                                                            0);

                                                                                        points1.Clear();
                                                                                        // Crossings of that helper shape with the bolt
                                                                                        // circle, limited to points lying on both.
                                                                                        angleBisectorPln.IntersectWith(
                                                                                            innerCir1, Intersect.OnBothOperands,
                                                                                            points1,
                                                                                            IntPtr.Zero, IntPtr.Zero);
                                                                                        // Exactly two bolt-circle crossings are needed. Any
                                                                                        // other count leaves newPln empty and fails the
                                                                                        // check below.
                                                                                        if (points1.Count == 2)
                                                                                        {
                                                                                            // The crossing farther from the contact point pnt
                                                                                            // becomes vertex 2, and on equal distances
                                                                                            // points1[0] is used.
                                                                                            if (pnt.DistanceTo(points1[0]) <
                                                                                                pnt.DistanceTo(points1[1]))
                                                                                            {
                                                                                                // First half of the outline, starting at the first
                                                                                                // center-line crossing. That same point is appended
                                                                                                // again as vertex 3.
                                                                                                newPln.AddVertexAt(0,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points[0]), 0, 0, 0);
                                                                                                // The chord end carries bulge 0.1692, so the leg
                                                                                                // from it to the bolt-circle point is an arc.
                                                                                                newPln.AddVertexAt(1,
                                                                                                    fromCenterPln.GetPoint2dAt(1),
                                                                                                    0.1692,
                                                                                                    0, 0);
                                                                                                // Vertex 2 carries the negated bulge that
                                                                                                // GetAbsBulgeForArc computes for the arc between
                                                                                                // both bolt-circle crossings about the bolt center.
                                                                                                // That bulge shapes the leg back to vertex 3.
                                                                                                newPln.AddVertexAt(2,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points1[1]),
                                                                                                    -SupportClass
                                                                                                        .GetAbsBulgeForArc(
                                                                                                            points1[0],
                                                                                                            points1[1],
                                                                                                            innerCir1.Center), 0,
                                                                                                    0);
                                                                                                newPln.AddVertexAt(3,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points[0]), 0, 0,
                                                                                                    0);
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // Mirror of the branch above for the case where
                                                                                                // points1[1] is nearer or equally near. Only the
                                                                                                // chosen bolt-circle point differs.
                                                                                                newPln.AddVertexAt(0,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points[0]), 0, 0, 0);
                                                                                                newPln.AddVertexAt(1,
                                                                                                    fromCenterPln.GetPoint2dAt(1),
                                                                                                    0.1692,
                                                                                                    0, 0);
                                                                                                newPln.AddVertexAt(2,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points1[0]),
                                                                                                    -SupportClass
                                                                                                        .GetAbsBulgeForArc(
                                                                                                            points1[0],
                                                                                                            points1[1],
                                                                                                            innerCir1.Center), 0,
                                                                                                    0);
                                                                                                newPln.AddVertexAt(3,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points[0]), 0, 0,
                                                                                                    0);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }

                                                                                // Any missed intersection above leaves fewer than
                                                                                // four vertices, so this count is the one check that
                                                                                // the first half succeeded.
                                                                                if (newPln == null || newPln.NumberOfVertices != 4)
                                                                                {
                                                                                    ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                                                                                    tr.Abort();
                                                                                    return;
                                                                                }

                                                                                points.Clear();
                                                                                // The second half repeats the construction with the
                                                                                // other helper circle innerCir2, again crossed with
                                                                                // the unbounded ln99.
                                                                                ln99.IntersectWith(innerCir2,
                                                                                    Intersect.ExtendBoth, points, IntPtr.Zero,
                                                                                    IntPtr.Zero);
                                                                                if (points.Count == 2)
                                                                                {
                                                                                    // toInterceptionPln has the same chord-and-arc form
                                                                                    // and bulge as fromCenterPln, built on innerCir2's
                                                                                    // crossings.
                                                                                    toInterceptionPln.AddVertexAt(0,
                                                                                        SupportClass.Point3DTo2D(points[0]), 0, 0,
                                                                                        0);
                                                                                    toInterceptionPln.AddVertexAt(1,
                                                                                        SupportClass.Point3DTo2D(points[1]),
                                                                                        0.944, 0, 0);
                                                                                    toInterceptionPln.AddVertexAt(2,
                                                                                        SupportClass.Point3DTo2D(points[0]), 0, 0,
                                                                                        0);
                                                                                    points.Clear();
                                                                                    // As before, only centerLine is extended, and at
                                                                                    // least two crossings are required.
                                                                                    toInterceptionPln.IntersectWith(centerLine,
                                                                                        Intersect.ExtendArgument,
                                                                                        points, IntPtr.Zero, IntPtr.Zero);
                                                                                    if (points.Count > 1)
                                                                                    {
                                                                                        // forCornerPln mirrors angleBisectorPln but starts
                                                                                        // at the chord's first point instead of its second.
                                                                                        forCornerPln.AddVertexAt(0,
                                                                                            toInterceptionPln.GetPoint2dAt(0), 0,
                                                                                            0, 0);
                                                                                        forCornerPln.AddVertexAt(1,
                                                                                            SupportClass.Point3DTo2D(points[0]), 0,
                                                                                            0, 0);
                                                                                        // Its closing arc uses bulge 0.358, the opposite
                                                                                        // sign of the first half's helper.
                                                                                        forCornerPln.AddVertexAt(2,
                                                                                            SupportClass.Point3DTo2D(points[1]),
                                                                                            0.358, 0, 0);
                                                                                        forCornerPln.AddVertexAt(3,
                                                                                            toInterceptionPln.GetPoint2dAt(0), 0,
                                                                                            0, 0);

                                                                                        points1.Clear();
                                                                                        // Two crossings with the bolt circle are needed
                                                                                        // again, or the seven-vertex check below fails.
                                                                                        forCornerPln.IntersectWith(innerCir1,
                                                                                            Intersect.OnBothOperands, points1,
                                                                                            IntPtr.Zero, IntPtr.Zero);
                                                                                        if (points1.Count == 2)
                                                                                        {
                                                                                            // Vertices 4 to 6 continue after vertex 3 and again
                                                                                            // pick the crossing farther from pnt first, with
                                                                                            // ties going to points1[0].
                                                                                            if (pnt.DistanceTo(points1[0]) <
                                                                                                pnt.DistanceTo(points1[1]))
                                                                                            {
                                                                                                // The chord start of the second helper carries bulge
                                                                                                // -0.1692, the opposite sign of vertex 1.
                                                                                                newPln.AddVertexAt(4,
                                                                                                    toInterceptionPln
                                                                                                        .GetPoint2dAt(0),
                                                                                                    -0.1692
                                                                                                    , 0, 0);
                                                                                                // The farther bolt-circle crossing carries the
                                                                                                // positive arc bulge from GetAbsBulgeForArc, and the
                                                                                                // nearer crossing ends the polyline.
                                                                                                newPln.AddVertexAt(5,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points1[1]),
                                                                                                    SupportClass.GetAbsBulgeForArc(
                                                                                                        points1[0], points1[1],
                                                                                                        innerCir1.Center), 0, 0);
                                                                                                newPln.AddVertexAt(6,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points1[0]), 0, 0,
                                                                                                    0);
                                                                                            }
                                                                                            else
                                                                                            {
                                                                                                // Same three vertices as above with the crossings'
                                                                                                // roles exchanged when points1[1] is the nearer one.
                                                                                                newPln.AddVertexAt(4,
                                                                                                    toInterceptionPln
                                                                                                        .GetPoint2dAt(0),
                                                                                                    -0.1692
                                                                                                    , 0, 0);
                                                                                                newPln.AddVertexAt(5,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points1[0]),
                                                                                                    SupportClass.GetAbsBulgeForArc(
                                                                                                        points1[0], points1[1],
                                                                                                        innerCir1.Center), 0, 0);
                                                                                                newPln.AddVertexAt(6,
                                                                                                    SupportClass.Point3DTo2D(
                                                                                                        points1[1]), 0, 0,
                                                                                                    0);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                                // Seven vertices mean both halves were built.
                                                                                // Otherwise the command prints CantCreate, aborts
                                                                                // and adds nothing.
                                                                                if (newPln == null || newPln.NumberOfVertices != 7)
                                                                                {
                                                                                    ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                                                                                    tr.Abort();
                                                                                    return;
                                                                                }

                                                                                // Styling, appending and registering follow the same
                                                                                // order as in the other commands.
                                                                                newPln.Color = weldAssemblyClass.Style.Color;
                                                                                SupportClass.SetLayer(newPln,
                                                                                    weldAssemblyClass.Style.LayerName);
                                                                                var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId,
                                                                                        OpenMode.ForRead, false, true);
                                                                                using (new UpgradeOpen(btr))
                                                                                {
                                                                                    btr.AppendEntity(newPln);
                                                                                }
                                                                                tr.AddNewlyCreatedDBObject(newPln, true);
                                                                                // Stored geometry: innerCir2's center and radius as
                                                                                // circle 1, and the bolt center and contact point as
                                                                                // the plate's start and end.
                                                                                weldAssemblyClass.Circle1Radius = innerCir2.Radius;
                                                                                weldAssemblyClass.Circle1Center = innerCir2.Center;
                                                                                weldAssemblyClass.Plate1Start = centerLine.StartPoint;
                                                                                weldAssemblyClass.Plate1End = centerLine.EndPoint;

                                                                                // The settings, including these coordinates, are
                                                                                // written onto the outline after it is in the
                                                                                // database.
                                                                                XDataClass.XDataWrite(newPln, weldAssemblyClass);

                                                                                tr.Commit();
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Наложка пластина-пластина в нахлест добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly3_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly3_Create()
        {
            // Lap plate-to-plate: two polylines whose outlines cross in exactly two points. The
            // result joins the polylines returned by GetPlinesForWeldAssembly3 into one outline.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // OppositeSide is fixed to false, and no side flag is derived from the user's pick
                // in this command.
                var weldAssemblyClass = new WeldAssemblyClass
                {
                    WeldType = WeldAssemblyTypeEnum.LapPlatePlate,
                    OppositeSide = false
                };
                PromptEntityOptions keywordOptions1;
                PromptEntityResult pk1;
                Entity en1;
                // Here Enter is allowed at the prompt, but every status other than OK, None
                // included, ends the command without writing anything.
                while (true)
                {
                    keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                    {
                        AllowNone = true
                    };
                    pk1 = ed.GetEntity(keywordOptions1);
                    // This branch returns without calling Abort, and the using block ends the
                    // uncommitted transaction.
                    if ((pk1.Status != PromptStatus.OK) || (pk1.Status == PromptStatus.None))
                    {
                        return;
                    }
                    // Only polylines are accepted as plates. The picked object is opened read-only
                    // and only cloned below, so the drawn plate is not modified.
                    en1 = (Entity) tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true);
                    if (en1 is Polyline)
                        break;
                    ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                PromptEntityOptions keywordOptions2;
                PromptEntityResult pk2;
                Entity en2;
                while (true)
                {
                    keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                    {
                        AllowNone = true
                    };
                    pk2 = ed.GetEntity(keywordOptions2);
                    if ((pk2.Status != PromptStatus.OK) || (pk2.Status == PromptStatus.None))
                    {
                        return;
                    }
                    en2 = (Entity) tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true);
                    if (en2 is Polyline)
                        break;
                    ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                // Clones are in-memory copies outside the database. The extra vertex added below
                // never reaches the drawn plates, and the using blocks dispose both copies.
                using (var pl1 = (Polyline) en1.Clone())
                using (var pl2 = (Polyline) en2.Clone())
                {
                    // A four-vertex outline gets its first vertex repeated at index 4. The closing
                    // edge is then a real segment even when the Closed flag is off, and
                    // intersections on it are found.
                    if (pl1.NumberOfVertices == 4)
                    {
                        pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                    }
                    if (pl2.NumberOfVertices == 4)
                    {
                        pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                    }
                    using (var ss = new Point3dCollection())
                    {
                        // Finds where the two outlines cross, counting only points lying on both.
                        pl1.IntersectWith(pl2, Intersect.OnBothOperands, ss, IntPtr.Zero, IntPtr.Zero);
                        // Exactly two crossing points are required. Any other count prints
                        // CantCreate.
                        if (ss.Count != 2)
                        {
                            ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                            return;
                        }
                        // The picked point only orders the two crossings. A cancelled pick ends
                        // the command with nothing drawn.
                        var keywordOptions3 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                        {
                            AllowNone = false
                        };
                        var result3 = ed.GetPoint(keywordOptions3);
                        if (result3.Status != PromptStatus.OK)
                        {
                            return;
                        }
                        var pt = result3.Value;
                        Point3d p1;
                        Point3d p2;
                        // p1 becomes the crossing nearer the picked point and p2 the other one,
                        // with ss[0] first on equal distances. Example: crossings (0,0) and (10,0)
                        // with a pick at (8,3) give p1 = (10,0).
                        if (pt.DistanceTo(ss[0]) <= pt.DistanceTo(ss[1]))
                        {
                            p1 = ss[0];
                            p2 = ss[1];
                        }
                        else
                        {
                            p1 = ss[1];
                            p2 = ss[0];
                        }
                        // ln keeps the crossings in intersection order, while pts carries the
                        // side-dependent order, and the helper receives both.
                        var ln = new LineSegment3d(ss[0], ss[1]);
                        var pts = new List<Point3d>
                          {
                            p1,
                            p2
                          };
                        // The helper gets both clones, the segment between the crossings and the
                        // ordered pair.
                        var plns = SupportClass.GetPlinesForWeldAssembly3(pl1, pl2, ln, pts);
                        // All returned polylines are concatenated in list order into one new
                        // polyline.
                        var newpln = new Polyline();
                        foreach (var pln in plns)
                        {
                            for (var i = 0; i < pln.NumberOfVertices; i++)
                            {
                                // Each vertex is appended at the current end with its own bulge,
                                // so arcs keep their shape. Each part is disposed once it has been
                                // copied.
                                newpln.AddVertexAt(newpln.NumberOfVertices, pln.GetPoint2dAt(i), pln.GetBulgeAt(i), 0, 0);
                            }
                            pln.Dispose();
                        }

                        // The merged outline is styled, appended to the current space and tagged
                        // with the settings inside the intersection scope.
                        newpln.Color = weldAssemblyClass.Style.Color;
                        SupportClass.SetLayer(newpln, weldAssemblyClass.Style.LayerName);
                        var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (new UpgradeOpen(btr))
                        {
                            btr.AppendEntity(newpln);
                        }
                        tr.AddNewlyCreatedDBObject(newpln, true);
                        XDataClass.XDataWrite(newpln, weldAssemblyClass);
                    }
                }
                // Commit is reached only when the outline was appended, because every failing
                // branch above returns first.
                tr.Commit();
            }
        }

        /// <summary>
        ///     Наложка стыковое соединение со скосом кромки с одной стороны добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly41_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly41_Create()
        {
            // Butt joint with a bevel on one side. The two plates must share a segment found by
            // GetCommonSegmentP, and GetPlineForWeldAssembly4 builds the outline for the
            // WeldPPType set here.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
              // WeldPPType is the only setting that differs between this command and the three
              // butt-joint commands that follow.
              var weldAssemblyClass = new WeldAssemblyClass
              {
                WeldType = WeldAssemblyTypeEnum.ButtPlatePlate,
                WeldPPType = WeldAssemblyFormEnum.OneSideBevel
              };
              PromptEntityOptions keywordOptions1;
              PromptEntityResult pk1;
              Entity en1;
              // Both pick loops accept only polylines. Other entities print NotPlate and repeat,
              // and a cancel aborts the transaction.
              while (true)
              {
                keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                {
                  AllowNone = false
                };
                pk1 = ed.GetEntity(keywordOptions1);
                if (pk1.Status != PromptStatus.OK)
                {
                  tr.Abort();
                  return;
                }
                en1 = (Entity) tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true);
                if (en1 is Polyline)
                  break;
                ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
              }
              PromptEntityOptions keywordOptions2;
              PromptEntityResult pk2;
              Entity en2;
              while (true)
              {
                keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                {
                  AllowNone = false
                };
                pk2 = ed.GetEntity(keywordOptions2);
                if (pk2.Status != PromptStatus.OK)
                {
                  tr.Abort();
                  return;
                }
                en2 = (Entity) tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true);
                if (en2 is Polyline)
                  break;
                ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
              }
              // The picked plates are cloned so that the closing vertex added below stays out of
              // the drawing.
              using (var pl1 = (Polyline) en1.Clone())
              using (var pl2 = (Polyline) en2.Clone())
              {
                // Repeating the first vertex of a four-vertex outline at index 4 makes its last
                // edge a segment that the common-edge search can see.
                if (pl1.NumberOfVertices == 4)
                {
                  pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                }
                if (pl2.NumberOfVertices == 4)
                {
                  pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                }
                // l is the edge the two clones share, or null when they have none, in which case
                // nothing is drawn.
                var l = SupportClass.GetCommonSegmentP(pl1, pl2);
                if (l == null)
                {
                  ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                  tr.Abort();
                  return;
                }
                // The picked point orients the shared edge and is also passed to the outline
                // helper.
                var keywordOptions4 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                {
                  AllowNone = false
                };
                var result4 = ed.GetPoint(keywordOptions4);
                if (result4.Status != PromptStatus.OK)
                {
                  // The temporary edge is released before aborting on a cancelled pick.
                  l?.Dispose();
                  tr.Abort();
                  return;
                }
                var pt = result4.Value;
                // Distances from the pick to both ends of the shared edge decide its direction.
                var da = pt.DistanceTo(l.StartPoint);
                var dEnd = pt.DistanceTo(l.EndPoint);
                // After this step l.EndPoint is the end nearer the pick, and on a tie the original
                // direction stays. Example: l from (0,0) to (10,0) with a pick at (2,1) gives 2.24
                // to the start and 8.06 to the end, so l is rebuilt from (10,0) to (0,0).
                if (dEnd > da)
                {
                  var pt1 = l.EndPoint;
                  var pt2 = l.StartPoint;
                  l.Dispose();
                  l = new Line(pt1, pt2);
                }
                // The helper gets the weld form, the raw pick and l by reference, so it may
                // replace l. Whatever l holds afterwards is disposed below.
                var newpln = SupportClass.GetPlineForWeldAssembly4(weldAssemblyClass.WeldPPType, pt, ref l);
                newpln.Color = weldAssemblyClass.Style.Color;
                SupportClass.SetLayer(newpln, weldAssemblyClass.Style.LayerName);
                var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                using (new UpgradeOpen(btr))
                {
                  btr.AppendEntity(newpln);
                }
                tr.AddNewlyCreatedDBObject(newpln, true);
                XDataClass.XDataWrite(newpln, weldAssemblyClass);
                // l is a temporary line outside the database and is released once the outline has
                // been written.
                l?.Dispose();
              }
              // Commit follows the clone scope, and any failure above has already returned.
              tr.Commit();
            }
        }

        /// <summary>
        ///     Наложка cтыковое двухстороннее соединение, F в сборке добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly42_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly42_Create()
        {
            // Butt joint bevelled on both sides. It follows the one-side bevel command step for
            // step, and only WeldPPType differs.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // TwoSideBevel is passed to GetPlineForWeldAssembly4 and stored on the outline
                // with the type.
                var weldAssemblyClass = new WeldAssemblyClass();
                weldAssemblyClass.WeldType = WeldAssemblyTypeEnum.ButtPlatePlate;
                weldAssemblyClass.WeldPPType = WeldAssemblyFormEnum.TwoSideBevel;
                PromptEntityOptions keywordOptions1;
                PromptEntityResult pk1;
                Entity en1;
                // Pick loops as in the other butt commands: polylines only, with cancel aborting.
                while (true)
                {
                  keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                  {
                    AllowNone = false
                  };
                  pk1 = ed.GetEntity(keywordOptions1);
                  if (pk1.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en1 = (Entity) tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true);
                  if (en1 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                PromptEntityOptions keywordOptions2;
                PromptEntityResult pk2;
                Entity en2;
                while (true)
                {
                  keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                  {
                    AllowNone = false
                  };
                  pk2 = ed.GetEntity(keywordOptions2);
                  if (pk2.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en2 = (Entity) tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true);
                  if (en2 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                // Clones, with a closing vertex added to four-vertex outlines, keep the drawn
                // plates unchanged.
                using (var pl1 = (Polyline) en1.Clone())
                using (var pl2 = (Polyline) en2.Clone())
                {
                    if (pl1.NumberOfVertices == 4)
                    {
                        pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                    }
                    if (pl2.NumberOfVertices == 4)
                    {
                        pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                    }
                    // A null shared edge means the plates have no common segment, and the command
                    // stops with CantCreate.
                    var l = SupportClass.GetCommonSegmentP(pl1, pl2);
                    if (l == null)
                    {
                        ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                        tr.Abort();
                        return;
                    }
                    var keywordOptions4 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                    {
                        AllowNone = false
                    };
                    // A cancelled side pick aborts and releases the temporary edge.
                    var result4 = ed.GetPoint(keywordOptions4);
                    if (result4.Status != PromptStatus.OK)
                    {
                        tr.Abort();
                        l?.Dispose();
                        return;
                    }
                    var pt = result4.Value;
                    // Reorients l so its EndPoint is the end nearer the pick, as in the one-side
                    // bevel command.
                    var da = pt.DistanceTo(l.StartPoint);
                    var dEnd = pt.DistanceTo(l.EndPoint);
                    if (dEnd > da)
                    {
                        var pt1 = l.EndPoint;
                        var pt2 = l.StartPoint;
                        l.Dispose();
                        l = new Line(pt1, pt2);
                    }
                    // l is passed by reference and may be replaced by the helper before it is
                    // disposed below.
                    var newpln = SupportClass.GetPlineForWeldAssembly4(weldAssemblyClass.WeldPPType, pt, ref l);
                    newpln.Color = weldAssemblyClass.Style.Color;
                    SupportClass.SetLayer(newpln, weldAssemblyClass.Style.LayerName);
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    using (new UpgradeOpen(btr))
                    {
                      btr.AppendEntity(newpln);
                    }
                    tr.AddNewlyCreatedDBObject(newpln, true);
                    XDataClass.XDataWrite(newpln, weldAssemblyClass);
                    // Releases whichever line l refers to after the helper call.
                    l?.Dispose();
                }
                tr.Commit();
            }
        }

        /// <summary>
        ///     Наложка стыковое одностороннее соединение добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly43_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly43_Create()
        {
            // Single-sided butt joint without bevel. It has the same flow as the other butt
            // commands with WeldPPType set to OneSideNoBevel.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // The form value is the only input that separates this outline from the other butt
                // joints.
                var weldAssemblyClass = new WeldAssemblyClass
                {
                    WeldType = WeldAssemblyTypeEnum.ButtPlatePlate,
                    WeldPPType = WeldAssemblyFormEnum.OneSideNoBevel
                };
                PromptEntityOptions keywordOptions1;
                PromptEntityResult pk1;
                Entity en1;
                // Both pick loops accept only polylines, and cancelling aborts.
                while (true)
                {
                  keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                  {
                    AllowNone = false
                  };
                  pk1 = ed.GetEntity(keywordOptions1);
                  if (pk1.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en1 = (Entity) tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true);
                  if (en1 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                PromptEntityOptions keywordOptions2;
                PromptEntityResult pk2;
                Entity en2;
                while (true)
                {
                  keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                  {
                    AllowNone = false
                  };
                  pk2 = ed.GetEntity(keywordOptions2);
                  if (pk2.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en2 = (Entity) tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true);
                  if (en2 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                using (var pl1 = (Polyline) en1.Clone())
                using (var pl2 = (Polyline) en2.Clone())
                {
                    if (pl1.NumberOfVertices == 4)
                    {
                        pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                    }
                    if (pl2.NumberOfVertices == 4)
                    {
                        pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                    }
                    // The common-edge search runs on the closed clones, and null ends the command.
                    var l = SupportClass.GetCommonSegmentP(pl1, pl2);
                    if (l == null)
                    {
                        ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                        tr.Abort();
                        return;
                    }
                    var keywordOptions4 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                    {
                        AllowNone = false
                    };
                    var result4 = ed.GetPoint(keywordOptions4);
                    if (result4.Status != PromptStatus.OK)
                    {
                        tr.Abort();
                        l?.Dispose();
                        return;
                    }
                    var pt = result4.Value;
                    // The end of l nearer the pick becomes its EndPoint before the helper call.
                    var da = pt.DistanceTo(l.StartPoint);
                    var dEnd = pt.DistanceTo(l.EndPoint);
                    if (dEnd > da)
                    {
                        var pt1 = l.EndPoint;
                        var pt2 = l.StartPoint;
                        l.Dispose();
                        l = new Line(pt1, pt2);
                    }
                    // The helper may swap l through the reference, and the result is styled and
                    // appended like the others.
                    var newpln = SupportClass.GetPlineForWeldAssembly4(weldAssemblyClass.WeldPPType, pt, ref l);
                    newpln.Color = weldAssemblyClass.Style.Color;
                    SupportClass.SetLayer(newpln, weldAssemblyClass.Style.LayerName);
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    using (new UpgradeOpen(btr))
                    {
                      btr.AppendEntity(newpln);
                    }
                    tr.AddNewlyCreatedDBObject(newpln, true);
                    XDataClass.XDataWrite(newpln, weldAssemblyClass);
                    l?.Dispose();
                }
                tr.Commit();
            }
        }

        /// <summary>
        ///     Наложка двустороннее стыковое соединение, но швы не сводятся, добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly44_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly44_Create()
        {
            // Two-sided butt joint whose seams do not meet. It has the same flow as the other butt
            // commands with WeldPPType set to TwoSideNoBevel.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // The type and form are set after construction here, with the same effect as the
                // initializers used elsewhere.
                var weldAssemblyClass = new WeldAssemblyClass();
                weldAssemblyClass.WeldType = WeldAssemblyTypeEnum.ButtPlatePlate;
                weldAssemblyClass.WeldPPType = WeldAssemblyFormEnum.TwoSideNoBevel;
                PromptEntityOptions keywordOptions1;
                PromptEntityResult pk1;
                Entity en1;
                while (true)
                {
                  keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                  {
                    AllowNone = false
                  };
                  pk1 = ed.GetEntity(keywordOptions1);
                  if (pk1.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en1 = (Entity) tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true);
                  if (en1 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                PromptEntityOptions keywordOptions2;
                PromptEntityResult pk2;
                Entity en2;
                while (true)
                {
                  keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                  {
                    AllowNone = false
                  };
                  pk2 = ed.GetEntity(keywordOptions2);
                  if (pk2.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en2 = (Entity) tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true);
                  if (en2 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                using (var pl1 = (Polyline) en1.Clone())
                using (var pl2 = (Polyline) en2.Clone())
                {
                    if (pl1.NumberOfVertices == 4)
                    {
                        pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                    }
                    if (pl2.NumberOfVertices == 4)
                    {
                        pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                    }
                    // The shared segment of the closed clones is required, and null stops the
                    // command.
                    var l = SupportClass.GetCommonSegmentP(pl1, pl2);
                    if (l == null)
                    {
                        ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                        tr.Abort();
                        return;
                    }
                    var keywordOptions4 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                    {
                        AllowNone = false
                    };
                    var result4 = ed.GetPoint(keywordOptions4);
                    if (result4.Status != PromptStatus.OK)
                    {
                        tr.Abort();
                        l?.Dispose();
                        return;
                    }
                    var pt = result4.Value;
                    // The end of l nearer the pick becomes its EndPoint, keeping the original
                    // direction on a tie.
                    var da = pt.DistanceTo(l.StartPoint);
                    var dEnd = pt.DistanceTo(l.EndPoint);
                    if (dEnd > da)
                    {
                        var pt1 = l.EndPoint;
                        var pt2 = l.StartPoint;
                        l.Dispose();
                        l = new Line(pt1, pt2);
                    }
                    // The outline comes from the same helper with this command's form value, and l
                    // may be replaced through the reference.
                    var newpln = SupportClass.GetPlineForWeldAssembly4(weldAssemblyClass.WeldPPType, pt, ref l);
                    newpln.Color = weldAssemblyClass.Style.Color;
                    SupportClass.SetLayer(newpln, weldAssemblyClass.Style.LayerName);
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    using (new UpgradeOpen(btr))
                    {
                      btr.AppendEntity(newpln);
                    }
                    tr.AddNewlyCreatedDBObject(newpln, true);
                    XDataClass.XDataWrite(newpln, weldAssemblyClass);
                    // Commit runs inside the clone scope here. l is disposed afterwards, once the
                    // outline has been written.
                    tr.Commit();
                    l?.Dispose();
                }
            }
        }

        /// <summary>
        ///     Наложка тавровое соединение добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly5_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly5_Create()
        {
            // T-joint: the plates are picked through the WeldSupport helpers and their shared
            // segment comes from GetCommonSegmentT. The side is taken from a pick relative to a
            // helper line at that segment's midpoint.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // LeftSide and RightSide start true, but both are reset once the side is picked,
                // so only one stays true.
                var weldAssemblyClass = new WeldAssemblyClass
                {
                    WeldType = WeldAssemblyTypeEnum.TavrPlatePlate,
                    WeldPPType = WeldAssemblyFormEnum.OneSideBevel,
                    Bevel = false,
                    LeftSide = true,
                    RightSide = true
                };
                // Both entities start as null and are filled through the ref parameters of the
                // pick helpers.
                Entity en1 = null, en2 = null;
                // The second pick runs only if the first returned OK, and it receives the first
                // plate along with the transaction and editor. Any other status aborts.
                if ((SPDS.NET.Helpers.WeldSupport.PickFirstPlate(tr, ed, ref en1) != PromptStatus.OK)
                    || (SPDS.NET.Helpers.WeldSupport.PickSecondPlate(tr, ed, en1, ref en2) != PromptStatus.OK))
                {
                    tr.Abort();
                    return;
                }
                using (var pl1 = (Polyline) en1.Clone())
                using (var pl2 = (Polyline) en2.Clone())
                {
                    // Closing vertex for four-vertex clones, so all four edges take part in the
                    // T-segment search.
                    if (pl1.NumberOfVertices == 4)
                    {
                        pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                    }
                    if (pl2.NumberOfVertices == 4)
                    {
                        pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                    }
                    // Null means no segment fits a T-joint, and the command stops with CantCreate.
                    var l = SupportClass.GetCommonSegmentT(pl1, pl2);
                    if (l == null)
                    {
                        ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                        tr.Abort();
                        return;
                    }
                    // The midpoint is taken before l is wrapped in using, and that block then
                    // disposes l on every exit below, a cancelled pick included.
                    var mp = SupportClass.GetMidPoint3D(l);
                    // From here on l is owned by this using block.
                    using (l)
                    {
                        // l1 starts at the midpoint and ends at the point Point3dIncrease returns
                        // for an increment of 10.
                        using (var l1 = new Line(mp, SupportClass.Point3dIncrease(mp, 10)))
                        {
                            // l1 is rotated about the midpoint by the segment's angle minus a
                            // quarter turn, and the side pick is classified against l1, not
                            // against l.
                            l1.TransformBy(Matrix3d.Rotation(l.Angle - Math.PI / 2, Vector3d.ZAxis, mp));
                            var keywordOptions4 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                            {
                                AllowNone = false
                            };
                            // A cancelled pick aborts, and the using blocks dispose l1, l and the
                            // clones.
                            var result4 = ed.GetPoint(keywordOptions4);
                            if (result4.Status != PromptStatus.OK)
                            {
                                tr.Abort();
                                return;
                            }
                            var pt = result4.Value;
                            // Exactly one side flag ends up true, and any result other than Left
                            // counts as Right.
                            var sd = SupportClass.GetSide(pt, l1);
                            weldAssemblyClass.LeftSide = false;
                            weldAssemblyClass.RightSide = false;
                            if (sd == OrientationSideEnum.Left)
                                weldAssemblyClass.LeftSide = true;
                            else
                                weldAssemblyClass.RightSide = true;
                            // The outline helper gets both clones, the shared segment and the raw
                            // pick. The side flags are only stored with the settings.
                            var newpln = SupportClass.GetPlineForWeldAssembly5(pl1, pl2, l, pt);
                            newpln.Color = weldAssemblyClass.Style.Color;
                            SupportClass.SetLayer(newpln, weldAssemblyClass.Style.LayerName);
                            var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                            using (new UpgradeOpen(btr))
                            {
                              btr.AppendEntity(newpln);
                            }
                            tr.AddNewlyCreatedDBObject(newpln, true);
                            XDataClass.XDataWrite(newpln, weldAssemblyClass);
                        }
                    }
                }
                // Commit follows the clone scope, and every failure path returns before reaching
                // it.
                tr.Commit();
            }
        }


        /// <summary>
        ///     Наложка угловое соединение добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly6_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly6_Create()
        {
            // Corner joint: two plates that meet in a single point. The marker is built here as
            // two equal straight legs along the plate edges nearest the pick, joined by an arc.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                // The settings carry only the type and form, and no side flag is derived here.
                var weldAssemblyClass = new WeldAssemblyClass
                {
                    WeldType = WeldAssemblyTypeEnum.AngularPlatePlateNoBevel,
                    WeldPPType = WeldAssemblyFormEnum.OneSideBevel
                };
                PromptEntityOptions keywordOptions1;
                PromptEntityResult pk1;
                Entity en1;
                while (true)
                {
                  keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                  {
                    AllowNone = false
                  };
                  pk1 = ed.GetEntity(keywordOptions1);
                  if (pk1.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en1 = (Entity) tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true);
                  if (en1 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                PromptEntityOptions keywordOptions2;
                PromptEntityResult pk2;
                Entity en2;
                while (true)
                {
                  keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                  {
                    AllowNone = false
                  };
                  pk2 = ed.GetEntity(keywordOptions2);
                  if (pk2.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en2 = (Entity) tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true);
                  if (en2 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                using (var pl1 = (Polyline) en1.Clone())
                using (var pl2 = (Polyline) en2.Clone())
                {
                    if (pl1.NumberOfVertices == 4)
                    {
                        pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                    }
                    if (pl2.NumberOfVertices == 4)
                    {
                        pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                    }
                    using (var ss = new Point3dCollection())
                    {
                        // Finds the points where the closed clones cross, counting only points on
                        // both.
                        pl1.IntersectWith(pl2, Intersect.OnBothOperands, ss, IntPtr.Zero, IntPtr.Zero);
                        // Exactly one crossing, the corner where the plates touch, is accepted.
                        // Any other count prints CantCreate and aborts.
                        if (ss.Count != 1)
                        {
                            ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                            tr.Abort();
                            return;
                        }
                        // The picked point selects which edge of each plate the legs follow.
                        var keywordOptions4 = new PromptPointOptions(MainClass.lang.WeldAssembly.PickSide)
                        {
                            AllowNone = false
                        };
                        var result4 = ed.GetPoint(keywordOptions4);
                        if (result4.Status != PromptStatus.OK)
                        {
                            tr.Abort();
                            return;
                        }
                        var pt = result4.Value;
                        // Placeholder lines keep every edge variable non-null. Each is replaced
                        // when the corner vertex is found, and if no vertex lies within Approx of
                        // the crossing they stay as the empty lines created here.
                        var ln1 = new Line();
                        var ln2 = new Line();
                        var ln3 = new Line();
                        var ln4 = new Line();
                        // alfa2 holds the direction of plate 1's outgoing edge for the parallel
                        // test on plate 2.
                        double alfa2 = 0;
                        // Scans the first four vertices of plate 1 for the corner. ln1 runs from
                        // the previous vertex (vertex 3 for vertex 0) to the corner and ln2 from
                        // the corner to the next vertex. For i = 3 the next vertex is index 4,
                        // which on a four-vertex plate is the repeated first vertex added above.
                        for (var i=0; i<4;i++)
                        {
                            var pt1 = pl1.GetPoint3dAt(i);
                            if (pt1.DistanceTo(ss[0]) < ConstantClass.Approx)
                            {
                              if (i == 0)
                              {
                                // Each replacement disposes the placeholder first, so only the
                                // newest line is kept.
                                ln1?.Dispose();
                                ln1 = new Line(pl1.GetPoint3dAt(3), pl1.GetPoint3dAt(i));
                                ln2?.Dispose();
                                ln2 = new Line(pl1.GetPoint3dAt(i), pl1.GetPoint3dAt(i + 1));
                              }
                              else
                              {
                                ln1?.Dispose();
                                ln1 = new Line(pl1.GetPoint3dAt(i - 1), pl1.GetPoint3dAt(i));
                                ln2?.Dispose();
                                ln2 = new Line(pl1.GetPoint3dAt(i), pl1.GetPoint3dAt(i + 1));
                              }
                              alfa2 = ln2.Angle;
                              break;
                            }
                        }
                        // Plate 2 gets its incoming edge in ln3 and its outgoing edge in ln4,
                        // using the same vertex search.
                        for (var i = 0; i < 4; i++)
                        {
                            var pt2 = pl2.GetPoint3dAt(i);
                            if (pt2.DistanceTo(ss[0]) < ConstantClass.Approx)
                            {
                              if (i == 0)
                              {
                                ln3?.Dispose();
                                ln3 = new Line(pl2.GetPoint3dAt(3), pl2.GetPoint3dAt(i));
                                ln4?.Dispose();
                                ln4 = new Line(pl2.GetPoint3dAt(i), pl2.GetPoint3dAt(i + 1));

                                // When ln3's direction differs from alfa2 and from alfa2 plus pi,
                                // the first assignment stands and the loop ends.
                                if (ln3.Angle != alfa2 && ln3.Angle != alfa2 + Math.PI)
                                  break;

                                // Otherwise ln3 runs parallel to plate 1's outgoing edge, and the
                                // roles are exchanged: ln4 becomes the incoming edge and ln3 the
                                // outgoing one.
                                ln4?.Dispose();
                                ln4 = new Line(pl2.GetPoint3dAt(3), pl2.GetPoint3dAt(i));
                                ln3?.Dispose();
                                ln3 = new Line(pl2.GetPoint3dAt(i), pl2.GetPoint3dAt(i + 1));
                              }
                              else
                              {
                                ln3?.Dispose();
                                ln3 = new Line(pl2.GetPoint3dAt(i - 1), pl2.GetPoint3dAt(i));
                                ln4?.Dispose();
                                ln4 = new Line(pl2.GetPoint3dAt(i), pl2.GetPoint3dAt(i + 1));

                                if (ln3.Angle != alfa2 && ln3.Angle != alfa2 + Math.PI)
                                  break;

                                // Same exchange for a corner at vertex 1 to 3, with the previous
                                // vertex taken directly as i - 1.
                                ln4?.Dispose();
                                ln4 = new Line(pl2.GetPoint3dAt(i - 1), pl2.GetPoint3dAt(i));
                                ln3?.Dispose();
                                ln3 = new Line(pl2.GetPoint3dAt(i), pl2.GetPoint3dAt(i + 1));
                              }
                              break;
                            }
                        }

                        // Closest points without extension measure the distance from the pick to
                        // each edge segment, not to its infinite line.
                        var p1Q1 = ln1.GetClosestPointTo(pt, false);
                        var p1Q2 = ln2.GetClosestPointTo(pt, false);
                        var p2Q1 = ln3.GetClosestPointTo(pt, false);
                        var p2Q2 = ln4.GetClosestPointTo(pt, false);
                        var distP1Q1 = p1Q1.DistanceTo(pt);
                        var distP1Q2 = p1Q2.DistanceTo(pt);
                        var distP2Q1 = p2Q1.DistanceTo(pt);
                        var distP2Q2 = p2Q2.DistanceTo(pt);
                        // The nearer edge of each plate is kept, with ties going to ln2 and ln4
                        // because the comparison is strict.
                        var nearLine1 = distP1Q1 < distP1Q2 ? ln1 : ln2;
                        var nearLine2 = distP2Q1 < distP2Q2 ? ln3 : ln4;
                        // Each chosen edge is turned, if needed, so that it starts at the corner,
                        // and GetPointAtDist below then measures from the corner.
                        if (ss[0].DistanceTo(nearLine1.EndPoint) <= ConstantClass.Approx)
                        {
                            nearLine1 = new Line(nearLine1.EndPoint, nearLine1.StartPoint);
                        }

                        if (ss[0].DistanceTo(nearLine2.EndPoint) <= ConstantClass.Approx)
                        {
                            nearLine2 = new Line(nearLine2.EndPoint, nearLine2.StartPoint);
                        }

                        // The leg length is the shortest of the four edges, so neither leg runs
                        // past the end of its edge. Example: edges 20 and 8 on plate 1 and 15 and
                        // 12 on plate 2 give 8.
                        var pl1Length = Math.Min(ln1.Length, ln2.Length);
                        var pl2Length = Math.Min(ln3.Length, ln4.Length);
                        var plLength = Math.Min(pl1Length, pl2Length);

                        // Vertices 0 and 3 are the same point plLength along the first edge, and
                        // vertex 1 is the corner.
                        var newPln = new Polyline();
                        newPln.AddVertexAt(0, SupportClass.Point3DTo2D(nearLine1.GetPointAtDist(plLength)), 0, 0, 0);
                        newPln.AddVertexAt(1, SupportClass.Point3DTo2D(nearLine1.StartPoint), 0, 0, 0);
                        // Vertex 2 lies plLength along the second edge and carries
                        // ConstantClass.Bulge, which turns the closing segment back to vertex 3
                        // into an arc.
                        newPln.AddVertexAt(2, SupportClass.Point3DTo2D(nearLine2.GetPointAtDist(plLength)), ConstantClass.Bulge, 0, 0);
                        newPln.AddVertexAt(3, SupportClass.Point3DTo2D(nearLine1.GetPointAtDist(plLength)), 0, 0, 0);

                        // indB is the distance along the outline where the arc starts. The arc
                        // runs from there to the end of the polyline.
                        var indB = newPln.GetDistAtPoint(newPln.GetPoint3dAt(2));
                        //и серединная hp от хорды отрезка
                        var indP = newPln.GetPointAtDist(indB + (newPln.Length - indB) / 2);
                        //и расстояния должны быть равны
                        var hp = indP.DistanceTo(newPln.GetPoint3dAt(1));
                        // Example: corner (0,0), legs ending at (5,0) and (0,5) and plLength 5. If
                        // the arc's midpoint lies 5 from the corner within 0.01 the bulge stays;
                        // otherwise the same arc is drawn with the opposite sign, bowing to the
                        // other side of its chord.
                        if (Math.Abs(hp - plLength) > 0.01)
                        {
                            // Negating the bulge keeps the arc's end points and mirrors it across
                            // the chord between them.
                            newPln.SetBulgeAt(2, -1*ConstantClass.Bulge);
                        }

                        newPln.Color = weldAssemblyClass.Style.Color;
                        SupportClass.SetLayer(newPln, weldAssemblyClass.Style.LayerName);
                        var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                        using (new UpgradeOpen(btr))
                        {
                          btr.AppendEntity(newPln);
                        }
                        tr.AddNewlyCreatedDBObject(newPln, true);
                        XDataClass.XDataWrite(newPln, weldAssemblyClass);

                        // Commit happens before the temporary edges are released, and the outline
                        // stays in the drawing.
                        tr.Commit();

                        // nearLine1 and nearLine2 may be one of ln1 to ln4, already disposed, or a
                        // reversed copy, hence the IsDisposed checks.
                        ln1?.Dispose();
                        ln2?.Dispose();
                        ln3?.Dispose();
                        ln4?.Dispose();
                        if (!nearLine1.IsDisposed)
                          nearLine1.Dispose();
                        if (!nearLine2.IsDisposed)
                          nearLine2.Dispose();
                    }
                }
            }
        }

        /// <summary>
        ///     Наложка угловое c двух сторон!!! соединение добавляет в чертеж полилинию, чтобы отметить сложный узел
        /// </summary>
        [CommandMethod("TELRAREX", "SPDSNET_WeldAssembly7_Create", null, CommandFlags.Modal, null, "SPDSExtension.chm",
            "Html\\WeldAssembly")]
        public static void SPDSNET_WeldAssembly7_Create()
        {
            // Corner joint welded on both sides. The shared segment comes from GetCommonSegmentA
            // and the whole outline from GetPlineForWeldAssembly7, and no side point is asked for.
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            using (var tr = doc.Database.TransactionManager.StartOpenCloseTransaction())
            {
                var weldAssemblyClass = new WeldAssemblyClass
                {
                    WeldType = WeldAssemblyTypeEnum.AngularPlatePlateNoBevel,
                    WeldPPType = WeldAssemblyFormEnum.OneSideBevel
                };
                Entity en1;
                PromptEntityOptions keywordOptions1;
                PromptEntityResult pk1;
                while (true)
                {
                  keywordOptions1 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickFirstPlate)
                  {
                    AllowNone = false
                  };
                  pk1 = ed.GetEntity(keywordOptions1);
                  if (pk1.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en1 = (Entity) tr.GetObject(pk1.ObjectId, OpenMode.ForRead, false, true);
                  if (en1 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                Entity en2;
                PromptEntityOptions keywordOptions2;
                PromptEntityResult pk2;
                while (true)
                {
                  keywordOptions2 = new PromptEntityOptions(MainClass.lang.WeldAssembly.PickSecondPlate)
                  {
                    AllowNone = false
                  };
                  pk2 = ed.GetEntity(keywordOptions2);
                  if (pk2.Status != PromptStatus.OK)
                  {
                    tr.Abort();
                    return;
                  }
                  en2 = (Entity) tr.GetObject(pk2.ObjectId, OpenMode.ForRead, false, true);
                  if (en2 is Polyline)
                    break;
                  ed.WriteMessage(MainClass.lang.WeldAssembly.NotPlate);
                }
                // Clones receive the closing vertex so the drawn plates are not modified.
                using (var pl1 = (Polyline)en1.Clone())
                using (var pl2 = (Polyline)en2.Clone())
                {
                    if (pl1.NumberOfVertices == 4)
                    {
                        pl1.AddVertexAt(4, pl1.GetPoint2dAt(0), 0, 0, 0);
                    }
                    if (pl2.NumberOfVertices == 4)
                    {
                        pl2.AddVertexAt(4, pl2.GetPoint2dAt(0), 0, 0, 0);
                    }
                    // Null means the plates have no segment in common for this joint kind, and the
                    // command stops.
                    var l = SupportClass.GetCommonSegmentA(pl1, pl2);
                    if (l == null)
                    {
                        ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                        tr.Abort();
                        return;                    
                    }
                    // l is passed by reference, so the helper may replace or clear it. A null
                    // outline prints CantCreate and aborts.
                    var newPln = SupportClass.GetPlineForWeldAssembly7(pl1, pl2, ref l);
                    if (newPln == null)
                    {
                      ed.WriteMessage(MainClass.lang.WeldAssembly.CantCreate);
                      tr.Abort();
                      // l is checked again because the helper may have set it to null through the
                      // reference.
                      if (l == null)
                        return;
                      l?.Dispose();
                      return;
                    }
                    newPln.Color = weldAssemblyClass.Style.Color;
                    SupportClass.SetLayer(newPln, weldAssemblyClass.Style.LayerName);
                    var btr = (BlockTableRecord) tr.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    using (new UpgradeOpen(btr))
                    {
                      btr.AppendEntity(newPln);
                    }
                    // The outline is registered with the transaction before its extended data is
                    // written and the transaction committed.
                    tr.AddNewlyCreatedDBObject(newPln, true);
                    XDataClass.XDataWrite(newPln, weldAssemblyClass);
                    tr.Commit();
                    // After commit, the temporary segment is released only if the helper left one.
                    if (l == null)
                      return;
                    l?.Dispose();
                }
            }
        }
    }
}
