using Xunit;
using ZenriTra;

namespace ZenriTra.Tests
{
    // Conversione degli angoli che i dialoghi dei punti usano per leggere le coordinate in gradi sessagesimali.
    public class AnConvertAngleTests
    {
        [Theory]
        [InlineData("12°30'15\"")]
        [InlineData("12 30 15")]
        [InlineData("N 12°30'15")]
        public void DmsToDeg_reads_degrees_minutes_seconds(string csAngle)
        {
            Assert.Equal(12.5041666667, AnConvertAngle.DmsToDeg(csAngle), 8);
        }

        // Sud e ovest, un meno davanti ai gradi o su ogni parte (come scrive DegToDms) danno lo stesso angolo negativo.
        [Theory]
        [InlineData("-12°30'15\"")]
        [InlineData("12°30'15\" S")]
        [InlineData("-12°-30'-15\"")]
        public void DmsToDeg_reads_a_negative_angle(string csAngle)
        {
            Assert.Equal(-12.5041666667, AnConvertAngle.DmsToDeg(csAngle), 8);
        }

        [Fact]
        public void GetGradi_and_GetRadianti_are_inverse()
        {
            Assert.Equal(180.0, AnConvertAngle.GetGradi(System.Math.PI), 9);
            Assert.Equal(System.Math.PI / 2, AnConvertAngle.GetRadianti(90.0), 9);
        }
    }
}
