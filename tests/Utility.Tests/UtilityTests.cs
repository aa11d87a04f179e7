using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Utility;
using Utility.Helper;
using Utility.Managers;
using Utility.Status;
using Xunit;

namespace Utility.Tests
{
    public class StatusTests
    {
        [Fact]
        public void ResultDefaultsToSuccessAndAnyOtherStatusCarriesAnError()
        {
            Assert.Equal(eStatus.SUCCESS, new Result().Status);
            Assert.Null(new Result().Error);
            Assert.Equal(eStatus.ERROR, new Result(new Exception("x")).Status);
            Assert.Contains("INVALID_LOGIN", new Result(eStatus.INVALID_LOGIN, (Exception)null).Error.Message);
            Assert.Equal("boom", new Result(eStatus.FAILED, "boom").Error.Message);
        }
    }

    public class StringSuppTests
    {
        [Fact]
        public void CompressedTextComesBackWhole()
        {
            string csText = "héllo wörld " + new string('x', 500);
            string csPacked = StringSupp.CompressString(csText);
            Assert.True(StringSupp.IsBase64(csPacked));
            Assert.Equal(csText, StringSupp.DecompressString(csPacked));
        }

        [Fact]
        public void Base64CheckRefusesWhitespaceAndBadLength()
        {
            Assert.True(StringSupp.IsBase64("QUJD"));
            Assert.False(StringSupp.IsBase64("QUJ"));
            Assert.False(StringSupp.IsBase64("QU JD"));
            Assert.False(StringSupp.IsBase64(null));
        }

        [Fact]
        public void HashesAndHexRoundTrip()
        {
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", StringSupp.GenerateSHA256String("abc").ToLowerInvariant());
            Assert.Equal(128, StringSupp.GenerateSHA512String("abc").Length);
            byte[] cData = { 0, 1, 0xAB, 0xFF };
            Assert.Equal(cData, StringSupp.HexX2ToByteArray(StringSupp.ByteArrayToHexX2(cData)));
        }

        [Fact]
        public void CasingAndWords()
        {
            Assert.Equal("Hello Big World", StringSupp.UppercaseWords("hello big world"));
            Assert.Equal("b", StringSupp.GetBetween("a[b]c", "[", "]"));
            Assert.Equal(8, StringSupp.GetRandomString(new Random(1), 8).Length);
        }
    }

    public class ValidationTests
    {
        [Fact]
        public void NumbersDatesEmailsAndPhones()
        {
            Assert.True(Validation.IsNumeric("123"));
            Assert.False(Validation.IsNumericNotEmpty(""));
            Assert.True(Validation.IsValidEmail("someone@example.org"));
            Assert.False(Validation.IsValidEmail("someone@"));
            Assert.True(Validation.IsValidTelephone("+39 02 1234567"));
            Assert.False(Validation.IsValidTelephone("phone"));
        }

        [Fact]
        public void ItalianVatNumberCheckDigit()
        {
            Assert.True(VatCodeIT.VatCodeCheck("01234567897"));
            Assert.True(VatCodeIT.VatCodeCheck("12345678903"));
            Assert.False(VatCodeIT.VatCodeCheck("12345678901"));
            Assert.False(VatCodeIT.VatCodeCheck("00000000000"));
            Assert.False(VatCodeIT.VatCodeCheck("1234567890A"));
        }
    }

    public class SerializeSuppTests
    {
        public class Sample { public string Name { get; set; } public int Size { get; set; } }

        [Fact]
        public void ObjectsBecomeXml()
        {
            Assert.True(SerializeSupp.SerializeXml(new Sample { Name = "a&b", Size = 3 }, out string csXml));
            Assert.Contains("<Name>a&amp;b</Name>", csXml);
            Assert.Contains("<Size>3</Size>", csXml);
        }
    }

    public class CacheManagerTests
    {
        [Fact]
        public void ValuesAreKeptPerApplication()
        {
            CacheManager.CacheModel cCache = CacheManager.GetCacheModel("tests-" + Guid.NewGuid());
            Assert.Same(cCache, CacheManager.GetCacheModel(cCache.AppId));
            Assert.Equal(eStatus.SUCCESS, cCache.Set("k", 42).Status);
            Assert.Equal(eStatus.SUCCESS, cCache.Get("k", out int nValue).Status);
            Assert.Equal(42, nValue);
            Assert.Equal(eStatus.NO_ITEM_FIND, cCache.Get("missing", out int _).Status);
            Assert.Equal(eStatus.INVALID_PARAMETER, cCache.Set("", 1).Status);
        }
    }

    public class RestoreObjectWithChecksTests
    {
        class Item : IObjectWithCheck
        {
            public bool IsChecked { get; set; }
            public int Identity { get; set; }
            public event EventHandler OnCheckChanged;
            public void SetChecked(bool bIsChecked) { IsChecked = bIsChecked; OnCheckChanged?.Invoke(this, EventArgs.Empty); }
        }

        [Fact]
        public void CheckedItemsAreRememberedByIdentityAndRestored()
        {
            var cKept = new HashSet<IObjectWithCheck>();
            RestoreObjectWithChecks.AddTo(new Item { Identity = 1, IsChecked = true }, cKept);
            RestoreObjectWithChecks.AddTo(new Item { Identity = 1, IsChecked = true }, cKept);
            RestoreObjectWithChecks.AddTo(new Item { Identity = 2, IsChecked = true }, cKept);
            RestoreObjectWithChecks.AddTo(new Item { Identity = 2, IsChecked = false }, cKept);
            Assert.Single(cKept);

            var cFresh = new List<IObjectWithCheck> { new Item { Identity = 1 }, new Item { Identity = 3 } };
            RestoreObjectWithChecks.RestoreItemWithCheck(cKept, cFresh);
            Assert.True(cFresh[0].IsChecked);
            Assert.False(cFresh[1].IsChecked);
            Assert.Throws<Exception>(() => RestoreObjectWithChecks.AddTo(new Item { Identity = 0, IsChecked = true }, cKept));
        }
    }
}
