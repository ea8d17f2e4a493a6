/*
 * Converts package parameter descriptions into parameter models. The public CreateParameterModel
 * checks the input against each package interface in a fixed order and hands it to one private
 * overload per kind: bool, string, enum, integer, unsigned integer, float or channel. Each
 * overload copies Id, Key, Label and Index, wraps every dependency in a ParameterDependency, and
 * fills the fields specific to its kind. An unknown kind is logged and gives null. A channel whose
 * creation throws is also logged and gives null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;
using log4net;

namespace Selsatia.Sollemex.Modules.Visualization.Models.Functions.Parameter
{
    public class ParameterModelFactory : IParameterModelFactory
    {
        /// <summary>
        /// This logger is used only on the two error paths, an unknown parameter kind and a failed
        /// channel conversion.
        /// </summary>
        private static readonly ILog Log =
        Universal.Logging.EnUsLogManager.GetLogger(typeof(ParameterModelFactory));

        public IParameterModel CreateParameterModel(IPackageParameterHostModel packageParameterHostModel,
            IPackageParameterModelBase packageParameterModel)
        {
            // translate packageparamters
            if (packageParameterModel is IPackageParameterBoolModel) 
                return CreateParameterModel(packageParameterModel as IPackageParameterBoolModel);

            // The first matching check wins, which matters if a model implements more than one of
            // these interfaces.
            if (packageParameterModel is IPackageParameterStringModel)
                return CreateParameterModel(packageParameterHostModel, packageParameterModel as IPackageParameterStringModel);

            if (packageParameterModel is IPackageParameterEnumModel)
                return CreateParameterModel(packageParameterModel as IPackageParameterEnumModel);

            if (packageParameterModel is IPackageParameterIntegerModel)
                return CreateParameterModel(packageParameterModel as IPackageParameterIntegerModel);

            if (packageParameterModel is IPackageParameterUIntegerModel)
                return CreateParameterModel(packageParameterModel as IPackageParameterUIntegerModel);

            if (packageParameterModel is IPackageParameterFloatModel)
                return CreateParameterModel(packageParameterModel as IPackageParameterFloatModel);

            if (packageParameterModel is IPackageParameterChannelModel)
                return CreateParameterModel(packageParameterModel as IPackageParameterChannelModel);

            // A null input fails every type check and reaches this line, where GetType throws
            // NullReferenceException rather than logging.
            Log.Error($"This type of parameterModel ({packageParameterModel.GetType().Name}) is not implemented.");
            return null;
        }

        private ParameterBoolModel CreateParameterModel(IPackageParameterBoolModel packageParameterBoolModel)
        {
            // Dependencies is a deferred Select, so new ParameterDependency objects are created
            // each time it is enumerated. DefaultValue is the text of the bool, such as "True",
            // while Value keeps the typed default.
            return new ParameterBoolModel
            {
                Id = packageParameterBoolModel.Id,
                DefaultValue = packageParameterBoolModel.DefaultValue.ToString(),
                Dependencies = packageParameterBoolModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)) ,
                Index = packageParameterBoolModel.Index,
                Key = packageParameterBoolModel.Key,
                Label = packageParameterBoolModel.Label,
                Value = packageParameterBoolModel.DefaultValue,};
        }

        private ParameterStringModel CreateParameterModel(IPackageParameterHostModel localizedParameterHostModel, IPackageParameterStringModel packageParameterStringModel)
        {
            // With no host, the localised value is null. SingleOrDefault throws
            // InvalidOperationException if the host has more than one parameter with this key, and
            // a match that is not a string model becomes null through the cast.
            var localised = localizedParameterHostModel?.Parameter.SingleOrDefault(p => p.Key == packageParameterStringModel.Key) as IPackageParameterStringModel;

            // Value prefers the localised default. For example, a package default of "Room" with a
            // localised default of "Raum" gives Value "Raum" and DefaultValue "Room". With no
            // localised match, both are "Room".
            var model =  new ParameterStringModel
            {
                Id = packageParameterStringModel.Id,
                DefaultValue = packageParameterStringModel.DefaultValue,
                Dependencies = packageParameterStringModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = packageParameterStringModel.Index,
                Key = packageParameterStringModel.Key,
                Label = packageParameterStringModel.Label,
                Value = localised?.DefaultValue ?? packageParameterStringModel.DefaultValue,
            };

            return model;
        }

        private ParameterEnumModel CreateParameterModel(IPackageParameterEnumModel packageParameterEnumModel)
        {
            // Values is taken as a snapshot with ToArray. Value starts at the package default.
            return new ParameterEnumModel
            {
                Id = packageParameterEnumModel.Id,
                DefaultValue = packageParameterEnumModel.DefaultValue,
                Dependencies = packageParameterEnumModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = packageParameterEnumModel.Index,
                Key = packageParameterEnumModel.Key,
                Label = packageParameterEnumModel.Label,
                Value = packageParameterEnumModel.DefaultValue,
                Values = packageParameterEnumModel.Values.ToArray(),
            };
        }

        private ParameterIntModel CreateParameterModel(IPackageParameterIntegerModel packageParameterIntegerModel)
        {
            // The default is kept both as text and as the typed Value. Maximum, Minimum,
            // Resolution and Unit are copied as given.
            return new ParameterIntModel
            {
                Id = packageParameterIntegerModel.Id,
                DefaultValue = packageParameterIntegerModel.DefaultValue.ToString(),
                Dependencies = packageParameterIntegerModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = packageParameterIntegerModel.Index,
                Key = packageParameterIntegerModel.Key,
                Label = packageParameterIntegerModel.Label,
                Value = packageParameterIntegerModel.DefaultValue,
                Max = packageParameterIntegerModel.Maximum,
                Min = packageParameterIntegerModel.Minimum,
                Resolution = packageParameterIntegerModel.Resolution,
                Unit = packageParameterIntegerModel.Unit,
            };
        }

        private ParameterUIntModel CreateParameterModel(IPackageParameterUIntegerModel packageParameterUIntegerModel)
        {
            // This mirrors the integer conversion, but for an unsigned integer package model.
            return new ParameterUIntModel
            {
                Id = packageParameterUIntegerModel.Id,
                DefaultValue = packageParameterUIntegerModel.DefaultValue.ToString(),
                Dependencies = packageParameterUIntegerModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = packageParameterUIntegerModel.Index,
                Key = packageParameterUIntegerModel.Key,
                Label = packageParameterUIntegerModel.Label,
                Value = packageParameterUIntegerModel.DefaultValue,
                Max = packageParameterUIntegerModel.Maximum,
                Min = packageParameterUIntegerModel.Minimum,
                Resolution = packageParameterUIntegerModel.Resolution,
                Unit = packageParameterUIntegerModel.Unit,
            };
        }

        private ParameterChannelModel CreateParameterModel(IPackageParameterChannelModel packageParameterChannelModel)
        {
            // The try covers reading the package model and building the Values array. The
            // Dependencies query is deferred, so errors inside it surface only later, when it is
            // enumerated outside this try.
            try
            {
                return new ParameterChannelModel
                {
                    Id = packageParameterChannelModel.Id,
                    Dependencies = packageParameterChannelModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                    Index = packageParameterChannelModel.Index,
                    Key = packageParameterChannelModel.Key,
                    Label = packageParameterChannelModel.Label,
                    Value = string.Empty,
                    DefaultValue = string.Empty,
                    Values = packageParameterChannelModel.Values.ToArray(),
                    ShowDerived = packageParameterChannelModel.ShowDerived
                };
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller receives the same null it
                // would get for an unknown kind.
                Log.Error($"The channel parameter is not valid ({ex.Message}).");
                return null;
            }
        } 

        private ParameterFloatModel CreateParameterModel(IPackageParameterFloatModel packageParameterFloatModel)
        {
            return new ParameterFloatModel
            {
                Id = packageParameterFloatModel.Id,
                DefaultValue = packageParameterFloatModel.DefaultValue.ToString(CultureInfo.CurrentCulture),
                Dependencies = packageParameterFloatModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = packageParameterFloatModel.Index,
                Key = packageParameterFloatModel.Key,
                Label = packageParameterFloatModel.Label,
                Value = packageParameterFloatModel.DefaultValue,
                DecimalDigits = packageParameterFloatModel.Digits,
                Max = packageParameterFloatModel.Maximum,
                Min = packageParameterFloatModel.Minimum,
                Resolution = packageParameterFloatModel.Resolution,
                Unit = packageParameterFloatModel.Unit,
            };
        }
    }
}
