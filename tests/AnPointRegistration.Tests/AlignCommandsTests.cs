using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.StandIn;
using Melbelix.PointCloudAlign;

namespace AnPointRegistration.Tests;

public class AlignCommandsTests : IDisposable
{
    public void Dispose() => CommandHost.Reset();

    // The second room is the first turned 10 degrees and moved (1.5, -0.8): aligning it back gives
    // rotation -10 degrees and location -R(-10)(1.5, -0.8) = (-1.3383, 1.0483).
    private static readonly Point3d ExpectedLocation = new Point3d(-1.3383, 1.0483, 0);

    [Fact]
    public void AnAlignClouds_MovesTheSecondCloudOntoTheFirst()
    {
        string a = Scene.WriteRoom("fixed"), b = Scene.WriteRoom("moved", 10, 1.5, -0.8);
        string log = Scene.Run(Scene.Attach(a).Concat(Scene.Attach(b)).Concat(new[] { "ANALIGNCLOUDS", "100", "101", "", "Yes" }).ToArray());

        PointCloudEx moved = Scene.Cloud("101");
        Assert.Contains("Transformation applied to the second cloud", log);
        Assert.Equal(-10.0, moved.Rotation * 180 / Math.PI, 1);
        Assert.True(moved.Location.DistanceTo(ExpectedLocation) < 0.02, moved.Location.ToString());
        Assert.Equal(1.0, moved.Scale, 6);
        Assert.Equal(new Point3d(), Scene.Cloud("100").Location);
    }

    [Fact]
    public void AnCalibrateCloud_AlsoCorrectsTheScale()
    {
        string a = Scene.WriteRoom("fixed"), b = Scene.WriteRoom("scaled", 10, 1.5, -0.8, 1.05);
        string log = Scene.Run(Scene.Attach(a).Concat(Scene.Attach(b)).Concat(new[] { "ANCALIBRATECLOUD", "100", "101", "", "Yes" }).ToArray());

        PointCloudEx moved = Scene.Cloud("101");
        Assert.Contains("Transformation applied to the second cloud", log);
        Assert.Equal(1 / 1.05, moved.Scale, 2);
        Assert.Equal(-10.0, moved.Rotation * 180 / Math.PI, 0);
    }

    /// <summary>031 starts the workflow by calling Command(); the prompts read the same typed answers.</summary>
    [Fact]
    public void WorkflowCommand_CalledByCode_RunsOnTheActiveDocument()
    {
        string a = Scene.WriteRoom("fixed"), b = Scene.WriteRoom("moved", 10, 1.5, -0.8);
        Scene.Run(Scene.Attach(a).Concat(Scene.Attach(b)).ToArray());
        CommandHost.Input = new StringReader("100\n101\n\nYes\n");

        PointCloudAlignWorkflow.Command();

        Assert.True(Scene.Cloud("101").Location.DistanceTo(ExpectedLocation) < 0.02);
    }

    [Fact]
    public void AnswerNo_LeavesTheCloudWhereItWas()
    {
        string a = Scene.WriteRoom("fixed"), b = Scene.WriteRoom("moved", 10, 1.5, -0.8);
        string log = Scene.Run(Scene.Attach(a).Concat(Scene.Attach(b)).Concat(new[] { "ANALIGNCLOUDS", "100", "101", "", "No" }).ToArray());

        Assert.Contains("Not applied.", log);
        Assert.Equal(new Point3d(), Scene.Cloud("101").Location);
        Assert.Equal(0.0, Scene.Cloud("101").Rotation);
    }

    /// <summary>Picking the first cloud again re-prompts; ending the input (Escape) cancels without moving anything.</summary>
    [Fact]
    public void SameCloudTwice_AsksAgain_AndCancelEndsTheCommand()
    {
        string a = Scene.WriteRoom("fixed"), b = Scene.WriteRoom("moved", 10, 1.5, -0.8);
        string log = Scene.Run(Scene.Attach(a).Concat(Scene.Attach(b)).Concat(new[] { "ANALIGNCLOUDS", "100", "100", "*Cancel*" }).ToArray());

        Assert.Contains("Select a different cloud.", log);
        Assert.DoesNotContain("Registering", log);
        Assert.Equal(new Point3d(), Scene.Cloud("101").Location);
    }

    /// <summary>Clouds that share no shape give an unusable result, which is never offered for application.</summary>
    [Fact]
    public void CloudsWithoutCommonShape_AreNotAligned()
    {
        string a = Scene.WriteRoom("fixed"), far = Scene.WriteScatter("scatter", 500, 500);
        string log = Scene.Run(Scene.Attach(a).Concat(Scene.Attach(far)).Concat(new[] { "ANALIGNCLOUDS", "100", "101", "" }).ToArray());

        Assert.DoesNotContain("Apply the transformation", log);
        Assert.Equal(new Point3d(), Scene.Cloud("101").Location);
    }

    [Fact]
    public void OptionsInMillimetres_ScaleTheMetricDefaults()
    {
        var db = new Database(true, true) { Insunits = UnitsValue.Millimeters };
        AlignOptions o = PointCloudAlignWorkflow.OptionsForDrawingUnits(db);
        Assert.Equal(50, o.VoxelSize, 9);
        Assert.Equal(1000, o.InitialMaxDistance, 9);
        Assert.Equal(100, o.FinalMaxDistance, 9);
        Assert.Equal(1000, o.RegionMargin, 9);
    }

    /// <summary>A point cloud takes no tilt and, outside calibration, no change of scale.</summary>
    [Fact]
    public void ApplyToEntity_RefusesTiltAndUnrequestedScale()
    {
        Scene.Run(Scene.Attach(Scene.WriteRoom("fixed")));
        Document doc = Application.DocumentManager.MdiActiveDocument;
        ObjectId id = Scene.Cloud("100").ObjectId;

        Assert.Throws<InvalidOperationException>(() => PointCloudAligner.ApplyToEntity(doc, id, Matrix3d.Rotation(0.1, Vector3d.XAxis, Point3d.Origin)));
        Assert.Throws<InvalidOperationException>(() => PointCloudAligner.ApplyToEntity(doc, id, Matrix3d.Scaling(1.1, Point3d.Origin)));
        PointCloudAligner.ApplyToEntity(doc, id, Matrix3d.Scaling(1.1, Point3d.Origin), allowScale: true);
        Assert.Equal(1.1, Scene.Cloud("100").Scale, 9);
    }
}
