namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// A template element whose creation depends on the firmware of its device; the firmware
    /// validators map each one to the package models it needs.
    /// </summary>
    public interface IFirmwareRelatedModel
    {
    }
}
