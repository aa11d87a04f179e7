/*
 * Stores a parsed OBJ mesh as a binary sidecar file and reads it back, so an unchanged OBJ need
 * not be parsed as text again. Write computes 16-byte-aligned section offsets up front with
 * AlignUp. It writes the 128-byte header, then the vertex, index and per-triangle material arrays,
 * with PadTo filling the gaps between them, then length-prefixed UTF-8 material records. All of
 * this goes to a .tmp file that is then moved into place. TryLoad checks the magic, version, OBJ
 * size and write ticks, bounds every array section by the file length, and reads the bytes
 * straight into typed arrays; every failure becomes a false return. Clear removes both the cache
 * and any leftover temp file.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace IxriVo.Core;

/// <summary>
/// Sidecar mesh cache for one OBJ file: <c>name.atmesh</c> next to <c>name.obj</c>.
///
/// Format (little-endian, version 2):
///   [0..8)    magic "ATMESH\0\x02"
///   [8..12)   version (int = 2)
///   [12..16)  reserved
///   [16..24)  source file size at write time (Int64)
///   [24..32)  source file LastWriteUtc ticks (Int64)
///   [32..48)  SHA-1 of the absolute source path (16 bytes; defensive)
///   [48..52)  vertex count (Int32)
///   [52..56)  triangle count (Int32)
///   [56..60)  material count (Int32)
///   [60..64)  reserved
///   [64..72)  vertices byte offset       (Int64)
///   [72..80)  indices byte offset        (Int64)
///   [80..88)  triangleMaterialIndices byte offset (Int64)
///   [88..96)  materials byte offset      (Int64)
///   [96..128) reserved (zeroed)
///
/// All array regions are 16-byte aligned.
///
/// Any change to the OBJ's size or LastWriteUtc invalidates the cache, so the
/// next load re-parses and rewrites.
/// </summary>
public static class MeshBinaryCache
{
    /// <summary>
    /// TryLoad compares all eight bytes as one unit, and it also checks the separate version int at
    /// 8..12.
    /// </summary>
    private static readonly byte[] MagicV2 = new byte[] { (byte)'A', (byte)'T', (byte)'M', (byte)'E', (byte)'S', (byte)'H', 0, 0x02 };
    private const int HeaderSize = 128;
    private const int AlignTo = 16;
    // 16 MB write/read chunks keep each read or write call bounded
    // for big vertex arrays.
    private const int ChunkSize = 16 * 1024 * 1024;

    /// <summary>
    /// ChangeExtension replaces only the last extension, so "mesh.obj" maps to "mesh.atmesh"; a
    /// path without an extension gets one appended.
    /// </summary>
    public static string CachePathFor(string objPath) => Path.ChangeExtension(objPath, ".atmesh");

    public static void Clear(string objPath)
    {
        var path = CachePathFor(objPath);
        // Delete failures are swallowed, so a locked or already-missing file never makes Clear
        // throw.
        try { if (File.Exists(path)) File.Delete(path); } catch { }
        var tmp = path + ".tmp";
        try { if (File.Exists(tmp)) File.Delete(tmp); } catch { }
    }

    /// <summary>
    /// Returns false with a default result on any mismatch, corrupt data or exception, so callers
    /// can fall back to parsing the OBJ.
    /// </summary>
    public static bool TryLoad(string objPath, out ObjLoader.ObjLoadResult result)
    {
        result = default;
        var cachePath = CachePathFor(objPath);
        // The OBJ must exist too, because its size and timestamp are what make the cache valid.
        if (!File.Exists(cachePath) || !File.Exists(objPath)) return false;

        var src = new FileInfo(objPath);
        try
        {
            using var fs = new FileStream(cachePath, FileMode.Open, FileAccess.Read, FileShare.Read, 1 << 20, FileOptions.SequentialScan);

            Span<byte> header = stackalloc byte[HeaderSize];
            // A file shorter than the 128-byte header comes back short here and is rejected.
            if (ReadInto(fs, header) != HeaderSize) return false;
            if (!header[..8].SequenceEqual(MagicV2)) return false;
            if (BitConverter.ToInt32(header[8..12]) != 2) return false;

            long cachedSize = BitConverter.ToInt64(header[16..24]);
            long cachedTicks = BitConverter.ToInt64(header[24..32]);
            // The path hash at 32..48 is not checked: cache and obj live
            // side by side, so a moved pair stays consistent.

            if (cachedSize != src.Length) return false;
            // Ticks must match exactly, so merely re-saving or touching the OBJ forces a rebuild.
            if (cachedTicks != src.LastWriteTimeUtc.Ticks) return false;

            int vCount = BitConverter.ToInt32(header[48..52]);
            int tCount = BitConverter.ToInt32(header[52..56]);
            int mCount = BitConverter.ToInt32(header[56..60]);
            long vOff = BitConverter.ToInt64(header[64..72]);
            long iOff = BitConverter.ToInt64(header[72..80]);
            long tmOff = BitConverter.ToInt64(header[80..88]);
            long mOff = BitConverter.ToInt64(header[88..96]);

            // Offsets must start after the header and not decrease; the checks below then keep
            // each array section inside the file.
            if (vCount < 0 || tCount < 0 || mCount < 0) return false;
            if (vOff < HeaderSize) return false;
            if (iOff < vOff) return false;
            if (tmOff < iOff) return false;
            if (mOff < tmOff) return false;

            long fileLen = fs.Length;
            // Products are taken in long to avoid int overflow. For example, 1000 triangles need
            // 12000 index bytes and 4000 material-index bytes.
            long vBytes = (long)vCount * MeshVertex.SizeInBytes;
            long iBytes = (long)tCount * 3 * sizeof(int);
            long tmBytes = (long)tCount * sizeof(int);
            if (vOff  + vBytes  > fileLen) return false;
            if (iOff  + iBytes  > fileLen) return false;
            if (tmOff + tmBytes > fileLen) return false;
            // The material block has no precomputed size, so only its start is checked. Truncated
            // records later raise an exception from BinaryReader, which the catch turns into
            // false.
            if (mOff > fileLen) return false;

            var vertices = new MeshVertex[vCount];
            fs.Position = vOff;
            // AsBytes views the typed array's memory as bytes, so file bytes land directly in
            // MeshVertex fields with no per-element conversion, matching how WriteLargeArray
            // stored them.
            ReadLarge(fs, MemoryMarshal.AsBytes(vertices.AsSpan()), vBytes);

            var indices = new int[tCount * 3];
            fs.Position = iOff;
            ReadLarge(fs, MemoryMarshal.AsBytes(indices.AsSpan()), iBytes);

            var triMatIdx = new int[tCount];
            fs.Position = tmOff;
            ReadLarge(fs, MemoryMarshal.AsBytes(triMatIdx.AsSpan()), tmBytes);

            // Materials live at the tail (variable length, no need to
            // align them — it's the last block before EOF).
            fs.Position = mOff;
            // leaveOpen keeps fs alive when the reader is disposed, since fs has its own using.
            using var br = new BinaryReader(fs, Encoding.UTF8, leaveOpen: true);
            var materials = new ObjLoader.ObjMaterial[mCount];
            for (int i = 0; i < mCount; i++)
            {
                int nameBytes = br.ReadInt32();
                // A name length that is negative or over 1 MB (1 << 20) is treated as corruption.
                if (nameBytes < 0 || nameBytes > 1 << 20) return false;
                string name = nameBytes > 0 ? Encoding.UTF8.GetString(br.ReadBytes(nameBytes)) : string.Empty;
                int texBytes = br.ReadInt32();
                string? tex;
                // Any negative length means a null texture, while 0 means an empty string; Write
                // emits -1 for null.
                if (texBytes < 0) tex = null;
                else
                {
                    if (texBytes > 1 << 20) return false;
                    tex = texBytes > 0 ? Encoding.UTF8.GetString(br.ReadBytes(texBytes)) : string.Empty;
                }

                materials[i] = new ObjLoader.ObjMaterial { Name = name, TexturePath = tex };
            }

            result = new ObjLoader.ObjLoadResult
            {
                Vertices = vertices,
                Indices = indices,
                Materials = materials,
                TriangleMaterialIndices = triMatIdx,
            };
            return true;
        }
        catch
        {
            // Any exception, including EndOfStreamException from ReadLarge, yields false instead
            // of propagating.
            result = default;
            return false;
        }
    }

    /// <summary>
    /// Does nothing if any array is null or the OBJ is gone; IO errors are rethrown after the temp
    /// file is removed.
    /// </summary>
    public static void Write(string objPath, in ObjLoader.ObjLoadResult result)
    {
        if (result.Vertices is null || result.Indices is null || result.Materials is null || result.TriangleMaterialIndices is null)
            return;

        var src = new FileInfo(objPath);
        if (!src.Exists) return;

        var cachePath = CachePathFor(objPath);
        var tmp = cachePath + ".tmp";

        int vCount = result.Vertices.Length;
        // Integer division gives the triangle count, e.g. 9 indices give 3 triangles.
        int tCount = result.Indices.Length / 3;
        int mCount = result.Materials.Length;

        // The header is already aligned, so vertices start at 128. Each later offset rounds the
        // previous end up: if indices start at X (aligned) and tCount is 5, they end at X+60 and
        // the next section starts at X+64.
        long relVerticesOff  = AlignUp(HeaderSize, AlignTo);
        long relIndicesOff   = AlignUp(relVerticesOff + (long)vCount * MeshVertex.SizeInBytes, AlignTo);
        long relTriMatOff    = AlignUp(relIndicesOff  + (long)tCount * 3 * sizeof(int), AlignTo);
        long relMaterialsOff = AlignUp(relTriMatOff   + (long)tCount * sizeof(int), AlignTo);

        try
        {
            using (var fs = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None, 1 << 20, FileOptions.SequentialScan))
            {
                Span<byte> header = stackalloc byte[HeaderSize];
                header.Clear();
                MagicV2.CopyTo(header);
                BitConverter.TryWriteBytes(header[8..12], 2);
                BitConverter.TryWriteBytes(header[12..16], 0);
                // These are the exact size and tick values TryLoad compares against the OBJ.
                BitConverter.TryWriteBytes(header[16..24], src.Length);
                BitConverter.TryWriteBytes(header[24..32], src.LastWriteTimeUtc.Ticks);
                // Header slot 32..48 holds the first 16 bytes of the SHA-1 of the full path.
                HashPath(Path.GetFullPath(objPath)).CopyTo(header.Slice(32, 16));
                BitConverter.TryWriteBytes(header[48..52], vCount);
                BitConverter.TryWriteBytes(header[52..56], tCount);
                BitConverter.TryWriteBytes(header[56..60], mCount);
                BitConverter.TryWriteBytes(header[64..72], relVerticesOff);
                BitConverter.TryWriteBytes(header[72..80], relIndicesOff);
                BitConverter.TryWriteBytes(header[80..88], relTriMatOff);
                BitConverter.TryWriteBytes(header[88..96], relMaterialsOff);

                fs.Write(header);
                // Position is already 128 here, so this pads nothing; it keeps the write sequence
                // uniform.
                PadTo(fs, relVerticesOff);
                WriteLargeArray(fs, result.Vertices);
                PadTo(fs, relIndicesOff);
                WriteLargeArray(fs, result.Indices);
                PadTo(fs, relTriMatOff);
                WriteLargeArray(fs, result.TriangleMaterialIndices);
                PadTo(fs, relMaterialsOff);

                // BinaryWriter writes Int32 lengths little-endian, and it is disposed, and so
                // flushed, before fs closes.
                using var bw = new BinaryWriter(fs, Encoding.UTF8, leaveOpen: true);
                for (int i = 0; i < mCount; i++)
                {
                    var m = result.Materials[i];
                    var nameBytes = Encoding.UTF8.GetBytes(m.Name ?? string.Empty);
                    bw.Write(nameBytes.Length);
                    bw.Write(nameBytes);
                    if (m.TexturePath is null)
                    {
                        bw.Write(-1);
                    }
                    else
                    {
                        var pathBytes = Encoding.UTF8.GetBytes(m.TexturePath);
                        bw.Write(pathBytes.Length);
                        bw.Write(pathBytes);
                    }
                }
            }

            // File.Move without overwrite fails if the target exists, so the old cache is deleted
            // first.
            if (File.Exists(cachePath))
            {
                try { File.Delete(cachePath); } catch { }
            }
            // Because the data was written under the .tmp name, a reader never sees a half-written
            // file under the final name.
            File.Move(tmp, cachePath);
        }
        catch
        {
            // The partial temp file is removed and the original exception is rethrown.
            try { if (File.Exists(tmp)) File.Delete(tmp); } catch { }
            throw;
        }
    }

    /// <summary>
    /// Adds align-1 and clears the low bits, so align must be a power of two; e.g. 140 becomes 155
    /// &amp; ~15 = 144, and 128 stays 128.
    /// </summary>
    private static long AlignUp(long v, int align) => (v + align - 1) & ~(long)(align - 1);

    private static void PadTo(FileStream fs, long target)
    {
        // When the stream is already at or past target, nothing is written.
        if (fs.Position >= target) return;
        long pad = target - fs.Position;
        // Gaps from 16-byte alignment are under 16 bytes, so one pass of this 64-byte zero buffer
        // usually covers them.
        Span<byte> zeros = stackalloc byte[64];
        zeros.Clear();
        while (pad > 0)
        {
            int n = (int)Math.Min(zeros.Length, pad);
            fs.Write(zeros[..n]);
            pad -= n;
        }
    }

    /// <summary>
    /// Writes a large blittable array in 16&nbsp;MB chunks, so no single
    /// write covers the whole array.
    /// </summary>
    private static void WriteLargeArray<T>(FileStream fs, T[] arr) where T : unmanaged
    {
        int elemSize = Marshal.SizeOf<T>();
        // For int arrays this gives 4,194,304 elements per write; Math.Max keeps at least one
        // element if T were larger than a chunk.
        int chunkElems = Math.Max(1, ChunkSize / elemSize);
        int done = 0;
        while (done < arr.Length)
        {
            int n = Math.Min(chunkElems, arr.Length - done);
            var slice = arr.AsSpan(done, n);
            fs.Write(MemoryMarshal.AsBytes(slice));
            done += n;
        }
    }

    /// <summary>
    /// Reads into <paramref name="dest"/> in 16&nbsp;MB chunks. The destination
    /// is typically a whole array viewed through
    /// <c>MemoryMarshal.AsBytes(arr.AsSpan())</c>; chunking keeps each
    /// <c>Read</c> call bounded.
    /// </summary>
    private static void ReadLarge(FileStream fs, Span<byte> dest, long totalBytes)
    {
        int total = 0;
        int destLen = dest.Length;
        while (total < destLen)
        {
            // Each request is capped at 16 MB; a zero-byte read means the file ended early and
            // throws, which TryLoad catches.
            int n = Math.Min(ChunkSize, destLen - total);
            int got = ReadInto(fs, dest.Slice(total, n));
            if (got == 0) throw new EndOfStreamException("Truncated .atmesh cache.");
            total += got;
        }
    }

    private static int ReadInto(FileStream fs, Span<byte> dest)
    {
        // Stream.Read may return fewer bytes than asked, so this loops until dest is full or end
        // of file; a short count signals truncation to the caller.
        int total = 0;
        while (total < dest.Length)
        {
            int got = fs.Read(dest[total..]);
            if (got == 0) break;
            total += got;
        }
        return total;
    }

    private static byte[] HashPath(string path)
    {
        // Hashing the full path means different relative spellings of the same file produce the
        // same bytes.
        var bytes = Encoding.UTF8.GetBytes(path);
        var sha = SHA1.HashData(bytes);
        // SHA-1 is 20 bytes; keep only the first AlignTo (16).
        var padded = new byte[AlignTo];
        Array.Copy(sha, padded, AlignTo);
        return padded;
    }
}
