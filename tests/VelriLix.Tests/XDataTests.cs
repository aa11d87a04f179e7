using System.Collections.Generic;
using VelriLix;
using Xunit;

namespace VelriLix.Tests
{
    public class XDataTests
    {
        [Fact]
        public void AddAndGet_String_AddsAndUpdatesKeys()
        {
            string csXData = null;
            Assert.True(XData.Add(ref csXData, "HYPERLINK", "http://a"));
            Assert.True(XData.Add(ref csXData, "SIZE", "10"));
            Assert.True(XData.Add(ref csXData, "HYPERLINK", "http://b"));

            Assert.True(XData.Get(csXData, "HYPERLINK", out string csValue));
            Assert.Equal("http://b", csValue);
            Assert.False(XData.Get(csXData, "MISSING", out csValue));
            Assert.Equal("{\"HYPERLINK\":\"http://b\",\"SIZE\":\"10\"}", csXData);
        }

        [Fact]
        public void AddAndGet_Typed_StoresTheValueAsJsonText()
        {
            string csXData = "";
            Assert.True(XData.Add(ref csXData, new List<string> { "a", "b" }, "CLASSES"));
            Assert.True(XData.Add(ref csXData, 4, "N"));

            Assert.True(XData.Get(csXData, "CLASSES", out List<string> cClasses));
            Assert.Equal(new[] { "a", "b" }, cClasses);
            // The typed value is kept as its own JSON text inside the dictionary.
            Assert.True(XData.Get(csXData, "CLASSES", out string csRaw));
            Assert.Equal("[\"a\",\"b\"]", csRaw);
            Assert.True(XData.Get(csXData, "N", out int nValue));
            Assert.Equal(4, nValue);
        }

        [Fact]
        public void ToJsonAndFromJson_RoundTrip()
        {
            Assert.True(XData.ToJson(new Dictionary<string, int> { { "n", 3 } }, out string csJson));
            Assert.True(XData.FromJson(csJson, out Dictionary<string, int> cBack));
            Assert.Equal(3, cBack["n"]);
        }

        [Fact]
        public void Failures_ReturnFalseAndSetLastError()
        {
            Assert.False(XData.Get("", "KEY", out List<string> cList));
            Assert.Equal("NO_ITEM_FIND", XData.LastError);
            Assert.False(XData.Get("{\"A\":\"1\"}", "KEY", out cList));
            Assert.Equal("NO_ITEM_FIND", XData.LastError);

            string csXData = "";
            Assert.False(XData.Add(ref csXData, 5, ""));
            Assert.Equal("INVALID_PARAMETER", XData.LastError);
            Assert.False(XData.Get("{\"A\":\"1\"}", "", out cList));
            Assert.Equal("INVALID_PARAMETER", XData.LastError);

            XData.LastError = null;
            Assert.False(XData.Get("not json", "KEY", out string csValue));
            Assert.False(string.IsNullOrEmpty(XData.LastError));
            Assert.False(XData.FromJson("{", out List<string> cBad));
            Assert.Null(cBad);
        }

        [Fact]
        public void AddTyped_ObjectThatFailsToSerialize_ReturnsFalseAndKeepsTheXData()
        {
            // A list holding itself is a reference loop: Json.NET refuses to write it.
            var cLoop = new List<object>();
            cLoop.Add(cLoop);
            string csXData = "{\"A\":\"1\"}";
            XData.LastError = null;

            Assert.False(XData.Add(ref csXData, cLoop, "LOOP"));
            Assert.False(string.IsNullOrEmpty(XData.LastError));
            Assert.Equal("{\"A\":\"1\"}", csXData);
        }
    }
}
