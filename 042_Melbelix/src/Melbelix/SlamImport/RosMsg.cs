/*
 * Decodes sensor_msgs/PointCloud2 messages. Parse reads the header, field schema, endianness flag,
 * point step and data blob. It checks the declared field count against the remaining bytes and
 * width×height×step against the data length. Find looks up a field by name, and Read decodes one
 * field of one point as a double according to its datatype code and the cloud's byte order.
 */
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace Melbelix.SlamImport;

public readonly record struct PointField(string Name, uint Offset, byte DataType, uint Count)
{
    // sensor_msgs/PointField datatype codes of the floating-point fields.
    public const byte TYPE_FLOAT32 = 7;
    public const byte TYPE_FLOAT64 = 8;
}

/// <summary>sensor_msgs/PointCloud2: dense binary cloud with a field schema declared
/// at runtime.</summary>
public sealed class PointCloud2
{
    public double StampSec { get; private init; }
    public string FrameId { get; private init; } = "";
    public uint Height { get; private init; }
    public uint Width { get; private init; }
    public PointField[] Fields { get; private init; } = [];
    public bool IsBigEndian { get; private init; }
    public uint PointStep { get; private init; }
    public byte[] Data { get; private init; } = [];

    public int PointCount => (int)(Width * Height);

    public static PointCloud2 Parse(byte[] msg)
    {
        int p = 0;
        uint U32() { var v = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(p)); p += 4; return v; }
        string Str() { int n = (int)U32(); var str = Encoding.UTF8.GetString(msg, p, n); p += n; return str; }
        // The leading header word is skipped.
        U32();
        uint sec = U32(), nsec = U32();
        string frame = Str();
        uint h = U32(), w = U32();
        uint fc = U32();
        // Each field takes at least a name length, offset, datatype and count (13 bytes).
        if (fc > (uint)(msg.Length - p) / 13)
            throw new InvalidDataException($"Unexpected PointCloud2 layout: {fc} fields declared, {msg.Length - p} bytes available.");
        var fields = new PointField[fc];
        // C# evaluates arguments left to right, so name, offset, datatype byte and count are
        // consumed in wire order.
        for (int i = 0; i < fc; i++) fields[i] = new PointField(Str(), U32(), msg[p++], U32());
        bool bigEndian = msg[p++] != 0;
        uint step = U32();
        // The row step is read and discarded, since point positions come only from PointStep.
        U32();
        int dn = (int)U32();
        // AsSpan throws if dn exceeds the bytes left. ToArray copies the data, so the cloud does
        // not share the message buffer.
        var data = msg.AsSpan(p, dn).ToArray();
        // The arithmetic is done in ulong so it cannot overflow. For example, 1000×1 points of 16
        // bytes need 16000 bytes.
        if ((ulong)w * h > int.MaxValue || (ulong)w * h * step > (ulong)data.Length)
            throw new InvalidDataException($"Unexpected PointCloud2 layout: {w}×{h} points of {step} bytes, {data.Length} bytes of data.");
        return new PointCloud2 { StampSec = sec + nsec * 1e-9, FrameId = frame, Height = h, Width = w,
            Fields = fields, IsBigEndian = bigEndian, PointStep = step, Data = data };
    }

    /// <summary>
    /// Casting to nullable makes a missing name return null instead of a zeroed struct.
    /// </summary>
    public PointField? Find(string name) => Fields.Cast<PointField?>().FirstOrDefault(f => f!.Value.Name == name);

    public double Read(int index, PointField f)
    {
        // The position is index × PointStep + field offset. Index 3, step 16 and offset 8 give
        // byte 56.
        var span = Data.AsSpan(index * (int)PointStep + (int)f.Offset);
        bool le = !IsBigEndian;
        // Codes 1–8 are int8, uint8, int16, uint16, int32, uint32, float32 and float64. Only the
        // first element is read whatever the field's Count.
        return f.DataType switch
        {
            1 => (sbyte)span[0],
            2 => span[0],
            3 => le ? BinaryPrimitives.ReadInt16LittleEndian(span) : BinaryPrimitives.ReadInt16BigEndian(span),
            4 => le ? BinaryPrimitives.ReadUInt16LittleEndian(span) : BinaryPrimitives.ReadUInt16BigEndian(span),
            5 => le ? BinaryPrimitives.ReadInt32LittleEndian(span) : BinaryPrimitives.ReadInt32BigEndian(span),
            6 => le ? BinaryPrimitives.ReadUInt32LittleEndian(span) : BinaryPrimitives.ReadUInt32BigEndian(span),
            7 => le ? BinaryPrimitives.ReadSingleLittleEndian(span) : BinaryPrimitives.ReadSingleBigEndian(span),
            8 => le ? BinaryPrimitives.ReadDoubleLittleEndian(span) : BinaryPrimitives.ReadDoubleBigEndian(span),
            _ => throw new NotSupportedException($"PointField datatype {f.DataType}")
        };
    }
}
