/*
 * A plain mutable data holder for one reporting group's settings. It has no logic, so callers set
 * and read every value directly, and nothing is validated or defaulted beyond the language
 * defaults.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    using System;
    using Enumerations;

    public class As2ConfigReportingGroup
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public AS2ConfigReportingGroupType ReportingGroupType { get; set; }

        public int FunctionalMonitoringPeriod { get; set; }

        public DateTime FunctionalMonitoringTime { get; set; }

        public string CMSAccountNumber { get; set; }

        public string CmsEncriptionKey { get; set; }

        public bool IsAcknowledgeRequired { get; set; }

        public string Target1 { get; set; }

        public string Target2 { get; set; }
    }
}
