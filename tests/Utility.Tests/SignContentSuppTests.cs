using System;
using System.IO;
using System.Text;
using Xunit;

namespace Utility.Tests
{
    public class SignContentSuppTests
    {
        [Fact]
        public void SignedContentDecodesBackToTheOriginal()
        {
            // A self-signed certificate made for these tests only (openssl, CN=Utility tests), kept as base64 text.
            string csPfx = Path.Combine(Path.GetTempPath(), "signing-test-" + Guid.NewGuid().ToString("N") + ".pfx");
            File.WriteAllBytes(csPfx, Convert.FromBase64String(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "signing-test.pfx.b64"))));
            byte[] cContent = Encoding.UTF8.GetBytes("contenuto da firmare");
            byte[] cP7m = new SignContentSupp().SignByPfx(cContent, csPfx, "pw", true);
            Assert.NotEqual(cContent, cP7m);
            Assert.Equal(cContent, SignContentSupp.DecodeSignedP7M(cP7m));
        }
    }
}
