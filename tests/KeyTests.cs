using App.Security;
using Xunit;

namespace Program.Tests
{
    public class KeyTests
    {
        [Fact]
        public void IsValidKeyRefusesNullShortAndForeignKeys()
        {
            Assert.False(CacheStore.ApiForwarders.IsValidKey(null, true, true, true, true));
            Assert.False(CacheStore.ApiForwarders.IsValidKey("ZZZZ-ZZZZ", true, true, true, true));
            Assert.False(CacheStore.ApiForwarders.IsValidKey("ZZZZ-ZZZZ-ZZZZ-ZZZZ-ZZZZ", true, true, true, true));
        }
    }
}
