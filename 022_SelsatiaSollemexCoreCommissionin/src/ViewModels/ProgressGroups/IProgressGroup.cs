/*
 * A progress group named by an Enum, so either group enum fits, with a description, finished flag
 * and internal-progress display switch.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface IProgressGroup : IProgress
    {
        Enum Name { get; }
        string Description { get; }
        bool IsFinished { get; }
        bool ShowInternalProgress { get; set; }
    }
}
