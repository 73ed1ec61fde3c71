/*
 * Gives node-mark polylines a single custom grip and turns a drag of that grip into a shift of the
 * polyline's first two vertices. GetGripPoints reads the node-mark xdata, regenerates the display
 * entities and puts a MainStart NodeMarkMoveGripClass at the center of the first one.
 * MoveGripPointsAt receives those grips back, rereads the xdata and, for each MainStart grip, adds
 * the drag offset to vertices 0 and 1. Entities that fail these checks fall back to the base
 * overrule.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace SPDS.NET.Entities {
    public class NodeMarkGripOverruleClass : GripOverrule {
        /// <summary>
        /// GripOverruleClass 
        /// </summary>
        public static NodeMarkGripOverruleClass Instance = new NodeMarkGripOverruleClass ();

        /// <summary>
        /// GetGripPoints
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="grips"></param>
        /// <param name="curViewUnitSize"></param>
        /// <param name="gripSize"></param>
        /// <param name="curViewDir"></param>
        /// <param name="bitFlags"></param>
        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize, int gripSize, Vector3d curViewDir, GetGripPointsFlags bitFlags) {
            Polyline _pline = (Polyline)entity;
            NodeMarkClass _nm = new NodeMarkClass ();
            // All three conditions must hold; short-circuiting keeps XDataRead from running on
            // polylines with no vertices or no node-mark key.
            if ( _pline.NumberOfVertices > 0 && XDataClass.IsEntHasXData ( _pline, XDataClass.XDataKeyNodeMark ) && XDataClass.XDataRead ( _pline, out _nm ) ) {
                int _cnt = 0;
                List<Entity> _entList;
                _nm.GetEntities ( _pline, out _entList );
                // The first generated entity is cast to Circle, so GetEntities must put a circle
                // first; its center becomes the grip point.
                Circle _circ = (Circle)_entList [_cnt];
                NodeMarkMoveGripClass _grip = new NodeMarkMoveGripClass(_circ.Center, 0, GripTypeEnum.MainStart);
                // Base grips are not added in this branch, so the polyline's own vertex grips do
                // not appear alongside this one.
                grips.Add(_grip);
            }
            else {
                base.GetGripPoints ( entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags );
            }
        }

        /// <summary>
        /// MoveGripPointsAt
        /// </summary>
        /// <param name="_ent"></param>
        /// <param name="grips"></param>
        /// <param name="offset"></param>
        /// <param name="bitFlags"></param>
        public override void MoveGripPointsAt(Entity _ent, GripDataCollection grips, Vector3d offset, MoveGripPointsFlags bitFlags) {
            // An empty collection has nothing to move, and grips[0] below would fail on it.
            if ( grips.Count == 0 ) {
                return;
            }
            Polyline _pline = (Polyline)_ent;
            NodeMarkClass _nm = new NodeMarkClass ();
            // The first grip decides the path: a grip of this program's type goes to the custom
            // move, anything else goes to the base.
            NodeMarkGripClass _grip = grips [0] as NodeMarkGripClass;
            if ( _grip != null ) {
                if ( _pline.NumberOfVertices > 0 && XDataClass.IsEntHasXData ( _pline, XDataClass.XDataKeyNodeMark ) ) {
                    if ( XDataClass.XDataRead ( _pline, out _nm ) ) {
                        foreach ( NodeMarkGripClass _grip1 in grips ) {
                            switch ( _grip1.PointType ) {
                                case GripTypeEnum.MainStart: {
                                        // Both vertices get the same offset, so the segment moves
                                        // rigidly. For example, offset (5,0,0) takes vertex 0 from
                                        // (10,10) to (15,10) and vertex 1 from (20,30) to (25,30).
                                        // Each MainStart grip in the collection applies the offset
                                        // once.
                                        _pline.SetPointAt ( 0, SupportClass.Point3dTo2d ( _pline.GetPoint3dAt ( 0 ) + offset ) );
                                        _pline.SetPointAt ( 1, SupportClass.Point3dTo2d ( _pline.GetPoint3dAt ( 1 ) + offset ) );
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else {
                // Only reached when the first grip is not a NodeMarkGripClass; a node-mark
                // polyline whose xdata fails to read is left unchanged rather than passed to the
                // base.
                base.MoveGripPointsAt ( _ent, grips, offset, bitFlags );
            }
        }
    }
}
