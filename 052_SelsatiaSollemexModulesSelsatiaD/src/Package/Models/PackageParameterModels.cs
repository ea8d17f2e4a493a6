/*
 * Defines the concrete parameter kinds of a package, each adding one field to
 * PackageParameterModelBase, plus the attribute records that describe conditional value changes.
 * Each kind has a public constructor that passes the shared arguments unchanged to the base and
 * stores its own field. Each also has a protected copy constructor that calls base(origin) and
 * copies that field. Clone overrides the base method by calling the copy constructor, which lets
 * PackageParameterSetModel.Clone duplicate parameters of any kind without knowing their type.
 * Setters are internal, so values change only inside this assembly.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    /// <summary>
    /// Ties the parameters a change depends on to the attribute sets that may be applied.
    /// </summary>
    public class PackageParameterChangeAttributes : IPackageParameterChangeAttributes
    {
        public IEnumerable<string>                      DependencyParameter { get; internal set; }
        public IEnumerable<IPackageParameterSetAttribute> SetAttributes     { get; internal set; }
    }


    /// <summary>
    /// One attribute change: the conditions under which it applies, plus the value, range and unit
    /// strings to use. ObvobexHint is nullable so an entry can leave the hint unset.
    /// </summary>
    public class PackageParameterSetAttribute : IPackageParameterSetAttribute
    {
        public IEnumerable<string>                      DependencyConditions  { get; internal set; }
        public string                                   Value                   { get; internal set; }
        public string                                   Min                     { get; internal set; }
        public string                                   Max                     { get; internal set; }
        public string                                   Unit                    { get; internal set; }
        public ObvobexHintEnum?                             ObvobexHint                 { get; internal set; } // Gpatypes.xml
    }


    /// <summary>
    /// Parameter that groups others; Expanded is its only field beyond the shared base.
    /// </summary>
    public class PackageParameterGroupModel : PackageParameterModelBase, IPackageParameterGroupModel
    {
        public PackageParameterGroupModel(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, bool expanded, 
            ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId
            , string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType) 
            : base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
        {
            Expanded = expanded;
        }

        /// <summary>
        /// Reached only through Clone. base(origin) handles the shared part and this body copies
        /// Expanded, so any field added to this class must also be copied here, or clones lose it.
        /// </summary>
        protected PackageParameterGroupModel(PackageParameterGroupModel origin) : base(origin)
        {
            Expanded = origin.Expanded;
        }

        public bool                                     Expanded            { get; internal set; }

        public override object Clone()
        {
            return new PackageParameterGroupModel(this);
        }
    }


    /// <summary>
    /// Heading parameter; Separator is its only field beyond the shared base.
    /// </summary>
    public class PackageParameterHeaderModel : PackageParameterModelBase, IPackageParameterHeaderModel
    {
        public PackageParameterHeaderModel(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, bool separator, 
            ObvobexHintEnum obvobexHint, bool copyToChannel, bool pesist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId
            ,string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType) 
            : base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, pesist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
        {
            Separator = separator;
        }

        /// <summary>
        /// Reached only through Clone; a field added to this class must also be copied here.
        /// </summary>
        protected PackageParameterHeaderModel(PackageParameterHeaderModel origin) : base(origin)
        {
            Separator = origin.Separator;
        }


        public bool                                     Separator           { get; internal set; }

        public override object Clone()
        {
            return new PackageParameterHeaderModel(this);
        }
    }


    /// <summary>
    /// An optional hint with a title and a value, flagged by Available.
    /// </summary>
    public class PackageDeviceInteractionHint : IPackageDeviceInteractionHint
    {
        public bool                                     Available               { get; internal set; }
        public string                                   Title                   { get; internal set; }
        public string                                   Value                   { get; internal set; }
    }

    /// <summary>
    /// Parameter holding its content as a single string, with the constructor's defaultValue
    /// becoming the initial Value.
    /// </summary>
    public class PackageParameterJsonArrayModel : PackageParameterModelBase, IPackageParameterJsonArrayModel
    {
        public PackageParameterJsonArrayModel(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, string defaultValue, 
            ObvobexHintEnum obvobexHint, bool copyToChannel, bool pesist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId
            , string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType) 
            : base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, pesist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
        {
            Value = defaultValue;
        }

        protected PackageParameterJsonArrayModel(PackageParameterJsonArrayModel origin) : base(origin)
        {
            Value = origin.Value;
        }

        public string                                   Value                   { get; internal set; }

        public override object Clone()
        {
            return new PackageParameterJsonArrayModel(this);
        }
    }

    /// <summary>
    /// Parameter holding a sequence of dictionaries keyed by ParameterDatapointviewFilterValue.
    /// </summary>
    public class PackageParameterDatapointviewModel : PackageParameterModelBase, IPackageParameterDatapointviewModel
    {
        public PackageParameterDatapointviewModel(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, IEnumerable<IDictionary<ParameterDatapointviewFilterValue,string>> values, 
            ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId
            , string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType) 
            : base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
        {
            Values = values;
        }

        protected PackageParameterDatapointviewModel(PackageParameterDatapointviewModel origin) : base(origin)
        {
            // Assigns the same reference, so the clone and its origin share one Values sequence
            // and the same dictionaries. A change made to one of those dictionaries shows through
            // both objects.
            Values = origin.Values;
        }

        public IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> Values { get; internal set; }

        public override object Clone()
        {
            return new PackageParameterDatapointviewModel(this);
        }
    }

    /// <summary>
    /// Parameter holding a sequence of string values.
    /// </summary>
    public class PackageParameterChannelRefModel : PackageParameterModelBase, IPackageParameterChannelRefModel
    {
        public PackageParameterChannelRefModel(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, IEnumerable<string> values, 
            ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId
            , string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType)
            : base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
        {
            Values = values;
        }

        protected PackageParameterChannelRefModel(PackageParameterChannelRefModel origin) : base(origin)
        {
            // As in the datapoint view model, the clone shares the origin's Values sequence
            // instead of copying it.
            Values = origin.Values;
        }

        public IEnumerable<string>                      Values                  { get; internal set; }

        public override object Clone()
        {
            return new PackageParameterChannelRefModel(this);
        }
    }
}
