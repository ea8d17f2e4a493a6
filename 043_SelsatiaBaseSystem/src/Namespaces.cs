// Namespaces that files name in a using directive, and from which they use no type.
namespace Selsatia.BaseSystem.Serialization
{
}
