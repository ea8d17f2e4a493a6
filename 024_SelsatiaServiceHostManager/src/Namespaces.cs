// Namespaces of Selsatia.Service.Configuration that files here name in a using directive, and from which they
// use no type (a namespace without a type does not reach another assembly).
namespace Selsatia.Service.Configuration.PipingAdapter
{
}

namespace Selsatia.Service.Configuration.Construction
{
}

namespace Selsatia.Service.Configuration.Diagnostics
{
}

namespace Selsatia.Service.Configuration.Syndication.Writer.Atom
{
}
