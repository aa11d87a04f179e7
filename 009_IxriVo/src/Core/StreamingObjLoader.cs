using System;
using System.Buffers;
using System.Buffers.Text;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Text;
using IxriVo.Render;

namespace IxriVo.Core
{
    /// <summary>
    /// Vertex-deduplication map keyed by packed (pi, ti, ni) 64-bit integer.
    ///
    /// Each f-line face references vertices as (v/vt/vn) triples. For a typical OBJ
    /// with N "f" refs, the same (pi,ti,ni) triple appears 4–6× — sharing a vertex
    /// slot is what makes the index buffer ~5× smaller and lets the GPU's vertex
    /// cache work properly.
    ///
    /// We pack pi (21 bits), ti (21 bits), ni (21 bits) into one qword so the map
    /// lookup hashes one long instead of three ints. Linear probing on a
    /// power-of-two size table avoids dictionary entry-allocation overhead and
    /// keeps probe distances short thanks to a good mixer.
    /// </summary>
    internal sealed class PackedVertexMap
    {
        // 21 bits per component is more than enough for any realistic OBJ; we reserve
        // the all-ones value as a "missing" sentinel, hence the max index is 2^21 - 2.
        public const int MaxComponentValue = (1 << 21) - 2;
        private const uint MissingSentinel = (1u << 21) - 1u;
        private const long EmptySlot = -1L;

        private long[] _keys;
        private int[] _values;
        private int _count;
        private int _mask;
        private int _growThreshold;

        public PackedVertexMap(int expectedCapacity)
        {
            // ~70 % load factor by sizing the table to ~1.4× expected; keeps
            // probing nearly free in the common case (no clustering).
            int initial = NextPow2(Math.Max(64, (int)(expectedCapacity * 1.4)));
            _keys = new long[initial];
            _values = new int[initial];
            _keys.AsSpan().Fill(EmptySlot);
            _mask = initial - 1;
            // The first table is at least 64 slots. For example, expectedCapacity 1000 gives 1400,
            // rounded to 2048, which grows once it reaches 1536 entries.
            _growThreshold = (int)(initial * 0.75);
        }

        public int Count => _count;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int Get(long key)
        {
            int mask = _mask;
            int slot = Mix(key) & mask;
            while (true)
            {
                long k = _keys[slot];
                // Reaching an empty slot ends the search, which is correct only because entries
                // are never removed.
                if (k == EmptySlot) return -1;       // missing
                if (k == key)       return _values[slot];
                slot = (slot + 1) & mask;
            }
        }

        public void Add(long key, int value)
        {
            // Growing at 75% full means there is always an empty slot. The probe loop in Add and
            // Get always stops.
            if (_count >= _growThreshold) Grow();
            int mask = _mask;
            int slot = Mix(key) & mask;
            while (_keys[slot] != EmptySlot) slot = (slot + 1) & mask;
            _keys[slot] = key;
            _values[slot] = value;
            _count++;
        }

        private void Grow()
        {
            // Guard against (key count + minor mask size) overflowing INT — at the
            // extreme end of a 2 GiB OBJ, _keys.Length * 2 would silently overflow.
            long nextSize = (long)_keys.Length * 2L;
            // Tables are powers of two, so doubling past 2^30 would pass int.MaxValue.
            if (nextSize > int.MaxValue)
                throw new InvalidOperationException(
                    "PackedVertexMap exceeded 2^30 slots — OBJ has too many unique vertices.");
            int newSize = (int)nextSize;
            var newKeys = new long[newSize];
            var newValues = new int[newSize];
            newKeys.AsSpan().Fill(EmptySlot);
            int newMask = newSize - 1;

            long[] oldKeys = _keys;
            int[] oldValues = _values;
            for (int j = 0; j < oldKeys.Length; j++)
            {
                long k = oldKeys[j];
                if (k == EmptySlot) continue;
                // Each entry is placed again under the new mask, since its slot depends on the
                // table size.
                int slot = Mix(k) & newMask;
                while (newKeys[slot] != EmptySlot) slot = (slot + 1) & newMask;
                newKeys[slot] = k;
                newValues[slot] = oldValues[j];
            }
            _keys = newKeys;
            _values = newValues;
            _mask = newMask;
            _growThreshold = (int)(newSize * 0.75);
        }

        /// <summary>
        /// Pack pi, ti, ni into a single 64-bit key. Empty components are encoded
        /// as the all-ones sentinel.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static long Pack(int p, int t, int n)
        {
            // A negative (missing) component becomes the all-ones sentinel. It cannot clash with a
            // real index, since real indices are at most 2^21 - 2.
            uint pp = p < 0 ? MissingSentinel : (uint)p;
            uint pt = t < 0 ? MissingSentinel : (uint)t;
            uint pn = n < 0 ? MissingSentinel : (uint)n;
            // Positions take bits 42–62, uvs 21–41, normals 0–20, so bit 63 is always clear. A key
            // can never equal EmptySlot (-1).
            return ((long)pp << 42) | ((long)pt << 21) | (long)pn;
        }

        public static bool CanPack(int numV, int numVt, int numVn)
        {
            return numV <= MaxComponentValue
                && numVt <= MaxComponentValue
                && numVn <= MaxComponentValue;
        }

        /// <summary>
        /// High-quality 64→32 integer mixer adapted from MurmurHash's finalizer.
        /// Inlinable, branch-free, no allocations.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int Mix(long key)
        {
            unchecked
            {
                ulong k = (ulong)key;
                // Mixing the bits first spreads the packed fields before masking. Without it,
                // similar keys would fill neighbouring slots.
                k = (k ^ (k >> 30)) * 0xbf58476d1ce4e5b9UL;
                k = (k ^ (k >> 27)) * 0x94d049bb133111ebUL;
                k = k ^ (k >> 31);
                return (int)k;
            }
        }

        private static int NextPow2(int v)
        {
            v--;
            v |= v >> 1;
            v |= v >> 2;
            v |= v >> 4;
            v |= v >> 8;
            v |= v >> 16;
            // Rounds up to a power of two, for example 1400 to 2048 and 64 to 64. The mask
            // arithmetic depends on this.
            return (v < 0) ? 1 : v + 1;
        }
    }

    /// <summary>
    /// Streaming OBJ mesh loader.
    ///
    /// - Reads the source file in 1 MiB chunks via <see cref="FileStream"/> +
    ///   <see cref="ArrayPool{Byte}"/>, so there is no upfront 2 GiB+ allocation.
    /// - Performs two passes: a size pre-scan (count v/vt/vn counts + face counts
    ///   without storing geometry), then a parse pass that writes
    ///   directly into pre-sized arrays.
    /// - Float/int conversions use <see cref="Utf8Parser"/> on raw UTF-8 byte spans,
    ///   avoiding per-token <c>string</c> allocations.
    /// - Vertices are deduplicated by (pi, ti, ni) tuple through
    ///   <see cref="PackedVertexMap"/> when the index ranges fit in 21 bits each,
    ///   otherwise through a <see cref="Dictionary{TKey,TValue}"/> fallback.
    /// - MTL loading is delegated to ObjLoader.ParseMtlFileInternal. The materials
    ///   are resolved sequentially after parsing so per-material ordering is
    ///   stable across runs.
    /// </summary>
    public static class StreamingObjLoader
    {
        private const int ReadBufferSize = 1 << 20; // 1 MiB
        // Headroom on top of read buffer; covers two largest realistic OBJ lines
        // (long usemtl names, multi-ref face strings) without re-allocating.
        private const int CarrySlack = 65536;
        private const int MaxFaceArity = 255;

        public static ObjLoader.ObjLoadResult Load(
            string path,
            IProgress<float>? progress = null,
            System.Threading.CancellationToken ct = default)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("OBJ file not found.", path);

            Counts c = CountPass(path, progress, ct);
            return ParsePass(path, c, progress, ct);
        }

        // ---------------------------------------------------------------
        // Pass 1 — count vertex/vt/vn/face entries without storing geometry.
        // ---------------------------------------------------------------
        private static Counts CountPass(string path, IProgress<float>? progress, System.Threading.CancellationToken ct)
        {
            var info = new FileInfo(path);
            var counts = new Counts { FileSize = info.Length };

            var buffer = ArrayPool<byte>.Shared.Rent(ReadBufferSize + CarrySlack);
            try
            {
                using var fs = OpenSequential(path);
                int carryLength = 0;
                long filePos = 0;
                // Reports about every 5% of the file (20 steps). A zero-length file still gets a
                // step of 1, not 0.
                long progStep = Math.Max(1, counts.FileSize / 20);
                long nextReport = progStep;

                while (true)
                {
                    ct.ThrowIfCancellationRequested();

                    // Grow read buffer if a single line legitimately exceeds it
                    // (e.g. a face with hundreds of refs — well under 64 KiB in any
                    // real OBJ, but we pad for safety).
                    if (carryLength + ReadBufferSize > buffer.Length)
                    {
                        // Makes room for the carried bytes plus a full read, so the Read call
                        // below always has ReadBufferSize bytes of space after the carry.
                        int newSize = carryLength + ReadBufferSize + CarrySlack;
                        var newBuf = ArrayPool<byte>.Shared.Rent(newSize);
                        Buffer.BlockCopy(buffer, 0, newBuf, 0, carryLength);
                        // The old buffer goes back to the pool only after its carried bytes are
                        // copied out.
                        ArrayPool<byte>.Shared.Return(buffer);
                        buffer = newBuf;
                    }

                    int readN = fs.Read(buffer, carryLength, ReadBufferSize);
                    int filled = carryLength + readN;
                    if (filled == 0) break;
                    bool atEof = readN == 0;

                    // At end of file the last line may have no newline, so everything left is
                    // processed. Before that, only whole lines up to the last newline are handled.
                    int processedUpTo = atEof ? filled : FindLastNewline(buffer, filled);
                    if (processedUpTo < 0)
                    {
                        // No newline anywhere — the whole buffer is one giant line.
                        // Keep the bytes for the next read.
                        carryLength = filled;
                        filePos += readN;
                        // No newline yet: keep all bytes and read again. The buffer-grow step
                        // above makes room, so a line longer than the read buffer is kept whole.
                        continue;
                    }

                    int cursor = 0;
                    while (cursor < processedUpTo)
                    {
                        int lineEnd = cursor;
                        while (lineEnd < processedUpTo && buffer[lineEnd] != (byte)'\n')
                            lineEnd++;
                        // Strips the '\r' of CRLF line ends, so Windows-style files give the same
                        // tokens as LF files.
                        int trimEnd = (lineEnd > cursor && buffer[lineEnd - 1] == (byte)'\r')
                            ? lineEnd - 1
                            : lineEnd;

                        CountLine(new ReadOnlySpan<byte>(buffer, cursor, trimEnd - cursor), counts);
                        cursor = lineEnd + 1;
                    }

                    // Carry the partial trailing line (without the newline).
                    if (!atEof && processedUpTo < filled)
                    {
                        int carry = filled - processedUpTo;
                        // Moves the unfinished trailing line to offset 0, so the next read appends
                        // after it and the line is rebuilt whole.
                        Buffer.BlockCopy(buffer, processedUpTo, buffer, 0, carry);
                        carryLength = carry;
                    }
                    else
                    {
                        carryLength = 0;
                    }
                    filePos += readN;

                    if (progress != null && filePos >= nextReport)
                    {
                        // The count pass covers the 0–0.10 range of overall progress. The parse
                        // pass covers 0.10–0.85, and the material and normal steps cover the rest.
                        progress.Report(0.10f * filePos / Math.Max(1, counts.FileSize));
                        nextReport = filePos + progStep;
                    }
                    if (atEof) break;
                }
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(buffer);
            }

            return counts;
        }

        /// <summary>
        /// Lightweight line classifier for the count pass. Counts v/vt/vn and
        /// triangles (using the standard n-vertex fan triangulation). Tokens are
        /// bounded by whitespace.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void CountLine(ReadOnlySpan<byte> line, Counts c)
        {
            int p = 0;
            while (p < line.Length && (line[p] == (byte)' ' || line[p] == (byte)'\t')) p++;
            if (p >= line.Length || line[p] == (byte)'#') return;
            byte tag = line[p];

            if (tag == (byte)'v' && p + 1 < line.Length)
            {
                byte t2 = line[p + 1];
                // "v" plus whitespace is a position. "vt" and "vn" need whitespace after the
                // second letter, so tags such as "vp" are not counted.
                if (t2 == (byte)' ' || t2 == (byte)'\t')               { c.NumV++;  return; }
                if (p + 2 < line.Length && (line[p + 2] == (byte)' ' || line[p + 2] == (byte)'\t'))
                {
                    if (t2 == (byte)'t') { c.NumVt++; return; }
                    if (t2 == (byte)'n') { c.NumVn++; return; }
                }
                return;
            }

            // This count must match the parse pass's rules for faces. The index and per-triangle
            // arrays are sized from it, and extra triangles there are dropped.
            if (tag == (byte)'f' && p + 1 < line.Length && (line[p + 1] == (byte)' ' || line[p + 1] == (byte)'\t'))
            {
                // Count the refs in this face by walking tokens up to line end. Each
                // token is one slash-separated triplet; n tokens → (n-2) fan triangles.
                int refs = 0;
                int q = p + 2;
                while (q < line.Length)
                {
                    while (q < line.Length && (line[q] == (byte)' ' || line[q] == (byte)'\t')) q++;
                    if (q >= line.Length) break;
                    refs++;
                    while (q < line.Length && line[q] != (byte)' ' && line[q] != (byte)'\t') q++;
                }
                // A face with fewer than 3 refs adds no triangles. A quad adds 2, a pentagon 3.
                if (refs >= 3) c.NumTriangles += refs - 2;
                return;
            }
        }

        // ---------------------------------------------------------------
        // Pass 2 — allocate exact-size geometry arrays, parse directly.
        // ---------------------------------------------------------------
        private static ObjLoader.ObjLoadResult ParsePass(string path, Counts counts, IProgress<float>? progress, System.Threading.CancellationToken ct)
        {
            int numV = counts.NumV;
            int numVt = counts.NumVt;
            int numVn = counts.NumVn;
            long numTri = counts.NumTriangles;

            // A file with no positions cannot produce any vertex, so it is rejected before any
            // arrays are allocated.
            if (numV == 0)
                throw new InvalidDataException("OBJ contains no vertex positions.");

            // Hard ceiling — an OBJ with this many triangles would need >2 G index entries,
            // which .NET arrays can't address. Refuse with a clear message rather than
            // silently truncating and producing a corrupt mesh.
            if (numTri * 3L > int.MaxValue)
                throw new NotSupportedException(
                    $"OBJ contains {numTri:N0} triangles, exceeding 2^31/3 index limit. " +
                    "Split the file into multiple OBJs.");
            int triCount = (int)numTri;

            // Source-of-truth position/uv/normal arrays. Allocated to exact size.
            var positions = new Vector3[numV];
            var uvs       = numVt > 0 ? new Vector2[numVt] : Array.Empty<Vector2>();
            var normals   = numVn > 0 ? new Vector3[numVn] : Array.Empty<Vector3>();

            // Triangle index buffer — 3 ints per triangle. Allocated to exact size;
            // even bumpy meshes never exceed numTri. Hard-capped at int.MaxValue
            // limit triCount above to keep this in bounds.
            var indices = new int[triCount * 3];

            // Per-triangle material index buffer.
            var triMatIdx = new int[triCount];

            // Output unique-vertex buffer. Initial size = numV; it grows on demand
            // and is trimmed with Array.Resize at the end.
            var outVertices = new MeshVertex[Math.Max(numV, 1)];
            int outCount = 0;

            // Packing needs every index to fit in 21 bits. If any count is larger, the slower
            // tuple dictionary is used for deduplication.
            bool canPack = PackedVertexMap.CanPack(numV, numVt, numVn);
            var packed = canPack ? new PackedVertexMap(numV) : null;
            var fallbackMap = canPack ? null
                : new Dictionary<(int pi, int ti, int ni), int>(numV);

            // Material sub-mesh setup.
            var materialNames = new List<string>(16) { "__default" };
            // Material names are matched without regard to case, so "Steel" and "steel" share one
            // index.
            var materialNameToIdx = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
                { ["__default"] = 0 };
            int currentMatIdx = 0;
            string? mtlLib = null;

            int idxCur = 0;
            int triCur = 0;
            int vCur = 0, vtCur = 0, vnCur = 0;

            // Holds the vertex slots of one face. Refs past 255 on a single face are not read.
            Span<int> faceIdx = stackalloc int[MaxFaceArity];
            long filePos = 0;
            long fileSize = counts.FileSize;

            var bufferC = ArrayPool<byte>.Shared.Rent(ReadBufferSize + CarrySlack);
            try
            {
                using var fs = OpenSequential(path);
                int carryLength = 0;
                long progStep = Math.Max(1, fileSize / 40);
                long nextReport = progStep;

                while (true)
                {
                    ct.ThrowIfCancellationRequested();

                    if (carryLength + ReadBufferSize > bufferC.Length)
                    {
                        int newSize = carryLength + ReadBufferSize + CarrySlack;
                        var newBuf = ArrayPool<byte>.Shared.Rent(newSize);
                        Buffer.BlockCopy(bufferC, 0, newBuf, 0, carryLength);
                        ArrayPool<byte>.Shared.Return(bufferC);
                        bufferC = newBuf;
                    }

                    int readN = fs.Read(bufferC, carryLength, ReadBufferSize);
                    int filled = carryLength + readN;
                    if (filled == 0) break;
                    bool atEof = readN == 0;

                    int processedUpTo = atEof ? filled : FindLastNewline(bufferC, filled);
                    if (processedUpTo < 0)
                    {
                        carryLength = filled;
                        filePos += readN;
                        continue;
                    }

                    int cursor = 0;
                    while (cursor < processedUpTo)
                    {
                        int lineEnd = cursor;
                        while (lineEnd < processedUpTo && bufferC[lineEnd] != (byte)'\n')
                            lineEnd++;
                        int trimEnd = (lineEnd > cursor && bufferC[lineEnd - 1] == (byte)'\r')
                            ? lineEnd - 1
                            : lineEnd;

                        ProcessLine(
                            new ReadOnlySpan<byte>(bufferC, cursor, trimEnd - cursor),
                            positions, uvs, normals,
                            ref outVertices, ref outCount,
                            indices, ref idxCur,
                            triMatIdx, ref triCur,
                            ref vCur, ref vtCur, ref vnCur,
                            packed, fallbackMap,
                            materialNames, materialNameToIdx,
                            ref currentMatIdx, ref mtlLib,
                            faceIdx);

                        cursor = lineEnd + 1;
                    }

                    if (!atEof && processedUpTo < filled)
                    {
                        int carry = filled - processedUpTo;
                        Buffer.BlockCopy(bufferC, processedUpTo, bufferC, 0, carry);
                        carryLength = carry;
                    }
                    else
                    {
                        carryLength = 0;
                    }
                    filePos += readN;

                    if (progress != null && filePos >= nextReport)
                    {
                        float frac = fileSize > 0 ? (float)filePos / (float)fileSize : 1f;
                        progress.Report(0.10f + 0.75f * frac);
                        nextReport = filePos + progStep;
                    }
                    if (atEof) break;
                }
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(bufferC);
            }

            // Shrink output arrays to exact filled size.
            if (outCount < outVertices.Length) Array.Resize(ref outVertices, outCount);
            if (idxCur < indices.Length)       Array.Resize(ref indices, idxCur);
            if (triCur < triMatIdx.Length)     Array.Resize(ref triMatIdx, triCur);

            progress?.Report(0.85f);

            // ---------------- Phase D: load materials sequentially ------------
            string folder = Path.GetDirectoryName(path) ?? ".";
            // The MTL path is relative to the OBJ's folder. Only the last mtllib directive seen is
            // used.
            var matMap = mtlLib != null
                ? ObjLoader.ParseMtlFileInternal(Path.Combine(folder, mtlLib))
                : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            var materials = new ObjLoader.ObjMaterial[materialNames.Count];
            for (int i = 0; i < materialNames.Count; i++)
            {
                var name = materialNames[i];
                // A usemtl name with no entry in the MTL map gets a null texture.
                string? tex = matMap.TryGetValue(name, out var t) ? t : null;
                materials[i] = new ObjLoader.ObjMaterial { Name = name, TexturePath = tex };
            }

            // First-material fallback texture (only when MTL gave nothing).
            bool anyTexture = false;
            for (int i = 0; i < materials.Length; i++)
                if (materials[i].TexturePath != null) { anyTexture = true; break; }
            // Only when no material got a texture from the MTL is a texture looked up next to the
            // file. It goes only to material 0.
            if (!anyTexture)
            {
                string? fallback = ObjLoader.FindFallbackTextureInternal(folder, path);
                if (fallback != null && materials.Length > 0)
                    materials[0].TexturePath = fallback;
            }

            progress?.Report(0.9f);

            // Normals are computed only when the file has no vn lines at all. If vn lines exist,
            // refs without a normal keep a zero normal.
            if (numVn == 0)
                ComputeFaceNormalsInPlace(outVertices, indices);

            progress?.Report(1f);

            return new ObjLoader.ObjLoadResult
            {
                Vertices = outVertices,
                Indices  = indices,
                Materials = materials,
                TriangleMaterialIndices = triMatIdx
            };
        }

        // ---------------------------------------------------------------
        // Per-line dispatch — handles v / vt / vn / f / usemtl / mtllib
        // (everything else silently skipped).
        // ---------------------------------------------------------------
        private static void ProcessLine(
            ReadOnlySpan<byte> line,
            Vector3[] positions, Vector2[] uvs, Vector3[] normals,
            ref MeshVertex[] outVertices, ref int outCount,
            int[] indices, ref int idxCur,
            int[] triMatIdx, ref int triCur,
            ref int vCur, ref int vtCur, ref int vnCur,
            PackedVertexMap? packedMap, Dictionary<(int, int, int), int>? fallbackMap,
            List<string> materialNames,
            Dictionary<string, int> materialNameToIdx,
            ref int currentMatIdx, ref string? mtlLib,
            System.Span<int> faceIdx)
        {
            // Trim leading whitespace so comment detection works for indented comments.
            int p = 0;
            while (p < line.Length && (line[p] == (byte)' ' || line[p] == (byte)'\t')) p++;
            if (p >= line.Length || line[p] == (byte)'#') return;
            byte tag = line[p];

            // ---- vertex (v / vt / vn) ----
            if (tag == (byte)'v')
            {
                if (p + 1 >= line.Length) return;
                byte t2 = line[p + 1];

                if (t2 == (byte)' ' || t2 == (byte)'\t')
                {
                    p += 2;
                    if (TryReadFloat(line, ref p, out float vx) &&
                        TryReadFloat(line, ref p, out float vy) &&
                        TryReadFloat(line, ref p, out float vz))
                    {
                        // Writes are bounded by the count-pass sizes, so a line that parses here
                        // but was not counted is dropped, not written out of range.
                        if (vCur < positions.Length)
                            positions[vCur++] = new Vector3(vx, vy, vz);
                    }
                    return;
                }

                if (p + 2 < line.Length &&
                    (line[p + 2] == (byte)' ' || line[p + 2] == (byte)'\t'))
                {
                    if (t2 == (byte)'t')
                    {
                        p += 3;
                        if (TryReadFloat(line, ref p, out float u) &&
                            TryReadFloat(line, ref p, out float v))
                        {
                            if (vtCur < uvs.Length)
                                uvs[vtCur++] = new Vector2(u, v);
                        }
                        return;
                    }
                    if (t2 == (byte)'n')
                    {
                        p += 3;
                        if (TryReadFloat(line, ref p, out float nx) &&
                            TryReadFloat(line, ref p, out float ny) &&
                            TryReadFloat(line, ref p, out float nz))
                        {
                            if (vnCur < normals.Length)
                                normals[vnCur++] = new Vector3(nx, ny, nz);
                        }
                        return;
                    }
                }
                return;
            }

            // ---- face (f) — fan triangulate ----
            if (tag == (byte)'f')
            {
                if (p + 1 >= line.Length) return;
                byte t2 = line[p + 1];
                if (t2 != (byte)' ' && t2 != (byte)'\t') return;
                p += 2;

                int refCount = 0;
                int posCount = positions.Length;
                int uvCount = uvs.Length;
                int nrmCount = normals.Length;

                // Stops at faceIdx's capacity, so a face with more than 255 refs keeps only its
                // first 255.
                while (p < line.Length && refCount < faceIdx.Length)
                {
                    // Inline whitespace.
                    while (p < line.Length && (line[p] == (byte)' ' || line[p] == (byte)'\t'))
                        p++;
                    if (p >= line.Length) break;

                    if (!TryParseFaceRef(line, ref p, posCount, uvCount, nrmCount,
                        out int pi, out int ti, out int ni))
                    {
                        // Malformed ref — skip token entirely so we don't double-consume
                        // the next ref's first digit.
                        while (p < line.Length && line[p] != (byte)' ' && line[p] != (byte)'\t') p++;
                        continue;
                    }

                    int key;
                    if (packedMap != null)
                    {
                        long packed = PackedVertexMap.Pack(pi, ti, ni);
                        int existing = packedMap.Get(packed);
                        // A new (pi, ti, ni) triple takes the next output slot, and later refs to
                        // the same triple reuse that slot.
                        if (existing < 0)
                        {
                            existing = outCount;
                            if (outCount == outVertices.Length) EnsureVertexCapacity(ref outVertices);
                            outVertices[outCount++] = BuildVertex(pi, ti, ni, positions, uvs, normals);
                            // The key is added after the vertex is stored, so the map never points
                            // at a slot that is not filled.
                            packedMap.Add(packed, existing);
                        }
                        key = existing;
                    }
                    else
                    {
                        var t = (pi, ti, ni);
                        if (!fallbackMap!.TryGetValue(t, out int existing))
                        {
                            existing = outCount;
                            if (outCount == outVertices.Length) EnsureVertexCapacity(ref outVertices);
                            outVertices[outCount++] = BuildVertex(pi, ti, ni, positions, uvs, normals);
                            fallbackMap[t] = existing;
                        }
                        key = existing;
                    }

                    faceIdx[refCount++] = key;
                }

                // Fan triangulation. n = refCount; triangles = (n - 2).
                for (int i = 1; i + 1 < refCount; i++)
                {
                    // Never writes past the index array sized by the count pass. The loop adds n-2
                    // triangles fanned from the first ref.
                    if (idxCur + 3 > indices.Length) break;
                    indices[idxCur++] = faceIdx[0];
                    indices[idxCur++] = faceIdx[i];
                    indices[idxCur++] = faceIdx[i + 1];
                    // Each triangle gets the material active when its face line was read.
                    if (triCur < triMatIdx.Length)
                        triMatIdx[triCur++] = currentMatIdx;
                }
                return;
            }

            // ---- usemtl <name> ----
            if (StartsWithDirective(line, p, "usemtl", 6))
            {
                p += 6;
                while (p < line.Length && (line[p] == (byte)' ' || line[p] == (byte)'\t')) p++;
                // The whole rest of the line is the name, so a material name with spaces stays one
                // name.
                var rest = ReadRestAsString(line, p);
                if (rest.Length > 0)
                {
                    if (!materialNameToIdx.TryGetValue(rest, out int idx))
                    {
                        idx = materialNames.Count;
                        materialNames.Add(rest);
                        materialNameToIdx[rest] = idx;
                    }
                    currentMatIdx = idx;
                }
                return;
            }

            // ---- mtllib <file>.mtl ----
            if (StartsWithDirective(line, p, "mtllib", 6))
            {
                p += 6;
                while (p < line.Length && (line[p] == (byte)' ' || line[p] == (byte)'\t')) p++;
                var rest = ReadRestAsString(line, p);
                if (rest.Length > 0)
                    mtlLib = rest;
                return;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static MeshVertex BuildVertex(
            int pi, int ti, int ni,
            Vector3[] positions, Vector2[] uvs, Vector3[] normals)
        {
            return new MeshVertex
            {
                Position = ((uint)pi < (uint)positions.Length) ? positions[pi] : Vector3.Zero,
                UV       = ((uint)ti < (uint)uvs.Length)       ? uvs[ti]       : Vector2.Zero,
                Normal   = ((uint)ni < (uint)normals.Length)   ? normals[ni]   : Vector3.Zero,
            };
        }

        /// <summary>
        /// Grow the vertex array by ~50% + a floor. Throws OutOfMemoryException
        /// when the array cannot grow any further.
        /// </summary>
        private static void EnsureVertexCapacity(ref MeshVertex[] arr)
        {
            // Grows by half plus 1024. For example, 10,000 becomes 16,024. The 1024 floor keeps
            // small arrays from growing in tiny steps.
            long next = (long)arr.Length + arr.Length / 2 + 1024;
            if (next > int.MaxValue) next = int.MaxValue;
            // Throws once the length is already int.MaxValue and cannot grow further.
            if (next <= arr.Length)
                throw new OutOfMemoryException("Cannot grow unique-vertex buffer further.");
            Array.Resize(ref arr, (int)next);
        }

        // ---------------------------------------------------------------
        // Face-reference parsing — handles all four forms of the v/vt/vn triplet
        // (absolute, relative, slash-skips). Returns false if the ref is malformed.
        // ---------------------------------------------------------------
        private static bool TryParseFaceRef(
            ReadOnlySpan<byte> line, ref int p,
            int pLen, int tLen, int nLen,
            out int pi, out int ti, out int ni)
        {
            pi = ti = ni = -1;
            if (p >= line.Length) return false;

            if (!Utf8Parser.TryParse(line.Slice(p), out int vi, out int consumed))
                return false;
            p += consumed;

            // OBJ indices start at 1. Negative ones count back from the end: with pLen 100, -1
            // gives 99. Zero and out-of-range values become -1, which means "missing".
            if (vi > 0) pi = vi - 1;
            else if (vi < 0) pi = pLen + vi;
            if ((uint)pi >= (uint)pLen) pi = -1;

            if (p < line.Length && line[p] == (byte)'/')
            {
                p++;
                // In "v//n" the uv part is empty, so ti stays -1 and parsing goes on to the
                // normal.
                if (p < line.Length && line[p] != (byte)'/' &&
                    line[p] != (byte)' ' && line[p] != (byte)'\t' &&
                    Utf8Parser.TryParse(line.Slice(p), out int tvi, out int tc))
                {
                    p += tc;
                    if (tvi > 0) ti = tvi - 1;
                    else if (tvi < 0) ti = tLen + tvi;
                    if ((uint)ti >= (uint)tLen) ti = -1;
                }

                if (p < line.Length && line[p] == (byte)'/')
                {
                    p++;
                    if (p < line.Length && line[p] != (byte)' ' && line[p] != (byte)'\t' &&
                        Utf8Parser.TryParse(line.Slice(p), out int nvi, out int nc))
                    {
                        p += nc;
                        if (nvi > 0) ni = nvi - 1;
                        else if (nvi < 0) ni = nLen + nvi;
                        if ((uint)ni >= (uint)nLen) ni = -1;
                    }
                }
            }
            // A ref returns true even if its indices were out of range. Such refs become -1
            // components, and BuildVertex fills them with zero vectors.
            return true;
        }

        // ---------------------------------------------------------------
        // Numeric / token-shape helpers
        // ---------------------------------------------------------------
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool TryReadFloat(ReadOnlySpan<byte> s, ref int p, out float v)
        {
            while (p < s.Length && (s[p] == (byte)' ' || s[p] == (byte)'\t')) p++;
            if (p >= s.Length) { v = 0; return false; }
            if (!Utf8Parser.TryParse(s.Slice(p), out v, out int consumed)) return false;
            p += consumed;
            return true;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool StartsWithDirective(ReadOnlySpan<byte> line, int p, string ascii, int len)
        {
            if (p + len > line.Length) return false;
            for (int i = 0; i < len; i++)
                if (line[p + i] != (byte)ascii[i]) return false;
            // Token must end at line end or whitespace. Directive names always
            // appear as standalone tokens, so we can be strict.
            int end = p + len;
            // The directive must end at whitespace or end of line, so "usemtlX" is not taken as
            // usemtl.
            if (end < line.Length && line[end] != (byte)' ' && line[end] != (byte)'\t') return false;
            return true;
        }

        /// <summary>
        /// Materialize the rest-of-line substring (without trailing whitespace). Used
        /// for usemtl/mtllib names which can legitimately contain spaces — must
        /// preserve the full string exactly, not the first token.
        /// </summary>
        private static string ReadRestAsString(ReadOnlySpan<byte> line, int start)
        {
            int end = line.Length;
            // Trailing '\r' is trimmed as well as whitespace.
            while (end > start && (line[end - 1] == (byte)' ' || line[end - 1] == (byte)'\t' ||
                                   line[end - 1] == (byte)'\r')) end--;
            if (end <= start) return string.Empty;
            return Encoding.UTF8.GetString(line.Slice(start, end - start));
        }

        /// <summary>
        /// Return the consumed-byte offset just past the LAST '\n' in <paramref name="buf"/>,
        /// or -1 if no newline is found. Used to determine the safe parse window when
        /// the caller is about to shift the unread tail to buffer offset 0.
        /// </summary>
        private static int FindLastNewline(byte[] buf, int len)
        {
            for (int i = len - 1; i >= 0; i--)
                if (buf[i] == (byte)'\n') return i + 1;
            return -1;
        }

        private static FileStream OpenSequential(string path)
        {
            // 64 KiB FileStream buffer with a sequential-scan hint.
            return new FileStream(
                path,
                FileMode.Open,
                FileAccess.Read,
                FileShare.Read,
                bufferSize: CarrySlack,
                options: FileOptions.SequentialScan);
        }

        private static void ComputeFaceNormalsInPlace(MeshVertex[] vertices, int[] indices)
        {
            for (int i = 0; i < indices.Length; i += 3)
            {
                int i0 = indices[i], i1 = indices[i + 1], i2 = indices[i + 2];
                var e1 = vertices[i1].Position - vertices[i0].Position;
                var e2 = vertices[i2].Position - vertices[i0].Position;
                var n = Vector3.Cross(e1, e2);
                float len = n.Length();
                // A degenerate triangle keeps its zero-length cross product rather than dividing
                // by almost zero.
                if (len > 1e-12f) n /= len;
                // Each triangle overwrites the normals of its three vertices. Shared vertices end
                // up with the normal of the last triangle that uses them, not an average.
                vertices[i0].Normal = n;
                vertices[i1].Normal = n;
                vertices[i2].Normal = n;
            }
        }

        private sealed class Counts
        {
            public int NumV;
            public int NumVt;
            public int NumVn;
            public long NumTriangles;
            public long FileSize;
        }
    }
}
