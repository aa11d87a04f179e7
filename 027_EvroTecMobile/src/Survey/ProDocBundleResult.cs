/*
 * Immutable result of building a ProDoc from an ANLZ. The constructor stores the output path, the
 * observation, image and transcript counts, and the warnings list in get-only properties. None of
 * these change after construction.
 */
using System.Collections.Generic;

namespace EvroTec.Mobile.Survey;

/// <summary>Esito della creazione di un ProDoc da ANLZ.</summary>
public sealed class ProDocBundleResult
{
    public ProDocBundleResult(string outputPath, int observations, int images, int transcripts,
        IReadOnlyList<string> warnings)
    {
        OutputPath = outputPath;
        Observations = observations;
        Images = images;
        Transcripts = transcripts;
        Warnings = warnings;
    }

    public string OutputPath { get; }
    public int Observations { get; }
    public int Images { get; }
    public int Transcripts { get; }
    public IReadOnlyList<string> Warnings { get; }
}
