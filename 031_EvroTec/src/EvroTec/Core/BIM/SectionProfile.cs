/*
 * Holds the data for a cross-section profile, which is either a circle given by its radius or a 2D
 * polyline of vertices with optional bulges. Each constructor checks the name, rejects bad
 * geometry and computes Bounds once, and Width, Height and the printed summary read from that.
 * ApproximateArea and HasArcs are worked out from the stored radius or vertices each time they are
 * read. StyleParseResult pairs either a finished profile or an error message with the line number
 * it came from.
 */
using System;
using System.Collections.Generic;

namespace EvroTec.Core.BIM
{
    public enum SectionProfileType
    {
        Circle = 0,
        Polyline = 1,
    }

    public enum SectionProfileSource
    {
        File = 0,
        PolylineImported = 1,
        Interno = 2,
    }

    /// <summary>
    /// Rappresenta un vertice della polilinea, con bulge opzionale.
    ///
    /// Bulge (formato DXF/AutoCAD): <c>tan(θ/4)</c> dove <c>θ</c> è l'angolo
    /// con cui si curva il segmento:
    ///   bulge = 0    → segmento rettilineo
    ///   bulge &gt; 0  → arco in senso antiorario
    ///   bulge &lt; 0  → arco in senso orario
    /// </summary>
    public readonly struct ProfileVertex : IEquatable<ProfileVertex>
    {
        public double X { get; }
        public double Y { get; }
        public double Bulge { get; }

        public ProfileVertex(double x, double y, double bulge = 0.0)
        {
            X = x; Y = y; Bulge = bulge;
        }

        /// <summary>
        /// A bulge must be larger than 1e-9 in magnitude to count as an arc, the same tolerance
        /// Equals uses, so a bulge of 1e-10 is a straight segment.
        /// </summary>
        public bool HasArc => Math.Abs(Bulge) > 1e-9;

        /// <summary>
        /// Each component is compared with an absolute tolerance of 1e-9, so vertices that differ
        /// by 5e-10 in X are equal.
        /// </summary>
        public bool Equals(ProfileVertex other) =>
            Math.Abs(X - other.X) < 1e-9 &&
            Math.Abs(Y - other.Y) < 1e-9 &&
            Math.Abs(Bulge - other.Bulge) < 1e-9;

        public override bool Equals(object obj) => obj is ProfileVertex o && Equals(o);
        /// <summary>
        /// The hash rounds X and Y to 6 decimals and the bulge to 9, so for example X = 1.23456789
        /// hashes as 1.234568.
        /// </summary>
        public override int GetHashCode() =>
            HashCode.Combine(Math.Round(X, 6), Math.Round(Y, 6), Math.Round(Bulge, 9));
        public override string ToString() =>
            HasArc ? $"({X:F3}, {Y:F3}) bulge={Bulge:F6}" : $"({X:F3}, {Y:F3})";
    }

    /// <summary>
    /// Rappresenta uno stile di profilo identificato da un nome unico.
    /// Supporta sia profili tondi sia polilinee 2D in millimetri.
    /// </summary>
    public sealed class SectionProfile
    {
        public string Name { get; }
        public string Description { get; }
        public SectionProfileType Type { get; }
        public SectionProfileSource Source { get; }

        // Raggio (Circle, mm). Per i profili polilinea resta 0.
        public double Radius { get; }

        // Vertici in coordinate locali (Polyline). Vuoto per i profili Circle.
        public IReadOnlyList<ProfileVertex> Vertices { get; }

        // True se il profilo è chiuso. Per i profili Circle e' sempre true.
        public bool Closed { get; }

        // Per i profili Circle il flag e' sempre false.
        public bool IsParametricHeight { get; }

        public ProfileBounds Bounds { get; }

        public SectionProfile(string name, string description, double radius,
                              SectionProfileSource source = SectionProfileSource.File)
        {
            ValidateName(name);
            // Zero or a negative radius throws before any property is set.
            if (radius <= 0) throw new ArgumentOutOfRangeException(nameof(radius), "Il raggio del profilo deve essere > 0.");

            Name = name;
            Description = description ?? string.Empty;
            Type = SectionProfileType.Circle;
            Source = source;
            Radius = radius;
            Vertices = Array.Empty<ProfileVertex>();
            Closed = true;
            IsParametricHeight = false;
            Bounds = ProfileBounds.FromCircle(radius);
        }

        public SectionProfile(string name, string description, IReadOnlyList<ProfileVertex> vertices,
                              bool closed, bool isParametricHeight = false,
                              SectionProfileSource source = SectionProfileSource.File)
        {
            ValidateName(name);
            // Null or fewer than two vertices throws; two vertices are accepted, for example an
            // open single segment.
            if (vertices == null || vertices.Count < 2)
                throw new ArgumentException("Un profilo polilinea richiede almeno 2 vertici.", nameof(vertices));

            Name = name;
            Description = description ?? string.Empty;
            Type = SectionProfileType.Polyline;
            Source = source;
            Radius = 0;
            // The list passed in is kept as it is, and Vertices reads from it.
            Vertices = vertices;
            Closed = closed;
            IsParametricHeight = isParametricHeight;
            // Bounds covers only the vertex coordinates, not the arcs. For example, (0,0) with
            // bulge 1 followed by (10,0) gives a semicircle of radius 5, but MinY and MaxY both
            // stay 0.
            Bounds = ProfileBounds.FromVertices(vertices);
        }

        public bool HasArcs
        {
            get
            {
                // A circle is always reported as having arcs, even though its Vertices list is
                // empty.
                if (Type == SectionProfileType.Circle) return true;
                foreach (var v in Vertices)
                    if (v.HasArc) return true;
                return false;
            }
        }

        /// <summary>
        /// For a circle this is 2·radius, since Bounds runs from −r to r; with r = 5 the width is
        /// 10.
        /// </summary>
        public double Width => Bounds.MaxX - Bounds.MinX;
        public double Height => Bounds.MaxY - Bounds.MinY;

        public double ApproximateArea
        {
            get
            {
                if (Type == SectionProfileType.Circle)
                    return Math.PI * Radius * Radius;

                // Shoelace formula. The modulo wraps the last vertex back to the first whatever
                // Closed says, bulges are ignored so each arc counts as its chord, and Abs makes
                // the winding direction irrelevant. For the square (0,0),(10,0),(10,10),(0,10) the
                // terms are 0, 100, 100 and 0, giving 200/2 = 100.
                double area = 0.0;
                int n = Vertices.Count;
                for (int i = 0; i < n; i++)
                {
                    var a = Vertices[i];
                    var b = Vertices[(i + 1) % n];
                    area += (a.X * b.Y) - (b.X * a.Y);
                }
                return Math.Abs(area) / 2.0;
            }
        }

        public override string ToString()
        {
            return Type == SectionProfileType.Circle
                ? $"[{Name}] Circle r={Radius}mm"
                : $"[{Name}] Polyline v={Vertices.Count} closed={Closed} parametricH={IsParametricHeight}";
        }

        private static void ValidateName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Il nome dello stile non può essere vuoto.", nameof(name));
            // Names up to 64 characters pass; a 65-character name throws.
            if (name.Length > 64)
                throw new ArgumentException("Il nome dello stile non può superare 64 caratteri.", nameof(name));
            // Caratteri che sporcherebbero il comando di testo / log.
            foreach (char c in name)
            {
                // Any character in this set is rejected, so a name such as "A/B" throws with the
                // offending character shown in the message.
                if ("<>/\\\":;?*|,=`".IndexOf(c) >= 0)
                    throw new ArgumentException($"Carattere non valido '{c}' nel nome stile '{name}'.", nameof(name));
            }
        }
    }

    public readonly struct ProfileBounds
    {
        public double MinX { get; }
        public double MaxX { get; }
        public double MinY { get; }
        public double MaxY { get; }

        public double Width => MaxX - MinX;
        public double Height => MaxY - MinY;

        private ProfileBounds(double minX, double maxX, double minY, double maxY)
        {
            MinX = minX; MaxX = maxX; MinY = minY; MaxY = maxY;
        }

        /// <summary>
        /// A circle's box is centred on the local origin.
        /// </summary>
        internal static ProfileBounds FromCircle(double radius) =>
            new ProfileBounds(-radius, radius, -radius, radius);

        internal static ProfileBounds FromVertices(IReadOnlyList<ProfileVertex> vertices)
        {
            // The sentinels start inverted so the first vertex replaces them all; the polyline
            // constructor ensures there are at least two vertices, so no sentinel value survives.
            double minX = double.MaxValue, maxX = double.MinValue,
                   minY = double.MaxValue, maxY = double.MinValue;
            foreach (var p in vertices)
            {
                if (p.X < minX) minX = p.X;
                if (p.X > maxX) maxX = p.X;
                if (p.Y < minY) minY = p.Y;
                if (p.Y > maxY) maxY = p.Y;
            }
            return new ProfileBounds(minX, maxX, minY, maxY);
        }

        public override string ToString()
        {
            return $"[{MinX:F1},{MaxX:F1}] x [{MinY:F1},{MaxY:F1}] mm";
        }
    }

    /// <summary>Risultato del parsing riga-per-riga dello stile.</summary>
    public sealed class StyleParseResult
    {
        public bool Success { get; }
        public SectionProfile Profile { get; }
        public int LineNumber { get; }
        public string ErrorMessage { get; }

        private StyleParseResult(bool success, SectionProfile profile, int lineNumber, string error)
        {
            Success = success;
            Profile = profile;
            LineNumber = lineNumber;
            ErrorMessage = error;
        }

        /// <summary>
        /// On success ErrorMessage is null; on failure, from Fail, Profile is null. LineNumber is
        /// set in both cases.
        /// </summary>
        public static StyleParseResult Ok(SectionProfile profile, int lineNumber) =>
            new StyleParseResult(true, profile, lineNumber, null);

        public static StyleParseResult Fail(string error, int lineNumber) =>
            new StyleParseResult(false, null, lineNumber, error);

        public override string ToString() =>
            Success ? $"OK  (riga {LineNumber}): {Profile}" : $"ERR (riga {LineNumber}): {ErrorMessage}";
    }
}
