using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// A 2D plot profile: how BIM_PLOT turns the exploded "_EXP" geometry into the plot block (colour mode,
/// output layers by suffix or by wildcard mapping). Stored as an Xrecord by PlotProfileRepository.
/// </summary>
public sealed class PlotProfile
{
    public string Name { get; private set; } = "DEFAULT";
    public string Description { get; private set; } = "";
    public PlotColorMode ColorMode { get; private set; } = PlotColorMode.Resolved;
    public PlotOutputMode OutputMode { get; private set; } = PlotOutputMode.Suffix;
    public string Suffix { get; private set; } = "";
    public string FallbackSuffix { get; private set; } = "";
    public IReadOnlyList<(string Pattern, string DestLayer)> LayerMap => _layerMap;
    private readonly List<(string Pattern, string DestLayer)> _layerMap = new();

    /// <summary>The built-in profile: resolved colours, entities keep their own layer.</summary>
    public static PlotProfile Default => new PlotProfile { Name = "DEFAULT", Description = "Profilo predefinito" };

    public static ProfileBuilder Builder => new ProfileBuilder();

    /// <summary>The layer an entity of <paramref name="sourceLayer"/> goes to in the plot block.</summary>
    public string ResolveLayer(string sourceLayer)
    {
        if (OutputMode == PlotOutputMode.Suffix) return sourceLayer + Suffix;
        foreach (var (pattern, dest) in _layerMap)
            if (Regex.IsMatch(sourceLayer, "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase)) return dest;
        return sourceLayer + FallbackSuffix;
    }

    public ResultBuffer Serialize()
    {
        var rb = new ResultBuffer(
            new TypedValue((int)DxfCode.Text, Name),
            new TypedValue((int)DxfCode.Text, Description),
            new TypedValue((int)DxfCode.Int16, (short)ColorMode),
            new TypedValue((int)DxfCode.Int16, (short)OutputMode),
            new TypedValue((int)DxfCode.Text, Suffix),
            new TypedValue((int)DxfCode.Text, FallbackSuffix));
        foreach (var (pattern, dest) in _layerMap)
        {
            rb.Add(new TypedValue((int)DxfCode.Text, pattern));
            rb.Add(new TypedValue((int)DxfCode.Text, dest));
        }
        return rb;
    }

    /// <summary>The profile read back from <see cref="Serialize"/>; null when the data is not a profile.</summary>
    public static PlotProfile? Deserialize(ResultBuffer? data)
    {
        if (data == null) return null;
        var v = data.AsArray();
        if (v.Length < 6) return null;
        var p = new PlotProfile
        {
            Name = Convert.ToString(v[0].Value, CultureInfo.InvariantCulture) ?? "",
            Description = Convert.ToString(v[1].Value, CultureInfo.InvariantCulture) ?? "",
            ColorMode = (PlotColorMode)Convert.ToInt32(v[2].Value, CultureInfo.InvariantCulture),
            OutputMode = (PlotOutputMode)Convert.ToInt32(v[3].Value, CultureInfo.InvariantCulture),
            Suffix = Convert.ToString(v[4].Value, CultureInfo.InvariantCulture) ?? "",
            FallbackSuffix = Convert.ToString(v[5].Value, CultureInfo.InvariantCulture) ?? "",
        };
        for (int i = 6; i + 1 < v.Length; i += 2)
            p._layerMap.Add((Convert.ToString(v[i].Value, CultureInfo.InvariantCulture) ?? "", Convert.ToString(v[i + 1].Value, CultureInfo.InvariantCulture) ?? ""));
        return string.IsNullOrEmpty(p.Name) ? null : p;
    }

    public sealed class ProfileBuilder
    {
        private readonly PlotProfile _p = new PlotProfile();
        public ProfileBuilder WithName(string name) { _p.Name = name; return this; }
        public ProfileBuilder WithDescription(string description) { _p.Description = description ?? ""; return this; }
        public ProfileBuilder WithColorMode(PlotColorMode mode) { _p.ColorMode = mode; return this; }
        public ProfileBuilder WithOutputMode(PlotOutputMode mode) { _p.OutputMode = mode; return this; }
        public ProfileBuilder WithSuffix(string suffix) { _p.Suffix = suffix ?? ""; return this; }
        public ProfileBuilder WithFallbackSuffix(string suffix) { _p.FallbackSuffix = suffix ?? ""; return this; }
        public ProfileBuilder MapLayer(string pattern, string destLayer) { _p._layerMap.Add((pattern, destLayer)); return this; }
        public PlotProfile Build() => _p;
    }
}
