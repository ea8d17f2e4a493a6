/*
 * Holds the editor's port type registry. Each registered definition goes into a local
 * PortTypeManager and is forwarded to GdsTypeService, while GetPortType answers only from the
 * local manager. A type must therefore be registered before GetPortType is called for its name.
 */
using LogicModule.Engine.Core;
using LogicModule.ObjectModel.TypeSystem;
using LogicModule.ObjectModel.TypeSystem.Registration;

namespace Sollemex.LogicModule.Editor.Engine
{
    public class EditorTypeManager : MarshalByRefObjectDisposableBase
    {
        private readonly GdsTypeService gdsTypeService;
        private readonly PortTypeManager portTypeManager;

        public EditorTypeManager(GdsTypeService gdsTypeService)
        {
            this.gdsTypeService = gdsTypeService;
            portTypeManager = new PortTypeManager();
        }

        public virtual void RegisterType(PortTypeDefinition definition)
        {
            portTypeManager.RegisterType(definition);
            gdsTypeService.RegisterType(definition);
        }

        public IPortType GetPortType(string portTypeName)
        {
            return portTypeManager.GetPortType(portTypeName);
        }
    }
}
