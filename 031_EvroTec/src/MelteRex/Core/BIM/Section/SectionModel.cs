/*
 * Describes one section or elevation cut: its name, cut line, directions, height limits, hatch
 * flag, five geometry styles, and the handles of its block reference and markers. It converts to
 * and from a flat ResultBuffer for storage in an Xrecord. ToResultBuffer writes the fields in a
 * fixed order and FromResultBuffer reads them back in that same order through a shared index, so
 * the two must be changed together. Marker handles are kept as one pipe-joined string.
 */
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace MelteRex.Core.BIM.Section;

public sealed class SectionModel
{
    public const string XRecordKey   = "BIM_SECTION";
    public const string SuffixSec    = "_SEC";
    public const string SuffixElv    = "_ELV";

    /// <summary>
    /// For example, Name "A" with ViewType Section gives "A_SEC"; any other view type gets "_ELV".
    /// </summary>
    public string OutputLayerName =>
        Name + (ViewType == SectionViewType.Section ? SuffixSec : SuffixElv);

    public string Name { get; set; } = string.Empty;
    public SectionViewType ViewType { get; set; }
    public Point3d CutStart { get; set; }
    public Point3d CutEnd { get; set; }
    public Vector3d ViewingDirection { get; set; }
    public Vector3d VerticalDirection { get; set; } = Vector3d.ZAxis;
    public double HeightAbove { get; set; } = 4000.0;
    public double HeightBelow { get; set; } = 1.0;
    public bool GenerateHatch { get; set; } = true;
    public SectionGeometryStyle BoundaryStyle { get; set; } = SectionGeometryStyle.DefaultBoundary();
    public SectionGeometryStyle FillStyle { get; set; } = SectionGeometryStyle.DefaultFill();
    public SectionGeometryStyle BackgroundStyle { get; set; } = SectionGeometryStyle.DefaultBackground();
    public SectionGeometryStyle ForegroundStyle { get; set; } = SectionGeometryStyle.DefaultForeground();
    public SectionGeometryStyle TangencyStyle { get; set; } = SectionGeometryStyle.DefaultTangency();
    public string BlockRefHandle { get; set; } = string.Empty;
    public string MarkerHandles { get; set; } = string.Empty;

    public System.Collections.Generic.IEnumerable<string> GetMarkerHandles()
    {
        // Empty pieces from leading, trailing or doubled separators are dropped, and an empty
        // string yields no handles.
        if (!string.IsNullOrEmpty(MarkerHandles))
            return MarkerHandles.Split('|', StringSplitOptions.RemoveEmptyEntries);
        return Array.Empty<string>();
    }

    public void SetMarkerHandles(System.Collections.Generic.IEnumerable<string> handles)
    {
        MarkerHandles = string.Join("|", handles);
    }

    /// <summary>
    /// A full buffer holds 49 values: name, view type, 6 coordinates for the cut, 6 for the
    /// directions, 2 heights and the hatch flag (17), then five styles of 6 values each (47), then
    /// the two handle strings.
    /// </summary>
    public ResultBuffer ToResultBuffer()
    {
        var rb = new ResultBuffer();
        rb.Add(Tv(DxfCode.Text,      Name));
        rb.Add(Tv(DxfCode.Int16,     (short)ViewType));
        AppendPoint(rb, CutStart);
        AppendPoint(rb, CutEnd);
        AppendVector(rb, ViewingDirection);
        AppendVector(rb, VerticalDirection);
        rb.Add(Tv(DxfCode.Real,      HeightAbove));
        rb.Add(Tv(DxfCode.Real,      HeightBelow));
        rb.Add(Tv(DxfCode.Int16,     (short)(GenerateHatch ? 1 : 0)));
        AppendStyle(rb, BoundaryStyle);
        AppendStyle(rb, FillStyle);
        AppendStyle(rb, BackgroundStyle);
        AppendStyle(rb, ForegroundStyle);
        AppendStyle(rb, TangencyStyle);
        // Null handle strings are written as empty text so the buffer keeps its length.
        rb.Add(Tv(DxfCode.Text,      BlockRefHandle ?? string.Empty));
        rb.Add(Tv(DxfCode.Text,      MarkerHandles  ?? string.Empty));
        return rb;
    }

    public static SectionModel? FromResultBuffer(ResultBuffer rb)
    {
        if (rb == null) return null;
        var v = rb.AsArray();
        // Buffers with fewer than 45 values are rejected at once; any other short or mistyped
        // buffer throws inside the try and also yields null rather than a partial model.
        if (v.Length < 45) return null;
        try
        {
            int i = 0;
            // Object initializers run in textual order and C# evaluates arguments left to right,
            // so each reader advances i in exactly the write order.
            var model = new SectionModel
            {
                Name               = S(v, ref i),
                ViewType           = (SectionViewType)I16(v, ref i),
                CutStart           = ReadPoint(v, ref i),
                CutEnd             = ReadPoint(v, ref i),
                ViewingDirection   = ReadVector(v, ref i),
                VerticalDirection  = ReadVector(v, ref i),
                HeightAbove        = D(v, ref i),
                HeightBelow        = D(v, ref i),
                GenerateHatch      = I16(v, ref i) == 1,
                BoundaryStyle      = ReadStyle(v, ref i),
                FillStyle          = ReadStyle(v, ref i),
                BackgroundStyle    = ReadStyle(v, ref i),
                ForegroundStyle    = ReadStyle(v, ref i),
                TangencyStyle      = ReadStyle(v, ref i),
                BlockRefHandle     = S(v, ref i),
                MarkerHandles      = v.Length > i ? S(v, ref i) : string.Empty
            };
            return model;
        }
        catch
        {
            return null;
        }
    }

    // ---- serialization helpers ----

    private static TypedValue Tv(DxfCode code, object val) => new((int)code, val);

    private static void AppendPoint(ResultBuffer rb, Point3d p)
    {
        rb.Add(Tv(DxfCode.Real, p.X));
        rb.Add(Tv(DxfCode.Real, p.Y));
        rb.Add(Tv(DxfCode.Real, p.Z));
    }

    private static void AppendVector(ResultBuffer rb, Vector3d v)
    {
        rb.Add(Tv(DxfCode.Real, v.X));
        rb.Add(Tv(DxfCode.Real, v.Y));
        rb.Add(Tv(DxfCode.Real, v.Z));
    }

    private static void AppendStyle(ResultBuffer rb, SectionGeometryStyle s)
    {
        rb.Add(Tv(DxfCode.Int16, s.ColorIndex));
        rb.Add(Tv(DxfCode.Text,  s.LayerName));
        rb.Add(Tv(DxfCode.Text,  s.Linetype));
        rb.Add(Tv(DxfCode.Int16, s.LineweightValue));
        // Booleans are stored as Int16 1 or 0, and the readers treat only 1 as true.
        rb.Add(Tv(DxfCode.Int16, (short)(s.Visible     ? 1 : 0)));
        rb.Add(Tv(DxfCode.Int16, (short)(s.HiddenLine  ? 1 : 0)));
    }

    /// <summary>
    /// These casts throw when a value has a different type than expected, and FromResultBuffer
    /// turns that into null.
    /// </summary>
    private static string    S(TypedValue[] v, ref int i) => (string)v[i++].Value;
    private static short     I16(TypedValue[] v, ref int i) => (short)v[i++].Value;
    private static double    D(TypedValue[] v, ref int i) => (double)v[i++].Value;
    private static Point3d   ReadPoint(TypedValue[] v, ref int i) => new(D(v, ref i), D(v, ref i), D(v, ref i));
    private static Vector3d  ReadVector(TypedValue[] v, ref int i) => new(D(v, ref i), D(v, ref i), D(v, ref i));

    private static SectionGeometryStyle ReadStyle(TypedValue[] v, ref int i) => new()
    {
        ColorIndex      = I16(v, ref i),
        LayerName       = S(v, ref i),
        Linetype        = S(v, ref i),
        LineweightValue = I16(v, ref i),
        Visible         = I16(v, ref i) == 1,
        HiddenLine      = I16(v, ref i) == 1
    };
}
