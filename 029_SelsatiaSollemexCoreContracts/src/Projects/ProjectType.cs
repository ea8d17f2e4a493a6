/*
 * Project kinds, converted through ProjectTypeConverter.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System.ComponentModel;

    [TypeConverter(typeof(ProjectTypeConverter))]
    public enum ProjectType
    {
        Undefined = 0,
        SyriTro = 1,
        SelsatiaX1 = 2,
        As2 = 3,
        Dcs = 4,
        /// <summary>
        /// Implicit values continue from Dcs = 4: Full = 5, FLEXProject = 6, KNXProject = 7,
        /// ServicesProject = 8.
        /// </summary>
        Full,
        FLEXProject,
        KNXProject,
        ServicesProject
    }

}
