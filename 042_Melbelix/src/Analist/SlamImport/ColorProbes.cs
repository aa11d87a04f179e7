/*
 * Samples frames from each camera topic in a bag and decodes them at quarter size into RGBA, a
 * brightness-normalized gray image and an exposure scale. It takes each frame's camera position
 * from the trajectory at the shifted stamp. It then picks cloud points near those positions and
 * builds a CloudColorizer.Engine over them. Build returns null with fewer than 4 frames or fewer
 * than 2000 kept points.
 */
using SkiaSharp;

using static System.Math;

namespace Analist.SlamImport;

internal sealed class ColorProbes
{
    public CloudColorizer.Engine? Engine;
    public List<Vec3> Points = new();
    public Dictionary<string, List<Image>> Images = new();

    public sealed record Image(
        double Stamp,
        byte[] Rgba,
        int W,
        int H,
        float[] Gray,
        double Scale
    );

    /// <summary>
    /// Takes the median R+G+B sum (0..765) over every 5th pixel, in both directions, of the central
    /// half of the frame. It returns 384 divided by that median, so a median of 192 gives 2.0. The
    /// median is floored at 30, which caps the scale at 12.8. A frame with no samples gives 1.
    /// </summary>
    static double ExposureScale(byte[] rgba,int w,int h)
    {
        var values=new List<int>();
        for(int y=h/4;y<h*3/4;y+=5)
        for(int x=w/4;x<w*3/4;x+=5)
        {
            int i=(y*w+x)*4;
            values.Add(rgba[i]+rgba[i+1]+rgba[i+2]);
        }
        values.Sort();
        double median=values.Count==0?384:Max(30,values[values.Count/2]);
        return 384.0/median;
    }

    // images: per-camera decoded frames (quarter size), positions come from the trajectory
    public static ColorProbes? Build(
        IReadOnlyList<Vec3> pts,
        Trajectory traj,
        BagReader bag,
        List<(BagConnection conn, string topic)> camTopics,
        ColorizeOptions opt,
        double dtOffset
    )
    {
        ColorProbes p = new();
        var counts = bag.ListTopics();
        foreach ((BagConnection conn, string topic) in camTopics)
        {
            int total = counts[conn];
            // With 1000 messages the step is 25, so messages 0, 25, 50 and so on are kept, about
            // 40 frames. Topics with fewer than 40 messages use every frame.
            int step = Math.Max(1, total / 40); // ~40 probe frames per camera
            int idx = 0;
            var list = new List<Image>();
            foreach (var m in bag.ReadMessages(c => c.Id == conn.Id, true))
            {
                // idx counts every message, so frames that later fail to decode leave gaps in the
                // sample rather than shifting it.
                if (idx++ % step != 0) continue;
                var im = CompressedImageMsg.Parse(m.Data);
                using var codec = SKCodec.Create(SKData.CreateCopy(im.Data));
                if (codec == null) continue;
                var scaled = codec.GetScaledDimensions(0.25f);
                var info = new SKImageInfo(scaled.Width, scaled.Height, SKColorType.Rgba8888, SKAlphaType.Opaque);
                using var bmp = new SKBitmap(info);
                var r = codec.GetPixels(info, bmp.GetPixels());
                // Partially decoded frames (IncompleteInput) are still kept.
                if (r != SKCodecResult.Success && r != SKCodecResult.IncompleteInput) continue;
                byte[] rgba = bmp.Bytes;
                var gray = new float[scaled.Width * scaled.Height];
                double gsum = 0;
                int gi = 0;
                for (int px = 0; px < gray.Length; px++)
                {
                    gray[px] = 0.299f * rgba[gi] + 0.587f * rgba[gi + 1] + 0.114f * rgba[gi + 2];
                    gsum += gray[px];
                    gi += 4;
                }
                double am = gsum / gray.Length;
                // The gain brings the mean gray to 100, with the mean floored at 1. For example, a
                // mean of 50 gives a gain of 2, and results are clipped at 255.
                float gg = (float)(100.0 / Math.Max(am, 1));
                for (int px = 0; px < gray.Length; px++) gray[px] = MathF.Min(255f, gray[px] * gg);
                list.Add(new Image(im.StampSec,rgba,scaled.Width,scaled.Height,gray,ExposureScale(rgba,scaled.Width,scaled.Height)));
            }
            p.Images[topic] = list;
        }
        var camPos = p.Images.Values.SelectMany(l => l).Select(i => traj.PoseAt(i.Stamp + dtOffset).Translation).ToList();
        if (camPos.Count < 4) return null;
        // A fixed seed makes point selection repeatable for the same input.
        var rnd = new Random(11);
        // Draws with replacement, so the same point can be added more than once. The loop stops at
        // 30000 points or 2×pts.Count tries.
        for (int tries = 0; tries < pts.Count * 2 && p.Points.Count < 30000; tries++)
        {
            var pt = pts[rnd.Next(pts.Count)];
            double dmin = double.MaxValue;
            foreach (var c in camPos) dmin = Math.Min(dmin, (pt - c).Norm);
            // Keeps points whose nearest camera position is more than 0.8 and less than 12 units
            // away.
            if (dmin > 0.8 && dmin < 12) p.Points.Add(pt);
        }
        if (p.Points.Count < 2000) return null;
        p.Engine = new CloudColorizer.Engine(p.Points, opt, 16);
        return p;
    }
}
