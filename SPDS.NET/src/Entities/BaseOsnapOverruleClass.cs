/*
 * Supplies object snap points for entities that carry the plug-in's registered xdata by sending
 * the request to a static snap method for each xdata type. A single instance filters on the
 * registered application name. Types without a case use AutoCAD's default snapping. Content
 * snapping is also switched off for axis and leader types whose entity content should not offer
 * snap points.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using AcBr = Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using System.Windows.Interop;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;


namespace SPDS.NET.Entities
{
    class BaseOsnapOverruleClass : OsnapOverrule
    {
        /// <summary>
        /// The only instance, built with the same application name as the grip overrule, so both
        /// apply to the same set of tagged entities.
        /// </summary>
        public static BaseOsnapOverruleClass Instance = new BaseOsnapOverruleClass(ConstantClass.RegAppName);

        private BaseOsnapOverruleClass(string regAppName)
        {
            // Limits this overrule to entities with xdata under the given application name.
            SetXDataFilter(regAppName);
        }

        /// <summary>
        /// Adds snap points to the snaps collection for the requested modes. Unlike the grip
        /// overrule, each handler here is a static method called on its class, not on an Instance.
        /// </summary>
        public override void GetObjectSnapPoints(Entity entity, ObjectSnapModes mode, IntPtr gsm, Point3d pick,
            Point3d last, Matrix3d view, Point3dCollection snaps, IntegerCollection geomIds, Matrix3d insertion)
        {
            try
            {
                // Entities not in a database, with a null id or zero handle, get standard snap
                // points and skip the xdata lookup.
                if (entity.ObjectId == ObjectId.Null || entity.Id.Handle.Value == 0)
                {
                    base.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                    return;
                }
                var xType = XDataClass.GetXDataType(entity);

                // Only some of the types handled for grips have snap handlers. Others, such as
                // BoundingForm or LevelPlanMark, fall to the default case.
                switch (xType)
                {
                    case XDataTypeEnum.AxisLine:
                        AxisLineOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.AxisArc:
                        AxisArcOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.AxisLineGrid:
                        AxisLineGridOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.AxisArcGrid:
                        AxisArcGridOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.PositionalLeader:
                        PositionalLeaderOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.MultiTextLeader:
                        MultiTextLeaderOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.ConstructionLine:
                        ConstructionMarkLineOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.NodalLeader:
                        NodalLeaderOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.CrestedLeader:
                        CrestedLeaderOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.ChainLeader:
                        ChainLeaderOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.NodalSecantLeader:
                        NodalSecantLeaderOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.LevelMark:
                        LevelMarkOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.View:
                        ViewOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.Format:
                        FormatOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.HoleFilling:
                        HoleFillingOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    case XDataTypeEnum.PositionalMark:
                        PositionalMarkOsnapOverrule.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                    // Unlisted or unrecognised xdata types snap like an ordinary entity of their
                    // AutoCAD class.
                    default:
                        base.GetObjectSnapPoints(entity, mode, gsm, pick, last, view, snaps, geomIds, insertion);
                        break;
                }
            }
            catch(System.Exception)
            {
                // A failing handler is swallowed, so snaps keeps any points already added and
                // osnap quietly offers only those.
                return;
            }
        }

        /// <summary>
        /// Tells AutoCAD whether snapping may reach into the entity's content. This override has no
        /// database check and no try/catch, so an exception from GetXDataType propagates to the
        /// caller.
        /// </summary>
        public override bool IsContentSnappable(Entity entity)
        {
            var xType = XDataClass.GetXDataType(entity);
            switch (xType)
            {
                // These four types report false, so their content offers no snap points. Any other
                // type keeps the base answer.
                case XDataTypeEnum.AxisLine:
                case XDataTypeEnum.AxisArc:
                case XDataTypeEnum.PositionalLeader:
                case XDataTypeEnum.MultiTextLeader:
                    return false;
                default:
                    return base.IsContentSnappable(entity);
            }
        }
    }
}
