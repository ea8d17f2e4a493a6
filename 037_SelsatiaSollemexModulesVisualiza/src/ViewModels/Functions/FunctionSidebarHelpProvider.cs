/*
 * Keeps HelpLinkFromFunction pointing at the help page that fits a function's current parameter
 * values. On construction it takes the help table rows for the function's type and finds every
 * function parameter those rows refer to. It subscribes to value changes on each of those
 * parameters and then computes the link once. Each change reruns the full lookup: pick the single
 * row whose parameters all match, hand its path to the help URL provider, and store the resulting
 * Uri as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public class FunctionSidebarHelpProvider : NotifyBindableBase, IFunctionSidebarHelpProvider
    {
        private readonly IFunctionSidebarHelpCollection functionSidebarHelpCollection;
        private readonly IFunctionModel functionModel;
        private readonly IHelpUrlProvider helpUrlProvider;

        public FunctionSidebarHelpProvider(IFunctionSidebarHelpCollection functionSidebarHelpCollection, IFunctionModel functionModel, IHelpUrlProvider helpUrlProvider)
        {
            this.functionSidebarHelpCollection = functionSidebarHelpCollection;
            this.functionModel = functionModel;
            this.helpUrlProvider = helpUrlProvider;
            // Registers listeners, then computes the initial link from the current settings.
            InitializeParameter();
            // Passing null works because OnParameterChanged never reads its argument.
            OnParameterChanged(null);
        }

        public string HelpLinkFromFunction
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        private void InitializeParameter()
        {
            // Materializes the lazy iterator once, so the parameter search runs only here.
            var parameterModels = GetRelatedParameterList()?.ToArray();
            if (parameterModels != null && parameterModels.Any())
            {
                foreach (var parameterModel in parameterModels)
                {
                    SetupParameterListener(parameterModel);
                }
            }
        }

        private void SetupParameterListener(IParameterModel parameterModel)
        {
            // The first interface that matches wins. A parameter of any other kind gets no
            // observer, so changes to it never refresh the link.
            switch (parameterModel)
            {
                case IParameterEnumModel enumModel :
                    // Each observer watches the typed Value and calls OnParameterChanged when that
                    // value changes.
                    PropertyObserverFactory.CreateStatic(parameterModel, () => enumModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterIntModel intModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => intModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterUIntModel uintModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => uintModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterFloatModel floatModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => floatModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterBoolModel boolModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => boolModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterCharModel charModel : 
                    PropertyObserverFactory.CreateStatic(parameterModel, () => charModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterStringModel stringModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => stringModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterChannelModel channelModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => channelModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterChannelRefModel channelRefModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => channelRefModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterDatapointviewModel datapointviewModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => datapointviewModel.Value, OnParameterChanged).Register(this);
                    break;
                case IParameterJsonArrayModel jsonArrayModel :
                    PropertyObserverFactory.CreateStatic(parameterModel, () => jsonArrayModel.Value, OnParameterChanged).Register(this);
                    break;
            }
        }

        private void OnParameterChanged(IParameterModel parameterModel)
        {
            var helpLinks = functionSidebarHelpCollection.Keys.Where(fnct => fnct.IdentifierEquals(functionModel))?.ToArray();
            if(helpLinks != null)
            {
                // SingleOrDefault throws InvalidOperationException if two rows match at once; with
                // the shipped table, the LockDefaultSceneType value allows at most one. If no row
                // matches, or the path or Uri is missing, HelpLinkFromFunction keeps its previous
                // value.
                var helpEntry = helpLinks.SingleOrDefault( func => func.ContentEquals(functionModel));

                if (helpEntry != null && !string.IsNullOrWhiteSpace(functionSidebarHelpCollection[helpEntry]))
                {
                    Uri helpUri = helpUrlProvider.GetHelpPath(functionSidebarHelpCollection[helpEntry]);
                    if (helpUri != null)
                    {
                        HelpLinkFromFunction = helpUri.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Yields lazily, and yields nothing when no row matches the function's type or when the
        /// matching rows list no parameters.
        /// </summary>
        private IEnumerable<IParameterModel> GetRelatedParameterList()
        {
            var helpLinks = functionSidebarHelpCollection.Keys.Where(fnct => fnct.IdentifierEquals(functionModel))?.ToArray();
            if (helpLinks != null)
            {
                // Distinct compares by reference, since parameter entries do not override
                // equality, so it only drops repeated instances. The eight scene rows therefore
                // give 15 distinct entries (1 + 7 × 2).
                IFunctionSidebarHelpParameterEntry[] parameters = helpLinks.SelectMany(func => func.Parameter).Distinct()?.ToArray();
                if (parameters != null && parameters.Any())
                {
                    IEnumerable<IGenericParameterModel> genericParameters = functionModel.Parameters ?? Enumerable.Empty<IGenericParameterModel>();
                    foreach (IGenericParameterModel genericParameterModel in genericParameters)
                    {
                        // A function parameter is yielded only once even if several entries name
                        // it, because Any stops at the first hit.
                        if (parameters.Any(parameter => parameter.IdentifierEquals(genericParameterModel)))
                        {
                            yield return genericParameterModel;
                        }
                    }

                    IEnumerable<IParameterSetModel> parameterSets = functionModel.ParameterSetsModel ?? Enumerable.Empty<IParameterSetModel>();
                    foreach (IParameterSetModel parameterSet in parameterSets)
                    {
                        // A null set is skipped by treating it as empty.
                        IEnumerable<IParameterModel> parameterModels = parameterSet ?? Enumerable.Empty<IParameterModel>();
                        foreach (IParameterModel parameterModel in parameterModels)
                        {
                            // Set members are tested without their set name, so only entries that
                            // have no set can select them.
                            if (parameters.Any(parameter => parameter.IdentifierEquals(parameterModel)))
                            {
                                yield return parameterModel;
                            }
                        }
                    }
                }
            }
        }
    }
}
