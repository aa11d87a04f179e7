/*
 * Decodes a bit-packed, Huffman-coded stream with back-references into plain bytes, producing
 * output on demand. CopyStream drives an Inflater, whose Read loop reads a block header whenever
 * no block is active and then asks InflateBlock to fill the caller's buffer. Bits come from
 * BitReader, least significant first. Every decoded byte also goes into OutputWindow, a circular
 * history that back-references copy from. A match too long for the caller's space is kept in
 * matchRemaining and distance and finished on the next Read, so one Inflater serves one input
 * stream and is read in order.
 */
using System;
using System.IO;

/// <summary>
/// A decoding-tree node: only leaves carry a symbol in Value, and a 1 bit moves to Right while a 0
/// bit moves to Left.
/// </summary>
sealed class HuffmanNode
{
    internal bool IsLeaf;
    internal ushort Value;

    internal HuffmanNode Left;
    internal HuffmanNode Right;
}

/// <summary>
/// Holds the two roots a block decodes with: Left for literal and length symbols, Right for
/// distance codes.
/// </summary>
sealed class HuffmanTree
{
    internal HuffmanNode Left;
    internal HuffmanNode Right;
}

sealed class StreamDecompressor
{
    /// <summary>
    /// Copies through a 4096-byte buffer until Read returns 0, which happens once the final block
    /// is done; the output stream is neither flushed nor closed here.
    /// </summary>
    public static void CopyStream(Stream input, Stream output)
    {
        byte[] buffer = new byte[4096];
        Inflater inflater = new Inflater(input);
        int read;
        while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }
    }

    public sealed class Inflater
    {
        private BitReader bits;
        private HuffmanTree tree;
        private bool isFinalBlock;
        /// <summary>
        /// Bytes still to be copied raw from a stored block.
        /// </summary>
        private int storedRemaining;
        private bool finished;
        /// <summary>
        /// Bytes of the current back-reference not yet written because the caller's buffer filled
        /// up.
        /// </summary>
        private int matchRemaining;
        /// <summary>
        /// Set when symbol 256 is decoded, and always for stored blocks, so the Huffman path
        /// returns 0 until a new header is read.
        /// </summary>
        private bool endOfBlock;
        /// <summary>
        /// History for back-references; the capacity of 32769 is the largest distance accepted.
        /// </summary>
        private OutputWindow window = new OutputWindow(32769);
        /// <summary>
        /// -1 means no block is active and Read must read a header first.
        /// </summary>
        private int blockType = -1;
        private int distance = -1;

        public Inflater(Stream input)
        {
            bits = new BitReader(input);
        }

        /// <summary>
        /// Fills up to count bytes, crossing block boundaries as needed; it returns fewer only when
        /// the final block ends, and 0 on every later call.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0)
            {
                return 0;
            }

            if (finished)
            {
                return 0;
            }

            int total = 0;
            while (total < count)
            {
                // ReadBlockHeader returns false only after the final block has been consumed,
                // which ends the stream.
                while (blockType < 0 && !finished)
                {
                    finished = !ReadBlockHeader();
                }

                if (finished)
                {
                    break;
                }

                int read = InflateBlock(buffer, offset + total, count - total);
                if (read > 0)
                {
                    total += read;
                }
                else
                {
                    // A zero result means the block has nothing more to give, so the next pass
                    // reads the following header.
                    blockType = -1;
                }
            }

            return total;
        }

        /// <summary>
        /// Reads a 1-bit final flag and a 3-bit type, then sets up per-type state: 5 is stored, 6
        /// uses the fixed tables, and 3 reads dynamic tables.
        /// </summary>
        private bool ReadBlockHeader()
        {
            if (isFinalBlock)
            {
                return false;
            }

            isFinalBlock = bits.ReadBits(1) > 0;
            blockType = bits.ReadBits(3);

            if (blockType == 5)
            {
                // Stored lengths start on a byte boundary, so the unused bits of the current byte
                // are dropped.
                bits.AlignToByte();
                // The 16-bit length is XORed with a constant before use, and endOfBlock is set so
                // the Huffman path never runs for this block.
                storedRemaining = bits.ReadBits(16) ^ 0x5BC9;
                tree = null;
                endOfBlock = true;
            }
            else if (blockType == 6)
            {
                tree = HuffmanTables.FixedTree;
                endOfBlock = false;
                storedRemaining = 0;
            }
            else if (blockType == 3)
            {
                HuffmanEntry[] literals;
                HuffmanEntry[] distances;
                ReadDynamicTables(bits, out literals, out distances);
                storedRemaining = 0;
                tree = HuffmanTables.CreateTree(literals, distances);
                endOfBlock = false;
            }

            return true;
        }

        /// <summary>
        /// Returns the number of bytes placed at offset, at most count; 0 means the current block
        /// is exhausted.
        /// </summary>
        private int InflateBlock(byte[] buffer, int offset, int count)
        {
            int start = offset;

            if (blockType == 5)
            {
                if (storedRemaining > 0)
                {
                    int chunk = Math.Min(count, storedRemaining);
                    // Raw bytes are read straight from the stream and also recorded in the window,
                    // so later blocks can refer back to them.
                    bits.ReadInput(buffer, offset, chunk);
                    window.Write(buffer, offset, chunk);
                    storedRemaining -= chunk;
                    count -= chunk;
                    offset += chunk;
                }

                return offset - start;
            }

            if (endOfBlock)
            {
                return offset - start;
            }

            // A match cut short by a full buffer in the previous call is finished before any new
            // symbol is decoded.
            if (matchRemaining > 0)
            {
                CopyMatch(buffer, ref offset, ref count);
            }

            while (count > 0)
            {
                int symbol = DecodeSymbol(bits, tree.Left);
                // Symbol 256 ends the block; the flag stays set so later calls return 0 until a
                // new header is read.
                endOfBlock = symbol == 256;
                if (endOfBlock)
                {
                    break;
                }

                if (symbol < 256)
                {
                    buffer[offset++] = (byte)symbol;
                    window.WriteByte((byte)symbol);
                    count -= 1;
                }
                else if (symbol <= 285)
                {
                    // Symbols 257 to 285 are lengths, and their extra bits come before the
                    // distance code in the bit stream, so this call order is required.
                    int length = DecodeLength(bits, symbol);
                    int matchDistance = DecodeDistance(bits, tree.Right);
                    // A distance may reach back no further than the window size or the bytes
                    // produced so far; for example, after 10 output bytes a distance of 11 is
                    // rejected.
                    if (matchDistance <= 0 || matchDistance > window.size || matchDistance > window.totalWritten)
                    {
                        throw new InvalidDataException("Match distance lies outside the decoded data.");
                    }

                    distance = matchDistance;
                    matchRemaining = length;
                    CopyMatch(buffer, ref offset, ref count);
                }
            }

            return offset - start;
        }

        /// <summary>
        /// Writes min(matchRemaining, count) bytes of the current match and leaves the rest in
        /// matchRemaining. Only min(length, distance) bytes are fetched, because a match longer
        /// than its distance repeats with that period: distance 2 over history ending AB with
        /// length 5 fetches AB and writes ABABA. Each chunk is also written to the window so the
        /// history stays in step with the output.
        /// </summary>
        private void CopyMatch(byte[] buffer, ref int offset, ref int count)
        {
            int length = Math.Min(matchRemaining, count);
            byte[] data = window.CopyRecent(distance, Math.Min(length, distance));
            count = count - length;
            matchRemaining = matchRemaining - length;

            while (length > data.Length)
            {
                Array.Copy(data, 0, buffer, offset, data.Length);
                offset = offset + data.Length;
                length -= data.Length;
                window.Write(data, 0, data.Length);
            }

            Array.Copy(data, 0, buffer, offset, length);
            offset = offset + length;
            window.Write(data, 0, length);
        }

        /// <summary>
        /// Discards up to count bytes in steps of at most 1024; it returns false if the stream
        /// ended before count bytes were skipped.
        /// </summary>
        public bool Skip(int count)
        {
            byte[] buffer = new byte[1024];
            int read;
            while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
            {
                count = count - read;
            }

            return count <= 0;
        }

        /// <summary>
        /// Decodes and discards everything left, so the reader ends up past the final block.
        /// </summary>
        public void Drain()
        {
            byte[] buffer = new byte[1024];
            while (Read(buffer, 0, 1024) > 0)
            {
            }
        }

        /// <summary>
        /// Walks from node one bit at a time, 0 to Left and 1 to Right, and returns the Value of
        /// the leaf it reaches.
        /// </summary>
        private static int DecodeSymbol(BitReader reader, HuffmanNode node)
        {
            while (node != null && !node.IsLeaf)
            {
                if (reader.ReadBits(1) > 0)
                {
                    node = node.Right;
                }
                else
                {
                    node = node.Left;
                }
            }

            return node.Value;
        }

        /// <summary>
        /// Looks up the base length and the extra-bit count for the symbol, then adds the value of
        /// that many extra bits.
        /// </summary>
        private static int DecodeLength(BitReader reader, int symbol)
        {
            int baseLength;
            int extraBits;
            HuffmanTables.GetLengthBase(symbol, out baseLength, out extraBits);
            if (extraBits > 0)
            {
                return baseLength + reader.ReadBits(extraBits);
            }

            return baseLength;
        }

        /// <summary>
        /// The decoded distance code indexes DistanceBase and DistanceExtraBits, and the extra bits
        /// are added to the base.
        /// </summary>
        private static int DecodeDistance(BitReader reader, HuffmanNode node)
        {
            int code = DecodeSymbol(reader, node);
            int baseDistance = HuffmanTables.DistanceBase[code];
            int extraBits = HuffmanTables.DistanceExtraBits[code];
            if (extraBits > 0)
            {
                return baseDistance + reader.ReadBits(extraBits);
            }

            return baseDistance;
        }

        /// <summary>
        /// Reads counts of 257 to 288 literal lengths, 1 to 32 distance lengths and 4 to 19
        /// code-length lengths. The code-length lengths arrive as 3-bit values in CodeLengthOrder
        /// order, and unsent entries stay 0. A tree built from them then decodes the lengths of
        /// both alphabets.
        /// </summary>
        private void ReadDynamicTables(BitReader reader, out HuffmanEntry[] literals, out HuffmanEntry[] distances)
        {
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;
            int[] order = HuffmanTables.CodeLengthOrder;
            int[] codeLengths = new int[19];

            for (int index = 0; index < codeLengthCount; index++)
            {
                codeLengths[order[index]] = reader.ReadBits(3);
            }

            HuffmanEntry[] codeEntries = HuffmanTables.CreateEntries(codeLengths);
            HuffmanNode codeTree = HuffmanTables.BuildRoot(codeEntries);
            // Both alphabets are read as one sequence, so a repeat can run from the last literal
            // lengths into the distance lengths.
            int[] lengths = ReadCodeLengths(reader, codeTree, literalCount + distanceCount);

            literals = new HuffmanEntry[literalCount];
            for (int index = 0; index < literalCount; index++)
            {
                literals[index].Length = lengths[index];
            }

            HuffmanTables.AssignCodes(literals);

            distances = new HuffmanEntry[distanceCount];
            for (int index = 0; index < distanceCount; index++)
            {
                distances[index].Length = lengths[index + literalCount];
            }

            HuffmanTables.AssignCodes(distances);
        }

        /// <summary>
        /// Codes 0 to 15 are lengths themselves, and 16 repeats the previous length 3 to 6 times.
        /// Codes 17 and 18 skip 3 to 10 and 11 to 138 entries, which stay 0 from array creation;
        /// for example, code 18 with extra bits of 5 advances index by 16.
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, HuffmanNode root, int count)
        {
            int[] lengths = new int[count];
            int index = 0;

            while (index < count)
            {
                int code = DecodeSymbol(reader, root);
                if (code < 16)
                {
                    lengths[index] = code;
                }
                else if (code == 16)
                {
                    int repeat = reader.ReadBits(2) + 3;
                    if (index == 0 || index + repeat > count)
                    {
                        throw new InvalidDataException("Code length repeat lies outside the code length table.");
                    }

                    for (int step = 0; step < repeat; step++)
                    {
                        lengths[index + step] = lengths[index - 1];
                    }

                    // index still points at the current entry and is bumped once more below, hence
                    // repeat - 1.
                    index += repeat - 1;
                }
                else if (code == 17)
                {
                    int repeat = reader.ReadBits(3) + 3;
                    index += repeat - 1;
                }
                else if (code == 18)
                {
                    int repeat = reader.ReadBits(7) + 11;
                    index += repeat - 1;
                }

                index++;
            }

            return lengths;
        }
    }

    /// <summary>
    /// Serves bits least significant first from buffer, where bitIndex counts bits used and
    /// bitCount counts bits loaded; position counts consumed bits, including bits dropped by
    /// alignment.
    /// </summary>
    private sealed class BitReader
    {
        private uint buffer;
        private int bitIndex;
        private int bitCount;

        private Stream stream;
        internal long position;

        internal BitReader(Stream input)
        {
            this.stream = input;
        }

        internal int ReadBits(int count)
        {
            position += count;
            // Pulls whole bytes until enough unused bits are loaded; the checked cast makes the
            // end-of-stream result of -1 throw OverflowException.
            int needed = count - (bitCount - bitIndex);
            while (needed > 0)
            {
                buffer |= checked((uint)this.stream.ReadByte()) << bitCount;
                bitCount += 8;
                needed -= 8;
            }

            // Example: with buffer 0b10110110 and bitIndex 1, reading 3 bits gives (0b10110110 >>
            // 1) & 0b111 = 0b011 = 3.
            int result = (int)(buffer >> bitIndex) & ((1 << count) - 1);
            bitIndex += count;

            // Consumed bits are discarded once every loaded bit is used or a whole byte is spent,
            // so the unused bits again start at bit 0.
            if (bitCount == bitIndex)
            {
                bitIndex = bitCount = 0;
                buffer = 0;
            }
            else if (bitIndex >= 8)
            {
                buffer >>= bitIndex;
                bitCount -= bitIndex;
                bitIndex = 0;
            }

            return result;
        }

        internal void AlignToByte()
        {
            if (bitCount != bitIndex)
            {
                position += bitCount - bitIndex;
            }

            bitCount = bitIndex = 0;
            buffer = 0;
        }

        /// <summary>
        /// Reads exactly count bytes, looping over short reads, and throws EndOfStreamException if
        /// the stream ends first; it bypasses the bit buffer, so it only lines up after
        /// AlignToByte.
        /// </summary>
        internal void ReadInput(byte[] data, int offset, int count)
        {
            while (count > 0)
            {
                int read = this.stream.Read(data, offset, count);
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                position += read << 3;
                offset += read;
                count -= read;
            }
        }
    }

    /// <summary>
    /// Circular record of the last size bytes written: position is the next slot to fill, and
    /// totalWritten counts every byte ever written.
    /// </summary>
    private sealed class OutputWindow
    {
        private byte[] buffer;
        private int position;
        internal int size;
        internal long totalWritten;

        internal OutputWindow(int capacity)
        {
            size = capacity;
            this.buffer = new byte[capacity];
        }

        internal void WriteByte(byte value)
        {
            this.buffer[position++] = value;
            if (position >= size)
            {
                position = 0;
            }

            this.totalWritten++;
        }

        internal void Write(byte[] data, int offset, int count)
        {
            totalWritten += count;

            // A write at least as long as the window keeps only its last size bytes, laid out from
            // slot 0.
            if (count >= size)
            {
                Array.Copy(data, offset + count - size, this.buffer, 0, size);
                position = 0;
                return;
            }

            // Example with size 10, position 8 and count 5: 2 bytes go to slots 8 and 9, 3 go to
            // slots 0 to 2, and position becomes 3.
            if (position + count > size)
            {
                int first = size - position;
                int rest = position + count - size;
                Array.Copy(data, offset, this.buffer, position, first);
                Array.Copy(data, offset + first, this.buffer, 0, rest);
                position = rest;
                return;
            }

            Array.Copy(data, offset, this.buffer, position, count);
            position += count;
            if (position == size)
            {
                position = 0;
            }
        }

        /// <summary>
        /// Returns count bytes starting distance bytes behind position, and the caller keeps count
        /// &lt;= distance so all of them are already written. Example with size 32769, position 3,
        /// distance 10 and count 10: tail is 7, so 7 bytes come from the end of buffer and 3 from
        /// slots 0 to 2.
        /// </summary>
        internal byte[] CopyRecent(int distance, int count)
        {
            byte[] recent = new byte[count];

            if (position < distance)
            {
                int tail = distance - position;
                if (tail < count)
                {
                    Array.Copy(this.buffer, size - tail, recent, 0, tail);
                    Array.Copy(this.buffer, 0, recent, tail, count - tail);
                }
                else
                {
                    Array.Copy(this.buffer, size - tail, recent, 0, count);
                }
            }
            else
            {
                Array.Copy(this.buffer, position - distance, recent, 0, count);
            }

            return recent;
        }
    }
}
