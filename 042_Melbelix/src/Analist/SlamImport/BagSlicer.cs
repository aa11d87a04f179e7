/*
 * Copies the messages of one bag whose timestamps fall inside a window into a new uncompressed
 * bag. It reads the source through BagReader in a single streaming pass, after an optional first
 * pass to find the start time. Messages are buffered into an in-memory chunk together with
 * per-connection index entries and the chunk's time range. Each flush writes the chunk and its
 * index records to the file and remembers a chunk-info entry. After the last chunk, connection and
 * chunk-info records follow, and the padded bag header written at the start is overwritten in
 * place with the final index position and counts.
 */
namespace Analist.SlamImport;

/// <summary>
/// Cuts a rosbag down to a time window. Writes a fresh uncompressed bag with its own connection,
/// index and chunk-info records, so the output is a complete, standalone bag.
/// </summary>
public static class BagSlicer
{
    /// <summary>Each output chunk holds ~4 MB so memory stays flat on large bags.</summary>
    private const int ChunkTarget = 4 * 1024 * 1024;

    /// <summary>Returns the absolute timestamp of the first message in <paramref name="path"/>.</summary>
    public static double FirstTime(string path)
    {
        // Opens its own reader. The value is the stamp of the first message in file order, or 0
        // when the bag has no messages.
        using var r = new BagReader(path);
        foreach (var msg in r.ReadMessages(_ => true, keepData: false))
        {
            return msg.TimeSec;
        }
        return 0;
    }

    /// <summary>
    /// Writes <paramref name="inPath"/> filtered to [<paramref name="startSec"/>, <paramref name="endSec"/>]
    /// (seconds relative to the bag's own start) into <paramref name="outPath"/>. Streaming — the original
    /// file is never fully in memory.
    /// </summary>
    public static (int messages, long fileSize) Slice(
        string inPath,
        string outPath,
        double startSec,
        double endSec,
        double? referenceStart = null,
        Action<string>? log = null)
    {
        // Passing referenceStart skips the extra scan. Example: a first message at 1000.0 with
        // startSec 5 and endSec 10 keeps stamps from 1005.0 to 1010.0, both ends inclusive.
        var reference = referenceStart ?? FirstTime(inPath);
        var absStart = reference + startSec;
        var absEnd = reference + endSec;

        using var reader = new BagReader(inPath);
        // FileMode.Create truncates any existing file at outPath.
        using var fs = new FileStream(outPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 1 << 20);
        using var w = new BinaryWriter(fs);
        w.Write(System.Text.Encoding.ASCII.GetBytes("#ROSBAG V2.0\n"));

        // Placeholder bag header; rewritten at the end once counts and index positions are known.
        var bagHeaderPos = fs.Position;
        // The placeholder fields have the same byte sizes as the final ones. The header block
        // therefore keeps its length, and the padded record spans exactly 4096 bytes both times.
        WriteRecord(w,
        [
            ("op", [(byte)0x03]),
            ("index_pos", new byte[8]),
            ("conn_count", new byte[4]),
            ("chunk_count", new byte[4]),
        ], padTo: 4096);

        var connections = new Dictionary<uint, BagConnection>();
        // Holds one entry per flushed chunk: its file offset, earliest and latest stamp, and
        // message count per connection, kept until the chunk-info records are written.
        var chunkInfos = new List<(long Pos, uint Sec0, uint Nsec0, uint Sec1, uint Nsec1, Dictionary<uint, uint> Counts)>();

        var cur = new MemoryStream();
        var curW = new BinaryWriter(cur);
        var curConns = new HashSet<uint>();
        // Per connection, holds the stamp of each message record and its byte offset inside the
        // uncompressed chunk data.
        var curIndex = new Dictionary<uint, List<(uint, uint, uint)>>();
        // Starts at the largest seconds value so the first message always replaces it; cEnd starts
        // at zero for the same reason.
        var cStart = (uint.MaxValue, 0u);
        var cEnd = (0u, 0u);
        var n = 0;

        void FlushChunk()
        {
            // An empty buffer writes nothing, so a window with no messages yields a bag with no
            // chunks and a header counting zero.
            if (cur.Length == 0)
            {
                return;
            }

            var chunkPos = fs.Position;
            // The chunk data is stored uncompressed, so size equals the stored data length.
            WriteRecord(w,
            [
                ("op", [(byte)0x05]),
                ("compression", System.Text.Encoding.ASCII.GetBytes("none")),
                ("size", BitConverter.GetBytes((uint)cur.Length)),
            ], cur.ToArray());

            // Index records for every connection that appears in this chunk
            foreach (var (conn, entries) in curIndex)
            {
                var idxData = new MemoryStream();
                var idxW = new BinaryWriter(idxData);
                // Each index entry is 12 bytes: sec, nsec, and the message record's offset within
                // the chunk data.
                foreach (var (sec, nsec, offset) in entries)
                {
                    idxW.Write(sec);
                    idxW.Write(nsec);
                    idxW.Write(offset);
                }
                WriteRecord(w,
                [
                    ("op", [(byte)0x04]),
                    ("ver", BitConverter.GetBytes(1u)),
                    ("conn", BitConverter.GetBytes(conn)),
                    ("count", BitConverter.GetBytes((uint)entries.Count)),
                ], idxData.ToArray());
            }
            // Remember where this chunk sits so we can emit chunk-info records later
            chunkInfos.Add((chunkPos, cStart.Item1, cStart.Item2, cEnd.Item1, cEnd.Item2,
                curIndex.ToDictionary(k => k.Key, k => (uint)k.Value.Count)));

            cur = new MemoryStream();
            curW = new BinaryWriter(cur);
            // Clearing curConns means the next chunk repeats the connection records for its
            // topics, so each chunk can be parsed by itself.
            curConns.Clear();
            curIndex = [];
            cStart = (uint.MaxValue, 0);
            cEnd = (0, 0);
        }

        // Each chunk carries the connection records of the topics it holds
        foreach (var msg in reader.ReadMessages(_ => true, keepData: true))
        {
            // Window bounds are compared against the double stamp. Messages outside the window are
            // dropped but have still been read in full.
            if (msg.TimeSec < absStart || msg.TimeSec > absEnd)
            {
                continue;
            }
            var conn = msg.Connection;
            // Collected by id for the connection records written after the chunks, so only
            // connections with at least one kept message appear there.
            connections[conn.Id] = conn;

            // The connection record goes into the chunk before the first message of that topic, so
            // a reader registers it before any message refers to it.
            if (curConns.Add(conn.Id))
            {
                WriteRecordTo(curW,
                [
                    ("op", [(byte)0x07]),
                    ("conn", BitConverter.GetBytes(conn.Id)),
                    ("topic", System.Text.Encoding.UTF8.GetBytes(conn.Topic)),
                ], conn.InnerHeader);
            }

            // Taken before the message record is written, so it points at the start of that record
            // within the chunk data.
            var offset = (uint)cur.Length;
            var ts = new byte[8];
            // The stamp is rebuilt from the exact Sec and Nsec parts rather than the double, so it
            // matches the source record.
            BitConverter.TryWriteBytes(ts.AsSpan(0), msg.Sec);
            BitConverter.TryWriteBytes(ts.AsSpan(4), msg.Nsec);
            WriteRecordTo(curW,
            [
                ("op", [(byte)0x02]),
                ("conn", BitConverter.GetBytes(conn.Id)),
                ("time", ts),
            ], msg.Data);

            if (!curIndex.TryGetValue(conn.Id, out var bucket))
            {
                curIndex[conn.Id] = bucket = [];
            }
            bucket.Add((msg.Sec, msg.Nsec, offset));
            n++;

            // Compares (sec, nsec) pairs in order, so a chunk's range is right even when its
            // messages are not in time order.
            if (msg.Sec < cStart.Item1 || msg.Sec == cStart.Item1 && msg.Nsec < cStart.Item2) cStart = (msg.Sec, msg.Nsec);
            if (msg.Sec > cEnd.Item1 || msg.Sec == cEnd.Item1 && msg.Nsec > cEnd.Item2) cEnd = (msg.Sec, msg.Nsec);
            // Checked after the message is added, so a chunk can exceed 4 MB by up to one record.
            if (cur.Length >= ChunkTarget)
            {
                FlushChunk();
            }
        }
        FlushChunk(); // tail

        // Everything that sits after the last chunk: connections, chunk-info records
        var indexPos = fs.Position;
        foreach (var conn in connections.Values.OrderBy(c => c.Id))
        {
            WriteRecord(w,
            [
                ("op", [(byte)0x07]),
                ("conn", BitConverter.GetBytes(conn.Id)),
                ("topic", System.Text.Encoding.UTF8.GetBytes(conn.Topic)),
            ], conn.InnerHeader);
        }
        // Each chunk-info data block holds 8 bytes per connection, its id and message count, and
        // the count field gives the number of those pairs.
        foreach (var (pos, s0, ns0, s1, ns1, counts) in chunkInfos)
        {
            var data = new MemoryStream();
            var dw = new BinaryWriter(data);
            foreach (var (conn, count) in counts)
            {
                dw.Write(conn);
                dw.Write(count);
            }
            var d0 = new byte[8];
            BitConverter.TryWriteBytes(d0.AsSpan(0), s0);
            BitConverter.TryWriteBytes(d0.AsSpan(4), ns0);
            var d1 = new byte[8];
            BitConverter.TryWriteBytes(d1.AsSpan(0), s1);
            BitConverter.TryWriteBytes(d1.AsSpan(4), ns1);
            WriteRecord(w,
            [
                ("op", [(byte)0x06]),
                ("ver", BitConverter.GetBytes(1u)),
                ("chunk_pos", BitConverter.GetBytes(pos)),
                ("start_time", d0),
                ("end_time", d1),
                ("count", BitConverter.GetBytes((uint)counts.Count)),
            ], data.ToArray());
        }

        var end = fs.Position;
        // Seeks back to the placeholder. Its block length is unchanged, so the overwrite touches
        // exactly the 4096 bytes reserved for it.
        fs.Position = bagHeaderPos;
        WriteRecord(w,
        [
            ("op", [(byte)0x03]),
            ("index_pos", BitConverter.GetBytes(indexPos)),
            ("conn_count", BitConverter.GetBytes((uint)connections.Count)),
            ("chunk_count", BitConverter.GetBytes((uint)chunkInfos.Count)),
        ], padTo: 4096);

        // Restoring the end position before flushing leaves the stream at the true file end, which
        // is also the reported size.
        fs.Position = end;
        w.Flush();
        // Example: an end of 5242880 bytes is logged as 5.0 MB.
        log?.Invoke($"Slice [{startSec:F1}s, {endSec:F1}s]: {n} messages, {connections.Count} topics, {end / 1048576.0:F1} MB -> {outPath}");
        return (n, end);
    }

    /// <summary>Length-prefixed header block, then an optional data block.</summary>
    private static void WriteRecord(BinaryWriter w, List<(string Key, byte[] Value)> fields, byte[]? data = null, int padTo = 0)
    {
        // A null data block is written as a zero length with no bytes.
        WriteRecordTo(w, fields, data ?? [], padTo);
    }

    private static void WriteRecordTo(BinaryWriter w, List<(string Key, byte[] Value)> fields, byte[] data, int padTo = 0)
    {
        var h = new MemoryStream();
        var hw = new BinaryWriter(h);
        foreach (var (key, value) in fields)
        {
            // The field length counts key, '=' and value. It uses key.Length as a byte count,
            // which holds for the ASCII keys used here.
            hw.Write(key.Length + 1 + value.Length);
            hw.Write(System.Text.Encoding.ASCII.GetBytes(key));
            hw.Write((byte)'=');
            hw.Write(value);
        }
        var hdr = h.ToArray();
        if (padTo > 0)
        {
            // Fixed-size bag header record: pad so it can be rewritten in place later
            data = Enumerable.Repeat((byte)0x20, padTo - 8 - hdr.Length).ToArray();
        }
        // BinaryWriter writes both lengths as 4-byte little-endian ints.
        w.Write(hdr.Length);
        w.Write(hdr);
        w.Write(data.Length);
        w.Write(data);
    }
}
