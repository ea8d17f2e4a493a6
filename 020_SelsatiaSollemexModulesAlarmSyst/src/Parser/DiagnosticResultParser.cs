using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Selsatia.Sollemex.Modules.AlarmSystem.Enumerations;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    /// <summary>
    /// Reads the control unit's Test-Run-Result data point: a JSON object with the members of the result
    /// (TimeStamp, TestMode, Components with ComponentId, SignalQuality and EventCount).
    /// </summary>
    public class DiagnosticResultParser : IDiagnosticResultParser
    {
        public bool CanParse(string content)
        {
            try
            {
                return !string.IsNullOrWhiteSpace(content) && JToken.Parse(content) is JObject result && result["TimeStamp"] != null;
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return false;
            }
        }

        public IDiagnosticResult Parse(string content)
        {
            var result = JObject.Parse(content);
            Enum.TryParse(result.Value<string>("TestMode"), out DiagnosticTestMode testMode);
            return new DiagnosticResult
            {
                TimeStamp = result.Value<DateTime>("TimeStamp"),
                TestMode = testMode,
                Components = (result["Components"] as JArray ?? new JArray()).Select(component => new DiagnosticResult.Component
                {
                    ComponentId = component.Value<string>("ComponentId"),
                    SignalQuality = component.Value<int?>("SignalQuality") ?? 0,
                    EventCount = component.Value<int?>("EventCount") ?? 0
                }).ToList()
            };
        }
    }
}
