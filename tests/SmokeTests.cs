using Xunit;
namespace Welririx.CDR.TradeLicense.Tests
{
    public class SmokeTests : TestData
    {
        [Fact]
        public void SeedLoads() { Assert.Equal("TL-2026-0101", Load<TradeLicense>(101).LicenseNumber); }
    }
}
