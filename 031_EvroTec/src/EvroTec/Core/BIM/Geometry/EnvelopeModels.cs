namespace EvroTec.Core.BIM.Geometry
{
    using Autodesk.AutoCAD.DatabaseServices;

    /// <summary>
    /// Diagnostic counters describing the cleanup steps applied while building a building envelope.
    /// </summary>
    public sealed class EnvelopeStats
    {
        /// <summary>Number of footprints (closed loops) in the input set.</summary>
        public int FootprintCount { get; set; }

        /// <summary>Sum of every footprint's own area.</summary>
        public double FootprintAreaSum { get; set; }

        /// <summary>Union area of the footprints.</summary>
        public double UnionArea { get; set; }

        /// <summary>Self/multi-intersection edge pairs that had to be split before unioning.</summary>
        public int ExplodedEdges { get; set; }

        /// <summary>Number of input loops.</summary>
        public int LoopCount { get; set; }

        /// <summary>Top-level connected components in the unioned ring.</summary>
        public int TopLevelCount { get; set; }

        /// <summary>Interior holes in the unioned result.</summary>
        public int HoleCount { get; set; }

        /// <summary>Vertex count of the final ring.</summary>
        public int RingVertices { get; set; }

        /// <summary>Area of the final ring.</summary>
        public double RingArea { get; set; }

        /// <summary>Vertex count of the convex hull.</summary>
        public int HullPoints { get; set; }

        /// <summary>Vertex count of the envelope boundary.</summary>
        public int EnvelopeVertices { get; set; }

        /// <summary>Area of the envelope boundary.</summary>
        public double EnvelopeArea { get; set; }

        /// <summary>Plain-language reason trail.</summary>
        public global::System.Collections.Generic.List<string> Notes { get; } = new global::System.Collections.Generic.List<string>();
    }

    /// <summary>
    /// Result of building a building envelope: the cleaned ring (<see cref="Ring"/>) and the
    /// envelope boundary (<see cref="Envelope"/>).
    /// </summary>
    public sealed class EnvelopeResult : global::System.IDisposable
    {
        /// <summary>Which mode was used.</summary>
        public EnvelopeMode Mode { get; internal set; }

        /// <summary>Which safety fallback fired, if any.</summary>
        public EnvelopeFallback Fallback { get; internal set; }

        /// <summary>Human-readable note about <see cref="Fallback"/>.</summary>
        public string FallbackDetail { get; internal set; }

        /// <summary>Built ring.</summary>
        public Polyline Ring { get; internal set; }

        /// <summary>Envelope boundary.</summary>
        public Polyline Envelope { get; internal set; }

        /// <summary>Error message on failure.</summary>
        public string Error { get; internal set; }

        /// <summary>Releases <see cref="Ring"/>/<see cref="Envelope"/> if still alive.</summary>
        public void Dispose()
        {
            // Disposing only while IsDisposed is false lets Dispose run more than once, and it
            // also covers a shape the caller already released on its own.
            if (Ring != null && !Ring.IsDisposed) Ring.Dispose();
            // Envelope is released on its own check, so a null or already disposed Ring never
            // stops it from being freed.
            if (Envelope != null && !Envelope.IsDisposed) Envelope.Dispose();
            // Clearing both references means a second Dispose call finds nulls and does nothing.
            // Callers that read Ring or Envelope after disposal get null rather than a dead
            // object, so any shape they need must be taken out or copied first.
            Ring = null;
            Envelope = null;
        }
    }
}
