using System.IO;
using Autodesk.AutoCAD.Geometry;
using System.Reflection;
using Xunit;

namespace ZenriTra.Tests
{
    // Quota letta da un DSM (griglia ASCII georiferita, letta tramite GDAL) nel punto del disegno.
    public class AnpDSMSamplerTests
    {
        // AnpDSMSampler is internal to ZenriTra: reached by reflection.
        private static readonly System.Type Sampler = typeof(AnpCommon).Assembly.GetType("ZenriTra.Class.Gis.AnpDSMSampler", true);

        private static void Reset() => Sampler.GetMethod("Reset").Invoke(null, null);

        private static AnpCommon.Status Sample(string file, double x, double y, out double z)
        {
            object[] args = { file, new Point3d(x, y, 0), 0.0 };
            var status = (AnpCommon.Status)Sampler.GetMethod("SampleDSMPoint").Invoke(null, args);
            z = (double)args[2];
            return status;
        }

        [Fact]
        public void SampleDSMPoint_reads_the_cell_under_the_point_and_refuses_no_data_and_outside()
        {
            string file = Path.Combine(Path.GetTempPath(), "dsm_" + System.Guid.NewGuid().ToString("N") + ".asc");
            File.WriteAllText(file,
                "ncols 3\nnrows 2\nxllcorner 1000\nyllcorner 2000\ncellsize 10\nNODATA_value -9999\n" +
                "1.5 2 3\n4 -9999 6.25\n");
            try
            {
                Reset();
                Assert.Equal(AnpCommon.Status.Ok, Sample(file, 1005, 2015, out double z));
                Assert.Equal(1.5, z, 6);
                Assert.Equal(AnpCommon.Status.Ok, Sample(file, 1025, 2005, out z));
                Assert.Equal(6.25, z, 6);
                Assert.Equal(AnpCommon.Status.Error, Sample(file, 1015, 2005, out _));
                Assert.Equal(AnpCommon.Status.InvalidInput, Sample(file, 900, 2005, out _));
            }
            finally
            {
                Reset();
                File.Delete(file);
            }
        }
    }
}
