using System.Globalization;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.StandIn;
using Melbelix.PointCloudAlign;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace AnPointRegistration.Tests;

/// <summary>
/// Point files of an L-shaped room (walls 3 m high, floor, one column) sampled every 10 cm, and a session that
/// runs typed commands through the host stand-in's dispatcher with the plug-in loaded.
/// </summary>
internal static class Scene
{
    public static readonly string Dir = Path.Combine(Path.GetTempPath(), "AnPointRegistrationTests");

    private static List<(double x, double y, double z)> Room()
    {
        var pts = new List<(double, double, double)>();
        void Wall(double x0, double y0, double x1, double y1)
        {
            double len = Math.Sqrt((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0));
            int n = (int)(len / 0.1);
            for (int i = 0; i <= n; i++)
                for (int k = 0; k <= 30; k++)
                    pts.Add((x0 + (x1 - x0) * i / n, y0 + (y1 - y0) * i / n, k * 0.1));
        }
        double[][] room = { new[] { 0.0, 0 }, new[] { 10.0, 0 }, new[] { 10.0, 4 }, new[] { 6.0, 4 }, new[] { 6.0, 8 }, new[] { 0.0, 8 }, new[] { 0.0, 0 } };
        for (int i = 0; i + 1 < room.Length; i++) Wall(room[i][0], room[i][1], room[i + 1][0], room[i + 1][1]);
        double[][] column = { new[] { 2.0, 2 }, new[] { 2.6, 2 }, new[] { 2.6, 2.4 }, new[] { 2.0, 2.4 }, new[] { 2.0, 2 } };
        for (int i = 0; i + 1 < column.Length; i++) Wall(column[i][0], column[i][1], column[i + 1][0], column[i + 1][1]);
        for (int i = 0; i <= 100; i++)
            for (int j = 0; j <= 80; j++)
                if (!(i > 60 && j > 40)) pts.Add((i * 0.1, j * 0.1, 0));
        return pts;
    }

    /// <summary>Writes the room moved by: scale, rotation about Z (degrees), then the shift; returns the file path.</summary>
    public static string WriteRoom(string name, double yawDegrees = 0, double dx = 0, double dy = 0, double scale = 1)
    {
        Directory.CreateDirectory(Dir);
        var rnd = new Random(name.GetHashCode());
        double a = yawDegrees * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
        var sb = new StringBuilder();
        foreach (var (x, y, z) in Room())
        {
            double nx = (rnd.NextDouble() - 0.5) * 0.006, ny = (rnd.NextDouble() - 0.5) * 0.006;
            double px = scale * x, py = scale * y;
            sb.Append((c * px - s * py + dx + nx).ToString("0.0000", CultureInfo.InvariantCulture)).Append(' ')
              .Append((s * px + c * py + dy + ny).ToString("0.0000", CultureInfo.InvariantCulture)).Append(' ')
              .Append((scale * z).ToString("0.0000", CultureInfo.InvariantCulture)).Append('\n');
        }
        string path = Path.Combine(Dir, name + ".xyz");
        File.WriteAllText(path, sb.ToString());
        return path;
    }

    /// <summary>Writes points scattered at random in a 10 x 10 x 3 box at (x0, y0): nothing like the room.</summary>
    public static string WriteScatter(string name, double x0, double y0)
    {
        Directory.CreateDirectory(Dir);
        var rnd = new Random(7);
        var sb = new StringBuilder();
        for (int i = 0; i < 8000; i++)
            sb.Append((x0 + rnd.NextDouble() * 10).ToString("0.000", CultureInfo.InvariantCulture)).Append(' ')
              .Append((y0 + rnd.NextDouble() * 10).ToString("0.000", CultureInfo.InvariantCulture)).Append(' ')
              .Append((rnd.NextDouble() * 3).ToString("0.000", CultureInfo.InvariantCulture)).Append('\n');
        string path = Path.Combine(Dir, name + ".xyz");
        File.WriteAllText(path, sb.ToString());
        return path;
    }

    /// <summary>Runs the typed lines with the plug-in loaded; returns the transcript.</summary>
    public static string Run(params string[] lines)
    {
        AlignmentReport.AutoOpen = false;
        var output = new StringWriter();
        CommandHost.Run(typeof(PointCloudAlignWorkflow).Assembly, new StringReader(string.Join("\n", lines) + "\n"), output);
        File.WriteAllText(Path.Combine(Dir, "last-transcript.txt"), output.ToString());
        return output.ToString();
    }

    /// <summary>The lines that attach a point file at the origin (handles are given from 100 on, in order).</summary>
    public static string[] Attach(string file) => new[] { "POINTCLOUDATTACH", file, "", "", "" };

    public static PointCloudEx Cloud(string handle)
    {
        Database db = Application.DocumentManager.MdiActiveDocument.Database;
        Assert.True(db.TryGetObjectId(new Handle(Convert.ToInt64(handle, 16)), out ObjectId id));
        return (PointCloudEx)id.Open(OpenMode.ForRead);
    }
}
