using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CalneDor.Core.Collections;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Core.Presets;
using CalneDor.Core.Workflows;
using Xunit;

namespace CalneDor.Core.Tests
{
    public class CoreTests
    {
        [Fact]
        public void ChecksAcceptGoodValuesAndRefuseBadOnesAsArgumentErrors()
        {
            Checks.CheckBounds(255, 0, 255);
            Checks.CheckBounds(0.5, 0.0, 1.0, true);
            Checks.CheckCollection(new[] { 1 });
            Checks.CheckType(new PreconditionFailedException(), typeof(ArgumentException));

            Assert.Throws<PreconditionFailedException>(() => Checks.CheckBounds(256, 0, 255));
            Assert.Throws<PreconditionFailedException>(() => Checks.CheckBounds(1.0, 0.0, 1.0, true));
            Assert.Throws<PreconditionFailedException>(() => Checks.CheckDouble(double.NaN));
            Assert.Throws<PreconditionFailedException>(() => Checks.CheckCollection(new int[0]));
            Assert.Throws<PreconditionFailedException>(() => Checks.CheckCollection(new object[] { null }, true));
            Assert.ThrowsAny<ArgumentException>(() => Checks.CheckXmlName("1st"));
            Assert.True(Checks.CheckHashStringSafe(new string('a', 40), HashType.SHA1));
            Assert.False(Checks.CheckHashStringSafe(new string('g', 40), HashType.SHA1));
            Assert.True(Checks.CheckExtensionSafe(".png"));
            Assert.False(Checks.CheckExtensionSafe("image/png"));
        }

        [Fact]
        public void XmlConversionsRoundTripInvariantText()
        {
            Assert.Equal("0.1", XmlConversions.ToXmlString(0.1));
            Assert.Equal(0.1, "0.1".ToDouble());
            Assert.Equal("true", true.ToXmlString());
            Assert.True("True".ToBoolean());
            Assert.Equal(-42, XmlConversions.ToInt32(" -42 "));
            Assert.Equal(DayOfWeek.Friday, "Friday".ToEnum<DayOfWeek>());
            Assert.ThrowsAny<ArgumentException>(() => "Someday".ToEnum<DayOfWeek>());
        }

        [Fact]
        public void PresetPropertiesKeepValuesGroupsNestedPresetsAndXml()
        {
            var nested = new Preset(PresetType.Other);
            nested.Properties.Add("Sigma", 2.5.ToXmlString());
            var properties = new PresetPropertyCollection();
            properties.Add("Levels", 3.ToXmlString());
            properties.Add("Child", nested);
            properties.Add("Pairs", new[] { 1, 2 }.Select(i => new XmlPresetProperty("Pair", new XElement("Pair", i))));
            properties.Add(new GroupPresetProperty("Bounds", new PresetPropertyCollection(
                new GroupPresetProperty("NodePair", new PresetPropertyCollection(new SimplePresetProperty("Source", "0"))),
                new GroupPresetProperty("NodePair", new PresetPropertyCollection(new SimplePresetProperty("Source", "1"))))));

            Assert.Equal(3, properties.GetValue("Levels").ToInt32());
            Assert.Equal(2.5, properties.GetPreset("Child").Properties.GetValue("Sigma").ToDouble());
            Assert.Equal(new[] { "1", "2" }, properties.GetGroup("Pairs").Select(p => ((XmlPresetProperty)p).Element.Value));
            Assert.Equal(new[] { "0", "1" }, properties.GetGroup("Bounds").GetProperties(PresetPropertyType.Group, "NodePair")
                .Cast<GroupPresetProperty>().Select(g => g.Properties.GetValue("Source")));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => properties.GetValue("Missing"));
            Assert.Throws<PreconditionFailedException>(() => properties.GetPreset("Levels"));
        }

        [Fact]
        public void MergeToCompletesAPresetWithTheMissingProperties()
        {
            var defaults = new Preset(PresetType.Default);
            defaults.Properties.Add("A", "1");
            defaults.Properties.Add("B", "2");
            var user = new Preset(PresetType.Other);
            user.Properties.Add("A", "9");

            defaults.MergeTo(user);

            Assert.Equal("9", user.Properties.GetValue("A"));
            Assert.Equal("2", user.Properties.GetValue("B"));
        }

        [Fact]
        public void BoundedPriorityQueueKeepsTheLowestPriorities()
        {
            var queue = new PriorityQueue<double, string>(3);
            foreach (var item in new[] { 5.0, 1.0, 4.0, 2.0, 3.0 })
                queue.Enqueue(item, "v" + item);

            Assert.Equal(3, queue.Count);
            Assert.Equal(1.0, queue.HeadPriority);
            Assert.Equal(3.0, queue.TailPriority);
            Assert.Equal(new[] { "v1", "v2", "v3" }, queue.ToArray().Select(p => p.Value));
            Assert.Equal("v1", queue.Dequeue());

            var unbounded = new PriorityQueue<float, int>();
            unbounded.Enqueue(2f, 2);
            unbounded.Enqueue(1f, 1);
            Assert.Equal(new[] { 1, 2 }, unbounded.ToList());
        }

        [Fact]
        public void GpuProviderChoosesTheHostPathWithoutADevice()
        {
            var options = new ProcessingOptions(ProcessingModes.Gpu);
            GpuProcessingInfo info = GpuProvider.GetProcessingInfo(options, false);
            bool ran = false;

            GpuProvider.Launch(options, info, () => ran = true);

            Assert.False(info.UseGpu);
            Assert.False(info.GpuInput);
            Assert.False(info.ConvertInput);
            Assert.Null(info.Device);
            Assert.True(ran);
            Assert.Throws<InvalidOperationException>(() => GpuProvider.GetProcessingInfo(options, true));
            Assert.Throws<ArgumentOutOfRangeException>(() => GpuProvider.GetDevice(0));
        }

        private sealed class NumberObject : DataObject
        {
            public int Number;

            public NumberObject() : base("Number") { }

            protected override void ToXmlInternal(XElement element) { element.Add(new XElement("Value", Number.ToXmlString())); }

            protected override void FromXmlInternal(XElement element) { Number = element.Element("Value").Value.ToInt32(); }
        }

        private sealed class DoubleTask : Task
        {
            public DoubleTask() : base("Double") { }

            public override PresetData Data { get { return null; } }

            protected override void RunInternal(Repository repository)
            {
                var number = repository.GetObject<NumberObject>("Number");
                UpdateStatus(0, 1, "doubling");
                repository.SetObject(new NumberObject { Number = number.Number * 2 });
            }
        }

        [Fact]
        public void WorkflowRunsItsTasksOverTheRepositoryAndDataObjectsRoundTripXml()
        {
            var repository = new Repository();
            repository.SetObject(new NumberObject { Number = 21 });

            JobStatusInfo status = new Workflow("twice", new Task[] { new DoubleTask() }).Run(repository);
            XElement xml = repository.GetObject<NumberObject>("Number").ToXml();
            var copy = new NumberObject();
            copy.FromXml(xml);

            Assert.Equal(JobStatus.Completed, status.Status);
            Assert.Equal(42, copy.Number);
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => repository.GetObject<NumberObject>("Other"));
        }

        [Fact]
        public void StringAndPathHelpers()
        {
            Assert.Equal(new byte[] { 0x0A, 0xFF }, "0AFF".GetBytes());
            Assert.Equal(20, "key".GetByteHash(HashType.SHA1).Length);
            Assert.Equal("abc", " a b\tc ".RemoveWhitespace());
            string dir = Path.GetTempPath();
            Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), dir.NormalizePath(false, true));
            Assert.Equal(Path.Combine(dir, "A").ComputePathHash(false), Path.Combine(dir, "a").ComputePathHash(false));
            string unique = IOUtils.GetUniquePath(new DirectoryInfo(dir), ".tmp");
            Assert.False(File.Exists(unique));
            Assert.EndsWith(".tmp", unique);
        }

        [Fact]
        public void GetWebResponseFailsQuietlyWhenNoServerAnswers()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string response;
            bool ok = IOUtils.GetWebResponse("127.0.0.1:" + port, "/scripts/check_update.php", "<request />", null, null, out response);

            Assert.False(ok);
            Assert.Null(response);
        }
    }
}
