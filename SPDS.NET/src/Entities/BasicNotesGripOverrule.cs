/*
 * Gives each basic-notes block one custom grip that opens the stamp's edit form. GetGripPoints
 * places the grip only when the block reference carries BasicNotesClass xdata and a form stamp is
 * available. BasicNotesEditGrip draws it as a filled polygon with a border. When clicked, it
 * copies the block's attribute values into the form, shows the form modally and writes changed
 * values back to the attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using SPDS.NET.Helpers;
using SPDS.NET.UI;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace SPDS.NET.Entities;

public class BasicNotesGripOverrule : GripOverrule
{
    public static readonly BasicNotesGripOverrule Instance = new();

    public override void GetGripPoints(Entity? entity, GripDataCollection grips, double curViewUnitSize,
        int gripSize,
        Vector3d curViewDir, GetGripPointsFlags bitFlags)
    {
        if (entity is not BlockReference bref) return;
        if (bref.XDataRead<BasicNotesClass>(out var s))
        {
            // The grip sits 2 times the conversion factor below its anchor; with a factor of 10 it
            // sits 20 units lower.
            var scale = DatabaseHelper.GetConversionFactor();
            if (s.GetFormStamp() == null) return;
            var bounds = bref.Bounds.GetValueOrDefault();
            // Notes on the right side with a bottom-right point anchor the grip at the lower-left
            // corner of the block's bounds; every other combination anchors it at the insertion
            // point.
            if (s.Side == SideTypeEnum.Right && s.Point == SidePointTypeEnum.BottomRight)
            {
                var pt = bounds.MinPoint
                    .Point3dIncrease(0, -2 * scale, 0);
                grips.Add(new BasicNotesEditGrip(pt, 0, GripTypeEnum.None));
                return;
            }
            {
                var pt = bref.Position
                    .Point3dIncrease(0, -2 * scale, 0);
                grips.Add(new BasicNotesEditGrip(pt, 0, GripTypeEnum.None));
            }
        }
    }
}

public class BasicNotesBaseGrip : GripData
{
    public BasicNotesBaseGrip(Point3d point, GripTypeEnum type = GripTypeEnum.None)
    {
        GripPoint = point;
        PointType = type;
    }

    public GripTypeEnum PointType { get; set; }
}

public class BasicNotesEditGrip : BasicNotesBaseGrip
{
    public BasicNotesEditGrip(Point3d point, double angle, GripTypeEnum type = GripTypeEnum.None) : base(point, type)
    {
    }

    public override bool ViewportDraw(ViewportDraw wd, ObjectId entid, DrawType type, Point3d? imageGripPoint,
        int gripSizeInPixels)
    {
        // The polygon is drawn twice from the same points, first filled in the current color, then
        // as an outline in the border color.
        using var pts = GripGeometryClass.GripEdit(wd, entid, gripSizeInPixels, GripPoint);
        wd.SubEntityTraits.FillType = FillType.FillAlways;
        wd.Geometry.Polygon(pts);
        wd.SubEntityTraits.FillType = FillType.FillNever;
        wd.SubEntityTraits.TrueColor = ConstantClass.BorderColor;
        wd.Geometry.Polygon(pts);
        return true;
    }

    public override ReturnValue OnHotGrip(ObjectId _entid, Context contextFlags)
    {
        using (var trans = new OpenCloseTransaction())
        {
            // Opened for read only, with objects on locked layers still opened because of the last
            // argument; each attribute is upgraded to write just before it is changed.
            if (trans.GetObject(_entid, OpenMode.ForRead, false, true) is BlockReference bref &&
                bref.XDataRead<BasicNotesClass>(out var notes))
            {
                var attrs = bref.AttributeCollection.Cast<ObjectId>()
                    .Select(attr => (AttributeReference)trans.GetObject(attr, OpenMode.ForRead, false, true))
                    .Where(attr => !string.IsNullOrEmpty(attr.Tag))
                    .ToList();
                var form = notes.GetFormStamp();
                if (form == null) return ReturnValue.Ok;
                // Multiline attributes pass their MText contents and the others their plain text;
                // the form must implement IStampValue or the cast throws.
                foreach (var attr in attrs)
                    ((IStampValue)form).SetFieldValue(attr.Tag,
                        attr.IsMTextAttribute ? attr.MTextAttribute.Contents : attr.TextString,
                        attr.HasFields);
                var result = Application.ShowModalDialog(form);
                if (result == DialogResult.OK)
                    foreach (var attr in attrs.Where(a => !a.HasFields))
                    {
                        var value = ((IStampValue)form).GetFieldValue(attr.Tag);
                        if (value == null) value = string.Empty;
                        if (!string.Equals(attr.TextString, value, StringComparison.Ordinal))
                        {
                            attr.UpgradeOpen();
                            attr.TextString = value;
                        }
                    }

                form?.Dispose();
            }

            trans.Commit();
        }

        // The grip returns to the warm state once the dialog closes, whatever the outcome; a
        // missing form returns Ok instead.
        return ReturnValue.GripHotToWarm;
    }
}
