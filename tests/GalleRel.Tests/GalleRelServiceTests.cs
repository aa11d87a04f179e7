using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Autodesk.AutoCAD.StandIn;
using GalleRel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalleRel.Tests;

/// <summary>
/// The docs palette's public calls (GalleRelService) as 031 makes them. WebView2 cannot start here: the engine's
/// own failure path runs (state Failed, logged), so requests from the page are handed to the dispatcher directly,
/// the way the engine hands a validated WebMessage to it.
/// </summary>
public class GalleRelServiceTests : IDisposable
{
    private readonly StringWriter _output = new();

    public GalleRelServiceTests()
    {
        CommandHost.Output = _output;
    }

    public void Dispose()
    {
        typeof(GalleRelService).GetMethod("Shutdown", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
        CommandHost.Reset();
    }

    /// <summary>Hands a page request to the running core (DocsCore.HandleRequestAsync) and waits for it.</summary>
    private static Task Dispatch(string command, string? requestId, string dataJson)
    {
        var core = typeof(GalleRelService).GetField("_ownedCore", BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null)!;
        var requestType = core.GetType().Assembly.GetType("GalleRel.UI.WebRequest")!;
        var request = Activator.CreateInstance(requestType, command, requestId, dataJson, "https://www.docs-portal.example/page.html");
        var handle = core.GetType().GetMethod("HandleRequestAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
        return (Task)handle.Invoke(core, new[] { request })!;
    }

    [Fact]
    public async Task RegisterRequest_TheHandlerGetsThePageDataAndUnregistersOnDispose()
    {
        JsonElement received = default;
        var registration = GalleRelService.RegisterRequest("ANLS_OPEN_IMAGE", data =>
        {
            received = data;
            return Task.FromResult<object>(GalleRelService.ImageReply(new byte[] { 1, 2, 3 }, "vista.png", "image/png", "model3d"));
        });
        Assert.True(GalleRelService.IsInitialized);

        await Dispatch("ANLS_OPEN_IMAGE", "req-1", "{\"handle\":\"1A\"}");
        Assert.Equal("1A", received.GetProperty("handle").GetString());

        registration.Dispose();
        await Dispatch("ANLS_OPEN_IMAGE", "req-2", "{}");
        Assert.Contains("comando non valido: 'ANLS_OPEN_IMAGE'", _output.ToString());
    }

    [Fact]
    public async Task RegisterCommand_AFailingHandlerIsReportedOnTheCommandLine()
    {
        using var registration = GalleRelService.RegisterCommand("ANLS_FAIL", () => throw new InvalidOperationException("guasto"));
        await Dispatch("ANLS_FAIL", "req-3", "null");
        Assert.Contains("errore nel comando 'ANLS_FAIL': guasto", _output.ToString());
    }

    [Fact]
    public void ImageReply_CarriesTheImageAsBase64AndLeavesOutAMissingKind()
    {
        var reply = (IDictionary<string, object>)GalleRelService.ImageReply(new byte[] { 255, 0, 7 }, "a.png");
        Assert.Equal("/wAH", reply["imageBase64"]);
        Assert.Equal("image/png", reply["mimeType"]);
        Assert.False(reply.ContainsKey("sourceKind"));
        Assert.Throws<ArgumentException>(() => GalleRelService.ImageReply(Array.Empty<byte>(), "vuota.png"));
    }

    [Theory]
    [InlineData("javascript:alert(1)")]
    [InlineData("http://www.docs-portal.example/")]
    [InlineData("file:///c:/doc.html")]
    public void ShowDocs_RefusesAnythingButHttpsOrLoopbackHttp(string url)
    {
        Assert.Throws<ArgumentException>(() => GalleRelService.ShowDocs(url));
    }

    [Fact]
    public void ShowDocs_OpensThePaletteAndTheBrowserFailsOnItsOwnPath()
    {
        GalleRelService.ShowDocs("https://prodoc.vendor.example/", true);
        GalleRelService.ShowDocs("http://127.0.0.1:8080/docs.html");
        // The first Idle starts the WebView2 engine, which has no runtime here: its own catch marks it failed.
        typeof(Autodesk.AutoCAD.ApplicationServices.Core.Application).GetMethod("RaiseIdle", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
        var core = typeof(GalleRelService).GetField("_ownedCore", BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null)!;
        var host = core.GetType().GetField("_host", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(core)!;
        var engine = host.GetType().GetField("_engine", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(host)!;
        var state = engine.GetType().GetProperty("State", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(engine)!;
        Assert.Equal("Failed", state.ToString());
        GalleRelService.ToggleDocs();
    }

    private static object Host()
    {
        var core = typeof(GalleRelService).GetField("_ownedCore", BindingFlags.Static | BindingFlags.NonPublic)!.GetValue(null)!;
        return core.GetType().GetField("_host", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(core)!;
    }

    private static void RaiseIdle()
        => typeof(Autodesk.AutoCAD.ApplicationServices.Core.Application).GetMethod("RaiseIdle", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);

    /// <summary>ToggleDocs makes and shows the palette, then hides and shows it; closed by the user, a new drawing does not bring it back.</summary>
    [Fact]
    public void ToggleDocs_ShowsAndHidesThePalette()
    {
        GalleRelService.ToggleDocs();
        var palette = (Autodesk.AutoCAD.Windows.PaletteSet)Host().GetType().GetField("_paletteSet", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(Host())!;
        Assert.True(palette.Visible);
        Assert.Equal("GalleRel", palette.Name);
        GalleRelService.ToggleDocs();
        Assert.False(palette.Visible);
        GalleRelService.ToggleDocs();
        Assert.True(palette.Visible);

        RaiseIdle();
        palette.Close();
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.Add(null);
        Assert.False(palette.Visible);
    }

    /// <summary>A second copy of the DLL finds the service in the AppDomain and works through it; shutting that copy down leaves the service alone.</summary>
    [Fact]
    public void Initialize_BindsToTheServiceAnotherCopyStarted()
    {
        var calls = new List<string>();
        var bridge = new Dictionary<string, Delegate>
        {
            ["show"] = (Action<string, bool>)((url, wait) => calls.Add("show " + url + " " + wait)),
            ["toggle"] = (Action)(() => calls.Add("toggle")),
            ["register"] = (Func<string, Func<string, Task<string>>, IDisposable>)((command, handler) => { calls.Add("register " + command); return new MemoryStream(); })
        };
        AppDomain.CurrentDomain.SetData("GalleRel.Bridge.v3", bridge);
        try
        {
            GalleRelService.ShowDocs("https://www.docs-portal.example/a.html", true);
            GalleRelService.ToggleDocs();
            GalleRelService.RegisterRequestJson("ANLS_PING", _ => Task.FromResult<string>("{}")).Dispose();
            Assert.Equal(new[] { "show https://www.docs-portal.example/a.html True", "toggle", "register ANLS_PING" }, calls);

            typeof(GalleRelService).GetMethod("Shutdown", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, null);
            Assert.False(GalleRelService.IsInitialized);
            Assert.Same(bridge, AppDomain.CurrentDomain.GetData("GalleRel.Bridge.v3"));
        }
        finally
        {
            AppDomain.CurrentDomain.SetData("GalleRel.Bridge.v3", null);
        }
    }

    /// <summary>A JSON handler gets the page's data as sent; while it runs, the same command is not started again.</summary>
    [Fact]
    public async Task RegisterRequestJson_GetsTheRawDataAndRunsOneAtATime()
    {
        var release = new TaskCompletionSource<string>();
        var received = new List<string>();
        using var registration = GalleRelService.RegisterRequestJson("ANLS_SLOW", data => { received.Add(data); return release.Task; });

        Task first = Dispatch("ANLS_SLOW", "r1", "{\"a\": [1, 2]}");
        await Dispatch("ANLS_SLOW", "r2", "{}");
        Assert.False(first.IsCompleted);
        release.SetResult("{\"ok\":true}");
        await first;
        await Dispatch("ANLS_SLOW", "r3", "null");

        Assert.Equal(new[] { "{\"a\": [1, 2]}", "null" }, received);
    }
}
