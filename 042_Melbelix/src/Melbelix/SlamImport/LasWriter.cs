namespace Melbelix.SlamImport;

using System.Text;

/// <summary>
/// Writes LAS 1.2 with point format 1 or 3 by hand, using one scale for all axes and a fixed offset.
/// The point count and the bounding box are written into the header on dispose.
/// </summary>
public sealed class LasWriter : IDisposable {
    public long PointCount { get; private set; }
    /// <summary>
    /// This is the fixed header length of LAS 1.2. Dispose seeks to absolute offsets 107 and 179
    /// inside it, so every field written here must keep its size.
    /// </summary>
    const int HeaderSize = 227;
    readonly byte _format;
    readonly int _recordLength;
    readonly BinaryWriter _w;
    readonly double _scale, _ox, _oy, _oz;
    double _minX = double.MaxValue, _minY = double.MaxValue, _minZ = double.MaxValue;
    double _maxX = double.MinValue, _maxY = double.MinValue, _maxZ = double.MinValue;

    public LasWriter(string path, double offsetX, double offsetY, double offsetZ, double scale = 0.001,
        string software = "Melbelix SlamImport", byte pointFormat = 3) {
        if (pointFormat is not (1 or 3)) throw new ArgumentOutOfRangeException(nameof(pointFormat), "Only LAS point formats 1 and 3 are supported.");
        _format = pointFormat;
        // Format 1 is a 20-byte core record plus an 8-byte GPS time. Format 3 adds 3 ushort colour
        // values, 6 bytes in all, giving 20 + 8 + 6 = 34.
        _recordLength = pointFormat == 3 ? 20 + 12 + 2 : 20 + 8;
        _scale = scale; _ox = offsetX; _oy = offsetY; _oz = offsetZ;
        _w = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 1 << 20));
        WriteHeader(software);
    }

    void WriteHeader(string software) {
        _w.Write(Encoding.ASCII.GetBytes("LASF"));
        _w.Write((ushort)0);                 // FileSourceID
        _w.Write((ushort)0);                 // Global encoding
        _w.Write(new byte[16]);              // GUID
        _w.Write((byte)1); _w.Write((byte)2);// version 1.2
        _w.Write(Pad("", 32));
        _w.Write(Pad(software, 32));
        var now = DateTime.UtcNow;
        // The creation date is written as day of year and then year.
        _w.Write((ushort)now.DayOfYear); _w.Write((ushort)now.Year);
        _w.Write((ushort)HeaderSize);
        _w.Write((uint)HeaderSize);          // offset to point data, no VLRs
        _w.Write((uint)0);                   // no VLRs
        _w.Write(_format);
        _w.Write((ushort)_recordLength);
        _w.Write((uint)0);                   // legacy point count, corrected on close
        for (int i = 0; i < 5; i++) _w.Write((uint)0);
        _w.Write(_scale); _w.Write(_scale); _w.Write(_scale);
        _w.Write(_ox); _w.Write(_oy); _w.Write(_oz);
        for (int i = 0; i < 6; i++) _w.Write(0.0);   // max x,min x,max y,min y,max z,min z placeholders
    }

    static byte[] Pad(string s, int n) {
        var b = new byte[n];
        Encoding.ASCII.GetBytes(s, 0, Math.Min(s.Length, n), b, 0);
        return b;
    }

    public void Write(double x, double y, double z, ushort intensity, byte ring, double gpsTime,
        ushort red = 0, ushort green = 0, ushort blue = 0) {
        // With scale 0.001 and offset 0, x = 12.3456 is stored as 12346. Points farther than about
        // 2.1e6 m at this scale overflow int.
        _w.Write((int)Math.Round((x - _ox) / _scale));
        _w.Write((int)Math.Round((y - _oy) / _scale));
        _w.Write((int)Math.Round((z - _oz) / _scale));
        _w.Write(intensity);
        // Bits 0-2 hold the return number (1) and bits 3-5 the number of returns (1).
        _w.Write((byte)(1 | (1 << 3)));              // return 1 of 1
        _w.Write((byte)0);
        _w.Write((sbyte)0);
        _w.Write(ring);                                // user data: laser ring index
        _w.Write((ushort)0);
        _w.Write(gpsTime);
        if (_format == 3) { _w.Write(red); _w.Write(green); _w.Write(blue); }
        PointCount++;
        if (x < _minX) _minX = x;
        if (x > _maxX) _maxX = x;
        if (y < _minY) _minY = y;
        if (y > _maxY) _maxY = y;
        if (z < _minZ) _minZ = z;
        if (z > _maxZ) _maxZ = z;
    }

    /// <summary>Overall bounding box of the point cloud.</summary>
    public (double MinX, double MinY, double MinZ, double MaxX, double MaxY, double MaxZ) Bounds
        => (_minX, _minY, _minZ, _maxX, _maxY, _maxZ);

    public void Dispose() {
        _w.Flush();
        if (PointCount > 0) {
            // Offset 107 is the legacy point count, followed by the first of the 5 by-return
            // counts. Only uint fits here, so counts above 4.29e9 wrap.
            _w.Seek(107, SeekOrigin.Begin);          // LAS 1.2
            _w.Write((uint)PointCount);
            _w.Write((uint)PointCount);              // points by return: every point is a first return
            _w.Seek(179, SeekOrigin.Begin);
            // LAS orders the bounds as max then min for each axis. With no points, the zero
            // placeholders stay in place.
            _w.Write(_maxX); _w.Write(_minX); _w.Write(_maxY); _w.Write(_minY); _w.Write(_maxZ); _w.Write(_minZ);
        }
        _w.Dispose();
    }
}
