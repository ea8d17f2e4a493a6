/*
 * A version entry pairs a System.Version with a tag that says what kind of version it is.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System;

  public enum PackageVersionTypeEnum
  {
    ConfigurationData,
    Protocoll,
    /// <summary>
    /// NotSet is not the zero value, so an unassigned PackageVersionTypeEnum holds
    /// ConfigurationData, not NotSet.
    /// </summary>
    NotSet,
    Major,
    Addin,
    Firmware
  }

  public interface IPackageVersionEntryModel
  {
    Version Version { get; }

    PackageVersionTypeEnum Type { get; }
  }
}
