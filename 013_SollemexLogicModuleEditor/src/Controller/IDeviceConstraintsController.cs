/*
 * Declares memory footprint calculations for logic on devices, with overloads for device tile
 * models or device id strings. The Save variants take no repository and the Update variants take
 * one. CalculateMemoryFootprint returns a pair of doubles for a set of pages.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Sollemex.LogicModule.Editor.Models;

namespace Sollemex.LogicModule.Editor.Controller
{
    public interface IDeviceConstraintsController
    {
        void CalculateAndSaveMemoryFootprintForDevices(IEnumerable<DeviceTileModel> devices);

        void CalculateAndSaveMemoryFootprintForDevices(IEnumerable<string> devices);

        void CalculateAndSaveMemoryFootprintForDevice(string deviceId);

        Tuple<double, double> CalculateMemoryFootprint(IEnumerable<LogicPageModel> pages);

        void CalculateAndUpdateMemoryFootprintForDevice(DeviceTileModel device, IRepository repository);

        void CalculateAndUpdateMemoryFootprintForDevice(string deviceId, IRepository repository);
    }
}
