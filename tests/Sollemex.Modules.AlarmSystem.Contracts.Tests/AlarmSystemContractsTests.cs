using System;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Xunit;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Tests
{
    // The hardware id format, the external detector events' names and the stored contact type
    // texts, which the alarm module reads and writes through these contracts.
    public class AlarmSystemContractsTests
    {
        [Fact]
        public void HardwareIdShowsTypeCodeWithDashAndKnowsTheControlUnit()
        {
            AlarmHardwareId controlUnit = "99123";
            var detector = new AlarmHardwareId("12345");

            Assert.Equal("99-123", (string)controlUnit);
            Assert.Equal("99", controlUnit.TypeCode);
            Assert.True(controlUnit.IsControlUnit());
            Assert.Equal("12345", detector.RawHardwareId);
            Assert.False(detector.IsControlUnit());
        }

        [Fact]
        public void HardwareIdRejectsNullAndIdsShorterThanThree()
        {
            Assert.Throws<ArgumentException>(() => new AlarmHardwareId("12"));
            Assert.Throws<ArgumentException>(() => new AlarmHardwareId(null));
        }

        [Fact]
        public void ExternalDetectorEventsMapToUniqueNamesAndBack()
        {
            foreach (var alarmEvent in AlarmEventForExternalDetectorsFactory.AlarmEvents)
            {
                Assert.Equal(alarmEvent, AlarmEventForExternalDetectorsFactory.GetEventByUniqueName(AlarmEventForExternalDetectorsFactory.GetUniqueName(alarmEvent)));
            }

            Assert.Equal("ALARM_BURGLAR_AWAY", AlarmEventForExternalDetectorsFactory.GetUniqueName(AlarmEventForExternalDetectors.BurglarAlarmArmedAway));
            Assert.Equal("AlarmSystemEventBurglaryArmed", AlarmEventForExternalDetectorsFactory.GetHistoryResource("ALARM_BURGLAR_AWAY"));
            Assert.Throws<InvalidOperationException>(() => AlarmEventForExternalDetectorsFactory.GetHistoryResource("ALARM_UNKNOWN"));
        }

        [Fact]
        public void ContactTypeConvertsToItsStoredTextAndUnknownTextGivesTheDefault()
        {
            var converter = new IoContactTypeConverter();

            Assert.Equal(IoContactType.NormallyClosed, converter.ConvertFrom("nc"));
            Assert.Equal("no", converter.ConvertTo(IoContactType.NormallyOpened, typeof(string)));
            Assert.Equal(IoContactType.NormallyOpened, converter.ConvertFrom("xx"));
        }
    }
}
