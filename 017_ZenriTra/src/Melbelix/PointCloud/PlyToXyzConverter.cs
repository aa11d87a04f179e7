/*
 * Reads a PLY header byte by byte up to end_header, then streams the vertex rows through either
 * the ASCII or the binary body converter, writing one text line per vertex with three
 * fixed-decimal coordinates and four 0..255 color bytes. ReadHeader builds a PlyHeader whose
 * vertex properties carry both a column index, used for ASCII rows, and a byte offset, used for
 * binary rows. Both body paths apply the same axis Transform and the same color scaling. They
 * raise Progress about every hundredth of the vertices and once more with the total. The header
 * must be consumed first, because the stream position right after end_header is where the vertex
 * data begins.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Melbelix.PointCloud;

/// <summary>
/// Converts ASCII or uncompressed LE/BE PLY point clouds to XYZ text (x y z r g b a).
///
/// Streaming: memory usage independent of vertex count. Color is optional; RGB normalized
/// to 0..255, alpha defaults to 255 when missing.
/// </summary>
public sealed class PlyToXyzConverter
{
    public char Separator { get; set; } = ' ';
    /// <summary>
    /// Used to build a fixed-point format string, so 8 gives "F8" and 1.5 is written as 1.50000000.
    /// </summary>
    public int Decimals { get; set; } = 8;
    /// <summary>
    /// Transform only acts on ZUpToYUp and YUpToZUp; any other value leaves the coordinates
    /// unchanged.
    /// </summary>
    public AxisConversion Axes { get; set; }
    /// <summary>
    /// Applied after the axis conversion and negates both y and z.
    /// </summary>
    public bool FlipUpsideDown { get; set; } = false;
    public bool WriteHeader { get; set; } = false;

    /// <summary>Progress: (processedVertices, totalVertices)</summary>
    public event Action<long, long>? Progress;

    public long Convert(string plyPath, string xyzPath)
    {
        using var input = new FileStream(plyPath, FileMode.Open, FileAccess.Read, FileShare.Read, 1 << 16);
        // FileMode.Create truncates an existing output file.
        using var output = new FileStream(xyzPath, FileMode.Create, FileAccess.Write, FileShare.None, 1 << 16);
        return Convert(input, output);
    }

    public long Convert(Stream plyStream, Stream xyzStream)
    {
        // The header is consumed through the newline after end_header, so the stream is left at
        // the first vertex byte or line.
        var h = ReadHeader(plyStream);
        // Passing false omits the byte order mark, so the first output line starts directly with
        // data or the column names.
        var utf8 = new UTF8Encoding(false);
        // leaveOpen keeps the caller's stream alive; disposing the writer at the end of this
        // method flushes the buffered text. NewLine "\n" gives the same line endings on every
        // platform.
        using var writer = new StreamWriter(xyzStream, utf8, 1 << 16, leaveOpen: true) { NewLine = "\n" };

        if (WriteHeader) writer.WriteLine(string.Join(Separator, "X", "Y", "Z", "R", "G", "B", "A"));

        // The returned count is the number of vertex lines written.
        return h.Format == PlyFormat.Ascii
            ? ConvertAscii(plyStream, writer, h)
            : ConvertBinary(plyStream, writer, h);
    }

    // ------------------------------------------------------------------
    // Header
    // ------------------------------------------------------------------

    private enum PlyFormat { Ascii, BinaryLittleEndian, BinaryBigEndian }
    private enum PlyType { Int8, UInt8, Int16, UInt16, Int32, UInt32, Float, Double }

    private sealed class PlyProperty
    {
        /// <summary>
        /// Index is the token position in an ASCII row; Offset is the byte position within one
        /// binary row.
        /// </summary>
        public PlyProperty(string name, PlyType type, int index, int offset)
        { Name = name; Type = type; Index = index; Offset = offset; }

        public string Name { get; }
        public PlyType Type { get; }
        public int Index { get; }
        public int Offset { get; }

        public int Size => Type switch
        {
            PlyType.Int8 or PlyType.UInt8 => 1,
            PlyType.Int16 or PlyType.UInt16 => 2,
            PlyType.Int32 or PlyType.UInt32 or PlyType.Float => 4,
            _ => 8,
        };
    }

    private sealed class PlyHeader
    {
        public PlyFormat Format { get; set; }
        public long VertexCount { get; set; }
        public List<PlyProperty> Properties { get; } = new();
        /// <summary>
        /// Set for any element seen before or after the vertex element; ReadHeader uses it to
        /// reject a vertex element that is not first.
        /// </summary>
        public bool SawOtherElement { get; set; }

        /// <summary>
        /// Matches any alias case-insensitively and returns the first property in declaration
        /// order, so an earlier "r" wins over a later "red".
        /// </summary>
        public PlyProperty? Find(params string[] names)
            => Properties.FirstOrDefault(p => names.Any(n => p.Name.Equals(n, StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// The null! initializers only silence nullability warnings; ReadHeader assigns all three
        /// or throws.
        /// </summary>
        public PlyProperty X { get; set; } = null!;
        public PlyProperty Y { get; set; } = null!;
        public PlyProperty Z { get; set; } = null!;
        /// <summary>
        /// A null color property means the channel is missing and is written as 255.
        /// </summary>
        public PlyProperty? Red { get; set; }
        public PlyProperty? Green { get; set; }
        public PlyProperty? Blue { get; set; }
        public PlyProperty? Alpha { get; set; }
    }

    private static PlyHeader ReadHeader(Stream stream)
    {
        var lines = new List<string>();
        var current = new StringBuilder();
        int b;

        // The header is read one byte at a time rather than through a buffered reader, so that no
        // body bytes are consumed before ConvertBinary or ConvertAscii starts reading.
        while (true)
        {
            b = stream.ReadByte();
            if (b < 0) throw new InvalidDataException("PLY header not terminated (end_header missing).");
            if (b == '\n')
            {
                // Trimming the carriage return lets headers with CRLF line endings still match
                // "end_header".
                var l = current.ToString().TrimEnd('\r');
                current.Clear();
                lines.Add(l);
                if (l == "end_header") break;
                if (lines.Count > 1000) throw new InvalidDataException("PLY header too long.");
            }
            else
            {
                // Each byte maps straight to a char, which is enough for an ASCII header.
                current.Append((char)b);
            }
        }

        if (lines.Count == 0 || lines[0] != "ply")
            throw new InvalidDataException("Not a PLY file.");

        var h = new PlyHeader();
        bool inVertexElement = false;
        bool sawVertexElement = false;
        // Running byte offset of the next vertex property, accumulated in declaration order.
        int offset = 0;

        foreach (var line in lines.Skip(1))
        {
            // Header tokens are split on spaces only, unlike the ASCII body, which splits on any
            // whitespace.
            var tok = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (tok.Length == 0) continue;

            switch (tok[0])
            {
                case "format":
                    h.Format = tok[1] switch
                    {
                        "ascii" => PlyFormat.Ascii,
                        "binary_little_endian" => PlyFormat.BinaryLittleEndian,
                        "binary_big_endian" => PlyFormat.BinaryBigEndian,
                        _ => throw new NotSupportedException("PLY format not supported: " + tok[1])
                    };
                    break;

                case "element":
                    // Any later element clears this flag, so that element's properties are
                    // skipped.
                    inVertexElement = tok[1] == "vertex";
                    if (inVertexElement)
                    {
                        if (sawVertexElement) throw new NotSupportedException("Multiple vertex elements.");
                        // The vertex rows must come first, because the body converters start
                        // reading at the start of the body and never skip other elements.
                        if (h.SawOtherElement) throw new NotSupportedException("The vertex element must be the first element.");
                        sawVertexElement = true;
                        h.VertexCount = long.Parse(tok[2], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        h.SawOtherElement = true;
                    }
                    break;

                case "property":
                    // Inside the switch, continue moves on to the next header line and skips
                    // properties of non-vertex elements.
                    if (!inVertexElement) continue;
                    if (tok[1] == "list") throw new NotSupportedException("List properties in the vertex element are not supported.");

                    var type = ParseType(tok[1]);
                    // For example, float x, float y, float z and uchar red get offsets 0, 4, 8 and
                    // 12 and indexes 0 to 3, which gives a 13-byte row.
                    var prop = new PlyProperty(tok[2], type, h.Properties.Count, offset);
                    offset += prop.Size;
                    h.Properties.Add(prop);
                    break;
            }
        }

        if (!sawVertexElement) throw new InvalidDataException("No vertex element in PLY.");

        h.X = h.Find("x") ?? throw new InvalidDataException("Property 'x' missing.");
        h.Y = h.Find("y") ?? throw new InvalidDataException("Property 'y' missing.");
        h.Z = h.Find("z") ?? throw new InvalidDataException("Property 'z' missing.");
        // Each color channel accepts both the long name and the single-letter name.
        h.Red = h.Find("red", "r");
        h.Green = h.Find("green", "g");
        h.Blue = h.Find("blue", "b");
        h.Alpha = h.Find("alpha", "a");

        return h;
    }

    private static PlyType ParseType(string s) => s switch
    {
        "char" or "int8" => PlyType.Int8,
        "uchar" or "uint8" => PlyType.UInt8,
        "short" or "int16" => PlyType.Int16,
        "ushort" or "uint16" => PlyType.UInt16,
        "int32" or "int" => PlyType.Int32,
        "uint" or "uint32" => PlyType.UInt32,
        "float" or "float32" => PlyType.Float,
        "double" or "float64" => PlyType.Double,
        _ => throw new NotSupportedException("PLY type not supported: " + s)
    };

    // ------------------------------------------------------------------
    // Binary body
    // ------------------------------------------------------------------

    private long ConvertBinary(Stream stream, StreamWriter writer, PlyHeader h)
    {
        bool le = h.Format == PlyFormat.BinaryLittleEndian;
        // The row size includes every vertex property, even unused ones, so each read advances
        // exactly one vertex record.
        int rowSize = h.Properties.Sum(p => p.Size);
        var row = new byte[rowSize];
        var fmt = CultureInfo.InvariantCulture;
        string f = "F" + Decimals;
        // One builder is reused for every vertex so that no new one is allocated per line.
        var sb = new StringBuilder(96);

        // For example, 250 vertices give a step of 2, and 50 vertices give max(1, 0) = 1, so the
        // modulo never divides by zero.
        long every = Math.Max(1L, h.VertexCount / 100L);

        for (long i = 0; i < h.VertexCount; i++)
        {
            // ReadExactly throws EndOfStreamException if the body holds fewer complete rows than
            // VertexCount.
            stream.ReadExactly(row, 0, rowSize);

            double x = Read(row, h.X, le);
            double y = Read(row, h.Y, le);
            double z = Read(row, h.Z, le);
            Transform(ref x, ref y, ref z);

            byte r = Color(row, h.Red, le, 255);
            byte g = Color(row, h.Green, le, 255);
            byte bl = Color(row, h.Blue, le, 255);
            byte a = Color(row, h.Alpha, le, 255);

            sb.Clear();
            sb.Append(x.ToString(f, fmt)).Append(Separator)
              .Append(y.ToString(f, fmt)).Append(Separator)
              .Append(z.ToString(f, fmt)).Append(Separator)
              .Append(r).Append(Separator)
              .Append(g).Append(Separator)
              .Append(bl).Append(Separator)
              .Append(a);
            writer.WriteLine(sb.ToString());

            // The reported count is the zero-based index, so the first report is 0.
            if (i % every == 0) Progress?.Invoke(i, h.VertexCount);
        }

        Progress?.Invoke(h.VertexCount, h.VertexCount);
        return h.VertexCount;
    }

    private void Transform(ref double x, ref double y, ref double z)
    {
        switch (Axes)
        {
            // (x, y, z) becomes (x, z, -y), so (1, 2, 3) becomes (1, 3, -2). YUpToZUp is the
            // inverse and turns (1, 3, -2) back into (1, 2, 3).
            case AxisConversion.ZUpToYUp: (y, z) = (z, -y); break;
            case AxisConversion.YUpToZUp: (y, z) = (-z, y); break;
        }
        if (FlipUpsideDown) { y = -y; z = -z; }
    }

    private static byte Color(byte[] row, PlyProperty? p, bool le, byte fallback)
    {
        if (p == null) return fallback;
        double v = Read(row, p, le);
        // Float and double colors are treated as 0..1 and scaled, so 0.5 becomes 127.5, which
        // Math.Round's round-half-to-even turns into 128. Integer colors are only clamped, so a
        // ushort 1000 becomes 255.
        if (p.Type is PlyType.Float or PlyType.Double) v *= 255.0;
        return (byte)Math.Clamp((int)Math.Round(v), 0, 255);
    }

    private static double Read(byte[] row, PlyProperty? p, bool le)
    {
        if (p == null) return 0.0;
        // The slice covers exactly this property's bytes, taken from its offset and its type's
        // size.
        var span = new ReadOnlySpan<byte>(row, p.Offset, p.Size);
        return p.Type switch
        {
            PlyType.Int8 => unchecked((sbyte)span[0]),
            PlyType.UInt8 => span[0],
            PlyType.Int16 => le ? BinaryPrimitives.ReadInt16LittleEndian(span) : BinaryPrimitives.ReadInt16BigEndian(span),
            PlyType.UInt16 => le ? BinaryPrimitives.ReadUInt16LittleEndian(span) : BinaryPrimitives.ReadUInt16BigEndian(span),
            PlyType.Int32 => le ? BinaryPrimitives.ReadInt32LittleEndian(span) : BinaryPrimitives.ReadInt32BigEndian(span),
            PlyType.UInt32 => le ? BinaryPrimitives.ReadUInt32LittleEndian(span) : BinaryPrimitives.ReadUInt32BigEndian(span),
            PlyType.Float => le ? BinaryPrimitives.ReadSingleLittleEndian(span) : BinaryPrimitives.ReadSingleBigEndian(span),
            PlyType.Double => le ? BinaryPrimitives.ReadDoubleLittleEndian(span) : BinaryPrimitives.ReadDoubleBigEndian(span),
            _ => 0.0,
        };
    }

    // ------------------------------------------------------------------
    // ASCII body
    // ------------------------------------------------------------------

    private long ConvertAscii(Stream stream, StreamWriter writer, PlyHeader h)
    {
        // Buffering is harmless here because everything left in the stream is body. ASCII decoding
        // is forced and byte order mark detection is turned off.
        using var reader = new StreamReader(stream, Encoding.ASCII, false, 1 << 16, leaveOpen: true);
        var fmt = CultureInfo.InvariantCulture;
        string f = "F" + Decimals;
        // Lines with fewer tokens than declared properties are rejected, and extra tokens are
        // ignored.
        int needed = h.Properties.Count;
        long every = Math.Max(1L, h.VertexCount / 100L);

        long guard = 0;
        while (guard < h.VertexCount)
        {
            var line = reader.ReadLine();
            if (line == null) throw new EndOfStreamException("Unexpected end of PLY file.");
            // Blank lines are skipped without counting as a vertex.
            if (line.Length == 0) continue;

            // A null separator array splits on any whitespace, including tabs.
            var t = line.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries);
            if (t.Length < needed) throw new InvalidDataException("Invalid vertex line: " + line);

            double x = D(h.X, t), y = D(h.Y, t), z = D(h.Z, t);
            Transform(ref x, ref y, ref z);

            writer.WriteLine(string.Join(Separator,
                x.ToString(f, fmt), y.ToString(f, fmt), z.ToString(f, fmt),
                C8(h.Red, t), C8(h.Green, t), C8(h.Blue, t), C8(h.Alpha, t)));

            guard++;
            // Unlike the binary path, this reports after the increment, so the first report
            // arrives when guard equals the step.
            if (guard % every == 0) Progress?.Invoke(guard, h.VertexCount);
        }

        Progress?.Invoke(h.VertexCount, h.VertexCount);
        return guard;

        // A missing property reads as 0. A token that is not a number throws FormatException.
        static double D(PlyProperty? p, string[] t) => p == null ? 0 : double.Parse(t[p.Index], CultureInfo.InvariantCulture);
        // Missing channels give 255, and values are scaled and clamped the same way as in Color
        // for binary rows.
        static byte C8(PlyProperty? p, string[] t)
        {
            if (p == null) return 255;
            double v = D(p, t);
            if (p.Type is PlyType.Float or PlyType.Double) v *= 255.0;
            return (byte)Math.Clamp((int)Math.Round(v), 0, 255);
        }
    }
}
