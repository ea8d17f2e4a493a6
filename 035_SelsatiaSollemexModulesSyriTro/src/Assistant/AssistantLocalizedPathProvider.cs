/*
 * Resolves localized file paths for the Videos and Assistant segments. The underlying path
 * provider is created on the first Get call and reused afterwards.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Images;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal class AssistantLocalizedPathProvider : IAssistantLocalizedPathProvider
    {
        [NotNull]
        private readonly Lazy<ILocalizedResourcePathProvider> pathProvider;

        public AssistantLocalizedPathProvider(
            [NotNull] Func<string[], ILocalizedResourcePathProvider> createPathProvider)
        {
            this.pathProvider = new Lazy<ILocalizedResourcePathProvider>(() => createPathProvider.Invoke(new[] { "Videos", "Assistant" }));
        }

        public string Get([NotNull] string fileName)
        {
            return this.pathProvider.Value.Get(fileName);
        }
    }
}
