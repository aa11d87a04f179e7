using System.Buffers.Binary;

namespace Analist.SlamImport;

/// <summary>LAS point-cloud tone mapping - levels gain to black/white percentile plus gamma, the same for each channel,
/// plus optional saturation and brightness. Saves the same points back to a new LAS, so it stays visible
/// in Analist's viewer, catalog and panorama. LAS colours are unsigned 16-bit (0..65535) and are scaled
/// to 0..255 for the mapping.</summary>
public sealed class ToneSettings
{
	/// <summary>Black/white percentiles for levels gain (clip fraction each end).</summary>
	public double BlackPercentile { get; set; } = 0.01;
	public double WhitePercentile { get; set; } = 0.995;
	/// <summary>Apply levels gain first (recommended - the black point lands on true black).</summary>
	public bool Levels { get; set; } = true;
	/// <summary>Cap on the stretch when the scan is noisy (low percentile near zero).</summary>
	public double MaxLevelsGain { get; set; } = 1.5;
	/// <summary>Target median when gamma is automatic (bright end).</summary>
	public double TargetMedian { get; set; } = 120;
	/// <summary>Above this levelled mid-tone median, darken via gamma towards TargetMedian.</summary>
	public double AutoGammaAbove { get; set; } = 130;
	public double MaxGamma { get; set; } = 1.8;
	/// <summary>Below this, lighten (some gamma); between these two bounds the scene is left alone.</summary>
	public double AutoGammaBelow { get; set; } = 60;
	public double DarkTargetMedian { get; set; } = 80;
	public double MinGamma { get; set; } = 0.45;
	/// <summary>null = auto.</summary>
	public double? ManualGamma { get; set; }
	/// <summary>Saturation about the luminance (1 leaves colours untouched).</summary>
	public double Saturation { get; set; } = 1.2;
	/// <summary>Final brightness multiplier (1 = unchanged).</summary>
	public double Brightness { get; set; } = 1;
}

/// <summary>Per-channel tone map: subtract lo, scale, power (gamma), then optional brightness and saturation.</summary>
public readonly record struct ToneParams(double Lo, double Scale, double Gamma, double Saturation, double Brightness);

public static class ToneMapper
{
	/// <summary>Fits a shared (non-colour-cast) map from the scene's luminance quantiles.</summary>
	/// <param name="sortedLum">Point luminance samples (0..255), sorted ascending.</param>
	public static ToneParams Fit(IReadOnlyList<double> sortedLum, ToneSettings s)
	{
		// With no samples the result is an identity levels and gamma map, and only saturation and
		// brightness still apply.
		if (sortedLum.Count == 0) return new ToneParams(0, 1, 1, s.Saturation, s.Brightness);
		double lo = 0, scale = 1;
		if (s.Levels )
		{
			// The percentile sets an index into the sorted samples, truncated. For example, 0.01
			// of 1001 samples gives index 10.
			var lo0 = sortedLum[(int)(s.BlackPercentile * (sortedLum.Count - 1))];
			var hi0 = sortedLum[(int)(s.WhitePercentile * (sortedLum.Count - 1))];
			// The map is only applied when the spread is over 10 levels, because a narrower spread
			// would give a very large gain. For example, lo0 20 and hi0 220 give 255/200 = 1.275,
			// which is under the 1.5 cap.
			if (hi0 - lo0 > 10 ) { lo = lo0; scale = Math.Min(255.0 / (hi0 - lo0), s.MaxLevelsGain); }
		}
		// Mid-tones are measured after the levels map, so gamma works on what the viewer will see.
		// Clamping to 1..254 keeps Log(med/255) away from zero and below zero, so the gamma ratio
		// stays finite and positive.
		var med = Math.Clamp((sortedLum[sortedLum.Count / 2] - lo) * scale, 1, 254);
		var gamma = s.ManualGamma
			?? (med > s.AutoGammaAbove ? Math.Clamp(Math.Log(s.TargetMedian / 255) / Math.Log(med / 255), 1, s.MaxGamma)
			   : med < s.AutoGammaBelow ? Math.Clamp(Math.Log(s.DarkTargetMedian / 255) / Math.Log(med / 255), s.MinGamma, 1)
			   : 1);
		return new ToneParams(lo, scale, gamma, s.Saturation, s.Brightness);
	}

	/// <summary>Applies the map to a colour (0..255 channels); the same map for R, G and B (shared look).</summary>
	public static void Apply( ref double r, ref double g, ref double b, in ToneParams p )
	{
		r = Math.Clamp((r - p.Lo) * p.Scale, 0, 255);
		g = Math.Clamp((g - p.Lo) * p.Scale, 0, 255);
		b = Math.Clamp((b - p.Lo) * p.Scale, 0, 255);
		if (p.Gamma != 1 )
		{
			var gamma = p.Gamma;
			// Channels here are already clamped to 0..255, so Pow always gets a base in 0..1.
			r = 255 * Math.Pow(r / 255, gamma); g = 255 * Math.Pow(g / 255, gamma); b = 255 * Math.Pow(b / 255, gamma);
		}
		// Brightness is applied after gamma and before saturation, so the saturation pivot L is
		// the luminance of the brightened colour.
		if (p.Brightness != 1) { r *= p.Brightness; g *= p.Brightness; b *= p.Brightness; }
		if (p.Saturation != 1 )
		{
			var L = 0.299 * r + 0.587 * g + 0.114 * b;
			r = L + (r - L) * p.Saturation; g = L + (g - L) * p.Saturation; b = L + (b - L) * p.Saturation;
		}
		// Saturation about L can push channels outside 0..255, and so can brightness above 1, so
		// the final clamp keeps the later ushort casts in range.
		r = Math.Clamp(r, 0, 255); g = Math.Clamp(g, 0, 255); b = Math.Clamp(b, 0, 255);
	}

	/// <summary>Retones an existing LAS 1.2 format-3 file (34-byte records): copies it, then
	/// rewrites the RGB of every point in the copy with the fitted map. Returns the map summary for the log.</summary>
	public static string RetoneLas(string inPath, string outPath, ToneSettings s)
	{
		// The file is copied first so the input is never modified, and every byte outside the RGB
		// fields carries over unchanged.
		File.Copy(inPath, outPath, overwrite: true);
		using var fs = new FileStream(outPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None, 1 << 20);
		var hdr = new byte[227];
		fs.ReadExactly(hdr);
		// The header fields are read at fixed offsets, and a point format and record length other
		// than 3 and 34 are rejected before any point is touched.
		var pointDataOffset = BinaryPrimitives.ReadUInt32LittleEndian(hdr.AsSpan(96));
		var recLen = BinaryPrimitives.ReadUInt16LittleEndian(hdr.AsSpan(105));
		var count = BinaryPrimitives.ReadUInt32LittleEndian(hdr.AsSpan(107));
		var format = hdr[104];
		if (format != 3 || recLen != 34) throw new InvalidDataException($"Only LAS point format 3 (34-byte records) is supported (found format {format}, record length {recLen}).");
		// Pass 1: luminance samples (every 7th point) for the fit.
		var buffer = new byte[recLen * 4096];
		var samples = new List<double>();
		for (long done = 0; done < (long)count; done += 4096)
		{
			var n = (int)Math.Min(4096, (long)count - done);
			fs.Position = pointDataOffset + done * recLen;
			fs.ReadExactly(buffer, 0, n * recLen);
			// Sampling every 7th point counts from the start of each 4096-point block, so a
			// partial last block still contributes its first point.
			for (var k = 0; k < n; k += 7 )
			{
				// RGB sits at byte 28 of each 34-byte record, as three little-endian ushorts.
				var rr = k * recLen + 28;
				// 16-bit colour divided by 257 maps 65535 exactly to 255. The luminance here is a
				// plain RGB mean, not the weighted L used in Apply.
				samples.Add((BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(rr)) + BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(rr + 2)) + BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(rr + 4))) / 3.0 / 257);
			}
		}
		samples.Sort();
		var p = Fit(samples, s);
		// Pass 2: rewrite RGB in place.
		for (long done = 0; done < (long)count; done += 4096)
		{
			var n = (int)Math.Min(4096, (long)count - done);
			fs.Position = pointDataOffset + done * recLen;
			fs.ReadExactly(buffer, 0, n * recLen);
			for (var k = 0; k < n; k++ )
			{
				var rr = k * recLen + 28;
				double r = BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(rr)) / 257.0, g = BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(rr + 2)) / 257.0, b = BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(rr + 4)) / 257.0;
				Apply(ref r, ref g, ref b, p);
				// Multiplying by 257 reverses the scaling, and Apply's clamp to 255 keeps the
				// result at or below 65535.
				BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(rr), (ushort)Math.Round(r * 257));
				BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(rr + 2), (ushort)Math.Round(g * 257));
				BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(rr + 4), (ushort)Math.Round(b * 257));
			}
			// The position is rewound because ReadExactly advanced past the block, and the write
			// must overwrite the same records.
			fs.Position = pointDataOffset + done * recLen;
			fs.Write(buffer, 0, n * recLen);
		}
		return $"Retone {count} points: levels lo {p.Lo:F0} gain {p.Scale:F2}, gamma {p.Gamma:F2}, saturation {p.Saturation:F2}, brightness {p.Brightness:F2}";
	}
}
