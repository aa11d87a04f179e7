using Utility;
using Xunit;

namespace Utility.Tests
{
    public class BetweenAndEmailTests
    {
        [Fact]
        public void GetBetween_EndMarkerOnlyBeforeTheStart_GivesEmpty()
        {
            Assert.Equal("", StringSupp.GetBetween("a]b[c", "[", "]"));
        }

        [Fact]
        public void IsValidEmail_AddressInsideOtherWords_IsRefused()
        {
            Assert.False(Validation.IsValidEmail("scrivere a someone@example.org grazie"));
        }
    }
}
