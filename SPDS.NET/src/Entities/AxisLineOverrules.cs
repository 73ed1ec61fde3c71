using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SPDS.NET.Entities
{
    /// <summary>
    /// Draw overrule to redefine the way how the AxisLine polyline will get drawn.
    /// It will split general polyline entity and draw particular parts
    /// </summary>
    public class AxisLineDrawOverruleClass : DrawableOverrule
    {
        // Class constructor
        public AxisLineDrawOverruleClass()
        {
            // Only Polylines with my XData are processed,
            // so don't construct filter later on
            SetXDataFilter(ConstantClass.RegAppName);
        }

        /// <summary>
        /// XDataFilter already limits calls to entities carrying the app's RegApp. The axis line
        /// key check narrows that to axis lines only.
        /// </summary>
        public override bool WorldDraw(Drawable _d, WorldDraw _wd)
        {
            // if entity is marked with RegApp associated name defined by me and is polyline entity
            if (_d is Polyline)
            {
                Polyline pl = (Polyline)_d;

                if (XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisLine))
                {
                    AxisLineClass prop = new AxisLineClass();
                    if (XDataClass.XDataRead(pl, out prop))
                    {
                        // Get splitted entities
                        List<Entity> ents;
                        prop.GetEntities(pl, out ents);

                        // Layer, weight and colour are saved so they can be restored after each
                        // part sets its own. Linetype and linetype scale are not restored.
                        LineWeight lw = _wd.SubEntityTraits.LineWeight;
                        ObjectId ly = _wd.SubEntityTraits.Layer;
                        EntityColor col = _wd.SubEntityTraits.TrueColor;
                        // draw all entities including their geometrical properties
                        foreach (Entity ent in ents)
                        {
                            if ((ent is DBText))
                            {
                                DBText txt = (DBText)ent;
                                // Text whose string is the literal "null" is left out. The same
                                // rule is used in Explode, so hidden markers stay hidden there
                                // too.
                                if (txt.TextString != "null")
                                {
                                    _wd.SubEntityTraits.LineType = ent.LinetypeId;
                                    _wd.SubEntityTraits.LineTypeScale = ent.LinetypeScale;
                                    _wd.SubEntityTraits.LineWeight = ent.LineWeight;
                                    _wd.SubEntityTraits.Layer = ent.LayerId;
                                    _wd.SubEntityTraits.TrueColor = ent.EntityColor;
                                    ent.WorldDraw(_wd);
                                }
                            }
                            else
                            {
                                _wd.SubEntityTraits.LineType = ent.LinetypeId;
                                _wd.SubEntityTraits.LineTypeScale = ent.LinetypeScale;
                                _wd.SubEntityTraits.LineWeight = ent.LineWeight;
                                _wd.SubEntityTraits.Layer = ent.LayerId;
                                _wd.SubEntityTraits.TrueColor = ent.EntityColor;
                                ent.WorldDraw(_wd);
                            }
                        }
                        _wd.SubEntityTraits.LineWeight = lw;
                        _wd.SubEntityTraits.Layer = ly;
                        _wd.SubEntityTraits.TrueColor = col;

                        // True stops the plain polyline from being drawn under the split parts.
                        return true;
                    }
                }
            }
            // if entity is not Polyline draw it unmodified
            return base.WorldDraw(_d, _wd);
        }

        /// <summary>
        /// Class instance, so the object will be constructed
        /// just after the assembly is loaded
        /// </summary>
        public static AxisLineDrawOverruleClass Instance = new AxisLineDrawOverruleClass();
    }

    /// <summary>
    /// Transform overrule which will modify process of exploding AxisLine
    /// polyline. It will split the entity and explode all entities separately
    /// </summary>
    public class AxisLineTransformOverruleClass : TransformOverrule
    {
        /// <summary>
        /// Class instance, so the object will be constructed just after
        /// the assembly is loaded
        /// </summary>
        public static AxisLineTransformOverruleClass Instance = new AxisLineTransformOverruleClass();

        /// <summary>
        /// Overridden method. Adds splitted entities to DBObjectCollection
        /// </summary>
        /// <param name="_ent">Polyline to be exploded</param>
        /// <param name="_ents">DBObjectCollection where other entities should be added</param>
        public override void Explode(Entity _ent, DBObjectCollection _ents)
        {
            // if Explode method is called by AutoCAD editor
            Autodesk.AutoCAD.ApplicationServices.Document doc = Application.DocumentManager.MdiActiveDocument;
            // The split only happens for the EXPLODE command. Any other explode call, such as one
            // from code, falls back to the default explode.
            if (doc.CommandInProgress == "EXPLODE")
            {
                // and entity is polyline
                if (_ent is Polyline)
                {
                    Polyline pline = (Polyline)_ent;
                    AxisLineClass axis = new AxisLineClass();
                    // if the polyline is my axis line and can get instance of AxisLineClass
                    if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(pline, out axis))
                    {
                        List<Entity> ents;
                        // Get entities for this axis line and explode them, i.e. simply add them into DBObjectCollection by AutoCAD
                        axis.GetEntities(pline, out ents);

                        foreach (Entity ent in ents)
                        {
                            // Set entity color
                            ent.Color = _ent.Color;
                            // Set entity layer
                            ent.Layer = _ent.Layer;
                            if (ent is DBText)
                            {
                                DBText txt = (DBText)ent;
                                // The "null" text rule matches WorldDraw, so a hidden marker
                                // number does not become a real text object.
                                if (txt.TextString != "null")
                                {
                                    _ents.Add(ent);
                                }
                            }
                            else
                            {
                                _ents.Add(ent);
                            }
                        }
                        return;
                    }
                }
            }
            base.Explode(_ent, _ents);
        }
    }

    /// <summary>
    /// Grip overrule which will modify process of
    /// 1. adding grip points for axis line polyline,
    /// 2. updating polyline after dragging the axis line grip points
    /// </summary>
    public class AxisLineGripOverruleClass : GripOverrule
    {
        /// <summary>
        /// Class instance, so the object will be constructed just
        /// after the assembly is loaded
        /// </summary>
        public static AxisLineGripOverruleClass Instance = new AxisLineGripOverruleClass();

        /// <summary>
        /// Overrides the method for adding grip points for axis line polyline
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="grips"></param>
        /// <param name="curViewUnitSize"></param>
        /// <param name="gripSize"></param>
        /// <param name="curViewDir"></param>
        /// <param name="bitFlags"></param>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            // Cast without a type check: this depends on the overrule being registered only for
            // polylines.
            Polyline pl = (Polyline)entity;
            AxisLineClass axis = new AxisLineClass();
            // if the polyline is my axis line and can get instance of AxisLineClass
            if (pl.NumberOfVertices > 1 && XDataClass.IsEntHasXData(pl, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(pl, out axis))
            {
                // i walks the list from GetEntities in a fixed order: the main line first, then
                // three entities per marker, plus one more when that marker's type is 1. The order
                // of the steps below must match how GetEntities builds that list.
                int i = 0;
                int side = 1;
                // Sign for marker 0's side: +1 puts its grip above the line in local coordinates,
                // -1 (Left) puts it below.
                if (axis.Marker0Side == OrientationSideEnum.Left)
                {
                    side = -1;
                }

                List<Entity> ents;
                axis.GetEntities(pl, out ents);

                // grip #0 - START
                Line l = (Line)ents[i];
                AxisLineMoveGripClass grip1 = new AxisLineMoveGripClass(l.StartPoint, GripTypeEnum.MainStart);
                grips.Add(grip1);
                // grip #1 - END
                AxisLineMoveGripClass grip2 = new AxisLineMoveGripClass(l.EndPoint, GripTypeEnum.MainEnd);
                grips.Add(grip2);

                double x = (l.StartPoint.X + l.EndPoint.X) / 2;
                double y = (l.StartPoint.Y + l.EndPoint.Y) / 2;
                double z = (l.StartPoint.Z + l.EndPoint.Z) / 2;
                // grip #2 - MID
                AxisLineMoveMidGripClass grip3 = new AxisLineMoveMidGripClass(new Point3d(x, y, z), GripTypeEnum.MainMid);
                grips.Add(grip3);

                // Skips the main line and the two entities after it, which gives index 3, the
                // first marker circle.
                i++;
                i++;
                i++;
                Circle cir1 = (Circle)ents[i];
                // grip #3 - marker 1
                DBPoint dbp = new DBPoint(new Point3d(l.StartPoint.X + l.Length + axis.EndOffset + cir1.Radius, l.StartPoint.Y + cir1.Radius, 0));
                dbp.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, l.StartPoint));
                AxisLineMarker1SelectGripClass grip0 = new AxisLineMarker1SelectGripClass(dbp.Position, GripTypeEnum.MarkerSelection);
                grips.Add(grip0);

                i++;
                // Type 1 markers have one more entity, so the index skips it to stay on the next
                // circle.
                if (axis.Type1 == 1)
                {
                    i++;
                }
                i++;

                if (axis.Marker2)
                {
                    // grip #4 - marker 2
                    Circle cir2 = (Circle)ents[i];
                    // Marker 2's centre is taken to be 2*r1 + r2 past the end; the grip is one r2
                    // above it.
                    DBPoint dbp2 = new DBPoint(new Point3d(l.StartPoint.X + l.Length + axis.EndOffset + cir1.Radius + cir1.Radius + cir2.Radius, l.StartPoint.Y + cir2.Radius, 0));
                    dbp2.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, l.StartPoint));
                    AxisLineMarker2SelectGripClass grip4 = new AxisLineMarker2SelectGripClass(dbp2.Position, GripTypeEnum.MarkerSelection);
                    grips.Add(grip4);

                    i++;
                    if (axis.Type2 == 1)
                    {
                        i++;
                    }
                    i++;
                }

                if (axis.Marker3)
                {
                    // grip #5 - marker 3
                    Circle cir3 = (Circle)ents[i];
                    // Marker 3 uses axis.Radius rather than the radius of a marker-2 circle, so
                    // this position works even when marker 2 is off.
                    DBPoint dbp3 = new DBPoint(new Point3d(l.StartPoint.X + l.Length + axis.EndOffset + cir1.Radius + cir1.Radius +
                        axis.Radius + axis.Radius + axis.Radius, l.StartPoint.Y + cir3.Radius, 0));
                    dbp3.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, l.StartPoint));
                    AxisLineMarker3SelectGripClass grip5 = new AxisLineMarker3SelectGripClass(dbp3.Position, GripTypeEnum.MarkerSelection);
                    grips.Add(grip5);

                    i++;
                    if (axis.Type3 == 1)
                    {
                        i++;
                    }
                    i++;
                }

                if (axis.Marker0)
                {
                    // grip #6 - marker 0
                    Line pike1 = (Line)ents[i];
                    i++;
                    i++;
                    i++;
                    Circle cir0 = (Circle)ents[i];
                    // Marker 0 sits beside marker 1: the same distance along the line, and r1 +
                    // Marker0Offset + 2*r0 across, on the side given by side.
                    DBPoint dbp0 = new DBPoint(new Point3d(l.StartPoint.X + l.Length + axis.EndOffset + cir1.Radius, l.StartPoint.Y + (cir1.Radius + axis.Marker0Offset + cir0.Radius + cir0.Radius) * side, 0));
                    dbp0.TransformBy(Matrix3d.Rotation(l.Angle, Vector3d.ZAxis, l.StartPoint));
                    AxisLineMarker0SelectGripClass grip6 = new AxisLineMarker0SelectGripClass(dbp0.Position, GripTypeEnum.MarkerSelection);
                    grips.Add(grip6);

                    i++;
                    if (axis.Type0 == 1)
                    {
                        i++;
                    }
                    i++;
                }
            }
            else
            {
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
            }
        }
        /// <summary>
        /// Overrides the method for updating polyline after dragging the axis line grip points
        /// </summary>
        /// <param name="_ent"></param>
        /// <param name="grips"></param>
        /// <param name="offset"></param>
        /// <param name="bitFlags"></param>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags)
        {
            // grips[0] is read below, so an empty collection has to leave first.
            if (grips.Count == 0)
                return;

            Polyline pline = (Polyline)_ent;
            // The original direction is captured before any vertex moves. OffsetStart needs that
            // direction even after MainStart has changed vertex 0.
            Line oLine = new Line(pline.GetPoint3dAt(0), pline.GetPoint3dAt(1));
            // make my axis line from Polyline
            AxisLineClass axis = new AxisLineClass();
            // if the grip was caught with AxisLineGripClass overrided grip
            AxisLineGripClass gripped = grips[0] as AxisLineGripClass;
            if (gripped != null)
            {
                // if the polyline is my axis line and can get instance of AxisLineClass
                if (XDataClass.IsEntHasXData(pline, XDataClass.XDataKeyAxisLine) && XDataClass.XDataRead(pline, out axis) && pline.NumberOfVertices > 1)
                {
                    // keep original data
                    Point3dCollection pts = new Point3dCollection();
                    // pts copies the vertices but is not read after this loop.
                    for (int j = 0; j < pline.NumberOfVertices; j++)
                    {
                        pts.Add(pline.GetPoint3dAt(j));
                    }
                    // for all grips
                    foreach (AxisLineGripClass grip in grips)
                    {
                        AxisLineGripClass gp = grip;
                        switch (gp.PointType)
                        {
                            case GripTypeEnum.MainStart:
                                #region length
                                // Offset is added to the stored grip position, not to the current
                                // vertex, so the drag is absolute from where the grip began.
                                pline.SetPointAt(0, SupportClass.Point3dTo2d(gp.GripPoint + offset));
                                #endregion
                                break;
                            case GripTypeEnum.MainEnd:
                                #region angle
                                pline.SetPointAt(1, SupportClass.Point3dTo2d(gp.GripPoint + offset));
                                #endregion
                                break;
                            case GripTypeEnum.MainMid:
                                #region move
                                // The mid grip moves both vertices by the same amount, so length
                                // and angle stay the same.
                                pline.SetPointAt(0, SupportClass.Point3dTo2d(pline.GetPoint3dAt(0) + offset));
                                pline.SetPointAt(1, SupportClass.Point3dTo2d(pline.GetPoint3dAt(1) + offset));
                                #endregion
                                break;
                            case GripTypeEnum.OffsetStart:
                                #region insetion & angle
                                Point3d ptst1 = new Point3d(pline.GetPoint3dAt(0).X, pline.GetPoint3dAt(0).Y, pline.GetPoint3dAt(0).Z);
                                Point3d ptst2 = new Point3d(pline.GetPoint3dAt(0).X + axis.BeginOffset, pline.GetPoint3dAt(0).Y, pline.GetPoint3dAt(0).Z);
                                Line loldPos = new Line(ptst1, ptst2);
                                // loldPos runs from vertex 0 backward along the line, in the
                                // opposite direction to the line.
                                loldPos.TransformBy(Matrix3d.Rotation(oLine.Angle - Math.PI, Vector3d.ZAxis, ptst1));
                                Line lProgress = new Line(ptst2, ptst2 + offset);
                                // The direction of the drag relative to that backward line decides
                                // whether BeginOffset grows or shrinks by the drag length.
                                if (lProgress.Angle > loldPos.Angle - (Math.PI / 2) && loldPos.Angle + ((3 * Math.PI) / 2) < lProgress.Angle)
                                {
                                    axis.BeginOffset += lProgress.Length;
                                }
                                else
                                {
                                    axis.BeginOffset -= lProgress.Length;
                                }
                                XDataClass.XDataUpdate(ref pline, axis);
                                #endregion
                                break;
                            case GripTypeEnum.OffsetEnd:
                                #region dist

                                #endregion
                                // EndOffset is set to the drag length alone, so it is never
                                // negative and does not depend on its previous value or on
                                // direction.
                                axis.EndOffset = offset.Length;
                                XDataClass.XDataUpdate(ref pline, axis);
                                break;
                        }
                    }
                }

            }
            else
            {
                base.MoveGripPointsAt(_ent, grips, offset, bitFlags);
            }
        }
    }

    /// <summary>
    /// Grip point where will be show logo type as grip, override of AutoCAD default grip
    /// </summary>
    public class AxisLineGripClass : GripData
    {
        #region ***Construction***
        /// <summary>
        /// Class constructor especcially for grips with passing type and/or location arguments
        /// </summary>
        /// <param name="_point">Location where grip point will appear</param>
        /// <param name="_type">Grip point type</param>
        public AxisLineGripClass(Point3d _point, GripTypeEnum _type = GripTypeEnum.None)
        {
            this.GripPoint = _point;
            this.PointType = _type;
        }
        #endregion

        #region ***Protected Members***
        /// <summary>
        /// Gives the entity's plane when it is planar, or the Wipeout orientation; otherwise it
        /// returns WCS. A null id also gives WCS.
        /// </summary>
        protected CoordinateSystem3d GetECS(ObjectId entityId)
        {
            // Returns the ECS for the specified entity. This makes it so
            // any points are relative to the face the entity is drawn on.
            // In most cases we can simply return the WCS, but to provide
            // a more complete example we'll look for potential ECS entities.
            CoordinateSystem3d ecs = new CoordinateSystem3d(Point3d.Origin,
                                                            Vector3d.XAxis,
                                                            Vector3d.YAxis);
            if (!entityId.IsNull)
            {
                // Let's try to handle Wipeout entities
                using (OpenCloseTransaction ot = new OpenCloseTransaction())
                {
                    Entity ent = (Entity)ot.GetObject(entityId, OpenMode.ForRead);
                    if (ent != null)
                    {
                        // For 2D entities, we can check if they're planar and
                        // then build a coordinate system based off the entity's
                        // plane. This should catch stuff like a Polyline with
                        // a normal pointing in a different direction than the WCS
                        // Z axis, or a Spline that's in plane such as the Spline
                        // you get from the SKETCH command.
                        if (ent.IsPlanar)
                        {
                            Plane plane = ent.GetPlane();
                            // Built again from point and normal, so the axes come from the normal
                            // alone and not from the plane's own frame.
                            Plane bestFit = new Plane(plane.PointOnPlane, plane.Normal);
                            ecs = bestFit.GetCoordinateSystem();
                        }
                        // For specific classes, override our entity.GetPlane() results
                        if (ent is Wipeout)
                        {
                            // Wipeouts return the XY plane, so we create our own
                            // using the wipeout's orientation
                            CoordinateSystem3d temp = (ent as Wipeout).Orientation;
                            // Wipeouts are handled after the planar case and replace its result.
                            Plane plane = new Plane(temp.Origin, temp.Zaxis.GetNormal());
                            ecs = plane.GetCoordinateSystem();
                        }
                    }
                    ot.Commit();
                }
            }
            return ecs;
        }

        #endregion

        #region ***Public Properties***
        /// <summary>
        /// Type of the grip point. It will change icon and way how the entity will be modified
        /// </summary>
        public GripTypeEnum PointType { get; set; }
        #endregion
    }
}
