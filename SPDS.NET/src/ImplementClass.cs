using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using SPDS.NET.Entities;
using SPDS.NET.Helpers;
using SPDS.NET.Language;
using SPDS.NET.Styles;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

[assembly:ExtensionApplication(typeof(SPDS.NET.ImplementClass))]
namespace SPDS.NET;

public partial class ImplementClass: IExtensionApplication
{
    /// <summary>
    /// Native entry point that records, under an entity's handle value, whether the entity is
    /// annotative; every call in this class passes the Anno flag read from that entity's own data.
    /// </summary>
    [DllImport("SPDS.ARX")]
    internal static extern void SetAnnotative(long handle, bool annotative);

    /// <summary>
    /// Native query for the flag stored by SetAnnotative under a handle value.
    /// </summary>
    [DllImport("SPDS.ARX")]
    internal static extern bool GetAnnotative(long handle);

    /// <summary>
    /// Native call that drops a handle value from the annotative registry. It is called here when a
    /// polyline or circle is erased or unappended, and for every cached entity when its document is
    /// destroyed.
    /// </summary>
    [DllImport("SPDS.ARX")]
    internal static extern void UnregisterAnnotative(long handle);
    /// <summary>
    /// While true, the CANNOSCALE handler skips its model-space regeneration; the code shown here
    /// only reads this field.
    /// </summary>
    private bool init;

    /// <summary>
    /// Public switch read by doc_ObjectModified: while it is true, a modified polyline carrying
    /// format data returns before any stamp is repositioned.
    /// </summary>
    public static bool FormatCreating = false;

    /// <summary>
    /// Static, so it is shared by every open document. It is set when the U command starts and
    /// cleared when U ends, fails or is cancelled. While set, each Xrecord change drops the owning
    /// entity's cache entry and regenerates that entity.
    /// </summary>
    private static bool Undoing = false;

    /// <summary>
    /// Set for the duration of MOVE; together with Stretch it makes doc_ObjectModified recompute
    /// the value of a moved level mark.
    /// </summary>
    private static bool Moving = false;

    /// <summary>
    /// Set for the duration of STRETCH; besides recomputing level mark values, it makes
    /// doc_ObjectModified put the level mark's second vertex back at the first vertex's Y.
    /// </summary>
    private static bool Stretch = false;

    /// <summary>
    /// Seeds the per-user folder from the shipped files without overwriting a user copy: each
    /// target is copied only when it does not yet exist. A failed copy is swallowed, so one locked
    /// or missing file does not stop the remaining copies.
    /// </summary>
    private void initfiles()
    {
        var lang = MainClass.lang.Common;

        // Проверка каталога посьзователя
        if (!Directory.Exists(ConstantClass.FilePathsClass.SpdsFolderUser))
        {
            // The Stamps subfolder is created only together with a brand-new user folder; the
            // stamps step below creates its own target directory separately.
            Directory.CreateDirectory(ConstantClass.FilePathsClass.SpdsFolderUser);
            Directory.CreateDirectory(ConstantClass.FilePathsClass.SpdsFolderUser + "Stamps");
        }
        // Проверка файла технических примечаний
        var technotes = ConstantClass.FilePathsClass.TechNotes;
        var technotesuser = ConstantClass.FilePathsClass.TechNotesUser;
        // The copy happens only when the shipped file exists and the user file is absent, so a
        // user's edited copy is kept as it is.
        if (File.Exists(technotes) && !File.Exists(technotesuser))
        {
            try
            {
                File.Copy(technotes, technotesuser);
            }
            catch (System.Exception) { }
        }

        // Проверка файла штамп
        var stamps = ConstantClass.FilePathsClass.Stamps;
        var stampsuser = ConstantClass.FilePathsClass.StampsUser;

        // The stamps target directory is taken from the user stamps path itself, so it is created
        // even when the user folder already existed.
        var subdir = Path.GetDirectoryName(stampsuser);
        if (!Directory.Exists(subdir))
        {
            Directory.CreateDirectory(subdir);
        }

        var dir = Path.GetDirectoryName(stamps);
        if (Directory.Exists(dir))
        {
            // Every file in the shipped stamps directory is mirrored by file name. Files already
            // present in the user directory are left untouched, so this loop can add missing files
            // but never update existing ones.
            foreach (var f2 in Directory.EnumerateFiles(dir))
            {
                var path = Path.Combine(subdir, Path.GetFileName(f2));
                if (!File.Exists(path))
                {
                    try
                    {
                        File.Copy(f2, path);
                    }
                    catch (System.Exception) { }
                }
            }
        }

        // Проверка файла форматок
        var format = ConstantClass.FilePathsClass.Format;
        var formatuser = ConstantClass.FilePathsClass.FormatUser;
        if (File.Exists(format) && !File.Exists(formatuser))
        {
            try
            {
                File.Copy(format, formatuser);
            }
            catch (System.Exception) { }
        }
    }

    /// <summary>
    /// Reports which legacy registered-application record the drawing carries, as a year number. It
    /// checks from newest to oldest and the first match wins: a drawing holding both the 2019 and
    /// 2021 records yields 2021. It returns -1 when none is present. It must run before
    /// createxdataapp, which erases these very records.
    /// </summary>
    private int GetRegAppNameId(Document doc)
    {
        // The document is locked and the table opened read-only; each return path commits the
        // transaction, since nothing here is written.
        using var lockDoc = doc.LockDocument();
        using var ts = new OpenCloseTransaction();
        var regAppTable = (RegAppTable)ts.GetObject(doc.Database.RegAppTableId, OpenMode.ForRead, false, true);
        if (regAppTable.Has(ConstantClass.RegAppName2022))
        {
            ts.Commit();
            return 2022;
        }
        if (regAppTable.Has(ConstantClass.RegAppName2021))
        {
            ts.Commit();
            return 2021;
        }
        if (regAppTable.Has(ConstantClass.RegAppName2020))
        {
            ts.Commit();
            return 2020;
        }
        if (regAppTable.Has(ConstantClass.RegAppName2019))
        {
            ts.Commit();
            return 2019;
        }
        if (regAppTable.Has(ConstantClass.RegAppName2018))
        {
            ts.Commit();
            return 2018;
        }
        ts.Commit();
        return -1;
    }


    /// <summary>
    /// Erases each legacy registered-application record that exists and adds the current record
    /// when it is missing, all within one transaction. A null document leaves the drawing
    /// unchanged.
    /// </summary>
    private void createxdataapp(Document doc)
    {
        if (doc == null)
        {
            return;
        }

        using var lockDoc = doc.LockDocument();
        using var ts = new OpenCloseTransaction();
        var regAppTable = (RegAppTable)ts.GetObject(doc.Database.RegAppTableId, OpenMode.ForRead, false, true);
        if (regAppTable.Has(ConstantClass.RegAppName2018))
        {
            var app = ts.GetObject(regAppTable[ConstantClass.RegAppName2018], OpenMode.ForWrite, false, true);
            // The 2018 branch is the first place that can write, so the table is upgraded here
            // without a check. Later branches test IsWriteEnabled first because an earlier branch
            // may already have upgraded it.
            regAppTable.UpgradeOpen();
            app.Erase();
        }
        if (regAppTable.Has(ConstantClass.RegAppName2019))
        {
            var app = ts.GetObject(regAppTable[ConstantClass.RegAppName2019], OpenMode.ForWrite, false, true);
            if (!regAppTable.IsWriteEnabled)
            {
                regAppTable.UpgradeOpen();
            }
            app.Erase();
        }
        if (regAppTable.Has(ConstantClass.RegAppName2020))
        {
            var app = ts.GetObject(regAppTable[ConstantClass.RegAppName2020], OpenMode.ForWrite, false, true);
            if (!regAppTable.IsWriteEnabled)
            {
                regAppTable.UpgradeOpen();
            }
            app.Erase();
        }
        if (regAppTable.Has(ConstantClass.RegAppName2021))
        {
            var app = ts.GetObject(regAppTable[ConstantClass.RegAppName2021], OpenMode.ForWrite, false, true);
            if (!regAppTable.IsWriteEnabled)
            {
                regAppTable.UpgradeOpen();
            }
            app.Erase();
        }
        if (regAppTable.Has(ConstantClass.RegAppName2022))
        {
            var app = ts.GetObject(regAppTable[ConstantClass.RegAppName2022], OpenMode.ForWrite, false, true);
            if (!regAppTable.IsWriteEnabled)
            {
                regAppTable.UpgradeOpen();
            }
            app.Erase();
        }
        if (!regAppTable.Has(ConstantClass.RegAppName))
        {
            // The new record is registered with the transaction, and the table is raised to write
            // mode if no erase did so earlier, before the record is added.
            RegAppTableRecord reqAppRecord = new()
            {
                Name = ConstantClass.RegAppName
            };
            ts.AddNewlyCreatedDBObject(reqAppRecord, add: true);
            if (!regAppTable.IsWriteEnabled)
            {
                regAppTable.UpgradeOpen();
            }
            regAppTable.Add(reqAppRecord);
        }
        // All erasures and the addition take effect together on this commit; with no matching
        // records the commit changes nothing.
        ts.Commit();
    }

    /// <summary>
    /// Builds the built-in locked styles, merges in the styles stored in the drawing, writes back
    /// what the drawing lacks, and publishes the result as the document's style collection. The
    /// built-ins get IDs 1 to 33 in declaration order: axis 1, line grid 2, arc grid 3, and so on
    /// to end marker 33. Stored styles are matched on style type plus ID, so reordering or
    /// inserting a block here changes which stored style replaces which built-in.
    /// </summary>
    public static void initSpdsStyles(Document doc)
    {
        StyleCollectionClass stylescollection = MainClass.GetStylesByDoc(doc);
        using var lockDoc = doc.LockDocument();
        using var ts = doc.TransactionManager.StartTransaction();
        // Each built-in takes the next value of this counter, so its ID depends only on its
        // position in the sequence below.
        int id = 1;
        AxisStyleClass axis = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.AxisStyle,
            Locked = true,
        };
        stylescollection.Items.Add(axis);
        // Each built-in also becomes the default for its entity type; a stored default may replace
        // it after the merge further down.
        stylescollection.Defs[EntityTypeEnum.AxisLine] = axis;

        AxisLineGridStyleClass axislinegrid = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.AxisLineGridStyle,
            Locked = true,
            DimStyleName = ConstantClass.DimStyleName,
        };
        stylescollection.Items.Add(axislinegrid);
        stylescollection.Defs[EntityTypeEnum.AxisLineGrid] = axislinegrid;

        AxisArcGridStyleClass axisarcgrid = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.AxisArcGridStyle,
            Locked = true,
            DimStyleName = ConstantClass.DimStyleName,
            DimAngularStyleName = ConstantClass.DimAngularStyleName,
        };
        stylescollection.Items.Add(axisarcgrid);
        stylescollection.Defs[EntityTypeEnum.AxisArcGrid] = axisarcgrid;

        PositionalLeaderStyleClass positionalleader = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.PositionalLeader,
            Locked = true,
        };
        stylescollection.Items.Add(positionalleader);
        stylescollection.Defs[EntityTypeEnum.PositionalLeader] = positionalleader;

        MultiTextLeaderStyleClass mtextleader = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.MTextLeader,
            Locked = true,
        };
        stylescollection.Items.Add(mtextleader);
        stylescollection.Defs[EntityTypeEnum.MultiTextLeader] = mtextleader;

        ConstructionLineMarkStyleClass constructionline = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.ConstructionLineMark,
            Locked = true,
        };
        stylescollection.Items.Add(constructionline);
        stylescollection.Defs[EntityTypeEnum.ConstructionMarkLine] = constructionline;

        NodalLeaderStyleClass nodalleader = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.NodalLeader,
            Locked = true,
        };
        stylescollection.Items.Add(nodalleader);
        stylescollection.Defs[EntityTypeEnum.NodalLeader] = nodalleader;

        CrestedLeaderStyleClass crestedleader = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.CrestedLeader,
            Locked = true,
        };
        stylescollection.Items.Add(crestedleader);
        stylescollection.Defs[EntityTypeEnum.CrestedLeader] = crestedleader;

        ChainLeaderStyleClass chainleader = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.ChainLeader,
            Locked = true,
        };
        stylescollection.Items.Add(chainleader);
        stylescollection.Defs[EntityTypeEnum.ChainLeader] = chainleader;

        NodalSecantLeaderStyleClass nodalsecantleader = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.NodalSecantLeader,
            Locked = true,
        };
        stylescollection.Items.Add(nodalsecantleader);
        stylescollection.Defs[EntityTypeEnum.NodalSecantLeader] = nodalsecantleader;

        LevelPlanMarkStyleClass levelplanmark = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.LevelPlanMark,
            Locked = true,
        };
        stylescollection.Items.Add(levelplanmark);
        stylescollection.Defs[EntityTypeEnum.LevelPlanMark] = levelplanmark;

        LevelMarkStyleClass levelmark = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.LevelMark,
            Locked = true,
        };
        stylescollection.Items.Add(levelmark);
        stylescollection.Defs[EntityTypeEnum.LevelMark] = levelmark;

        NodeMarkStyleClass nodemark = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.NodeMark,
            Locked = true,
        };
        stylescollection.Items.Add(nodemark);
        stylescollection.Defs[EntityTypeEnum.NodeMark] = nodemark;

        DipKeyStyleClass dipkey = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.DipKey,
            Locked = true,
        };
        stylescollection.Items.Add(dipkey);
        stylescollection.Defs[EntityTypeEnum.DipKey] = dipkey;

        HoleFillingStyleClass holefilling = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.HoleFilling,
            Locked = true,
        };
        stylescollection.Items.Add(holefilling);
        stylescollection.Defs[EntityTypeEnum.HoleFilling] = holefilling;

        SectionStyleClass section = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.Section,
            Locked = true,
        };
        stylescollection.Items.Add(section);
        stylescollection.Defs[EntityTypeEnum.Section] = section;

        ViewStyleClass view = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.View,
            Locked = true,
        };
        stylescollection.Items.Add(view);
        stylescollection.Defs[EntityTypeEnum.View] = view;

        ViewLabelStyleClass viewlabel = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.ViewLabel,
            Locked = true,
        };
        stylescollection.Items.Add(viewlabel);
        stylescollection.Defs[EntityTypeEnum.ViewLabel] = viewlabel;

        BoundingFormStyleClass boundingForm = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.BoundingForm,
            Locked = true,
        };
        stylescollection.Items.Add(boundingForm);
        stylescollection.Defs[EntityTypeEnum.BoundingForm] = boundingForm;

        FormatStyleClass format = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.Format,
            Locked = true,
        };
        stylescollection.Items.Add(format);
        stylescollection.Defs[EntityTypeEnum.Format] = format;

        BasicInscriptionStyleClass basicInscription = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.BasicInscription,
            Locked = true,
        };
        stylescollection.Items.Add(basicInscription);
        stylescollection.Defs[EntityTypeEnum.BasicNotes] = basicInscription;

        TechnicalNotesStyleClass technical = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.TechnicalNotes,
            Locked = true,
        };
        stylescollection.Items.Add(technical);
        stylescollection.Defs[EntityTypeEnum.TechnicalNotes] = technical;

        WeldJointStyleClass weldjoint = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.WeldJoint,
            Locked = true,
        };
        stylescollection.Items.Add(weldjoint);
        stylescollection.Defs[EntityTypeEnum.WeldJoint] = weldjoint;

        WeldLegStyleClass weldleg = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.WeldLeg,
            Locked = true,
        };
        stylescollection.Items.Add(weldleg);
        stylescollection.Defs[EntityTypeEnum.WeldLeg] = weldleg;

        WeldAssemblyStyleClass weldassembly = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.WeldAssembly,
            Locked = true,
        };
        stylescollection.Items.Add(weldassembly);
        stylescollection.Defs[EntityTypeEnum.WeldAssembly] = weldassembly;

        DeadJointStyleClass deadjoin = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.DeadJoin,
            Locked = true,
        };
        stylescollection.Items.Add(deadjoin);
        stylescollection.Defs[EntityTypeEnum.DeadJoint] = deadjoin;

        BreakStyleClass breakStyle = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.Breaking,
            Locked = true,
        };
        stylescollection.Items.Add(breakStyle);
        stylescollection.Defs[EntityTypeEnum.Breaking] = breakStyle;

        FragmentMarkStyleClass fragmentmark = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.FragmentMark,
            Locked = true,
        };
        stylescollection.Items.Add(fragmentmark);
        stylescollection.Defs[EntityTypeEnum.FragmentMark] = fragmentmark;

        AreaMarkerStyleClass areaMarker = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.AreaMark,
            Locked = true,
        };
        stylescollection.Items.Add(areaMarker);
        stylescollection.Defs[EntityTypeEnum.AreaMark] = areaMarker;

        PositionalMarkStyleClass positionalMarker = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.PositionalMark,
            Locked = true,
        };
        stylescollection.Items.Add(positionalMarker);
        stylescollection.Defs[EntityTypeEnum.PositionalMark] = positionalMarker;

        AllocationRangeStyleClass allocationRange = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.AllocationRange,
            Locked = true,
        };
        stylescollection.Items.Add(allocationRange);
        stylescollection.Defs[EntityTypeEnum.AllocationRange] = allocationRange;

        RevisionMarkStyleClass revisionMark = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.RevisionMark,
            Locked = true,
        };
        stylescollection.Items.Add(revisionMark);
        stylescollection.Defs[EntityTypeEnum.RevisionMark] = revisionMark;

        EndMarkerStyleClass endMarker = new()
        {
            ID = id++,
            Name = MainClass.lang.Styles.EndMarker,
            Locked = true,
        };
        stylescollection.Items.Add(endMarker);
        stylescollection.Defs[EntityTypeEnum.EndMarker] = endMarker;

        // The drawing's stored styles and defaults are read through the same transaction that
        // later writes the missing ones, so reads and writes commit together.
        StyleCollectionClass dwgstylescollection = XDataClass.Styles.ReadAllStyles(doc.Database, ts);
        foreach (var dwgstyle in dwgstylescollection.Items)
        {
            // A stored style with the same type and ID replaces the built-in at the same list
            // position, so the drawing's settings win over the built-in values while the list
            // order is kept.
            int i = stylescollection.Items.FindIndex(s => s.StyleType == dwgstyle.StyleType && s.ID == dwgstyle.ID);
            if (i != -1)
            {
                stylescollection.Items[i] = dwgstyle;
            }
            else
            {
                // A stored style with no built-in counterpart is appended unlocked and marked as
                // not user-defined, which makes it an editable entry of this document's
                // collection.
                dwgstyle.UserDef = false;
                dwgstyle.Locked = false;
                stylescollection.Items.Add(dwgstyle);
            }
        }
        // A stored default is applied only when a style with that type and ID exists in the merged
        // list; otherwise the built-in default set above stays in place.
        foreach (var dwgstyle in dwgstylescollection.Defs)
        {
            var o = stylescollection.Items.FirstOrDefault(o => o.StyleType == dwgstyle.Value.StyleType && o.ID == dwgstyle.Value.ID);
            if (o != null)
            {
                stylescollection.SetDefault(o);
            }
        }
        // Every merged style whose ID has no stored style is written to the drawing. The check
        // compares IDs only, not style type, so a stored style of another type with the same ID
        // also counts as present.
        foreach (var style in stylescollection.Items)
        {
            if (dwgstylescollection.Items.All(s => s.ID != style.ID))
            {
                XDataClass.Styles.WriteStyle(doc.Database, ts, style, false);
            }
        }

        // The two default sets are compared as sorted ID lists: they differ when their counts
        // differ or any position differs. For example, in-memory defaults 1..33 against stored
        // defaults 1..32 differ by count, and the whole default list is then rewritten.
        var ii1 = stylescollection.Defs.Select(v => v.Value.ID).ToList();
        ii1.Sort();
        var ii2 = dwgstylescollection.Defs.Select(v => v.Value.ID).ToList();
        ii2.Sort();
        var iswc = ii1.Count != ii2.Count;
        if (ii1.Count == ii2.Count)
        {
            for (int i = 0; !iswc && i < ii1.Count; i++)
            {
                iswc = ii1[i] != ii2[i];
            }
        }
        if (iswc)
        {
            XDataClass.Styles.WriteDefStyles(doc.Database, ts, stylescollection.Defs.Values.ToList());
        }
        // The commit comes before the collection is published, so the document's collection is
        // only replaced once the writes succeeded.
        ts.Commit();
        
        MainClass.SetStylesByDoc(doc, stylescollection);
    }

    /// <summary>
    /// Adds up to three GOST Common TrueType text styles when their names are missing: a regular
    /// one, an italic one, and a regular one with width factor 0.8. Each addition has its own try
    /// block, so a failure on one does not prevent the others or the final commit.
    /// </summary>
    private void initSpdsTextStyles(Document doc)
    {
        if (doc == null)
        {
            return;
        }
        using var lockDoc = doc.LockDocument();
        Database db = doc.Database;
        using Transaction ts = db.TransactionManager.StartTransaction();
        // The table is opened for write before the checks because any of the three branches may
        // add a record.
        TextStyleTable tt = (TextStyleTable)ts.GetObject(db.TextStyleTableId, OpenMode.ForWrite, false, true);
        if (!tt.Has(ConstantClass.TextStyleName))
        {
            try
            {
                TextStyleTableRecord tr1 = new()
                {
                    FileName = "GOST Common.ttf",
                    Name = ConstantClass.TextStyleName,
                    Font = new FontDescriptor("GOST Common", bold: false, italic: false, 0, 34),
                };
                // Each record is added to the table and then registered with the transaction,
                // which takes ownership of it once it is committed.
                tt.Add(tr1);
                ts.AddNewlyCreatedDBObject(tr1, add: true);
            }
            catch (System.Exception)
            {
            }
        }
        if (!tt.Has(ConstantClass.TextStyle2Name))
        {
            try
            {
                TextStyleTableRecord tr1 = new()
                {
                    FileName = "GOST Common.ttf",
                    Name = ConstantClass.TextStyle2Name,
                    Font = new FontDescriptor("GOST Common", bold: false, italic: true, 0, 34),
                };
                tt.Add(tr1);
                ts.AddNewlyCreatedDBObject(tr1, add: true);
            }
            catch (System.Exception)
            {
            }
        }
        if (!tt.Has(ConstantClass.TextStyle3Name))
        {
            try
            {
                TextStyleTableRecord tr1 = new()
                {
                    FileName = "GOST Common.ttf",
                    Name = ConstantClass.TextStyle3Name,
                    Font = new FontDescriptor("GOST Common", bold: false, italic: false, 0, 34),
                    XScale = 0.8
                };
                tt.Add(tr1);
                ts.AddNewlyCreatedDBObject(tr1, add: true);
            }
            catch (System.Exception)
            {
            }
        }
        ts.Commit();
    }

    /// <summary>
    /// Rewrites one style reference inside a legacy data string array, in place. It finds the first
    /// entry that starts with key and parses the rest as a number. That number is mapped to an ID
    /// in the current collection: first a style whose UserId equals it; then a matching style in
    /// the user's XML styles, which is cloned, given the next free ID and written to the drawing;
    /// and finally the default style ID for enttype. Example with key "si": entry "si5" and a
    /// collection style with UserId 5 and ID 40 becomes "si40".
    /// </summary>
    private void ConvertStyleId(EntityTypeEnum enttype, string[] xdata, string key, StyleXMLCollectionClass userstyles)
    {
        // Uses the collection that GetStylesByDoc returns for a null document; any cloned user
        // style is added to that same collection.
        var stylesCollection = MainClass.GetStylesByDoc(null);
        var list = xdata.ToList();
        // Only the first entry starting with key is considered; when no entry starts with it, the
        // array is left untouched and nothing is imported.
        var index = list.FindIndex(i => i.StartsWith(key));
        if (index == -1)
        {
            return;
        }
        var skey = xdata[index];
        // The numeric part is everything after the key, parsed with invariant culture so the
        // result does not depend on the user's locale.
        var styleId = System.Convert.ToInt64(skey.Substring(key.Length, skey.Length - key.Length), CultureInfo.InvariantCulture);
        // Arc axes share the axis line style type, so their lookups below search among AxisLine
        // styles.
        var type = enttype == EntityTypeEnum.AxisArc ? EntityTypeEnum.AxisLine : enttype;
        // UserId holds the number a style had in the user's XML collection before it was imported,
        // so a match means that XML style already lives in this collection and its current ID is
        // reused.
        var index1 = stylesCollection.Items.FindIndex(i => i.StyleType == type && i.UserId == styleId);
        if (index1 != -1)
        {
            styleId = stylesCollection.Items[index1].ID;
        }
        else
        {
            var index2 = userstyles.Styles.FindIndex(i => i.StyleType == type && i.ID == styleId);
            if (index2 != -1)
            {
                var newstyle = (BaseStyleClass)userstyles.Styles[index2].Clone();
                // The imported copy keeps its XML ID in UserId, so later entities pointing at the
                // same XML style find this copy through the lookup above instead of importing it
                // again. It then gets a fresh collection ID and is made unlocked and not
                // user-defined, like other styles taken into a document.
                newstyle.UserId = newstyle.ID;
                newstyle.ID = stylesCollection.GetNextId();
                newstyle.Locked = false;
                newstyle.UserDef = false;
                stylesCollection.Items.Add(newstyle);
                styleId = newstyle.ID;

                // The write targets the active document with its own lock and open-close
                // transaction, separate from any transaction the caller holds.
                var doc = Application.DocumentManager.MdiActiveDocument;
                var db = doc.Database;
                using var lockDoc = doc.LockDocument();
                using var ts = new OpenCloseTransaction();
                // Each case casts to the concrete style class before calling WriteStyle. A style
                // type without a case here is still added to the collection but is not written to
                // the drawing.
                switch (newstyle.StyleType)
                {
                    case EntityTypeEnum.AxisLine:
                        XDataClass.Styles.WriteStyle(db, ts, (AxisStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.AxisLineGrid:
                        XDataClass.Styles.WriteStyle(db, ts, (AxisLineGridStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.AxisArcGrid:
                        XDataClass.Styles.WriteStyle(db, ts, (AxisArcGridStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.PositionalLeader:
                        XDataClass.Styles.WriteStyle(db, ts, (PositionalLeaderStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.MultiTextLeader:
                        XDataClass.Styles.WriteStyle(db, ts, (MultiTextLeaderStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.ConstructionMarkLine:
                        XDataClass.Styles.WriteStyle(db, ts, (ConstructionLineMarkStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.NodalLeader:
                        XDataClass.Styles.WriteStyle(db, ts, (NodalLeaderStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.CrestedLeader:
                        XDataClass.Styles.WriteStyle(db, ts, (CrestedLeaderStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.ChainLeader:
                        XDataClass.Styles.WriteStyle(db, ts, (ChainLeaderStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.NodalSecantLeader:
                        XDataClass.Styles.WriteStyle(db, ts, (NodalSecantLeaderStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.LevelMark:
                        XDataClass.Styles.WriteStyle(db, ts, (LevelMarkStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.LevelPlanMark:
                        XDataClass.Styles.WriteStyle(db, ts, (LevelPlanMarkStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.NodeMark:
                        XDataClass.Styles.WriteStyle(db, ts, (NodeMarkStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.DipKey:
                        XDataClass.Styles.WriteStyle(db, ts, (DipKeyStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.HoleFilling:
                        XDataClass.Styles.WriteStyle(db, ts, (HoleFillingStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.Section:
                        XDataClass.Styles.WriteStyle(db, ts, (SectionStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.View:
                        XDataClass.Styles.WriteStyle(db, ts, (ViewStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.ViewLabel:
                        XDataClass.Styles.WriteStyle(db, ts, (ViewLabelStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.BoundingForm:
                        XDataClass.Styles.WriteStyle(db, ts, (BoundingFormStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.Format:
                        XDataClass.Styles.WriteStyle(db, ts, (FormatStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.BasicNotes:
                        XDataClass.Styles.WriteStyle(db, ts, (BasicInscriptionStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.TechnicalNotes:
                        XDataClass.Styles.WriteStyle(db, ts, (TechnicalNotesStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.WeldJoint:
                        XDataClass.Styles.WriteStyle(db, ts, (WeldJointStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.WeldLeg:
                        XDataClass.Styles.WriteStyle(db, ts, (WeldLegStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.WeldAssembly:
                        XDataClass.Styles.WriteStyle(db, ts, (WeldAssemblyStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.DeadJoint:
                        XDataClass.Styles.WriteStyle(db, ts, (DeadJointStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.Breaking:
                        XDataClass.Styles.WriteStyle(db, ts, (BreakStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.FragmentMark:
                        XDataClass.Styles.WriteStyle(db, ts, (FragmentMarkStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.AreaMark:
                        XDataClass.Styles.WriteStyle(db, ts, (AreaMarkerStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.PositionalMark:
                        XDataClass.Styles.WriteStyle(db, ts, (PositionalMarkStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.AllocationRange:
                        XDataClass.Styles.WriteStyle(db, ts, (AllocationRangeStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.RevisionMark:
                        XDataClass.Styles.WriteStyle(db, ts, (RevisionMarkStyleClass)newstyle, false);
                        break;
                    case EntityTypeEnum.EndMarker:
                        XDataClass.Styles.WriteStyle(db, ts, (EndMarkerStyleClass)newstyle, false);
                        break;
                }
                ts.Commit();
            }
            else
            {
                // When neither lookup matches, the reference falls back to the default style ID of
                // enttype exactly as passed in.
                styleId = stylesCollection.GetDefaultStyleId(enttype);
            }
        }
        // The entry is rebuilt as the key followed by the new ID in invariant format and stored
        // back into the caller's array, which is how the result reaches the caller.
        xdata[index] = key + styleId.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Dispatches a legacy data array to ConvertStyleId with the entity type and key for its data
    /// type, mutating and returning the same array; a null array is returned unchanged. Each data
    /// type appears in at most one case across the switches and if statements below. A data type
    /// with no case comes back unmodified.
    /// </summary>
    private string[] ConvertStyle(XDataTypeEnum xtype, string[] xdata, StyleXMLCollectionClass userstyles)
    {
        if (xdata == null)
        {
            return xdata;
        }
        switch (xtype)
        {
            case XDataTypeEnum.AxisLine:
                ConvertStyleId(EntityTypeEnum.AxisLine, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.AxisArc:
                ConvertStyleId(EntityTypeEnum.AxisArc, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.AxisLineGrid:
                {
                    // Grid data keeps its fields in the first string, separated by '|'. The string
                    // is split, the grid style reference under "sti" and the axis style reference
                    // under "asi" are remapped, and the parts are joined back. A first string
                    // without any '|' is left unchanged.
                    var tstr = xdata[0].Split('|');
                    if (tstr.Length > 1)
                    {
                        ConvertStyleId(EntityTypeEnum.AxisLineGrid, tstr, "sti", userstyles);
                        ConvertStyleId(EntityTypeEnum.AxisLine, tstr, "asi", userstyles);
                        xdata[0] = string.Join("|", tstr);
                    }
                    break;
                }
            case XDataTypeEnum.AxisArcGrid:
                {
                    var tstr = xdata[0].Split('|');
                    if (tstr.Length > 1)
                    {
                        ConvertStyleId(EntityTypeEnum.AxisArcGrid, tstr, "sti", userstyles);
                        ConvertStyleId(EntityTypeEnum.AxisArc, tstr, "asi", userstyles);
                        xdata[0] = string.Join("|", tstr);
                    }
                    break;
                }
        }
        if (xtype == XDataTypeEnum.BoundingForm)
        {
            ConvertStyleId(EntityTypeEnum.BoundingForm, xdata, "si", userstyles);
        }
        switch (xtype)
        {
            case XDataTypeEnum.PositionalLeader:
                ConvertStyleId(EntityTypeEnum.PositionalLeader, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.MultiTextLeader:
                ConvertStyleId(EntityTypeEnum.MultiTextLeader, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.ConstructionLine:
                ConvertStyleId(EntityTypeEnum.ConstructionMarkLine, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.NodalLeader:
                ConvertStyleId(EntityTypeEnum.NodalLeader, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.CrestedLeader:
                ConvertStyleId(EntityTypeEnum.CrestedLeader, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.ChainLeader:
                ConvertStyleId(EntityTypeEnum.ChainLeader, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.NodalSecantLeader:
                ConvertStyleId(EntityTypeEnum.NodalSecantLeader, xdata, "si", userstyles);
                break;
        }
        switch (xtype)
        {
            case XDataTypeEnum.LevelMark:
                ConvertStyleId(EntityTypeEnum.LevelMark, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.LevelPlanMark:
                ConvertStyleId(EntityTypeEnum.LevelPlanMark, xdata, "si", userstyles);
                break;
        }
        switch (xtype)
        {
            case XDataTypeEnum.NodeMark:
                ConvertStyleId(EntityTypeEnum.NodeMark, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.DipKey:
                ConvertStyleId(EntityTypeEnum.DipKey, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.HoleFilling:
                ConvertStyleId(EntityTypeEnum.HoleFilling, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.FragmentMark:
                ConvertStyleId(EntityTypeEnum.FragmentMark, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.AreaMark:
                ConvertStyleId(EntityTypeEnum.AreaMark, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.PositionalMark:
                ConvertStyleId(EntityTypeEnum.PositionalMark, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.AllocationRange:
                ConvertStyleId(EntityTypeEnum.AllocationRange, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.RevisionMark:
                ConvertStyleId(EntityTypeEnum.RevisionMark, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.EndMarker:
                ConvertStyleId(EntityTypeEnum.EndMarker, xdata, "si", userstyles);
                break;
        }
        switch (xtype)
        {
            case XDataTypeEnum.Section:
                ConvertStyleId(EntityTypeEnum.Section, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.View:
                ConvertStyleId(EntityTypeEnum.View, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.ViewLabel:
                ConvertStyleId(EntityTypeEnum.ViewLabel, xdata, "si", userstyles);
                break;
        }
        switch (xtype)
        {
            case XDataTypeEnum.WeldJoint:
                ConvertStyleId(EntityTypeEnum.WeldJoint, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.WeldLeg:
                ConvertStyleId(EntityTypeEnum.WeldLeg, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.WeldAssembly:
                ConvertStyleId(EntityTypeEnum.WeldAssembly, xdata, "si", userstyles);
                break;
        }
        if (xtype == XDataTypeEnum.Breaking)
        {
            ConvertStyleId(EntityTypeEnum.Breaking, xdata, "si", userstyles);
        }
        if (xtype == XDataTypeEnum.DeadJoint)
        {
            ConvertStyleId(EntityTypeEnum.DeadJoint, xdata, "si", userstyles);
        }
        switch (xtype)
        {
            case XDataTypeEnum.Format:
                ConvertStyleId(EntityTypeEnum.Format, xdata, "si", userstyles);
                break;
            case XDataTypeEnum.BasicInscription:
                ConvertStyleId(EntityTypeEnum.BasicNotes, xdata, "si", userstyles);
                break;
        }
        return xdata;
    }

    /// <summary>
    /// Collects the IDs of every circle and lightweight polyline through Editor.SelectAll; these
    /// are the same two kinds the erase and unappend handlers track. It returns an empty array for
    /// a null document or when the selection does not succeed, which includes a drawing that has
    /// none of them.
    /// </summary>
    private ObjectId[] GetAllSpdsEntityIds(Document doc)
    {
        if (doc == null)
        {
            return Array.Empty<ObjectId>();
        }
        // DXF group -4 with "<OR" and "OR>" brackets the conditions, and group 0 matches the
        // entity type name, so the filter accepts either type.
        TypedValue[] tv = new TypedValue[4]
        {
            new(-4, "<OR"),
            new(0, "CIRCLE"),
            new(0, "LWPOLYLINE"),
            new(-4, "OR>")
        };
        SelectionFilter sf = new(tv);
        var psr = doc.Editor.SelectAll(sf);
        try
        {
            if (psr.Status == PromptStatus.OK)
            {
                // The ID array is taken before the finally block disposes the selection set, so
                // the returned IDs do not depend on the disposed set.
                return psr.Value.GetObjectIds();
            }
        }
        finally
        {
            psr.Value?.Dispose();
        }
        return Array.Empty<ObjectId>();
    }

    /// <summary>
    /// Migrates entities written under a legacy registered-application version, identified by appid
    /// from GetRegAppNameId; -1 means no legacy record, and then nothing is done. The first pass
    /// rewrites style references in each entity's data through ConvertStyle and stores the result
    /// with XDataUpdate2018. The second pass adjusts geometry or derived fields per type, some only
    /// for appid 2019, and then rebuilds the xdata of entities whose extension dictionary holds
    /// plugin entries. Everything runs under one document lock and one transaction that is
    /// committed at the end.
    /// </summary>
    private void ConvertPrevEntities(Document doc, ObjectId[] ids, int appid)
    {
        if (doc == null || appid == -1)
        {
            return;
        }
        // Resolved once before the loops; axis lines and arcs get this linetype in the second pass
        // when they differ from it.
        ObjectId lineTypeId = SupportClass.GetLineTypeId("DASHDOT_axis");
        Editor _ed = doc.Editor;
        using var lockDoc = doc.LockDocument();
        using var ts = new OpenCloseTransaction();
        // The user's XML style collection is read once and shared by every ConvertStyleId call in
        // this run, which may import styles from it.
        StyleXMLCollectionClass userstyles = StyleXmlDataClass.Read();
        foreach (var id in ids)
        {
            var ent = ts.GetObject(id, OpenMode.ForRead, false, true) as Entity;
            if (ent == null)
            {
                continue;
            }
            // The data type selects the entity class used to read and rewrite the data; a type
            // with no branch in any of the following switches keeps its data unchanged in this
            // pass.
            var xtype = XDataClass.GetXDataType(ent);
            // Grid types pass through ConvertStyle's split path, so both the grid style reference
            // and the axis style reference inside their data are remapped.
            switch (xtype)
            {
                case XDataTypeEnum.AxisLine:
                    {
                        var xdata = XDataClass.XDataRead<AxisLineClass>(id);
                        XDataClass.XDataUpdate2018<AxisLineClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.AxisArc:
                    {
                        var xdata = XDataClass.XDataRead<AxisArcClass>(id);
                        XDataClass.XDataUpdate2018<AxisArcClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.AxisLineGrid:
                    {
                        var xdata = XDataClass.XDataRead<AxisLineGridClass>(id);
                        XDataClass.XDataUpdate2018<AxisLineGridClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.AxisArcGrid:
                    {
                        var xdata = XDataClass.XDataRead<AxisArcGridClass>(id);
                        XDataClass.XDataUpdate2018<AxisArcGridClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
            }
            if (xtype == XDataTypeEnum.BoundingForm)
            {
                var xdata = XDataClass.XDataRead<BoundingFormClass>(id);
                XDataClass.XDataUpdate2018<BoundingFormClass>(id, ConvertStyle(xtype, xdata, userstyles));
            }
            switch (xtype)
            {
                case XDataTypeEnum.PositionalLeader:
                    {
                        var xdata = XDataClass.XDataRead<PositionalLeaderClass>(id);
                        XDataClass.XDataUpdate2018<PositionalLeaderClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.MultiTextLeader:
                    {
                        var xdata = XDataClass.XDataRead<MultiTextLeaderClass>(id);
                        XDataClass.XDataUpdate2018<MultiTextLeaderClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.ConstructionLine:
                    {
                        var xdata = XDataClass.XDataRead<ConstructionMarkLineClass>(id);
                        XDataClass.XDataUpdate2018<ConstructionMarkLineClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.NodalLeader:
                    {
                        var xdata = XDataClass.XDataRead<NodalLeaderClass>(id);
                        XDataClass.XDataUpdate2018<NodalLeaderClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.CrestedLeader:
                    {
                        var xdata = XDataClass.XDataRead<CrestedLeaderClass>(id);
                        XDataClass.XDataUpdate2018<CrestedLeaderClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.ChainLeader:
                    {
                        var xdata = XDataClass.XDataRead<ChainLeaderClass>(id);
                        XDataClass.XDataUpdate2018<ChainLeaderClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.NodalSecantLeader:
                    {
                        var xdata = XDataClass.XDataRead<NodalSecantLeaderClass>(id);
                        XDataClass.XDataUpdate2018<NodalSecantLeaderClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
            }
            switch (xtype)
            {
                case XDataTypeEnum.LevelMark:
                    {
                        var xdata = XDataClass.XDataRead<LevelMarkClass>(id);
                        XDataClass.XDataUpdate2018<LevelMarkClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.LevelPlanMark:
                    {
                        // LevelPlanMark records are read and written through the LevelPlanMarkerClass
                        // type here.
                        var xdata = XDataClass.XDataRead<LevelPlanMarkerClass>(id);
                        XDataClass.XDataUpdate2018<LevelPlanMarkerClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
            }
            switch (xtype)
            {
                case XDataTypeEnum.NodeMark:
                    {
                        var xdata = XDataClass.XDataRead<NodeMarkClass>(id);
                        XDataClass.XDataUpdate2018<NodeMarkClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.DipKey:
                    {
                        var xdata = XDataClass.XDataRead<DipKeyClass>(id);
                        XDataClass.XDataUpdate2018<DipKeyClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.HoleFilling:
                    {
                        var xdata = XDataClass.XDataRead<HoleFillingClass>(id);
                        XDataClass.XDataUpdate2018<HoleFillingClass>(id, ConvertStyle(xtype, xdata, userstyles));
                        break;
                    }
                case XDataTypeEnum.FragmentMark:
                    {
                        var xdata = XDataClass.XDataRead<FragmentMarkClass>(id);
                        XDataClass.XDataUpdate2018<FragmentMarkClass>(id, ConvertStyle(xtype, xdata, userstyles));
                        break;
                    }
                case XDataTypeEnum.AreaMark:
                    {
                        var xdata = XDataClass.XDataRead<AreaMarkerClass>(id);
                        XDataClass.XDataUpdate2018<AreaMarkerClass>(id, ConvertStyle(xtype, xdata, userstyles));
                        break;
                    }
                case XDataTypeEnum.PositionalMark:
                    {
                        var xdata = XDataClass.XDataRead<PositionalMarkClass>(id);
                        XDataClass.XDataUpdate2018<PositionalMarkClass>(id, ConvertStyle(xtype, xdata, userstyles));
                        break;
                    }
                case XDataTypeEnum.AllocationRange:
                    {
                        var xdata = XDataClass.XDataRead<AllocationRangeClass>(id);
                        XDataClass.XDataUpdate2018<AllocationRangeClass>(id, ConvertStyle(xtype, xdata, userstyles));
                        break;
                    }
                case XDataTypeEnum.RevisionMark:
                    {
                        var xdata = XDataClass.XDataRead<RevisionMarkClass>(id);
                        XDataClass.XDataUpdate2018<RevisionMarkClass>(id, ConvertStyle(xtype, xdata, userstyles));
                        break;
                    }
                case XDataTypeEnum.EndMarker:
                    {
                        var xdata = XDataClass.XDataRead<EndMarkerClass>(id);
                        XDataClass.XDataUpdate2018<EndMarkerClass>(id, ConvertStyle(xtype, xdata, userstyles));
                        break;
                    }
            }
            switch (xtype)
            {
                case XDataTypeEnum.Section:
                    {
                        var xdata = XDataClass.XDataRead<SectionClass>(id);
                        XDataClass.XDataUpdate2018<SectionClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.View:
                    {
                        var xdata = XDataClass.XDataRead<ViewClass>(id);
                        XDataClass.XDataUpdate2018<ViewClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.ViewLabel:
                    {
                        var xdata = XDataClass.XDataRead<ViewLabelClass>(id);
                        XDataClass.XDataUpdate2018<ViewLabelClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
            }
            switch (xtype)
            {
                case XDataTypeEnum.WeldJoint:
                    {
                        var xdata = XDataClass.XDataRead<WeldJointClass>(id);
                        XDataClass.XDataUpdate2018<WeldJointClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.WeldLeg:
                    {
                        var xdata = XDataClass.XDataRead<WeldLegClass>(id);
                        XDataClass.XDataUpdate2018<WeldLegClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.WeldAssembly:
                    {
                        var xdata = XDataClass.XDataRead<WeldAssemblyClass>(id);
                        XDataClass.XDataUpdate2018<WeldAssemblyClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
            }
            if (xtype == XDataTypeEnum.Breaking)
            {
                var xdata = XDataClass.XDataRead<BreakClass>(id);
                XDataClass.XDataUpdate2018<BreakClass>(id, ConvertStyle(xtype, xdata, userstyles));
            }
            if (xtype == XDataTypeEnum.DeadJoint)
            {
                var xdata = XDataClass.XDataRead<DeadJointClass>(id);
                XDataClass.XDataUpdate2018<DeadJointClass>(id, ConvertStyle(xtype, xdata, userstyles));
            }
            switch (xtype)
            {
                case XDataTypeEnum.Format:
                    {
                        var xdata = XDataClass.XDataRead<FormatClass>(id);
                        XDataClass.XDataUpdate2018<FormatClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
                case XDataTypeEnum.BasicInscription:
                    {
                        var xdata = XDataClass.XDataRead<BasicNotesClass>(id);
                        XDataClass.XDataUpdate2018<BasicNotesClass>(id, ConvertStyle(xtype, xdata, userstyles));
                    }
                    break;
            }
        }

        // Second pass: it starts only after every style reference has been remapped, so any style
        // read here through an entity's data resolves against current style IDs.
        foreach (var id in ids)
        {
            var ent = ts.GetObject(id, OpenMode.ForRead, false, true) as Entity;
            if (ent == null)
            {
                continue;
            }
            var xtype = XDataClass.GetXDataType(ent);
            switch (xtype)
            {
                case XDataTypeEnum.AxisLine:
                    {
                        // The linetype and color update runs only when the axis data can be read;
                        // the style's color is then the target color for the host polyline.
                        if (XDataClass.XDataRead(id, out AxisLineClass axis))
                        {
                            var pl = ent as Polyline;
                            if (pl != null)
                            {
                                // The polyline is opened for write only when its linetype or color
                                // actually differs, so already matching axes are not modified.
                                if (pl.LinetypeId != lineTypeId || pl.Color != axis.Style.Color)
                                {
                                    using (new UpgradeOpen(pl))
                                    {
                                        pl.LinetypeId = lineTypeId;
                                        pl.Color = axis.Style.Color;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.AxisArc:
                    {
                        if (XDataClass.XDataRead(id, out AxisArcClass axis))
                        {
                            var pl = ent as Polyline;
                            if (pl != null)
                            {
                                if (pl.LinetypeId != lineTypeId || pl.Color != axis.Style.Color)
                                {
                                    using (new UpgradeOpen(pl))
                                    {
                                        pl.LinetypeId = lineTypeId;
                                        pl.Color = axis.Style.Color;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.AxisLineGrid:
                    // Grids are rebuilt only for 2019-era data. The Ver2019 class turns the stored
                    // data string and the host polyline into separate entities, which are appended
                    // to the current space before the original polyline is erased.
                    if (appid == 2019)
                    {
                        Entities.Ver2019.AxisLineGridClass qAxisLineGrid = new(XDataClass.XDataRead(id, XDataClass.GetXDataKey<AxisLineGridClass>()));
                        if (qAxisLineGrid.Correct)
                        {
                            // The host is cast directly to Polyline, so this branch expects the
                            // grid data to sit on a polyline.
                            List<Entity> list = qAxisLineGrid.GetEntities((Polyline)ent);
                            BlockTableRecord btr = (BlockTableRecord)ts.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite, false, true);
                            // Text entities whose string is "null" are never added to the drawing;
                            // every other generated entity is appended and registered with the
                            // transaction.
                            foreach (var e in list.Where(i => !(i is DBText t) || t.TextString != "null"))
                            {
                                btr.AppendEntity(e);
                                ts.AddNewlyCreatedDBObject(e, add: true);
                            }
                            using (new UpgradeOpen(ent))
                            {
                                ent.Erase();
                            }
                            // The "null" texts were never appended to the database, so the
                            // transaction does not own them and they are disposed explicitly here.
                            foreach (var e in list.Where(i => i is DBText t && t.TextString == "null"))
                            {
                                e.Dispose();
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.AxisArcGrid:
                    if (appid == 2019)
                    {
                        Entities.Ver2019.AxisArcGridClass qAxisArcGrid = new(XDataClass.XDataRead(id, XDataClass.GetXDataKey<AxisArcGridClass>()));
                        if (qAxisArcGrid.Correct)
                        {
                            List<Entity> list = qAxisArcGrid.GetEntities((Polyline)ent);
                            BlockTableRecord btr = (BlockTableRecord)ts.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForWrite, false, true);
                            foreach (var e in list.Where(i => !(i is DBText t) || t.TextString != "null"))
                            {
                                btr.AppendEntity(e);
                                ts.AddNewlyCreatedDBObject(e, add: true);
                            }
                            using (new UpgradeOpen(ent))
                            {
                                ent.Erase();
                            }
                            foreach (var e in list.Where(i => i is DBText t && t.TextString == "null"))
                            {
                                e.Dispose();
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.FragmentMark:
                    {
                        if (appid == 2019)
                        {
                            // A 2019 fragment mark on a two-vertex polyline stored Point4 as an
                            // absolute point; it is converted to a vector from the midpoint of the
                            // two vertices. Example: vertices (0,0) and (10,0) give midpoint
                            // (5,0), so Point4 (8,3) becomes (3,3).
                            if (ent is Polyline fmp)
                            {
                                if (fmp.NumberOfVertices == 2)
                                {
                                    FragmentMarkClass frag = new();
                                    // The object is filled from the raw string stored under the
                                    // class's key; only data whose Correct flag is set is
                                    // converted and written back.
                                    frag.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<FragmentMarkClass>()));
                                    if (frag.Correct)
                                    {
                                        var vectorpoint = SupportClass.GetPoint2dMid(fmp.StartPoint, fmp.EndPoint);
                                        frag.Point4 = vectorpoint.GetVectorTo(new Point2d(frag.Point4.X, frag.Point4.Y));
                                        XDataClass.XDataUpdate(id, frag);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.AreaMark:
                    {
                        // An area mark whose host has two vertices and whose data holds a point
                        // list is rebuilt as a closed polyline through those points. The list is
                        // then cleared so this conversion does not run again on the same data.
                        if (ent is Polyline fmp)
                        {
                            if (fmp.NumberOfVertices == 2)
                            {
                                AreaMarkerClass area = new();
                                area.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<AreaMarkerClass>()));
                                if (area.Correct)
                                {
                                    if (area.Points != null)
                                    {
                                        // Write access is raised only if it is not already on and
                                        // lowered again afterwards, leaving the polyline in the
                                        // open mode it was found in.
                                        var iswe = !fmp.IsWriteEnabled;
                                        if (iswe)
                                        {
                                            fmp.UpgradeOpen();
                                        }
                                        // The original first vertex is saved before the outline
                                        // replaces it, because MarkOffset is measured to it at the
                                        // end.
                                        var curr = fmp.GetPoint3dAt(0);
                                        // Trailing vertices are removed until one remains; that
                                        // remaining vertex is then overwritten with the first
                                        // stored point and the other points are appended after it.
                                        while (fmp.NumberOfVertices > 1)
                                        {
                                            fmp.RemoveVertexAt(fmp.NumberOfVertices - 1);
                                        }
                                        fmp.SetPointAt(0, SupportClass.Point3DTo2D(area.Points[0]));
                                        for (int i = 1; i < area.Points.Count; i++)
                                        {
                                            fmp.AddVertexAt(i, SupportClass.Point3DTo2D(area.Points[i]), 0, 0, 0);
                                        }
                                        var p0 = fmp.GetPoint3dAt(0);
                                        // A last point repeating the first within
                                        // ConstantClass.Approx is dropped because Closed already
                                        // joins the ends. Example: points (0,0),(4,0),(4,3),(0,0)
                                        // yield a closed three-vertex triangle.
                                        if (p0.DistanceTo(fmp.GetPoint3dAt(fmp.NumberOfVertices - 1)) <= ConstantClass.Approx)
                                        {
                                            fmp.RemoveVertexAt(fmp.NumberOfVertices - 1);
                                        }
                                        fmp.Closed = true;
                                        if (iswe)
                                        {
                                            fmp.DowngradeOpen();
                                        }
                                        area.Points = null;
                                        // MarkOffset is the vector from the new first vertex to
                                        // the old start; for example, old start (2,1) and new
                                        // first vertex (0,0) give (2,1).
                                        area.MarkOffset = fmp.GetPoint3dAt(0).GetVectorTo(curr);
                                        XDataClass.XDataUpdate(id, area);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.NodalSecantLeader:
                    {
                        if (ent is Polyline fmp)
                        {
                            // Nodal secant leaders with data version below 2 and more than two
                            // vertices lose their third vertex. The old end point is saved first
                            // so the leader length can be measured from it.
                            if (fmp.NumberOfVertices > 2)
                            {
                                NodalSecantLeaderClass bzm = new();
                                bzm.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<NodalSecantLeaderClass>()));
                                if (bzm.Correct)
                                {
                                    if (bzm.Version < 2)
                                    {
                                        var pt = fmp.EndPoint;
                                        var iswe = !fmp.IsWriteEnabled;
                                        if (iswe)
                                        {
                                            fmp.UpgradeOpen();
                                        }
                                        fmp.RemoveVertexAt(2);
                                        if (iswe)
                                        {
                                            fmp.DowngradeOpen();
                                        }
                                        using var line = new Line(fmp.StartPoint, fmp.EndPoint);
                                        // Line.Angle lies in [0, 2π). Angles within tolerance of
                                        // π/2 or 3π/2, that is vertical lines, keep the existing
                                        // orientation. Otherwise the right side covers [0, π/2)
                                        // and [3π/2, 2π], and the left side covers the rest.
                                        var ang = line.Angle;
                                        if (Math.Abs(ang - Math.PI / 2) > Tolerance.Global.EqualPoint)
                                        {
                                            if (Math.Abs(ang - Math.PI * 3 / 2) > Tolerance.Global.EqualPoint)
                                            {
                                                if ((ang >= 0 && ang < Math.PI / 2) || (ang >= Math.PI * 3 / 2 && ang <= Math.PI * 2))
                                                {
                                                    bzm.Orientation = OrientationSideEnum.Rigth;
                                                }
                                                else
                                                {
                                                    bzm.Orientation = OrientationSideEnum.Left;
                                                }
                                            }
                                        }
                                        // Example: vertices (0,0),(3,4),(6,4). The old end (6,4)
                                        // is saved, and removing vertex 2 leaves end (3,4). The
                                        // angle is about 0.93, so the orientation is right;
                                        // HatchOffset is 5 and LeaderLen is 3.
                                        bzm.HatchOffset = fmp.StartPoint.GetVectorTo(fmp.EndPoint).Length;
                                        bzm.LeaderLen = fmp.EndPoint.GetVectorTo(pt).Length;
                                        XDataClass.XDataUpdate(id, bzm);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.Breaking:
                    {
                        if (ent is Polyline lb)
                        {
                            BreakClass xdata = new();
                            xdata.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<BreakClass>()));
                            if (xdata.Correct)
                            {
                                if (xdata != null)
                                {
                                    // A stored third point marks break data that has not been
                                    // converted yet. Side, hatch length, hatch height and hatch
                                    // angle are derived from it and the polyline, and Point3 is
                                    // then cleared so the conversion is not repeated.
                                    if (xdata.Point3 != null)
                                    {
                                        using var line = new Line(lb.StartPoint, lb.EndPoint);
                                        xdata.Side = SupportClass.GetSide(xdata.Point3.Value, line);
                                        xdata.HatchLen = lb.Length;
                                        xdata.HatchHeight = lb.StartPoint.DistanceTo(xdata.Point3.Value);
                                        // GetAngleTo returns the unsigned angle between the two
                                        // directions. For start (0,0), end (10,0) and Point3 (0,2)
                                        // the angle is π/2 and the height is 2; a straight
                                        // two-vertex polyline there has length 10.
                                        xdata.HatchAngle = lb.StartPoint.GetVectorTo(lb.EndPoint).GetAngleTo(lb.StartPoint.GetVectorTo(xdata.Point3.Value));
                                        xdata.Point3 = null;
                                        XDataClass.XDataUpdate(id, xdata);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.PositionalLeader:
                    {
                        if (ent is Polyline pl)
                        {
                            PositionalLeaderClass bhq = new();
                            bhq.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<PositionalLeaderClass>()));
                            if (bhq.Correct)
                            {
                                if (bhq.Version < 2)
                                {
                                    // Positional leaders with data version below 2 stored arrow
                                    // points as absolute positions; each becomes a vector from
                                    // vertex 1. For example, vertex 1 at (2,2) and an arrow at
                                    // (5,6) give (3,4).
                                    var p1 = pl.GetPoint2dAt(1);
                                    for (int i = 0; i < bhq.ArrowPoints.Count; i++)
                                    {
                                        bhq.ArrowPoints[i] = p1.GetVectorTo(new Point2d(bhq.ArrowPoints[i].X, bhq.ArrowPoints[i].Y));
                                    }
                                    XDataClass.XDataUpdate(id, bhq);
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.LevelPlanMark:
                    {
                        if (ent is Polyline pl)
                        {
                            LevelPlanMarkerClass bhq = new();
                            bhq.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<LevelPlanMarkerClass>()));
                            if (bhq.Correct)
                            {
                                if (bhq.Version < 2)
                                {
                                    // Old nodes are converted only when the new node list is empty
                                    // and old nodes exist. Each becomes a vector from vertex 0,
                                    // and the old list is cleared; for example, vertex 0 at (1,1)
                                    // and an old node at (4,5) give (3,4).
                                    if (bhq.Nodes.Count == 0 && bhq.OldNodes.Count != 0)
                                    {
                                        var pt0 = pl.GetPoint2dAt(0);
                                        bhq.Nodes.AddRange(bhq.OldNodes.Select(i => pt0.GetVectorTo(new Point2d(i.X, i.Y))));
                                        bhq.OldNodes.Clear();
                                        XDataClass.XDataUpdate(id, bhq);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.DipKey:
                    {
                        if (ent is Polyline pl)
                        {
                            DipKeyClass bhq = new();
                            bhq.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<DipKeyClass>()));
                            if (bhq.Correct)
                            {
                                if (bhq.Version < 2)
                                {
                                    // Skew becomes the XY difference between the end and start of
                                    // the host polyline; for example, start (1,1) and end (4,3)
                                    // give (3,2).
                                    bhq.Skew = new Vector2d(pl.EndPoint.X - pl.StartPoint.X, pl.EndPoint.Y - pl.StartPoint.Y);
                                    XDataClass.XDataUpdate(id, bhq);
                                }
                            }
                        }
                    }
                    break;
                case XDataTypeEnum.LevelMark:
                    {
                        if (ent is Polyline pl)
                        {
                            LevelMarkClass bhq = new();
                            bhq.FromXDataString(XDataClass.XDataRead(id, XDataClass.GetXDataKey<LevelMarkClass>()));

                            if (bhq.Correct)
                            {
                                if (bhq.Version < 2)
                                {
                                    // A NaN value marks level mark data without a stored value.
                                    // The value is derived as the start point's height above
                                    // Point0_Y. MeasurementScale takes the factor from the working
                                    // database's insertion units to meters, for example 0.001 for
                                    // millimeters.
                                    if (double.IsNaN(bhq.Value))
                                    {
                                        bhq.Value = pl.StartPoint.Y - bhq.Point0_Y;
                                        bhq.MeasurementScale = UnitsConverter.GetConversionFactor(HostApplicationServices.WorkingDatabase.Insunits, UnitsValue.Meters);
                                        XDataClass.XDataUpdate(id, bhq);
                                    }
                                }
                            }
                        }
                    }
                    break;
                // These types need no geometry conversion; they still reach the extension
                // dictionary step below.
                case XDataTypeEnum.MultiTextLeader:
                case XDataTypeEnum.ConstructionLine:
                case XDataTypeEnum.NodalLeader:
                case XDataTypeEnum.CrestedLeader:
                case XDataTypeEnum.ChainLeader:
                case XDataTypeEnum.NodeMark:
                case XDataTypeEnum.EndMarker:
                case XDataTypeEnum.RevisionMark:
                case XDataTypeEnum.PositionalMark:
                    break;
            }
            // Entities erased above, such as grid polylines replaced by their generated parts, are
            // skipped, as are entities without an extension dictionary.
            if (!ent.IsErased && !ent.ExtensionDictionary.IsNull)
            {
                var dict = (DBDictionary)ts.GetObject(ent.ExtensionDictionary, OpenMode.ForRead, false, true);
                var iss = false;
                foreach (DBDictionaryEntry pair in dict)
                {
                    // A single key starting with "spds.net." is enough to mark the entity as
                    // carrying plugin data in its extension dictionary.
                    if (pair.Key.StartsWith("spds.net."))
                    {
                        iss = true;
                        break;
                    }
                }
                if (iss)
                {
                    // The rebuilt xdata starts with the current application name, both as the
                    // group 1001 name and as a 1000 string. It then keeps every existing value
                    // except 1001 and 1000 values whose text starts with "SPDS.20".
                    var tv = new List<TypedValue>
                    {
                        new(1001, ConstantClass.RegAppName),
                        new(1000, ConstantClass.RegAppName)
                    };
                    tv.AddRange(ent.XData.Cast<TypedValue>().Where(value => (value.TypeCode != 1001 && value.TypeCode != 1000) || !value.Value.ToString().StartsWith("SPDS.20")));
                    using (new UpgradeOpen(ent))
                    {
                        var oldbuff = ent.XData;
                        // The new buffer is assigned before the old one is disposed, so the entity
                        // never holds a disposed buffer.
                        ent.XData = new ResultBuffer(tv.ToArray());
                        oldbuff?.Dispose();
                    }
                }
            }
        }
        ts.Commit();
    }

    /// <summary>
    /// Reads each entity's data type under a document lock, then releases the lock before pushing
    /// the annotative flags to the native side. Erased IDs are skipped, and an ID listed twice is
    /// handled once because dictionary keys are unique.
    /// </summary>
    private void RegisterAnnotativeEntities(Document doc, ObjectId[] ids)
    {
        if (doc == null || ids == null || ids.Length == 0)
        {
            return;
        }
        Dictionary<ObjectId, XDataTypeEnum> dict = new();
        using (doc.LockDocument())
        {
            using var currTrans = doc.Database.TransactionManager.StartOpenCloseTransaction();
            foreach (var id in ids.Where(i => !i.IsErased))
            {
                var ent = currTrans.GetObject(id, OpenMode.ForRead, false, true) as Entity;
                if (ent is not null)
                {
                    dict[id] = XDataClass.GetXDataType(ent);
                }
            }
        }
        foreach (var item in dict)
        {
            // Runs after the lock above is released; each call clears the entity's cache and reads
            // its data again.
            SetAnnotative(item.Key, item.Value);
        }
    }

    /// <summary>
    /// Clears the cached data for the entity first so the read below reflects the current xdata,
    /// then passes the entity's Anno flag to the native registry under its handle value. Weld legs,
    /// weld assemblies, formats, basic inscriptions, register tables, technical notes and any
    /// unlisted type return without a native call, as does any read that fails.
    /// </summary>
    private void SetAnnotative(ObjectId id, XDataTypeEnum xtype)
    {
        XDataClass.RemoveCache(id);
        switch (xtype)
        {
            default:
                return;
            case XDataTypeEnum.AxisLine:
                if (XDataClass.XDataRead<AxisLineClass>(id, out var msl))
                {
                    // Because the handle value is a long, overload resolution picks the native
                    // SetAnnotative(long, bool) rather than this method.
                    SetAnnotative(id.Handle.Value, msl.Anno);
                }
                return;
            case XDataTypeEnum.AxisArc:
                if (XDataClass.XDataRead<AxisArcClass>(id, out var msa))
                {
                    SetAnnotative(id.Handle.Value, msa.Anno);
                }
                return;
            case XDataTypeEnum.AxisLineGrid:
                if (XDataClass.XDataRead<AxisLineGridClass>(id, out var msglt))
                {
                    SetAnnotative(id.Handle.Value, msglt.Anno);
                }
                return;
            case XDataTypeEnum.AxisArcGrid:
                if (XDataClass.XDataRead<AxisArcGridClass>(id, out var msgat))
                {
                    SetAnnotative(id.Handle.Value, msgat.Anno);
                }
                return;
            case XDataTypeEnum.BoundingForm:
                if (XDataClass.XDataRead<BoundingFormClass>(id, out var bf))
                {
                    SetAnnotative(id.Handle.Value, bf.Anno);
                }
                return;
            case XDataTypeEnum.PositionalLeader:
                if (XDataClass.XDataRead<PositionalLeaderClass>(id, out var pl))
                {
                    SetAnnotative(id.Handle.Value, pl.Anno);
                }
                return;
            case XDataTypeEnum.MultiTextLeader:
                if (XDataClass.XDataRead<MultiTextLeaderClass>(id, out var mtl))
                {
                    SetAnnotative(id.Handle.Value, mtl.Anno);
                }
                return;
            case XDataTypeEnum.ConstructionLine:
                if (XDataClass.XDataRead<ConstructionMarkLineClass>(id, out var cml))
                {
                    SetAnnotative(id.Handle.Value, cml.Anno);
                }
                return;
            case XDataTypeEnum.NodalLeader:
                if (XDataClass.XDataRead<NodalLeaderClass>(id, out var nml))
                {
                    SetAnnotative(id.Handle.Value, nml.Anno);
                }
                return;
            case XDataTypeEnum.CrestedLeader:
                if (XDataClass.XDataRead<CrestedLeaderClass>(id, out var crl))
                {
                    SetAnnotative(id.Handle.Value, crl.Anno);
                }
                return;
            case XDataTypeEnum.ChainLeader:
                if (XDataClass.XDataRead<ChainLeaderClass>(id, out var cl2))
                {
                    SetAnnotative(id.Handle.Value, cl2.Anno);
                }
                return;
            case XDataTypeEnum.NodalSecantLeader:
                if (XDataClass.XDataRead<NodalSecantLeaderClass>(id, out var nsl))
                {
                    SetAnnotative(id.Handle.Value, nsl.Anno);
                }
                return;
            case XDataTypeEnum.LevelMark:
                if (XDataClass.XDataRead<LevelMarkClass>(id, out var lm))
                {
                    SetAnnotative(id.Handle.Value, lm.Anno);
                }
                return;
            case XDataTypeEnum.LevelPlanMark:
                if (XDataClass.XDataRead<LevelPlanMarkerClass>(id, out var lp))
                {
                    SetAnnotative(id.Handle.Value, lp.Anno);
                }
                return;
            case XDataTypeEnum.NodeMark:
                if (XDataClass.XDataRead<NodeMarkClass>(id, out var nm))
                {
                    SetAnnotative(id.Handle.Value, nm.Anno);
                }
                return;
            case XDataTypeEnum.DipKey:
                if (XDataClass.XDataRead<DipKeyClass>(id, out var dk))
                {
                    SetAnnotative(id.Handle.Value, dk.Anno);
                }
                return;
            case XDataTypeEnum.HoleFilling:
                if (XDataClass.XDataRead<HoleFillingClass>(id, out var hf))
                {
                    SetAnnotative(id.Handle.Value, hf.Anno);
                }
                return;
            case XDataTypeEnum.FragmentMark:
                if (XDataClass.XDataRead<FragmentMarkClass>(id, out var fm))
                {
                    SetAnnotative(id.Handle.Value, fm.Anno);
                }
                return;
            case XDataTypeEnum.AreaMark:
                if (XDataClass.XDataRead<AreaMarkerClass>(id, out var am))
                {
                    SetAnnotative(id.Handle.Value, am.Anno);
                }
                return;
            case XDataTypeEnum.PositionalMark:
                if (XDataClass.XDataRead<PositionalMarkClass>(id, out var pm))
                {
                    SetAnnotative(id.Handle.Value, pm.Anno);
                }
                return;
            case XDataTypeEnum.AllocationRange:
                if (XDataClass.XDataRead<AllocationRangeClass>(id, out var ar))
                {
                    SetAnnotative(id.Handle.Value, ar.Anno);
                }
                return;
            case XDataTypeEnum.RevisionMark:
                if (XDataClass.XDataRead<RevisionMarkClass>(id, out var rm))
                {
                    SetAnnotative(id.Handle.Value, rm.Anno);
                }
                return;
            case XDataTypeEnum.EndMarker:
                if (XDataClass.XDataRead<EndMarkerClass>(id, out var em))
                {
                    SetAnnotative(id.Handle.Value, em.Anno);
                }
                return;

            case XDataTypeEnum.Section:
                if (XDataClass.XDataRead<SectionClass>(id, out var s))
                {
                    SetAnnotative(id.Handle.Value, s.Anno);
                }
                return;
            case XDataTypeEnum.View:
                if (XDataClass.XDataRead<ViewClass>(id, out var v))
                {
                    SetAnnotative(id.Handle.Value, v.Anno);
                }
                return;
            case XDataTypeEnum.ViewLabel:
                if (XDataClass.XDataRead<ViewLabelClass>(id, out var vl))
                {
                    SetAnnotative(id.Handle.Value, vl.Anno);
                }
                return;

            case XDataTypeEnum.WeldJoint:
                if (XDataClass.XDataRead<WeldJointClass>(id, out var wj))
                {
                    SetAnnotative(id.Handle.Value, wj.Anno);
                }
                return;
            case XDataTypeEnum.WeldLeg:
                return;
            case XDataTypeEnum.WeldAssembly:
                return;
            case XDataTypeEnum.Breaking:
                if (XDataClass.XDataRead<BreakClass>(id, out var b))
                {
                    SetAnnotative(id.Handle.Value, b.Anno);
                }
                return;
            case XDataTypeEnum.DeadJoint:
                if (XDataClass.XDataRead<DeadJointClass>(id, out var db))
                {
                    SetAnnotative(id.Handle.Value, db.Anno);
                }
                return;

            case XDataTypeEnum.Format:
            case XDataTypeEnum.BasicInscription:
            case XDataTypeEnum.RegisterTable:
            case XDataTypeEnum.TechnicalNotes:
                return;
        }
    }

    /// <summary>
    /// Removes every entry of the "Telrarex" named dictionary and then the dictionary itself from
    /// the named objects dictionary.
    /// </summary>
    private void removeproxy(Document _doc)
    {
        using var lockdoc = _doc.LockDocument();
        var db = _doc.Database;
        using var ts = db.TransactionManager.StartOpenCloseTransaction();
        var msDict = (DBDictionary)ts.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead, false, true);
        // When the named dictionary is absent nothing is changed, and the transaction is committed
        // either way.
        if (msDict.Contains("Telrarex"))
        {
            msDict.UpgradeOpen();
            var Dict = (DBDictionary)ts.GetObject(msDict["Telrarex"], OpenMode.ForWrite, false, true);
            foreach (var X in Dict)
            {
                var SubDict = (DBDictionary)ts.GetObject(X.Value, OpenMode.ForWrite, false, true);
                Dict.Remove(X.Value);
            }
            msDict.Remove(Dict.Id);
        }
        ts.Commit();
    }

    /// <summary>
    /// Undoes what doc_DocumentCreated subscribed for this document and its database. It then drops
    /// each cached entity's data and native annotative registration, and finally the document's
    /// style collection.
    /// </summary>
    private void doc_DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
    {
        Database db = e.Document.Database;
        var doc = e.Document;
        doc.CommandWillStart -= new CommandEventHandler(doc_OnCommandWillStart);
        doc.CommandEnded -= new CommandEventHandler(doc_OnCommandEnded);
        doc.CommandCancelled -= new CommandEventHandler(doc_OnCommandCancelled);
        doc.CommandFailed -= new CommandEventHandler(doc_OnCommandFailed);
        db.ObjectModified -= new ObjectEventHandler(doc_ObjectModified);
        db.ObjectErased -= new ObjectErasedEventHandler(db_ObjectErased);
        db.ObjectUnappended -= new ObjectEventHandler(db_ObjectUnappended);
        db.SystemVariableChanged -= new SystemVariableChangedEventHandler(db_SystemVariableChanged);
        foreach (var objid in XDataClass.CacheEntities(doc))
        {
            XDataClass.RemoveCache(objid);
            UnregisterAnnotative(objid.Handle.Value);
        }
        MainClass.DeleteDocStyles(e.Document);
    }

    /// <summary>
    /// Regenerates the editor when the annotation scale changes in model space, or when silhouette
    /// or lineweight display changes. Any exception, including one caused by a missing active
    /// document, is swallowed, so a failed regen does not disturb the variable change.
    /// </summary>
    public void db_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
    {
        try
        {
            if (e.Name == "CANNOSCALE")
            {
                var db = Application.DocumentManager.MdiActiveDocument.Database;
                using (var trans = db.TransactionManager.StartTransaction())
                {
                    BlockTable bTable = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false, true);
                    BlockTableRecord modelRecord = (BlockTableRecord)trans.GetObject(bTable[BlockTableRecord.ModelSpace], OpenMode.ForRead, false, true);
                    BlockTableRecord currentRecord = (BlockTableRecord)trans.GetObject(db.CurrentSpaceId, OpenMode.ForRead, false, true);
                    // Paper-space scale changes do not trigger a regen; a model-space change is
                    // also skipped while init is true.
                    if (modelRecord == currentRecord)
                    {
                        var ed = Application.DocumentManager.MdiActiveDocument.Editor;
                        if (!init)
                        {
                            ed.Regen();
                        }
                    }
                    trans.Commit();
                }
            }
            else if (e.Name == "DISPSILH")
            {
                var ed = Application.DocumentManager.MdiActiveDocument.Editor;
                ed.Regen();
            }
            else if (e.Name == "LWDISPLAY")
            {
                var ed = Application.DocumentManager.MdiActiveDocument.Editor;
                ed.Regen();
            }
        }
        catch { }
    }

    /// <summary>
    /// Only polylines and circles are handled, the two kinds collected by GetAllSpdsEntityIds.
    /// Their cached data and native registration are dropped so no entry remains for the erased ID.
    /// </summary>
    private void db_ObjectErased(object sender, ObjectErasedEventArgs e)
    {
        if (e.DBObject is Polyline || e.DBObject is Circle)
        {
            XDataClass.RemoveCache(e.DBObject.Id);
            UnregisterAnnotative(e.DBObject.Id.Handle.Value);
        }
    }

    /// <summary>
    /// Applies the same cleanup as the erase handler, for polylines and circles removed from the
    /// database.
    /// </summary>
    private void db_ObjectUnappended(object sender, ObjectEventArgs e)
    {
        if (e.DBObject is Polyline || e.DBObject is Circle)
        {
            XDataClass.RemoveCache(e.DBObject.Id);
            UnregisterAnnotative(e.DBObject.Id.Handle.Value);
        }
    }

    /// <summary>
    /// Reacts to two kinds of change. For a polyline that is neither being undone nor erased, it
    /// keeps level mark data in step during MOVE or STRETCH; for a format polyline, it repositions
    /// the stamp references listed by the format's four handles, together with their attributes.
    /// For an Xrecord that was modified or is undoing, it reads the data type from the record's
    /// text, refreshes the owning entity's native annotative flag and cache, and regenerates it.
    /// During U it also refreshes the owning entity after any record change.
    /// </summary>
    public void doc_ObjectModified(object sender, ObjectEventArgs e)
    {
        if (e.DBObject is Polyline lines)
        {
            if (!lines.IsUndoing)
            {
                if (!lines.Id.IsErased)
                {
                    if (Moving || Stretch)
                    {
                        // During MOVE or STRETCH the value is recomputed from the first vertex's
                        // height above Point0; for example, start Y 10 and Point0.Y 2 give 8.
                        if (XDataClass.XDataRead(lines.Id, out LevelMarkClass lm))
                        {
                            lm.Value = lines.StartPoint.Y - lm.Point0.Y;
                            if (Stretch)
                            {
                                // Under STRETCH, vertex 1 is set to the end point's X and the
                                // start point's Y whenever the two ends differ in Y by more than
                                // the tolerance, so the first segment stays horizontal.
                                if (Math.Abs(lines.StartPoint.Y - lines.EndPoint.Y) > Tolerance.Global.EqualPoint)
                                {
                                    var iswe = !lines.IsWriteEnabled;
                                    if (iswe)
                                    {
                                        lines.UpgradeOpen();
                                    }
                                    lines.SetPointAt(1, new Point2d(lines.EndPoint.X, lines.StartPoint.Y));
                                    if (iswe)
                                    {
                                        lines.DowngradeOpen();
                                    }
                                }
                            }
                            XDataClass.XDataUpdate(lines, lm);
                            Utils.RegenEntity(lines.Id);
                            // Returning here means a level mark polyline never reaches the format
                            // handling below.
                            return;
                        }
                    }
                    if (XDataClass.XDataRead(lines.Id, out FormatClass format))
                    {
                        // While a format is being created, its stamps are not repositioned.
                        if (FormatCreating)
                        {
                            return;
                        }
                        var doc = Application.DocumentManager.MdiActiveDocument;
                        Database db = doc.Database;
                        using (doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, false))
                        using (OpenCloseTransaction trans = db.TransactionManager.StartOpenCloseTransaction())
                        {
                            // The format's first vertex and the drawing's unit conversion factor
                            // are the inputs from which every stamp position below is computed.
                            var pt = lines.GetPoint3dAt(0);
                            var scale = DatabaseHelper.GetConversionFactor();
                            // Handles equal to -1 are skipped, and so is a handle that no longer
                            // resolves to an object in this database.
                            foreach (var handle in new long[] { format.Handle_Left, format.Handle_Top, format.Handle_Right, format.Handle_Bottom }.Where(h => h != -1))
                            {
                                if (db.TryGetObjectId(new Handle(handle), out ObjectId id))
                                {
                                    // Any failure for one handle is swallowed, so the remaining
                                    // stamps are still processed.
                                    try
                                    {
                                        if (trans.GetObject(id, OpenMode.ForRead, false, true) is BlockReference br)
                                        {
                                            if (br != null && XDataClass.XDataRead(br, out BasicNotesClass sp))
                                            {
                                                sp.SetBlockReference(br);
                                                Point3d position;
                                                // The left stamp of a single-sheet A4 landscape
                                                // format with version 22 or later is anchored at the
                                                // top-left corner and rotated by −π/2, and its
                                                // left-side attributes get rotation 0. Every other
                                                // stamp uses its own stored anchor point; in other
                                                // formats a left stamp gets rotation 0, with
                                                // left-side attributes at π/2.
                                                if (handle == format.Handle_Left &&
                                                    format.FormatValue == FormatTypeEnum.A4 &&
                                                    format.Orientation == FormatOrientationTypeEnum.landscape &&
                                                    format.Multi == 1 &&
                                                    format.Version >= 22)
                                                {
                                                    position = format.GetPoint(pt, scale, SidePointTypeEnum.TopLeft);
                                                }
                                                else
                                                {
                                                    position = format.GetPoint(pt, scale, sp.Point);
                                                }
                                                br.UpgradeOpen();
                                                // Table references are only moved, offset from the
                                                // computed point by their width and height, and skip
                                                // the attribute realignment below.
                                                if (br is Table t)
                                                {
                                                    t.Position = SupportClass.Point3dIncrease(position, -t.Width, t.Height, 0);
                                                }
                                                else
                                                {
                                                    if (handle == format.Handle_Left)
                                                    {
                                                        if (format.FormatValue == FormatTypeEnum.A4 &&
                                                            format.Orientation == FormatOrientationTypeEnum.landscape &&
                                                            format.Multi == 1 &&
                                                            format.Version >= 22)
                                                        {
                                                            br.Rotation = -(Math.PI / 2);
                                                        }
                                                        else
                                                        {
                                                            br.Rotation = 0;
                                                        }
                                                    }
                                                    // Position and rotation are set before the
                                                    // attributes are handled, because each attribute is
                                                    // placed with the block transform these values
                                                    // define.
                                                    br.Position = position;
                                                    var stampname = SupportClass.GetStampKeyName(sp);
                                                    var curbt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false, true);
                                                    var btr = (BlockTableRecord)trans.GetObject(curbt[stampname], OpenMode.ForRead, false, true);
                                                    Dictionary<string, AttInfo> info = new();
                                                    // Builds a map from each non-constant attribute
                                                    // definition tag in the stamp's block definition to
                                                    // its block-space position, its alignment point, and
                                                    // whether its justification is something other than
                                                    // BaseLeft.
                                                    foreach (ObjectId id2 in btr.Cast<ObjectId>())
                                                    {
                                                        using var attDef = trans.GetObject(id2, OpenMode.ForRead, false, true) as AttributeDefinition;
                                                        if (attDef != null)
                                                        {
                                                            if (!attDef.Constant)
                                                            {
                                                                info[attDef.Tag] = new AttInfo(attDef.Position, attDef.AlignmentPoint, attDef.Justify != AttachmentPoint.BaseLeft);
                                                            }
                                                        }
                                                    }
                                                    br.DowngradeOpen();
                                                    foreach (ObjectId id2 in br.AttributeCollection)
                                                    {
                                                        using var attRef = trans.GetObject(id2, OpenMode.ForWrite, false, true) as AttributeReference;
                                                        var val = info[attRef.Tag];
                                                        // Definition coordinates are in block space, so
                                                        // transforming them by BlockTransform puts each
                                                        // attribute where the moved and rotated reference
                                                        // shows it. The alignment point only governs
                                                        // justified text, which is why it is set only in
                                                        // that case.
                                                        attRef.Position = val.Position.TransformBy(br.BlockTransform);
                                                        if (val.IsAligned)
                                                        {
                                                            attRef.AlignmentPoint = val.Alignment.TransformBy(br.BlockTransform);
                                                        }
                                                        if (attRef.IsMTextAttribute)
                                                        {
                                                            attRef.UpdateMTextAttribute();
                                                        }
                                                        if (sp.Side == SideTypeEnum.Left)
                                                        {
                                                            if (format.FormatValue == FormatTypeEnum.A4 &&
                                                                format.Orientation == FormatOrientationTypeEnum.landscape &&
                                                                format.Multi == 1 &&
                                                                format.Version >= 22)
                                                            {
                                                                attRef.Rotation = 0;
                                                            }
                                                            else
                                                            {
                                                                attRef.Rotation = Math.PI / 2;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (System.Exception) { }
                                }
                            }
                            // A failed commit aborts the transaction, discarding every stamp
                            // change made by this call.
                            try
                            {
                                trans.Commit();
                            }
                            catch (System.Exception) { trans.Abort(); }
                        }
                        return;
                    }
                }
            }
        }
        if (e.DBObject is Xrecord xr)
        {
            if (xr.Data != null)
            {
                // Only records that were modified or are being undone are examined; the data type
                // is read from the first text (DXF 1) value.
                if (xr.IsModified || xr.IsUndoing)
                {
                    var xtype = XDataTypeEnum.None;
                    var typedValue = xr.Data.Cast<TypedValue>().FirstOrDefault(v => v.TypeCode == (short)DxfCode.Text);
                    if (typedValue.Value is string s)
                    {
                        // Two layouts are recognized: a number between "!xsd" and the next "!", or
                        // a number between "xd" and the next "|". For example, "…!xsd12!…" yields
                        // 12. Without either marker the type stays None and no refresh happens.
                        var n = s.IndexOf("!xsd");
                        if (n != -1)
                        {
                            var ss = s.Substring(n + 4, s.IndexOf("!", n + 4) - n - 4);
                            xtype = (XDataTypeEnum)System.Convert.ToInt32(ss, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            n = s.IndexOf("xd");
                            if (n != -1)
                            {
                                var ss = s.Substring(n + 2, s.IndexOf("|", n + 2) - n - 2);
                                xtype = (XDataTypeEnum)System.Convert.ToInt32(ss, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    if (xtype != XDataTypeEnum.None)
                    {
                        var _doc = Application.DocumentManager.MdiActiveDocument;
                        // The lock and transaction belong to this refresh alone; an exception
                        // inside aborts the transaction.
                        using var lockDoc = _doc.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true);
                        using var tr = e.DBObject.Database.TransactionManager.StartOpenCloseTransaction();
                        try
                        {
                            // The Xrecord's owner is opened, and that owner's OwnerId becomes id;
                            // with the record stored in an entity's extension dictionary, this is
                            // the entity's ID.
                            if (tr.GetObject(xr.OwnerId, OpenMode.ForRead, false, true) is DBObject curObj)
                            {
                                var id = curObj.OwnerId;
                                // Each case builds the data object directly from the changed
                                // Xrecord, so the native flag follows the new contents. Types
                                // without a case here still get the cache removal and regen below.
                                switch (xtype)
                                {
                                    case XDataTypeEnum.AxisLine:
                                        {
                                            var d = XDataClass.XDataCreate<AxisLineClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.AxisArc:
                                        {
                                            var d = XDataClass.XDataCreate<AxisArcClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.PositionalLeader:
                                        {
                                            var d = XDataClass.XDataCreate<PositionalLeaderClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.MultiTextLeader:
                                        {
                                            var d = XDataClass.XDataCreate<MultiTextLeaderClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.ConstructionLine:
                                        {
                                            var d = XDataClass.XDataCreate<ConstructionMarkLineClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.NodalLeader:
                                        {
                                            var d = XDataClass.XDataCreate<NodalLeaderClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.CrestedLeader:
                                        {
                                            var d = XDataClass.XDataCreate<CrestedLeaderClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.ChainLeader:
                                        {
                                            var d = XDataClass.XDataCreate<ChainLeaderClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.NodalSecantLeader:
                                        {
                                            var d = XDataClass.XDataCreate<NodalSecantLeaderClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.LevelMark:
                                        {
                                            var d = XDataClass.XDataCreate<LevelMarkClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.LevelPlanMark:
                                        {
                                            var d = XDataClass.XDataCreate<LevelPlanMarkerClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.NodeMark:
                                        {
                                            var d = XDataClass.XDataCreate<NodeMarkClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.DipKey:
                                        {
                                            var d = XDataClass.XDataCreate<DipKeyClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.HoleFilling:
                                        {
                                            var d = XDataClass.XDataCreate<HoleFillingClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.Section:
                                        {
                                            var d = XDataClass.XDataCreate<SectionClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.View:
                                        {
                                            var d = XDataClass.XDataCreate<ViewClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.ViewLabel:
                                        {
                                            var d = XDataClass.XDataCreate<ViewLabelClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.BoundingForm:
                                        {
                                            var d = XDataClass.XDataCreate<BoundingFormClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.WeldJoint:
                                        {
                                            var d = XDataClass.XDataCreate<WeldJointClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.DeadJoint:
                                        {
                                            var d = XDataClass.XDataCreate<DeadJointClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.Breaking:
                                        {
                                            var d = XDataClass.XDataCreate<BreakClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.EndMarker:
                                        {
                                            var d = XDataClass.XDataCreate<EndMarkerClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.AreaMark:
                                        {
                                            var d = XDataClass.XDataCreate<AreaMarkerClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.FragmentMark:
                                        {
                                            var d = XDataClass.XDataCreate<FragmentMarkClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.RevisionMark:
                                        {
                                            var d = XDataClass.XDataCreate<RevisionMarkClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.PositionalMark:
                                        {
                                            var d = XDataClass.XDataCreate<PositionalMarkClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.AllocationRange:
                                        {
                                            var d = XDataClass.XDataCreate<AllocationRangeClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.AxisLineGrid:
                                        {
                                            var d = XDataClass.XDataCreate<AxisLineGridClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                    case XDataTypeEnum.AxisArcGrid:
                                        {
                                            var d = XDataClass.XDataCreate<AxisArcGridClass>(xr);
                                            if (d != null)
                                            {
                                                SetAnnotative(id.Handle.Value, d.Anno);
                                            }
                                        }
                                        break;
                                }
                                // The cache entry is dropped after the native flag is set, so the
                                // regen and any later read parse the new data.
                                XDataClass.RemoveCache(id);
                                Utils.RegenEntity(id);
                            }
                            tr.Commit();
                        }
                        catch (System.Exception) { tr.Abort(); }
                    }
                }
                // During U, the owning entity is located through the record's dictionary. Once the
                // transaction is closed, the entity's cache entry is dropped and it is
                // regenerated; failures here are ignored.
                if (Undoing)
                {
                    if (!xr.IsErased)
                    {
                        try
                        {
                            var doc = Application.DocumentManager.MdiActiveDocument;
                            ObjectId id = ObjectId.Null;
                            using (Application.DocumentManager.MdiActiveDocument.LockDocument(DocumentLockMode.ProtectedAutoWrite, null, null, true))
                            using (OpenCloseTransaction trans = doc.Database.TransactionManager.StartOpenCloseTransaction())
                            {
                                try
                                {
                                    if (trans.GetObject(xr.OwnerId, OpenMode.ForRead, false, true) is DBDictionary curObj)
                                    {
                                        if (!curObj.OwnerId.IsErased)
                                        {
                                            if (trans.GetObject(curObj.OwnerId, OpenMode.ForRead, false, true) is Entity entity)
                                            {
                                                id = entity.ObjectId;
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    trans.Commit();
                                }
                            }
                            if (id != ObjectId.Null)
                            {
                                XDataClass.RemoveCache(id);
                                Utils.RegenEntity(id);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prepares each newly created or opened document, and the order of steps matters. DBMOD is
    /// read first so the drawing's unmodified state can be restored. The legacy year is read before
    /// createxdataapp erases those records. Text styles exist before the plugin styles are merged,
    /// and styles are merged before entity data is converted, since conversion looks up and imports
    /// styles. Entities are registered with the native annotative registry and regenerated only
    /// after conversion.
    /// </summary>
    public void doc_DocumentCreated(object sender, DocumentCollectionEventArgs e)
    {
        if (e.Document?.Database == null)
        {
            return;
        }
        var _doc = e.Document;
        // DBMOD is captured before any of the changes made below.
        var isModified = System.Convert.ToInt32(Application.GetSystemVariable("DBMOD"));
        var appid = GetRegAppNameId(_doc);
        createxdataapp(_doc);
        initSpdsTextStyles(_doc);
        initSpdsStyles(_doc);
        // The same ID list drives conversion, native registration and regeneration.
        var ids = GetAllSpdsEntityIds(_doc);
        ConvertPrevEntities(_doc, ids, appid);
        // Each handler is removed before it is added, so a document processed twice still has
        // exactly one subscription per event.
        _doc.CommandWillStart -= new CommandEventHandler(doc_OnCommandWillStart);
        _doc.CommandWillStart += new CommandEventHandler(doc_OnCommandWillStart);
        _doc.CommandEnded -= new CommandEventHandler(doc_OnCommandEnded);
        _doc.CommandEnded += new CommandEventHandler(doc_OnCommandEnded);
        _doc.CommandCancelled -= new CommandEventHandler(doc_OnCommandCancelled);
        _doc.CommandCancelled += new CommandEventHandler(doc_OnCommandCancelled);
        _doc.CommandFailed -= new CommandEventHandler(doc_OnCommandFailed);
        _doc.CommandFailed += new CommandEventHandler(doc_OnCommandFailed);
        _doc.Database.ObjectModified -= new ObjectEventHandler(doc_ObjectModified);
        _doc.Database.ObjectModified += new ObjectEventHandler(doc_ObjectModified);
        _doc.Database.ObjectErased -= new ObjectErasedEventHandler(db_ObjectErased);
        _doc.Database.ObjectErased += new ObjectErasedEventHandler(db_ObjectErased);
        _doc.Database.ObjectUnappended -= new ObjectEventHandler(db_ObjectUnappended);
        _doc.Database.ObjectUnappended += new ObjectEventHandler(db_ObjectUnappended);
        _doc.Database.SystemVariableChanged -= new SystemVariableChangedEventHandler(db_SystemVariableChanged);
        _doc.Database.SystemVariableChanged += new SystemVariableChangedEventHandler(db_SystemVariableChanged);
        // The IDs were collected before conversion; any grid polyline erased during conversion is
        // filtered out by the IsErased check inside.
        RegisterAnnotativeEntities(e.Document, ids);
        // Every collected ID is regenerated, so entities display their converted data and fresh
        // annotative flags.
        foreach (var id in ids)
        {
            Utils.RegenEntity(id);
        }
        // If the drawing was unmodified before this setup, DbModClass.acdbSetDbmod is asked to set
        // DBMOD back to 0, so the style writes and conversions above do not mark the drawing as
        // changed.
        if (isModified == 0)
        {
            var db = _doc.Database;
            DbModClass.acdbSetDbmod(ref db, 0);
        }
    }

    /// <summary>
    /// Sets the static flag for U, MOVE or STRETCH by exact global command name and ignores all
    /// other commands. A flag stays set until the ended, failed or cancelled handler clears it.
    /// </summary>
    private void doc_OnCommandWillStart(object sender, CommandEventArgs e)
    {
        if (e.GlobalCommandName.Equals("U"))
        {
            Undoing = true;
            return;
        }

        if (e.GlobalCommandName.Equals("MOVE"))
        {
            Moving = true;
            return;
        }

        if (e.GlobalCommandName.Equals("STRETCH"))
        {
            Stretch = true;
            return;
        }
    }

    /// <summary>
    /// Clears the flag of the command that finished; the failed and cancelled handlers do the same,
    /// so no flag stays set after an aborted command.
    /// </summary>
    private void doc_OnCommandEnded(object sender, CommandEventArgs e)
    {
        if (e.GlobalCommandName.Equals("U"))
        {
            Undoing = false;
            return;
        }

        if (e.GlobalCommandName.Equals("MOVE"))
        {
            Moving = false;
            return;
        }

        if (e.GlobalCommandName.Equals("STRETCH"))
        {
            Stretch = false;
            return;
        }
    }

    /// <summary>
    /// Mirrors doc_OnCommandEnded for a command that failed, clearing the same flag for U, MOVE or
    /// STRETCH.
    /// </summary>
    private void doc_OnCommandFailed(object sender, CommandEventArgs e)
    {
        if (e.GlobalCommandName.Equals("U"))
        {
            Undoing = false;
            return;
        }

        if (e.GlobalCommandName.Equals("MOVE"))
        {
            Moving = false;
            return;
        }

        if (e.GlobalCommandName.Equals("STRETCH"))
        {
            Stretch = false;
            return;
        }
    }

    /// <summary>
    /// Mirrors doc_OnCommandEnded for a cancelled command, so Moving or Stretch cannot stay true
    /// and keep recomputing level marks after the user cancels.
    /// </summary>
    private void doc_OnCommandCancelled(object sender, CommandEventArgs e)
    {
        if (e.GlobalCommandName.Equals("U"))
        {
            Undoing = false;
            return;
        }

        if (e.GlobalCommandName.Equals("MOVE"))
        {
            Moving = false;
            return;
        }

        if (e.GlobalCommandName.Equals("STRETCH"))
        {
            Stretch = false;
            return;
        }
    }
}
