/*
 * Saves and loads dimensioning settings as indented UTF-8 JSON, with lengths stored in millimetres
 * so a file carries over between drawings in different units. Export fills a DTO from the
 * parameters, adds values from the named dimension style when the drawing has one, and writes the
 * file. Import reads the file, writes its style values into a dimension style record named
 * EVROTEC_DIM, creating it if needed, and returns parameters with lengths converted back to
 * drawing units. Both work inside the caller's transaction, so Import's changes to the drawing
 * persist only if the caller commits it.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MelteRex.Core.BIM.Dimensioning;

namespace MelteRex.Commands;

/// <summary>
/// JSON .evrotec-dim — slået til mm (tegnings-uafhængig).
/// </summary>
internal static class BimDimStyleSerializer
{
    public const string FileExtension = ".evrotec-dim";
    public const string FileFilter = "EvroTec Dim Style (*.evrotec-dim)|*.evrotec-dim";

    /// <summary>
    /// Shared by both directions; WriteIndented affects only Export's output.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOpts = new() { WriteIndented = true };

    public static void Export(Database db, Transaction tr, BimDimParams p, string filePath, string description = "")
    {
        // Style fields not set below keep the DTO defaults, so a missing style still exports, for
        // example with dimtxt_mm 2.5.
        var dto = new BimDimStyleDto
        {
            Description = description,
            StyleName = p.DimStyleName,
            BaseOffsetMm = BimUnitConverter.ToMillimeters(db, p.BaseOffset),
            LayerSpacingMm = BimUnitConverter.ToMillimeters(db, p.LayerSpacing),
            Hierarchy = (int)p.Hierarchy,
            IncludeOpenings = p.IncludeOpenings,
            IncludeGrid = p.IncludeGrid,
            IncludeStructural = p.IncludeStructural,
            QuadrantMode = p.QuadrantMode,
        };

        var table = (DimStyleTable)tr.GetObject(db.DimStyleTableId, OpenMode.ForRead);
        if (table.Has(p.DimStyleName))
        {
            var rec = (DimStyleTableRecord)tr.GetObject(table[p.DimStyleName], OpenMode.ForRead);
            // Only lengths pass through the unit converter; Dimtad, Dimlunit and Dimdec are
            // unitless codes copied as they are.
            dto.DimtxtMm = BimUnitConverter.ToMillimeters(db, rec.Dimtxt);
            dto.DimgapMm = BimUnitConverter.ToMillimeters(db, rec.Dimgap);
            dto.DimexoMm = BimUnitConverter.ToMillimeters(db, rec.Dimexo);
            dto.DimexeMm = BimUnitConverter.ToMillimeters(db, rec.Dimexe);
            dto.DimasszMm = BimUnitConverter.ToMillimeters(db, rec.Dimasz);
            dto.Dimtad = rec.Dimtad;
            dto.Dimlunit = rec.Dimlunit;
            dto.Dimdec = rec.Dimdec;
        }

        var json = JsonSerializer.Serialize(dto, JsonOpts);
        File.WriteAllText(filePath, json, System.Text.Encoding.UTF8);
    }

    public static BimDimParams Import(Database db, Transaction tr, string filePath, Extents2d selectionBox)
    {
        var json = File.ReadAllText(filePath, System.Text.Encoding.UTF8);
        // A file holding the JSON literal null falls back to all defaults, and keys missing from
        // the file keep the DTO initializer values; malformed JSON throws instead.
        var dto = JsonSerializer.Deserialize<BimDimStyleDto>(json, JsonOpts) ?? new BimDimStyleDto();

        // Runs before the parameters are built, so the style exists in the drawing when they are
        // used.
        ApplyToDatabase(db, tr, dto);

        // The style name is always EVROTEC_DIM here, matching the record ApplyToDatabase writes,
        // whatever styleName the file holds.
        return new BimDimParams(
            selectionBox,
            (DimHierarchy)dto.Hierarchy,
            BimUnitConverter.ToDrawingUnits(db, dto.BaseOffsetMm),
            BimUnitConverter.ToDrawingUnits(db, dto.LayerSpacingMm),
            "EVROTEC_DIM",
            dto.IncludeOpenings,
            dto.IncludeGrid,
            dto.IncludeStructural,
            null,
            dto.QuadrantMode,
            default(Point2d?));
    }

    public static string SuggestExportPath(Database db)
    {
        // An unsaved drawing may have an empty file name, which File.Exists rejects, sending the
        // suggestion to My Documents.
        var path = db.Filename ?? "";
        if (!File.Exists(path))
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "EvroTec_DimStyle.evrotec-dim");

        // Otherwise the suggestion sits beside the drawing with its base name, such as Plan.dwg
        // giving Plan.evrotec-dim.
        return Path.Combine(
            Path.GetDirectoryName(path)!,
            Path.GetFileNameWithoutExtension(path) + FileExtension);
    }

    private static void ApplyToDatabase(Database db, Transaction tr, BimDimStyleDto dto)
    {
        // Opened for read first; the table is upgraded only when a new record must be added.
        var dimTable = (DimStyleTable)tr.GetObject(db.DimStyleTableId, OpenMode.ForRead);
        DimStyleTableRecord rec;
        if (dimTable.Has("EVROTEC_DIM"))
            rec = (DimStyleTableRecord)tr.GetObject(dimTable["EVROTEC_DIM"], OpenMode.ForWrite);
        else
        {
            // Adding a record writes to the table, which requires write access.
            dimTable.UpgradeOpen();
            rec = new DimStyleTableRecord { Name = "EVROTEC_DIM" };
            dimTable.Add(rec);
            // Registers the new record with the transaction so it is committed or discarded along
            // with the caller's other changes.
            tr.AddNewlyCreatedDBObject(rec, true);
        }

        // Every listed value is overwritten, including on an existing EVROTEC_DIM record, with
        // lengths converted from millimetres to the drawing's units.
        rec.Dimtxt = BimUnitConverter.ToDrawingUnits(db, dto.DimtxtMm);
        rec.Dimgap = BimUnitConverter.ToDrawingUnits(db, dto.DimgapMm);
        rec.Dimexo = BimUnitConverter.ToDrawingUnits(db, dto.DimexoMm);
        rec.Dimexe = BimUnitConverter.ToDrawingUnits(db, dto.DimexeMm);
        rec.Dimasz = BimUnitConverter.ToDrawingUnits(db, dto.DimasszMm);
        rec.Dimtad = dto.Dimtad;
        rec.Dimlunit = dto.Dimlunit;
        rec.Dimdec = dto.Dimdec;
    }
}

/// <summary>
/// JsonPropertyName fixes the key names in the file, and the property initializers act as defaults
/// for any key a file leaves out.
/// </summary>
internal sealed class BimDimStyleDto
{
    [JsonPropertyName("version")]
    public int Version { get; set; } = 1;

    [JsonPropertyName("styleName")]
    public string StyleName { get; set; } = "EVROTEC_DIM";

    [JsonPropertyName("description")]
    public string Description { get; set; } = "";

    [JsonPropertyName("dimtxt_mm")]
    public double DimtxtMm { get; set; } = 2.5;

    [JsonPropertyName("dimgap_mm")]
    public double DimgapMm { get; set; } = 1.0;

    [JsonPropertyName("dimexo_mm")]
    public double DimexoMm { get; set; } = 1.5;

    [JsonPropertyName("dimexe_mm")]
    public double DimexeMm { get; set; } = 1.5;

    [JsonPropertyName("dimasz_mm")]
    public double DimasszMm { get; set; } = 2.0;

    [JsonPropertyName("dimtad")]
    public int Dimtad { get; set; } = 1;

    [JsonPropertyName("dimlunit")]
    public int Dimlunit { get; set; } = 2;

    [JsonPropertyName("dimdec")]
    public int Dimdec { get; set; }

    [JsonPropertyName("baseOffset_mm")]
    public double BaseOffsetMm { get; set; } = 800;

    [JsonPropertyName("layerSpacing_mm")]
    public double LayerSpacingMm { get; set; } = 600;

    /// <summary>
    /// Holds the integer value of DimHierarchy, cast back to the enum on Import.
    /// </summary>
    [JsonPropertyName("hierarchy")]
    public int Hierarchy { get; set; } = 13;

    [JsonPropertyName("includeOpenings")]
    public bool IncludeOpenings { get; set; } = true;

    [JsonPropertyName("includeGrid")]
    public bool IncludeGrid { get; set; }

    [JsonPropertyName("includeStructural")]
    public bool IncludeStructural { get; set; }

    [JsonPropertyName("quadrantMode")]
    public bool QuadrantMode { get; set; } = true;
}
