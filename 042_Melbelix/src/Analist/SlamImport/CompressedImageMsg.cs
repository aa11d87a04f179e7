using System.Buffers.Binary;
using System.Text;

namespace Analist.SlamImport;

/// <summary>Parsed CompressedImage (sensors/msg/CompressedImage). Data is the encoded image
/// (jpeg/webp/png).</summary>
public readonly record struct CompressedImageMsg(double StampSec, string Format, byte[] Data)
{
    /// <summary>CDR: stamp sec+nsec, then length-prefixed frame_id / format strings, then u32 length + raw bytes.</summary>
    public static CompressedImageMsg Parse(byte[] msg)
    {
        // Offsets assume a little-endian CDR stream; the first 4 bytes are the encapsulation
        // header and are not checked, so big-endian input would parse wrong.
        int o = 4; // CDR header
        uint ss = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(o)); o += 4;
        uint nn = BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(o)); o += 4;
        // frame_id is skipped by its length prefix alone; no padding is applied between fields
        // here.
        int len = (int)BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(o)); o += 4 + len; // skip frame_id
        len = (int)BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(o)); o += 4;
        string format = Encoding.ASCII.GetString(msg, o, len); o += len;
        len = (int)BinaryPrimitives.ReadUInt32LittleEndian(msg.AsSpan(o)); o += 4;
        // Seconds and nanoseconds combine as doubles, e.g. 12 s + 500000000 ns gives 12.5.
        return new CompressedImageMsg(ss + nn * 1e-9, format, msg.AsSpan(o, len).ToArray());
    }
}
