namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
  using System;
  using System.CodeDom.Compiler;

  /// <summary>the firmware file apply target type</summary>
  [Serializable]
  [GeneratedCode("xsd", "4.0.30319.1")]
  public enum FirmwareFileApplyTargetType
  {
    /// <summary>Regular application device firmware.</summary>
    Application,

    /// <summary>System application</summary>
    System,
  }
}
