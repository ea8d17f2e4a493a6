using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Attributes
{
    /// <summary>
    /// Names the service and the model description that a model interface stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class ModelServiceInterfaceAttribute : Attribute
    {
        public string ServiceName { get; set; }

        public string ModelName { get; set; }
    }

    /// <summary>
    /// Names of the configuration services that hold models.
    /// </summary>
    public static class ModelServices
    {
        public const string Modeling = "Modeling";
    }

    /// <summary>
    /// Names of the model descriptions.
    /// </summary>
    public static class ModelDescriptions
    {
        public const string ChannelRef = "ChannelRef";

        public const string AlarmComponent = "AlarmComponent";
    }
}
