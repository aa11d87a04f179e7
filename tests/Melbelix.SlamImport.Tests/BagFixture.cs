using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using K4os.Compression.LZ4.Streams;

namespace Melbelix.SlamImport.Tests
{
    /// <summary>Writes small ROS1 bag v2.0 files (chunked, plain or LZ4) and the messages the importer reads.</summary>
    internal sealed class BagFixture
    {
        readonly List<(string Topic, string Type)> _conns = new List<(string, string)>();
        readonly List<(int Conn, double Time, byte[] Data)> _msgs = new List<(int, double, byte[])>();

        public int Connection(string topic, string type)
        {
            _conns.Add((topic, type));
            return _conns.Count - 1;
        }

        public void Add(int conn, double time, byte[] data) => _msgs.Add((conn, time, data));

        public void Write(string path, bool lz4, int messagesPerChunk = 50)
        {
            using var fs = new FileStream(path, FileMode.Create);
            var w = new BinaryWriter(fs);
            w.Write(Encoding.ASCII.GetBytes("#ROSBAG V2.0\n"));
            Record(w, new[] { F("op", new byte[] { 3 }), F("index_pos", new byte[8]), F("conn_count", BitConverter.GetBytes(_conns.Count)), F("chunk_count", new byte[4]) }, new byte[64]);
            _msgs.Sort((a, b) => a.Time.CompareTo(b.Time));
            var written = new HashSet<int>();
            for (int start = 0; start < _msgs.Count; start += messagesPerChunk)
            {
                var chunk = new MemoryStream();
                var cw = new BinaryWriter(chunk);
                for (int i = start; i < Math.Min(_msgs.Count, start + messagesPerChunk); i++)
                {
                    var (conn, time, data) = _msgs[i];
                    if (written.Add(conn))
                    {
                        var inner = new MemoryStream();
                        var iw = new BinaryWriter(inner);
                        foreach (var f in new[] { F("topic", _conns[conn].Topic), F("type", _conns[conn].Type), F("md5sum", "*"), F("message_definition", "") })
                        { iw.Write(f.Length); iw.Write(f); }
                        Record(cw, new[] { F("op", new byte[] { 7 }), F("conn", BitConverter.GetBytes(conn)), F("topic", _conns[conn].Topic) }, inner.ToArray());
                    }
                    uint sec = (uint)Math.Floor(time);
                    uint nsec = (uint)Math.Round((time - sec) * 1e9);
                    var t = new byte[8];
                    BitConverter.GetBytes(sec).CopyTo(t, 0);
                    BitConverter.GetBytes(nsec).CopyTo(t, 4);
                    Record(cw, new[] { F("op", new byte[] { 2 }), F("conn", BitConverter.GetBytes(conn)), F("time", t) }, data);
                }
                byte[] raw = chunk.ToArray(), stored = raw;
                if (lz4)
                {
                    var ms = new MemoryStream();
                    using (var enc = LZ4Stream.Encode(ms, leaveOpen: true)) enc.Write(raw, 0, raw.Length);
                    stored = ms.ToArray();
                }
                Record(w, new[] { F("op", new byte[] { 5 }), F("compression", lz4 ? "lz4" : "none"), F("size", BitConverter.GetBytes(raw.Length)) }, stored);
            }
        }

        static byte[] F(string key, string value) => F(key, Encoding.UTF8.GetBytes(value));

        static byte[] F(string key, byte[] value)
        {
            var k = Encoding.ASCII.GetBytes(key + "=");
            var b = new byte[k.Length + value.Length];
            k.CopyTo(b, 0);
            value.CopyTo(b, k.Length);
            return b;
        }

        static void Record(BinaryWriter w, byte[][] fields, byte[] data)
        {
            int len = 0;
            foreach (var f in fields) len += 4 + f.Length;
            w.Write(len);
            foreach (var f in fields) { w.Write(f.Length); w.Write(f); }
            w.Write(data.Length);
            w.Write(data);
        }

        // ---- messages (ROS1 serialisation) ----

        static void Header(BinaryWriter w, uint seq, double stamp, string frame)
        {
            uint sec = (uint)Math.Floor(stamp);
            w.Write(seq); w.Write(sec); w.Write((uint)Math.Round((stamp - sec) * 1e9));
            w.Write(frame.Length); w.Write(Encoding.ASCII.GetBytes(frame));
        }

        /// <summary>sensor_msgs/PointCloud2 with float32 x, y, z, intensity and a float64 per-point time offset (s).</summary>
        public static byte[] PointCloud2(uint seq, double stamp, IList<(float X, float Y, float Z, float I, double Dt)> pts)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            Header(w, seq, stamp, "lidar");
            w.Write(1u); w.Write((uint)pts.Count);
            var fields = new (string, uint, byte)[] { ("x", 0, 7), ("y", 4, 7), ("z", 8, 7), ("intensity", 12, 7), ("timestamp", 16, 8) };
            w.Write((uint)fields.Length);
            foreach (var (name, off, type) in fields) { w.Write(name.Length); w.Write(Encoding.ASCII.GetBytes(name)); w.Write(off); w.Write(type); w.Write(1u); }
            w.Write((byte)0);
            w.Write(24u); w.Write(24u * (uint)pts.Count);
            w.Write(24 * pts.Count);
            foreach (var p in pts) { w.Write(p.X); w.Write(p.Y); w.Write(p.Z); w.Write(p.I); w.Write(p.Dt); }
            w.Write((byte)1);
            return ms.ToArray();
        }

        /// <summary>livox_ros_driver/CustomMsg: points with a nanosecond offset from the time base.</summary>
        public static byte[] LivoxCustom(uint seq, double stamp, IList<(float X, float Y, float Z, byte Refl, uint OffsetNs)> pts)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            Header(w, seq, stamp, "livox");
            w.Write((ulong)(stamp * 1e9)); w.Write(0u); w.Write(new byte[4]);
            w.Write((uint)pts.Count);
            foreach (var p in pts) { w.Write(p.OffsetNs); w.Write(p.X); w.Write(p.Y); w.Write(p.Z); w.Write(p.Refl); w.Write((byte)0); w.Write((byte)1); }
            return ms.ToArray();
        }

        /// <summary>sensor_msgs/Imu with the given gyro (rad/s) and specific force (m/s²).</summary>
        public static byte[] Imu(uint seq, double stamp, double gx, double gy, double gz, double ax, double ay, double az)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            Header(w, seq, stamp, "imu");
            w.Write(0.0); w.Write(0.0); w.Write(0.0); w.Write(1.0);
            for (int i = 0; i < 9; i++) w.Write(0.0);
            w.Write(gx); w.Write(gy); w.Write(gz);
            for (int i = 0; i < 9; i++) w.Write(0.0);
            w.Write(ax); w.Write(ay); w.Write(az);
            for (int i = 0; i < 9; i++) w.Write(0.0);
            return ms.ToArray();
        }

        /// <summary>sensor_msgs/CompressedImage carrying an encoded image.</summary>
        public static byte[] CompressedImage(uint seq, double stamp, byte[] jpeg)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            Header(w, seq, stamp, "cam");
            w.Write(4); w.Write(Encoding.ASCII.GetBytes("jpeg"));
            w.Write(jpeg.Length); w.Write(jpeg);
            return ms.ToArray();
        }
    }
}
