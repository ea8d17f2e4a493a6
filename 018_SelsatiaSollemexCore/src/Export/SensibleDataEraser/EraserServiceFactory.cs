/*
 * Builds eraser services from erasers registered in Autofac under EraserKindEnum keys. Create
 * concatenates the keyed eraser lists of each distinct kind in argument order, so personal comes
 * before secret in the combined case. It then hands them to a container-resolved factory delegate
 * that supplies the service's remaining dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser
{
    internal class EraserServiceFactory : IEraserServiceFactory
    {
        internal enum EraserKindEnum
        {
            SecretData,
            PersonalData
        }

        private readonly IComponentContext container;

        public EraserServiceFactory(IComponentContext container) { this.container = container; }

        public IEraserService CreateForPersonalAndSecrets() {
            return this.Create(EraserKindEnum.PersonalData, EraserKindEnum.SecretData);
        }

        public IEraserService CreateForSecrets() {
            return this.Create(EraserKindEnum.SecretData);
        }

        private IEraserService Create(params EraserKindEnum[] types) {
            var eraserCollection = types.Distinct()
                                        .SelectMany(key => container.ResolveKeyed<IEnumerable<IEraser>>(key));

            return container.Resolve<Func<IEnumerable<IEraser>, IEraserService>>().Invoke(eraserCollection);
        }
    }
}
