using System;
using System.Collections.Generic;
using AnJobs;
using Xunit;

namespace AnalistJobsNet.Tests
{
    /// <summary>
    /// The wrapper layer over analistjobs.dll (the native Pregeo survey engine; its stand-in, stubs/AnalistJobs, is
    /// loaded here): the wrapper's reading of the engine's items, its guards and the plain geometry of the layer.
    /// </summary>
    public class AnalistJobsNetTests
    {
        [Fact]
        public void SurveyItems_ComeBackWrappedByKind()
        {
            UIntPtr hEngine = Analist.EngineCreate();
            try
            {
                AnSurvey cSurvey = Analist.GetSurvey(hEngine);
                AnStationCel cStation = cSurvey.AddStationCel("100", "", 1.5);
                cStation.AddPoint("101", "spigolo", 0, 100, 50, 1.5);
                cSurvey.AddCommento("nota");
                cSurvey.AddPolygon("Confine", Analist.ePoly);
                cSurvey.AddRelazione("relazione");

                List<AnObject> cItems = new List<AnObject>();
                cSurvey.GetItems(Analist.ANL_STATION_CEL | Analist.ANL_COMMENTO | Analist.ANL_PLG, cItems);
                Assert.Equal(new[] { typeof(AnStationCel), typeof(AnCommento), typeof(AnPolygon) }, cItems.ConvertAll(o => o.GetType()));
                List<AnPointCel> cPoints = new List<AnPointCel>();
                ((AnStationCel)cItems[0]).GetItems(cPoints);
                Assert.Equal("101", Assert.Single(cPoints).Name);
                Assert.True(cSurvey.GetNewName("100", out string csNext));
                Assert.Equal("102", csNext);
            }
            finally
            {
                Analist.EngineRelease(hEngine);
            }
        }

        [Fact]
        public void TriangleGetItems_GivesThreePointsATriangle()
        {
            // A square in the shared vertex buffer: two triangles, six points, each triangle's corners from the square.
            Analist.VertexBufferInit();
            foreach (AnPoint3d cP in new[] { new AnPoint3d(0, 0, 0), new AnPoint3d(10, 0, 0), new AnPoint3d(10, 10, 0), new AnPoint3d(0, 10, 0) })
                Analist.VertexBufferAdd(cP);
            List<AnPoint3d> cTriangles = new List<AnPoint3d>();
            Assert.Equal(6, Analist.TriangleGetItems(UIntPtr.Zero, cTriangles));
            Assert.Equal(6, cTriangles.Count);
            Assert.All(cTriangles, p => Assert.True((p.X == 0 || p.X == 10) && (p.Y == 0 || p.Y == 10)));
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
