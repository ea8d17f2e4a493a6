/*
 * Registers one parser type twice with Autofac as IEntityParser, each registration tagged with
 * different ParserMetaData so consumers can pick it by category and model.
 */
using System;
using Autofac;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public static class ContainerBuilderExtensions
    {
        public static void RegisterAssociationCapableParser<TParser>(this ContainerBuilder builder, EntityType entityType, Type modelType, Type associationType)
        {
            builder.RegisterType<TParser>().As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m
                    .For(s => s.Category, entityType)
                    .For(s => s.Model, modelType));

            // The second registration always uses the Association category with associationType as
            // its model, whatever entityType is passed.
            builder.RegisterType<TParser>().As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m
                    .For(em => em.Category, EntityType.Association)
                    .For(em => em.Model, associationType));
        }
    }
}
