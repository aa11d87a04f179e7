/*
 * Parses a Livox custom point message whose points each carry their own time offset. Parse reads
 * the little-endian header words, skips the frame string, and reads the time base and point count.
 * It rejects the message unless the rest of the buffer holds exactly that many 19-byte points,
 * then keeps the whole buffer and the offset of the first point. Read later decodes point i in
 * place from that buffer.
 */
using System.Buffers.Binary;
using System.IO;

namespace Melbelix.SlamImport;

/// <summary>livox_ros_driver/CustomMsg. Each point carries its time as a <b>nanosecond offset
/// from the time base</b> of the message.</summary>
public sealed class LivoxCustomMsg
{
    public const int PointSize = 19; // u32 offs + 3×f32 + u8 refl + u8 tag + u8 line

    private byte[] _d = []; private int _first;
    public double StampSec { get; private init; }
    public ulong TimebaseNs { get; private init; }

    public int Count { get; private init; }

    public static LivoxCustomMsg Parse(byte[] msg)
    {
        // Reading begins at 4, so the leading 4-byte word is skipped before the stamp's seconds
        // and nanoseconds.
        int p = 4;
        uint sec = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(p)); p += 4;
        uint nsec = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(p)); p += 4;
        // The cursor moves past both the length word and the frameLen bytes of the frame string.
        // Nothing in the string is read.
        int frameLen = (int)BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(p)); p += 4 + frameLen;
        ulong tb = BinaryPrimitives.ReadUInt64LittleEndian(msg.AsSpan(p)); p += 8;
        BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(p)); p += 4;             // lidar_id
        p += 4;                                                                     // 3 bytes reserved + 1 feature
        uint n = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(p)); p += 4;
        // The product is widened to long so a huge declared count cannot wrap around. The match
        // must be exact, so trailing bytes are rejected as well as missing ones.
        if ((long)n * PointSize != msg.Length - p)
            throw new InvalidDataException($"Unexpected Livox CustomMsg layout: array of {n} points needs {n * PointSize} bytes, {msg.Length - p} available.");
        return new LivoxCustomMsg { StampSec = sec + nsec * 1e-9, TimebaseNs = tb, Count = (int)n, _d = msg, _first = p };
    }

    public void Read(int i, out double x, out double y, out double z, out byte reflectivity, out byte tag, out byte line, out double offsetSec)
    {
        // The point's offset is its index times 19 past the first point. For example, i = 2 gives
        // _first + 38.
        int p = _first + i * PointSize;
        // The offset is in nanoseconds from TimebaseNs, not from StampSec. For example, 500000
        // becomes 0.0005 s.
        offsetSec = BinaryPrimitives.ReadUInt32LittleEndian(_d.AsSpan(p)) * 1e-9;
        x = BinaryPrimitives.ReadSingleLittleEndian(_d.AsSpan(p + 4));
        y = BinaryPrimitives.ReadSingleLittleEndian(_d.AsSpan(p + 8));
        z = BinaryPrimitives.ReadSingleLittleEndian(_d.AsSpan(p + 12));
        reflectivity = _d[p + 16]; tag = _d[p + 17]; line = _d[p + 18];
    }
}
