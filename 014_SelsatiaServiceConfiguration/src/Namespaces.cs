// Namespaces of Selsatia.BaseSystem that files here name in a using directive, and from which
// they use no type; declared here, since an empty namespace does not cross an assembly.
namespace Selsatia.BaseSystem.Logging
{
}

namespace Selsatia.BaseSystem.Data.Common
{
}

namespace Selsatia.BaseSystem.Data.KeyPersistence
{
}

namespace Selsatia.BaseSystem.Data.Project
{
}

namespace Selsatia.BaseSystem.Dto.Inventory
{
}

namespace Selsatia.BaseSystem.Dto.Page
{
}

namespace Selsatia.BaseSystem.Url.Version
{
}

// Namespaces of this part, named the same way.
namespace Selsatia.Service.Configuration.EntityContainer.Base
{
}

namespace Selsatia.Service.Configuration.Query
{
}

namespace Selsatia.Service.Configuration.Entity
{
}

namespace Selsatia.Service.Configuration.Event.Args.Extensions
{
}

namespace Selsatia.Service.Configuration.Utils
{
}

namespace Selsatia.Service.Configuration.Service.Export.Interface
{
}

namespace Selsatia.Service.Configuration.Service.Element
{
}

namespace Selsatia.Service.Configuration.DataObject.Account
{
}

namespace Selsatia.Service.Configuration.Model
{
}

namespace Selsatia.Service.Configuration.Utils.ToString
{
}
