/*
 * Copies the function URN and both channel classifications out of any IMappingInformation into a
 * read-only snapshot. It then gives the snapshot value equality, so it matches any mapping with
 * the same URN and classifications, whatever that mapping's concrete type.
 */
using System;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Commissioning
{
  /// <summary>
  /// Internal representation of a function mapping when commissioning.
  /// </summary>
  public class CommissioningMappingInformation : IMappingInformation
  {
    /// <inheritdoc />
    public CommissioningMappingInformation(IMappingInformation mapping)
    {
      FunctionUrn = mapping.FunctionUrn;
      ActuatorChannelClassification = mapping.ActuatorChannelClassification;
      SensorChannelClassification = mapping.SensorChannelClassification;
    }

    /// <inheritdoc/>
    public string FunctionUrn { get; }

    /// <inheritdoc/>
    public DualTecChannelClassification ActuatorChannelClassification { get; }

    /// <inheritdoc/>
    public DualTecChannelClassification SensorChannelClassification { get; }

    #region Overrides ...

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      // Any IMappingInformation implementation can compare equal, not only this class. The URN
      // comparison is ordinal and case-sensitive, and two null URNs count as equal.
      if (obj != null && obj is IMappingInformation mapping)
      {
        return string.Equals(FunctionUrn, mapping.FunctionUrn) &&
               ActuatorChannelClassification == mapping.ActuatorChannelClassification &&
               SensorChannelClassification == mapping.SensorChannelClassification;
      }
      return false;
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = (FunctionUrn != null ? FunctionUrn.GetHashCode() : 0);
        // Each step multiplies the running hash by 397 before XOR-ing in the next field. For
        // example, URN hash 1 with actuator value 2 gives 1*397 ^ 2 = 399. The unchecked block
        // lets large products wrap instead of throwing.
        hashCode = (hashCode*397) ^ (int) ActuatorChannelClassification;
        hashCode = (hashCode*397) ^ (int) SensorChannelClassification;
        return hashCode;
      }
    }

    #endregion
  }
}
