/*
 * Holds the data of a basic-notes entity and stores it in xdata as one string of
 * three-letter-prefixed fields separated by '|'. The constructors that take a Table also record
 * its vertical position, height and handle, which SetBlockReference can refresh later from a block
 * reference. ToXDataString writes seven fields and FromXDataString reads them back by prefix,
 * setting Correct to report whether parsing succeeded. Y, Height and Handle are not part of the
 * string.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;

namespace SPDS.NET.Entities;

public class BasicNotesClass : BaseEntityClass
{
    /// <summary>
    /// Leaves ID at 0 and the text fields null until FromXDataString fills them.
    /// </summary>
    public BasicNotesClass() => EntityType = EntityTypeEnum.BasicNotes;

    public BasicNotesClass(int id, string cat, string name, SideTypeEnum side, SidePointTypeEnum point)
    {
        EntityType = EntityTypeEnum.BasicNotes;
        ID = id;
        Category = cat;
        Name = name;
        Y = 0;
        Height = 0;
        Side = side;
        Point = point;
        Correct = true;
    }

    public BasicNotesClass(int id, string cat, string name, string file, SideTypeEnum side, SidePointTypeEnum point)
    {
        EntityType = EntityTypeEnum.BasicNotes;
        ID = id;
        Category = cat;
        Name = name;
        Y = 0;
        Height = 0;
        Side = side;
        Point = point;
        File = file;
        Correct = true;
    }
    
    /// <summary>
    /// Unlike the other Table constructor, this one leaves ID at 0.
    /// </summary>
    public BasicNotesClass(string cat, string name, Table table, SideTypeEnum side, SidePointTypeEnum point)
    {
        EntityType = EntityTypeEnum.BasicNotes;
        Category = cat;
        Name = name;
        Y = table.Position.Y;
        Height = table.Height;
        Handle = table.Id.Handle.Value;
        Side = side;
        Point = point;
        Correct = true;
    }

    public BasicNotesClass(int id, string cat, string name, Table table, SideTypeEnum side, SidePointTypeEnum point)
    {
        EntityType = EntityTypeEnum.BasicNotes;
        ID = id;
        Category = cat;
        Name = name;
        Y = table.Position.Y;
        Height = table.Height;
        Handle = table.Id.Handle.Value;
        Side = side;
        Point = point;
        Correct = true;
    }


    public int ID { get; set; }
    public string Category { get; private set; }
    public string Name { get; private set; }
    public string StampId { get; set; }
    public string File { get; set; }
    public SideTypeEnum Side { get; private set; }
    public SidePointTypeEnum Point { get; private set; }
    public double Y { get; private set; }
    public long Handle { get; set; }
    public double Height { get; private set; }
    
    /// <summary>
    /// Example: ID 5, Category "A", Name "B", StampId null, Side and Point with numeric values 1
    /// and 2, and File null give "iid5|catA|namB|sti|sid1|pnt2|fln"; a null text field is written
    /// as an empty value.
    /// </summary>
    public override string ToXDataString(string? delim = null)
    {
        var xdataString = new StringBuilder();
        xdataString.Append(@$"iid{ID.ToString(CultureInfo.InvariantCulture)}|");
        xdataString.Append(@$"cat{Category}|");
        xdataString.Append(@$"nam{Name}|");
        xdataString.Append(@$"sti{StampId}|");
        xdataString.Append(@$"sid{((int)Side).ToString(CultureInfo.InvariantCulture)}|");
        xdataString.Append(@$"pnt{((int)Point).ToString(CultureInfo.InvariantCulture)}|");
        xdataString.Append(@$"fln{File}");
        return xdataString.ToString();
    }

    public override void FromXDataString(string[] data)
    {
        // An array with fewer than two items is not parsed at all: every field stays unchanged and
        // Correct is still set to true.
        if (data.Length > 1)
        {
            try
            {
                foreach (var d in data)
                {
                    // Items of up to two characters are skipped, a three-character item such as
                    // "cat" yields an empty value, and items with an unknown prefix are ignored.
                    if (d.Length <= 2) continue;
                    var index = 3;
                    switch (d.Substring(0, index))
                    {
                        case "iid":
                            // Convert.ToInt32 throws on an empty, non-numeric or out-of-range
                            // value, for example "iid" or "iidx", which ends parsing in the catch
                            // block.
                            ID = Convert.ToInt32(d.Substring(index, d.Length - index), CultureInfo.InvariantCulture);
                            break;
                        case "cat":
                            Category = d.Substring(index, d.Length - index);
                            break;
                        case "nam":
                            Name = d.Substring(index, d.Length - index);
                            break;
                        case "sti":
                            StampId = d.Substring(index, d.Length - index);
                            break;
                        case "sid":
                            // Any integer is cast to the enum without checking that it names a
                            // defined member.
                            Side = (SideTypeEnum)Convert.ToInt32(d.Substring(index, d.Length - index),
                                CultureInfo.InvariantCulture);
                            break;
                        case "pnt":
                            Point = (SidePointTypeEnum)Convert.ToInt32(d.Substring(index, d.Length - index),
                                CultureInfo.InvariantCulture);
                            break;
                        case "fln":
                            File = d.Substring(index, d.Length - index);
                            break;
                    }
                }
            }
            catch
            {
                // Fields parsed before the failing item keep their new values; only Correct
                // reports the failure.
                Correct = false;
                return;
            }
        }

        Correct = true;
    }

    /// <summary>
    /// Y and Handle are taken from any block reference, but Height only from a Table; a plain block
    /// reference keeps the previous height.
    /// </summary>
    public void SetBlockReference(BlockReference bref)
    {
        Y = bref.Position.Y;
        if (bref is Table table)
        {
            Height = table.Height;
        }

        Handle = bref.Id.Handle.Value;
    }
}
