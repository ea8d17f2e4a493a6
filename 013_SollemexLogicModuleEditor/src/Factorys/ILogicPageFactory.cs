/*
 * Declares a single factory method that builds a LogicPageModel from a device id and the names of
 * the other logic pages.
 */
namespace Sollemex.LogicModule.Editor.Factorys
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Sollemex.LogicModule.Editor.Models;

    public interface ILogicPageFactory
    {
        /// <summary>
        /// lastPage defaults to null and parentName to an empty string, so callers may omit both.
        /// </summary>
        LogicPageModel Create(string selectedDeviceId, IList<string> otherLogicPageNames, IPositionable lastPage=null, string parentName="");
    }
}
