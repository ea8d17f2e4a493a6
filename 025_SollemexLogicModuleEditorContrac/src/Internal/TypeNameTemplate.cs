/*
 * Picks a data template for items whose runtime type name equals TypeName. The comparison uses
 * either the namespace-qualified full name or the simple name, as chosen by IsFullTypeName.
 */
using System.Windows;
using Mindscape.WpfDiagramming.Foundation;

namespace Sollemex.LogicModule.Editor.Contracts.Internal
{
    public class TypeNameTemplate : IDataTemplateMatcher
    {
        public string TypeName { get; set; }
        public bool IsFullTypeName { get; set; }

        public DataTemplate DataTemplate { get; set; }

        #region IDataTemplateMatcher Members

        public DataTemplate Template
        {
            get { return DataTemplate; }
        }

        public bool Matches(object item)
        {
            // The match is exact and case-sensitive. For a type Bar in namespace Foo, "Foo.Bar"
            // matches only with IsFullTypeName true, and "Bar" matches only with it false.
            if (IsFullTypeName)
                return item.GetType().FullName == TypeName;

            return item.GetType().Name == TypeName;
        }

        #endregion
    }
}
