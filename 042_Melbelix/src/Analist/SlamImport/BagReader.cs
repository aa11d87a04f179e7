/*
 * Reads rosbag v2.0 files record by record and yields message records with their connection and
 * timestamp. The constructor checks the magic bytes. Each call to ReadMessages then seeks back to
 * just after them and scans the whole stream again, so the stream must be seekable and every
 * enumeration costs a full pass. Connection records, whether at top level or inside chunks, fill a
 * dictionary that later messages are resolved against, so Connections stays empty until a scan has
 * run. Chunks are unpacked into memory and their inner records are parsed with the same record
 * reader used for the file.
 */
using K4os.Compression.LZ4.Streams;

namespace Analist.SlamImport;

/// <summary>
/// Very small subset of rosbag v2.0: understands the 13-byte magic, connection records,
/// and message records. Anything else (index records, bz2 compression) is skipped or rejected.
/// </summary>
public sealed class BagReader : IDisposable
{
    private const string Magic = "#ROSBAG V2.0\n";

    private readonly Stream _stream;
    /// <summary>
    /// Keyed by connection id and filled during scans. It is kept across scans, and the first
    /// registration of an id wins.
    /// </summary>
    private readonly Dictionary<uint, BagConnection> _connections = [];

    public BagReader(string path)
        : this(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, 1 << 20, FileOptions.SequentialScan))
    {
    }

    public BagReader(Stream stream)
    {
        _stream = stream;
        var magic = new byte[Magic.Length];
        // Throws EndOfStreamException on a stream shorter than the 13 magic bytes rather than
        // comparing a partial read.
        _stream.ReadExactly(magic);
        if (System.Text.Encoding.ASCII.GetString(magic) != Magic)
        {
            throw new InvalidDataException("Not a ROS bag v2.0 file.");
        }
    }

    /// <summary>Every topic in the bag.</summary>
    public IReadOnlyCollection<BagConnection> Connections => _connections.Values;

    /// <summary>Topics and their message counts.</summary>
    public Dictionary<BagConnection, int> ListTopics()
    {
        var counts = new Dictionary<BagConnection, int>();
        // Runs a full scan with payloads dropped. Connections that carry no messages do not appear
        // in the result, and counts start from zero on every call.
        foreach (var msg in ReadMessages(_ => true, keepData: false))
        {
            counts[msg.Connection] = counts.GetValueOrDefault(msg.Connection) + 1;
        }
        return counts;
    }

    public IEnumerable<BagMessage> ReadMessages(Func<BagConnection, bool> filter, bool keepData = true)
    {
        // Every enumeration shares this one stream position, so the scan restarts from the first
        // record each time.
        _stream.Position = Magic.Length;
        while (_stream.Position < _stream.Length)
        {
            // Returns false only when fewer than 4 length bytes can be read; a truncated header or
            // data block throws instead.
            if (!TryReadRecord(_stream, out var header, out var data))
            {
                break;
            }

            switch (header.Op)
            {
                case 0x05: // chunk
                    var compression = header.GetString("compression");
                    // A chunk is decompressed whole into memory. Any other compression value, such
                    // as bz2, stops the scan with NotSupportedException.
                    byte[] raw = compression switch
                    {
                        "none" => data,
                        "lz4" => DecodeLz4(data),
                        _ => throw new NotSupportedException($"Chunk compression '{compression}' not supported."),
                    };
                    using (var ms = new MemoryStream(raw, writable: false))
                    {
                        while (ms.Position < ms.Length)
                        {
                            if (!TryReadRecord(ms, out var h2, out var d2))
                            {
                                break;
                            }
                            if (h2.Op == 0x07)
                            {
                                RegisterConnection(h2, d2);
                            }
                            else if (h2.Op == 0x02)
                            {
                                var conn = h2.GetUInt32("conn");
                                // A message is dropped when its connection id has not been
                                // registered yet in this reader or when the filter rejects it.
                                // Connections are registered whatever the filter says.
                                if (!_connections.TryGetValue(conn, out var c) || !filter(c))
                                {
                                    continue;
                                }
                                var timestamp = h2.GetTime("time");
                                // Both forms are kept because the double cannot hold nanoseconds
                                // at epoch-scale seconds, while Sec and Nsec let a writer
                                // reproduce the exact stamp.
                                var parts = h2.GetTimeParts("time");
                                // With keepData false the payload has still been read from the
                                // stream; only the yielded array is empty.
                                yield return new BagMessage(c, timestamp, keepData ? d2 : [])
                                {
                                    Sec = parts.Sec,
                                    Nsec = parts.Nsec,
                                };
                            }
                        }
                    }
                    break;
                case 0x07: // connection
                    // Records with any other op fall through, and their bytes were already
                    // consumed by TryReadRecord.
                    RegisterConnection(header, data);
                    break;
                // 0x04 index, 0x06 chunk-info, 0x03 bag header — skip
            }
        }
    }

    private static byte[] DecodeLz4(byte[] compressed)
    {
        using var src = new MemoryStream(compressed, writable: false);
        // LZ4Stream.Decode reads the LZ4 frame format, and the whole decompressed chunk ends up in
        // one array.
        using var lz4 = LZ4Stream.Decode(src);
        using var dst = new MemoryStream();
        lz4.CopyTo(dst);
        return dst.ToArray();
    }

    private void RegisterConnection(RecordHeader header, byte[] data)
    {
        var id = header.GetUInt32("conn");
        if (_connections.ContainsKey(id))
        {
            return;
        }
        var topic = header.GetString("topic");
        // The connection header (topic, type, etc.) is itself another bag-header blob
        var h = RecordHeader.Parse(data);
        // The topic comes from the outer record header and the type from the inner blob. The raw
        // inner bytes are kept so they can be written back unchanged.
        _connections[id] = new BagConnection(id, topic, h.GetString("type")) { InnerHeader = data };
    }

    private static bool TryReadRecord(Stream s, out RecordHeader header, out byte[] data)
    {
        header = null!;
        data = [];
        Span<byte> len = stackalloc byte[4];
        if (s.Read(len) < 4)
        {
            return false;
        }
        var hdrLen = BitConverter.ToInt32(len);
        // Lengths are checked against the bytes left in the stream, so a corrupt length throws
        // before a large array is allocated.
        if (hdrLen < 0 || hdrLen > s.Length - s.Position)
        {
            throw new InvalidDataException("Bag record header length out of range.");
        }
        var hdr = new byte[hdrLen];
        s.ReadExactly(hdr);
        s.ReadExactly(len);
        var dataLen = BitConverter.ToInt32(len);
        if (dataLen < 0 || dataLen > s.Length - s.Position)
        {
            throw new InvalidDataException("Bag record data length out of range.");
        }
        data = new byte[dataLen];
        s.ReadExactly(data);
        header = RecordHeader.Parse(hdr);
        return true;
    }

    public void Dispose() => _stream.Dispose();

    /// <summary>The compact header block that precedes every record's data.</summary>
    private sealed class RecordHeader
    {
        private readonly Dictionary<string, byte[]> _fields = [];
        /// <summary>
        /// A header with no op field, or an empty one, yields 0, which ReadMessages matches to no
        /// case.
        /// </summary>
        public byte Op => _fields.TryGetValue("op", out var v) && v.Length > 0 ? v[0] : (byte)0;

        public static RecordHeader Parse(byte[] bytes)
        {
            var h = new RecordHeader();
            var i = 0;
            // Each field is a 4-byte length followed by key=value. Trailing bytes too short for a
            // length prefix are ignored.
            while (i + 4 <= bytes.Length)
            {
                var len = BitConverter.ToInt32(bytes, i);
                i += 4;
                if (len < 0 || len > bytes.Length - i) throw new InvalidDataException("Malformed bag header field.");
                // key=value, where value has its own binary length prefix embedded in the byte range
                var eq = Array.IndexOf(bytes, (byte)'=', i, len);
                if (eq < 0) throw new InvalidDataException("Malformed bag header field.");
                var key = System.Text.Encoding.ASCII.GetString(bytes, i, eq - i);
                h._fields[key] = bytes.AsSpan(eq + 1, i + len - eq - 1).ToArray();
                i += len;
            }
            return h;
        }

        /// <summary>
        /// All getters throw KeyNotFoundException when the field is absent.
        /// </summary>
        public string GetString(string key) => System.Text.Encoding.UTF8.GetString(_fields[key]);
        public uint GetUInt32(string key) => BitConverter.ToUInt32(_fields[key]);
        public (uint Sec, uint Nsec) GetTimeParts(string key)
        {
            var v = _fields[key];
            return (BitConverter.ToUInt32(v, 0), BitConverter.ToUInt32(v, 4));
        }
        public double GetTime(string key)
        {
            var (sec, ns) = GetTimeParts(key);
            // Example: sec 12 and nsec 250000000 give 12.25.
            return sec + ns * 1e-9;
        }
    }
}
