/*
 * EditorTypeService is a TypeService backed by its own new PortTypeManager. After registering a
 * definition in its base, it also passes the definition to EditorTypeManager, which in turn
 * forwards it to GdsTypeService. GdsTypeService's RegisterType does nothing unless overridden.
 */
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using LogicModule.ObjectModel.TypeSystem.Registration;

namespace Sollemex.LogicModule.Editor.Engine
{
    public class EditorTypeService : TypeService
    {
        private readonly EditorTypeManager editorTypeManager;

        public EditorTypeService(EditorTypeManager editorTypeManager)
            : base(new PortTypeManager())
        {
            this.editorTypeManager = editorTypeManager;
        }

        public override void RegisterType(PortTypeDefinition definition)
        {
            base.RegisterType(definition);
            editorTypeManager.RegisterType(definition);
        }
    }

    public class GdsTypeService
    {
        public virtual void RegisterType(PortTypeDefinition definition)
        {
        }
    }
}
