using Xunit;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts.Tests
{
    public class KnxProjImportResultTests
    {
        // The import reports a change only for changed types, names or addresses; a wrong
        // password or names kept because of duplicates change nothing.
        [Fact]
        public void OnlyRealChangesCountAsChanged()
        {
            var result = new KnxProjImportResult { PasswordWrong = true, DataPointNamesNotChangedBecauseOfDuplicatedDataPoints = 3 };
            Assert.False(result.AnythingChanged());

            result.RemovedGroupAddresses = 1;
            Assert.True(result.AnythingChanged());
        }
    }
}
