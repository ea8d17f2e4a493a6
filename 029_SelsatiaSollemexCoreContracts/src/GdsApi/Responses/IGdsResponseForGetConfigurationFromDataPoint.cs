/*
 * Data point variant of the configuration response, adding value type and subtype, event, caching
 * and polling settings, allowed operations, and current and default values in plain and internal
 * form. It does not extend IGdsResponse.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsResponseForGetConfigurationFromDataPoint : IGdsResponseForGetConfiguration
    {
        string ValueType { get; }

        string ValueSubtype { get; }

        bool EventAlways { get; }

        int CacheTimeout { get; }

        int PollingInterval { get; }

        bool ChangedOnly { get; }

        IGdsDatapointOperations Operations { get; }

        string Value { get; }

        string InternalValue { get; }

        string ValueState { get; }

        string DefaultValue { get; }

        string InternalDefaultValue { get; }

        string DefaultValueInit { get; }
    }
}
