namespace Selsatia.Sollemex.NotTranslatedResources
{
    /// <summary>
    /// Entity templates of the modules that differ from the service's general ones, each the
    /// content of the embedded file of its name plus ".xml", read like <see cref="Resources"/>.
    /// </summary>
    public static class SpecializedXmlTemplates
    {
        public static string AlarmSystemCmsRuleTemplate => Resources.Read(nameof(AlarmSystemCmsRuleTemplate) + ".xml");

        public static string AlarmSystemDeviceTemplate => Resources.Read(nameof(AlarmSystemDeviceTemplate) + ".xml");

        public static string AlarmSystemDoorWindowContactWirelessChannelTemplate => Resources.Read(nameof(AlarmSystemDoorWindowContactWirelessChannelTemplate) + ".xml");

        public static string AlarmSystemExternalDetectorChannelTemplate => Resources.Read(nameof(AlarmSystemExternalDetectorChannelTemplate) + ".xml");

        public static string AlarmSystemGlassBreakDetectorWirelessChannelTemplate => Resources.Read(nameof(AlarmSystemGlassBreakDetectorWirelessChannelTemplate) + ".xml");

        public static string AlarmSystemInputChannelTemplate => Resources.Read(nameof(AlarmSystemInputChannelTemplate) + ".xml");

        public static string AlarmSystemKeyPadWirelessChannelTemplate => Resources.Read(nameof(AlarmSystemKeyPadWirelessChannelTemplate) + ".xml");

        public static string AlarmSystemMotionDetectorCamWirelessChannelTemplate => Resources.Read(nameof(AlarmSystemMotionDetectorCamWirelessChannelTemplate) + ".xml");

        public static string AlarmSystemMotionDetectorWirelessChannelTemplate => Resources.Read(nameof(AlarmSystemMotionDetectorWirelessChannelTemplate) + ".xml");

        public static string AlarmSystemOutputChannelTemplate => Resources.Read(nameof(AlarmSystemOutputChannelTemplate) + ".xml");

        public static string AlarmSystemProjectPartTemplate => Resources.Read(nameof(AlarmSystemProjectPartTemplate) + ".xml");

        public static string AlarmSystemRuleTargetGsmTemplate => Resources.Read(nameof(AlarmSystemRuleTargetGsmTemplate) + ".xml");

        public static string AlarmSystemRuleTargetIpTemplate => Resources.Read(nameof(AlarmSystemRuleTargetIpTemplate) + ".xml");

        public static string AlarmSystemRuleTargetNoAlternativeTemplate => Resources.Read(nameof(AlarmSystemRuleTargetNoAlternativeTemplate) + ".xml");

        public static string AlarmSystemRuleTargetPstnTemplate => Resources.Read(nameof(AlarmSystemRuleTargetPstnTemplate) + ".xml");

        public static string AlarmSystemRuleTargetSmsTemplate => Resources.Read(nameof(AlarmSystemRuleTargetSmsTemplate) + ".xml");

        public static string AlarmSystemRuleTargetVoiceTemplate => Resources.Read(nameof(AlarmSystemRuleTargetVoiceTemplate) + ".xml");

        public static string AlarmSystemRuleTemplate => Resources.Read(nameof(AlarmSystemRuleTemplate) + ".xml");

        public static string AlarmSystemSirenOutdoorWirelessChannelTemplate => Resources.Read(nameof(AlarmSystemSirenOutdoorWirelessChannelTemplate) + ".xml");

        public static string AlarmTemplate => Resources.Read(nameof(AlarmTemplate) + ".xml");

        public static string As2ConfigTemplate => Resources.Read(nameof(As2ConfigTemplate) + ".xml");

        public static string DcsLineTemplate => Resources.Read(nameof(DcsLineTemplate) + ".xml");

        public static string DcsProjectPartTemplate => Resources.Read(nameof(DcsProjectPartTemplate) + ".xml");

        public static string KnxProjectPartTemplate => Resources.Read(nameof(KnxProjectPartTemplate) + ".xml");

        public static string ProfileTemplate => Resources.Read(nameof(ProfileTemplate) + ".xml");

        public static string SdaSystemProjectPartTemplate => Resources.Read(nameof(SdaSystemProjectPartTemplate) + ".xml");

        public static string SecurityAreaTemplate => Resources.Read(nameof(SecurityAreaTemplate) + ".xml");

        public static string SubDeviceTemplate => Resources.Read(nameof(SubDeviceTemplate) + ".xml");
    }
}
