/*
 * Shows a dialog with a header and content text; showHeader defaults to true, so two-argument
 * calls request the header.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Prism.Regions;
using Prism.Regions.Behaviors;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantDialog
    {
        void Show(string header, string content, bool showHeader = true);
    }
}
