/*
 * Supplies grips for view polylines. A polyline with at least two vertices and readable ViewClass
 * data gets grips placed on the entities ViewBuilder builds. Any other entity gets the default
 * grips. Instance holds one shared overrule object.
 */
namespace SPDS.NET.Entities
{
    #region Using Directives

    using Autodesk.AutoCAD.DatabaseServices;

    using System.Collections.Generic;

    #endregion Using Directives

    public class ViewGripOverrule : GripOverrule
    {
        #region Fields

        public static ViewGripOverrule Instance = new ViewGripOverrule();

        #endregion Fields

        #region Methods

        public override void GetGripPoints(Entity entity, GripDataCollection grips, double curViewUnitSize,
            int gripSize, Autodesk.AutoCAD.Geometry.Vector3d curViewDir, GetGripPointsFlags bitFlags)
        {
            Polyline view = (Polyline)entity;

            if (view.NumberOfVertices > 1 && XDataClass.XDataRead(view, out ViewClass vw))
            {
                int index = 0;
                // Grip size converted to drawing units, e.g. 10 pixels at 0.5 units per pixel
                // gives 5.
                double size = gripSize * curViewUnitSize;

                using (var builder = new ViewBuilder(vw, Helpers.DatabaseHelper.GetConversionFactor()))
                {
                    List<Entity> lst = builder.GetEntities(view);

                    // Relies on the builder's output order: entry 0 must be a Line and entry 2 a
                    // DBText, and entry 1 is skipped; the casts throw if that order changes.
                    Line texttail = (Line)lst[index];
                    grips.Add(new ViewMoveGrip(texttail.StartPoint, texttail.Angle, GripTypeEnum.MainStart));
                    grips.Add(new ViewMoveGrip(texttail.EndPoint, texttail.Angle, GripTypeEnum.MainEnd));
                    index++;
                    index++;
                    DBText texttext = (DBText)lst[index];
                    grips.Add(new ViewMoveGrip(texttext.Position, 0.0, GripTypeEnum.Text1));
                    // The edit grip sits two grip sizes left of and 0.3 grip sizes below the text
                    // position.
                    grips.Add(new ViewEditGrip(SupportClass.Point3dIncrease(texttext.Position, -2 * size, -0.3 * size, 0)));
                }
            }
            else
                base.GetGripPoints(entity, grips, curViewUnitSize, gripSize, curViewDir, bitFlags);
        }

        #endregion Methods
    }
}
