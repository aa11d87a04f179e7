using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Melbelix.SlamImport.Tests
{
    /// <summary>A closed room (10 x 8 x 3 m, floor 1.5 m below the start) seen by a sensor that moves
    /// along +x and is rolled by a fixed tilt; with an IMU (still, gravity only) and optionally a camera.</summary>
    internal static class Scene
    {
        public const double T0 = 1000.0;
        public const double Speed = 0.4;        // m/s along world +x

        public static List<(double X, double Y, double Z, float I)> Room()
        {
            var pts = new List<(double, double, double, float)>();
            const double s = 0.25;
            for (double x = -5; x <= 5 + 1e-9; x += s)
                for (double y = -4; y <= 4 + 1e-9; y += s)
                {
                    pts.Add((x, y, -1.5, 40f));
                    pts.Add((x, y, 1.5, 60f));
                }
            for (double z = -1.5 + s; z <= 1.5 - s + 1e-9; z += s)
            {
                for (double y = -4; y <= 4 + 1e-9; y += s) { pts.Add((-5, y, z, 80f)); pts.Add((5, y, z, 100f)); }
                for (double x = -5 + s; x <= 5 - s + 1e-9; x += s) { pts.Add((x, -4, z, 120f)); pts.Add((x, 4, z, 140f)); }
            }
            return pts;
        }

        /// <summary>World → sensor: roll by tiltDeg about x, sensor at (Speed·t, 0, 0).</summary>
        public static (double, double, double) ToSensor(double x, double y, double z, double t, double tiltDeg, double speed = Speed)
        {
            double px = x - speed * t, py = y, pz = z;
            double a = tiltDeg * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
            // Rᵀ of a rotation about x by a
            return (px, c * py + s * pz, -s * py + c * pz);
        }

        /// <summary>Writes LIDAR_scan.bag with <paramref name="frames"/> PointCloud2 frames at 10 Hz and the IMU at 200 Hz.</summary>
        public static string WriteLidarBag(string dir, int frames, double tiltDeg, bool lz4 = true, double speed = Speed)
        {
            var bag = new BagFixture();
            int cloud = bag.Connection("/hesai/pandar", "sensor_msgs/PointCloud2");
            int imu = bag.Connection("/imu/data", "sensor_msgs/Imu");
            var room = Room();
            for (int k = 0; k < frames; k++)
            {
                double stamp = T0 + 0.1 * k;
                var pts = new List<(float, float, float, float, double)>(room.Count);
                for (int i = 0; i < room.Count; i++)
                {
                    double dt = 0.1 * i / room.Count;
                    var (x, y, z) = ToSensor(room[i].X, room[i].Y, room[i].Z, stamp + dt - T0, tiltDeg, speed);
                    pts.Add(((float)x, (float)y, (float)z, room[i].I, dt));
                }
                bag.Add(cloud, stamp, BagFixture.PointCloud2((uint)k, stamp, pts));
            }
            double a = tiltDeg * Math.PI / 180;
            uint seq = 0;
            for (double t = T0 - 0.2; t <= T0 + 0.1 * frames + 0.1; t += 0.005)
                bag.Add(imu, t, BagFixture.Imu(seq++, t, 0, 0, 0, 0, 9.81 * Math.Sin(a), 9.81 * Math.Cos(a)));
            string path = Path.Combine(dir, "LIDAR_scan.bag");
            bag.Write(path, lz4);
            return path;
        }

        /// <summary>Writes IMAGE_scan.bag (camera "left", uniform colour JPEGs at 10 Hz) and calib.json
        /// (camera looking along the lidar +x, 4000x3000 calibration, model JMK1).</summary>
        public static void WriteCamera(string dir, int images, SKColor color)
        {
            byte[] jpeg;
            using (var bmp = new SKBitmap(400, 300))
            {
                bmp.Erase(color);
                using var img = SKImage.FromBitmap(bmp);
                using var data = img.Encode(SKEncodedImageFormat.Jpeg, 90);
                jpeg = data.ToArray();
            }
            var bag = new BagFixture();
            int cam = bag.Connection("/camera/left/compressed", "sensor_msgs/CompressedImage");
            for (int k = 0; k < images; k++)
                bag.Add(cam, T0 + 0.05 + 0.1 * k, BagFixture.CompressedImage((uint)k, T0 + 0.05 + 0.1 * k, jpeg));
            bag.Write(Path.Combine(dir, "IMAGE_scan.bag"), lz4: false);
            File.WriteAllText(Path.Combine(dir, "calib.json"), @"{
  ""device"": { ""model"": ""JMK1"" },
  ""camera_info"": { ""left"": { ""K"": [1000, 0, 2000, 0, 1000, 1500, 0, 0, 1], ""coeff"": [0, 0, 0, 0] } },
  ""out_put"": { ""left"": { ""transform_matrix"": [[0, -1, 0, 0], [0, 0, -1, 0], [1, 0, 0, 0], [0, 0, 0, 1]] } }
}");
        }

        public static string TempDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "slamtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }
    }

    /// <summary>Reads back a LAS 1.2 file written by the importer.</summary>
    internal sealed class LasFile
    {
        public byte Format;
        public uint Count;
        public double MinX, MaxX, MinY, MaxY, MinZ, MaxZ;
        public readonly List<(double X, double Y, double Z, ushort R, ushort G, ushort B)> Points = new List<(double, double, double, ushort, ushort, ushort)>();

        public static LasFile Read(string path)
        {
            var b = File.ReadAllBytes(path);
            var f = new LasFile();
            uint offset = BitConverter.ToUInt32(b, 96);
            f.Format = b[104];
            ushort rec = BitConverter.ToUInt16(b, 105);
            f.Count = BitConverter.ToUInt32(b, 107);
            double sx = BitConverter.ToDouble(b, 131), sy = BitConverter.ToDouble(b, 139), sz = BitConverter.ToDouble(b, 147);
            double ox = BitConverter.ToDouble(b, 155), oy = BitConverter.ToDouble(b, 163), oz = BitConverter.ToDouble(b, 171);
            f.MaxX = BitConverter.ToDouble(b, 179); f.MinX = BitConverter.ToDouble(b, 187);
            f.MaxY = BitConverter.ToDouble(b, 195); f.MinY = BitConverter.ToDouble(b, 203);
            f.MaxZ = BitConverter.ToDouble(b, 211); f.MinZ = BitConverter.ToDouble(b, 219);
            for (long i = 0; i < f.Count; i++)
            {
                int p = (int)(offset + i * rec);
                ushort r = 0, g = 0, bl = 0;
                if (f.Format == 3) { r = BitConverter.ToUInt16(b, p + 28); g = BitConverter.ToUInt16(b, p + 30); bl = BitConverter.ToUInt16(b, p + 32); }
                f.Points.Add((BitConverter.ToInt32(b, p) * sx + ox, BitConverter.ToInt32(b, p + 4) * sy + oy, BitConverter.ToInt32(b, p + 8) * sz + oz, r, g, bl));
            }
            return f;
        }
    }
}
