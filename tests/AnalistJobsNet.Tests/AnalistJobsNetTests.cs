using System;
using System.Collections.Generic;
using AnJobs;
using Xunit;

namespace AnalistJobsNet.Tests
{
    /// <summary>
    /// The wrapper layer over analistjobs.dll (the native Pregeo survey engine, which can't be had here):
    /// the calls that reach the engine fail with DllNotFoundException; the guards before them and the plain
    /// geometry of the layer run.
    /// </summary>
    public class AnalistJobsNetTests
    {
        [Fact]
        public void EngineCalls_WithoutTheNativeEngine_FailWithDllNotFound()
        {
            Assert.Throws<DllNotFoundException>(() => Analist.EngineCreate());
            Assert.Throws<DllNotFoundException>(() => Analist.EngineImport(UIntPtr.Zero, "libretto.dat", Analist.ePregeo));
            Assert.Throws<DllNotFoundException>(() => Analist.GetSurvey(new UIntPtr(1)));
        }

        [Fact]
        public void Guards_RejectMissingInputBeforeTheEngine()
        {
            // A zero engine handle is ignored: the survey is wrapped without asking the engine.
            AnSurvey cSurvey = Analist.GetSurvey(UIntPtr.Zero);
            Assert.NotNull(cSurvey);

            Assert.Null(Analist.FrPolygonCreate(UIntPtr.Zero, (AnPolygon)null));
            List<AnPolygon> cPolys = new List<AnPolygon>();
            Assert.Equal(0, Analist.FrPolygonBuild(UIntPtr.Zero, "12", cSurvey, null, Analist.ePrpParticella, cPolys));
            Assert.Empty(cPolys);
            Assert.Null(Analist.FrPolygonCreate(new List<AnPoint3d> { new AnPoint3d(1, 2, 0) }, 0.5, true));

            AnPolygon cPoly = new AnPolygon(UIntPtr.Zero);
            Assert.False(cPoly.IsDividente((AnPolygon)null, 0.01));
            Assert.False(cPoly.IsDividente(new List<AnPoint3d> { new AnPoint3d() }, 0.01));

            AnParticella cPart;
            Assert.False(cSurvey.FindParticella("", out cPart));
            Assert.Null(cPart);
        }

        [Fact]
        public void Points_MeasurePlanDistance()
        {
            Assert.Equal(5.0, new AnPoint2d(1, 1).Distance(new AnPoint2d(4, 5)), 12);

            AnPoint3d cP = new AnPoint3d(3, 4, 10);
            AnPoint2d cP2 = cP.Get2D();
            Assert.Equal(3.0, cP2.X);
            Assert.Equal(4.0, cP2.Y);

            // The length of a line is measured in plan: Z does not count.
            AnLine cLine = new AnLine(new AnPoint3d(0, 0, 0), cP);
            Assert.Equal(5.0, cLine.Len, 12);
        }
    }
}
